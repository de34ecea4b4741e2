/*
 * Checks an update server for an ini file that describes a newer build, downloads that build with
 * resume and SHA-1 checks, and puts it in place of the running executable. CheckForUpdate gets the
 * ini text from the network, or reuses a copy cached in LsLastUpdateCheckedStatus, and writes it
 * to ntfrUpdate.ini. It then reads the offer, phone and logo sections from that file and adds an
 * entry to LsUpdates when program_version is newer than the running version. StartDownloadUpdates
 * runs DownloadUpdates in nested retry loops, and DownloadUpdates downloads and verifies each
 * entry before calling InstallDatabaseUpdates, which hands the entry to InstallApplicationUpdate.
 * Every event receives one shared cProgressArgs instance, _RaiseEvents gates most of them, and the
 * download loops poll the Stop and Pause flags. CheckForUpdate has to run first, because
 * StartDownloadUpdates only acts on what is already in LsUpdates.
 */
using System;
using System.Collections.Generic;

using System.Net;
using System.Net.Cache;
using System.Net.NetworkInformation;

using System.Threading;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Management;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Linq;
using Microsoft.Win32.TaskScheduler;
using System.Security.Permissions;

namespace notifierlib
{
    /// <summary>
    /// Keeps the state for one update cycle: the server URL and save path, the cached ini, the
    /// pending update list, and the progress object that is passed to subscribers. Stop and Pause
    /// are only read by the download loops, so setting them has an effect only while a download
    /// call is running.
    /// </summary>
    public class cUpdator
    {
        /// <summary>
        /// Loaded from cGlobalSettings.GetUpdateUrl when the object is built. CheckForUpdate does
        /// not read this field; it calls cGlobalSettings.GetUpdateUrl again instead.
        /// </summary>
        private String m_UpdateUrl;
        /// <summary>
        /// Appended as-is to every server URL when the ini is requested. A null value adds nothing,
        /// because string concatenation treats null as empty.
        /// </summary>
        private String m_UpdateParams;
        private UInt32 m_CurrentUpdateVersion;
        private String m_ProductName;
        private String m_ApplicationId;
        private String m_MachineID;
        private Int32 m_DaysLeft;
        private String m_UpdateParamsAdvanced;

        /// <summary>
        /// Checked before each file and after each chunk is read. Once it is true, DownloadUpdates
        /// and both chunked download methods return DownloadAborted. Only the constructor and the
        /// Stop setter change it.
        /// </summary>
        private bool m_Stop;
        /// <summary>
        /// While this is true, every download loop sleeps in 200 ms steps. The open network and
        /// file streams are kept open during the wait, so a long pause can let the server drop the
        /// connection.
        /// </summary>
        private bool m_Pause;
        /// <summary>
        /// Folder that holds downloaded update files. It is created the first time an update entry
        /// is built, if it does not exist yet.
        /// </summary>
        private String m_LocalSavePath;
        private String m_CurrentVersionDate;
        String sPwd = string.Empty;

        #region "Memebers"
        /// <summary>
        /// Cleared at the start of each CheckForUpdate and then filled with at most one application
        /// entry there. DownloadUpdates and InstallDatabaseUpdates walk it in order, and several
        /// methods use index 0 as the main entry.
        /// </summary>
        public List<cUpdateDetails> LsUpdates = new List<cUpdateDetails>();
        public bool _RaiseEvents = true;
        /// <summary>
        /// Records one successful ini fetch: the server it came from, the raw ini text, and when it
        /// was fetched. It serves as a short-lived cache, so a retry soon after a check does not
        /// hit the network again.
        /// </summary>
        public class cUpdateAvaiableDetails
        {
            public bool isIniChecked
            {
                get;
                set;
            }
            public string IniFoundFromURL
            {
                get;
                set;
            }
            public string IniDetails
            {
                get;
                set;
            }
            public DateTime LastCheckTime
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Holds zero entries or one. Entry 0 is the cache that GetLastModifiedIniDetails and
        /// StartDownloadUpdates read, and each successful fetch replaces it.
        /// </summary>
        public List<cUpdateAvaiableDetails> LsLastUpdateCheckedStatus = new List<cUpdateAvaiableDetails>();
        #endregion "Members"

        #region "Properties"

        public String CurrentVersionDate
        {
            get { return m_CurrentVersionDate; }
            set { m_CurrentVersionDate = value; }
        }
        public String LocalSavePath
        {
            get { return m_LocalSavePath; }
            set { m_LocalSavePath = value; }
        }
        public String UpdateUrl
        {
            get { return m_UpdateUrl; }
            set { m_UpdateUrl = value; }
        }
        public String UpdateParams
        {
            get { return m_UpdateParams; }
            set { m_UpdateParams = value; }
        }
        public UInt32 CurrentUpdateVersion
        {
            get { return m_CurrentUpdateVersion; }
            set { m_CurrentUpdateVersion = value; }
        }
        public String ProductName
        {
            get { return m_ProductName; }
            set { m_ProductName = value; }
        }
        public String ApplicationId
        {
            get { return m_ApplicationId; }
            set { m_ApplicationId = value; }
        }
        public String MachineID
        {
            get { return m_MachineID; }
            set { m_MachineID = value; }
        }
        public Int32 DaysLeft
        {
            get { return m_DaysLeft; }
            set { m_DaysLeft = value; }
        }
        public String UpdateParamsAdvanced
        {
            get { return m_UpdateParamsAdvanced; }
            set { m_UpdateParamsAdvanced = value; }
        }
        public Boolean Stop
        {
            get { return m_Stop; }
            set { m_Stop = value; }
        }
        public Boolean Pause
        {
            get { return m_Pause; }
            set { m_Pause = value; }
        }
        #endregion "Properties"

        public delegate void delUpdateInitalized(string sMessage, bool PrintInNewLine);
        /// <summary>
        /// Raised with an empty message at the start of CheckForUpdate, only when that call asks
        /// for events.
        /// </summary>
        public event delUpdateInitalized oShowUpdateInitializedEvent = null;

        public delegate void delUpdateProgress(cProgressArgs oProgress);
        /// <summary>
        /// Raised for each chunk read during a chunked download, through ExposeEventProperties.
        /// </summary>
        public event delUpdateProgress oShowUpdateProgress = null;

        public delegate void delUpdateTotalInitialized(cProgressArgs oProgress, bool PrintInNewLine);
        /// <summary>
        /// Raised once at the start of every DownloadUpdates attempt, before any file is handled.
        /// </summary>
        public event cUpdator.delUpdateTotalInitialized oShowUpdateTotalInitializedEvent = null;        

        public delegate void delUpdateTotalProgress(cProgressArgs oProgress);
        /// <summary>
        /// Raised after each file in LsUpdates has been processed, with the number of files started
        /// so far.
        /// </summary>
        public event cUpdator.delUpdateTotalProgress oShowUpdateTotalProgress = null;

        public delegate void delUpdateFinished(cProgressArgs oProgress, bool PrintInNewLine, bool bSuccess);
        /// <summary>
        /// Raised when a check fails to fetch any ini, when a download run ends, and when Stop is
        /// seen inside DownloadUpdates. In that last case DownloadUpdates raises it with bSuccess
        /// true, without checking _RaiseEvents, and StartDownloadUpdates later raises it again with
        /// its own result.
        /// </summary>
        public event cUpdator.delUpdateFinished oShowUpdateFinishedEvent = null;

        public delegate void delUpdateInstallStatus(string sMessage, bool PrintInNewLine);
        /// <summary>
        /// Raised before each entry that passes its size or hash check is handed to the installer.
        /// </summary>
        public event cUpdator.delUpdateInstallStatus oShowUpdateInstallEvent = null;

        /// <summary>
        /// One object that every Expose method changes and that is passed to every event. Handlers
        /// see the latest values, not a copy taken when the event was raised.
        /// </summary>
        public cProgressArgs oUpdateProgressClass;

        /// <summary>
        /// Replaced on every successful CheckForUpdate and null until then. If parsing throws
        /// partway, the object may be only partly filled.
        /// </summary>
        public cPhoneNoDetails PhoneDetails = null;
        public cShowLogos showLogos = null;
        /// <summary>
        /// Rebuilt by ReadOfferSection each time an ini is written, whether or not a newer version
        /// is found.
        /// </summary>
        public cOfferDetails oOfferDetails = null;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public cUpdator()
        {
            //read previously saved values in registry
            m_ApplicationId = cGlobalSettings.GetApplicationVersion();
            // The update URL and local save folder come from cGlobalSettings, so they follow its
            // stored settings rather than any values passed to the constructor.
            m_UpdateUrl = cGlobalSettings.GetUpdateUrl();
            m_LocalSavePath = cGlobalSettings.GetUpdatePath();
            sPwd = "PROXY_PASSWORD_PLACEHOLDER";

            this.m_Pause = false;
            this.m_Stop = false;
            // Starting with an empty cache means the first CheckForUpdate on a new object always
            // goes to the network.
            this.LsLastUpdateCheckedStatus.Clear();
        }

        /// <summary>
        /// Downloads the update ini from the update server and builds the list of available updates.
        /// This is the first call made while proceeding with update.
        /// </summary>
        /// <returns>
        ///  the status of the update check
        /// </returns>
        public cClientEnum.eUpdateStatus CheckForUpdate()
        {
            // Sets the field, not a local variable, so StartDownloadUpdates and the Expose methods
            // also raise their events after a check made through this overload.
            _RaiseEvents = true;
            return CheckForUpdate(_RaiseEvents);
        }

        /// <summary>
        /// The parameter has the same name as the field and hides it, so this overload does not
        /// change the field; it only passes the flag on and always asks for Check_All_Servers.
        /// </summary>
        public cClientEnum.eUpdateStatus CheckForUpdate(bool _RaiseEvents)
        {
            return CheckForUpdate(_RaiseEvents, cClientEnum.eCheckForUpdateType.Check_All_Servers);
        }

        /// <summary>
        /// Returns the cached ini text when the last fetch is less than
        /// CHECK_FOR_UPDATE_LAST_MODIFIED_INTERAVAL minutes old. Otherwise it clears the cache and
        /// returns false, leaving sIniDetails empty so that the caller fetches again.
        /// </summary>
        public bool GetLastModifiedIniDetails(out string sIniDetails)
        {
            sIniDetails = string.Empty;
            bool bRet = false;
            try
            {
                if (this.LsLastUpdateCheckedStatus.Count > 0)
                {
                    // Example: with an interval of 30 and a fetch made 10 minutes ago, 10 is less
                    // than 30, so the cached text is used; after 45 minutes the cache is discarded
                    // instead.
                    if (System.DateTime.Now.Subtract(LsLastUpdateCheckedStatus[0].LastCheckTime).TotalMinutes < cGlobalSettings.CHECK_FOR_UPDATE_LAST_MODIFIED_INTERAVAL)
                    {
                        sIniDetails = LsLastUpdateCheckedStatus[0].IniDetails;
                        bRet = true;
                    }
                    else
                    {
                        // Removing the stale entry also stops StartDownloadUpdates from taking an
                        // outdated source URL from it later.
                        this.LsLastUpdateCheckedStatus.Clear();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // On an exception the result stays false, so the caller falls back to a network
                // fetch.
                cGlobalSettings.oLogger.WriteLogException("GetLastModifiedIniTime()|", ex);
            }
            return bRet;
        }

        /// <summary>
        /// Returns null instead of throwing when the request fails. Callers that use the result
        /// straight away then throw inside their own try blocks, and those blocks turn the failure
        /// into a false or error result.
        /// </summary>
        public WebResponse GetResponseNoCache(Uri uri, int nTimeOutInMilliSecond)
        {
            WebRequest webRequest = null;
            WebResponse webResponse = null;
            try
            {
                // Disable cache for specific request.
                webRequest = WebRequest.Create(uri);
                webRequest.Proxy = WebProxy.GetDefaultProxy();
                // A zero or negative value leaves the request's default timeout in place, which
                // for HttpWebRequest is 100 seconds.
                if (nTimeOutInMilliSecond > 0)
                {
                    webRequest.Timeout = nTimeOutInMilliSecond;
                }

                // NoCacheNoStore means the response is neither taken from nor stored in the local
                // HTTP cache, so a repeated check always sees what the server currently has.
                HttpRequestCachePolicy noCachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
                webRequest.CachePolicy = noCachePolicy;

                webResponse = webRequest.GetResponse();
                Console.WriteLine("IsFromCache? {0}", webResponse.IsFromCache);
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("cUpdator:: GetResponseNoCache:", ex);
            }
            return webResponse;
        }

        [RegistryPermissionAttribute(SecurityAction.Assert, Read = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\.NETFramework")]
        static void InitializeFallbackSettings()
        {
            try
            {
                using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\.NETFramework"))
                {
                    try
                    {
                        // Determine if registry value is set properly
                        if (regkey.GetValueKind("LegacyWPADSupport") == RegistryValueKind.DWord)
                        {
                            int regValue = (int)regkey.GetValue("LegacyWPADSupport");
                        }
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                    catch (System.IO.IOException)
                    {
                    }
                }
            }
            catch (System.Security.SecurityException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Downloads the update ini from the update server and builds the list of available updates.
        /// This is the first call made while proceeding with update.
        /// </summary>
        /// <returns>
        ///  the status of the update check
        /// </returns>
        public cClientEnum.eUpdateStatus CheckForUpdate(bool bRaiseEvents, cClientEnum.eCheckForUpdateType eCheckUpdateType)
        {

            try
            {
                // Both operands are plain bools, so the non-short-circuit & gives the same result
                // as &&.
                if ((oShowUpdateInitializedEvent != null) & (bRaiseEvents))
                {
                    oShowUpdateInitializedEvent(string.Empty, true);
                }

                // Clearing the list first means that a failed check leaves it empty, and
                // StartDownloadUpdates then has nothing to download.
                LsUpdates.Clear();
                string tempPathForUpdate = string.Empty;

                List<string> lstUpdateURL = new List<string>();

                lstUpdateURL.Add(cGlobalSettings.GetUpdateUrl());

                // isBreak means "ini text is available". It becomes true either from a fresh cache
                // hit here or from a successful fetch in the loop below.
                bool isBreak = GetLastModifiedIniDetails(out tempPathForUpdate);
                if (!isBreak)
                {
                    // Runs up to CHECK_FOR_UPDATE_INI_RETRY_COUNT rounds, each trying every URL in
                    // the list and sleeping CHECK_FOR_UPDATE_RETRY_INTERVAL after a failed round.
                    // Example: with a count of 3 and every fetch failing, there are three fetches
                    // and three sleeps, including one after the last round.
                    for (int i = 0; i < cGlobalSettings.CHECK_FOR_UPDATE_INI_RETRY_COUNT; i++)
                    {
                        foreach (string url in lstUpdateURL)
                        {
                            // On failure DownloadWebPage puts the exception text into
                            // tempPathForUpdate. That text is not used, because isBreak stays
                            // false and the method returns ConnectionError.
                            if (DownloadWebPage(url + m_UpdateParams, out tempPathForUpdate))
                            {
                                // The cache is replaced rather than added to, so it always
                                // describes only the latest successful fetch and its time.
                                this.LsLastUpdateCheckedStatus.Clear();
                                LsLastUpdateCheckedStatus.Add(new cUpdateAvaiableDetails() { isIniChecked = true, IniFoundFromURL = url, IniDetails = tempPathForUpdate, LastCheckTime = System.DateTime.Now });
                                isBreak = true;
                                break;
                            }
                        }
                        if (isBreak)
                            break;
                        System.Threading.Thread.Sleep(cGlobalSettings.CHECK_FOR_UPDATE_RETRY_INTERVAL);
                    }
                }

                if (!isBreak)
                {
                    //if all check for update has failed and also for last modified time then raise finish event
                    //otherwise the scanning api hangs without finish event
                    if ((oShowUpdateFinishedEvent != null) & (bRaiseEvents))
                    {
                        // A new, empty args object and a false success flag let listeners waiting
                        // for a finished event stop waiting, even though no download took place.
                        oShowUpdateFinishedEvent(new cProgressArgs(), true, false);
                    }

                    return cClientEnum.eUpdateStatus.ConnectionError;
                }


                //Create Updat.ini file
                string filepath = Path.Combine(cGlobalSettings.getCommonAppDataApplicationPath(), "ntfrUpdate.ini");

                // FileMode.Create truncates any earlier ntfrUpdate.ini, so the file always holds
                // exactly the ini text of this check.
                FileStream fs = new FileStream(filepath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite);
                StreamWriter sw = new StreamWriter(fs);
                sw.Write(tempPathForUpdate);
                sw.Close();
                fs.Close();
                // The offer section is read right after the file is written and before the version
                // is compared, so oOfferDetails is refreshed even when no update is found.
                ReadOfferSection(filepath);
                // From here on the variable holds the path of the ini file, not its contents,
                // because the ini readers below expect a file path.
                tempPathForUpdate = filepath;


                string sProgramVersion = string.Empty;
                string sExpPrdn = string.Empty;
                string sExpRep = string.Empty;


                //Read the application version and primary application version
                sProgramVersion = cWin32APIs.IniReadValue("application", "program_version", tempPathForUpdate);
                sExpPrdn = cWin32APIs.IniReadValue("application", "expprdn", tempPathForUpdate);
                sExpRep = cWin32APIs.IniReadValue("application", "exprep", tempPathForUpdate);

                string sLangcodes = cWin32APIs.IniReadValue("application", "langcodes", tempPathForUpdate);
                string blangcodes = cWin32APIs.IniReadValue("application", "b_uselangcodes", tempPathForUpdate);
                bool bUsingLangCodes = false;
                // b_uselangcodes is true only when it parses as the integer 1. A missing value,
                // any other number, or text that does not parse gives false.
                if (!string.IsNullOrEmpty(blangcodes))
                {
                    int iTemp = 0;
                    if (int.TryParse(blangcodes, out iTemp))
                    {
                        bUsingLangCodes = (iTemp == 1) ? true : false; //Read the updat ini value for b_uselangcodes
                    }
                }

                // System.Version throws on a malformed version string. The outer catch then
                // reports the whole check as ConnectionError.
                System.Version oCurrentVersion = new System.Version(cGlobalSettings.GetApplicationVersion());

                System.Version AVmain = new Version((String.IsNullOrEmpty(sProgramVersion) == true) ? "1.0.0.0" : sProgramVersion);
                // The phone and logo sections are read whatever the outcome of the version
                // comparison below.
                PhoneDetails = ReadPhoneSection(tempPathForUpdate);
                showLogos = ReadRequiredValues(tempPathForUpdate);
                if ((AVmain.CompareTo(oCurrentVersion) > 0))
                {
                    cUpdateDetails oDetails = new cUpdateDetails();
                    {
                        oDetails.UpdateUrl = cWin32APIs.IniReadValue("application", "program_url", tempPathForUpdate);
                        // Convert.ToInt32 throws on text that is not a number. A bad program_size
                        // or open_browser value therefore makes the whole check return
                        // ConnectionError instead of offering the update.
                        oDetails.TotalSize = System.Convert.ToInt32(cWin32APIs.IniReadValue("application", "program_size", tempPathForUpdate));
                        oDetails.UpdateSha1 = cWin32APIs.IniReadValue("application", "hash", tempPathForUpdate);
                        oDetails.OpenInBrowser = System.Convert.ToInt32(cWin32APIs.IniReadValue("application", "open_browser", tempPathForUpdate));
                        int val = 0;
                        // is_mandatory goes through TryParse, so text that does not parse gives 0,
                        // meaning the update is not mandatory.
                        int.TryParse(cWin32APIs.IniReadValue("application", "is_mandatory", tempPathForUpdate), out val);
                        oDetails.IsMandatoryUpdate = val;
                        oDetails.UpdateType = (int)cClientEnum.eUpdateType.ApplicationUpdate;
                        oDetails.Secquence = 1;
                        // The local file name is the text after the last '/'. Example: a URL
                        // ending in "dl/setup.exe" gives "setup.exe". With no '/', LastIndexOf
                        // returns -1 and the whole URL is used; any query string stays in the
                        // name.
                        string UpdateFileName = oDetails.UpdateUrl.Substring(oDetails.UpdateUrl.LastIndexOf("/") + 1);

                        if (!System.IO.Directory.Exists(m_LocalSavePath))
                        {
                            System.IO.Directory.CreateDirectory(m_LocalSavePath);
                        }
                        // Every download for this entry, whether fresh or resumed, writes to this
                        // path in the save folder.
                        oDetails.LocalDownloadPath = System.IO.Path.Combine(m_LocalSavePath, UpdateFileName);
                        oDetails.UpdateName = UpdateFileName;

                        this.LsUpdates.Add(oDetails);

                    }
                    oDetails = null;
                }

                // Only entry 0 decides the status. OpenInBrowser 1 selects the browser statuses,
                // and IsMandatoryUpdate 1 selects the mandatory variant of each. Example:
                // open_browser=0 with is_mandatory=1 gives NewAppUpdateAvailableMandatory.
                if (this.LsUpdates.Count > 0)
                {
                    if (this.LsUpdates[0].UpdateType == (int)cClientEnum.eUpdateType.ApplicationUpdate)
                    {
                        if (this.LsUpdates[0].OpenInBrowser == 1)
                        {
                            return this.LsUpdates[0].IsMandatoryUpdate == 1 ? cClientEnum.eUpdateStatus.NewAppUpDateOpenBrowserMandatory : cClientEnum.eUpdateStatus.NewAppUpDateOpenBrowser;
                        }
                        else
                        {
                            return this.LsUpdates[0].IsMandatoryUpdate == 1 ? cClientEnum.eUpdateStatus.NewAppUpdateAvailableMandatory : cClientEnum.eUpdateStatus.NewAppUpdateAvailable;
                        }
                    }
                    else
                    {
                        return cClientEnum.eUpdateStatus.NewUpdateAvailable;
                    }
                }
                else
                {
                    return cClientEnum.eUpdateStatus.UptoDate;
                }

            }
            catch (Exception ex)
            {
                // Any exception gives ConnectionError. Unlike a failed fetch, this path raises no
                // finished event.
                cGlobalSettings.oLogger.WriteLogException("CheckForUpdate()|", ex);
                return cClientEnum.eUpdateStatus.ConnectionError;
            }
        }
        
        /// <summary>
        /// Reads the default number from [telno] telno and builds PhoneListForUpdate from the
        /// values in [telnolist]. Returns the object even if reading fails partway, so the result
        /// is not null when an exception is thrown after it is created.
        /// </summary>
        public cPhoneNoDetails ReadPhoneSection(string TempPathForUpdate)
        {
            cPhoneNoDetails oDetails = null;
            try
            {
                oDetails = new cPhoneNoDetails();

                // Reads through cIniFile, while the other readers call cWin32APIs.IniReadValue.
                // Both are given the same ntfrUpdate.ini path.
                cIniFile inikeeper = new cIniFile(TempPathForUpdate);

                oDetails.DefaultPhoneNo = inikeeper.IniReadValue("telno", "telno");                
                List<string> slist = inikeeper.GetSectionValuesAsList("telnolist").Select(x => x.Value).ToList();
                // PhoneListForUpdate stays unassigned when the section has no values.
                if (slist.Count > 0)
                {
                    oDetails.PhoneListForUpdate = new Dictionary<string, string>();
                    slist.ForEach(x =>
                    {
                        // Values without ':' are skipped. Example: "us:123" gives key "us" and
                        // value "123". "a:b:c" gives key "a" and value "b", and the rest is
                        // dropped.
                        if (x.IndexOf(":") > -1)
                        {
                            string[] oNodes = x.Split(new char[] { ':' });
                            // For a repeated key the first value wins; later duplicates are
                            // ignored rather than throwing on Add.
                            if (!oDetails.PhoneListForUpdate.ContainsKey(oNodes[0]))
                                oDetails.PhoneListForUpdate.Add(oNodes[0], oNodes[1]);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("ReadPhoneSection()|", ex);
            }
            return oDetails;
        }

        /// <summary>
        /// Reads the display flags and setup type from [application] and stores the setup type in
        /// the user's registry. If a step throws, the fields that were already set are kept in the
        /// returned object.
        /// </summary>
        public cShowLogos ReadRequiredValues(string TempPathForUpdate)
        {
            cShowLogos oDetails = null;
            try
            {
                oDetails = new cShowLogos();
                cIniFile inikeeper = new cIniFile(TempPathForUpdate);
                int value = 0;
                // IsTelNoNeeded keeps the default of cShowLogos when istelnoneeded is missing or
                // does not parse.
                if (int.TryParse(inikeeper.IniReadValue("application", "istelnoneeded"), out value))
                {
                    oDetails.IsTelNoNeeded = value;
                }

                int iMsLogoNeeded = 0;
                // A value that does not parse leaves iMsLogoNeeded at 0, because TryParse writes 0
                // to its out argument on failure.
                int.TryParse(cWin32APIs.IniReadValue("application", "ismslogoneeded", TempPathForUpdate),out iMsLogoNeeded);
                oDetails.IsMSLogoNeeded = iMsLogoNeeded;

                int iSetupType = 0;
                if (!int.TryParse(inikeeper.IniReadValue("application", "nst"), out iSetupType))
                {
                    iSetupType = 0;
                }
                oDetails.nSetupType = iSetupType;
                // Written on every successful check, so the registry always reflects the latest
                // ini, with 0 when nst is missing or invalid.
                cGlobalSettings.SetUserAppDataRegistryValue("nst", iSetupType, RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("ReadPhoneSection()|", ex);
            }
            return oDetails;
        }

        public bool UpdateTelephoneNo(cPhoneNoDetails m_PhoneDetails)
        {
            return false;
        }

        public bool UpdateVisableChanges(cShowLogos m_VisableDetails)
        {
            return false;
        }

        /// <summary>
        /// Builds a fresh cOfferDetails from the [offer] section of the given ini file. If a read
        /// throws, oOfferDetails keeps whatever fields were set before the failure.
        /// </summary>
        public void ReadOfferSection(string TempPathForUpdate)
        {
            try
            {
                oOfferDetails = new cOfferDetails();

                int iEachIterationDelay = 1;
                // TryParse writes 0 to its out argument when parsing fails, so the default of 1
                // has to be set again here. Assigning the initial value alone is not enough.
                if (!int.TryParse(cWin32APIs.IniReadValue("offer", "eachiterationdelay", TempPathForUpdate), out iEachIterationDelay))
                {
                    iEachIterationDelay = 1;
                }
                
                oOfferDetails.EachIterationDelay = iEachIterationDelay;
                
                DateTime dtExpiresOn = DateTime.MaxValue;
                // Parsing uses the current culture. When the date is missing or cannot be parsed,
                // DateTime.MaxValue is used.
                if (!DateTime.TryParse(cWin32APIs.IniReadValue("offer", "expireson", TempPathForUpdate), out dtExpiresOn))
                {
                    dtExpiresOn = DateTime.MaxValue;
                }
                oOfferDetails.ExpiresOn = dtExpiresOn;
                
                // The value is compared after trimming, so any value other than "0" sets IsHTML to
                // true.
                if (cWin32APIs.IniReadValue("offer", "ishtml", TempPathForUpdate).Trim() == "0")
                { oOfferDetails.IsHTML = false; }
                else { oOfferDetails.IsHTML = true; }
                
                if (cWin32APIs.IniReadValue("offer", "ismultilangual", TempPathForUpdate).Trim() == "0")
                { oOfferDetails.IsMultiLangual = false; }
                else { oOfferDetails.IsMultiLangual = true; }
                
                oOfferDetails.OfferHtmlURL = cWin32APIs.IniReadValue("offer", "offerhtmlurl", TempPathForUpdate);
                
                if (cWin32APIs.IniReadValue("offer", "showtounregisteredusersonly", TempPathForUpdate).Trim() == "0")
                { oOfferDetails.ShowToUnRegisteredUsersOnly = false; }
                else { oOfferDetails.ShowToUnRegisteredUsersOnly = true; }
                
                int iTotalIterations = 1;
                // As with eachiterationdelay, a failed TryParse leaves 0, so the default of 1 is
                // set again.
                if (!int.TryParse(cWin32APIs.IniReadValue("offer", "totaliterations", TempPathForUpdate), out iTotalIterations))
                {
                    iTotalIterations = 1;
                }
                oOfferDetails.TotalIterations = iTotalIterations;
                
                // Each language string is stored exactly as read, and no language falls back to
                // another.
                oOfferDetails.OfferContent_da = cWin32APIs.IniReadValue("offer", "offercontent_da", TempPathForUpdate);
                oOfferDetails.OfferContent_de = cWin32APIs.IniReadValue("offer", "offercontent_de", TempPathForUpdate);
                oOfferDetails.OfferContent_el = cWin32APIs.IniReadValue("offer", "offercontent_el", TempPathForUpdate);
                oOfferDetails.OfferContent_en = cWin32APIs.IniReadValue("offer", "offercontent_en", TempPathForUpdate);
                oOfferDetails.OfferContent_es = cWin32APIs.IniReadValue("offer", "offercontent_es", TempPathForUpdate);
                oOfferDetails.OfferContent_fi = cWin32APIs.IniReadValue("offer", "offercontent_fi", TempPathForUpdate);
                oOfferDetails.OfferContent_fr = cWin32APIs.IniReadValue("offer", "offercontent_fr", TempPathForUpdate);
                oOfferDetails.OfferContent_it = cWin32APIs.IniReadValue("offer", "offercontent_it", TempPathForUpdate);
                oOfferDetails.OfferContent_ja = cWin32APIs.IniReadValue("offer", "offercontent_ja", TempPathForUpdate);
                oOfferDetails.OfferContent_ko = cWin32APIs.IniReadValue("offer", "offercontent_ko", TempPathForUpdate);
                oOfferDetails.OfferContent_nl = cWin32APIs.IniReadValue("offer", "offercontent_nl", TempPathForUpdate);
                oOfferDetails.OfferContent_no = cWin32APIs.IniReadValue("offer", "offercontent_no", TempPathForUpdate);
                oOfferDetails.OfferContent_pl = cWin32APIs.IniReadValue("offer", "offercontent_pl", TempPathForUpdate);
                oOfferDetails.OfferContent_pt = cWin32APIs.IniReadValue("offer", "offercontent_pt", TempPathForUpdate);
                oOfferDetails.OfferContent_ptbr = cWin32APIs.IniReadValue("offer", "offercontent_ptbr", TempPathForUpdate);
                oOfferDetails.OfferContent_ru = cWin32APIs.IniReadValue("offer", "offercontent_ru", TempPathForUpdate);
                oOfferDetails.OfferContent_sv = cWin32APIs.IniReadValue("offer", "offercontent_sv", TempPathForUpdate);
                oOfferDetails.OfferContent_tr = cWin32APIs.IniReadValue("offer", "offercontent_tr", TempPathForUpdate);
                oOfferDetails.OfferContent_zhcn = cWin32APIs.IniReadValue("offer", "offercontent_zhcn", TempPathForUpdate);
                oOfferDetails.OfferContent_zhtw = cWin32APIs.IniReadValue("offer", "offercontent_zhtw", TempPathForUpdate);
                oOfferDetails.OfferRegKey = cWin32APIs.IniReadValue("offer", "offerregkey", TempPathForUpdate);
                oOfferDetails.OfferProductFolderName = cWin32APIs.IniReadValue("offer", "offerproductfoldername", TempPathForUpdate);
                oOfferDetails.OfferExename = cWin32APIs.IniReadValue("offer", "offerexename", TempPathForUpdate);
                oOfferDetails.sregKeyValueInstallPath = cWin32APIs.IniReadValue("offer", "sregkeyvalueinstallpath", TempPathForUpdate);
                
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("cUpdator:: ReadOfferSection: ", ex);
            }
        }

        /// <summary>
        /// Populates the cUpdateDetails property from .ini file and also sets the auto name for the local downloaded file based on the update file name.
        /// </summary>
        /// <param name="section">Section name in .ini file used for reference</param>
        /// <param name="TempPathForUpdate">Temporary location of where the .ini file is downloaded and kept.</param>
        /// <param name="nUpdateType">Update type = 1 = Databse Update</param>
        /// <param name="nIndex">index of file</param>
        /// <param name="sequence">sequence of updat application in which to apply the update</param>
        /// <returns>returns object cUpdateDetails</returns>
        public cUpdateDetails GetDetailsFromINI(string section, string TempPathForUpdate, cClientEnum.eUpdateType nUpdateType, int nIndex, Int32 sequence)
        {
            // The object is created before the try, so on a parse failure the caller still
            // receives it, with the fields after the failing line left at their defaults.
            cUpdateDetails oDetails = new cUpdateDetails();
            try
            {
                // A positive nIndex is appended to each key name. Example: nIndex 2 reads
                // version2, url2, size2 and hash2, while 0 or a negative value reads version, url,
                // size and hash. A non-numeric version or size throws here, and the catch below
                // logs it.
                oDetails.UpdateVersion = System.Convert.ToInt32(cWin32APIs.IniReadValue(section, "version" + ((nIndex > 0) ? nIndex.ToString() : string.Empty), TempPathForUpdate));
                oDetails.UpdateUrl = cWin32APIs.IniReadValue(section, "url" + ((nIndex > 0) ? nIndex.ToString() : string.Empty), TempPathForUpdate);
                oDetails.TotalSize = System.Convert.ToInt32(cWin32APIs.IniReadValue(section, "size" + ((nIndex > 0) ? nIndex.ToString() : string.Empty), TempPathForUpdate));
                oDetails.UpdateType = (int)nUpdateType;
                oDetails.UpdateSha1 = cWin32APIs.IniReadValue(section, "hash" + ((nIndex > 0) ? nIndex.ToString() : string.Empty), TempPathForUpdate);
                oDetails.Secquence = sequence;

                string UpdateFileName = string.Empty;

                // As in CheckForUpdate, the file name is whatever follows the last '/' in the URL.
                UpdateFileName = oDetails.UpdateUrl.Substring(oDetails.UpdateUrl.LastIndexOf("/") + 1);

                if (!System.IO.Directory.Exists(m_LocalSavePath))
                {
                    System.IO.Directory.CreateDirectory(m_LocalSavePath);
                }
                oDetails.LocalDownloadPath = System.IO.Path.Combine(m_LocalSavePath, UpdateFileName);
                oDetails.UpdateName = UpdateFileName;

            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("GetDetailsFromINI()|", ex);
            }
            return oDetails;
        }

        /// <summary>
        /// This is the majot function that starts downloading the install updates. this function calls all othe subfunctions that download and install update file
        /// </summary>
        /// <returns></returns>
        public bool StartDownloadUpdates()
        {
            // Returns true when the download and install succeed, or when the update is opened in
            // a browser. Returns false on failure, on an exception, or when there is nothing to
            // download.
            bool isSuccess = false;
            try
            {
                // Ensures there is an args object to pass to the finished event, even if no
                // progress event created one earlier.
                if (oUpdateProgressClass == null)
                {
                    oUpdateProgressClass = new cProgressArgs();
                }

                // The server rotation starts from the primary server, or from the server that
                // supplied the cached ini if there is one.
                cClientEnum.eCheckForUpdateType eCurrentServerType = cClientEnum.eCheckForUpdateType.Check_Primary_Server;
                if (this.LsLastUpdateCheckedStatus.Count > 0)
                {
                    eCurrentServerType = cGlobalSettings.GetUrlServerType(LsLastUpdateCheckedStatus[0].IniFoundFromURL);
                }

                if (LsUpdates.Count > 0)
                {
                    // The shell opens the update URL, which normally means the default browser.
                    // This counts as success without any download, and the finished event is still
                    // raised below.
                    if (LsUpdates[0].OpenInBrowser == 1)
                    {
                        System.Diagnostics.Process.Start(LsUpdates[0].UpdateUrl);
                        isSuccess = true;
                    }
                    else
                    {
                        bool isBreak = false;
                        // The outer loop runs up to CHECK_FOR_UPDATE_RETRY_COUNT rounds, moving to
                        // another server and checking again between rounds. The inner loop makes
                        // up to UPDATE_DOWNLOAD_RETRY_COUNT DownloadUpdates attempts per round.
                        for (int j = 1; j <= cGlobalSettings.CHECK_FOR_UPDATE_RETRY_COUNT; j++)
                        {
                            for (int i = 0; i < cGlobalSettings.UPDATE_DOWNLOAD_RETRY_COUNT; i++)
                            {
                                // LsUpdates can be empty after a recheck at the end of the
                                // previous round. That ends the round's attempts as a failure, and
                                // the outer loop then rechecks the next server if rounds remain.
                                if (LsUpdates.Count == 0)
                                {
                                    isSuccess = false;
                                    isBreak = true;
                                    break;
                                }
                                cClientEnum.eDownloadStatus eStatus = DownloadUpdates();

                                if (oUpdateProgressClass == null)
                                {
                                    oUpdateProgressClass = new cProgressArgs();
                                }
                                // Here isBreak true means "retry": DownloadError and
                                // PartialDownload retry. Success, DownloadAborted, InstallError
                                // and low disk space stop the inner loop. Low disk space leaves
                                // isSuccess as an earlier attempt set it.
                                switch (eStatus)
                                {
                                    case cClientEnum.eDownloadStatus.DownloadSucessFull:
                                        isSuccess = true;
                                        isBreak = false;
                                        break;
                                    case cClientEnum.eDownloadStatus.DownloadError:
                                        isBreak = true;
                                        isSuccess = false;
                                        break;
                                    case cClientEnum.eDownloadStatus.PartialDownload:
                                        isBreak = true;
                                        isSuccess = false;
                                        break;
                                    case cClientEnum.eDownloadStatus.DownloadAborted:
                                        isBreak = false;
                                        isSuccess = false;
                                        break;
                                    case cClientEnum.eDownloadStatus.InstallError:
                                        isBreak = false;
                                        isSuccess = false;
                                        break;
                                    case cClientEnum.eDownloadStatus.DownloadFailed_LowDiskSpace:
                                        isBreak = false;
                                        break;
                                }
                                // The last status is kept in the shared args, so the finished
                                // event's handler can see why the run ended.
                                oUpdateProgressClass.DownloadStatus = eStatus;
                                oUpdateProgressClass.PrintOnNewLine = true;
                                if ((!isBreak))
                                    break;
                                // The logged retry number starts at 0 for the first retry.
                                cGlobalSettings.oLogger.WriteLog("StartDownloadUpdates()|retrying download update retry no :" + i.ToString(), false);
                                System.Threading.Thread.Sleep(cGlobalSettings.CHECK_FOR_UPDATE_RETRY_INTERVAL);
                            }
                            // Leaves the outer loop when the last attempt was not retryable or
                            // when any attempt succeeded. Example: DownloadAborted sets isBreak
                            // false and ends all retries.
                            if ((!isBreak) | isSuccess)
                                break;
                            // No recheck follows the last round, because nothing would use its
                            // result.
                            if (j < cGlobalSettings.CHECK_FOR_UPDATE_RETRY_COUNT)
                            {
                                // The server named in this log line depends only on whether j is
                                // even or odd: even logs the primary server, odd logs the first
                                // alternate. The server actually chosen comes from
                                // GetDownloadServer below.
                                cGlobalSettings.oLogger.WriteLogVerbose("StartDownloadUpdates()|retrying check for update from alternate url : " + ((((j % 2) == 0) ? cClientEnum.eCheckForUpdateType.Check_Primary_Server : cClientEnum.eCheckForUpdateType.Check_Alternate_Server_1).ToString()), false, true);

                                try
                                {
                                    // Moves one step along the rotation from the current server
                                    // type.
                                    eCurrentServerType = GetDownloadServer(eCurrentServerType);
                                    if (this.LsLastUpdateCheckedStatus.Count > 0)
                                    {
                                        // When the cache is still fresh, the next server is
                                        // counted from the server that supplied it instead. The
                                        // cache is then cleared in either case, so the recheck
                                        // below always fetches from the network.
                                        if (System.DateTime.Now.Subtract(LsLastUpdateCheckedStatus[0].LastCheckTime).TotalMinutes < cGlobalSettings.CHECK_FOR_UPDATE_LAST_MODIFIED_INTERAVAL)
                                        {
                                            eCurrentServerType = GetDownloadServer(cGlobalSettings.GetUrlServerType(LsLastUpdateCheckedStatus[0].IniFoundFromURL));
                                        }
                                        this.LsLastUpdateCheckedStatus.Clear();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    cGlobalSettings.oLogger.WriteLogException("StartDownloadUpdates()|checking LsLastUpdateCheckedStatus |", ex);
                                }
                                // The recheck raises no events and refills LsUpdates, or leaves it
                                // empty, for the next round of download attempts.
                                CheckForUpdate(false, eCurrentServerType);
                            }
                        }
                    }
                }
                // Uses the _RaiseEvents field, which the parameterless CheckForUpdate sets to true
                // and which the other overloads leave unchanged.
                if ((oShowUpdateFinishedEvent != null) && (_RaiseEvents))
                {
                    oShowUpdateFinishedEvent(oUpdateProgressClass, oUpdateProgressClass.PrintOnNewLine, isSuccess);
                }


            }
            catch (Exception ex)
            {
                // An exception skips the finished event and returns whatever isSuccess held at
                // that moment.
                cGlobalSettings.oLogger.WriteLogException("|StartDownloadUpdates()|", ex);
            }
            return isSuccess;
        }

        /// <summary>
        /// Steps through the server types: All to Primary, Primary to Alternate 1, Alternate 1 to
        /// Alternate 2, and Alternate 2 back to Primary. Any other value maps to All. Example:
        /// starting from Primary, two calls give Alternate 1 and then Alternate 2.
        /// </summary>
        public cClientEnum.eCheckForUpdateType GetDownloadServer(cClientEnum.eCheckForUpdateType eCurrentServer)
        {
            // This initial value is only returned if the switch throws.
            cClientEnum.eCheckForUpdateType eNewServer = cClientEnum.eCheckForUpdateType.Check_Alternate_Server_2;
            try
            {
                switch (eCurrentServer)
                {
                    case cClientEnum.eCheckForUpdateType.Check_All_Servers:
                        eNewServer = cClientEnum.eCheckForUpdateType.Check_Primary_Server;
                        break;
                    case cClientEnum.eCheckForUpdateType.Check_Primary_Server:
                        eNewServer = cClientEnum.eCheckForUpdateType.Check_Alternate_Server_1;
                        break;
                    case cClientEnum.eCheckForUpdateType.Check_Alternate_Server_1:
                        eNewServer = cClientEnum.eCheckForUpdateType.Check_Alternate_Server_2;
                        break;
                    case cClientEnum.eCheckForUpdateType.Check_Alternate_Server_2:
                        eNewServer = cClientEnum.eCheckForUpdateType.Check_Primary_Server;
                        break;
                    default:
                        eNewServer = cClientEnum.eCheckForUpdateType.Check_All_Servers;
                        break;
                }
            }
            catch (System.Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("cUpdator::GetDownloadServer", ex);
            }
            return eNewServer;
        }

        /// <summary>
        /// Private function that actually downloads the update from the server. This calls the DownloadFileWithResumeSupport function internally. If more than
        /// one file is going to be downloaded, then this function calls it iteratively. After downloading all files, this
        /// function calls the InstallDatabaseUpdates function to actually install the update
        /// </summary>
        /// <returns>returns the eDownloadStatus Enum value</returns>
        private cClientEnum.eDownloadStatus DownloadUpdates()
        {
            // Starts as success and only changes to PartialDownload when a file fails its hash
            // check. Every other failure returns straight away.
            cClientEnum.eDownloadStatus eRetVal = cClientEnum.eDownloadStatus.DownloadSucessFull;
            try
            {
                // Checked before any work. The finished event raised here does not check
                // _RaiseEvents and reports success as true.
                if (m_Stop)
                {
                    if (oShowUpdateFinishedEvent != null)
                    {
                        oShowUpdateFinishedEvent(this.oUpdateProgressClass, true, true);
                    }
                    return cClientEnum.eDownloadStatus.DownloadAborted;
                }
                // An empty list is reported as DownloadError, which StartDownloadUpdates treats as
                // retryable.
                if (LsUpdates.Count == 0)
                {
                    return cClientEnum.eDownloadStatus.DownloadError;
                }
                // Free space is checked on the root of the drive holding the common app data path,
                // not the drive of m_LocalSavePath.
                if (!GlobalFunctions.IsMinDiskAvalaible(Directory.GetDirectoryRoot(cGlobalSettings.getCommonAppDataApplicationPath())))
                {
                    return cClientEnum.eDownloadStatus.DownloadFailed_LowDiskSpace;
                }

                // The initial total event always reports a maximum of 100 and a progress of 2,
                // whatever the number of files.
                ExposeTotalEventInitializeProperties(string.Empty, LsUpdates[0].UpdateName, 100, 2, true);

                // Reset on each attempt, so the total progress counts only the files started in
                // this attempt.
                filesRead = 0;

                for (int i = 0; i < LsUpdates.Count; i++)
                {
                    if (m_Stop)
                    {
                        if (oShowUpdateFinishedEvent != null)
                        {
                            oShowUpdateFinishedEvent(this.oUpdateProgressClass, true, true);
                        }
                        return cClientEnum.eDownloadStatus.DownloadAborted;
                    }
                    filesRead++;
                    cClientEnum.eDownloadStatus oTemp = cClientEnum.eDownloadStatus.DownloadError;
                    if (LsUpdates.Count > 1 && i > 0)
                        oTemp = cClientEnum.eDownloadStatus.PartialDownload;
                    string sAddress = LsUpdates[i].UpdateUrl;
                    int DownloadedSize = 0;
                    // A file whose local copy already matches its SHA-1 is not downloaded again,
                    // which saves bandwidth when StartDownloadUpdates retries.
                    if (!CheckDownloadedUpdate(LsUpdates[i]))
                    {
                        oTemp = DownloadFileWithResumeSupport(sAddress, LsUpdates[i].LocalDownloadPath, ref DownloadedSize, LsUpdates[i].UpdateName, LsUpdates[i]);
                    }
                    else
                    {
                        DownloadedSize = LsUpdates[i].TotalSize;
                        oTemp = cClientEnum.eDownloadStatus.DownloadSucessFull;
                    }
                    // Reports files started out of the list size. Example: the first of two files
                    // reports progress 1 with a total of 2.
                    ExposeTotalEventProperties(string.Empty, LsUpdates[i].UpdateName, LsUpdates.Count, filesRead, true);
                    if (oTemp.Equals(cClientEnum.eDownloadStatus.DownloadSucessFull))
                    {
                        // Entries other than OfflinePatches must pass a SHA-1 check after
                        // download. On a mismatch the loop stops with PartialDownload, and
                        // StartDownloadUpdates retries.
                        if (LsUpdates[i].UpdateType != (int)cClientEnum.eUpdateType.OfflinePatches)
                        {
                            if (CheckDownloadedUpdate(LsUpdates[i]))
                            {
                                LsUpdates[i].DownloadedSize = DownloadedSize;
                                continue;
                            }
                            eRetVal = cClientEnum.eDownloadStatus.PartialDownload;
                            break;
                        }
                        else
                        {
                            // OfflinePatches entries are not hashed here; their downloaded size is
                            // set to TotalSize, and InstallDatabaseUpdates later compares the two.
                            LsUpdates[i].DownloadedSize = LsUpdates[i].TotalSize;
                        }
                    }
                    else
                    {
                        // The first file that does not download returns its own status, and the
                        // files after it are not tried.
                        return oTemp;
                    }
                }
                // Installation runs only after every entry has downloaded and passed its check. A
                // failed install is reported as InstallError, which StartDownloadUpdates does not
                // retry.
                if (eRetVal == cClientEnum.eDownloadStatus.DownloadSucessFull && !InstallDatabaseUpdates())
                {
                    return cClientEnum.eDownloadStatus.InstallError;
                }
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("DownloadUpdates()|", ex);
                return cClientEnum.eDownloadStatus.DownloadError;
            }
            return eRetVal;
        }

        /// <summary>
        /// True only when the local file exists and its SHA-1 matches UpdateSha1, ignoring case. A
        /// missing file gives false, and a hashing error or a null UpdateSha1 is caught, logged and
        /// also gives false.
        /// </summary>
        public bool CheckDownloadedUpdate(cUpdateDetails oCurrentUpdateFile)
        {
            bool isCompleted = false;
            try
            {
                if (File.Exists(oCurrentUpdateFile.LocalDownloadPath))
                {
                    string localSha1 = cGlobalSettings.oFileHashAlgorithm.getSha1(oCurrentUpdateFile.LocalDownloadPath);
                    if (localSha1.ToLower() == oCurrentUpdateFile.UpdateSha1.ToLower())
                    {
                        isCompleted = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("CheckDownloadedUpdate |", ex);
            }
            return isCompleted;
        }
        /// <summary>
        /// Downloads the whole file again without resume. It makes one request through
        /// GetResponseNoCache to read ContentLength and opens a second stream with WebClient for
        /// the data. If the first request fails, reading ContentLength throws and the result is
        /// DownloadError.
        /// </summary>
        private cClientEnum.eDownloadStatus DownloadFile(string downloadFileName, string localFileName, ref int DownloadedSize, string UpdateName, cUpdateDetails oDetails)
        {
            while (Pause)
            {
                System.Threading.Thread.Sleep(200);
            }
            if (m_Stop)
            {
                return cClientEnum.eDownloadStatus.DownloadAborted;
            }
            System.IO.Stream responseStream = null;
            System.IO.Stream writeStream = null;
            HttpWebResponse response = null;
            using (WebClient client = new WebClient())
            {
                try
                {
                    // The size request is limited to 20 seconds.
                    response = (HttpWebResponse)GetResponseNoCache(new Uri(downloadFileName), 20 * 1000);
                    long totalFileSize = response.ContentLength;
                    client.Proxy = WebProxy.GetDefaultProxy();
                    responseStream = client.OpenRead(downloadFileName);
                    // FileMode.Create truncates any partial file, so this method always starts
                    // from byte 0.
                    writeStream = new FileStream(localFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
                    int readVal = 0;
                    double totDownLoaded = 0;
                    double dPerc = 0;
                    byte[] buffer = new byte[16*1024];
                    while ((readVal = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        while (Pause)
                        {
                            System.Threading.Thread.Sleep(200);
                        }
                        if (m_Stop)
                        {
                            // Returning inside the try still runs the finally block, which closes
                            // both streams. The partly written file stays on disk.
                            return cClientEnum.eDownloadStatus.DownloadAborted;
                        }
                        // The percentage is updated only from the second chunk on, and before the
                        // current chunk is counted, so it lags by one chunk. Example: with 100000
                        // bytes in total and 16384-byte reads, the event for the second chunk
                        // shows 16.4%.
                        if (totDownLoaded > 0)
                        {
                            dPerc = System.Math.Round((DownloadedSize * (100.0 / totalFileSize)), 1);
                        }
                        if (oShowUpdateProgress != null)
                        {
                            this.ExposeEventProperties(string.Empty, downloadFileName, totDownLoaded, totalFileSize, false, dPerc);
                        }
                        writeStream.Write(buffer, 0, readVal);
                        totDownLoaded += readVal;
                        DownloadedSize += readVal;
                    }
                    // A final event after the loop reports the percentage including the last
                    // chunk.
                    if (oShowUpdateProgress != null)
                    {
                        dPerc = System.Math.Round((DownloadedSize * (100.0 / totalFileSize)), 1);
                        this.ExposeEventProperties(string.Empty, downloadFileName, totDownLoaded, totalFileSize, false, dPerc);
                    }
                }
                catch (Exception ex)
                {
                    cGlobalSettings.oLogger.WriteLogException("DonwloadFile()||", ex);
                    return cClientEnum.eDownloadStatus.DownloadError;
                }
                finally
                {
                    if (response != null)
                        response.Close();
                    if (responseStream != null)
                        responseStream.Close();
                    if (writeStream != null)
                        writeStream.Close();
                }
            }
            return cClientEnum.eDownloadStatus.DownloadSucessFull;
        }

        /// <summary>
        /// Downloads into localFileName, continuing from an existing partial file when its length
        /// allows. Stop leaves the partial file for a later resume, while an HTTP error status
        /// deletes it so the next attempt starts from zero.
        /// </summary>
        private cClientEnum.eDownloadStatus DownloadFileWithResumeSupport(string downloadFileName, string localFileName, ref int DownloadedSize, string UpdateName, cUpdateDetails oDetails)
        {
            // Set for every ProtocolError, which covers any HTTP error status, not only 404.
            bool errorIn404 = false;
            while (Pause)
            {
                System.Threading.Thread.Sleep(200);
            }
            if (m_Stop)
            {
                return cClientEnum.eDownloadStatus.DownloadAborted;
            }

            System.IO.Stream responseStream = null;
            System.IO.Stream writeStream = null;
            HttpWebRequest httpReq = null;
            HttpWebResponse httpRes = null;
            try
            {
                long ExistingFileLength = 0;
                if (File.Exists(localFileName))
                {
                    System.IO.FileInfo objfileInfo = new FileInfo(localFileName);
                    ExistingFileLength = objfileInfo.Length;
                }


                // Resumes when the local file is non-empty and no larger than TotalSize. Example:
                // 40000 bytes of a 100000-byte update are appended to, starting from byte 40000,
                // while a 120000-byte file is recreated from zero.
                if (ExistingFileLength > 0 & ExistingFileLength <= oDetails.TotalSize)
                {
                    writeStream = new FileStream(localFileName, System.IO.FileMode.Append, System.IO.FileAccess.Write, FileShare.ReadWrite);
                }
                else
                {
                    ExistingFileLength = 0;
                    writeStream = new FileStream(localFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
                }

                httpReq = (HttpWebRequest)WebRequest.Create(downloadFileName);

                // The Range header is sent only when resuming, so a fresh download asks for the
                // whole file.
                if (ExistingFileLength > 0)
                    httpReq.AddRange((int)ExistingFileLength);

                httpRes = (HttpWebResponse)httpReq.GetResponse();
                responseStream = httpRes.GetResponseStream();
                
                // For a ranged reply ContentLength is the number of remaining bytes.
                // DownloadedSize counts only the bytes of this call, so the percentage is relative
                // to the remaining part. Example: after 30000 of 60000 remaining bytes it shows
                // 50%.
                long totalFileSize = httpRes.ContentLength;
                int readVal = 0;
                double totDownLoaded = 0;
                double dPerc = 0;
                byte[] buffer = new byte[16 * 1024];
                while ((readVal = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    while (Pause)
                    {
                        System.Threading.Thread.Sleep(200);
                    }
                    if (m_Stop)
                    {
                        // Returning here leaves the bytes written so far on disk, so the next call
                        // resumes from them.
                        return cClientEnum.eDownloadStatus.DownloadAborted;
                    }
                    if (totDownLoaded > 0)
                    {
                        dPerc = System.Math.Round((DownloadedSize * (100.0 / totalFileSize)), 1);
                    }
                    if (oShowUpdateProgress != null)
                    {
                        this.ExposeEventProperties(string.Empty, downloadFileName, totDownLoaded, totalFileSize, false, dPerc);
                    }
                    writeStream.Write(buffer, 0, readVal);
                    totDownLoaded += readVal;
                    DownloadedSize += readVal;
                }
                if (oShowUpdateProgress != null)
                {
                    dPerc = System.Math.Round((DownloadedSize * (100.0 / totalFileSize)), 1);
                    this.ExposeEventProperties(string.Empty, downloadFileName, totDownLoaded, totalFileSize, false, dPerc);
                }
            }
            catch (WebException wexp)
            {
                if (wexp.Status == WebExceptionStatus.ProtocolError)
                {
                    errorIn404 = true;
                }
                cGlobalSettings.oLogger.WriteLogException("DonwloadFile()|WebException|", wexp);
                return cClientEnum.eDownloadStatus.DownloadError;
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("DonwloadFile()|error|", ex);
                return cClientEnum.eDownloadStatus.DownloadError;
            }
            finally
            {
                if (httpRes != null)
                    httpRes.Close();
                if (responseStream != null)
                    responseStream.Close();
                if (writeStream != null)
                    writeStream.Close();
                // The file is deleted only after the streams are closed above, so no open handle
                // blocks the delete.
                if (errorIn404)
                {
                    if (File.Exists(localFileName))
                        File.Delete(localFileName);
                }

            }
            

            return cClientEnum.eDownloadStatus.DownloadSucessFull;        
        }

        /// <summary>
        /// Downloads to sDestinationPath, resuming from the current file length if a file is there.
        /// There are no Stop or Pause checks, no progress events and no size or hash check.
        /// Exceptions are not caught here and reach the caller after the finally closes the file
        /// and response.
        /// </summary>
        public void DownloadFile(string sSourceURL, string sDestinationPath)
        {

            // Reads in chunks of 1,024,000 bytes.
            int bufferSize = 1024 * 1000;

            long startPos = 0;

            if (System.IO.File.Exists(sDestinationPath))
            {
                FileInfo fileInfo = new FileInfo(sDestinationPath);
                startPos = fileInfo.Length;

            }

            FileStream fs = null;

            if (startPos > 0)
            {
                fs = new FileStream(sDestinationPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
            }
            else
            {
                fs = new FileStream(sDestinationPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            }

            HttpWebResponse response = null;
            try
            {
                HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(sSourceURL);

                // The range is always sent, even from 0. A value of 0 asks for the whole file from
                // its first byte.
                httpReq.AddRange((int)startPos);

                response = (HttpWebResponse)httpReq.GetResponse();
                Stream stream = response.GetResponseStream();

                long fileSize = response.ContentLength;

                int bytesSize = 0;
                byte[] downBuffer = new byte[bufferSize];
                while ((bytesSize = stream.Read(downBuffer, 0, downBuffer.Length)) > 0)
                {
                    fs.Write(downBuffer, 0, bytesSize);
                }
            }
            finally
            {
                fs.Close();
                if (response != null)
                {
                    response.Close();
                }
            }
        }

        /// <summary>
        /// Returns true with the response body in PageContent. On failure it returns false and
        /// PageContent holds the exception text instead of page content.
        /// </summary>
        public bool DownloadWebPage(string Url, out string PageContent)
        {
            PageContent = string.Empty;
            WebResponse response = null;
            try
            {
                // An empty Url is replaced with a fixed default address, so the call still makes a
                // request.
                if (string.IsNullOrEmpty(Url))
                {
                    Url = "http://google.com/";
                }
                // A timeout of 0 keeps the default request timeout.
                response = GetResponseNoCache(new Uri(Url), 0);
                Stream responseStream = response.GetResponseStream();
                StreamReader sr = new System.IO.StreamReader(responseStream);
                PageContent = sr.ReadToEnd();
                sr.Close();
                responseStream.Close();
                response.Close();
                return true;
            }
            catch (System.Exception ex)
            {
                if (response != null)
                {
                    response.Close();
                }
                PageContent = ex.ToString();
                cGlobalSettings.oLogger.WriteLogException("DownloadWebPage()|", ex);
                return false;
            }
        }

        /// <summary>
        /// Walks LsUpdates in order and installs the first entry that passes its check and is of
        /// type AppUpdate or OfflinePatches, returning the installer's result. The first entry that
        /// fails its check stops the walk with false. If no entry qualifies, the result is false.
        /// </summary>
        internal bool InstallDatabaseUpdates()
        {
            try
            {
                foreach (cUpdateDetails oDetails in LsUpdates)
                {
                    if (oDetails.UpdateType == (int)cClientEnum.eUpdateType.OfflinePatches)
                    {
                        // OfflinePatches entries are accepted by size alone, which DownloadUpdates
                        // set equal to TotalSize.
                        if (oDetails.TotalSize != oDetails.DownloadedSize)
                        {
                            cGlobalSettings.oLogger.WriteLogVerbose("InstallDatabaseUpdates()|error : update file size mismatch : |" + oDetails.UpdateName, false, true);
                            break;
                        }
                    }
                    else
                    {
                        // Other types are hashed again here, so a file changed after download is
                        // not installed.
                        if (!CheckDownloadedUpdate(oDetails))
                        {
                            cGlobalSettings.oLogger.WriteLogVerbose("InstallDatabaseUpdates()|error : update file size mismatch : " + oDetails.UpdateName, false, true);
                            break;
                        }
                    }

                    if (oShowUpdateInstallEvent != null && (_RaiseEvents))
                    {
                        oShowUpdateInstallEvent(string.Empty, true);
                    }
                    if (oDetails.UpdateType == (int)cClientEnum.eUpdateType.AppUpdate || oDetails.UpdateType == (int)cClientEnum.eUpdateType.OfflinePatches)
                    {
                        // Only one entry is installed. The method returns right after the first
                        // installable entry, and any entries after it are not reached.
                        return InstallApplicationUpdate(oDetails, true);
                    }

                }
                return false;
            }
            catch (Exception ex)
            {

                cGlobalSettings.oLogger.WriteLogException("InstallDatabaseUpdates()|", ex);
                return false;
            }
            finally
            {

                // Written whenever the method exits, including failures, with the time to the
                // millisecond.
                Trace.WriteLine("update install end time:" + DateTime.Now.ToString("dd-MM-yy hh:mm:ss:fff"));
            }
        }

        /// <summary>
        /// Swaps the downloaded notifier in and keeps the current one as notifier_old.exe. false when
        /// a move fails, with the current notifier put back in its place.
        /// </summary>
        public bool InstallApplicationUpdate(object oDetails, bool boWaitForExit)
        {
            // Swaps the running executable: it deletes any earlier notifier_old.exe, renames the
            // running file to that name, and moves the downloaded file into the running file's
            // path. A cast failure or a move failure gives false.
            bool isInstalled = false;
            try
            {
                cUpdateDetails oInnerDetails = (cUpdateDetails)oDetails;
                string downloadedFilePath = string.Empty;
                string primaryNotifierPath = string.Empty;
                downloadedFilePath = oInnerDetails.LocalDownloadPath;

                try
                {
                    // The earlier backup is removed first because File.Move throws when the
                    // destination file already exists. Errors here are ignored, so a backup that
                    // cannot be deleted makes the rename below fail.
                    if (File.Exists(Path.Combine(Application.StartupPath, "notifier_old.exe")))
                    {
                        File.Delete(Path.Combine(Application.StartupPath, "notifier_old.exe"));
                    }
                }
                catch (System.Exception)
                {
                }
                try
                {
                    string currentAppFile = Application.ExecutablePath;
                    File.Move(Application.ExecutablePath, Path.Combine(Application.StartupPath, "notifier_old.exe"));
                    // If this second move fails after the first one succeeded, the executable path
                    // is empty and the catch below moves the backup back.
                    File.Move(downloadedFilePath, currentAppFile);
                    isInstalled = true;
                }
                catch (System.Exception ex)
                {
                    cGlobalSettings.oLogger.WriteLogException("InstallApplicationUpdate()|", ex);
                    // The rollback runs only when the executable file is missing. If the rollback
                    // itself throws, the outer catch logs it and the result stays false.
                    if (!File.Exists(Application.ExecutablePath))
                    {
                        File.Move(Path.Combine(Application.StartupPath, "notifier_old.exe"), Application.ExecutablePath);
                    }
                }
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("InstallApplicationUpdate()|", ex);
            }
            return isInstalled;
        }
        /// <summary>
        /// Starts the downloaded file as a process with the /verysilent argument and returns
        /// straight away without waiting. Errors in starting the process are logged, not thrown.
        /// </summary>
        public void InstallApplicationUpdate(object oDetails)
        {
            try
            {
                cUpdateDetails oInnerDetails = (cUpdateDetails)oDetails;

                bool boWaitForExit = false;
                string downloadedFilePath = string.Empty;
                string commandLineArguments = string.Empty;
                downloadedFilePath = oInnerDetails.LocalDownloadPath;

                commandLineArguments = "/verysilent";

                System.Diagnostics.Process offRevInstaller = new System.Diagnostics.Process();
                offRevInstaller.StartInfo.FileName = downloadedFilePath;
                offRevInstaller.StartInfo.Arguments = commandLineArguments;
                // Major version 6 and above is Windows Vista and later, where the runas verb makes
                // the shell ask for elevation before the installer starts.
                if (System.Environment.OSVersion.Version.Major > 5)
                {
                    offRevInstaller.StartInfo.Verb = "runas";
                }
                offRevInstaller.Start();
                if (boWaitForExit)
                {
                    offRevInstaller.WaitForExit();
                    offRevInstaller.Dispose();
                }
            }
            catch (Exception ex)
            {
                cGlobalSettings.oLogger.WriteLogException("InstallApplicationUpdate()|Error : |", ex);
            }
        }


        #region "Updation Define"
        /// <summary>
        /// Counts the files started in the current DownloadUpdates attempt and is sent as the
        /// current progress of the total progress events.
        /// </summary>
        private int filesRead = 0;

        /// <summary>
        /// A message-only overload that sends zero sizes and zero percent.
        /// </summary>
        internal void ExposeEventProperties(string CustomMessage, bool PrintOnNewLine)
        {
            this.ExposeEventProperties(CustomMessage, string.Empty, 0, 0, PrintOnNewLine, 0);
        }

        /// <summary>
        /// Copies the values into the shared args and raises the per-chunk event, only when a
        /// handler is attached and _RaiseEvents is true.
        /// </summary>
        internal void ExposeEventProperties(string CustomMessage, string ScanItem, double TotalSize, double DownloadedSize, bool PrintOnNewLine, double TotalPercent)
        {
            if (oShowUpdateProgress != null && (_RaiseEvents))
            {
                if (this.oUpdateProgressClass == null)
                {
                    this.oUpdateProgressClass = new cProgressArgs();
                }
                this.oUpdateProgressClass.CustomMessage = CustomMessage;
                this.oUpdateProgressClass.PrintOnNewLine = PrintOnNewLine;
                this.oUpdateProgressClass.ScanItem = ScanItem;
                // StartTime is overwritten on every event, so it holds the time of the latest
                // update, not when the download began.
                this.oUpdateProgressClass.StartTime = System.DateTime.Now;
                oUpdateProgressClass.TotalPercentage = TotalPercent;
                oUpdateProgressClass.DownloadedSize = DownloadedSize;
                oUpdateProgressClass.TotalSize = TotalSize;
                this.oShowUpdateProgress(oUpdateProgressClass);
            }
        }

        /// <summary>
        /// Sets the count and progress on the shared args and raises the total-initialized event,
        /// again only when _RaiseEvents is true.
        /// </summary>
        internal void ExposeTotalEventInitializeProperties(string CustomMessage, string ScanItem, int TotalCount, int CurrentProgress, bool PrintOnNewLine)
        {
            if (oShowUpdateTotalInitializedEvent != null && (_RaiseEvents))
            {
                if (this.oUpdateProgressClass == null)
                {
                    this.oUpdateProgressClass = new cProgressArgs();
                }
                this.oUpdateProgressClass.CustomMessage = CustomMessage;
                this.oUpdateProgressClass.PrintOnNewLine = PrintOnNewLine;
                this.oUpdateProgressClass.MaxCount = TotalCount;
                this.oUpdateProgressClass.Progress = CurrentProgress;
                this.oUpdateProgressClass.ScanItem = ScanItem;
                this.oUpdateProgressClass.StartTime = System.DateTime.Now;
                this.oShowUpdateTotalInitializedEvent(oUpdateProgressClass, PrintOnNewLine);
            }
        }

        /// <summary>
        /// Like the initialize call, but raises the total-progress event after each file, with
        /// filesRead as the progress.
        /// </summary>
        internal void ExposeTotalEventProperties(string CustomMessage, string ScanItem, int TotalCount, int CurrentProgress, bool PrintOnNewLine)
        {
            if (oShowUpdateTotalProgress != null && (_RaiseEvents))
            {
                if (this.oUpdateProgressClass == null)
                {
                    this.oUpdateProgressClass = new cProgressArgs();
                }
                this.oUpdateProgressClass.CustomMessage = CustomMessage;
                this.oUpdateProgressClass.PrintOnNewLine = PrintOnNewLine;
                this.oUpdateProgressClass.MaxCount = TotalCount;
                this.oUpdateProgressClass.Progress = CurrentProgress;
                this.oUpdateProgressClass.ScanItem = ScanItem;
                this.oUpdateProgressClass.StartTime = System.DateTime.Now;
                this.oShowUpdateTotalProgress(oUpdateProgressClass);
            }
        }
        #endregion "Updation Define"


        public delegate void delUpdateUI(int nNumber, cClientEnum.eDownloadStatus enumStatus);

        private delegate void EnableBtnDownloadCallback();
        private delegate void SetTextCallback(string text);
        private delegate void UpdateProgessCallback(int filesRead, int totalFiles);
    }
}
