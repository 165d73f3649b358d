// The program calls UTrace.TraceOut from every namespace, this one's included.
global using UTrace = Valletra.Create3DPhotoViewer.Utils.UTrace;

using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Valletra.Create3DPhotoViewer.Utils.UTrace
{
    /// <summary>
    /// Sends trace messages to the trace window, when one is running.
    /// </summary>
    public class TraceOut
    {
        #region Public Methods ---

        /// <summary>
        /// Traces formatted error-level message using eTraceInfoMethodLineFile.
        /// </summary>
        /// <param name="format">Format string.</param>
        /// <param name="arg">Arguments.</param>
        public static void Error(string format, params object[] arg)
        {
            // Error and Info differ only in the level they pass.
            TraceFormat(ETraceLevel.eTraceError, ETraceInfo.eTraceInfoMethodLineFile, format, arg);
        }

        /// <summary>
        /// Traces unformatted error-level message from an exception using eTraceInfoMethodLineFile.
        /// </summary>
        /// <param name="ex">Exception.</param>
        public static void Error(Exception ex)
        {
            TraceFormat(ETraceLevel.eTraceError, ETraceInfo.eTraceInfoMethodLineFile, ex);
        }

        /// <summary>
        /// Traces formatted info-level message using eTraceInfoMethodLineFile.
        /// </summary>
        /// <param name="format">Format string.</param>
        /// <param name="arg">Arguments.</param>
        public static void Info(string format, params object[] arg)
        {
            TraceFormat(ETraceLevel.eTraceSimple, ETraceInfo.eTraceInfoMethodLineFile, format, arg);
        }

        #endregion

        #region Private Methods ---
        private static void TraceFormat(ETraceLevel eLevel, ETraceInfo eInfo, string format, params object[] arg)
        {
            IntPtr hTraceApp = FindTraceApplicationOrZero();
            if (hTraceApp == IntPtr.Zero)
            {
                return;
            }

            string strMessage = string.Format(format, arg);
            // Both helpers count stack frames from here, so they are called from this method only.
            AttachMiscTraceInfo(ref strMessage, eInfo);
            AttachStackTraceInfo(ref strMessage, eInfo);
            TraceSend(hTraceApp, eLevel, strMessage);
        }

        /// <summary>
        /// Appends one line per selected flag. Each line starts with a newline and a tab so it sits
        /// under the message text.
        /// </summary>
        private static void AttachMiscTraceInfo(ref string strMessage, ETraceInfo eInfo)
        {
            // User Login

            if ((eInfo & ETraceInfo.eTraceInfoUser) == ETraceInfo.eTraceInfoUser)
            {
                strMessage += string.Format("\n\t User: {0}", Environment.UserName);
            }

            // Machine Name

            if ((eInfo & ETraceInfo.eTraceInfoMachine) == ETraceInfo.eTraceInfoMachine)
            {
                strMessage += string.Format("\n\t Machine: {0}", Environment.MachineName);
            }
        }

        /// <summary>
        /// Builds a full stack trace on every call, so each traced message pays for a walk of the
        /// whole call stack.
        /// </summary>
        private static void AttachStackTraceInfo(ref string strMessage, ETraceInfo eInfo)
        {
            // Impacts perf ???

            StackTrace stackTrace = new StackTrace();
            // The frame index is fixed. It counts the frames of this class between here and the
            // traced code, so adding or removing a wrapper level changes which method gets
            // reported.
            StackFrame callingStackFrame = stackTrace.GetFrame(3);
            System.Reflection.MethodBase methodInfo = callingStackFrame.GetMethod();

            // Method Name

            if ((eInfo & ETraceInfo.eTraceInfoMethod) == ETraceInfo.eTraceInfoMethod)
            {
                strMessage += string.Format("\n\t  Method: {0}::{1}", methodInfo.ReflectedType.Name, methodInfo.Name);
            }

            // Source File

            if ((eInfo & ETraceInfo.eTraceInfoFile) == ETraceInfo.eTraceInfoFile)
                if (callingStackFrame.GetFileName() != null)
                {
                    // File and line exist only when symbols are available. Without them the file
                    // name is null, and this entry is skipped.
                    strMessage += string.Format("\n\t File: {0}", callingStackFrame.GetFileName());
                }

            // Line Number

            if ((eInfo & ETraceInfo.eTraceInfoLine) == ETraceInfo.eTraceInfoLine)
                if (callingStackFrame.GetFileLineNumber() > 0)
                {
                    // Without symbols the line number is 0, and this entry is skipped.
                    strMessage += string.Format("\n\t Line: {0}", callingStackFrame.GetFileLineNumber());
                }
        }

        private static void TraceFormat(ETraceLevel eLevel, ETraceInfo eInfo, Exception ex)
        {
            IntPtr hTraceApp = FindTraceApplicationOrZero();
            if (hTraceApp == IntPtr.Zero)
            {
                return;
            }

            string strMessage = ex.ToString();
            AttachMiscTraceInfo(ref strMessage, eInfo);
            AttachStackTraceInfo(ref strMessage, eInfo);
            TraceSend(hTraceApp, eLevel, strMessage);
        }

        /// <summary>
        /// The trace window, or IntPtr.Zero when there is none or no user32 to ask (as under Mono),
        /// in which case the message is dropped.
        /// </summary>
        private static IntPtr FindTraceApplicationOrZero()
        {
            try
            {
                return FindTraceApplication();
            }
            catch (DllNotFoundException)
            {
                return IntPtr.Zero;
            }
            catch (EntryPointNotFoundException)
            {
                return IntPtr.Zero;
            }
        }

        private static void TraceSend(IntPtr hTraceApp, ETraceLevel eLevel, string strMessage)
        {
            // The component name is resolved lazily, once. Frame 2 is taken as the code that asked
            // for the trace, and its module file name is used for all later messages.
            if (m_strComponentName.Length == 0)
            {
                StackTrace stackTrace = new StackTrace();
                System.Reflection.Module module = stackTrace.GetFrame(2).GetMethod().Module;
                m_strComponentName = module.Name;
            }

            // Messages are sent without colour: colour value 0 and the colour flag false.
            UTraceMessage myMsg = new UTraceMessage(eLevel, 0, false, m_strComponentName, strMessage);
            COPYDATASTRUCT cds = new COPYDATASTRUCT();
            // The buffer is sized from the whole marshalled layout, not from cbData, so it always
            // holds the full fixed-size message field.
            cds.lpData = Marshal.AllocHGlobal(Marshal.SizeOf(myMsg));
            // cbData tells the receiver how many bytes to read. It counts only the used part of
            // the message field (see the UTraceMessage constructor).
            cds.cbData = myMsg.GetSize();
            // dwData carries the signature so the receiving window can recognise the payload
            // format.
            cds.dwData = new IntPtr(myMsg.GetSignature());

            //Marshal the data from the managed object UTraceMessage to the unmanaged
            //memory block pointed to by cds.lpData.
            Marshal.StructureToPtr(myMsg, cds.lpData, true);

            // SendMessage is synchronous: the receiving window reads the copied data before the
            // call returns. hTraceApp must be a handle from FindTraceApplication.
            SendMessage(hTraceApp, WM_COPYDATA, 0, ref cds);
            Marshal.FreeHGlobal(cds.lpData);
        }

        protected static IntPtr FindTraceApplication()
        {
            // FindWindow returns IntPtr.Zero when no window of this class exists, so callers must
            // check for that before sending.
            return FindWindow("Sonic Solutions::Trace::1.0", null);
        }

        #endregion

        #region Private Members
        private static string m_strComponentName = "";
        #endregion

        #region UTraceSecrets
        private struct UTraceSecrets
        {
            /// <summary>
            /// These layout constants are shared with the receiving window and must match what it
            /// expects byte for byte.
            /// </summary>
            public const int iSizeTraceComponentName = 64;
            public const int iSizeTraceMessage = 1024;
        }
        #endregion

        #region Struct UTraceMessage
        /// <summary>
        /// Pack = 1 removes padding so offsets are fixed: four ints (16 bytes), a one-byte bool
        /// (17), a 64-byte component name (81), then the message.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
        private struct UTraceMessage
        {
            public UTraceMessage(ETraceLevel level, uint color, bool hasColor, string component, string message)
            {
                // You need one byte for the null character at the beginning of the message
                m_iColor = color;
                m_bHasColor = hasColor;
                m_straComponent = component;
                m_straMessage = message;
                // Example: a 30-character message gives 81 + 30 + 1 = 112 bytes. The final 1 is
                // the message's terminating null. Longer text than the field holds counts as its
                // 1023 characters.
                m_iSize = 81 + Math.Min(message.Length, UTraceSecrets.iSizeTraceMessage - 1) + 1; // 81 is the size of the structure up to m_straMessage
                // The signature the receiving window expects.
                m_iSignature = 0x55543132;
                m_eTraceLevel = (int)level;
            }

            public int GetSize()
            {
                return m_iSize;
            }

            public int GetSignature()
            {
                return m_iSignature;
            }

            private int m_iSize;
            private int m_iSignature;
            private int m_eTraceLevel;
            private uint m_iColor;

            /// <summary>
            /// Marshalled as one byte. The default four-byte BOOL would shift every later field and
            /// break the 81-byte offset.
            /// </summary>
            [MarshalAs(UnmanagedType.I1)]
            private bool m_bHasColor;

            /// <summary>
            /// The ANSI name is copied inline; a longer name is cut to 63 characters plus the
            /// terminating null.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = UTraceSecrets.iSizeTraceComponentName)]
            private String m_straComponent;

            /// <summary>
            /// Holds at most 1023 characters plus the null; longer text is cut when marshalled.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = UTraceSecrets.iSizeTraceMessage)]
            private String m_straMessage;
        }
        #endregion

        #region Enum ETraceLevel
        /// <summary>
        /// Levels travel as ints inside the message, so their order and numbering must not change.
        /// </summary>
        public enum ETraceLevel
        {
            eTraceOff = 0,
            eTraceError,
            eTraceCritical,
            eTraceSimple
        }
        #endregion

        #region Struct COPYDATASTRUCT
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }
        #endregion

        #region DLLImports
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindow([MarshalAs(UnmanagedType.LPTStr)] string lpClassName, [MarshalAs(UnmanagedType.LPTStr)] string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hwnd, int wMsg, int wParam, [In] ref COPYDATASTRUCT lParam);

        const int WM_COPYDATA = 0x4A;
        #endregion
    }

}
