namespace Valletra.Create3DPhotoViewer
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Interop;
    using Microsoft.Win32;
    using Valletra.Create3DPhotoViewer.ViewModels;
    using Valletra.Create3DPhotoViewer.Views;
    using Valletra.Create3DPhotoViewer.Models;
    using Valletra.Create3DPhotoViewer.Utils;
    using Valletra.Create3DPhotoViewer.Properties;

    /// <summary>
    /// Interaction logic for App.xaml.
    /// An instance of the App class represents one instance of the application. It's 
    /// main function is to control dialog creation, which can be accessed via the
    /// WindowService property.
    /// </summary>
    public partial class App : Application, Controller.IApplicationController
    {
        /// <summary>
        /// The current depth increment of the image.
        /// </summary>
        private int _ImgDepthIncrement = 5;

        /// <summary>
        /// Set once the saved preferences are restored at startup; only then are they saved on exit.
        /// </summary>
        private bool _SettingsRestored = false;

        /// <summary>
        /// The current rotational increment of the image.
        /// </summary>
        private double _ImgRotationalIncrement = 0.25;

        /// <summary>
        /// Handle for start the app
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            // in case of launching multiple instance, just show the one that has been launched.
            SingleInstance si = new SingleInstance();
            // A second launch hands focus to the instance already running and shuts itself down
            // before touching settings, so two instances never write the saved preferences over
            // each other.
            if (!si.IsSingleInstance)
            {
                si.ActivateRunningInstance();
                Shutdown();
                return;
            }

            // set application culture
            InitializeCulture();

            // Restore settings which are normally reset when a new instance of the app is created
            ImgDepthIncrement = Settings.Default.ImgDepthStep;
            ImgRotationalIncrement = Settings.Default.ImgRotateStep;
            LatestFolderPath = Valletra.Create3DPhotoViewer.Properties.Settings.Default.LatestFolderPath;
            LatestSaveAsFolderPath = Valletra.Create3DPhotoViewer.Properties.Settings.Default.LatestSaveAsFolderPath;
            _SettingsRestored = true;

            UtilityFunctions.Initialize(Valletra.Create3DPhotoViewer.Properties.Settings.Default);

            // Show splash
            UTrace.TraceOut.Info("Creating and Showing splash window at {0}", DateTime.Now.ToLongTimeString());
            _SplashVM = new SplashViewModel(new Models.Splash());
            _SplashView = new SplashView(_SplashVM);
            _SplashView.Closed += new EventHandler(_SplashView_Closed);
            _SplashView.Show();

            // Set a timer that when runs out, we can finish the app startup.
            _FinishStartupTimer = new System.Windows.Threading.DispatcherTimer();
            // The one-second delay lets the splash window render before the heavier window and
            // view construction runs on the same dispatcher thread.
            _FinishStartupTimer.Interval = new TimeSpan(0, 0, 1);
            _FinishStartupTimer.Tick += new EventHandler(FinishStartupTimer_Tick);
            _FinishStartupTimer.Start();
        }

        /// <summary>
        /// Finish the app startup.
        /// </summary>
        private void FinishStartupTimer_Tick(object sender, EventArgs e)
        {
            _FinishStartupTimer.Stop();
            _FinishStartupTimer = null;

            // Initialize app.
            this.Initialize();

            // Construct the main window, which contains the 
            // container for all other UI presentations.
            _NavViewManager = new NavViewManager(this);
            MainWindow = _AppWindow = new AppWindow(new AppWindowViewModel(this));

            // Provide the window service to control showing/hiding support dialog windows.
            _WindowService = new WindowService(this, _AppWindow);

            // Set the DispatcherTimer object that will show the main window
            _ShowMainWndTimer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Normal);
            // The TimeSpan(long) constructor takes ticks, so RemainingDisplayTime is read as a
            // tick count of 100 ns each; for example 10,000,000 ticks keeps the splash up for one
            // more second.
            _ShowMainWndTimer.Interval = new TimeSpan(_SplashVM.RemainingDisplayTime);
            _ShowMainWndTimer.Tick += new EventHandler(ShowMainWndTimer_Tick);
            _ShowMainWndTimer.Start();
        }

        /// <summary>
        /// Show the the main window.
        /// </summary>
        private void ShowMainWndTimer_Tick(object sender, EventArgs e)
        {
            _ShowMainWndTimer.Stop();
            _ShowMainWndTimer = null;

            // Go to the default first UI mode.
            UTrace.TraceOut.Info("Showing main window at {0}", DateTime.Now.ToLongTimeString());
            // A first launch or a failed activation always lands on the first-run screen; only an
            // activated key that reports Full skips straight to importing, and every other
            // activated state falls into the trial screen.
            if( Settings.Default.IsFirstLaunch || 
                !UtilityFunctions.ActivateProduct(EnteredProductKey))
            {
                ChangeMode(null, AppMode.FirstRunStart);
            }
            else if( UtilityFunctions.CheckProductStatus(EnteredProductKey) == 
                     UtilityFunctions.ProductStatus.Full)
            {
                ChangeMode(null, AppMode.ImportImage);
            }
            else
            {
                ChangeMode(null, AppMode.TrialRunStart);
            }

            // Show main window
            MainWindow.Show();

            // close splash view
            _SplashView.Close();

            // Save launch date if needed
            if (String.IsNullOrEmpty(Settings.Default.FirstLaunchDate))
            {
                Settings.Default.FirstLaunchDate = DateTime.Now.ToString();
                Settings.Default.IsFirstLaunch = false;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Determines whether the 3D Tutorials is installed
        /// </summary>
        /// <param name="app">The full path of 3DTutorials</param>
        /// <returns>see if [3DTutorials] is installed.</returns>
        private bool IsTutorialInstalled(out string app)
        {
            bool isTutorialInstalled = false;

            // Getting the install path of [3D Tutorials] from the registry
            app = string.Empty;
            try
            {
                // The tutorial is found through the App Paths registry entry, whose default value
                // holds the full executable path.
                string keyName = string.Format("Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\{0}", Constants.InstalledTutorialAppName);
                RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);

                if (null != key)
                {
                    string path = key.GetValue(string.Empty) as string;
                    key.Close();
                    // A registry entry pointing to a file that no longer exists counts as not
                    // installed.
                    if (!String.IsNullOrEmpty(path) && System.IO.File.Exists(path))
                    {
                        isTutorialInstalled = true;
                        app = path;
                    }
                }
            }
            catch (Exception)
            {
                UTrace.TraceOut.Error("3DTutorials does not appear to be installed.");
                isTutorialInstalled = false;
            }
            return isTutorialInstalled;
        }

        /// <summary>
        /// Sets up the app's culture properties/settings.
        /// </summary>
        private void InitializeCulture()
        {
            // Overriding the default language makes WPF bindings format numbers and dates with the
            // user's culture instead of en-US; this must run before any element is created.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

            string cultureString = string.Empty;

            // Try to get culture string from registry first
            // Registry key
            RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Constants.RegistryPrefRootKey);

            if (null != key)
            {
                cultureString = key.GetValue(Constants.RegistryCultureKey) as string;
                key.Close();
            }

            // If culture is null, try assembly info
            if (String.IsNullOrEmpty(cultureString))
            {
                cultureString = UtilityFunctions.TranslateLangToCulture(UtilityFunctions.BuildLang);
            }

            // Attempt to set the culture string
            if (!String.IsNullOrEmpty(cultureString))
            {
                // An unknown culture name in the registry throws here during startup.
                CultureInfo ci = new CultureInfo(cultureString);
                Thread.CurrentThread.CurrentUICulture = ci;
                Thread.CurrentThread.CurrentCulture = ci;
            }
        }

        /// <summary>
        /// Initialization method
        /// </summary>
        private void Initialize()
        {
        }

        /// <summary>
        /// Prompts the user to buy the app when the trial period is over.
        /// </summary>
        private void PromptUserToBuy()
        {
            if (MessageBox.Show(Valletra.Create3DPhotoViewer.Properties.Resources.App_TrialOverMessage,
                                CertificateData.ProductName,
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
            {
                Process.Start(UtilityFunctions.ComposeRedirectURL(string.Empty));
            }
        }

        /// <summary>
        /// Handle for exit events
        /// </summary>
        /// <param name="e"></param>
        protected override void OnExit(ExitEventArgs e)
        {
            // Subscribers get a chance to finish their work before the preferences below are
            // saved.
            if (null != AppClosing)
                AppClosing(this, null);

            // Save necessary state, only in the instance that restored it; a second launch that
            // shuts itself down leaves the saved preferences alone.
            if (_SettingsRestored)
            {
                Valletra.Create3DPhotoViewer.Properties.Settings.Default.ImgDepthStep = ImgDepthIncrement;
                Valletra.Create3DPhotoViewer.Properties.Settings.Default.ImgRotateStep = ImgRotationalIncrement;
                Valletra.Create3DPhotoViewer.Properties.Settings.Default.LatestFolderPath = LatestFolderPath;
                Valletra.Create3DPhotoViewer.Properties.Settings.Default.LatestSaveAsFolderPath = LatestSaveAsFolderPath;
                Valletra.Create3DPhotoViewer.Properties.Settings.Default.Save();
            }

            base.OnExit(e);
        }

        /// <summary>
        /// Handle the splash view closed event
        /// </summary>
        private void _SplashView_Closed(object sender, EventArgs e)
        {
            // Dropping the references lets the splash and its view model be collected once the
            // main window is up.
            _SplashView.Closed -= _SplashView_Closed;
            _SplashView = null;
            _SplashVM = null;
        }

        public void ChangeMode(AppMode? curMode, AppMode targetMode)
        {
            // The view and menu state change only when navigation succeeds; the tutorial check
            // below still runs even if navigation was refused.
            if (_NavViewManager.Navigate(targetMode))
            {
                _AppWindow.ViewContainer.Content = _NavViewManager.GetView(targetMode);

                // Set menu items for 3DPhotoCreator first launch, or after trial run state ends.
                _AppWindow._vm.EnableStepOneCommand = targetMode == AppMode.ImportImage;
                _AppWindow._vm.EnableStepTwoCommand = targetMode == AppMode.EditImage;
                _AppWindow._vm.EnableAboutMenuCommand =
                    targetMode == AppMode.ImportImage ||
                    targetMode == AppMode.EditImage;
                // Updates are offered only in the working modes and only to a full licence, so
                // trial and first-run users never see the update menu.
                _AppWindow._vm.EnableUpdateMenuCommand =
                    (targetMode == AppMode.ImportImage ||
                     targetMode == AppMode.EditImage) &&
                    UtilityFunctions.CheckProductStatus(EnteredProductKey) ==
                    UtilityFunctions.ProductStatus.Full;

                // Leaving a first-run or trial screen rebuilds the window content, since those
                // screens have a different layout from the working modes.
                if (AppMode.TrialRunStart == curMode ||
                    AppMode.FirstRunStart == curMode)
                {
                    _AppWindow._vm.OnAppWndViewContentChanged();
                }

                // Forces collection of the view just replaced, which may hold large images.
                GC.Collect();
            }

            // The tutorial starts automatically only on the first move into importing from
            // startup, first-run or trial, not when returning from editing.
            if (!curMode.HasValue || AppMode.FirstRunStart == curMode || AppMode.TrialRunStart == curMode)
            {
                if (targetMode == AppMode.ImportImage)
                {
                    string app = string.Empty;
                    if (IsTutorialInstalled(out app))
                    {
                        Process.Start(app, "Photo");
                    }
                }
            }
        }

        public void GoToPreviousMode()
        {
            AppMode curMode = _NavViewManager.CurrentMode;
            if (curMode == AppMode.EditImage)
            {
                ChangeMode(_NavViewManager.CurrentMode, AppMode.ImportImage);
            }
        }

        public string GetStringResource(string name)
        {
            return Valletra.Create3DPhotoViewer.Properties.Resources.ResourceManager.GetString(name);
        }

        public void OnFullScreenChanged(bool isFullScreen)
        {
            if (isFullScreen)
            {
                this._WindowService.ShowDialog(Valletra.Create3DPhotoViewer.WindowService.DialogBoxType.Preview.ToString());
            }
            else
            {
                this._WindowService.CloseDialog(Valletra.Create3DPhotoViewer.WindowService.DialogBoxType.Preview.ToString());
            }
        }

        public       void                CloseApp()                                    { MainWindow.Close();                      }
        public       AnaglyphImageData   ProjectData    { get { return AnaglyphImageData.SingleInstance; } }
        public       String              LatestFolderPath { get; set; }
        public       String              LatestSaveAsFolderPath { get; set; }
        public       IWindowService      WindowService  { get { return _WindowService;       } }
        public       int ImgDepthIncrement
        {
            get { return _ImgDepthIncrement; }
            // Zero or negative steps are ignored, so a bad saved value leaves the default of 5 in
            // place.
            set { if (value > 0) { _ImgDepthIncrement = value; } }
        }

        public double ImgRotationalIncrement
        {
            get { return _ImgRotationalIncrement; }
            // Only an exact zero is rejected; negative steps are accepted and reverse the rotation
            // direction.
            set { if (Math.Abs(value - 0.0) > double.Epsilon) { _ImgRotationalIncrement = value; } }
        }

        /// <summary>
        /// Gets or sets the image source that is used for the preview.
        /// </summary>
        public System.Windows.Media.ImageSource PreviewImgSrc { get; set; }

        /// <summary>
        /// Occurs when the application is about to shutdown.
        /// </summary>
        public event EventHandler AppClosing;

        /// <summary>
        /// The navigation manager that holds the views of each mode.
        /// </summary>
        private       NavViewManager      _NavViewManager;
        /// <summary>
        /// The fields that holds the main window of this app.
        /// </summary>
        private       AppWindow           _AppWindow;
        private       IWindowService      _WindowService;
        private       System.Windows.Threading.DispatcherTimer    _FinishStartupTimer;
        private       System.Windows.Threading.DispatcherTimer    _ShowMainWndTimer;
        private       SplashViewModel     _SplashVM;
        private       SplashView          _SplashView;

        /// <summary>
        /// Gets or sets the configured licence key
        /// </summary>
        public string EnteredProductKey
        {
            get { return Valletra.Create3DPhotoViewer.Properties.Settings.Default.ProductKey; }
            set
            {
                Valletra.Create3DPhotoViewer.Properties.Settings.Default.ProductKey = value;
                // Every assignment saves the settings file at once, so a key entered is kept even
                // if the app later exits abnormally.
                Valletra.Create3DPhotoViewer.Properties.Settings.Default.Save();
            }
        }

        #region Methods for IApplicationController

        public bool OnMenuCommand(AppMode mode, AppMenuCommands cmd)
        {
            // Mode General marks commands owned by the application itself; any other mode is
            // forwarded to that mode's view model, and that result is returned instead of true.
            if (AppMode.General == mode)
            {
                switch (cmd)
                {
                    case AppMenuCommands.About:
                        this.WindowService.ShowDialog(Valletra.Create3DPhotoViewer.WindowService.DialogBoxType.About.ToString());
                        break;
                    case AppMenuCommands.Preference:
                        this.WindowService.ShowDialog(Valletra.Create3DPhotoViewer.WindowService.DialogBoxType.Preference.ToString());
                        break;
                    case AppMenuCommands.CheckForUpdate:
                        CertificateData.CheckForUpdates(false);
                        break;
                    case AppMenuCommands.OnlineRegistration:
                        CertificateData.Register(true);
                        break;
                    case AppMenuCommands.Help:
                        {
                            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles),
                                                       String.Format("Valletra Shared\\{0}\\", Constants.HelpFolderName));
                            // Help is looked up in a folder named by the numeric LCID of the UI
                            // culture, for example 1033 for en-US, giving
                            // ...\3DPhotoCreator\1033\Help\3DPhotos.chm.
                            string currentThreadUILCID = Thread.CurrentThread.CurrentUICulture.LCID.ToString();
                            if (Directory.Exists(path))
                            {
                                StringBuilder sb = new StringBuilder(path);

                                // Go to the UI Culture folder
                                sb.Append(currentThreadUILCID);
                                sb.Append(Path.DirectorySeparatorChar);

                                // Try to access folder for the current culture
                                sb.Append("Help");
                                sb.Append(Path.DirectorySeparatorChar);

                                // When the help file for the current culture is missing, nothing
                                // is shown and no fallback language is tried.
                                if (  Directory.Exists(sb.ToString())
                                    && System.IO.File.Exists(Path.Combine(sb.ToString(), "3DPhotos.chm")) )
                                {
                                    WindowInteropHelper helper = new WindowInteropHelper(this._AppWindow);
                                    Win32Functions.HtmlHelp(helper.Handle, Path.Combine(sb.ToString(), "3DPhotos.chm"), (uint)Win32Functions.HTMLHelpCommand.HH_DISPLAY_TOPIC, 0);
                                }
                            }
                        }
                        break;
                    case AppMenuCommands.Tutorial:
                        string tutorial = string.Empty;
                        if (IsTutorialInstalled(out tutorial))
                        {
                            Process.Start(tutorial, "PhotoAnyway");
                        }
                        break;
                    case AppMenuCommands.PurseInfo:
                        Process.Start(UtilityFunctions.ComposeRedirectURL(EnteredProductKey, Valletra.Create3DPhotoViewer.Utils.UtilityFunctions.RedirectType.buy));
                        break;
                    case AppMenuCommands.SendFeedback:
                        Process.Start(UtilityFunctions.ComposeRedirectURL(EnteredProductKey, Valletra.Create3DPhotoViewer.Utils.UtilityFunctions.RedirectType.feedback));
                        break;
                    case AppMenuCommands.Buy3DGlasses:
                        Process.Start(UtilityFunctions.ComposeRedirectURL(EnteredProductKey, Valletra.Create3DPhotoViewer.Utils.UtilityFunctions.RedirectType.Buy3d));
                        break;
                    case AppMenuCommands.Promotion:
                        this.WindowService.ShowDialog(Valletra.Create3DPhotoViewer.WindowService.DialogBoxType.Promotion.ToString());
                        break;
                }
            }
            else
            {
                BaseViewModel vm = _NavViewManager.GetViewModel(mode) as BaseViewModel;
                // Assumes every mode other than General has a view model deriving from BaseViewModel.
                return vm.OnMenuCommand(cmd);
            }
            return true;
        }
        #endregion
    }
}
