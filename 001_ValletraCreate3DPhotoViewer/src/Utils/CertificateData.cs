/*
 * Wraps one shared HomePermitsAPI instance behind static members that answer licensing questions:
 * launch permission, trial state, registration, keys, product name, feature switches, user
 * language and certificate values. Most getters query the API once and cache the answer in a
 * static field, asking again only while the cached value is still empty or unset. The API object
 * is created in the static constructor; if that fails the field stays null, and members that wrap
 * their calls in try/catch log the exception and return their defaults. CheckPermissionToLaunch is
 * the only code that sets the trial state, so TrialState reads NoTrial until it has run.
 */
namespace Valletra.Create3DPhotoViewer.Utils
{
    using System;
    using System.Collections;
    using System.Threading;

    using Microsoft.Win32;

    using HomePermitsManaged;
    using System.Runtime.CompilerServices;

    public class CertificateData
    {
        #region Enums

        /// <summary>
        /// Result of CheckPermissionToLaunch; None and Trial are returned only when the API grants
        /// permission.
        /// </summary>
        public enum LaunchException
        {
            None = 0,
            CorruptInstall = 1,
            FailedEULA = 2,
            Expired = 3,
            Trial = 4,
        }

        /// <summary>
        /// Trial state as last set by CheckPermissionToLaunch.
        /// </summary>
        public enum TrialValue
        {
            NoTrial = 0,
            InTrial = 1,
            TrialExpired = 2,
        }

        #endregion

        #region Static/Public Properties

        /// <summary>
        /// Null if creation in the static constructor failed; every API call goes through this one
        /// instance.
        /// </summary>
        private static HomePermitsAPI _HomePermits;

        /// <summary>
        /// Last registration state seen by IsRegistered, kept so that a change can be detected and
        /// IsRegisteredChanged raised.
        /// </summary>
        private static bool _IsRegistered = false;

        public static event EventHandler IsRegisteredChanged;

        private static string _ProductName;

        private static string _CDKey;

        private static string _SuiteCDKey;

        private static string _SuiteGUID;

        /// <summary>
        /// Tri-state cache: -1 means not yet asked, 0 means disabled, 1 means enabled;
        /// _UpdateManagerEnabled uses the same scheme.
        /// </summary>
        private static int _CheckPermissionToLaunchEnabled = -1;

        private static TrialValue _TrialState = TrialValue.NoTrial;

        private static int _UpdateManagerEnabled = -1;

        /// <summary>
        /// Filled once by CertificateGUID; null means not yet queried, and a list that comes back
        /// empty is never queried again.
        /// </summary>
        private static ArrayList _CertificateGUIDs = null;

        private static string _UserLanguage = string.Empty;

        static CertificateData()
        {
            try
            {
                _HomePermits = new HomePermitsAPI();
            }
            catch (Exception x)
            {
                UTrace.TraceOut.Error(x);
            }
        }

        /// <summary>
        /// Asks the API whether the component may launch and maps the return code onto
        /// LaunchException, with CorruptInstall for unknown codes. It also refreshes the cached CD
        /// key from the key object the API fills, even when launch is refused.
        /// </summary>
        public static LaunchException CheckPermissionToLaunch(bool checkForUpdates)
        {
            // Stays CorruptInstall if anything in the try block throws, including a call on a null
            // API object.
            LaunchException launchResult = LaunchException.CorruptInstall;
            try
            {
                // Only update the CDKey. ProductName is done only on LaunchException
                ValletraKeyClass valletraKey = new ValletraKeyClass();
                emHomePermitsReturnCode returnCode;
                // An update check is requested only when the UpdateManager feature is enabled,
                // whatever checkForUpdates says.
                returnCode = _HomePermits.PermissionToLaunchManaged(UtilityFunctions.ComponentName, true, IntPtr.Zero, valletraKey, UpdateManagerEnabled ? checkForUpdates : false);
                _CDKey = valletraKey.Key;

                // Default to NoTrial for CheckPermissionToLaunch. Determined and set to InTrial if it is such
                _TrialState = TrialValue.NoTrial;
                // Only the two trial codes change _TrialState, and the reset above stops an
                // earlier trial result from lingering after, for example, full permission.
                switch (returnCode)
                {
                    case emHomePermitsReturnCode.eApplicationHasPermission:
                        {
                            launchResult = LaunchException.None;
                        }
                        break;

                    case emHomePermitsReturnCode.eCorruptInstallationNoPermission:
                        {
                            launchResult = LaunchException.CorruptInstall;
                        }
                        break;

                    case emHomePermitsReturnCode.eFailedEULA:
                        {
                            launchResult = LaunchException.FailedEULA;
                        }
                        break;

                    case emHomePermitsReturnCode.eTrialExpiredNoPermission:
                        {
                            _TrialState = TrialValue.TrialExpired;
                            launchResult = LaunchException.Expired;
                        }
                        break;

                    case emHomePermitsReturnCode.eTrialModeHasPermission:
                        {
                            _TrialState = TrialValue.InTrial;
                            launchResult = LaunchException.Trial;
                        }
                        break;

                    default:
                        {
                            launchResult = LaunchException.CorruptInstall;
                        }
                        break;
                }
            }
            catch (Exception x)
            {
                UTrace.TraceOut.Error(x);
            }
            return launchResult;
        }

        /// <summary>
        /// Starts the API's update process for this component in the current UI culture's
        /// three-letter Windows language; failures are only logged.
        /// </summary>
        public static void CheckForUpdates(bool runInBackground)
        {
            try
            {
                _HomePermits.InvokeUpdateManaged(UtilityFunctions.ComponentName, Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName, runInBackground);
            }
            catch (Exception x)
            {
                UTrace.TraceOut.Error(x);
            }
        }

        /// <summary>
        /// Runs the API's registration for this component in the current UI culture's language;
        /// failures are only logged.
        /// </summary>
        public static void Register(bool forceRegistration)
        {
            try
            {
                _HomePermits.DoRegisterManaged(UtilityFunctions.ComponentName, Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName, IntPtr.Zero, forceRegistration);
                // Reading IsRegistered refreshes the cached state and raises IsRegisteredChanged
                // if registration changed it.
                bool newIsRegistered = IsRegistered;
            }
            catch (Exception x)
            {
                UTrace.TraceOut.Error(x);
            }
        }

        public static bool IsRegistered
        {
            get
            {
                // Defaults to true, so a query that throws reports the app as registered.
                bool b = true;
                try
                {
                    b = _HomePermits.IsRegisteredManaged(UtilityFunctions.ComponentName);
                }
                catch (Exception x)
                {
                    UTrace.TraceOut.Error(x);
                }
                
                // The event fires with a null sender on every transition, including the first read
                // when the API reports true against the initial false.
                if (b != _IsRegistered)
                {
                    _IsRegistered = b;
                    if (IsRegisteredChanged != null)
                        IsRegisteredChanged(null, new EventArgs());
                }
                return _IsRegistered;
            }
        }

        /// <summary>
        /// Resolved once from the certificate's title bar string, with a built-in fallback name,
        /// then mirrored into the per-user preferences registry key.
        /// </summary>
        public static string ProductName
        {
            get
            {
                if (string.IsNullOrEmpty(_ProductName))
                {
                    string defaultProductName = "Valletra 3D Photo Creator";
                    try
                    {
                        _ProductName = GetCertificateString("Core_ApplicationTitleBarString", defaultProductName);
                    }
                    catch (Exception x)
                    {
                        UTrace.TraceOut.Error(x);
                    }

                    // CreateSubKey opens the key or creates it, so the name is recorded even on
                    // first run; String.Compare treats a missing value (null) as different, so the
                    // name gets written.
                    RegistryKey rkcu = Registry.CurrentUser.CreateSubKey(Constants.RegistryPrefRootKey);
                    if (rkcu != null)
                    {
                        string prevProdName = rkcu.GetValue(Constants.RegistryProductNameKey) as string;
                        if (String.Compare(prevProdName, _ProductName) != 0)    
                        {
                            // if null or different values, record it
                            rkcu.SetValue(Constants.RegistryProductNameKey, _ProductName);
                        }
                        rkcu.Close();
                    }
                }
                return _ProductName;
            }
        }

        /// <summary>
        /// Returns the key cached by CheckPermissionToLaunch or by an earlier read, and asks the
        /// API only while that is empty; it stays null or empty if the API call returns false.
        /// </summary>
        public static string CDKey
        {
            get
            {
                try
                {
                    if (string.IsNullOrEmpty(_CDKey))
                    {
                        ValletraKeyClass valletraKey = new ValletraKeyClass();
                        if (_HomePermits.GetCDKeyManaged(UtilityFunctions.ComponentName, valletraKey))
                        {
                            _CDKey = valletraKey.Key;
                        }
                    }
                }
                catch (Exception x)
                {
                    UTrace.TraceOut.Error(x);
                }

                return _CDKey;
            }
        }


        /// <summary>
        /// The suite key and GUID come from one API call, so a successful read of either property
        /// fills both caches; here the pair is cached only when the key is non-empty.
        /// </summary>
        public static string SuiteCDKey
        {
            get
            {
                if (string.IsNullOrEmpty(_SuiteCDKey))
                {
                    string suiteGUID = string.Empty;
                    string suiteCDKey = string.Empty;
                    if (_HomePermits.GetSuiteGUIDAndSuiteCDKeyManaged(UtilityFunctions.ComponentName, ref suiteGUID, ref suiteCDKey)
                            && (!string.IsNullOrEmpty(suiteCDKey)))
                    {
                        _SuiteCDKey = suiteCDKey;
                        _SuiteGUID = suiteGUID;
                    }

                }

                return _SuiteCDKey;
            }
        }
		

        /// <summary>
        /// Same call as SuiteCDKey, but the pair is cached when the GUID is non-empty and a failure
        /// is logged; an empty result is queried again on the next read.
        /// </summary>
        public static string SuiteGUID
        {
            get
            {

                if (string.IsNullOrEmpty(_SuiteGUID))
                {
                    string suiteGUID = string.Empty;
                    string suiteCDKey = string.Empty;
                    if (_HomePermits.GetSuiteGUIDAndSuiteCDKeyManaged(UtilityFunctions.ComponentName, ref suiteGUID, ref suiteCDKey)
                            && (!string.IsNullOrEmpty(suiteGUID)))
                    {
                        _SuiteCDKey = suiteCDKey;
                        _SuiteGUID = suiteGUID;
                    }
                    else
                    {
                        // This might happen for product that doesn't use the service.
                        UTrace.TraceOut.Error("No SuiteGUID returned");
                    }
                }

                return _SuiteGUID;
            }
        }

        /// <summary>
        /// Cached after the first evaluation of the Core_CheckPermissionToLaunch feature;
        /// IsFeatureEnabled catches its own errors and returns false, so a failure is cached as
        /// disabled.
        /// </summary>
        public static bool CheckPermissionToLaunchEnabled
        {
            get
            {
                if (_CheckPermissionToLaunchEnabled == -1)
                {
                    try
                    {
                        bool enabled = IsFeatureEnabled("Core_CheckPermissionToLaunch");
                        _CheckPermissionToLaunchEnabled = enabled ? 1 : 0;
                    }
                    catch (Exception x)
                    {
                        UTrace.TraceOut.Error(x);
                    }
                }
                return _CheckPermissionToLaunchEnabled == 1;
            }
        }

        public static TrialValue TrialState
        {
            get { return _TrialState; }
        }
        
        /// <summary>
        /// Same caching as CheckPermissionToLaunchEnabled, for the SAR_UpdateManager feature;
        /// CheckPermissionToLaunch reads it before asking for updates.
        /// </summary>
        public static bool UpdateManagerEnabled
        {
            get
            {
                // Feature enabled?
                if (_UpdateManagerEnabled == -1)
                {
                    try
                    {
                        bool enabled = IsFeatureEnabled("SAR_UpdateManager");
                        _UpdateManagerEnabled = enabled ? 1 : 0;
                    }
                    catch (Exception x)
                    {
                        UTrace.TraceOut.Error(x);
                    }
                }

                return _UpdateManagerEnabled == 1;
            }
        }

        /// <summary>
        /// Returns the first local certificate GUID, or empty when none is reported;
        /// GetCertificateString uses it as the lookup key.
        /// </summary>
        private static string CertificateGUID
        {
            get
            {
                if (_CertificateGUIDs == null)
                {
                    // The list is assigned before it is filled, so if the fill throws, later reads
                    // see an empty list and return empty without asking again.
                    _CertificateGUIDs = new ArrayList();
                    _HomePermits.GetLocalGUIDsManaged(_CertificateGUIDs);
                }

                string certificateGuid = string.Empty;
                if (_CertificateGUIDs.Count > 0)
                {
                    certificateGuid = _CertificateGUIDs[0] as string;
                }

                return certificateGuid;
            }
        }

        /// <summary>
        /// Asks the API to pick a language ID from the supported three-letter codes and maps that
        /// ID back to its code. An unlisted ID, or 0 when the call fails, gives empty, which is not
        /// cached, so the next read asks again.
        /// </summary>
        public static string UserLanguage
        {
            get
            {
                if (string.IsNullOrEmpty(_UserLanguage))
                {
                    ArrayList supportedLanguages = new ArrayList();
                    supportedLanguages.Add("ENU");  // Supported by default
                    supportedLanguages.Add("JPN");
                    supportedLanguages.Add("DEU");
                    supportedLanguages.Add("ESN");
                    supportedLanguages.Add("FRA");
                    supportedLanguages.Add("NLD");
                    supportedLanguages.Add("PTB");
                    supportedLanguages.Add("ITA");

                    ushort langId = 0;
                    try
                    {
                        _HomePermits.GetUserLanguageManaged(supportedLanguages, ref langId);
                    }
                    catch (Exception)
                    {
                        // make no big deal. we will return empty language string;
                        UTrace.TraceOut.Error("Fail to get user language from SonicHttpClient");
                    }

                    switch (langId)
                    {
                        case 0x0409:    // English
                            _UserLanguage = "ENU";
                            break;

                        case 0x0407:    // German
                            _UserLanguage = "DEU";
                            break;

                        case 0x040C:    // French
                            _UserLanguage = "FRA";
                            break;

                        case 0x0411:    // Japanese
                            _UserLanguage = "JPN";
                            break;

                        case 0x0C0A:    // Spanish - International Sort
                            _UserLanguage = "ESN";
                            break;

                        case 0x0413:    // Dutch
                            _UserLanguage = "NLD";
                            break;

                        case 0x0416:    // Brazilian
                            _UserLanguage = "PTB";
                            break;

                        case 0x0410:    // Italian
                            _UserLanguage = "ITA";
                            break;

                        default:
                            _UserLanguage = string.Empty;
                            break;
                    }
                }
                return _UserLanguage;
            }
        }

        #endregion
        
        #region Public Methods
        
        // Wrapper for querying HomePermitsAPI's IsFeatureEnabled
        public static bool IsFeatureEnabled(string feature)
        {
            bool isEnabled = false;
            try
            {
                // Only eFeatureEnabled counts. Any other state, or an exception, gives false.
                isEnabled = _HomePermits.IsFeatureEnabledManaged(feature) == emFeatureEnabledState.eFeatureEnabled;
            }
            catch (Exception x)
            {
                UTrace.TraceOut.Error(x);
            }
            return isEnabled;
        }

        // Helper to check a boolean value from the certificate, falling back to defaultValue if not present
        // (Use if information is not likely to change during the application's lifetime; otherwise,don't cache)
        public static bool GetCertificateBool(string certValue, bool defaultValue)
        {
            // Only a resolved value of exactly "1" gives true: with defaultValue true the fallback
            // is "1", but a certificate value of "0" or "true" gives false.
            return GetCertificateString(certValue, defaultValue ? "1" : "0") == "1";
        }

        // Helper to check a string value from the certificate, falling back to defaultValue if not present
        // (Use if information is not likely to change during the application's lifetime; otherwise,don't cache)
        public static string GetCertificateString(string certValue, string defaultValue)
        {
            // value is also the API's in/out argument, so it starts as the default and keeps it
            // when the lookup leaves it unchanged.
            string value = defaultValue;
            try
            {

                string hpCertGUID = CertificateGUID;  // Where are my certificates?
                if (!string.IsNullOrEmpty(hpCertGUID))
                {
                    _HomePermits.GetValueManaged(hpCertGUID, certValue, ref value);  // Get value from cert
                }
                else
                {
                    UTrace.TraceOut.Error("GetCertificateString: Unable to determine local CertificateGUID");
                }
            }
            catch (Exception x)
            {
                UTrace.TraceOut.Error(x);
            }

            // An empty result from the certificate is replaced by the default as well, so the
            // return is empty only when defaultValue is null or empty.
            if (string.IsNullOrEmpty(value))
            {
                value = defaultValue;
            }
            return value;
        }

        #endregion
    }

}
