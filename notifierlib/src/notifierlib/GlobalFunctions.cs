using System;
using System.Globalization;
using System.IO;
using Microsoft.Win32.TaskScheduler;

namespace notifierlib
{
    /// <summary>
    /// Helpers shared by the notifications contract, the scheduler, the updater and the forms.
    /// </summary>
    public static class GlobalFunctions
    {
        /// <summary>
        /// The running Windows version as a number (6 for Vista or older, 7, 8, 10). 0 until
        /// GetOSVersion fills it, and 0 on any other platform.
        /// </summary>
        public static int OSId = 0;

        public static class OSNameIds
        {
            public const int VistaOrLess = 6;
        }

        public static class eOSType
        {
            public const int Win7 = 7;
            public const int Win10 = 10;
        }

        public static void GetOSVersion()
        {
            OperatingSystem oOS = Environment.OSVersion;
            if (oOS.Platform != PlatformID.Win32NT)
            {
                OSId = 0;
            }
            else if (oOS.Version.Major >= 10)
            {
                OSId = eOSType.Win10;
            }
            else if (oOS.Version.Major == 6 && oOS.Version.Minor >= 2)
            {
                // Windows 8 and 8.1.
                OSId = 8;
            }
            else if (oOS.Version.Major == 6 && oOS.Version.Minor == 1)
            {
                OSId = eOSType.Win7;
            }
            else
            {
                OSId = OSNameIds.VistaOrLess;
            }
        }

        /// <summary>
        /// A value of the notifications as stored, or decrypted while the loaded notifications
        /// say IE = 1. Null stays null.
        /// </summary>
        public static string getActualData(string value)
        {
            if (value == null)
            {
                return null;
            }
            AppNotificationsClasses.AppNotificationS oLoaded = notifier.GlobalObjects.notifier == null ? null : notifier.GlobalObjects.notifier.oScheduler.Notifications;
            if (oLoaded != null && oLoaded.IsEncrypted == 1)
            {
                return EncDecOperation.DecryptString(value);
            }
            return value;
        }

        /// <summary>
        /// Exact parse in the invariant culture; DateTime.MinValue when empty or unparsable.
        /// </summary>
        public static DateTime getDateTimeFromString(string value, string format)
        {
            DateTime dtValue;
            if (string.IsNullOrEmpty(value) || !DateTime.TryParseExact(value, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtValue))
            {
                return DateTime.MinValue;
            }
            return dtValue;
        }

        /// <summary>
        /// True when EndDateTime has passed, or when the window of EndDayRange days from
        /// StartDateTime has passed.
        /// </summary>
        public static bool IsTaskExpire(AppNotificationsClasses.DateConfig dateConfig)
        {
            DateTime dtNow = DateTime.Now;
            DateTime dtEnd = getDateTimeFromString(dateConfig.EndDateTime, cGlobalSettings.strInstallDateTimeFormat);
            if (dtEnd != DateTime.MinValue && dtEnd < dtNow)
            {
                return true;
            }
            if (dateConfig.EndDayRange > 0)
            {
                DateTime dtStart = getDateTimeFromString(dateConfig.StartDateTime, cGlobalSettings.strInstallDateTimeFormat);
                if (dtStart != DateTime.MinValue && dtStart.AddDays(dateConfig.EndDayRange) < dtNow)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the drive has at least cGlobalSettings.MIN_DISK_REQUIREMENT MB free.
        /// </summary>
        public static bool IsMinDiskAvalaible(string driveRoot)
        {
            try
            {
                return (ulong)new DriveInfo(driveRoot).AvailableFreeSpace >= cGlobalSettings.MIN_DISK_REQUIREMENT * 1024 * 1024;
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("IsMinDiskAvalaible:: ", ex, false);
            }
            return false;
        }

        #region Scheduled tasks

        /// <summary>
        /// A task that runs at logon, autoBootDelay minutes after it.
        /// </summary>
        public static void CreateTaskOnLogon(bool bRunWithHighestPrivileges, string taskName, string offerName, string exePath, string args, int autoBootDelay, DateTime startDateTime, DateTime endDateTime)
        {
            RegisterTask(bRunWithHighestPrivileges, taskName, offerName, exePath, args, () => new LogonTrigger { Delay = TimeSpan.FromMinutes(autoBootDelay) }, startDateTime, endDateTime);
        }

        /// <summary>
        /// A task that runs at startDateTime and then every Intervals minutes when Intervals is
        /// above 0. dayMinutes is already part of startDateTime.
        /// </summary>
        public static void CreateTaskRunRepeatly(string taskName, string offerName, string exePath, string args, int dayMinutes, int Intervals, DateTime startDateTime, DateTime endDateTime)
        {
            RegisterTask(false, taskName, offerName, exePath, args, () =>
            {
                TimeTrigger oTrigger = new TimeTrigger();
                if (Intervals > 0)
                {
                    oTrigger.Repetition.Interval = TimeSpan.FromMinutes(Intervals);
                }
                return oTrigger;
            }, startDateTime, endDateTime);
        }

        /// <summary>
        /// A task that runs every day at the time of startDateTime. dayMinutes is already part of
        /// startDateTime.
        /// </summary>
        public static void CreateTaskRunDaily(string taskName, string offerName, string exePath, string args, int dayMinutes, int Intervals, DateTime startDateTime, DateTime endDateTime)
        {
            RegisterTask(false, taskName, offerName, exePath, args, () => new DailyTrigger(1), startDateTime, endDateTime);
        }

        /// <summary>
        /// Registers taskName_offerName with one trigger, running exePath with args plus -startup,
        /// so that the task's run checks the schedules. A failure is logged, not thrown.
        /// </summary>
        private static void RegisterTask(bool bRunWithHighestPrivileges, string taskName, string offerName, string exePath, string args, Func<Trigger> createTrigger, DateTime startDateTime, DateTime endDateTime)
        {
            string sTaskName = string.Format("{0}_{1}", taskName, offerName);
            try
            {
                using (TaskService oService = new TaskService())
                {
                    TaskDefinition oDefinition = oService.NewTask();
                    Trigger oTrigger = createTrigger();
                    oTrigger.StartBoundary = startDateTime;
                    if (endDateTime != DateTime.MaxValue)
                    {
                        oTrigger.EndBoundary = endDateTime;
                    }
                    oDefinition.Triggers.Add(oTrigger);
                    oDefinition.Actions.Add(new ExecAction(exePath, (args + " -startup").Trim(), Path.GetDirectoryName(exePath)));
                    if (bRunWithHighestPrivileges)
                    {
                        oDefinition.Principal.RunLevel = TaskRunLevel.Highest;
                    }
                    oService.RootFolder.RegisterTaskDefinition(sTaskName, oDefinition);
                }
                cGlobalSettings.oLogger.WriteLog("RegisterTask:: created " + sTaskName, false);
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("RegisterTask:: " + sTaskName + ": ", ex, false);
            }
        }

        #endregion
    }
}
