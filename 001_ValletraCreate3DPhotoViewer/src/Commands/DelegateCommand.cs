using System;
using System.Windows.Input;

namespace Valletra.Create3DPhotoViewer.Commands
{
    /// <summary>
    /// A command that runs an action on its parameter; it is always executable.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _Execute;

        public DelegateCommand(Action<T> execute)
        {
            _Execute = execute;
        }

        /// <summary>
        /// Never raised: the command is always executable.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _Execute((T)parameter);
        }
    }

    /// <summary>
    /// A command that runs an action, ignoring its parameter; it is always executable.
    /// </summary>
    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action execute)
            : base(parameter => execute())
        {
        }
    }
}
