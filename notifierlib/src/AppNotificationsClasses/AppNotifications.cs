/*
 * Defines the data contracts for a notification configuration: a root AppNotificationS holds
 * reminder-start thresholds, date windows that disable nags, notification groups and loose
 * notifications. Each notification nests its own date windows, display settings, path checks and
 * script calls. Every member has a short data-member name, so the serialized form uses those
 * abbreviations while code uses the long property names. Members marked EmitDefaultValue = false
 * are left out when null or zero, and members missing on read stay null or zero, so lists must be
 * null-checked. Several string getters pass the stored value through
 * GlobalFunctions.getActualData, while their setters store input unchanged.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.Serialization;
using notifierlib;
namespace AppNotificationsClasses
{
    /// <summary>
    /// Root contract; its contract name ANS is the element or type name the serializer uses. Its
    /// own AppNotifications list sits beside the lists nested in each AppNotificationGroups entry,
    /// so notifications can be reached through either path.
    /// </summary>
    [Serializable]
    [DataContract(Name = "ANS")]
    public class AppNotificationS
    {
        [DataMember(Name = "UID", EmitDefaultValue = false)]
        public string UniqueID { get; set; }

        /// <summary>
        /// Because zero is omitted on write and is the default on read, a stored 0 and a missing
        /// member cannot be told apart for this or any other int member.
        /// </summary>
        [DataMember(Name = "nst", EmitDefaultValue = false)]
        public int NSetupType { get; set; }

        /// <summary>
        /// An int flag, unlike the string flags used elsewhere in these contracts, so readers
        /// compare numbers here and text there.
        /// </summary>
        [DataMember(Name = "IE", EmitDefaultValue = false)]
        public int IsEncrypted { get; set; }

        /// <summary>
        /// Three separate thresholds keyed by user state; this class only carries them, with no
        /// check that they are positive or ordered.
        /// </summary>
        [DataMember(Name = "SDORFTU", EmitDefaultValue = false)]
        public int StartDaysOfReminderForTrialUsers { get; set; }

        [DataMember(Name = "SDORFRU", EmitDefaultValue = false)]
        public int StartDaysOfReminderForRegisteredUsers { get; set; }

        [DataMember(Name = "SDORFSEU", EmitDefaultValue = false)]
        public int StartDaysOfReminderForSubscriptionExpiredUsers { get; set; }

        /// <summary>
        /// Each entry only wraps a DateConfig list, so the windows that suppress nags reuse the
        /// same date rules that schedule notifications.
        /// </summary>
        [DataMember(Name = "DAN", EmitDefaultValue = false)]
        public List<DisableApplicationNags> DisableApplicationNags { get; set; }
        
        [DataMember(Name = "ANG", EmitDefaultValue = false)]
        public List<AppNotificationGroups> AppNotificationGroups { get; set; }
        
        [DataMember(Name = "AN", EmitDefaultValue = false)]
        public List<AppNotification> AppNotifications { get; set; }
    }


    /// <summary>
    /// Group-level settings that apply to the notifications listed in its AppNotification member;
    /// that member holds a list despite its singular name and shares the data name AN with the
    /// root's list, which is allowed because data-member names are scoped per type.
    /// </summary>
    [Serializable]
    [DataContract(Name = "ANG")]
    public class AppNotificationGroups
    {
        [DataMember(Name = "ANGI", EmitDefaultValue = false)]
        public int AppNotificationGroupId { get; set; }

        /// <summary>
        /// These flags are strings, so the serializer accepts any text and callers must compare the
        /// exact values they expect.
        /// </summary>
        [DataMember(Name = "IODP", EmitDefaultValue = false)]
        public string IsObeyDisplayPriority { get; set; }

        [DataMember(Name = "IODPD", EmitDefaultValue = false)]
        public string IsObeyDisplayPriorityDaily { get; set; }

        [DataMember(Name = "IRDPD", EmitDefaultValue = false)]
        public string IsResetDisplayPriorityDaily { get; set; }

        [DataMember(Name = "IOBUID", EmitDefaultValue = false)]
        public string IsOverwriteBaseUID { get; set; }

        /// <summary>
        /// Group-level date windows, separate from the DateConfig list each notification carries;
        /// this type does not merge the two.
        /// </summary>
        [DataMember(Name = "DC", EmitDefaultValue = false)]
        public List<DateConfig> DateConfig { get; set; }

        [DataMember(Name = "AN", EmitDefaultValue = false)]
        public List<AppNotification> AppNotification { get; set; }
    }

    /// <summary>
    /// One offer or reminder with its display rules, targeting filters, tracking values and launch
    /// parameters.
    /// </summary>
    [Serializable]
    [DataContract(Name = "AN")]
    public class AppNotification
    {
        [DataMember(Name = "ON", EmitDefaultValue = false)]
        public string OfferName { get; set; }

        [DataMember(Name = "OI", EmitDefaultValue = false)]
        public int OfferId { get; set; }

        [DataMember(Name = "DP", EmitDefaultValue = false)]
        public int DisplayPriority { get; set; }

        [DataMember(Name = "SFF", EmitDefaultValue = false)]
        public string ShowForceFully { get; set; }

        /// <summary>
        /// IsAutoClose is a string switch kept separate from the minute count below, so a nonzero
        /// AutoCloseTimeInMinutes on its own does not express whether auto-close is on.
        /// </summary>
        [DataMember(Name = "IAC", EmitDefaultValue = false)]
        public string IsAutoClose { get; set; }

        [DataMember(Name = "ACTIM", EmitDefaultValue = false)]
        public int AutoCloseTimeInMinutes { get; set; }
        
        [DataMember(Name = "SIR", EmitDefaultValue = false)]
        public string ShowInRegistered { get; set; }
        
        [DataMember(Name = "OT", EmitDefaultValue = false)]
        public string OfferType { get; set; }

        [DataMember(Name = "NDS", EmitDefaultValue = false)]
        public string NotifyDisplayStyle { get; set; }

        [DataMember(Name = "NDT", EmitDefaultValue = false)]
        public string NotifierDisplayType { get; set; }

        /// <summary>
        /// Private holder for the raw value; it is not a data member, so the serializer reads and
        /// writes through OfferUrl instead. The setter stores what it gets, while the getter runs
        /// getActualData on every read, so serializing an instance writes the processed value, not
        /// the stored one, and a read-write-read cycle need not reproduce the same stored text.
        /// </summary>
        string _OfferUrl { get; set; }
        [DataMember(Name = "OU", EmitDefaultValue = false)]
        public string OfferUrl
        {
            get { return GlobalFunctions.getActualData(this._OfferUrl); }
            set { this._OfferUrl = value; }
        }

        /// <summary>
        /// Kept as a separate stored value from OfferUrl with the same getter processing, so each
        /// of the two URLs is processed independently.
        /// </summary>
        string _OfferUrlW6432 { get; set; }
        [DataMember(Name = "OUW6432", EmitDefaultValue = false)]
        public string OfferUrlW6432
        {
            get { return GlobalFunctions.getActualData(this._OfferUrlW6432); }
            set { this._OfferUrlW6432 = value; }
        }


        /// <summary>
        /// Same stored-raw, processed-on-read pattern as OfferUrl.
        /// </summary>
        string _TrackOfferUrl { get; set; }
        [DataMember(Name = "TOU", EmitDefaultValue = false)]
        public string TrackOfferUrl
        {
            get { return GlobalFunctions.getActualData(this._TrackOfferUrl); }
            set { this._TrackOfferUrl = value; }
        }

        /// <summary>
        /// Processed on read like the URLs, whereas AppendParamsToTrackingUrl just below is a plain
        /// string returned exactly as stored.
        /// </summary>
        string _TrackUrlParams { get; set; }
        [DataMember(Name = "TUP", EmitDefaultValue = false)]
        public string TrackUrlParams
        {
            get { return GlobalFunctions.getActualData(this._TrackUrlParams); }
            set { this._TrackUrlParams = value; }
        }

        [DataMember(Name = "APTTU", EmitDefaultValue = false)]
        public string AppendParamsToTrackingUrl { get; set; }

        /// <summary>
        /// Also passed through getActualData on every get.
        /// </summary>
        string _GAEvent { get; set; }
        [DataMember(Name = "GAE", EmitDefaultValue = false)]
        public string GAEvent
        {
            get { return GlobalFunctions.getActualData(this._GAEvent); }
            set { this._GAEvent = value; }
        }

        /// <summary>
        /// These string lists are null when absent from the payload and empty only when the payload
        /// holds an empty array, so both cases need handling.
        /// </summary>
        [DataMember(Name = "CUS", EmitDefaultValue = false)]
        public List<string> CheckUTMSource { get; set; }

        [DataMember(Name = "OS", EmitDefaultValue = false)]
        public List<string> OsSupported { get; set; }

        [DataMember(Name = "LS", EmitDefaultValue = false)]
        public List<string> LangSupported { get; set; }

        [DataMember(Name = "GLC", EmitDefaultValue = false)]
        public List<string> GeoLocationCodes { get; set; }
        
        /// <summary>
        /// Per-notification date windows; each DateConfig entry carries its own range, impression
        /// limits and show times.
        /// </summary>
        [DataMember(Name = "DC", EmitDefaultValue = false)]
        public List<DateConfig> DateConfig { get; set; }

        [DataMember(Name = "VNS", EmitDefaultValue = false)]
        public ViewNotifySettings ViewNotifySettings { get; set; }

        /// <summary>
        /// InstallerParams and AppLaunchParams are plain strings, not routed through getActualData,
        /// unlike the URL members above.
        /// </summary>
        [DataMember(Name = "IP", EmitDefaultValue = false)]
        public string InstallerParams { get; set; }

        [DataMember(Name = "ALP", EmitDefaultValue = false)]
        public string AppLaunchParams { get; set; }

        [DataMember(Name = "CAP", EmitDefaultValue = false)]
        public string CheckAllPath { get; set; }

        /// <summary>
        /// Holds the individual checks, while CheckAllPath is a separate string flag beside them.
        /// </summary>
        [DataMember(Name = "PEC", EmitDefaultValue = false)]
        public List<PathExistCheck> PathExistCheck { get; set; }

        [DataMember(Name = "SIS", EmitDefaultValue = false)]
        public string SkipIfSelf { get; set; }

        [DataMember(Name = "PI", EmitDefaultValue = false)]
        public int ProductId { get; set; }

        /// <summary>
        /// Script calls with group ids and priorities, serialized under JSTC.
        /// </summary>
        [DataMember(Name = "JSTC", EmitDefaultValue = false)]
        public List<JavaScriptsToCall> JavaScriptsToCall { get; set; }
        
        [DataMember(Name = "AOTT", EmitDefaultValue = false)]
        public int AlwaysOnTopTime { get; set; }
    }
    

    /// <summary>
    /// Describes one script function call: its name, its parameter array and options for reading
    /// values from the registry.
    /// </summary>
    [Serializable]
    [DataContract(Name = "JSTC")]
    public class JavaScriptsToCall
    {
        [DataMember(Name = "JSFN", EmitDefaultValue = false)]
        public string JSFunctionName { get; set; }
        
        /// <summary>
        /// Arrays rather than lists, so a missing member deserializes as a null array, not an empty
        /// one.
        /// </summary>
        [DataMember(Name = "JSFP", EmitDefaultValue = false)]
        public string[] JSFunctionParameters { get; set; }

        [DataMember(Name = "VAP", EmitDefaultValue = false)]
        public string ValidateAllParameters { get; set; }

        /// <summary>
        /// Group id and priority are ints; a value of 0 is dropped on write and reads back as 0,
        /// the same as absent.
        /// </summary>
        [DataMember(Name = "JSFGID", EmitDefaultValue = false)]
        public int JSFunctionGroupID { get; set; }

        [DataMember(Name = "JSFGP", EmitDefaultValue = false)]
        public int JSFunctionGroupPriority { get; set; }

        [DataMember(Name = "IR", EmitDefaultValue = false)]
        public string IsRegistry { get; set; }

        [DataMember(Name = "RH", EmitDefaultValue = false)]
        public string RegistryHive { get; set; }

        /// <summary>
        /// Separator strings and the count limit are carried as given; this class applies neither.
        /// </summary>
        [DataMember(Name = "VSS", EmitDefaultValue = false)]
        public string[] ValueSepratorStrings { get; set; }

        [DataMember(Name = "VCL", EmitDefaultValue = false)]
        public int ValueCountLimit { get; set; }
    }

    /// <summary>
    /// A single member wrapping date windows during which nags are disabled.
    /// </summary>
    [Serializable]
    [DataContract(Name = "DAN")]
    public class DisableApplicationNags
    {
        [DataMember(Name = "DC", EmitDefaultValue = false)]
        public List<DateConfig> DateConfig { get; set; }
    }


    /// <summary>
    /// One scheduling window. Start and end date-times stay as strings with no parsing here, beside
    /// integer day ranges, minute-based and static show times, impression caps, weekdays and
    /// display-order steps.
    /// </summary>
    [Serializable]
    [DataContract(Name = "DC")]
    public class DateConfig
    {
        [DataMember(Name = "SDT", EmitDefaultValue = false)]
        public string StartDateTime { get; set; }

        [DataMember(Name = "EDT", EmitDefaultValue = false)]
        public string EndDateTime { get; set; }

        [DataMember(Name = "SDR", EmitDefaultValue = false)]
        public int StartDayRange { get; set; }

        [DataMember(Name = "EDR", EmitDefaultValue = false)]
        public int EndDayRange { get; set; }

        /// <summary>
        /// Two parallel ways to give show times: integers in ShowTimesInMin and text in
        /// ShowTimesStatic; the class does not require either one.
        /// </summary>
        [DataMember(Name = "STIM", EmitDefaultValue = false)]
        public List<int> ShowTimesInMin { get; set; }

        [DataMember(Name = "STS", EmitDefaultValue = false)]
        public List<string> ShowTimesStatic { get; set; }

        /// <summary>
        /// Total and per-day impression caps; 0 is omitted and reads back as 0, so a cap of zero
        /// looks the same as no cap.
        /// </summary>
        [DataMember(Name = "MNOI", EmitDefaultValue = false)]
        public int MaxNoOfImpressions { get; set; }

        [DataMember(Name = "MNOIID", EmitDefaultValue = false)]
        public int MaxNoOfImpressionsInDay { get; set; }

        [DataMember(Name = "ES", EmitDefaultValue = false)]
        public List<int> EventSource { get; set; }

        [DataMember(Name = "RF", EmitDefaultValue = false)]
        public int RepeatFreqency { get; set; }

        [DataMember(Name = "IDWR", EmitDefaultValue = false)]
        public string IsDateWiseReminder { get; set; }

        [DataMember(Name = "RT", EmitDefaultValue = false)]
        public int RegistrationType { get; set; }

        /// <summary>
        /// Ordered display steps for this window.
        /// </summary>
        [DataMember(Name = "DOI", EmitDefaultValue = false)]
        public List<DisplayOrderItem> DisplayOrderItem { get; set; }
        
        [DataMember(Name = "SWD", EmitDefaultValue = false)]
        public List<int> ShowWeekDay { get; set; }

        [DataMember(Name = "ICDFRS", EmitDefaultValue = false)]
        public string IsCountDaysFromRegistrationStatus { get; set; }
    }


    /// <summary>
    /// One display step: a StepID, the offer ids it may show and rules about steps already
    /// displayed.
    /// </summary>
    [Serializable]
    [DataContract(Name = "DOI")]
    public class DisplayOrderItem
    {
        [DataMember(Name = "SID", EmitDefaultValue = false)]
        public int StepID { get; set; }

        /// <summary>
        /// Integer offer ids; nothing here ties them to OfferId values in AppNotification.
        /// </summary>
        [DataMember(Name = "OIS", EmitDefaultValue = false)]
        public List<int> OfferIdS { get; set; }

        [DataMember(Name = "ICWTD", EmitDefaultValue = false)]
        public string IsChooseWhatToDisplay { get; set; }

        /// <summary>
        /// Reuses the data name IODP also used in AppNotificationGroups; the names do not clash
        /// because each type has its own member scope.
        /// </summary>
        [DataMember(Name = "IODP", EmitDefaultValue = false)]
        public string IsObeyDisplayPriority { get; set; }

        /// <summary>
        /// A list of integers compared by callers; this class does not check them against StepID
        /// values.
        /// </summary>
        [DataMember(Name = "DDIDAS", EmitDefaultValue = false)]
        public List<int> DontDisplayIfDisplayedAtSteps { get; set; }
    }



    /// <summary>
    /// Frame size is stored as strings, so no numeric validation happens when reading.
    /// </summary>
    [Serializable]
    [DataContract(Name = "VNS")]
    public class ViewNotifySettings
    {
        [DataMember(Name = "FH", EmitDefaultValue = false)]
        public string FrameHeight { get; set; }

        [DataMember(Name = "FW", EmitDefaultValue = false)]
        public string FrameWidth { get; set; }

        /// <summary>
        /// Actions tied to HTML element ids inside the displayed view.
        /// </summary>
        [DataMember(Name = "WRA", EmitDefaultValue = false)]
        public List<WebReminderAction> WebReminderAction { get; set; }
    }


    /// <summary>
    /// Maps one or more HTML ids to the accept actions they trigger and whether the view closes
    /// afterward.
    /// </summary>
    [Serializable]
    [DataContract(Name = "WRA")]
    public class WebReminderAction
    {
        [DataMember(Name = "WRAHI", EmitDefaultValue = false)]
        public List<string> WebReminderActionHtmlId { get; set; }

        [DataMember(Name = "CAAP", EmitDefaultValue = false)]
        public string CloseAfterActionPerform { get; set; }

        [DataMember(Name = "RAOAS", EmitDefaultValue = false)]
        public List<ReminderAcceptOfferActionS> ReminderAcceptOfferActionS { get; set; }
    }


    /// <summary>
    /// What runs when an offer is accepted from a web reminder; NotifierDisplayType here repeats
    /// the NDT name and meaning used in AppNotification.
    /// </summary>
    [Serializable]
    [DataContract(Name = "RAOAS")]
    public class ReminderAcceptOfferActionS
    {
        [DataMember(Name = "NDT", EmitDefaultValue = false)]
        public string NotifierDisplayType { get; set; }

        /// <summary>
        /// Same raw-store, processed-get pattern as in AppNotification, applied to four members of
        /// this class.
        /// </summary>
        string _TrackUrlParams { get; set; }
        [DataMember(Name = "TUP", EmitDefaultValue = false)]
        public string TrackUrlParams
        {
            get { return GlobalFunctions.getActualData(this._TrackUrlParams); }
            set { this._TrackUrlParams = value; }
        }

        string _GAEvent { get; set; }
        [DataMember(Name = "GAE", EmitDefaultValue = false)]
        public string GAEvent
        {
            get { return GlobalFunctions.getActualData(this._GAEvent); }
            set { this._GAEvent = value; }
        }



        /// <summary>
        /// The action string and its W6432 counterpart each keep their own stored value and are
        /// each passed through getActualData when read.
        /// </summary>
        string _ReminderAcceptOfferAction { get; set; }
        [DataMember(Name = "RAOA", EmitDefaultValue = false)]
        public string ReminderAcceptOfferAction
        {
            get { return GlobalFunctions.getActualData(this._ReminderAcceptOfferAction); }
            set { this._ReminderAcceptOfferAction = value; }
        }

        string _ReminderAcceptOfferActionW6432 { get; set; }
        [DataMember(Name = "RAOAW6432", EmitDefaultValue = false)]
        public string ReminderAcceptOfferActionW6432
        {
            get { return GlobalFunctions.getActualData(this._ReminderAcceptOfferActionW6432); }
            set { this._ReminderAcceptOfferActionW6432 = value; }
        }

        /// <summary>
        /// AppendParamsToInstaller, IsGenericLink and UseParentAppParams are string switches
        /// returned exactly as stored.
        /// </summary>
        [DataMember(Name = "APTI", EmitDefaultValue = false)]
        public string AppendParamsToInstaller { get; set; }

        [DataMember(Name = "IGL", EmitDefaultValue = false)]
        public string IsGenericLink { get; set; }

        [DataMember(Name = "UPAP", EmitDefaultValue = false)]
        public string UseParentAppParams { get; set; }

        /// <summary>
        /// Same data names as the InstallerParams and AppLaunchParams members of AppNotification,
        /// stored here per accept action.
        /// </summary>
        [DataMember(Name = "IP", EmitDefaultValue = false)]
        public string InstallerParams { get; set; }

        [DataMember(Name = "ALP", EmitDefaultValue = false)]
        public string AppLaunchParams { get; set; }
    }


    /// <summary>
    /// One existence check against either a path or the registry, with an optional numeric range
    /// for registry values.
    /// </summary>
    [Serializable]
    [DataContract(Name = "PEC")]
    public class PathExistCheck
    {
        /// <summary>
        /// PathToCheck is processed by getActualData on read, like the URL members.
        /// </summary>
        string _PathToCheck { get; set; }
        [DataMember(Name = "PTC", EmitDefaultValue = false)]
        public string PathToCheck
        {
            get { return GlobalFunctions.getActualData(this._PathToCheck); }
            set { this._PathToCheck = value; }
        }

        [DataMember(Name = "IR", EmitDefaultValue = false)]
        public string IsRegistry { get; set; }

        [DataMember(Name = "CPAE", EmitDefaultValue = false)]
        public string CheckPathAsExists { get; set; }

        /// <summary>
        /// Registry keys and values are independent lists; nothing here requires them to have equal
        /// lengths.
        /// </summary>
        [DataMember(Name = "RK", EmitDefaultValue = false)]
        public List<string> RegistryKeys { get; set; }

        [DataMember(Name = "RV", EmitDefaultValue = false)]
        public List<string> RegistryValues { get; set; }

        [DataMember(Name = "RH", EmitDefaultValue = false)]
        public string RegistryHive { get; set; }

        /// <summary>
        /// A range of 0 to 0 is written as two absent members, so only the separate
        /// IsRegistryValueRangeDefined flag can mark such a range as set.
        /// </summary>
        [DataMember(Name = "RVSR", EmitDefaultValue = false)]
        public int RegistryValueStartRange { get; set; }

        [DataMember(Name = "RVER", EmitDefaultValue = false)]
        public int RegistryValueEndRange { get; set; }

        [DataMember(Name = "IRVRD", EmitDefaultValue = false)]
        public string IsRegistryValueRangeDefined { get; set; }

        /// <summary>
        /// String switch stored per check, returned unchanged.
        /// </summary>
        [DataMember(Name = "PEDN", EmitDefaultValue = false)]
        public string PathExistDisplayNag { get; set; }
    }
}
