/*
 * Detects whether another copy of this program is already running by trying to create a named
 * mutex, and can restore and bring forward that copy's main window. The default mutex name joins a
 * fixed identifier with the assembly's major and minor version, so builds 2.1.0 and 2.1.5 share
 * one name while 2.2 gets its own. IsSingleInstance must be checked after construction;
 * ActivateRunningInstance is only meaningful when it is false.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Diagnostics;
using System.Threading;


namespace Valletra._3DTutorials.Utils
{
    public class SingleInstance
    {
        private const int SW_RESTORE = 9;
        private const String ApplicationGUID = "{30A96A5C-1E45-4D49-8249-A2898E99C883}";

        /// <summary>
        /// Kept in a static field so the mutex stays referenced, and owned, for the life of the
        /// process.
        /// </summary>
        private static Mutex RunningMutex = null;
        private IntPtr RunningHwnd = IntPtr.Zero;
        private bool CreatedMutex;

/**
 * The constructor
 **/
        public SingleInstance()
        {
            Version ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            var mutexName = String.Format( "{0}_{1}.{2}" , ApplicationGUID , ver.Major , ver.Minor );

            // CreatedMutex is true only when this call created the mutex; if another process
            // already created it, the out value is false.
            RunningMutex = new Mutex(true, mutexName, out CreatedMutex);
        }
/**
 * The constructor
 **/
        public SingleInstance(string identifier)
        {
            RunningMutex = new Mutex(true, identifier, out CreatedMutex);
        }

        public bool IsSingleInstance
        {
            get { return this.CreatedMutex; }
        }      

        public IntPtr HWndRunning
        {
            get { return this.RunningHwnd; }
        }

/**
 * If we are not the first instance, make the running instance my Restoring it and bringing it to the front
 **/
        public void ActivateRunningInstance()
        {
            Process currentProcess = Process.GetCurrentProcess();
            String exeName = System.Reflection.Assembly.GetEntryAssembly().GetName().Name;
            foreach ( Process desireProcess in Process.GetProcessesByName(exeName) )
            {
                if ( currentProcess.Id != desireProcess.Id )
                {
                    // MainWindowHandle is zero when that process has no main window, in which case
                    // nothing is activated.
                    IntPtr hWnd = desireProcess.MainWindowHandle;
                    if (hWnd != IntPtr.Zero)
                    {
                        // Found an existing instance that has a window, try 
                        // to switch to it
                        RunningHwnd = hWnd;
                        // A non-zero IsIconic result means the window is minimized; it is restored
                        // first because bringing it to the foreground would not un-minimize it.
                        if (Win32Functions.IsIconic( hWnd ) != 0)
                        {
                            Win32Functions.ShowWindow(RunningHwnd, SW_RESTORE);
                        }
                        Win32Functions.SetForegroundWindow(RunningHwnd);
                    }
                    // The loop stops at the first other process with the same name, whether or not
                    // it had a window.
                    break;
                }
            }
        }
    }
}
