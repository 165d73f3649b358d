using System;
using System.Runtime.InteropServices;

namespace Valletra.Create3DPhotoViewer.Utils
{
    /// <summary>
    /// P/Invoke declarations for window, GDI, help, licensing and connectivity calls.
    /// </summary>
    public sealed class Win32Functions
    {
        // Win32 API that sets the show state of a window.
        [DllImport("user32.dll")]
        public static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

        // Win32 API that brings a window to the foreground.
        [DllImport("user32.dll")]
        public static extern int SetForegroundWindow(IntPtr hWnd);

        // Win32 API that determines whether a window is minimized (iconic).
        [DllImport("user32.dll")]
        public static extern int IsIconic(IntPtr hWnd);

         //Win32 API that deletes logical pens, brushes, fonts, bitmaps, regions, or palettes,
         //freeing all system resources associated with the object.
        [DllImport("gdi32")]
        public static extern int DeleteObject(IntPtr o);

        // Win32 API that opens an HTML Help window.
        [DllImport("hhctrl.ocx", SetLastError = true)]
        public static extern IntPtr HtmlHelp(
                    IntPtr hWndCaller,
                    string helpFile,
                    uint command,
                    int data);
       

        // HtmlHelp api command to use.
        public enum HTMLHelpCommand : int
        {
            // Display a help topic
            HH_DISPLAY_TOPIC = 0x0000,
            // In version 1.1 and earlier, this constant displayed the Table of Contents.
            HH_DISPLAY_TOC = 0x0001,
            HH_DISPLAY_INDEX = 0x0002,
            HH_DISPLAY_SEARCH = 0x0003,
            // display context-sensitive Help with ID in data
            HH_HELP_CONTEXT = 0x000F,
            // close all windows opened directly or indirectly by the caller
            HH_CLOSE_ALL = 0x0012
        }

        /// <summary>
        /// Used with GetDC to read device capabilities such as screen DPI.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, int Index);

        [DllImport("User32.dll")]
        public static extern IntPtr GetDC(IntPtr Hwnd);

        /// <summary>
        /// Licence key validation in rsl.dll; returns an int status code.
        /// </summary>
        [DllImport("rsl.dll")]
        public static extern int ValidateKey(string KeyText, int ProductID, string VectorLocation, string ActivateURL,
            int TrialType, int TrialExpiration, int FeatureByte);

        [DllImport("rsl.dll")]
        public static extern int CheckActivation(string VectorLocation, string ActivateURL, bool MarkUse);

        /// <summary>
        /// True when the system reports an internet connection; the reserved value must be 0.
        /// </summary>
        [DllImport("wininet.dll")]
        public static extern bool InternetGetConnectedState(out int connectionDescription, int reservedValue);
    }

    public class Constants
    {
        public const string RegistryPrefRootKey = @"SOFTWARE\Valletra\PhotoCreator3D\Preference";
        public const string RegistryUserRootKey = @"HKEY_CURRENT_USER\Software\Valletra\3DPhotoCreator";
        public const string RegistryBuildLangKey = "BuildLang";
        public const string RegistryBuildNumberKey = "BuildNumber"; 
        
        /// <summary>
        ///  Name of the application's registry component,
        ///  read from the "ComponentName" key in the app's registry directory.
        /// </summary>
        public const string RegistryCompNameKey = "ComponentName";
        /// <summary>
        ///  	Company TLA.
        ///  Read from the "BuildOEM" key in the app's registry directory.
        /// </summary>
        public const string RegistryTLAKey = "BuildOEM";
        public const string RegistryProdIDKey = "ProdID";
        public const string DefaultTLA = "";
        public const string DefaultComponentName = "PHOTOCREATOR3D_10";
        public const int DefaultProductID = 129;
        public const string RegistryProductNameKey = "ProductName";
        public const string RegistryCultureKey = "Culture";
        public const string RegistryMinSplashDisplayTimeKey = "MinSplashDisplayTime";

        /// <summary>
        /// The minimum amount of time the splash screen must be 
        /// displayed -- <c>30000000</c>.
        /// </summary>
        public const long DefaultMinSplashDisplayTime = 30000000;
        public const string RegistryEMCAboutInfoKey = @"Software\Valletra\PhotoCreator3D\AboutInfo";
        public const string RegistryLegalRTFPathKey = "LegalRTF Path";

        public const string InstalledTutorialAppName = "3DTutorials1.exe";
        public const string HelpFolderName = "3DPhotoCreator";

        /// <summary>
        /// The licence key validator's arguments: its vector folder under the common application
        /// data folder, the activation address, the trial type and length in days, the feature byte.
        /// </summary>
        public const string LicenseVectorFolder = @"Valletra\PhotoCreator3D\License";
        public const string ActivateURL = "http://activate.vendor.example/activate.aspx";
        public const int TrialType = 1;
        public const int TrialExpirationDays = 10;
        public const int FeatureByte = 0;
    }
}
