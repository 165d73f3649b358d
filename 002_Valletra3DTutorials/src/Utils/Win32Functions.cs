using System;
using System.Runtime.InteropServices;

namespace Valletra._3DTutorials.Utils
{
	/// <summary>
	/// Thin P/Invoke wrappers over user32; the int results are the raw Win32 return values.
	/// </summary>
	public sealed class Win32Functions
	{
        //*****************************************************************************************************
        #region Win32 Functions

        [DllImport("user32.dll")]
        public static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Returns nonzero on success. Windows can refuse the request when the calling process is
        /// not in the foreground.
        /// </summary>
        [DllImport("user32.dll")]
		public static extern int SetForegroundWindow(IntPtr hWnd);

		/// <summary>
		/// Returns nonzero when the window is minimized.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int  IsIconic(IntPtr hWnd);

		#endregion Win32 Functions

		//*****************************************************************************************************
		#region Enums
		/// <summary>
		/// Enumeration of HTML Help Commands
		/// </summary>
		public enum HTMLHelpCommand : int
		{
			/// <summary>
			/// Brings context sensitive help.
			/// </summary>
			HH_DISPLAY_TOPIC = 0x0000,
			/// <summary>
			/// Brings TOC window to foreground.
			/// </summary>
			HH_DISPLAY_TOC   = 0x0001,
			/// <summary>
			/// Brings help details to foreground.
			/// </summary>
			HH_DISPLAY_INDEX = 0x0002,
			/// <summary>
			/// Brings search window to foreground.
			/// </summary>
			HH_DISPLAY_SEARCH = 0x0003,
			/// <summary>
			/// Brings context sensitive help.
			/// </summary>
			HH_HELP_CONTEXT = 0x000F,
			/// <summary>
			/// Closes the help window
			/// </summary>
			HH_CLOSE_ALL	= 0x0012
		}

        //*****************************************************************************************************
		#endregion
	}
}
