using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace HomePermitsManaged
{
    /// <summary>
    /// Size is pinned to 80 bytes to match the native layout: 21 + 15 = 36 bytes of characters,
    /// already on a 4-byte boundary, then 11 ints of 4 bytes make 44, and 36 + 44 = 80. Adding,
    /// removing or resizing a field breaks every read through the pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 80)]
    public unsafe struct VALLETRA_KEY_CONTENTS
    {
        /// <summary>
        /// Read as a null-terminated ANSI string, so the native side must put a terminator within
        /// these 21 bytes or the read runs into TSID.
        /// </summary>
        internal fixed sbyte Key[21];

        /// <summary>
        /// Same rule as Key: the terminator must fall inside these 15 bytes.
        /// </summary>
        internal fixed sbyte TSID[15];

        public int GenYear;

        public int GenMonth;

        public int GenDay;

        public int SerialNumberSeq;

        public int LicenseQuantity;

        public int ChallengeKey;

        public int ProductID;

        public int FeatureByte;

        public int SourceID;

        public int KeyClass;

        public int SiteID;
    }

    /// <summary>
    /// Skips the unmanaged-code permission stack walk on each call into the native library.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    public unsafe class NativeMethods
    {
        /// <summary>
        /// All entry points use Cdecl; a mismatch with the native export corrupts the stack on
        /// return.
        /// </summary>
        [DllImport("HomePermits.dll", EntryPoint = "ProcessCertificates", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HomePermits_ProcessCertificates();

        [DllImport("HomePermits.dll", EntryPoint = "ReProcessCertificates", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HomePermits_ReProcessCertificates();

        [DllImport("HomePermits.dll", EntryPoint = "ProcessCertificatesInFolder", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HomePermits_ProcessCertificatesInFolder(char* path);

        /// <summary>
        /// Marshalled as a single byte rather than the default 4-byte BOOL, matching the wrapper
        /// method.
        /// </summary>
        [DllImport("HomePermits.dll", EntryPoint = "UsePermissionCache", CallingConvention = CallingConvention.Cdecl)]
        public static extern void HomePermits_UsePermissionCache([MarshalAs(UnmanagedType.U1)] bool bCacheOn);

        [DllImport("HomePermits.dll", EntryPoint = "DispatchFactoryInstall", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HomePermits_DispatchFactoryInstall();

        [DllImport("HomePermits.dll", EntryPoint = "DispatchFactoryInstallInFolder", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HomePermits_DispatchFactoryInstallInFolder(char* path);

        /// <summary>
        /// Takes the raw ordinal of emValletraCodec, so the enum order must stay in step with the
        /// native codec table.
        /// </summary>
        [DllImport("HomePermits.dll", EntryPoint = "ApplicationHasCodecPermission", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HomePermits_ApplicationHasCodecPermission(int CodecType);

        [DllImport("HomePermits.dll", EntryPoint = "WriteValletraCookieValue", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HomePermits_WriteValletraCookieValue(char* KeyName, char* KeyValue);

        /// <summary>
        /// All four arguments are pinned UTF-16 pointers, valid only for the duration of the call.
        /// </summary>
        [DllImport("HomePermits.dll", EntryPoint = "WriteCookieValue", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HomePermits_WriteCookieValue(char* Domain, char* CookieName, char* KeyName, char* KeyValue);

        /// <summary>
        /// The key comes back as a pointer to a VALLETRA_KEY_CONTENTS that the native library owns,
        /// or null when there is no key.
        /// </summary>
        [DllImport("HomePermits.dll", EntryPoint = "PermissionToLaunch", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HomePermits_PermissionToLaunch(char* Component, [MarshalAs(UnmanagedType.U1)] bool bShowUI, IntPtr hWnd, VALLETRA_KEY_CONTENTS** ppKey, [MarshalAs(UnmanagedType.U1)] bool bCheckForUpdates);

        [DllImport("HomePermits.dll", EntryPoint = "GetCDKey", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool HomePermits_GetCDKey(char* Component, VALLETRA_KEY_CONTENTS** ppKey);

        /// <summary>
        /// Both values are copied into the caller's buffers of the given lengths in characters, the
        /// terminating null included.
        /// </summary>
        [DllImport("HomePermits.dll", EntryPoint = "GetSuiteGUIDAndSuiteCDKey", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool HomePermits_GetSuiteGUIDAndSuiteCDKey(char* Component, char* SuiteGUID, int SuiteGUIDLength, char* SuiteCDKey, int SuiteCDKeyLength);

        /// <summary>
        /// The GUIDs come back as one ';'-separated string in the caller's buffer; returns their
        /// count.
        /// </summary>
        [DllImport("HomePermits.dll", EntryPoint = "GetLocalGUIDs", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HomePermits_GetLocalGUIDs(char* GUIDs, int GUIDsLength);

        /// <summary>
        /// Returns non-zero when the certificate holds the value and it was copied to the buffer.
        /// </summary>
        [DllImport("HomePermits.dll", EntryPoint = "GetValue", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HomePermits_GetValue(char* CertificateGUID, char* ValueName, char* Value, int ValueLength);

        /// <summary>
        /// Returns the raw emFeatureEnabledState value.
        /// </summary>
        [DllImport("HomePermits.dll", EntryPoint = "IsFeatureEnabled", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint HomePermits_IsFeatureEnabled(char* Feature);

        [DllImport("HomePermits.dll", EntryPoint = "IsRegistered", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        public static extern bool HomePermits_IsRegistered(char* Component);

        [DllImport("HomePermits.dll", EntryPoint = "DoRegister", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HomePermits_DoRegister(char* Component, char* Language, IntPtr hWnd, [MarshalAs(UnmanagedType.U1)] bool bForce);

        /// <summary>
        /// Returns the raw emUpdatesReturnCode value.
        /// </summary>
        [DllImport("HomePermits.dll", EntryPoint = "InvokeUpdate", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint HomePermits_InvokeUpdate(char* Component, char* Language, [MarshalAs(UnmanagedType.U1)] bool bRunInBackground);

        /// <summary>
        /// The supported languages go in as one ';'-separated string; the chosen LANGID is written
        /// to LangID only on success. Returns the raw emLS_ReturnCode value.
        /// </summary>
        [DllImport("HomePermits.dll", EntryPoint = "GetUserLanguage", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint HomePermits_GetUserLanguage(char* SupportedLanguages, ushort* LangID);
    }
}
