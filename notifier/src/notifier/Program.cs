/*
 * Entry point: loads settings, turns the command-line switches into global flags, then either
 * becomes the single running instance or forwards its request to the one already running. The
 * first instance creates a hidden frmMain, whose constructor starts the update check, and runs the
 * message loop without a main form. A later instance maps its flags to one message code, posts it
 * through ShowFirstInstance and exits at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;



namespace notifier
{
	static class Program
	{
        /// <summary>
        /// Set in frmMain's constructor so that static handlers, such as the session-switch
        /// handler, can reach the form.
        /// </summary>
        public static frmMain MainFormReference = null;

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern void RaiseException(uint dwExceptionCode, uint dwExceptionFlags, uint nNumberOfArguments, IntPtr lpArguments);

        /// <summary>
        /// The raw arguments joined with spaces before normalising; RestartApp passes them on so a
        /// restarted process sees the same switches.
        /// </summary>
        public static string strArgsAll = "";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            cGlobalSettings.oLogger.WriteLog("Load INI", false);
            cGlobalSettings.LoadStringsFromINI();

            strArgsAll = string.Join(" ", args);
            cGlobalSettings.oLogger.WriteLogVerbose("args: {0}", strArgsAll);
            if (args != null)
            {
                // Removes backslashes, slashes and dashes and lowercases, so "/startup",
                // "-StartUp" and "--startup" all become "startup".
                args = args.Select(rStr => rStr.Replace("\\", "").Replace("/", "").Replace("-", "").ToLower().Trim()).ToArray();
                
                List<string> lstArgs = args.ToList();
                if (lstArgs.FindIndex(x => x.ToLower() == "startup") > -1)
                    GlobalObjects.bCheckSchedules = true;
                if (lstArgs.FindIndex(x => x.ToLower() == "neweventtrigger") > -1)
                    GlobalObjects.bCheckNewEventTrigger = true;
                if (lstArgs.FindIndex(x => x.ToLower() == "createschedule") > -1)
                    GlobalObjects.bCreateSchedule = true;
                
            }

            cGlobalSettings.CreateDPIScalingKeyWin10();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            cGlobalSettings.oLogger.WriteLog("WinSingleInstance", false);
            // False means another process already holds the mutex, so this one only forwards its
            // request.
            if (!ApplicationInstance.WinSingleInstance.Start("1"))
            {
                cGlobalSettings.oLogger.WriteLog(" Install param duplicate instance", false);
                // CreateSchedules is posted on its own; the other three are exclusive. For example
                // "-startup -neweventtrigger" sends StartScheduleForNewEvent, and with no switch
                // set nothing is posted.
                if (GlobalObjects.bCreateSchedule)
                    ApplicationInstance.WinSingleInstance.ShowFirstInstance(string.Join("|", args), (int)notifierlib.WinProcMessages.CreateSchedules);
                if (GlobalObjects.bCheckNewEventTrigger && GlobalObjects.bCheckSchedules)
                    ApplicationInstance.WinSingleInstance.ShowFirstInstance(string.Join("|", args), (int)notifierlib.WinProcMessages.StartScheduleForNewEvent);
                else if (GlobalObjects.bCheckNewEventTrigger)
                    ApplicationInstance.WinSingleInstance.ShowFirstInstance(string.Join("|", args), (int)notifierlib.WinProcMessages.NewEventTrigger);
                else if (GlobalObjects.bCheckSchedules)
                    ApplicationInstance.WinSingleInstance.ShowFirstInstance(string.Join("|", args), (int)notifierlib.WinProcMessages.StartupSchedules);
                // Environment.Exit ends the process here, so this instance never reaches
                // Application.Run.
                Application.Exit();
                Environment.Exit(0);
            }
            else
            {
                // The mutex is released only when the message loop ends normally. Exits through
                // Environment.Exit skip this.
                // Mono's WinForms fires no Timer while the main form given to Run has never
                // loaded, and frmMain never shows. So the loop runs without a main form; Show
                // creates frmMain's handle and leaves it hidden.
                new frmMain().Show();
                Application.Run();
                ApplicationInstance.WinSingleInstance.Stop();
            }

            
        }

        private static void start()
        {
            RaiseException(13, 0, 0, new IntPtr(1));
        }
    }

}
