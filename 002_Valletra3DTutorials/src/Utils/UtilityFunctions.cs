/*
 * Holds process-wide static configuration for the tutorial app: values read lazily from the HKLM
 * preference key with defaults, licensing data from the permissions API created in the static
 * constructor, and helpers that build culture names, redirect URLs and the offline content path.
 * Each lazy property caches its first non-empty result in a private static field, so registry
 * changes after that point are not seen until the process restarts. Initialize must receive the
 * settings object before ComposeRedirectURL runs, because that method indexes it.
 * CheckPermissionToLaunch also fills the cached CD key and the state that TrialState reports.
 */
using System;
using System.Collections;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Reflection;
using System.Configuration;

using Microsoft.Win32;

using HomePermitsManaged;


namespace Valletra._3DTutorials.Utils
{
    // Utility functions used across demo
    public class UtilityFunctions
    {
        // Helper to provide the state of the right to launch the program
        public enum LaunchException
        {
            /// <summary>
            /// CheckPermissionToLaunch maps the permission return codes onto these values one to
            /// one; any other code, and any exception, is reported as CorruptInstall.
            /// </summary>
            None=0,
            CorruptInstall=1,
            FailedEULA=2,
            Expired=3,
            Trial=4
        }

        /// <summary>
        /// Only CheckPermissionToLaunch assigns the trial state; it stays NoTrial until that runs
        /// and after any result other than the two trial codes.
        /// </summary>
        public enum TrialValue
        {
            NoTrial = 0,
            InTrial,
            TrialExpired
        } ;


        #region Initialization and Startup
        /// <summary>
        /// Initialize() should be called by the class supporting IApplicationController before anything else
        /// </summary>
        /// <param name="appSettings"></param>
        public static void Initialize( ApplicationSettingsBase appSettings )
        {
            // The stored object is indexed by name in ComposeRedirectURL, so it must define
            // "FirstLaunchDate" as a string and "IsFirstLaunch" as a bool.
            _AppSettings = appSettings;
        }

        /// <summary>
        /// Runs once before the first use of any member; if creating the API object throws, the
        /// error is traced instead of failing type initialization, and _HomePermits stays null.
        /// </summary>
        static UtilityFunctions()
        {
            try
            {
                _HomePermits = new HomePermitsAPI();
            }
            catch (System.Exception ex)
            {
                TraceOut.Error(ex);
            }
        }

        // Main application launch and update state
        static TrialValue _TrialState = TrialValue.NoTrial;
        /// <summary>
        /// Main application call to determine what to show the user at startup
        /// </summary>
        /// <returns></returns>
        public static LaunchException CheckPermissionToLaunch( )
        {
            // Starting from CorruptInstall means an exception anywhere in the try block yields
            // CorruptInstall.
            LaunchException result = LaunchException.CorruptInstall;
            try
            {
                ValletraKeyClass valletraKeyClass = new ValletraKeyClass();
                // The call fills the key object; its Key is cached in _CDKey below, so a later
                // CDKey read reuses it instead of asking the API again.
                emHomePermitsReturnCode rc = _HomePermits.PermissionToLaunchManaged( ComponentName, true, IntPtr.Zero, valletraKeyClass, false );

                _CDKey = valletraKeyClass.Key;
                // Reset before the switch so a repeat call that returns full permission clears a
                // trial state left by an earlier call.
                _TrialState = TrialValue.NoTrial;
                switch ( rc )
                {
                    case emHomePermitsReturnCode.eApplicationHasPermission:
                    {
                        result = LaunchException.None;
                        break;
                    }

                    case emHomePermitsReturnCode.eCorruptInstallationNoPermission:
                    {
                        result = LaunchException.CorruptInstall;
                        break;
                    }

                    case emHomePermitsReturnCode.eFailedEULA:
                    {
                        result = LaunchException.FailedEULA;
                        break;
                    }

                    case emHomePermitsReturnCode.eTrialExpiredNoPermission:
                    {
                        _TrialState = TrialValue.TrialExpired;
                        result = LaunchException.Expired;
                        break;
                    }

                    case emHomePermitsReturnCode.eTrialModeHasPermission:
                    {
                        _TrialState = TrialValue.InTrial;
                        result = LaunchException.Trial;
                        break;
                    }

                    default:
                    {
                        result = LaunchException.CorruptInstall;
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                TraceOut.Error(ex);
            }
            return result;
        }
        /// <summary>
        /// Exact, case-sensitive match on a three-letter build language: "DEU" gives "de-DE", while
        /// "deu", null or any unlisted code gives an empty string.
        /// </summary>
        public static String TranslateLangToCulture( string lang )
        {
            String culture = String.Empty;
            if ( !String.IsNullOrEmpty(lang) )
            {
                if ( lang == "ENU" )
                    culture = "en-us";
                else if ( lang == "ITA" )
                    culture = "it-IT";
                else if ( lang == "DEU" )
                    culture = "de-DE";
                else if ( lang == "ESN" )
                    culture = "es-ES";
                else if ( lang == "FRA" )
                    culture = "fr-fr";
                else if ( lang == "JPN" )
                    culture = "ja-JP";
                else if ( lang == "NLD" )
                    culture = "nl-NL";
                else if ( lang == "PTB" )
                    culture = "pt-BR";
            }
            return culture;
        }
        #endregion Initialization and Startup


        #region Runtime configuration and state

        #region Windows Registry constants
        /// <summary>
        /// Most getters open this path under HKLM read-only; ProductName opens or creates the same
        /// path under HKCU and may write to it.
        /// </summary>
        public const String RegistryPrefRootKey = @"SOFTWARE\Valletra\PhotoCreator3D\Preference";
        public const String RegistryCultureKey = "Culture";
        public const String RegistryBuildLangKey = "BuildLang";
        public const String RegistryCompNameKey = "ComponentName";
        public const String RegistryProductNameKey = "ProductName";
        public const String RegistryProdIDKey = "ProdID";
        public const String RegistryTLAKey = "BuildOEM";
        public const String RegistryBuildNumberKey = "BuildNumber";
        #endregion Windows Registry constants

        #region Default configuration
        public const String DefaultTLA = "";
        public const String DefaultComponentName = "PHOTOCREATOR3D_10";
        public const Int32 DefaultProductID = 58;
        #endregion Default configuration

        #region Private configuration and information variables
        private static ApplicationSettingsBase _AppSettings;
        private static String _ComponentName;
        private static String _BuildLang;
        /// <summary>
        /// Null means the GUID list has not been loaded; after loading, an empty list means the API
        /// reported no local GUIDs.
        /// </summary>
        private static ArrayList _CertificateGUIDs = null;
        private static String _CDKey;
        private static String _SuiteCDKey;
        private static String _ProductName;
        /// <summary>
        /// -1 marks the product id as not yet read; ProductID replaces it on first access.
        /// </summary>
        private static int _ProductID = -1;
        private static String _TLA;
        private static String _BuildNumber;
        private static String _SuiteGUID;
        private static HomePermitsAPI _HomePermits;
        private const String _RedirectURL = "http://redirect.example/links.aspx?SRNM={0}&PROD={1}&LANG={2}&type={3}&EXTEND1={4}&TLA={5}&trial={6}&sysl={7}&Build={8}&fld={9}&fl={10}";
        private const String _RedirectURLEx = "http://redirect2.example/RedirectServer/default.aspx?SRNM={0}&PROD={1}&LANG={2}&type={3}&TLA={4}&trial={5}";
        #endregion Private configuration and information variables

        #region Public Runtime configuration and information properties
        /// <summary>
        /// Falls back to the default when the key is missing or the value is absent, empty or not a
        /// string (the as-cast yields null for other types).
        /// </summary>
        public static String ComponentName
        {
            get
            {
                if ( string.IsNullOrEmpty(_ComponentName) )
                {
                    _ComponentName = DefaultComponentName;
                    RegistryKey regKey = Registry.LocalMachine.OpenSubKey(RegistryPrefRootKey);
                    if ( regKey != null )
                    {
                        _ComponentName = regKey.GetValue(RegistryCompNameKey) as string;
                        if ( string.IsNullOrEmpty(_ComponentName) )
                        {
                            _ComponentName = DefaultComponentName;
                        }
                        regKey.Close();
                    }
                }
                return _ComponentName;
            }
        }
        /// <summary>
        /// An empty string is both the fallback and the not-loaded marker, so while the registry
        /// value is missing every read opens the registry again.
        /// </summary>
        public static String BuildLang
        {
            get
            {
                if ( string.IsNullOrEmpty(_BuildLang) )
                {
                    _BuildLang = string.Empty;
                    RegistryKey regKey = Registry.LocalMachine.OpenSubKey(RegistryPrefRootKey);
                    if ( regKey != null )
                    {
                        _BuildLang = regKey.GetValue(RegistryBuildLangKey) as string;
                        if ( string.IsNullOrEmpty(_BuildLang) )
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
        /// Reuses the key cached by CheckPermissionToLaunch when present; otherwise asks the API
        /// and keeps the key only when the call reports success. Exceptions are traced and whatever
        /// is cached, possibly null, is returned.
        /// </summary>
        public static String CDKey
        {
            get
            {
                try
                {
                    if ( string.IsNullOrEmpty(_CDKey) )
                    {
                        ValletraKeyClass valletraKeyClass = new ValletraKeyClass();
                        if ( _HomePermits.GetCDKeyManaged( ComponentName, valletraKeyClass ) )
                            _CDKey = valletraKeyClass.Key;
                    }
                }
                catch (System.Exception ex)
                {
                    TraceOut.Error( ex );
                }
                return _CDKey;
            }
        }
        /// <summary>
        /// One API call returns both suite values; they are cached only when the key is non-empty.
        /// SuiteGUID makes the same call keyed on the GUID, so whichever is read first can fill
        /// both fields.
        /// </summary>
        public static String SuiteCDKey
        {
            get
            {
                if ( string.IsNullOrEmpty(_SuiteCDKey) )
                {
                    string suiteGUID = string.Empty;
                    string suiteCDKey = string.Empty;
                    if ( _HomePermits.GetSuiteGUIDAndSuiteCDKeyManaged( ComponentName , ref suiteGUID , ref suiteCDKey ) && !string.IsNullOrEmpty( suiteCDKey ) )
                    {
                        _SuiteCDKey = suiteCDKey;
                        _SuiteGUID = suiteGUID;
                    }
                }
                return _SuiteCDKey;
            }
        }
        public static TrialValue TrialState
        {
            get { return _TrialState; }
        }
        /// <summary>
        /// The title comes from the certificate value, with the literal as fallback, and is then
        /// mirrored into HKCU. string.Compare treats a missing registry value (null) as different
        /// from any non-empty name, so the first run writes it.
        /// </summary>
        public static String ProductName
        {
            get
            {
                if ( string.IsNullOrEmpty(_ProductName) )
                {
                    const String defaultProductName = @"Valletra Creator 2011";
                    try
                    {
                        _ProductName = GetCertificateString( "Core_ApplicationTitleBarString", defaultProductName );
                    }
                    catch (System.Exception ex)
                    {
                        TraceOut.Error(ex);
                    }

                    RegistryKey regKey = Registry.CurrentUser.CreateSubKey(RegistryPrefRootKey);
                    if ( regKey != null )
                    {
                        String regProductName = regKey.GetValue(RegistryProductNameKey) as string;
                        // did it change since our last call
                        if ( string.Compare(regProductName, _ProductName) != 0 )
                        {
                            regKey.SetValue(RegistryProductNameKey, _ProductName);
                        }
                        regKey.Close();
                    }
                }
                return _ProductName;
            }
        }

        /// <summary>
        /// The first read loads the local GUID list once; each read returns the first entry, or an
        /// empty string when the list is empty.
        /// </summary>
        private static String CertificateGUID
        {
            get
            {
                if (_CertificateGUIDs == null)
                {
                    _CertificateGUIDs = new ArrayList();
                    _HomePermits.GetLocalGUIDsManaged( _CertificateGUIDs );
                }
                string uGUID = string.Empty;
                if (_CertificateGUIDs.Count > 0)
                    uGUID = _CertificateGUIDs[0] as string;
                return uGUID;
            }
        }
        public static Int32 ProductID
        {
            get
            {
                if ( _ProductID == -1 )
                {
                    _ProductID = DefaultProductID;
                    RegistryKey regKey = Registry.LocalMachine.OpenSubKey(RegistryPrefRootKey);
                    if ( regKey != null )
                    {
                        Object obj = regKey.GetValue(RegistryProdIDKey);
                        // Only an Int32 value, as stored by a DWORD, replaces the default; a
                        // string value such as "58" is ignored and 58 remains.
                        if ( obj != null && obj is Int32 )
                        {
                            _ProductID = (int)obj;
                        }
                        regKey.Close();
                    }
                }
                return _ProductID;
            }
        }
        /// <summary>
        /// Same pattern as BuildLang: the empty default doubles as the not-loaded marker, so the
        /// registry is read again on every access while no value is set.
        /// </summary>
        public static String TLA
        {
            get
            {
                if ( string.IsNullOrEmpty(_TLA) )
                {
                    _TLA = DefaultTLA;
                    RegistryKey regKey = Registry.LocalMachine.OpenSubKey(RegistryPrefRootKey);
                    if ( regKey != null )
                    {
                        _TLA = regKey.GetValue(RegistryTLAKey) as string;
                        if ( string.IsNullOrEmpty(_TLA) )
                        {
                            _TLA = DefaultTLA;
                        }
                        regKey.Close();
                    }
                }
                return _TLA;
            }
        }
        /// <summary>
        /// Prefers the LCID of the UI culture's TextInfo; for example, fr-FR gives 1036. It falls
        /// back to 1033 only when no UI culture is set.
        /// </summary>
        public static int CurrentUICultureLCID
        {
            get
            {
                int LCID = 1033; // en-US
                System.Globalization.CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentUICulture;
                if ( ci != null )
                {
                    if ( ci.TextInfo != null)
                        LCID = ci.TextInfo.LCID;
                    else
                        LCID = ci.KeyboardLayoutId;
                }
                return LCID;
            }
        }
        /// <summary>
        /// Like BuildLang, reads the registry again on every access while the value is missing or
        /// empty.
        /// </summary>
        public static String BuildNumber
        {
            get
            {
                if ( string.IsNullOrEmpty(_BuildNumber) )
                {
                    _BuildNumber = string.Empty;
                    RegistryKey regKey = Registry.LocalMachine.OpenSubKey(RegistryPrefRootKey);
                    if ( regKey != null )
                    {
                        _BuildNumber = regKey.GetValue(RegistryBuildNumberKey) as string;
                        if ( string.IsNullOrEmpty(_BuildNumber) )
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
        /// When the API call fails or returns an empty GUID, an error is traced and null is
        /// returned; nothing is cached, so the next read retries.
        /// </summary>
        public static String SuiteGUID
        {
            get
            {
                if ( string.IsNullOrEmpty(_SuiteGUID) )
                {
                    string suiteGUID = string.Empty;
                    string suiteCDKey = string.Empty;
                    if ( _HomePermits.GetSuiteGUIDAndSuiteCDKeyManaged( ComponentName , ref suiteGUID , ref suiteCDKey ) && !string.IsNullOrEmpty( suiteGUID ) )
                    {
                        _SuiteCDKey = suiteCDKey;
                        _SuiteGUID = suiteGUID;
                    }
                    else
                    {
                        TraceOut.Error( "No SuiteGUID returned" );
                    }
                }
                return _SuiteGUID;
            }
        }
        #endregion Public Runtime configuration and information properties
        #endregion Runtime configuration and state


        #region Public utility and functions

        /// <summary>
        /// Compose a URL specific to this copy of the application, returning the url as a string
        /// </summary>
        /// <param name="redirectID"></param>
        /// <returns></returns>
        public static String ComposeRedirectURL( String redirectID )
        {
            // Both casts need the settings passed to Initialize; a null settings object or a value
            // of another type throws here.
            var FirstLaunchDate = (string)_AppSettings["FirstLaunchDate"];
            var IsFirstLaunch = (bool)_AppSettings["IsFirstLaunch"];

            // Placeholders in order: empty serial, product id, language, fixed type "tutorial",
            // TLA and trial flag 1. "ESN" in any case is sent as "ESP"; for example ProductID 58
            // with BuildLang "esn" yields PROD=58&LANG=ESP&type=tutorial.
            String url = String.Format(_RedirectURLEx,
                    String.Empty,
                    ProductID,
                    String.Compare(BuildLang, "ESN", true) == 0 ? "ESP" : BuildLang,
                    "tutorial",
                    TLA,
                    1);
            // Only spaces are escaped, which covers spaces in registry-supplied values such as
            // BuildLang or TLA; other characters pass through as they are.
            url = url.Replace(" ", "%20");

            TraceOut.Info(@"ComposeRedirectURL( ""{0}"" ) returning ""{1}""", redirectID, url);

            return url;
        }
        /// <summary>
        /// Use Thread.CurrentThread.CurrentUICulture to determine the path to the local offline content
        /// </summary>
        /// <returns></returns>
        public static String GetOfflineContentPath()
        {
            CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;

            string offlinecontentpath = Path.GetDirectoryName( System.Reflection.Assembly.GetEntryAssembly().Location );
            offlinecontentpath = Path.Combine( offlinecontentpath , "OfflineContent" );

            while ( !String.IsNullOrEmpty( culture.Name ) )
            {
                String path = Path.Combine( offlinecontentpath , culture.Name );
                if ( Directory.Exists( path ) )
                    break;
                culture = culture.Parent;
            }

            if ( !String.IsNullOrEmpty( culture.Name ) )
            {
                offlinecontentpath = Path.Combine( offlinecontentpath , culture.Name );
            }

            return offlinecontentpath;
        }
        /// <summary>
        /// Handle a few variations on errors around CertificateGUID
        /// </summary>
        /// <param name="certValue"></param>
        /// <returns></returns>
        public static String GetCertificateString( String certValue, String defaultValue )
        {
            String resultString = defaultValue;
            try
            {
                String uGUID = CertificateGUID;
                if ( !string.IsNullOrEmpty( uGUID ) )
                {
                    _HomePermits.GetValueManaged( uGUID, certValue, ref resultString );
                }
                else
                {
                    TraceOut.Error("GetCertificateString: Unable to determine local CertificateGUID");
                }
            }
            catch ( Exception ex )
            {
                TraceOut.Error(ex);
            }
            if ( string.IsNullOrEmpty(resultString) )
            {
                resultString = defaultValue;
            }
            return resultString;
        }

        #endregion Public utility and functions
    }
}
