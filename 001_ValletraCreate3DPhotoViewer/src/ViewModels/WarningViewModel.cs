/*
 * Backs the save-warning dialog: holds its title, message, sub-message and which buttons to show,
 * each raising a change notification when set. Yes asks the controller to run the save-image
 * command for the edit step and closes the dialog with whether saving worked; No closes it with
 * true without saving.
 */
using Valletra.Create3DPhotoViewer.Controller;
using Valletra.Create3DPhotoViewer.Models;
using System.Windows.Input;
using Valletra.Create3DPhotoViewer.Commands;

namespace Valletra.Create3DPhotoViewer.ViewModels
{
    public class WarningViewModel : BaseViewModel
    {
        private ButtonMask _ButtonMask;

        private DelegateCommand _YesCommand;
        private DelegateCommand _NoCommand;

        private string _WarningTitle = string.Empty;
        private string _MessageText = string.Empty;
        private string _SubMessageText = string.Empty;

        public WarningViewModel(IApplicationController ac, ButtonMask buttons, string title, string msgText, string subMsgText)
        {
            this.WarningTitle = title;
            this.MessageText = msgText;
            this.SubMessageText = subMsgText;
            this.ButtonMask = buttons;
            // The controller is set last; the property setters before it only raise
            // PropertyChanged and do not use it.
            this._AppController = ac;
        }

        public string WarningTitle
        {
            get { return _WarningTitle; }
            set
            {
                _WarningTitle = value;
                this.RaisePropertyChanged("WarningTitle");
            }
        }

        public string MessageText
        {
            get { return _MessageText; }
            set
            {
                _MessageText = value;
                this.RaisePropertyChanged("MessageText");
            }
        }

        public string SubMessageText
        {
            get { return _SubMessageText; }
            set
            {
                _SubMessageText = value;
                this.RaisePropertyChanged("SubMessageText");
            }
        }


        /// <summary>
        /// ButtonMaskStringConverter maps these values to labels: OK_CANCEL and OK_BTN give OK and
        /// Cancel, YES_NO gives Yes and No.
        /// </summary>
        public ButtonMask ButtonMask
        {
            get { return _ButtonMask; }
            set
            {
                _ButtonMask = value;
                this.RaisePropertyChanged("ButtonMask");
            }
        }

        public ICommand YesCommand
        {
            get
            {
                // Both commands are built on first read and reused.
                if (this._YesCommand == null)
                {
                    this._YesCommand = new DelegateCommand(() => this.OnYes());
                }
                return this._YesCommand;
            }
        }

        public ICommand NoCommand
        {
            get
            {
                if (this._NoCommand == null)
                {
                    this._NoCommand = new DelegateCommand(() => this.OnNo());
                }
                return this._NoCommand;
            }
        }

        private void OnYes()
        {
            // The save runs while this dialog is still open; it returns false when the save dialog
            // is cancelled or the copy fails, and that value is passed to CloseDialog.
            bool saveSucceeded = this._AppController.OnMenuCommand(AppMode.EditImage, AppMenuCommands.SaveImage);
            this._AppController.WindowService.CloseDialog(WindowService.DialogBoxType.SaveWarning.ToString(), saveSucceeded);
        }

        private void OnNo()
        {
            // No skips saving and still closes with true, the same value a successful save gives.
            this._AppController.WindowService.CloseDialog(WindowService.DialogBoxType.SaveWarning.ToString(), true);
        }
    }
}
