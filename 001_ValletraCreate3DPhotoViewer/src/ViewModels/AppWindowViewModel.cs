/*
 * Backs the main window. It turns key presses, window closing and menu commands into calls on the
 * application controller, and exposes menu enable flags, trial or full status and a minimum window
 * size. Open commands target ImportImage, save targets EditImage, and general menu items target
 * AppMode.General, all through OnMenuCommand. The minimum size is a fixed 841 by 609 unless the
 * display is high DPI; then it is derived from the primary screen's working area.
 */
using System.Windows.Input;
using System.Windows;
using Valletra.Create3DPhotoViewer.Controller;
using Valletra.Create3DPhotoViewer.Commands;
using Valletra.Create3DPhotoViewer.Utils;

namespace Valletra.Create3DPhotoViewer.ViewModels
{
    public class AppWindowViewModel : BaseViewModel
    {
        private bool _EnableStepOneCommand = true;
        private const int _DefaultMinWidth = 841;
        private const int _DefaultMinHeight = 609;
        private bool _EnableStepTwoCommand;
        private bool _EnableAboutMenuCommand = false;
        private bool _EnableUpdateMenuCommand = false;

        public AppWindowViewModel(IApplicationController ac)
        {
             _AppController = ac;
        }

        #region Logic

        /// <summary>
        /// Back asks the controller for the previous mode but still reports the key as unhandled.
        /// F1 opens help through the general menu and is reported as handled only when the About
        /// menu is enabled; otherwise it is also unhandled.
        /// </summary>
        public bool OnAppWindowKeyDown(KeyEventArgs e)
        {
            bool bHandle = false;
            switch (e.Key)
            {
                case Key.Back:
                    _AppController.GoToPreviousMode();
                    break;
                case Key.F1:
                    if (EnableAboutMenuCommand)
                    {
                        OnGeneralMenuCommand(AppMenuCommands.Help);
                        bHandle = true;
                    }
                    break;
            }
            return bHandle;
        }

        /// <summary>
        /// The save warning is shown only while step two is enabled. A false result cancels the
        /// close and true lets it go ahead. With step two disabled, the window closes without
        /// asking.
        /// </summary>
        public void OnAppWindowClosing(out bool cancel)
        {
            cancel = false;
            if (EnableStepTwoCommand)
            {
                if (_AppController.WindowService.ShowDialog(WindowService.DialogBoxType.SaveWarning.ToString()).Value == false)
                {
                    cancel = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Both status properties are computed on every read, so raising them makes bindings check
        /// the entered product key again.
        /// </summary>
        public void OnAppWndViewContentChanged()
        {
            RaisePropertyChanged("IsTrialVersion");
            RaisePropertyChanged("IsFullVersion");
        }

        #endregion Logic

        #region Properties
        public bool EnableStepOneCommand
        {
            get { return _EnableStepOneCommand; }
            set
            {
                _EnableStepOneCommand = value;
                RaisePropertyChanged("EnableStepOneCommand");
            }
        }

        public bool EnableStepTwoCommand
        {
            get { return _EnableStepTwoCommand; }
            set
            {
                _EnableStepTwoCommand = value;
                RaisePropertyChanged("EnableStepTwoCommand");
            }
        }

        public bool EnableAboutMenuCommand
        {
            get { return _EnableAboutMenuCommand; }
            set
            {
                _EnableAboutMenuCommand = value;
                RaisePropertyChanged("EnableAboutMenuCommand");
            }
        }

        public bool EnableUpdateMenuCommand
        {
            get { return _EnableUpdateMenuCommand; }
            set
            {
                _EnableUpdateMenuCommand = value;
                RaisePropertyChanged("EnableUpdateMenuCommand");
            }
        }

        /// <summary>
        /// Each read recomputes both dimensions and keeps one of them.
        /// </summary>
        public int MinWndWidth
        {
            get
            {
                int width = 0;
                int height = 0;

                CalculateMinWndSize(out width, out height);

                return width;
            }
        }

        public int MinWndHeight
        {
            get
            {
                int width = 0;
                int height = 0;

                CalculateMinWndSize(out width, out height);

                return height;
            }
        }

        /// <summary>
        /// Evaluated from the controller's entered key on every read; nothing is cached.
        /// </summary>
        public bool IsTrialVersion
        {
            get
            {
                return (UtilityFunctions.CheckProductStatus(_AppController.EnteredProductKey)
                    == UtilityFunctions.ProductStatus.Trial);
            }
        }

        public bool IsFullVersion
        {
            get
            {
                return (UtilityFunctions.CheckProductStatus(_AppController.EnteredProductKey)
                    == UtilityFunctions.ProductStatus.Full);
            }
        }
        #endregion Properties

        #region Commands

        /// <summary>
        /// Closes the application.
        /// </summary>
        public ICommand ExitAppCommand
        {
            get
            {
                if (_ExitAppCommand == null)
                    _ExitAppCommand = new DelegateCommand(ExitApp);
                return _ExitAppCommand;
            }
        }
        private DelegateCommand _ExitAppCommand = null;

        /// <summary>
        /// The parameter picks the menu item, which is forwarded with AppMode.General.
        /// </summary>
        public ICommand ShowGeneralMenuCommand
        {
            get
            {
                if (_ShowGeneralMenuCommand == null)
                    _ShowGeneralMenuCommand = new DelegateCommand<AppMenuCommands>(OnGeneralMenuCommand);
                return _ShowGeneralMenuCommand;
            }
        }
        private DelegateCommand<AppMenuCommands> _ShowGeneralMenuCommand = null;

        public ICommand OpenImgCommand
        {
            get
            {
                if (_OpenImgCommand == null)
                    _OpenImgCommand = new DelegateCommand(OpenImg);
                return _OpenImgCommand;
            }
        }
        private DelegateCommand _OpenImgCommand;

        public ICommand OpenSpecialFileCommand
        {
            get
            {
                if (_OpenSpecialFileCommand == null)
                    _OpenSpecialFileCommand = new DelegateCommand<AppMenuCommands>(OpenSpecialFile);
                return _OpenSpecialFileCommand;
            }
        }
        private DelegateCommand<AppMenuCommands> _OpenSpecialFileCommand = null;

        public ICommand SaveImgCommand
        {
            get
            {
                if (_SaveImgCommand == null)
                    _SaveImgCommand = new DelegateCommand(SaveImg);
                return _SaveImgCommand;
            }
        }
        private DelegateCommand _SaveImgCommand;
        #endregion Commands

        #region Command Methods

        private void ExitApp()
        {
            _AppController.CloseApp();
        }

        private void OpenImg()
        {
            _AppController.OnMenuCommand(AppMode.ImportImage, AppMenuCommands.OpenCommonImage);
        }

        private void OpenSpecialFile(AppMenuCommands cmd)
        {
            _AppController.OnMenuCommand(AppMode.ImportImage, cmd);
        }

        private void SaveImg()
        {
            _AppController.OnMenuCommand(AppMode.EditImage, AppMenuCommands.SaveImage);
        }

        private void OnGeneralMenuCommand(AppMenuCommands cmd)
        {
            _AppController.OnMenuCommand(AppMode.General, cmd);
        }

        #endregion Command Methods

        #region Private Methods

        /// <summary>
        /// On high DPI, each working-area dimension is divided by the ratio of its DPI to 96. At
        /// 144 DPI the ratio is 1.5, so a 1920 by 1040 working area gives 1280 by 693. This
        /// replaces the 841 by 609 default rather than being compared with it.
        /// </summary>
        void CalculateMinWndSize(out int width, out int height)
        {
            width = _DefaultMinWidth;
            height = _DefaultMinHeight;

            int hDpi = 0;
            int vDpi = 0;
            if (UtilityFunctions.IsHighDPI(out hDpi, out vDpi))
            {
                double h = (double)hDpi / 96;
                double v = (double)vDpi / 96;
                System.Windows.Forms.Screen PrimaryScreen = System.Windows.Forms.Screen.PrimaryScreen;
                width = (int)(PrimaryScreen.WorkingArea.Width / h);
                height = (int)(PrimaryScreen.WorkingArea.Height / v);
            }
        }
        #endregion Private Methods
    }
}
