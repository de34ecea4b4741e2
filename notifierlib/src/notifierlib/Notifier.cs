using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using AppNotificationsClasses;
using Microsoft.Win32;
using MyLogger;
using notifier;

namespace notifierlib
{
    /// <summary>
    /// The offer engine. frmMain starts it after the update check and on every message from a
    /// later launch; the notice calls it for its clicks and its JavaScript parameters. What it
    /// shows and tracks goes out through the four events that frmMain subscribes.
    /// </summary>
    public class Notifier
    {
        public delegate void ShowOfferNoticeProcess(AppNotification notification);
        public event ShowOfferNoticeProcess ShowOfferNotice = null;

        public delegate void CloseOfferNoticeProcess(bool bCloseMainApp);
        public event CloseOfferNoticeProcess CloseOfferNotice = null;

        public delegate void FireEventTrackingGA(string format, params object[] args);
        public event FireEventTrackingGA FireEventTrackingPixelInThread = null;

        public delegate void FireEventTracking(string strTrackUrl);
        public event FireEventTracking LoadUrlForTrackingSilently = null;

        /// <summary>
        /// Holds the notifications that Start loaded, and the file they came from.
        /// </summary>
        public NotifierScheduler oScheduler = new NotifierScheduler();

        /// <summary>
        /// Loads the notifications, creates the schedules on a plain start or for -createschedule,
        /// and for -startup or -neweventtrigger shows the first offer that is due.
        /// </summary>
        public void Start()
        {
            try
            {
                oScheduler.Notifications = LoadNotifications();
                if (oScheduler.Notifications == null)
                {
                    cGlobalSettings.oLogger.WriteLog("Notifier:: Start: no notifications loaded.", false);
                    return;
                }

                if (GlobalObjects.bCreateSchedule || (!GlobalObjects.bCheckSchedules && !GlobalObjects.bCheckNewEventTrigger))
                {
                    oScheduler.CreateTaskSchedule(oScheduler.Notifications);
                }

                if (GlobalObjects.bCheckSchedules || GlobalObjects.bCheckNewEventTrigger)
                {
                    ShowDueOffer(oScheduler.Notifications);
                }
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("Notifier:: Start: ", ex, false);
            }
        }

        /// <summary>
        /// Downloads JsonLink into the download folder; with no link, or when that fails, reads
        /// DefaultJsonFile. Null when there is nothing to read.
        /// </summary>
        private AppNotificationS LoadNotifications()
        {
            string sJsonPath = cGlobalSettings.DefaultJsonFile;
            if (!string.IsNullOrEmpty(cGlobalSettings.JsonLink))
            {
                try
                {
                    string sDownloadPath = Path.Combine(cGlobalSettings.GetSetupDownloadPath(), cGlobalSettings.JsonLink.GetFileNameFromUrl());
                    using (WebClient oClient = new WebClient())
                    {
                        oClient.DownloadFile(cGlobalSettings.JsonLink, sDownloadPath);
                    }
                    sJsonPath = sDownloadPath;
                }
                catch (Exception ex)
                {
                    cGlobalSettings.oLogger.WriteLogException("Notifier:: LoadNotifications: " + cGlobalSettings.JsonLink + ": ", ex, false);
                }
            }

            if (!File.Exists(sJsonPath))
            {
                return null;
            }
            oScheduler.jsonPath = sJsonPath;
            cGlobalSettings.oLogger.WriteLog("Notifier:: LoadNotifications: " + sJsonPath, false);
            using (FileStream oStream = File.OpenRead(sJsonPath))
            {
                RootObject oRoot = (RootObject)new DataContractJsonSerializer(typeof(RootObject)).ReadObject(oStream);
                return oRoot == null ? null : oRoot.AppNotificationS;
            }
        }

        /// <summary>
        /// Shows the first offer, in file order, that no rule holds back, and records the show.
        /// </summary>
        private void ShowDueOffer(AppNotificationS oNotifications)
        {
            DateTime dtNow = DateTime.Now;
            if (oNotifications.DisableApplicationNags != null && oNotifications.DisableApplicationNags.Where(x => x.DateConfig != null).SelectMany(x => x.DateConfig).Any(x => IsInWindow(x, dtNow)))
            {
                cGlobalSettings.oLogger.WriteLog("Notifier:: ShowDueOffer: offers are disabled now.", false);
                return;
            }

            // The root's offers with their own first date config, then each group's offers with
            // the group's first one: the pairing that CreateTaskSchedule uses.
            List<KeyValuePair<AppNotification, DateConfig>> lstOffers = new List<KeyValuePair<AppNotification, DateConfig>>();
            if (oNotifications.AppNotifications != null)
            {
                lstOffers.AddRange(oNotifications.AppNotifications.Select(x => new KeyValuePair<AppNotification, DateConfig>(x, x.DateConfig == null ? null : x.DateConfig.FirstOrDefault())));
            }
            if (oNotifications.AppNotificationGroups != null)
            {
                foreach (AppNotificationGroups oGroup in oNotifications.AppNotificationGroups.Where(x => x.AppNotification != null))
                {
                    DateConfig oGroupDateConfig = oGroup.DateConfig == null ? null : oGroup.DateConfig.FirstOrDefault();
                    lstOffers.AddRange(oGroup.AppNotification.Select(x => new KeyValuePair<AppNotification, DateConfig>(x, oGroupDateConfig)));
                }
            }

            List<string> lstDoNotShow = OfferRegistryOperations.GetNamesDoNotShowAgainNags();
            string sEventSource = GlobalObjects.bCheckNewEventTrigger ? OfferRegistryOperations.GetEventSourceAfterAppAction() : null;
            int iEventSource = -1;
            bool bEventRecorded = sEventSource != null && int.TryParse(sEventSource, out iEventSource);

            foreach (KeyValuePair<AppNotification, DateConfig> oPair in lstOffers)
            {
                AppNotification oNotification = oPair.Key;
                DateConfig oDateConfig = oPair.Value;
                if (oDateConfig == null || lstDoNotShow.Contains(oNotification.OfferName) || GlobalFunctions.IsTaskExpire(oDateConfig))
                {
                    continue;
                }

                OfferRegistryOperations oOffer = OfferRegistryOperations.GetOfferDetails(oNotification.OfferName);
                // The day's count starts again on a day after the last show.
                int iShownInDay = oOffer.LastRunTime.Date < dtNow.Date ? 0 : oOffer.TotalImpressionsShownInDay;
                if ((oOffer.MaxNoOfImpressions > 0 && oOffer.TotalImpressionsShown >= oOffer.MaxNoOfImpressions)
                    || (oOffer.MaxNoOfImpressionsInDay > 0 && iShownInDay >= oOffer.MaxNoOfImpressionsInDay))
                {
                    continue;
                }

                bool bDueBySchedule = GlobalObjects.bCheckSchedules && oOffer.NextRunTime != null && oOffer.NextRunTime.Any(x => x <= dtNow);
                bool bDueByEvent = bEventRecorded && oDateConfig.EventSource != null && oDateConfig.EventSource.Contains(iEventSource);
                if (!bDueBySchedule && !bDueByEvent)
                {
                    continue;
                }

                cGlobalSettings.oLogger.WriteLog("Notifier:: ShowDueOffer: " + oNotification.OfferName, false);
                if (ShowOfferNotice != null)
                {
                    ShowOfferNotice(oNotification);
                }

                oOffer.TotalImpressionsShown++;
                oOffer.TotalImpressionsShownInDay = iShownInDay + 1;
                oOffer.LastRunTime = dtNow;
                oOffer.LastOfferNameShown = oNotification.OfferName;
                if (oOffer.NextRunTime != null)
                {
                    oOffer.NextRunTime.RemoveAll(x => x <= dtNow);
                }
                OfferRegistryOperations.UpdateOfferRegistry(oOffer);
                // Where GetLastShowNagDateTime reads it, for the session-unlock restart.
                cGlobalSettings.SetUserAppDataRegistryValueEx("1", NotifierTags.LastRunTime, dtNow.ToString(cGlobalSettings.strInstallDateTimeFormat), RegistryValueKind.String);
                GlobalObjects.OfferFoundToShow = true;
                return;
            }
        }

        /// <summary>
        /// True when the config's start is at or before dtNow and its end at or after it.
        /// </summary>
        private static bool IsInWindow(DateConfig oDateConfig, DateTime dtNow)
        {
            DateTime dtStart = GlobalFunctions.getDateTimeFromString(oDateConfig.StartDateTime, cGlobalSettings.strInstallDateTimeFormat);
            DateTime dtEnd = GlobalFunctions.getDateTimeFromString(oDateConfig.EndDateTime, cGlobalSettings.strInstallDateTimeFormat);
            return dtStart <= dtNow && dtEnd >= dtNow;
        }

        /// <summary>
        /// Runs the actions of every WebReminderAction whose html ids hold id, tracks each, and
        /// closes the notice and the program when one of them asks for it.
        /// </summary>
        public void DoHtmlAction(ref AppNotification notification, string id)
        {
            try
            {
                bool bClose = false;
                foreach (WebReminderAction oAction in notification.ViewNotifySettings.WebReminderAction)
                {
                    if (oAction.WebReminderActionHtmlId == null || !oAction.WebReminderActionHtmlId.Any(x => string.Compare(x, id, true) == 0))
                    {
                        continue;
                    }
                    foreach (ReminderAcceptOfferActionS oOfferAction in oAction.ReminderAcceptOfferActionS ?? new List<ReminderAcceptOfferActionS>())
                    {
                        try
                        {
                            RunOfferAction(oOfferAction);
                        }
                        catch (Exception ex)
                        {
                            cGlobalSettings.oLogger.WriteLogException("Notifier:: DoHtmlAction: " + id + ": ", ex, false);
                        }
                        if (LoadUrlForTrackingSilently != null)
                        {
                            LoadUrlForTrackingSilently(cGlobalSettings.GetUrlNagTracking(notification.TrackOfferUrl, string.Format("&nagaction={0}&nagname={1}", id, notification.OfferName) + oOfferAction.TrackUrlParams));
                        }
                        if (FireEventTrackingPixelInThread != null)
                        {
                            FireEventTrackingPixelInThread("{1}-{0}", id, notification.OfferName);
                        }
                    }
                    bClose |= string.Compare(oAction.CloseAfterActionPerform, "true", true) == 0;
                }

                if (bClose && CloseOfferNotice != null)
                {
                    CloseOfferNotice(true);
                }
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("Notifier:: DoHtmlAction: ", ex, false);
            }
        }

        /// <summary>
        /// Opens a generic link, downloads and runs an installer from an http(s) URL, or starts a
        /// program path.
        /// </summary>
        private void RunOfferAction(ReminderAcceptOfferActionS oOfferAction)
        {
            string sAction = oOfferAction.ReminderAcceptOfferAction;
            if (GlobalFunctions.OSId > 0 && cGlobalSettings.IsOS64Bit() && !string.IsNullOrEmpty(oOfferAction.ReminderAcceptOfferActionW6432))
            {
                sAction = oOfferAction.ReminderAcceptOfferActionW6432;
            }
            if (string.Compare(oOfferAction.AppendParamsToInstaller, "true", true) == 0)
            {
                sAction = cGlobalSettings.CombineUrl(sAction);
            }
            cGlobalSettings.oLogger.WriteLog("Notifier:: RunOfferAction: " + sAction, false);

            if (string.Compare(oOfferAction.IsGenericLink, "true", true) == 0)
            {
                Process.Start(sAction);
            }
            else if (sAction.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || sAction.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                string sSetupPath = Path.Combine(cGlobalSettings.GetSetupDownloadPath(), sAction.GetFileNameFromUrl());
                using (WebClient oClient = new WebClient())
                {
                    oClient.DownloadFile(sAction, sSetupPath);
                }
                Process.Start(sSetupPath, oOfferAction.InstallerParams);
            }
            else
            {
                Process.Start(cGlobalSettings.getFormatedPath(sAction), oOfferAction.AppLaunchParams);
            }
        }

        /// <summary>
        /// The function parameters of a JavaScript call. With IR "true" each parameter names a
        /// registry value as "subkey path\value name" under registryHive; a missing one reads as
        /// an empty string. With bFinal each value is split by GetStringSplitValues when VSS is
        /// set.
        /// </summary>
        public List<string> GetJSParameters(string registryHive, JavaScriptsToCall js, AppNotification notification, bool bFinal)
        {
            List<string> lstValues = new List<string>();
            RegistryKey oHive = cGlobalSettings.GetRegistryKeyFromHive(cGlobalSettings.GetHiveFromPath(registryHive));
            foreach (string sParameter in js.JSFunctionParameters)
            {
                string sValue = sParameter;
                if (string.Compare(js.IsRegistry, "true", true) == 0)
                {
                    int iPos = sParameter.LastIndexOf('\\');
                    using (RegistryKey oKey = oHive.OpenSubKey(iPos < 0 ? "" : sParameter.Substring(0, iPos)))
                    {
                        sValue = oKey == null ? "" : Convert.ToString(oKey.GetValue(sParameter.Substring(iPos + 1)));
                    }
                }
                if (bFinal && js.ValueSepratorStrings != null && js.ValueSepratorStrings.Length > 0)
                {
                    lstValues.AddRange(GetStringSplitValues(sValue, js));
                }
                else
                {
                    lstValues.Add(sValue);
                }
            }
            return lstValues;
        }

        /// <summary>
        /// VAP "true" wants every value non-empty; otherwise one non-empty value is enough.
        /// </summary>
        public bool ValidateJSParameters(JavaScriptsToCall js, List<string> values)
        {
            if (values == null)
            {
                return false;
            }
            if (string.Compare(js.ValidateAllParameters, "true", true) == 0)
            {
                return values.All(x => !string.IsNullOrEmpty(x));
            }
            return values.Any(x => !string.IsNullOrEmpty(x));
        }

        /// <summary>
        /// Splits value by the VSS strings, drops empty pieces, and keeps the first VCL pieces
        /// when VCL is above 0.
        /// </summary>
        public List<string> GetStringSplitValues(string value, JavaScriptsToCall js)
        {
            List<string> lstPieces = (value ?? "").Split(js.ValueSepratorStrings, StringSplitOptions.RemoveEmptyEntries).ToList();
            if (js.ValueCountLimit > 0)
            {
                lstPieces = lstPieces.Take(js.ValueCountLimit).ToList();
            }
            return lstPieces;
        }

        /// <summary>
        /// The date stored under hive\path as valueName, in strInstallDateTimeFormat;
        /// DateTime.MinValue when missing or unparsable.
        /// </summary>
        public static DateTime GetInstalledDateTime(RegistryKey hive, string path, string valueName)
        {
            try
            {
                using (RegistryKey oKey = hive.OpenSubKey(path))
                {
                    if (oKey != null)
                    {
                        return GlobalFunctions.getDateTimeFromString(Convert.ToString(oKey.GetValue(valueName)), cGlobalSettings.strInstallDateTimeFormat);
                    }
                }
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("Notifier:: GetInstalledDateTime: ", ex, false);
            }
            return DateTime.MinValue;
        }
    }
}
