namespace Valletra.Create3DPhotoViewer.ViewModels
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Windows;
    using System.Windows.Input;

    using Microsoft.Win32;

    using Valletra.Create3DPhotoViewer.Commands;
    using Valletra.Create3DPhotoViewer.Controller;
    using Valletra.Create3DPhotoViewer.Utils;
    using Valletra.Create3DPhotoViewer.Views;

    public class AboutViewModel : BaseViewModel
    {
        #region Members

        string _rtfPath = string.Empty;

        private FileStream _CopyrightStream;

        private DelegateCommand _CloseCommand;

        private string _PatentUri = "www.vendor.example/innovation/patents";

        private DelegateCommand<string> _NavigateCommand;

        #region Resource

        private string _AppInfo;

        #endregion
        
        #endregion

        #region Constructor

        public AboutViewModel(IApplicationController controller)
        {
            _AppController = controller;
            Init();
        }

        /// <summary>
        /// The finalizer closes any stream still held when the object is collected.
        /// </summary>
        ~AboutViewModel()
        {
            if (_CopyrightStream != null)
            {
                _CopyrightStream.Close();
            }
        }

        /// <summary>
        /// BuildInfo follows the same label rules as the splash screen: "Unknown", the build number
        /// alone, or the build number and TLA joined by a comma.
        /// </summary>
        private void Init()
        {
            // populate build info
            string appBuildNumber = UtilityFunctions.BuildNumber;
            string tla = UtilityFunctions.TLA;

            if (string.IsNullOrEmpty(appBuildNumber))
            {
                BuildInfo = "Unknown";
            }
            else if (string.IsNullOrEmpty(tla))
            {
                BuildInfo = appBuildNumber;
            }
            else
            {
                BuildInfo = appBuildNumber + ", " + tla;
            }

            // Check the HKLM..\AboutInfo
            RegistryKey moduleKey = Registry.LocalMachine.OpenSubKey(Constants.RegistryEMCAboutInfoKey);
            if (moduleKey != null)
            {
                _rtfPath = (string)moduleKey.GetValue(Constants.RegistryLegalRTFPathKey);
                if (_rtfPath != null)
                {
                    _rtfPath = Path.Combine(_rtfPath,
                        string.Format("EMCCopyright{0}.rtf", UtilityFunctions.CurrentUICultureLCID));
                    }
                moduleKey.Close();
            }

        }

        #endregion
        
        #region Members

        /// <summary>
        /// Opened once on demand; if _rtfPath is empty or null, or the file is missing, the
        /// FileStream constructor throws, the error is logged and null is returned, so each later
        /// read tries again.
        /// </summary>
        public FileStream CopyrightStream
        {
            get
            {
                if (_CopyrightStream == null)
                {
                    try
                    {
                        _CopyrightStream = new FileStream(_rtfPath, FileMode.Open, FileAccess.Read);
                    }
                    catch (Exception)
                    {
                        UTrace.TraceOut.Error("EMCCopyright rtf file is not available.");
                    }
                }

                return _CopyrightStream;
            }

            set
            {
                // A stream that is replaced is closed, so a null lets the next read open the file
                // again.
                if (_CopyrightStream != null && _CopyrightStream != value)
                {
                    _CopyrightStream.Close();
                }
                _CopyrightStream = value;
            }
        }

        public string AboutProductInfo
        {
            get
            {
                // The resource's format placeholders {0}, {1} and {2} receive the product name,
                // build number and build language.
                return string.Format(_AppController.GetStringResource("AboutWnd_ProductGeneral"),
                    CertificateData.ProductName,
                    UtilityFunctions.BuildNumber,
                    UtilityFunctions.BuildLang); 
            }
        }

        public string BuildInfo { get; private set; }

        public string TechnicalSupportID
        {
            get
            {
                return string.Format(_AppController.GetStringResource("AboutWnd_TechnicalSupport"), UtilityFunctions.ComponentName);
            }
        }

        public string PatentUri
        {
            get
            {
                // PatentUri adds the http scheme for navigation, while PatentText shows the bare
                // address.
                return string.Format("http://{0}", _PatentUri);
            }
        }

        public string PatentText
        {
            get
            {
                return _PatentUri;
            }
        }

        /// <summary>
        /// Both commands are created on first read and reused afterwards.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                if (_CloseCommand == null)
                {
                    _CloseCommand = new DelegateCommand(CloseWindow);
                }
                return _CloseCommand;
            }
        }

        public ICommand NavigateCommand
        {
            get
            {
                if (_NavigateCommand == null)
                {
                    _NavigateCommand = new DelegateCommand<string>(Navigate);
                }

                return _NavigateCommand;
            }
        }

        #endregion

        #region Private Methods

        public void CloseWindow()
        {
            // The window service identifies the dialog by the name of the About enum member.
            _AppController.WindowService.CloseDialog(WindowService.DialogBoxType.About.ToString());
        }

        public void Navigate(string uri)
        {
            // Hands the URI to Process.Start as the target to open.
            Process.Start(new ProcessStartInfo(uri));
        }

        #endregion
   
    }
}
