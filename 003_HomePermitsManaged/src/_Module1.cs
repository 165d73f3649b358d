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
        public static extern int HomePermits_WriteCookieValue(char* D, char* N, char* KeyName, char* KeyValue);
    }
}
