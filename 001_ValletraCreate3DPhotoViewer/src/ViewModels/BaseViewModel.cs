/*
 * Base for view models: raises PropertyChanged for a named property when anyone is subscribed,
 * holds the application controller for subclasses to set, and has a default menu-command handler
 * that reports every command as handled.
 */
using System.ComponentModel;
using Valletra.Create3DPhotoViewer.Controller;
using Valletra.Create3DPhotoViewer.Utils;

namespace Valletra.Create3DPhotoViewer.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected IApplicationController _AppController;

        protected void RaisePropertyChanged(string propertyName) 
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public virtual bool OnMenuCommand(AppMenuCommands cmd)
        {
            return true;
        }
    }
}
