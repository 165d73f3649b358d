using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace HomePermitsManaged
{
	#region Enumerations
	/// <summary>
	/// Values are sent to and from native code as raw numbers; eFeatureNotFound equals -1 when read
	/// as a signed int.
	/// </summary>
	public enum emFeatureEnabledState : uint 
	{
		eFeatureEnabled = 1,
		eFeatureDisabled = 0,
		eFeatureHasActivation = 2,
		eFeatureNotFound = 0xFFFFFFFF,
	};
	// These are the status flags for the Home Permits Product.
	public enum emHomePermitsReturnCode : uint
	{
		/// <summary>
		/// Numeric values do not follow declaration order and must match the native codes; a cast
		/// from an unlisted native value keeps that number with no name.
		/// </summary>
		eApplicationHasPermission = 0,			//!< Application has permission to run, full. 
		eTrialModeHasPermission = 4,			//!< Application has permission to run, with a time limit. 
		eTrialExpiredNoPermission = 1,			//!< Application does not have permission to run because the trial has expired. 
		eCorruptInstallationNoPermission = 3,
		eFailedEULA = 2,
		eNoPrivilege = 5
	};

	// These are the possible return values for 'Language' selection. 
	public enum emLS_ReturnCode : uint
	{ 
		LS_NoError = 0,						//!<Default language returned selected by user 
		LS_UserCancel = 1,						//!<User cancelled - default language used by caller 
		LS_UnknownFailure = 2					//!<Failed to launch - default language used by caller 
	};

	// These are the possible return values for 'MUI' functions. 
	public enum emMUI_ReturnCode : uint
	{
		MUI_NoError = 0,						//!<No Error 
		MUI_Error = 1,							//!<Error 
	};

    /// <summary>
    /// Members take implicit values from 0 upward and are passed by ordinal, so new entries go only
    /// at the end and none may be reordered.
    /// </summary>
    public enum emValletraCodec : uint
    {
		eMPEG2,								//!<MPEG2 
		eAC3Decode,							//!<Dolby Decode
		eAC3Encode,							//!<Dolby Encode
		eDivXDecode,						//!<DivX Decode
		eDVD,								//!<DvD codec
		eTimeline,                          //!<Timeline
        eBackupProject,                     //!<Backups of Cut Projects
        eDVDCopySKU,                        //!<Specified Title for DVD Copy SKUs
        eAudio,
        eAC3Commercial,                     //!<Dolby Commercial
	    eCinePlayer,
	};

    	// These are the components that follow the suite halt licensing scheme.
	public enum emValletraComponent : uint
    {
        eVideoWave,
        eMediaShow,
        eDVDBuilder,
        ePhotoSuite,
        eCreatorClassic,
        eDiscCopier,							//!<Halting Supported
        eSoundEditor,							//!<Halting Supported
        eDragToDisc,							//!<Halting Supported
        eHomePage,								//!<Halting Supported
        eAssetManager,							//!<Halting Supported
        eCaptureUtility,						//!<Halting Supported
        eLabelCreator,							//!<Halting Supported
        eValletraPlayer,							//!<Halting Supported
        eDiscImageLoader,						//!<Halting Supported
        eEasyAudioCapture,						//!<Halting Supported
        eLPandTapeAssistant,					//!<Halting Supported
        eCCBackup,								//!<Halting Supported
        eLCTaskAssistant,						//!<Halting Supported
        eAudioMaster,							//!<Halting Supported
        eValletraDMXPlayer							//!<Halting Supported
    };

	// These are the possible return values for 'Cookie' functions.
    public enum emSC_CookieReturnCode : uint
    {
        SC_NoError = 0,							//!<No Error
        SC_Error = 1							//!<Error
    };
    
	// These are the updates request state behind isActivationRequired
    public enum emUpdatesReturnCode : uint
    {
        eUpdate_NoError = 0,					//!<No Error
        eUpdate_Error_Install = 1,				//!<Install Error
        eUpdate_Error_Certificate = 2,			//!<Certificate Error
        eUpdate_Error_Registry = 3,				//!<Registry Error
        eUpdate_Error_Update = 4				//!<Update Error
    };

    #endregion

	#region Classes
	// This is a helper class for accessing the contents of the ValletraCertificate
	//	register entries.
	public class ValletraKeyClass
	{
		/// <summary>
		/// Points into memory owned by the native library; this class never allocates or frees it.
		/// </summary>
		protected unsafe VALLETRA_KEY_CONTENTS* _content = null;	///< Pointer to the native dll's content structure.

		//! Constructor
		public ValletraKeyClass()
		{
		}

		public int ProductID
		{
			get
			{
				unsafe
				{
					return _content != null ? _content[0].ProductID : -1;
				}
			}
		}

		public string Key
		{
			get
			{
				unsafe
				{
					// Copies the bytes up to the first null using the system ANSI code page.
					return _content != null ? new String(_content[0].Key) : "";
				}
			}
		}

		public string TSID
		{
			get
			{
				unsafe
				{
					return _content != null ? new String(_content[0].TSID) : "";
				}
			}
		}

		public int GenYear
		{
			get
			{
				unsafe
				{
					return _content != null ? _content[0].GenYear : -1;
				}
			}
		}

		public int GenMonth
		{
			get
			{
				unsafe
				{
					return _content != null ? _content[0].GenMonth : -1;
				}
			}
		}

		public int GenDay
		{
			get
			{
				unsafe
				{
					return _content != null ? _content[0].GenDay : -1;
				}
			}
		}

		public int SerialNumberSeq
		{
			get
			{
				unsafe
				{
					return _content != null ? _content[0].SerialNumberSeq : -1;
				}
			}
		}

		public int LicenseQuantity
		{
			get
			{
				unsafe
				{
					return _content != null ? _content[0].LicenseQuantity : -1;
				}
			}
		}

		public int ChallengeKey
		{
			get
			{
				unsafe
				{
					return _content != null ? _content[0].ChallengeKey : -1;
				}
			}
		}

		public int FeatureByte
		{
			get
			{
				unsafe
				{
					return _content != null ? _content[0].FeatureByte : -1;
				}
			}
		}

		public int SourceID
		{
			get
			{
				unsafe
				{
					return _content != null ? _content[0].SourceID : -1;
				}
			}
		}

        public int KeyClass
        {
            get
            {
                unsafe
                {
                    return _content != null ? _content[0].KeyClass : -1;
                }
            }
        }

        public int SiteID
        {
            get
            {
                unsafe
                {
                    return _content != null ? _content[0].SiteID : -1;
                }
            }
        }

        // Lets HomePermitsAPI point this key at the contents the native library returned.
        internal unsafe void SetContent(VALLETRA_KEY_CONTENTS* content)
        {
            _content = content;
        }

        public void Release()
        {
            // Stops the finalizer from running again when the object is collected.
            GC.SuppressFinalize(this);
            typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
        }
    }

	// This is the class that implements the HomePermits methods.
	public class HomePermitsAPI
	{
		// Contructor
		public HomePermitsAPI()
		{
		}

		// Process the certificates in the Valletra folder.
		public int ProcessCertificatesManaged()
		{
			unsafe 
			{
					return NativeMethods.HomePermits_ProcessCertificates();
			}
		}

		// Reprocess all certificates found in the Valletra folder.
		public int ReProcessCertificatesManaged()
		{
			unsafe 
			{
				return NativeMethods.HomePermits_ReProcessCertificates();
			}
		}

		// Process the certificates in a given folder.
		public int ProcessCertificatesInFolderManaged(string path)
		{
			unsafe 
			{
					// fixed pins the string and yields its UTF-16 characters with a terminating
					// null; a null path gives a null pointer to native code. The native side must
					// not keep the pointer after the call returns.
					fixed(char *pPath = path)
					{
						return NativeMethods.HomePermits_ProcessCertificatesInFolder(pPath);
					}
			}
		}

		// Dispatch the factory install tool in the Valletra folder.
		public int DispatchFactoryInstallManaged()
		{
			unsafe 
			{
				return NativeMethods.HomePermits_DispatchFactoryInstall();
			}
		}

		// Dispatch the factory install tool in a given folder.
		public int DispatchFactoryInstallInFolderManaged(string path)
		{
			unsafe 
			{
					// Same pinning rule as ProcessCertificatesInFolderManaged.
					fixed(char *pPath = path)
					{
						return NativeMethods.HomePermits_DispatchFactoryInstallInFolder(pPath);
					}
			}
		}

		// Check the codec key and return a permission state value.
		public emHomePermitsReturnCode CodecPermissionManaged(emValletraCodec CodecName)
		{
			// Go to unmanaged DLL.
			int rtn = NativeMethods.HomePermits_ApplicationHasCodecPermission((int)CodecName);

			// Return the results.
			return (emHomePermitsReturnCode) rtn;
		}
		// Use permission cache for testing.
		public void UsePermissionCacheManaged(
				[MarshalAs(UnmanagedType.U1)] bool bCacheOn
			)
		{
			NativeMethods.HomePermits_UsePermissionCache(bCacheOn);
		}

		// Write a named cookie value
		public emSC_CookieReturnCode WriteValletraCookieValueManaged(string CookieKeyName, string CookieKeyValue)
		{
			unsafe
			{
				// Both strings stay pinned only inside these blocks; any null argument is passed
				// as a null pointer.
				fixed(char *pCookieKeyName = CookieKeyName)
				{
					fixed(char *pCookieKeyValue = CookieKeyValue)
					{
						// Native codes other than 0 and 1 pass through the cast unnamed.
						return (emSC_CookieReturnCode) NativeMethods.HomePermits_WriteValletraCookieValue(pCookieKeyName, pCookieKeyValue);
					}
				}
			}
		}

		// Write a named cookie value to a given domain/cookie name
		public emSC_CookieReturnCode WriteCookieValueManaged(string Domain, string CookieName, string CookieKeyName, string CookieKeyValue)
		{
			unsafe
			{
				// Four nested pins keep every string fixed until the native call returns.
				fixed(char *pDomain = Domain)
				{
					fixed(char *pCookieName = CookieName)
					{
						fixed(char *pCookieKeyName = CookieKeyName)
						{
							fixed(char *pCookieKeyValue = CookieKeyValue)
							{
								return (emSC_CookieReturnCode)NativeMethods.HomePermits_WriteCookieValue(pDomain, pCookieName, pCookieKeyName, pCookieKeyValue);
							}
						}
					}
				}
			}
		}

		// Size, in characters, of the buffers that native code copies strings into.
		private const int _BufferLength = 1024;

		// Check the permission to launch a component; the key found, if any, is handed to valletraKey.
		public emHomePermitsReturnCode PermissionToLaunchManaged(string Component, bool bShowUI, IntPtr hWnd, ValletraKeyClass valletraKey, bool bCheckForUpdates)
		{
			unsafe
			{
				fixed(char *pComponent = Component)
				{
					VALLETRA_KEY_CONTENTS* pKey = null;
					int rtn = NativeMethods.HomePermits_PermissionToLaunch(pComponent, bShowUI, hWnd, &pKey, bCheckForUpdates);
					valletraKey.SetContent(pKey);
					return (emHomePermitsReturnCode) rtn;
				}
			}
		}

		// Get the CD key of a component; false when it has none.
		public bool GetCDKeyManaged(string Component, ValletraKeyClass valletraKey)
		{
			unsafe
			{
				fixed(char *pComponent = Component)
				{
					VALLETRA_KEY_CONTENTS* pKey = null;
					bool found = NativeMethods.HomePermits_GetCDKey(pComponent, &pKey);
					valletraKey.SetContent(pKey);
					return found;
				}
			}
		}

		// Get the suite GUID and suite CD key of a component; both stay as they were on failure.
		public bool GetSuiteGUIDAndSuiteCDKeyManaged(string Component, ref string SuiteGUID, ref string SuiteCDKey)
		{
			unsafe
			{
				char* pGUID = stackalloc char[_BufferLength];
				char* pCDKey = stackalloc char[_BufferLength];
				pGUID[0] = '\0';
				pCDKey[0] = '\0';
				fixed(char *pComponent = Component)
				{
					if (!NativeMethods.HomePermits_GetSuiteGUIDAndSuiteCDKey(pComponent, pGUID, _BufferLength, pCDKey, _BufferLength))
					{
						return false;
					}
				}
				SuiteGUID = new String(pGUID);
				SuiteCDKey = new String(pCDKey);
				return true;
			}
		}

		// Add the GUIDs of the local certificates to GUIDs; returns how many the library reported.
		public int GetLocalGUIDsManaged(ArrayList GUIDs)
		{
			unsafe
			{
				char* pGUIDs = stackalloc char[_BufferLength];
				pGUIDs[0] = '\0';
				int rtn = NativeMethods.HomePermits_GetLocalGUIDs(pGUIDs, _BufferLength);
				foreach (string guid in new String(pGUIDs).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					GUIDs.Add(guid);
				}
				return rtn;
			}
		}

		// Read a named value from a certificate; Value keeps what it held when there is none.
		public int GetValueManaged(string CertificateGUID, string ValueName, ref string Value)
		{
			unsafe
			{
				char* pValue = stackalloc char[_BufferLength];
				pValue[0] = '\0';
				fixed(char *pCertificateGUID = CertificateGUID)
				{
					fixed(char *pValueName = ValueName)
					{
						int rtn = NativeMethods.HomePermits_GetValue(pCertificateGUID, pValueName, pValue, _BufferLength);
						if (rtn != 0)
						{
							Value = new String(pValue);
						}
						return rtn;
					}
				}
			}
		}

		// Query the state of a named feature.
		public emFeatureEnabledState IsFeatureEnabledManaged(string Feature)
		{
			unsafe
			{
				fixed(char *pFeature = Feature)
				{
					return (emFeatureEnabledState) NativeMethods.HomePermits_IsFeatureEnabled(pFeature);
				}
			}
		}

		// Is the component registered?
		public bool IsRegisteredManaged(string Component)
		{
			unsafe
			{
				fixed(char *pComponent = Component)
				{
					return NativeMethods.HomePermits_IsRegistered(pComponent);
				}
			}
		}

		// Start the registration of a component.
		public int DoRegisterManaged(string Component, string Language, IntPtr hWnd, bool bForce)
		{
			unsafe
			{
				fixed(char *pComponent = Component)
				{
					fixed(char *pLanguage = Language)
					{
						return NativeMethods.HomePermits_DoRegister(pComponent, pLanguage, hWnd, bForce);
					}
				}
			}
		}

		// Start the update check of a component.
		public emUpdatesReturnCode InvokeUpdateManaged(string Component, string Language, bool bRunInBackground)
		{
			unsafe
			{
				fixed(char *pComponent = Component)
				{
					fixed(char *pLanguage = Language)
					{
						return (emUpdatesReturnCode) NativeMethods.HomePermits_InvokeUpdate(pComponent, pLanguage, bRunInBackground);
					}
				}
			}
		}

		// Let the user pick one of the supported languages; LangID keeps its value on failure.
		public emLS_ReturnCode GetUserLanguageManaged(ArrayList SupportedLanguages, ref ushort LangID)
		{
			unsafe
			{
				string languages = String.Join(";", (string[]) SupportedLanguages.ToArray(typeof(string)));
				ushort langID = LangID;
				fixed(char *pLanguages = languages)
				{
					emLS_ReturnCode rtn = (emLS_ReturnCode) NativeMethods.HomePermits_GetUserLanguage(pLanguages, &langID);
					LangID = langID;
					return rtn;
				}
			}
		}
	}
	#endregion
}
