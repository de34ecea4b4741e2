namespace notifierlib {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Win32;
    using System.Globalization;
    using System.Security.Principal;


    /// <summary>
    /// Holds one offer's impression limits, counters, schedule and group data as stored under the
    /// per-user version-independent key, with each offer under its own subkey named by OfferName.
    /// </summary>
    public class OfferRegistryOperations {

        #region Registry
        public const string strEventSource = "EventSource";
        private const string REG_DoNotDisplayNagNames = "DNDNAGS";


        /// <summary>
        /// One display step of a grouped offer, stored in a subkey named by StepID beneath the
        /// offer's key.
        /// </summary>
        public class DisplayOrderSteps {
            public int StepID { get; set; }
            public DateTime LastRunTime { get; set; }
            public int TotalImpressionsShown { get; set; }
            public int LastOfferShownID { get; set; }
        }

        public List<int> EventSource { get; set; }
        public int MaxNoOfImpressions { get; set; }
        public int MaxNoOfImpressionsInDay { get; set; }
        public int TotalImpressionsShown { get; set; }
        public int TotalImpressionsShownInDay { get; set; }
        public List<DateTime> NextRunTime { get; set; }
        public DateTime LastRunTime { get; set; }
        public string OfferName { get; set; }
        public string LastOfferNameShown { get; set; }
        public int GroupID { get; set; }
        public DisplayOrderSteps GroupOfferStep { get; set; }
        public Dictionary<int, string> OfferNamesInGroup { get; set; }
        public List<string> NextRunOfferName { get; set; }
        public class Key {
            public string KeyName { get; set; }
            public List<KeyValuePair<string, object>> Values { get; set; }
        }


        /// <summary>
        /// Builds an offer from the registry, always returning a non-null object; if the offer key
        /// is missing or has no values, only OfferName (and the step pre-read when StepID &gt; 0)
        /// is set, and all limits stay 0 rather than the -1 used when the key exists.
        /// </summary>
        public static OfferRegistryOperations GetOfferDetails(string offerName, int StepID = -1) {
            OfferRegistryOperations oro = null;

            try {
                oro = new OfferRegistryOperations();

                oro.OfferName = offerName;

                // This early step read is overwritten later by GetOfferDetailsStep whenever the
                // offer key has values, so it only survives when the offer key is empty or
                // missing.
                if (StepID > 0) {
                    oro.GroupOfferStep = new OfferRegistryOperations.DisplayOrderSteps();
                    oro.GroupOfferStep.StepID = StepID;
                    try {
                        string strRegKey_Suffix = offerName + "\\" + StepID.ToString();
                        int iLastOfferID = 0;
                        // TryParse leaves 0 on failure, so a missing or unparsable
                        // LastOfferShownID reads as 0 here but as -1 in GetOfferDetailsStep.
                        int.TryParse(Convert.ToString(cGlobalSettings.GetUserAppDataRegistryValueEx(strRegKey_Suffix, "LastOfferShownID", -1)), out iLastOfferID);
                        oro.GroupOfferStep.LastOfferShownID = iLastOfferID;
                        DateTime dtLastRunTime = DateTime.MinValue;
                        if (DateTime.TryParseExact(Convert.ToString(cGlobalSettings.GetUserAppDataRegistryValueEx(strRegKey_Suffix, "LastRunTime", -1)), cGlobalSettings.strInstallDateTimeFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out dtLastRunTime)) {
                            oro.GroupOfferStep.LastRunTime = dtLastRunTime;
                        }
                        
                    } catch (Exception ex)  {
                        cGlobalSettings.oLogger.WriteLogException("GetOfferDetails:: While gettings data for stepID from registry.", ex,false);
                    }
                }
                var subKey = GetKeyValue(Registry.CurrentUser, cGlobalSettings.VersionIndependentRegKeyNoHive, offerName);
                if ((subKey != null) && (subKey.Values != null) && (subKey.Values.Count>0)) {
                    int iTempCount = 0;
                    // Value names are matched case-insensitively, and FirstOrDefault takes the
                    // first match.
                    var EventSid = subKey.Values.Where(p => string.Compare(p.Key, strEventSource, true) == 0).Select(p => p.Value).FirstOrDefault();
                    if (EventSid == null) { // if not value found in registry, default will be strEvenSource=1
                        oro.EventSource = new List<int>{ 1 };
                    } else {
                        // EventSource is pipe-separated, e.g. "1|3" gives [1, 3]; int.Parse throws
                        // on any non-number part, and the outer catch then returns the offer with
                        // only the fields read so far.
                        List<int> lstEvtSource = (from aa in EventSid.ToString().Split('|') select int.Parse(aa)).ToList();
                        oro.EventSource = lstEvtSource;
                    }
                    var MaxImp = subKey.Values.Where(p => string.Compare(p.Key, "MaxNoOfImpressions", true) == 0).Select(p => p.Value).FirstOrDefault();
                    // -1 means no limit is stored; a value that fails to parse becomes 0 because
                    // TryParse writes 0 on failure.
                    iTempCount = -1;
                    if (MaxImp != null) {
                        int.TryParse(MaxImp.ToString(), out iTempCount);
                    }
                    oro.MaxNoOfImpressions = iTempCount;

                    var MaxImpInDay = subKey.Values.Where(p => string.Compare(p.Key, "MaxNoOfImpressionsInDay", true) == 0).Select(p => p.Value).FirstOrDefault();
                    iTempCount = -1;
                    if (MaxImpInDay != null) {
                        int.TryParse(MaxImpInDay.ToString(), out iTempCount);
                    }
                    oro.MaxNoOfImpressionsInDay = iTempCount;

                    var TotImp = subKey.Values.Where(p => string.Compare(p.Key, "TotalImpressionsShown", true) == 0).Select(p => p.Value).FirstOrDefault();
                    // Counters default to 0 when absent or unparsable.
                    iTempCount = 0;
                    if (TotImp != null) {
                        int.TryParse(TotImp.ToString(), out iTempCount);
                    }
                    oro.TotalImpressionsShown = iTempCount;

                    var TotImpInDay = subKey.Values.Where(p => string.Compare(p.Key, "TotalImpressionsShownInDay", true) == 0).Select(p => p.Value).FirstOrDefault();
                    iTempCount = 0;
                    if (TotImpInDay != null) {
                        int.TryParse(TotImpInDay.ToString(), out iTempCount);
                    }
                    oro.TotalImpressionsShownInDay = iTempCount;

                    var NextRunTime = subKey.Values.Where(p => string.Compare(p.Key, "NextRunTime", true) == 0).Select(p => p.Value).FirstOrDefault();
                    if (NextRunTime != null) {
                        // Accepts both ',' and ';' as separators, though UpdateOfferRegistry
                        // writes ';'. Entries not matching strInstallDateTimeFormat in the current
                        // culture are skipped, and NextRunTime stays null when none parse.
                        foreach (var item in NextRunTime.ToString().Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)) {
                            DateTime dtNextRunTime = DateTime.MinValue;
                            if (DateTime.TryParseExact(item, cGlobalSettings.strInstallDateTimeFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out dtNextRunTime)) {
                                if (oro.NextRunTime == null) {
                                    oro.NextRunTime = new List<DateTime>();
                                }
                                oro.NextRunTime.Add(dtNextRunTime);
                            }
                        }
                    }

                    var NextRunOfferName = subKey.Values.Where(p => string.Compare(p.Key, "NextRunOfferNames", true) == 0).Select(p => p.Value).FirstOrDefault();
                    if (NextRunOfferName != null) {
                        foreach (var item in NextRunOfferName.ToString().Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)) {
                            if (oro.NextRunOfferName == null) {
                                oro.NextRunOfferName = new List<string>();
                            }
                            oro.NextRunOfferName.Add(item);
                        }
                    }

                    var lastRunTime = subKey.Values.Where(p => string.Compare(p.Key, "LastRunTime", true) == 0).Select(p => p.Value).FirstOrDefault();
                    DateTime dtlastRunTime;
                    if ((lastRunTime != null) && DateTime.TryParseExact(lastRunTime.ToString(), cGlobalSettings.strInstallDateTimeFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out dtlastRunTime)) {
                        oro.LastRunTime = dtlastRunTime;
                    }

                    var GroupID = subKey.Values.Where(p => string.Compare(p.Key, "GroupID", true) == 0).Select(p => p.Value).FirstOrDefault();
                    // -1 means the offer belongs to no group.
                    iTempCount = -1;
                    if (GroupID != null) {
                        int.TryParse(GroupID.ToString(), out iTempCount);
                    }

                    oro.GroupID = iTempCount;

                    var OfferNamesInGroup = subKey.Values.Where(p => string.Compare(p.Key, "OfferNamesInGroup", true) == 0).Select(p => p.Value).FirstOrDefault();
                    if (OfferNamesInGroup != null) {
                        var arrOferNames = OfferNamesInGroup.ToString().Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                        // Keys are 1-based positions in stored order, e.g. "a;b" gives {1:"a",
                        // 2:"b"}; UpdateOfferRegistry orders by this key when joining.
                        int i = 1;
                        foreach (var item in arrOferNames) {
                            if (oro.OfferNamesInGroup == null) {
                                oro.OfferNamesInGroup = new Dictionary<int, string>();
                            }
                            oro.OfferNamesInGroup.Add(i, item);
                            i++;
                        }
                    }
                    var LastOfferNameShown = subKey.Values.Where(p => string.Compare(p.Key, "LastOfferNameShown", true) == 0).Select(p => p.Value).FirstOrDefault();
                    string strTemp = "";
                    if (LastOfferNameShown != null) {
                        strTemp = LastOfferNameShown.ToString();
                    }
                    oro.LastOfferNameShown = strTemp;

                    // With the default StepID of -1 this sets GroupOfferStep to null.
                    oro.GroupOfferStep = GetOfferDetailsStep(offerName,StepID);
                }
            }catch(Exception ex) {
                cGlobalSettings.oLogger.WriteLogException("GetOfferDetails:: ", ex,false);
            }

            return oro;
        }

        /// <summary>
        /// The step key lies beneath the offer's key, the path UpdateOfferStepRegistry writes to.
        /// Returns null for StepID &lt;= -1 or when the step key has no values.
        /// </summary>
        public static DisplayOrderSteps GetOfferDetailsStep(string offerName,int StepID) {
            DisplayOrderSteps dos = null;
            try {
                if (StepID <= -1)
                    return null;
                var subKey = GetKeyValue(Registry.CurrentUser, cGlobalSettings.VersionIndependentRegKeyNoHive + "\\" + offerName, StepID.ToString());
                if ((subKey != null) && (subKey.Values != null) && (subKey.Values.Count > 0)) {
                    dos = new DisplayOrderSteps();
                    dos.StepID = StepID;
                   
                    var TotImp = subKey.Values.Where(p => string.Compare(p.Key, "TotalImpressionsShown", true) == 0).Select(p => p.Value).FirstOrDefault();
                    int iTempCount = 0;
                    if (TotImp != null) {
                        int.TryParse(TotImp.ToString(), out iTempCount);
                    }
                    dos.TotalImpressionsShown = iTempCount;
                    
                    var lastRunTime = subKey.Values.Where(p => string.Compare(p.Key, "LastRunTime", true) == 0).Select(p => p.Value).FirstOrDefault();
                    DateTime dtlastRunTime;
                    if ((lastRunTime!=null) && DateTime.TryParseExact(lastRunTime.ToString(), cGlobalSettings.strInstallDateTimeFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out dtlastRunTime)) {
                        dos.LastRunTime = dtlastRunTime;
                    }
                   
                    var LastOfferShownID = subKey.Values.Where(p => string.Compare(p.Key, "LastOfferShownID", true) == 0).Select(p => p.Value).FirstOrDefault();
                    int iOfferID;
                    int iLastOfferShownID = -1;
                    if (LastOfferShownID != null && int.TryParse(LastOfferShownID.ToString(), out iOfferID)) {
                        iLastOfferShownID = iOfferID;
                    }
                    dos.LastOfferShownID = iLastOfferShownID;
                }
            }catch(Exception ex) {
                cGlobalSettings.oLogger.WriteLogException("GetOfferDetailsStep:: ", ex, false);
            }
            return dos;
        }
        /// <summary>
        /// Get values From Registy
        /// </summary>
        /// <returns></returns>
        public static List<OfferRegistryOperations> GetRegistryOffersData() {
            // Returns null rather than an empty list when there are no offer subkeys or the root
            // key cannot be opened (the null key throws and is logged).
            List<OfferRegistryOperations> oros = null;
            try {
                // Disposing the Registry.CurrentUser root handle is what this using does.
                using (RegistryKey hkcu = Registry.CurrentUser) {
                    using (RegistryKey mcKey = hkcu.OpenSubKey(cGlobalSettings.VersionIndependentRegKeyNoHive)) {
                        foreach (var key in mcKey.GetSubKeyNames()) {
                            if (oros == null) {
                                oros = new List<OfferRegistryOperations>();
                            }

                            oros.Add(GetOfferDetails(key));
                        }
                    }
                }
            }catch(Exception ex) {
                cGlobalSettings.oLogger.WriteLogException("GetRegistryOffersData:: ", ex,false);
            }
            return oros;
        }
        /// <summary>
        /// Update Registry
        /// </summary>
        /// <param name="offerDetails"></param>
        public static void UpdateOfferRegistry(OfferRegistryOperations offerDetails) {
            try {
                var currentRegistryKey = offerDetails.OfferName;
                cGlobalSettings.SetUserAppDataRegistryValueEx(currentRegistryKey, "MaxNoOfImpressions", offerDetails.MaxNoOfImpressions, RegistryValueKind.String);
                cGlobalSettings.SetUserAppDataRegistryValueEx(currentRegistryKey, "MaxNoOfImpressionsInDay", offerDetails.MaxNoOfImpressionsInDay, RegistryValueKind.String);
                // An unset LastRunTime is written as DateTime.MinValue in the configured format.
                cGlobalSettings.SetUserAppDataRegistryValueEx(currentRegistryKey, "LastRunTime", offerDetails.LastRunTime.ToString(cGlobalSettings.strInstallDateTimeFormat), RegistryValueKind.String);
                cGlobalSettings.SetUserAppDataRegistryValueEx(currentRegistryKey, "TotalImpressionsShown", offerDetails.TotalImpressionsShown, RegistryValueKind.String);
                cGlobalSettings.SetUserAppDataRegistryValueEx(currentRegistryKey, "TotalImpressionsShownInDay", offerDetails.TotalImpressionsShownInDay, RegistryValueKind.String);
                if(offerDetails.LastOfferNameShown!=null)
                    cGlobalSettings.SetUserAppDataRegistryValueEx(currentRegistryKey, "LastOfferNameShown", offerDetails.LastOfferNameShown, RegistryValueKind.String);
                string strNextRunTimes = "";
                // NextRunTime is only written when the list is non-null, so a null list keeps the
                // previously stored value while an empty list clears it.
                if (offerDetails.NextRunTime != null) {
                    foreach (var item in offerDetails.NextRunTime) {
                        if (string.IsNullOrEmpty(strNextRunTimes)) {
                            strNextRunTimes = item.ToString(cGlobalSettings.strInstallDateTimeFormat);
                        } else {
                            strNextRunTimes += ";" + item.ToString(cGlobalSettings.strInstallDateTimeFormat);
                        }
                    }
                    cGlobalSettings.SetUserAppDataRegistryValueEx(currentRegistryKey, "NextRunTime", strNextRunTimes, RegistryValueKind.String);
                }

                string strOffersInGroup = "";
                if (offerDetails.OfferNamesInGroup != null) {
                    foreach (var item in offerDetails.OfferNamesInGroup.OrderBy(p => p.Key)) {
                        if (string.IsNullOrEmpty(strOffersInGroup)) {
                            strOffersInGroup = item.Value;
                        } else {
                            strOffersInGroup += ";" + item.Value;
                        }
                    }
                }

                string strNextRunOfferName = "";
                if (offerDetails.NextRunOfferName != null) {
                    foreach (var item in offerDetails.NextRunOfferName) {
                        if (string.IsNullOrEmpty(strNextRunOfferName)) {
                            strNextRunOfferName = item;
                        } else {
                            strNextRunOfferName += ";" + item;
                        }
                    }
                }
                // OfferNamesInGroup is always written empty here; strOffersInGroup is built above
                // but not stored.
                cGlobalSettings.SetUserAppDataRegistryValueEx(currentRegistryKey, "OfferNamesInGroup", "", RegistryValueKind.String);
                cGlobalSettings.SetUserAppDataRegistryValueEx(currentRegistryKey, "NextRunOfferNames", strNextRunOfferName, RegistryValueKind.String);
                cGlobalSettings.SetUserAppDataRegistryValueEx(currentRegistryKey, "GroupID", offerDetails.GroupID, RegistryValueKind.String);
                // Runs after the offer values so the step subkey is written beneath the updated
                // offer key.
                UpdateOfferStepRegistry(offerDetails);
            }catch(Exception ex) {
                cGlobalSettings.oLogger.WriteLogException("UpdateOfferRegistry:: ", ex,false);
            }
        }
        private static void UpdateOfferStepRegistry(OfferRegistryOperations offerDetails) {
            try {
                if (offerDetails == null || offerDetails.GroupOfferStep == null) {
                    return;
                }
                DisplayOrderSteps dos = offerDetails.GroupOfferStep;
                // Negative step IDs mean no step, matching GetOfferDetailsStep.
                if (dos.StepID <= -1) {
                    return;
                }
                string strRegKey_Suffix = offerDetails.OfferName + "\\" + dos.StepID.ToString();
                cGlobalSettings.SetUserAppDataRegistryValueEx(strRegKey_Suffix, "StepID", dos.StepID.ToString(), RegistryValueKind.String);
                cGlobalSettings.SetUserAppDataRegistryValueEx(strRegKey_Suffix, "LastRunTime", dos.LastRunTime.ToString(cGlobalSettings.strInstallDateTimeFormat), RegistryValueKind.String);
                cGlobalSettings.SetUserAppDataRegistryValueEx(strRegKey_Suffix, "TotalImpressionsShown", dos.TotalImpressionsShown, RegistryValueKind.String);
                // Values of 0 or less are stored as -1, so a step never records 0 as the last
                // shown ID.
                cGlobalSettings.SetUserAppDataRegistryValueEx(strRegKey_Suffix, "LastOfferNameShown", dos.LastOfferShownID>0?dos.LastOfferShownID:-1, RegistryValueKind.String);
                cGlobalSettings.SetUserAppDataRegistryValueEx(strRegKey_Suffix, "LastOfferShownID", dos.LastOfferShownID>0?dos.LastOfferShownID:-1, RegistryValueKind.String);
            }catch(Exception ex) {
                cGlobalSettings.oLogger.WriteLogException("UpdateOfferStepRegistry:: ", ex, false);
            }

        }
        /// <summary>
        /// Get all subkeys from Registry
        /// </summary>
        /// <param name="path"></param>
        /// <param name="hive"></param>
        /// <returns></returns>
        public static List<OfferRegistryOperations.Key> GetSubkeysValue(string path, RegistryHive hive) {
            // Throws if the path does not exist, since mcKey is then null; the hive argument is
            // not used and the current user hive is always read.
            List<OfferRegistryOperations.Key> subKeyValues = new List<OfferRegistryOperations.Key>();
            using (RegistryKey hkcu = Registry.CurrentUser) {
                using (RegistryKey mcKey = hkcu.OpenSubKey(path)) {
                    foreach (var key in mcKey.GetSubKeyNames()) {
                        var subKey = GetKeyValue(hkcu, path, key);
                        subKeyValues.Add(subKey);
                    }
                }
            }

            return subKeyValues;
        }

        /// <summary>
        /// Values stays null when the key is missing, and is an empty list when the key exists
        /// without values; callers check both.
        /// </summary>
        public static Key GetKeyValue(RegistryKey hive, string keyPath, string keyName) {
            Key k = new Key() { KeyName = keyName };
            // Windows ignores the trailing backslash that an empty keyName leaves; Mono's registry
            // takes it for another key, so it is trimmed.
            using (RegistryKey ek = hive.OpenSubKey((keyPath + "\\" + keyName).TrimEnd('\\'))) {
                if (ek != null) {
                    if (k.Values == null) {
                        k.Values = new List<KeyValuePair<string, object>>();
                    }
                    foreach (var valueName in ek.GetValueNames()) {
                        object obj = ek.GetValue(valueName);
                        KeyValuePair<string, object> pair = new KeyValuePair<string, object>(valueName, obj);
                        k.Values.Add(pair);
                    }
                }
            }
            return k;
        }

        public static string GetEventSourceAfterAppAction() {
            // An empty keyName gives a trailing backslash, which reads the values of the root key
            // itself. If that key is missing, Values is null and the Where call throws.
            var values = GetKeyValue(Registry.CurrentUser, cGlobalSettings.VersionIndependentRegKeyNoHive, "").Values;
            // Falls back to the literal value name when no EventSource value is stored.
            string strEventSource = OfferRegistryOperations.strEventSource;
            var EventSource = values.Where(p => string.Compare(p.Key, OfferRegistryOperations.strEventSource, true) == 0).Select(p => p.Value).FirstOrDefault();
            if (EventSource != null) {
                strEventSource = EventSource.ToString();
            }
            return strEventSource;
        }

        #endregion

        /// <summary>
        /// Gets the list of nag names selected for "Do not display again"
        /// </summary>
        /// <returns></returns>
        public static List<string> GetNamesDoNotShowAgainNags() {
            List<string> lstNames = new List<string>();
            // Names are ';'-separated; empty entries are dropped, so a stored ";a;;b" yields [a,
            // b].
            string strDoNotDislayAgainNags = Convert.ToString(cGlobalSettings.GetUserAppDataRegistryValue(REG_DoNotDisplayNagNames,""));
            if(!string.IsNullOrEmpty(strDoNotDislayAgainNags)) {
                lstNames = strDoNotDislayAgainNags.Split(new char[] { ';' },StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            return lstNames;
        }

        public static DateTime GetLastShowNagDateTime() {
            DateTime dtLastShowNag = DateTime.MinValue;
            // Reads step "1" as a key directly under the app data root, not beneath an offer;
            // returns MinValue when missing or unparsable.
            string strLastShowNag = Convert.ToString(cGlobalSettings.GetUserAppDataRegistryValueEx("1", "LastRunTime", ""));
            if (!string.IsNullOrEmpty(strLastShowNag)) {
                if(!DateTime.TryParseExact(strLastShowNag, cGlobalSettings.strInstallDateTimeFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out dtLastShowNag)) {
                    dtLastShowNag = DateTime.MinValue;
                }
            }
            return dtLastShowNag;
        }
        /// <summary>
        /// Sets the list of 'Do Not Display Again' offers
        /// </summary>
        /// <param name="lstNames"></param>
        public static void SetNamesDoNotShowAgainNags(List<string> lstNames) {
            // Names containing ';' would be split into separate names on the next read.
            string strNames = string.Join(";", lstNames.ToArray());
            cGlobalSettings.SetUserAppDataRegistryValue(REG_DoNotDisplayNagNames, strNames, RegistryValueKind.String);
        }

        /// <summary>
        /// Writes only when the list actually changes; a repeated add or a removal of a name not
        /// present returns without touching the registry. Name matching is case-sensitive.
        /// </summary>
        public static void UpdateDoNotShowNagsList(string nagName, bool bDoNotShowAgain) {
            List<string> lstNames = GetNamesDoNotShowAgainNags();
            if (bDoNotShowAgain) {
                if (!lstNames.Contains(nagName)) {
                    lstNames.Add(nagName);
                } else {
                    return;
                }
            } else {
                if (lstNames.Contains(nagName)) {
                    lstNames.Remove(nagName);
                } else {
                    return;
                }
            }

            SetNamesDoNotShowAgainNags(lstNames);
        }
    }
}
