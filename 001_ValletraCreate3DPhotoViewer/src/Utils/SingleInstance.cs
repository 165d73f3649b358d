namespace Valletra.Create3DPhotoViewer.Utils
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Threading;

    /// <summary>
    /// Enforces a single instance per computer
    /// </summary>
    public class SingleInstance
    {
        const int SW_RESTORE = 9;

        private static Mutex RunningMutex;
        private IntPtr RunningHwnd;
        private bool CreatedMutex;

        /// <summary>
        /// Initializes a new instance for a single instance that is unique to the executing process
        /// </summary>
        public SingleInstance()
        {
            Version ver = Assembly.GetExecutingAssembly().GetName().Version;
            // Major and minor version are appended, so different versions use different mutex
            // names and do not block each other. For example, version 2.1 gives "{...}_2.1".
            String id = String.Format("{0}_{1}.{2}",
                "{F2E50CC4-A06C-4B5C-982A-01DB490C9A78}", ver.Major, ver.Minor);
            // CreatedMutex is true only if this call created the named mutex. A false value means
            // another process already holds it.
            RunningMutex = new Mutex(true, id, out CreatedMutex);
            RunningHwnd = IntPtr.Zero;
        }

        /// <summary>
        /// Initializes a new instance for a single instance 
        /// </summary>
        /// <param name="identifier">Unique identifier for this instance</param>
        public SingleInstance(string identifier)
        {
            RunningMutex = new Mutex(true, identifier, out CreatedMutex);
            RunningHwnd = IntPtr.Zero;
        }

        /// <summary>
        /// No other instance of this application is running
        /// </summary>
        public bool IsSingleInstance
        {
            get { return CreatedMutex; }
        }

        /// <summary>
        /// A handle to the main window of an existing instance
        /// </summary>
        public IntPtr HWndRunning
        {
            get { return RunningHwnd; }
        }

        public void ActivateRunningInstance()
        {
            Process current = Process.GetCurrentProcess();
            string p = Assembly.GetEntryAssembly().GetName().Name;

            // Finds other processes by the entry assembly's name, so the executable must keep that
            // name.
            Process[] processes = Process.GetProcessesByName(p);
            foreach (Process process in processes)
            {
                if (current.Id != process.Id)
                {
                    // return a handle to the main window
                    IntPtr handle = process.MainWindowHandle;

                    // A process without a main window is skipped without activation.
                    if (handle != IntPtr.Zero)
                    {
                        // save the handle
                        RunningHwnd = handle;

                        // If iconic, we need to restore the window
                        if (Win32Functions.IsIconic(handle) != 0)
                        {
                            // A minimised window is restored first, otherwise bringing it to the
                            // front would leave it iconic.
                            Win32Functions.ShowWindow(RunningHwnd, SW_RESTORE);
                        }
                        // Bring it to the foregound
                        Win32Functions.SetForegroundWindow(RunningHwnd);
                    }
                    // Stops at the first other process, even when it had no window handle.
                    break;
                }
            }
        }
    }
}
