namespace Valletra.Create3DPhotoViewer.Utils
{
    using System;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;

    using Microsoft.Win32;

    /// <summary>
    /// Utility functions used across the application: build and product values from the registry,
    /// the licence key's status, redirect links, registration and bitmap conversion.
    /// </summary>
    public class UtilityFunctions
    {
        #region Enums

        /// <summary>
        /// The codes of rsl's ValidateKey, in its order.
        /// </summary>
        public enum ProductStatus
        {
            Invalid = 0,
            Full = 1,
            Trial = 2,
            Expired = 3,
        }

        /// <summary>
        /// The link to open; each name goes into the redirect URL's type= as it is spelled.
        /// </summary>
        public enum RedirectType
        {
            buy,
            feedback,
            Buy3d,
            PrivacyPolicy,
        }

        /// <summary>
        /// The registration service's answers, by name.
        /// </summary>
        public enum RegisterResult
        {
            OK,
            EmailRequired,
            InvalidEmail,
            Failed,
        }

        #endregion

        #region Private configuration and information variables

        private const string _RedirectURL = "http://redirect.example/links.aspx?SRNM={0}&PROD={1}&LANG={2}&type={3}&EXTEND1={4}&TLA={5}&trial={6}&sysl={7}&Build={8}&fld={9}&fl={10}";

        /// <summary>
        /// GetDeviceCaps indexes of the horizontal and vertical DPI.
        /// </summary>
        private const int _LOGPIXELSX = 88;
        private const int _LOGPIXELSY = 90;

        private static ApplicationSettingsBase _AppSettings;
        private static string _ComponentName;
        private static string _BuildLang;
        private static int _ProductID = -1;
        private static string _TLA;
        private static string _BuildNumber;

        #endregion

        #region Initialization

        /// <summary>
        /// Initialize() should be called by the class supporting IApplicationController before anything else
        /// </summary>
        public static void Initialize(ApplicationSettingsBase appSettings)
        {
            _AppSettings = appSettings;
        }

        /// <summary>
        /// Maps three-letter build codes to culture names; any other or empty code returns an empty
        /// string, which leaves the culture unchanged.
        /// </summary>
        public static string TranslateLangToCulture(string lang)
        {
            string culture = string.Empty;
            if (!string.IsNullOrEmpty(lang))
            {
                if (lang == "ENU")
                    culture = "en-us";
                else if (lang == "ITA")
                    culture = "it-IT";
                else if (lang == "DEU")
                    culture = "de-DE";
                else if (lang == "ESN")
                    culture = "es-ES";
                else if (lang == "FRA")
                    culture = "fr-fr";
                else if (lang == "JPN")
                    culture = "ja-JP";
                else if (lang == "NLD")
                    culture = "nl-NL";
                else if (lang == "PTB")
                    culture = "pt-BR";
            }
            return culture;
        }

        #endregion

        #region Runtime configuration and information properties

        /// <summary>
        /// Raised after each registration attempt, with whether it succeeded.
        /// </summary>
        public static event Action<bool> OnRegistered;

        /// <summary>
        /// Cached after the first read; a missing or empty registry value falls back to
        /// DefaultComponentName.
        /// </summary>
        public static string ComponentName
        {
            get
            {
                if (string.IsNullOrEmpty(_ComponentName))
                {
                    _ComponentName = Constants.DefaultComponentName;
                    RegistryKey regKey = Registry.LocalMachine.OpenSubKey(Constants.RegistryPrefRootKey);
                    if (regKey != null)
                    {
                        _ComponentName = regKey.GetValue(Constants.RegistryCompNameKey) as string;
                        if (string.IsNullOrEmpty(_ComponentName))
                        {
                            _ComponentName = Constants.DefaultComponentName;
                        }
                        regKey.Close();
                    }
                }
                return _ComponentName;
            }
        }

        /// <summary>
        /// An empty result is not cached, so each call re-reads the registry until a value exists.
        /// </summary>
        public static string BuildLang
        {
            get
            {
                if (string.IsNullOrEmpty(_BuildLang))
                {
                    _BuildLang = string.Empty;
                    RegistryKey regKey = Registry.LocalMachine.OpenSubKey(Constants.RegistryPrefRootKey);
                    if (regKey != null)
                    {
                        _BuildLang = regKey.GetValue(Constants.RegistryBuildLangKey) as string;
                        if (string.IsNullOrEmpty(_BuildLang))
                        {
                            _BuildLang = string.Empty;
                        }
                        regKey.Close();
                    }
                }
                return _BuildLang;
            }
        }

        /// <summary>
        /// -1 marks "not loaded". Only a DWORD registry value is taken, other types keep
        /// DefaultProductID.
        /// </summary>
        public static int ProductID
        {
            get
            {
                if (_ProductID == -1)
                {
                    _ProductID = Constants.DefaultProductID;
                    RegistryKey regKey = Registry.LocalMachine.OpenSubKey(Constants.RegistryPrefRootKey);
                    if (regKey != null)
                    {
                        object obj = regKey.GetValue(Constants.RegistryProdIDKey);
                        if (obj != null && obj is int)
                        {
                            _ProductID = (int)obj;
                        }
                        regKey.Close();
                    }
                }
                return _ProductID;
            }
        }

        public static string TLA
        {
            get
            {
                if (string.IsNullOrEmpty(_TLA))
                {
                    _TLA = Constants.DefaultTLA;
                    RegistryKey regKey = Registry.LocalMachine.OpenSubKey(Constants.RegistryPrefRootKey);
                    if (regKey != null)
                    {
                        _TLA = regKey.GetValue(Constants.RegistryTLAKey) as string;
                        if (string.IsNullOrEmpty(_TLA))
                        {
                            _TLA = Constants.DefaultTLA;
                        }
                        regKey.Close();
                    }
                }
                return _TLA;
            }
        }

        public static int CurrentUICultureLCID
        {
            get
            {
                // Falls back to 1033 only when there is no culture on the thread.
                int LCID = 1033; // en-US
                CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentUICulture;
                if (ci != null)
                {
                    if (ci.TextInfo != null)
                        LCID = ci.TextInfo.LCID;
                    else
                        LCID = ci.KeyboardLayoutId;
                }
                return LCID;
            }
        }

        public static string BuildNumber
        {
            get
            {
                if (string.IsNullOrEmpty(_BuildNumber))
                {
                    _BuildNumber = string.Empty;
                    RegistryKey regKey = Registry.LocalMachine.OpenSubKey(Constants.RegistryPrefRootKey);
                    if (regKey != null)
                    {
                        _BuildNumber = regKey.GetValue(Constants.RegistryBuildNumberKey) as string;
                        if (string.IsNullOrEmpty(_BuildNumber))
                        {
                            _BuildNumber = string.Empty;
                        }
                        regKey.Close();
                    }
                }
                return _BuildNumber;
            }
        }

        /// <summary>
        /// True when the current culture writes decimals with a comma.
        /// </summary>
        public static bool UseDecimalComma
        {
            get { return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ","; }
        }

        #endregion

        #region Licence key

        /// <summary>
        /// The licence key validator's verdict on the key; an empty key is Invalid.
        /// </summary>
        public static ProductStatus CheckProductStatus(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return ProductStatus.Invalid;
            }
            return (ProductStatus)Win32Functions.ValidateKey(key, ProductID, LicenseVectorLocation, Constants.ActivateURL,
                Constants.TrialType, Constants.TrialExpirationDays, Constants.FeatureByte);
        }

        /// <summary>
        /// True only for a full or trial key whose activation the validator reports.
        /// </summary>
        public static bool ActivateProduct(string key)
        {
            ProductStatus status = CheckProductStatus(key);
            if (status != ProductStatus.Full && status != ProductStatus.Trial)
            {
                return false;
            }
            return Win32Functions.CheckActivation(LicenseVectorLocation, Constants.ActivateURL, true) != 0;
        }

        private static string LicenseVectorLocation
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Constants.LicenseVectorFolder); }
        }

        #endregion

        #region Public utility and functions

        /// <summary>
        /// The buy redirect for the key.
        /// </summary>
        public static string ComposeRedirectURL(string key)
        {
            return ComposeRedirectURL(key, RedirectType.buy);
        }

        /// <summary>
        /// Compose a URL specific to this copy of the application, returning the url as a string.
        /// The casts throw if Initialize was not called first.
        /// </summary>
        public static string ComposeRedirectURL(string key, RedirectType type)
        {
            string firstLaunchDate = (string)_AppSettings["FirstLaunchDate"];
            bool isFirstLaunch = (bool)_AppSettings["IsFirstLaunch"];

            // Build language "ESN" is sent as "ESP"; other codes pass through.
            string url = string.Format(_RedirectURL,
                    key,
                    ProductID,
                    string.Compare(BuildLang, "ESN", true) == 0 ? "ESP" : BuildLang,
                    type,
                    ComponentName,
                    TLA,
                    CheckProductStatus(key) == ProductStatus.Trial ? 1 : 0,
                    CurrentUICultureLCID,
                    BuildNumber,
                    firstLaunchDate,
                    isFirstLaunch);
            // Only spaces are escaped; other characters go into the URL as they are.
            url = url.Replace(" ", "%20");

            UTrace.TraceOut.Info(@"ComposeRedirectURL( ""{0}"" ) returning ""{1}""", type, url);

            return url;
        }

        /// <summary>
        /// The page that sells 3D glasses.
        /// </summary>
        public static string GetPurchaseGlassOnlineContent()
        {
            return ComposeRedirectURL(string.Empty, RedirectType.Buy3d);
        }

        /// <summary>
        /// The offline glasses page, or empty when it is not installed.
        /// </summary>
        public static string GetPurchaseOfflineContent()
        {
            string path = Path.Combine(GetOfflineContentPath(), "PurchaseGlass.html");
            return File.Exists(path) ? path : string.Empty;
        }

        /// <summary>
        /// Use Thread.CurrentThread.CurrentUICulture to determine the path to the local offline content
        /// </summary>
        public static string GetOfflineContentPath()
        {
            CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;

            string offlinecontentpath = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            offlinecontentpath = Path.Combine(offlinecontentpath, "OfflineContent");

            while (!string.IsNullOrEmpty(culture.Name))
            {
                string path = Path.Combine(offlinecontentpath, culture.Name);
                if (Directory.Exists(path))
                    break;
                culture = culture.Parent;
            }

            if (!string.IsNullOrEmpty(culture.Name))
            {
                offlinecontentpath = Path.Combine(offlinecontentpath, culture.Name);
            }

            return offlinecontentpath;
        }

        public static bool IsOnlineAvailable()
        {
            int connectionDescription;
            return Win32Functions.InternetGetConnectedState(out connectionDescription, 0);
        }

        /// <summary>
        /// The screen's DPI; true when either direction is above 96.
        /// </summary>
        public static bool IsHighDPI(out int hDpi, out int vDpi)
        {
            IntPtr hdc = Win32Functions.GetDC(IntPtr.Zero);
            hDpi = Win32Functions.GetDeviceCaps(hdc, _LOGPIXELSX);
            vDpi = Win32Functions.GetDeviceCaps(hdc, _LOGPIXELSY);
            return hDpi > 96 || vDpi > 96;
        }

        /// <summary>
        /// A BitmapSource of the engine's GDI bitmap, which is then freed; null for a 0 handle.
        /// </summary>
        public static BitmapSource FromHBitmap(int hBitmap)
        {
            return FromHBitmap(hBitmap, BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>
        /// As FromHBitmap(int), at the given size.
        /// </summary>
        public static BitmapSource FromHBitmap(int hBitmap, uint width, uint height)
        {
            return FromHBitmap(hBitmap, BitmapSizeOptions.FromWidthAndHeight((int)width, (int)height));
        }

        private static BitmapSource FromHBitmap(int hBitmap, BitmapSizeOptions sizeOptions)
        {
            if (hBitmap == 0)
            {
                return null;
            }
            IntPtr handle = new IntPtr(hBitmap);
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, Int32Rect.Empty, sizeOptions);
            }
            finally
            {
                Win32Functions.DeleteObject(handle);
            }
        }

        /// <summary>
        /// Posts the registration form to the RegistrationURL setting and reads the answer as a
        /// RegisterResult name; any other answer, or none, is Failed.
        /// </summary>
        public static RegisterResult RegisterProduct(string email, string firstName, string lastName, string countryCode)
        {
            RegisterResult result = RegisterResult.Failed;
            NameValueCollection form = new NameValueCollection();
            form.Add("email", email);
            form.Add("firstname", firstName);
            form.Add("lastname", lastName);
            form.Add("country", countryCode);
            form.Add("product", ProductID.ToString(CultureInfo.InvariantCulture));
            form.Add("lang", BuildLang);
            try
            {
                using (WebClient client = new WebClient())
                {
                    string answer = Encoding.UTF8.GetString(client.UploadValues((string)_AppSettings["RegistrationURL"], "POST", form)).Trim();
                    if (Enum.IsDefined(typeof(RegisterResult), answer))
                    {
                        result = (RegisterResult)Enum.Parse(typeof(RegisterResult), answer);
                    }
                }
            }
            catch (WebException ex)
            {
                UTrace.TraceOut.Error(ex);
            }

            if (OnRegistered != null)
            {
                OnRegistered(result == RegisterResult.OK);
            }
            return result;
        }

        #endregion
    }
}
