/*
 * Holds enums shared across the notifier library: startup event sources, window-message codes,
 * update-check, download and update-status results, update kinds and scan progress.
 */
namespace notifierlib
{
    #region Shared Enums

    public enum EventSources
    {
        /// <summary>
        /// Install, FirstRun and FirstInstall all equal 4, so a switch cannot give them separate
        /// cases, and converting 4 to text yields just one of the three names.
        /// </summary>
        WhenEverYouCanStart = 0, Restart = 1, Logon = 2, Install = 4,
        FirstRun = 4, FirstInstall = 4, AfterUpdateInstall = 8, WakeUp = 16, UnLock = 32
    }

    public enum WinProcMessages
    {
        /// <summary>
        /// No member has the value 2, so a message code of 2 maps to no named member.
        /// </summary>
        StartupSchedules = 0, NewEventTrigger = 1, StartScheduleForNewEvent = 3, CreateSchedules = 4
    }

    public static class cClientEnum
    {
        public enum eCheckForUpdateType
        {
            Check_All_Servers,
            Check_Primary_Server,
            Check_Alternate_Server_1,
            Check_Alternate_Server_2
        }

        public enum eDownloadStatus
        {
            DownloadSucessFull,
            DownloadAborted,
            DownloadError,
            PartialDownload,
            InstallError,
            DownloadFailed_LowDiskSpace,
            NoInternetConnection,
            AccessDenied
        }

        public enum eUpdateStatus
        {
            None,
            NewAppUpdateAvailable,
            NewUpdateAvailable,
            UptoDate,
            ConnectionError,
            NewAppUpDateOpenBrowser,
            NewAppUpDateOpenBrowserMandatory,
            NewAppUpdateAvailableMandatory,
            // The names that frmMain reads the check's result under.
            NoUpdatesAvailable = UptoDate,
            NoInternetConnection = ConnectionError,
            NewUpdatesAvailable = NewUpdateAvailable,
            BackgroundApplicationsUpdatesAvailable = NewAppUpdateAvailable,
            CleanMainNotifier = NewAppUpdateAvailableMandatory,
            /// <summary>
            /// This continues from the member just before it, which equals
            /// NewAppUpdateAvailableMandatory (7), so its value is 8 and it has no alias.
            /// </summary>
            UpdateSelfAvailable
        }

        public enum eUpdateType
        {
            Inc_Merged_Database,
            CompleteDatabase,
            ApplicationUpdate,
            /// <summary>
            /// This is an alias of ApplicationUpdate (2), so OfflinePatches is 3.
            /// </summary>
            AppUpdate = ApplicationUpdate,
            OfflinePatches
        }

    }

    public enum eScanStatus
    {
        /// <summary>
        /// None is 0, which is also the default value of an unset eScanStatus field.
        /// </summary>
        None, ScanStarted, ScanInProgress, ScanCompleted, ScanCompletedWithError, ScanCompletedWithZeroIssues
    }

    #endregion
}
