/*
 * Keeps one instance of the notifier per machine through a named mutex, and lets a later instance
 * pass a request to the running one by a broadcast window message. In the first instance, Start
 * takes ownership of the mutex and Stop releases it at shutdown. IsApplicationRunning and
 * ShowFirstInstance serve a later instance that found the mutex already taken. The message id is
 * registered from a string built with the entry assembly's GUID, so every process of the same
 * program gets the same id, which the main form's WndProc compares against.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Security.Principal;
using Microsoft.Win32.SafeHandles;

using System.Runtime.InteropServices;

namespace ApplicationInstance
{
    /// <summary>
    /// Provides WinSingleInstance.Start() and WinSingleInstance.ShowFirstInstance() methods.
    /// </summary>
    public static class WinSingleInstance
    {

        /// <summary>
        /// Computed once, when the class is first used; RegisterWindowMessage returns the same id
        /// in every process for the same string, so sender and receiver agree without exchanging
        /// it.
        /// </summary>
        public static readonly int WM_SHOWFIRSTINSTANCE =
            WinSingleInstance.RegisterWindowMessage("WM_NOTICE_SHOWFIRSTINSTANCE_{0}", ProgramInfo.AssemblyGuid);

        /// <summary>
        /// The Global\ prefix puts the mutex in the machine-wide namespace, so an instance running
        /// in another session also counts as running.
        /// </summary>
        private static string sAppMutexName = @"Global\VPN_E9AC93B9-E733-40A8-9338-47A4909521B7";

        private const int HWND_BROADCAST = 0xffff;
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWHIDE = 0;

        private static Mutex TheMutex;
        [DllImport("user32", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int RegisterWindowMessage(string message);

        [DllImport("user32")]
        public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        private static int RegisterWindowMessage(string format, params object[] args)
        {
            return RegisterWindowMessage(String.Format(format, args));
        }

        /// <summary>
        /// Opens the named mutex without owning it. mutexIsNew comes back false when the mutex
        /// already existed, which is reported as running.
        /// </summary>
        public static bool IsApplicationRunning()
        {
            bool mutexIsNew = false;
            try
            {
                // Opened unowned and closed straight away, because only mutexIsNew matters here:
                // false means some other handle already kept the mutex alive.
                TheMutex = new Mutex(false, sAppMutexName, out mutexIsNew);
                TheMutex.Close();

            }
            catch (Exception ex)
            {
                // On failure mutexIsNew keeps its initial false, so an error is reported as
                // running.
                cGlobalSettings.oLogger.WriteLogException("isApplicationRunning", ex, false);
            }
            return !mutexIsNew;
        }

        /// <summary>
        /// Mutex class, Start and Stop methods.
        /// </summary>
        public static bool Start(string AppendToMutex)
        {
            bool mutexIsNew = false;
            try
            {
                cGlobalSettings.oLogger.WriteLogVerbose("\r\n********** Application Launched **********", false, true);
                cGlobalSettings.oLogger.WriteLogVerbose("AppMutex:{0}", sAppMutexName);
                // With initiallyOwned true, a newly created mutex is owned by this thread until
                // Stop; when it already exists, ownership is not granted and mutexIsNew comes back
                // false.
                TheMutex = new Mutex(true, sAppMutexName, out mutexIsNew);
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogVerbose("AppMutex:{0}", ex.Message);
            }

            // An exception from the constructor also leaves false here, so the caller treats it as
            // a duplicate instance.
            return mutexIsNew;
        }
        public static void Stop()
        {
            // Must run on the thread that called Start, since only the owning thread may release a
            // mutex.
            TheMutex.ReleaseMutex();
        }

        /// <summary>
        /// Notifies the first instance of the application.
        /// </summary>
        public static void ShowFirstInstance(string args, int message = -1)
        {
            try
            {
                if (IsApplicationRunning())
                {
                    // The request code travels in wParam; any negative message value sends zero
                    // instead.
                    IntPtr parm = message > -1 ? new IntPtr(message) : IntPtr.Zero;
                    // Posted to every top-level window; only a window that checks for
                    // WM_SHOWFIRSTINSTANCE acts on it, and the call returns without waiting.
                    PostMessage((IntPtr)HWND_BROADCAST, WM_SHOWFIRSTINSTANCE, parm, IntPtr.Zero);
                    parm = IntPtr.Zero;
                }

            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("ShowFirstInstance", ex, false);
            }
        }
    }
}
