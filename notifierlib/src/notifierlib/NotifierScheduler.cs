/*
 * Turns a parsed notification configuration into scheduled tasks and per-offer run-time records.
 * CreateTaskSchedule walks grouped and standalone notifications. For each offer it takes the first
 * DateConfig and calls two methods. AddTaskTriggers picks a logon, repeating or daily task by
 * EventSource. AddNextRunTimeInRegistry rebuilds the offer's list of run times for the day and its
 * impression caps, then saves them through OfferRegistryOperations. Start times that are unparsed
 * or in the past are moved to the present day. Failures are caught and written to
 * cGlobalSettings.oLogger rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace notifierlib
{
    public class NotifierScheduler
    {
        /// <summary>
        /// Tolerance in minutes: AddNextRunTimeInRegistry drops saved run times that lie more than
        /// this far in the past.
        /// </summary>
        public int maxTimeDifference = 1;

        string NotifierDownloadURL = "http://offers.vendor.example/win/dpf/notifier1.json";

        List<string> lstUtmSrc = new List<string>
        {
            "googleadw"
        };

        /// <summary>
        /// Appended to the PRODUCTNAME resource string to form the task name that every branch of
        /// AddTaskTriggers passes on.
        /// </summary>
        public static string NotifierTaskSuffix = "notifier";
        public static string NotifierTaskStartupSuffix = "notifier_startup";
        public static String AppCmdParams = "";
        public AppNotificationsClasses.AppNotificationS Notifications;
        public string jsonPath;

        public void HandleNotificationsInGroup()
        {

        }

        public void HandleNotificationsOuter()
        {

        }

        /// <summary>
        /// A null argument returns at once. Offers inside a group share the group's first
        /// DateConfig, while standalone offers use their own first one. Either list may be null or
        /// empty, and it is then skipped.
        /// </summary>
        public void CreateTaskSchedule(AppNotificationsClasses.AppNotificationS Notification)
        {
            try
            {
                if (null == Notification)
                {
                    return;
                }
                if (Notification.AppNotificationGroups != null && Notification.AppNotificationGroups.Count > 0)
                {
                    foreach (AppNotificationsClasses.AppNotificationGroups group in Notification.AppNotificationGroups)
                    {
                        // FirstOrDefault yields null for an empty DateConfig list, which makes
                        // both callees throw and log inside their own handlers.
                        AppNotificationsClasses.DateConfig dateConfig = group.DateConfig.FirstOrDefault();
                        foreach (AppNotificationsClasses.AppNotification notification in group.AppNotification)
                        {
                            AddTaskTriggers(dateConfig, notification.OfferName);
                            AddNextRunTimeInRegistry(dateConfig, notification.OfferName);
                        }
                    }
                }

                if (Notification.AppNotifications != null && Notification.AppNotifications.Count > 0)
                {
                    foreach (AppNotificationsClasses.AppNotification appNotification in Notification.AppNotifications)
                    {
                        AppNotificationsClasses.DateConfig dateConfig = appNotification.DateConfig.FirstOrDefault();

                        AddTaskTriggers(dateConfig, appNotification.OfferName);
                        AddNextRunTimeInRegistry(dateConfig, appNotification.OfferName);
                    }
                }
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("CreateTaskSchedule:: ", ex, false);
            }
        }

        /// <summary>
        /// Loads the offer's stored record, or starts a new one if none is found. It then
        /// overwrites the impression caps, rebuilds NextRunTime from scratch and writes the record
        /// back.
        /// </summary>
        public void AddNextRunTimeInRegistry(AppNotificationsClasses.DateConfig dateConfig, string offerName)
        {
            try
            {
                OfferRegistryOperations oRegistryOperations = OfferRegistryOperations.GetOfferDetails(offerName, -1);
                if (null == oRegistryOperations)
                {
                    oRegistryOperations = new OfferRegistryOperations();
                }

                oRegistryOperations.MaxNoOfImpressions = dateConfig.MaxNoOfImpressions;
                oRegistryOperations.MaxNoOfImpressionsInDay = dateConfig.MaxNoOfImpressionsInDay;

                if (null == oRegistryOperations.NextRunTime)
                {
                    oRegistryOperations.NextRunTime = new List<DateTime>();
                }
                // Clearing here means earlier run times never carry over, so the list reflects
                // only the current DateConfig.
                oRegistryOperations.NextRunTime.Clear();

                Boolean IsExpired = true;

                Int32 dayMinutes = 0;

                Int32 Intervals = dateConfig.RepeatFreqency > 0 ? dateConfig.RepeatFreqency : 0;

                DateTime triggerDateTime = GlobalFunctions.getDateTimeFromString(dateConfig.StartDateTime, cGlobalSettings.strInstallDateTimeFormat);
                // Because Date is midnight, any start date of today or earlier falls back to the
                // current time, as does an unparsed MinValue or MaxValue.
                if ((triggerDateTime.Date == DateTime.MinValue.Date || triggerDateTime.Date == DateTime.MaxValue.Date || triggerDateTime.Date < DateTime.Now))
                        {
                    triggerDateTime = DateTime.Now;
                }

                // dayMinutes is 0 here, so this leaves the time unchanged.
                triggerDateTime = triggerDateTime.Add(new TimeSpan(0, dayMinutes, 0));

                IsExpired = GlobalFunctions.IsTaskExpire(dateConfig);
                // An expired config leaves the list empty, and that empty list is still saved.
                if (!IsExpired)
                {
                    oRegistryOperations.NextRunTime.Add(triggerDateTime);
                    if (Intervals > 0)
                    {
                        // Adds one run per interval until the date rolls over. A trigger at 22:00
                        // with a 30-minute interval gives 22:00, 22:30, 23:00 and 23:30, and stops
                        // at 00:00.
                        DateTime tmp = triggerDateTime.AddMinutes(Intervals);
                        while (tmp.Date == triggerDateTime.Date)
                        {
                            oRegistryOperations.NextRunTime.Add(tmp);

                            tmp = tmp.AddMinutes(Intervals);
                        }
                    }
                }

                // With maxTimeDifference 1, a time 30 seconds ago is kept but one 2 minutes ago is
                // removed, and future times are always kept.
                oRegistryOperations.NextRunTime.RemoveAll(dt => (dt.Subtract(DateTime.Now)).TotalMinutes < -maxTimeDifference);

                OfferRegistryOperations.UpdateOfferRegistry(oRegistryOperations);
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("UpdateOfferRegistry:: ", ex, false);
            }
        }

        /// <summary>
        /// Registers a scheduled task for the offer. Only the first EventSource value found, in the
        /// order 1, 0, 2, is used, so a config listing several values gets one task. A config with
        /// none of these values creates no task.
        /// </summary>
        public void AddTaskTriggers(AppNotificationsClasses.DateConfig dateConfig, string OfferName)
        {
            try
            {
                DateTime triggerDateTime = DateTime.Now;

                DateTime MaxEndDateTime = DateTime.MaxValue;
                int dayMinutes = 0;

                Int32 Intervals = dateConfig.RepeatFreqency > 0 ? dateConfig.RepeatFreqency : 0;

                // A positive EndDayRange returns early when the config is expired. Otherwise it
                // sets the task end to the start date plus that many days, so a start on day 1
                // with a range of 7 ends on day 8. If the start cannot be parsed, or the range is
                // not positive, the end stays DateTime.MaxValue.
                if (dateConfig.EndDayRange > 0)
                {
                    if (GlobalFunctions.IsTaskExpire(dateConfig))
                    {
                        return;
                    }
                    MaxEndDateTime = GlobalFunctions.getDateTimeFromString(dateConfig.StartDateTime, cGlobalSettings.strInstallDateTimeFormat);
                    if (MaxEndDateTime != DateTime.MaxValue && MaxEndDateTime != DateTime.MinValue)
                    {
                        MaxEndDateTime = MaxEndDateTime.AddDays(dateConfig.EndDayRange);
                    }
                    else
                    {
                        MaxEndDateTime = DateTime.MaxValue;
                    }
                }

                DateTime triggerDT = GlobalFunctions.getDateTimeFromString(dateConfig.StartDateTime, cGlobalSettings.strInstallDateTimeFormat);

                if (dateConfig.EventSource.Any(x => x == 1))
                {
                    // Unlike the other branches, a start dated today keeps its own time, and only
                    // an unparsed or earlier start falls back to now.
                    if (triggerDT.Date == DateTime.MinValue.Date || triggerDT.Date == DateTime.MaxValue.Date || triggerDT.Date < triggerDateTime.Date)
                    {
                        triggerDateTime = DateTime.Now;
                    }
                    else
                    {
                        triggerDateTime = triggerDT;
                    }

                    Int32 autoBoot = 0;
                    GlobalFunctions.CreateTaskOnLogon(false, cResourceManager.LoadString("PRODUCTNAME") + NotifierTaskSuffix, OfferName, Application.ExecutablePath, "", autoBoot, triggerDateTime, MaxEndDateTime);
                }
                else if (dateConfig.EventSource.Any(x => x == 0))
                {
                    dayMinutes = 0;

                    // An unparsed or past start keeps its time of day but moves to today, so a
                    // start three days ago at 09:15 becomes today at 09:15. An unparsed start
                    // takes the time of day of MinValue or MaxValue.
                    if (triggerDT.Date == DateTime.MinValue.Date || triggerDT.Date == DateTime.MaxValue.Date || triggerDT.Date < triggerDateTime.Date)
                    {
                        triggerDateTime = new DateTime(triggerDateTime.Year, triggerDateTime.Month, triggerDateTime.Day, triggerDT.Hour, triggerDT.Minute, triggerDT.Second);
                        triggerDateTime = triggerDateTime.AddMinutes(dayMinutes);
                    }
                    else
                    {
                        triggerDateTime = triggerDT.AddMinutes(dayMinutes);
                    }

                    GlobalFunctions.CreateTaskRunRepeatly(cResourceManager.LoadString("PRODUCTNAME") + NotifierTaskSuffix, OfferName, Application.ExecutablePath, "", dayMinutes, Intervals, triggerDateTime, MaxEndDateTime);

                }
                else if (dateConfig.EventSource.Any(x => x == 2))
                {
                    dayMinutes = 0;

                    // Applies the same date adjustment as the repeating branch, but the task is
                    // created through CreateTaskRunDaily.
                    if (triggerDT.Date == DateTime.MinValue.Date || triggerDT.Date == DateTime.MaxValue.Date || triggerDT.Date < triggerDateTime.Date)
                    {
                        triggerDateTime = new DateTime(triggerDateTime.Year, triggerDateTime.Month, triggerDateTime.Day, triggerDT.Hour, triggerDT.Minute, triggerDT.Second);
                        triggerDateTime = triggerDateTime.AddMinutes(dayMinutes);
                    }
                    else
                    {
                        triggerDateTime = triggerDT.AddMinutes(dayMinutes);
                    }

                    GlobalFunctions.CreateTaskRunDaily(cResourceManager.LoadString("PRODUCTNAME") + NotifierTaskSuffix, OfferName, Application.ExecutablePath, "", dayMinutes, Intervals, triggerDateTime, MaxEndDateTime);
                }
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("AddTaskTriggers:: ", ex, false);
            }
        }
    }
}
