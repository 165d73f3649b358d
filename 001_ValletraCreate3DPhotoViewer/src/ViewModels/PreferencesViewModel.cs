/*
 * Edits the depth and rotation increments in a preferences dialog without touching the controller
 * until the user confirms. The constructor copies the controller's current values into local
 * properties that the view binds to. Done writes them back and closes the dialog, Cancel reloads
 * them from the controller and closes it, and Restore only resets the local copies to the built-in
 * defaults. Each command object is created on first read and reused.
 */
using System.Windows.Input;
using Valletra.Create3DPhotoViewer.Commands;
using Valletra.Create3DPhotoViewer.Controller;
using Valletra.Create3DPhotoViewer.Utils;

namespace Valletra.Create3DPhotoViewer.ViewModels
{
    public class PreferencesViewModel : BaseViewModel
    {
        #region vars
        /// <summary>
        /// Built-in values that RestoreDefaults puts into the local fields: a depth step of 5 and a
        /// rotation step of 0.25.
        /// </summary>
        private const int _DepthIncrementDefault = 5;
        private const double _RotationalIncrementDefault = 0.25;

        private int _ImgDepthIncrement;
        private double _ImgRotationalIncrement;
        private DelegateCommand _DoneCommand;
        private DelegateCommand _CancelCommand;
        private DelegateCommand _RestoreCommand;

        #endregion

        public PreferencesViewModel(IApplicationController ac)
        {
            _AppController = ac;
            // Local copies start from the controller's stored values, so the dialog opens showing
            // the current settings.
            ImgDepthIncrement = _AppController.ImgDepthIncrement;
            ImgRotationalIncrement = _AppController.ImgRotationalIncrement;
        }

        public int ImgDepthIncrement
        {
            get
            {
                return _ImgDepthIncrement;
            }
            set
            {
                _ImgDepthIncrement = value;
                RaisePropertyChanged("ImgDepthIncrement");
            }
        }

        public double ImgRotationalIncrement
        {
            get
            {
                return _ImgRotationalIncrement;
            }
            set
            {
                _ImgRotationalIncrement = value;
                RaisePropertyChanged("ImgRotationalIncrement");
            }
        }

        public ICommand DoneCommand
        {
            get
            {
                if (_DoneCommand == null)
                {
                    _DoneCommand = new DelegateCommand(Done);
                }
                return _DoneCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    _CancelCommand = new DelegateCommand(Cancel);
                }
                return _CancelCommand;
            }
        }

        public ICommand RestoreCommand
        {
            get
            {
                if (_RestoreCommand == null)
                {
                    _RestoreCommand = new DelegateCommand(RestoreDefaults);
                }
                return _RestoreCommand;
            }
        }

        /// <summary>
        /// Only this path commits the edited values to the controller; Cancel and a bare close
        /// leave the controller unchanged.
        /// </summary>
        private void Done()
        {
            _AppController.ImgDepthIncrement = ImgDepthIncrement;
            _AppController.ImgRotationalIncrement = ImgRotationalIncrement;
            CloseWindow();
        }

        /// <summary>
        /// Reloading from the controller also discards an earlier Restore, since RestoreDefaults
        /// never writes to the controller.
        /// </summary>
        private void Cancel()
        {
            //Revert to original setting.
            ImgDepthIncrement = _AppController.ImgDepthIncrement;
            ImgRotationalIncrement = _AppController.ImgRotationalIncrement;
            CloseWindow();
        }

        /// <summary>
        /// The dialog is found by the name string of DialogBoxType.Preference, so it has to match
        /// the name under which the window service opened it.
        /// </summary>
        private void CloseWindow()
        {
            _AppController.WindowService.CloseDialog(WindowService.DialogBoxType.Preference.ToString());
        }

        /// <summary>
        /// Changes only the bound local values; they reach the controller if the user then presses
        /// Done.
        /// </summary>
        private void RestoreDefaults()
        {
            ImgDepthIncrement = _DepthIncrementDefault;
            ImgRotationalIncrement = _RotationalIncrementDefault;
        }
    }
}
