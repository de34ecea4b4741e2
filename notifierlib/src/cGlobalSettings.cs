/*
 * Holds process-wide settings and helpers as static members: three file loggers, folder and
 * registry locations, product and task names, and tracking URLs. The static constructor creates
 * the loggers and then runs LoadAppPath, which reads notifier.ini beside the executable and fills
 * the data paths, install paths, update link, JSON link and download folder. Later helpers such as
 * getCommonAppDataApplicationPath and the VersionIndependent registry properties prefer those INI
 * values over the framework's per-version locations. LoadStringsFromINI hands a second
 * notifier.ini, kept in that app-data folder, to cResourceManager, and product names, task names
 * and query parameters are read back through cResourceManager.LoadString. The URL builders append
 * parameters and pass the result through RemoveQueryStringDuplicates, so the first value of each
 * key wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyLogger;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Threading;


using System.Runtime.ConstrainedExecution;

using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Drawing;
using notifierlib;
using notifier;

public static class cGlobalSettings
{

    /// <summary>
    /// Set by LoadAppPath from USERAPPDATAPATH; when non-empty it replaces the framework app-data
    /// folder in getCommonAppDataApplicationPath, so the download and update folders move with it.
    /// </summary>
    public static string UserAppDataPath = string.Empty;
    /// <summary>
    /// Full registry path including the hive name, from USERREGISTRYDATAPATH; when set,
    /// VersionIndependentRegKey returns it as is and VersionIndependentRegKeyNoHive strips only its
    /// first segment.
    /// </summary>
    public static string UserRegistryDataPath = string.Empty;

    /// <summary>
    /// Base URL for update checks; GetUpdateUrl appends the tracking parameters to it.
    /// </summary>
    public static string UPDATELINK = string.Empty;

    /// <summary>
    /// Executable started by RequestIniUpdate; LoadAppPath replaces it with
    /// BaseApplicationInstallPathW6432 whenever that file exists.
    /// </summary>
    public static string BaseApplicationInstallPath = string.Empty;
    public static string BaseApplicationInstallPathW6432 = string.Empty;

    /// <summary>
    /// Arguments passed to the base application when RequestIniUpdate asks it to produce the
    /// app-data notifier.ini.
    /// </summary>
    public static string INIUpdateCmdParam = string.Empty;
	/// <summary>
	/// Set from JSONURL in LoadAppPath, with its scheme switched by OS version.
	/// </summary>
	public static string JsonLink = "";
	/// <summary>
	/// Written on every section pass of LoadAppPath; GetSetupDownloadPath falls back to
	/// GetDownloadPath while it is empty.
	/// </summary>
	public static string DownloadFolder = "";
	/// <summary>
	/// Accepted only when the formatted path names an existing file.
	/// </summary>
	public static string DefaultJsonFile = "";

    /// <summary>
    /// Registry value name read by SetSetupType; the stored integer maps onto eSetupType by
    /// position.
    /// </summary>
    public const string REG_N_SETUP_TYPE = "nst";
    /// <summary>
    /// Members are 0, 1 and 2 in declaration order; SetSetupType casts the registry integer
    /// straight onto this enum.
    /// </summary>
    public enum eSetupType
    {
        Scheduler,
        Timer,
        Setup
    }

    /// <summary>
    /// GetDeviceCaps index values; only LOGPIXELSY is passed in this class.
    /// </summary>
    public enum DeviceCap
    {
        VERTRES = 10,
        DESKTOPVERTRES = 117,
        LOGPIXELSY = 90,
    }

    /// <summary>
    /// Queried with the screen device context in GetDPIScalingFactor.
    /// </summary>
    [DllImport("gdi32.dll")]
    static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

    #region For Logs
    //Log
    public static string LogPath = System.Windows.Forms.Application.StartupPath;
    /// <summary>
    /// Log names follow the entry assembly, so an entry assembly named app writes app_log.txt in
    /// the startup folder; the corrupt and out-of-memory logs use the same pattern with their own
    /// suffix.
    /// </summary>
    public static string LogFileName = string.Format("{0}_log.txt", Assembly.GetEntryAssembly().GetName().Name);
    /// <summary>
    /// Assigned by InitLogger from the static constructor; getFormatedPath, which LoadAppPath
    /// calls, logs through it, so it has to exist before LoadAppPath runs.
    /// </summary>
    public static cLogger oLogger = null;

    public static string LogPathCorrupt = System.Windows.Forms.Application.StartupPath;
    public static string LogFileNameCorrupt = string.Format("{0}_Corruptlog.txt", Assembly.GetEntryAssembly().GetName().Name);
    public static cLogger oLoggerCorrupt = null;

    public static string LogPathOutOfMemory = System.Windows.Forms.Application.StartupPath;
    public static string LogFileNameOutOfMemory = string.Format("{0}_OutOfMemorylog.txt", Assembly.GetEntryAssembly().GetName().Name);
    public static cLogger oLoggerOutOfMemory = null;
    public static bool SUPRESS_JAVASCRIPT_ERRORS = true;
    #endregion

    public static ulong MIN_DISK_REQUIREMENT = 600;
    public static bool abortNow = false;
    public static Dictionary<string, string> dResStrings = new Dictionary<string, string>();

    /// <summary>
    /// Field initializers run before this body, so the loggers are built first, then the
    /// startup-folder INI is read; assigning oFileHashAlgorithm here sticks because its null
    /// initializer has already run.
    /// </summary>
    static cGlobalSettings()
    {
        InitLogger();
        InitLoggerCorrupt();
        InitLoggerOutOfMemory();
        LoadAppPath();
        oFileHashAlgorithm = new cFileHashAlgorithm();
    }

    /// <summary>
    /// Can be called again later to replace the logger instance the constructor created.
    /// </summary>
    public static void InitLogger()
    {
        oLogger = new cLogger(LogPath, LogFileName, Assembly.GetEntryAssembly().GetName().Name);
    }

    public static void InitLoggerCorrupt()
    {
        oLoggerCorrupt = new cLogger(LogPathCorrupt, LogFileNameCorrupt, Assembly.GetEntryAssembly().GetName().Name);
    }

    public static void InitLoggerOutOfMemory()
    {
        oLoggerOutOfMemory = new cLogger(LogPathOutOfMemory, LogFileNameOutOfMemory, Assembly.GetEntryAssembly().GetName().Name);
    }

	#region COMMON VARIABLES

	/// <summary>
	/// Caches filled on the first non-empty lookup by GetBaseProductName and
	/// GetShortBaseProductName.
	/// </summary>
	private static string BaseProductName = "";
	private static string ShortBaseProductName = "";
    public static string ProductName = "Notifier";
    /// <summary>
    /// Set from USER_REG_NOTIFIER_PATH_WITHOUT_HIVE in LoadAppPath.
    /// </summary>
    public static string regPath = "";
    /// <summary>
    /// Appended after the base product name in every task name built below.
    /// </summary>
    public static string TaskName = "Notifier";
    /// <summary>
    /// Path of the app-data notifier.ini, set by LoadStringsFromINI even while the file is still
    /// missing; GetUrlNagTracking adds its parameters only when this file exists.
    /// </summary>
    public static string iniPath;
    public static cFileHashAlgorithm oFileHashAlgorithm = null;
    #endregion

    #region For Installation Date

    /// <summary>
    /// Day-first date with a 24-hour clock.
    /// </summary>
    public static string strInstallDateTimeFormat = "ddMMyyyy HH:mm:ss";
    public static string strInstallTimeFormat = "HH:mm:ss";
    public static int maxTimeDifference = 1;

    #endregion

    #region For PixelInstall

    /// <summary>
    /// Template whose angle-bracket tokens ReturnFormattedPixelURL replaces with resource strings
    /// and event arguments.
    /// </summary>
    private const string SinglePixelTrackUrl = "http://www.google-analytics.com/collect?v=1&tid=<tid>&cid=<random_number>&t=event&ec=<ec>&ea=<ea>&el=<el>&ev=<ev>&cs=<cs>&cm=<cm>&cn=<cn>&cc=<cc>";
    /// <summary>
    /// Cache behind GetHardwareHash.
    /// </summary>
    private static string _HardwareHash = "";

	#endregion

	#region NagTracking

	/// <summary>
	/// Used by GetUrlNagTracking when the caller passes no tracking URL.
	/// </summary>
	private const string NagTrackURL = @"http://www.vendor.example/NagTracking.aspx";

	#endregion

	#region COMMON FUNCTIONS

	#region Get Common/Version Independent RegKey

	public static string getCommonAppDataApplicationPath()
	{
		string path = "";
		if (!string.IsNullOrEmpty(UserAppDataPath))
		{
			path = UserAppDataPath;
		}
		else
		{
			path = Application.UserAppDataPath;
			path = path.Substring(0, path.LastIndexOf("\\"));
		}

		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		return path;
	}
	/// <summary>
	/// The file version of notifier.exe (the entry assembly), the file that a self-update replaces.
	/// </summary>
	public static string GetApplicationVersion()
    {
        // Takes the first AssemblyFileVersion attribute of the entry assembly; an assembly without
        // one makes the [0] index throw.
        return ((AssemblyFileVersionAttribute)Assembly.GetEntryAssembly().
          GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true)[0]).Version;
    }

    /// <summary>
    /// Only CurrentUser and LocalMachine are opened; any other hive leaves the key null and the
    /// result false. A value counts as present when GetValue returns non-null; errors are logged
    /// and also give false, and the read-only key is closed in finally either way.
    /// </summary>
    public static bool isRegValueExist (RegistryHive regHive, string regPath, string regKey, out object regValue)
    {
        RegistryKey rKey = null;
        bool isKeyFound = false;
        regValue = null;
        try
        {
            switch (regHive)
            {
                case RegistryHive.CurrentUser:
                rKey = Registry.CurrentUser.OpenSubKey(regPath);
                break;
                case RegistryHive.LocalMachine:
                rKey = Registry.LocalMachine.OpenSubKey(regPath);
                break;
            }
            if (rKey != null)
            {
                regValue = rKey.GetValue(regKey);
                if (regValue != null)
                {
                    isKeyFound = true;
                }
            }
        }
        catch (Exception ex)
        {
            oLogger.WriteLogException("isRegPathExist:: ", ex, false);
        }
        finally
        {
            if (rKey != null)
            {
                rKey.Close();
            }
        }
        return isKeyFound;
    }

    /// <summary>
    /// Matching ignores case and surrounding spaces, so " HKLM " gives LocalMachine; null, empty
    /// and unrecognised names all fall back to CurrentUser.
    /// </summary>
    public static RegistryHive GetHiveFromPath(string regPath)
    {
        if (string.IsNullOrEmpty(regPath))
        {
            return RegistryHive.CurrentUser;
        }
        switch (regPath.ToLower().Trim())
        {
            case "hklm":
            case "hkey_local_machine":
            case "localmachine":
                return RegistryHive.LocalMachine;
            case "hkcu":
            case "hkey_current_user":
            case "currentuser":
                return RegistryHive.CurrentUser;
            default:
                return RegistryHive.CurrentUser;
        }
    }

    /// <summary>
    /// Maps a hive to its root key; CurrentUser and every hive not listed come back as
    /// Registry.CurrentUser through the default branch.
    /// </summary>
    public static RegistryKey GetRegistryKeyFromHive(RegistryHive regHive)
    {
        RegistryKey rKey = null;

        switch (regHive)
        {
            case RegistryHive.ClassesRoot:
                rKey = Registry.ClassesRoot;
                break;
            case RegistryHive.LocalMachine:
                rKey = Registry.LocalMachine;
                break;
            case RegistryHive.Users:
                rKey = Registry.Users;
                break;
            case RegistryHive.PerformanceData:
                rKey = Registry.PerformanceData;
                break;
            case RegistryHive.CurrentConfig:
                rKey = Registry.CurrentConfig;
                break;
            case RegistryHive.DynData:
                rKey = Registry.DynData;
                break;
            default:
                rKey = Registry.CurrentUser;
                break;
        }
        return rKey;
    }

    /// <summary>
    /// Tests only whether the subkey opens under CurrentUser or LocalMachine; other hives, missing
    /// keys and exceptions all return false, and a found key is closed straight away.
    /// </summary>
    public static bool isRegPathExist(RegistryHive regHive, string regPath)
    {
        bool isKeyFound = false;
        RegistryKey rKey = null;
        try
        {
            switch (regHive)
            {
                case RegistryHive.CurrentUser:
                    rKey = Registry.CurrentUser.OpenSubKey(regPath);
                    break;
                case RegistryHive.LocalMachine:
                    rKey = Registry.LocalMachine.OpenSubKey(regPath);
                    break;
            }
            if (rKey != null)
            {
                isKeyFound = true;
                rKey.Close();
            }
        }
        catch(Exception ex)
        {
            oLogger.WriteLogException("isRegValueExist:: ", ex, false);
        }
        return isKeyFound;
    }



    /// <summary>
    /// Full per-user registry path without the version segment: UserAppDataRegistry.Name ends in
    /// the product version, so HKEY_CURRENT_USER\Software\A\B\1.0 becomes
    /// HKEY_CURRENT_USER\Software\A\B. Unlike VersionIndependentRegKey it ignores
    /// UserRegistryDataPath; failures are logged and give an empty string.
    /// </summary>
    public static string VersionIndependentCommonRegKey
    {
        get
        {
            string Path = "";
            try
            {
                Path = Application.UserAppDataRegistry.Name;
                Path = Path.Substring(0, Path.LastIndexOf("\\"));
                return Path;
            }
            catch (Exception ex)
            {
                oLogger.WriteLog(string.Format("cGlobal|VersionIndependentCommonRegKey|{0}", ex.Message));
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Same trimming as VersionIndependentCommonRegKey, then drops the hive segment, giving
    /// Software\A\B; with no try block, an exception reaches the caller.
    /// </summary>
    public static string VersionIndependentCommonRegKeyNoHive
    {
        get
        {
            string Path = Application.UserAppDataRegistry.Name;
            Path = Path.Substring(0, Path.LastIndexOf("\\"));
            return Path.Substring(Path.IndexOf("\\") + 1);
        }
    }

    /// <summary>
    /// Path below the hive, for use with Registry.CurrentUser. An INI override keeps every segment
    /// but the first, so HKEY_CURRENT_USER\X\Y gives X\Y; the framework path first loses its
    /// version segment and then its hive.
    /// </summary>
    public static string VersionIndependentRegKeyNoHive
    {
        get
        {
            string Path = "";
            string PathNoHive = "";
            if (!string.IsNullOrEmpty(UserRegistryDataPath))
            {
                Path = UserRegistryDataPath;
                PathNoHive = UserRegistryDataPath;
            }
            else
            {
                Path = Application.UserAppDataRegistry.Name;
                PathNoHive = Path.Substring(0, Path.LastIndexOf("\\"));
            }
            PathNoHive = PathNoHive.Substring(PathNoHive.IndexOf("\\") + 1);
            return PathNoHive;
        }
    }

    /// <summary>
    /// Full path with the hive name, as Registry.GetValue and Registry.SetValue need it: the INI
    /// override as given, otherwise the framework path minus its version segment.
    /// </summary>
    public static string VersionIndependentRegKey
    {
        get
        {
            string Path = "";
            string CommonPath ="";
            if (!string.IsNullOrEmpty(UserRegistryDataPath))
            {
                Path = UserRegistryDataPath;
                CommonPath = UserRegistryDataPath;
            }
            else
            {
                Path = Application.UserAppDataRegistry.Name;
                CommonPath = Path.Substring(0, Path.LastIndexOf("\\"));
            }
            return CommonPath;
        }
    }

    /// <summary>
    /// Registry.GetValue returns null when the key itself is missing and defaultValue when only the
    /// value is missing; the ?? makes both cases return defaultValue.
    /// </summary>
    public static object GetUserAppDataRegistryValue(string name, object defaultValue)
    {
        return Registry.GetValue(VersionIndependentRegKey, name, defaultValue) ?? defaultValue;
    }

    /// <summary>
    /// Same fallback as GetUserAppDataRegistryValue, applied to the named subkey of the
    /// version-independent key.
    /// </summary>
    public static object GetUserAppDataRegistryValueEx(string subKeyName, string name, object defaultValue)
    {
        return Registry.GetValue(VersionIndependentRegKey + "\\" + subKeyName + "\\", name, defaultValue) ?? defaultValue;
    }

    /// <summary>
    /// Makes sure the key exists under Registry.CurrentUser, using the path without hive, and
    /// closes that handle at once; the write itself goes through Registry.SetValue with the full
    /// path, whose hive name picks the root.
    /// </summary>
    public static void SetUserAppDataRegistryValue(string name, object value, RegistryValueKind kind)
    {
        RegistryKey oKey = Registry.CurrentUser.OpenSubKey(VersionIndependentRegKeyNoHive);
        if(oKey==null)
        {
            oKey = Registry.CurrentUser.CreateSubKey(VersionIndependentRegKeyNoHive);
        }
        oKey.Close();
       Registry.SetValue(VersionIndependentRegKey, name, value, kind);
    }
    /// <summary>
    /// Same two steps as SetUserAppDataRegistryValue, one level down in subKeyName.
    /// </summary>
    public static void SetUserAppDataRegistryValueEx(string subKeyName, string name, object value, RegistryValueKind kind)
    {
        RegistryKey oKey = Registry.CurrentUser.OpenSubKey(PathEx.AddBackSlash(VersionIndependentRegKeyNoHive) + subKeyName );
        if (oKey == null)
        {
            oKey = Registry.CurrentUser.CreateSubKey(PathEx.AddBackSlash(VersionIndependentRegKeyNoHive) + subKeyName);
        }
        oKey.Close();
        // Windows stores a number given as RegistryValueKind.String as its text; Mono's registry
        // refuses it, so the text is handed over.
        Registry.SetValue(PathEx.AddBackSlash(VersionIndependentRegKey) + subKeyName, name, kind == RegistryValueKind.String ? Convert.ToString(value) : value, kind);
    }

    #endregion

    /// <summary>
    /// Download folder below the version-independent app-data folder, created on demand;
    /// LoadAppPath uses it as the default DownloadFolder.
    /// </summary>
    public static string GetDownloadPath()
    {
        string downloadFolder = Path.Combine(getCommonAppDataApplicationPath(), DOWNLOAD_FOLDERNAME);
        if (!Directory.Exists(downloadFolder))
        {
            Directory.CreateDirectory(downloadFolder);
        }
        return downloadFolder;
    }

	/// <summary>
	/// Prefers DownloadFolder from LoadAppPath and creates whichever folder is chosen, so callers
	/// always get an existing directory.
	/// </summary>
	public static string GetSetupDownloadPath()
	{
		string downloadFolder = DownloadFolder;
		if (string.IsNullOrEmpty(downloadFolder))
		{
			downloadFolder = GetDownloadPath();
		}
		if (!Directory.Exists(downloadFolder))
		{
			Directory.CreateDirectory(downloadFolder);
		}
		return downloadFolder;
	}

    #region Get Task Names
    /// <summary>
    /// Task names join the base product name and TaskName with no separator: a product name P gives
    /// PNotifier_trigger here, PNotifier for the parent startup task and PNotifier_startup for the
    /// own startup task.
    /// </summary>
    public static string GetTaskNameParentProductTrigger()
    {
        return string.Format("{0}{1}_trigger", GetBaseProductName(), TaskName);
    }

    public static string GetTaskNameParentProduct_Startup()
    {
        return string.Format("{0}{1}", GetBaseProductName(), TaskName);
    }

    public static string GetTaskName_Startup()
    {
        return string.Format("{0}{1}_startup", GetBaseProductName(), TaskName);
    }
    #endregion

    /// <summary>
    /// Caches only a non-empty result, so an empty lookup is tried again on the next call.
    /// </summary>
    public static string GetBaseProductName()
    {
        if(string.IsNullOrEmpty(BaseProductName))
        {
            BaseProductName = cResourceManager.LoadString("PRODUCTNAME");
        }
        return BaseProductName;
    }

    /// <summary>
    /// Keeps its own cache, apart from GetBaseProductName's, for the rest of the process.
    /// </summary>
    public static string GetShortBaseProductName()
    {
        if (string.IsNullOrEmpty(ShortBaseProductName))
        {
            ShortBaseProductName = cResourceManager.LoadString("PRODUCTNAMEABBVR");
        }
        return ShortBaseProductName;
    }

    #region For PixelInstall

    /// <summary>
    /// Fills every token by plain string replacement, so values go in without URL escaping.
    /// eventLabel fills both &lt;el&gt; and &lt;cc&gt;, and &lt;random_number&gt; takes the MACID
    /// resource, the same value GetHardwareHash returns. Example: ("open") gives
    /// ec=noticewinapp&amp;ea=btnclick&amp;el=open&amp;ev=1 and cc=open. Any exception is logged
    /// and yields an empty string.
    /// </summary>
    public static string ReturnFormattedPixelURL(string eventLabel,
                                          string eventCategory = "noticewinapp",
                                          string eventAction = "btnclick",
                                          int eventValue = 1)
    {
        try
        {
            return SinglePixelTrackUrl.Replace("<tid>", cResourceManager.LoadString("TID"))
                                      .Replace("<random_number>", cResourceManager.LoadString("MACID"))
                                      .Replace("<ec>", eventCategory)
                                      .Replace("<ea>", eventAction)
                                      .Replace("<el>", eventLabel)
                                      .Replace("<ev>", eventValue.ToString())
                                      .Replace("<cs>", cResourceManager.LoadString("UTM_SOURCE"))
                                      .Replace("<cm>", cResourceManager.LoadString("UTM_MEDIUM"))
                                      .Replace("<cn>", cResourceManager.LoadString("UTM_CAMPAIGN"))
                                      .Replace("<cc>", eventLabel);
        }
        catch (Exception ex)
        {
            oLogger.WriteLogException("ReturnFormattedPixelURL", ex);
        }
        return string.Empty;
    }

    /// <summary>
    /// Looked up once per process unless the lookup comes back empty.
    /// </summary>
    public static string GetHardwareHash
    {
        get
        {
            if (string.IsNullOrEmpty(_HardwareHash))
            {
                _HardwareHash = cResourceManager.LoadString("MACID");
            }
            return _HardwareHash;
        }
    }

    #endregion

   #region "Nag Tracking"

    /// <summary>
    /// First makes sure the URL ends in a separator: one ending in ? or &amp; is kept, one already
    /// containing = gets &amp;, any other gets ?, so h/p becomes h/p? and h/p?a=1 becomes
    /// h/p?a=1&amp;.
    /// </summary>
    public static string CombineUrl(string sInput)
    {
        try
        {
            if (!sInput.EndsWith("?") && !sInput.EndsWith("&"))
            {
                if (!sInput.Contains("="))
                {
                    sInput += "?";
                }
                else
                {
                    sInput += "&";
                }
            }

            string urlExistingParams = string.Empty;
            {
                // Slots 8 and 9 are empty strings, so the block starts with utm_source; dis is
                // always 0, slot 7 adds nothing and slot 10 leaves utm_term= without a value. The
                // block ends with &.
                urlExistingParams = string.Format("{8}{9}utm_source={0}&utm_medium={1}&utm_campaign={2}&affiliateid={3}&isreg={4}&isexpired={5}&dis={6}{7}&utm_term={10}&utm_days={11}&lang_code={12}&productid={13}&macid={14}&",
                                cResourceManager.LoadString("UTM_SOURCE"),
                                cResourceManager.LoadString("UTM_MEDIUM"),
                                cResourceManager.LoadString("UTM_CAMPAIGN"),
                                cResourceManager.LoadString("AFFILIATEID"),
                                cResourceManager.LoadString("ISREG"),
                                cResourceManager.LoadString("ISEXPIRED"),
                                0, "", "", "","",
                                ReadParams.utm_days, cResourceManager.LoadString("lang_code"),
                                cResourceManager.LoadString("PRODUCTID"), cResourceManager.LoadString("MACID"));
            }

            string strFinalParams = cResourceManager.LoadString("FINALPARAMS");
            // FINALPARAMS is forced to start with &; after the block's own trailing & this leaves
            // an empty pair, which RemoveQueryStringDuplicates drops because it splits with
            // RemoveEmptyEntries.
            if(!strFinalParams.StartsWith("&"))
            {
                strFinalParams = "&" + strFinalParams;
            }
            urlExistingParams = string.Format("{0}{1}", urlExistingParams, strFinalParams);
            sInput = string.Format("{0}{1}", sInput, urlExistingParams);
            // The caller's own parameters come first, so on a repeated key the caller's value is
            // kept and the added one is dropped.
            sInput = RemoveQueryStringDuplicates(sInput);
            return sInput;          
        }
        catch (Exception)
        {
            // On failure the URL comes back with whatever separator had already been appended.
            return sInput;
        }
    }

    /// <summary>
    /// Starts from trackUrl, or NagTrackURL when trackUrl is null or empty, and appends a separator
    /// by the same rule as CombineUrl. Resource parameters are added only when the file at iniPath
    /// exists; File.Exists returns false for null, so before LoadStringsFromINI nothing is added.
    /// extraParams is appended last, so a key it shares with earlier parameters is discarded. Any
    /// exception gives an empty string.
    /// </summary>
    public static string GetUrlNagTracking(string trackUrl, string extraParams= "")
    {
        try 
        {
            string finalNagTrackingUrl = "";
            if(string.IsNullOrEmpty(trackUrl))
            {
                finalNagTrackingUrl = NagTrackURL;
            }
            else
            {
                finalNagTrackingUrl = trackUrl;
            }
            string urlReplacedParams = string.Empty;
            if (!finalNagTrackingUrl.EndsWith("?") && !finalNagTrackingUrl.EndsWith("&"))
            {
                if (!finalNagTrackingUrl.Contains("="))
                {
                    finalNagTrackingUrl += "?";
                }
                else
                {
                    finalNagTrackingUrl += "&";
                }
            }
            urlReplacedParams = finalNagTrackingUrl;

            if(File.Exists(iniPath))
            {
                urlReplacedParams = CombineUrl(urlReplacedParams);
            }
            
            urlReplacedParams += extraParams;
            urlReplacedParams = RemoveQueryStringDuplicates(urlReplacedParams);
            return urlReplacedParams;
        }
        catch (Exception)
        {
            return "";
        }
    }
    #endregion
    /// <summary>
    /// removes duplicate query string
    /// </summary>
    /// <param name="strUri">This is a absolute url</param>
    /// <returns></returns>
    public static string RemoveQueryStringDuplicates(string strUri)
    {
        string strResult = strUri;
        try
        {
            Uri myUri = new Uri(strResult);

            string strQueryToParse = myUri.Query;
            string strUrlToAppendTo = myUri.GetLeftPart(UriPartial.Path);

            //if this is an empty string, do no work, return the original value
            if (string.IsNullOrEmpty(strQueryToParse))
            {
                return strResult;
            }

            //removing any '?' if they exist, and any trailing '&' if they exist
            strQueryToParse = strQueryToParse.TrimStart(new char[] { '?' }).TrimEnd(new char[] { '&' });

            //parsing the string
            string[] arrQueries = strQueryToParse.Split(new string[] { "&", "&amp;" }, StringSplitOptions.RemoveEmptyEntries);

            //setting up a dictionary to calculate the new query string
            // Keys are compared in any letter case, so "A=1&a=2" keeps "A=1"; values keep their case.
            Dictionary<string, string> dQueryParsed = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            //move all parsed items into a dictionary, this will remove duplicates
            if (arrQueries.Length > 0)
            {
                for (int count = 0; count < arrQueries.Length; count++)
                {
                    // Everything after the first "=" is the value. A key without "=" is stored with
                    // an empty value and rebuilt as "key=".
                    string[] arrItems = arrQueries[count].Split(new char[] { '=' }, 2);
                    // A later pair with a key already stored is skipped without touching the
                    // stored value, so the first occurrence wins.
                    if (!dQueryParsed.ContainsKey(arrItems[0]))
                    {
                        if (arrItems.Length == 1)
                        {
                            dQueryParsed.Add(arrItems[0], "");
                        }

                        if (arrItems.Length >= 2)
                        {
                            dQueryParsed.Add(arrItems[0], arrItems[1]);
                        }
                    }
                }
            }

            //sets up the final result
            strResult = (dQueryParsed.Count > 0) ? string.Format("{0}?{1}", strUrlToAppendTo, string.Join("&", dQueryParsed.Select(x => (x.Key + "=" + x.Value)).ToArray())) : strUrlToAppendTo;
        }
        catch (Exception)
        { }
        //worst case scenario default to the existing string
        return strResult;
    }

    /// <summary>
    /// Looks for notifier.ini in the version-independent app-data folder up to three times; each
    /// miss runs RequestIniUpdate, which waits up to a minute for the base application, and the
    /// next pass checks again. iniPath is set to the expected path before the search, so it points
    /// there even if the file never appears. Exceptions are swallowed and earlier state stays.
    /// </summary>
    public static void LoadStringsFromINI()
    {
        try
        {
            string iniPath1 = PathEx.Combine(cGlobalSettings.getCommonAppDataApplicationPath(), "notifier.ini");
            iniPath = iniPath1;
            int maxRetryCount = 3;
            bool isPathFound = false;
            for (int i = 0; i < maxRetryCount; i++)
            {
                // Rebuilt each pass; getCommonAppDataApplicationPath also recreates the folder if
                // it has vanished.
                iniPath1 = PathEx.Combine(cGlobalSettings.getCommonAppDataApplicationPath(), "notifier.ini");
                if (!File.Exists(iniPath1))
                {
                    oLogger.WriteLogVerbose("Path: {0}", iniPath1);
                    oLogger.WriteLogVerbose("notifier.ini not found!!", false, true);
                    cGlobalSettings.RequestIniUpdate();
                }
                else
                {
                    isPathFound = true;
                    break;
                }
            }

            if (!isPathFound)
            {
                return;
            }
            iniPath = iniPath1;
            // The found file goes to cResourceManager, which later LoadString calls in this class
            // read from.
            cResourceManager.LoadStringsFromIni(iniPath1);
            cResourceManager.findDuplicates();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Starts BaseApplicationInstallPath with INIUpdateCmdParam and blocks up to 60 * 1000 ms, one
    /// minute. If the process is still running then, WaitForExit just returns and disposing the
    /// Process object releases its handle without stopping it. A missing executable is logged and
    /// nothing starts.
    /// </summary>
    public static void RequestIniUpdate()
    {
        Process oProc = null;
        try
        {
            if (!File.Exists(BaseApplicationInstallPath))
            {
                oLogger.WriteLogVerbose("BaseApplicationInstallPath not found!!", false, true);
                return;
            }
            string strFileName = cGlobalSettings.BaseApplicationInstallPath;
            string strParam = cGlobalSettings.INIUpdateCmdParam;
            using (oProc = new Process())
            {
                oProc.EnableRaisingEvents = false;
                oProc.StartInfo.FileName = strFileName;
                oProc.StartInfo.Arguments = strParam;
                oProc.Start();
                oProc.WaitForExit(60 * 1000);
            }
        }
        catch (Exception ex)
        {
            oLogger.WriteLogException("RequestIniUpdate:: ", ex, false);
        }
    }

    /// <summary>
    /// Reads notifier.ini in the startup folder, not the app-data copy that LoadStringsFromINI
    /// uses, and applies every section in turn, so a key in a later section overrides the same key
    /// from an earlier one. A missing file leaves every field at its initial value. Each section
    /// has its own try, so an error ends only the rest of that section.
    /// </summary>
    public static void LoadAppPath()
    {
        string iniPath = Path.Combine(Application.StartupPath, "notifier.ini");
        if (!File.Exists(iniPath))
        {
            return;
        }
        cIniFile oIniFile = new cIniFile(iniPath);

        foreach (string sName in oIniFile.GetSectionNames())
        {
            try
            {
                // Read first because GetDownloadPath, the DOWNLOADFOLDER default below, builds on
                // UserAppDataPath; the folder is created so later lookups find it.
                string sKeyVal = oIniFile.IniReadValue(sName, "USERAPPDATAPATH");
                if (!string.IsNullOrEmpty(sKeyVal))
                {
                    sKeyVal = getFormatedPath(sKeyVal);
                    if (!Directory.Exists(sKeyVal))
                    {
                        Directory.CreateDirectory(sKeyVal);
                    }
                    UserAppDataPath = sKeyVal;
                }

                sKeyVal = string.Empty;
                sKeyVal = oIniFile.IniReadValue(sName, "USERREGISTRYDATAPATH");
                if (!string.IsNullOrEmpty(sKeyVal))
                {
                    UserRegistryDataPath = sKeyVal;
                }

                sKeyVal = string.Empty;
                sKeyVal = oIniFile.IniReadValue(sName, "UPDATELINK");
                if (!string.IsNullOrEmpty(sKeyVal))
                {
                    UPDATELINK = sKeyVal;
                }
                sKeyVal = string.Empty;
                sKeyVal = oIniFile.IniReadValue(sName, "BASEAPPLICATIONINSTALLPATH");
                if (!string.IsNullOrEmpty(sKeyVal))
                {
                    BaseApplicationInstallPath = getFormatedPath(sKeyVal);
                }

                sKeyVal = string.Empty;
                sKeyVal = oIniFile.IniReadValue(sName, "BASEAPPLICATIONINSTALLPATHW6432");
                if (!string.IsNullOrEmpty(sKeyVal))
                {
                    BaseApplicationInstallPathW6432 = getFormatedPath(sKeyVal);
                }

                // The W6432 path wins only when its file exists; without that key the check runs
                // on an empty string, returns false, and the plain path stays.
                if (File.Exists(BaseApplicationInstallPathW6432))
                {
                    BaseApplicationInstallPath = BaseApplicationInstallPathW6432;
                }

                sKeyVal = string.Empty;
                sKeyVal = oIniFile.IniReadValue(sName, "INIUPDATECMDPARAM");
                if (!string.IsNullOrEmpty(sKeyVal))
                {
                    INIUpdateCmdParam = sKeyVal;
                }

				sKeyVal = string.Empty;
				sKeyVal = oIniFile.IniReadValue(sName, "JSONURL");
				if (!string.IsNullOrEmpty(sKeyVal))
				{
					// Depends on the order of eOSType: Win7 and anything ordered before it get
					// http, newer systems get https. Replace acts on every occurrence in the
					// string, not only the scheme.
					if (GlobalFunctions.OSId <= GlobalFunctions.eOSType.Win7)
					{
						sKeyVal = sKeyVal.Replace("https:", "http:");
					}
					else
					{
						sKeyVal = sKeyVal.Replace("http:", "https:");
					}
					JsonLink = sKeyVal;
				}

				sKeyVal = string.Empty;
				sKeyVal = oIniFile.IniReadValue(sName, "DefaultJsonFile");
				if (!string.IsNullOrEmpty(sKeyVal))
				{
					sKeyVal = getFormatedPath(sKeyVal);
					if (File.Exists(sKeyVal))
					{
						DefaultJsonFile = sKeyVal;
					}
				}
				sKeyVal = string.Empty;
				sKeyVal = oIniFile.IniReadValue(sName, "DOWNLOADFOLDER");
				// A section without DOWNLOADFOLDER resets DownloadFolder to the default, replacing
				// a value set by an earlier section.
				if (string.IsNullOrEmpty(sKeyVal))
				{
					DownloadFolder = GetDownloadPath();
				}
				else
				{
					DownloadFolder = getFormatedPath(sKeyVal);
				}

                sKeyVal = string.Empty;
                sKeyVal = oIniFile.IniReadValue(sName, "USER_REG_NOTIFIER_PATH_WITHOUT_HIVE");
                if (!string.IsNullOrEmpty(sKeyVal))
                {
                    regPath = sKeyVal;
                }

            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// UPDATELINK plus the parameters from CombineUrl. When UPDATELINK is empty, CombineUrl yields
    /// a relative ?utm_source=... string, which RemoveQueryStringDuplicates cannot parse and
    /// returns as built.
    /// </summary>
    public static string GetUpdateUrl()
    {
        string updateurl = string.Empty;

        try 
        {
            updateurl = UPDATELINK;
            oLogger.WriteLogVerbose("UPDATELINK:: " + UPDATELINK);
            updateurl = CombineUrl(updateurl);
        }
        catch (Exception ex)
        {
            oLogger.WriteLogException("GetUpdateUrl: While adding params", ex, false);
        }
        return updateurl;
    }

    private static string GetParameterisedLink(string link)
    {
        string formattedUrl = link;
        try
        {
            string strActualFileName = Path.GetFileNameWithoutExtension(link.GetFileNameFromUrl());

            int index = strActualFileName.IndexOf('_');
            if (index < 0)
            {
                return link;
            }

            string strStaticFileName = strActualFileName.Substring(0, index);

            string strNewFileName = string.Format("{0}_{1}-{2}", strStaticFileName, cResourceManager.LoadString("UTM_SOURCE"), cResourceManager.LoadString("UTM_CAMPAIGN"));
            formattedUrl = link.Replace(strActualFileName, strNewFileName);

        }
        catch (Exception ex)
        {
            oLogger.WriteLogException("cGlobalSettings:: GetParameterisedLink: ", ex, false);
        }
        return formattedUrl;
    }

    #region UPDATE CHECK
    /// <summary>
    /// Folder names combined with the version-independent app-data folder by GetUpdatePath and
    /// GetDownloadPath.
    /// </summary>
    public static string UPDATE_FOLDERNAME = "update";
    public static string DOWNLOAD_FOLDERNAME = "Download";

    internal static int UPDATE_DOWNLOAD_COUNT_LIMIT = 7;

    internal static int UPDATE_DOWNLOAD_RETRY_COUNT = 4;
    internal static int CHECK_FOR_UPDATE_RETRY_COUNT = 3;
    internal static int CHECK_FOR_UPDATE_INI_RETRY_COUNT = 1;
    internal static int CHECK_FOR_UPDATE_LAST_MODIFIED_INTERAVAL = 1;
    internal static int CHECK_FOR_UPDATE_RETRY_INTERVAL = 2000;       // 2 sec

    /// <summary>
    /// Created on demand, like the download folder.
    /// </summary>
    public static string GetUpdatePath()
    {
        string updateFolder = Path.Combine(getCommonAppDataApplicationPath(), UPDATE_FOLDERNAME);

        if (!Directory.Exists(updateFolder))
        {
            Directory.CreateDirectory(updateFolder);
        }

        return updateFolder;
    }

    public static List<string> GetUpdateUrlCollection(cClientEnum.eCheckForUpdateType oCheckForUpdateType)
    {
        return new List<string>();
    }

    /// <summary>
    /// Index 0 in the server list maps to the primary server; any other result, including -1 when
    /// no entry matches, maps to alternate server 1. Errors are logged and leave the primary
    /// default.
    /// </summary>
    public static cClientEnum.eCheckForUpdateType GetUrlServerType(string sUrl)
    {
        cClientEnum.eCheckForUpdateType oCheckForUpdateType = cClientEnum.eCheckForUpdateType.Check_Primary_Server;
        try
        {
            List<string> sUrlList = GetUpdateUrlCollection(cClientEnum.eCheckForUpdateType.Check_All_Servers);
            int index = sUrlList.FindIndex(x => x.ToLower() == sUrl);
            if (index == 0)
            {
                oCheckForUpdateType = cClientEnum.eCheckForUpdateType.Check_Primary_Server;
            }
            else
            {
                oCheckForUpdateType = cClientEnum.eCheckForUpdateType.Check_Alternate_Server_1;
            }
        }
        catch (Exception ex)
        {
            oLogger.WriteLogException("|GetUrlServerType()|", ex);
        }
        return oCheckForUpdateType;
    }
    #endregion

    /// <summary>
    /// Divides the screen's vertical logical DPI by 96, the 100% baseline: 120 gives 1.25 and 144
    /// gives 1.5. The screen context from Graphics.FromHwnd(IntPtr.Zero) is released before the
    /// Graphics object is disposed. Any failure leaves 1.0.
    /// </summary>
    public static float GetDPIScalingFactor()
    {
        float scalingFactor = 1.0f;
        try
        {
            Graphics g = Graphics.FromHwnd(IntPtr.Zero);
            IntPtr desktop = g.GetHdc();

            scalingFactor = GetDeviceCaps(desktop, (int)DeviceCap.LOGPIXELSY) / 96f;
            g.ReleaseHdc(desktop);
            g.Dispose();
        }
        catch (Exception ex)
        {
            oLogger.WriteLogException("getScalingFactor", ex);
        }
        return scalingFactor;
    }

    /// <summary>
    /// Splits on backslashes and rebuilds with Path.Combine, in one of three modes chosen for the
    /// whole path. With {% present, {%NAME%} segments lose their braces and are expanded as
    /// environment variables, so {%TEMP%}\a\b.txt becomes the temp folder plus a\b.txt, while
    /// {Name} segments stay literal. With only { present, {Name} segments go through
    /// getSpecialFolderPath. Any exception returns the input unchanged.
    /// </summary>
    public static string getFormatedPath(string path)
    {
        string formattedPath = "";
        try
        {
            if (path.Contains("{%"))
            {
                string[] arrayPath = path.Split('\\');
                for (int i = 0; i < arrayPath.Length; i++)
                {
                    if (arrayPath[i].StartsWith("{%") && arrayPath[i].EndsWith("%}"))
                    {
                        string tempPath = Environment.ExpandEnvironmentVariables(arrayPath[i].Replace("{", "").Replace("}", ""));
                        if (string.IsNullOrEmpty(formattedPath))
                        {
                            formattedPath = tempPath;
                        }
                        else
                        {
                            // Path.Combine drops what came before when the expanded value is
                            // rooted, so a rooted variable in the middle starts the path afresh.
                            formattedPath = Path.Combine(formattedPath, tempPath);
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(formattedPath))
                        {
                            formattedPath = arrayPath[i];
                        }
                        else
                        {
                            formattedPath = Path.Combine(formattedPath, arrayPath[i]);
                        }
                    }
                }
            }
            else if (path.Contains("{"))
            {
                string[] arrayPath = path.Split('\\');
                for (int i = 0; i < arrayPath.Length; i++)
                {
                    if (arrayPath[i].StartsWith("{") && arrayPath[i].EndsWith("}"))
                    {
                        string tempPath = arrayPath[i].Replace("{", "").Replace("}", "");
                        tempPath = getSpecialFolderPath(tempPath);
                        if (string.IsNullOrEmpty(formattedPath))
                        {
                            formattedPath = tempPath;
                        }
                        else
                        {
                            formattedPath = Path.Combine(formattedPath, tempPath);
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(formattedPath))
                        {
                            formattedPath = arrayPath[i];
                        }
                        else
                        {
                            formattedPath = Path.Combine(formattedPath, arrayPath[i]);
                        }
                    }
                }
            }
            else
            {
                // With no braces the path is tried against the startup folder, then as a full path
                // from the current directory, and is replaced only where a file exists; an
                // existing absolute path survives because Path.Combine keeps a rooted second part,
                // and a folder or missing file returns unchanged.
                string updatedPath = Path.Combine(Application.StartupPath, path);
                oLogger.WriteLogVerbose("Relative BasePath: {0}", updatedPath);
                if (File.Exists(updatedPath))
                {
                    path = updatedPath;
                }
                else
                {
                    updatedPath = Path.GetFullPath(path);

                    if (File.Exists(updatedPath))
                    {
                        path = updatedPath;
                    }
                }
                return path;
            }
        }
        catch (Exception)
        {
            return path;
        }

        return formattedPath;

    }

    /// <summary>
    /// The name has to match an Environment.SpecialFolder member with exact case; an unknown name
    /// makes Enum.Parse throw and the name itself is returned. On a 64-bit OS, ProgramFiles is
    /// replaced by the ProgramFiles(x86) environment variable, so there the result is the 32-bit
    /// program folder.
    /// </summary>
    public static string getSpecialFolderPath(string SpecialFolderName)
    {
        string SpecialFolderPath = SpecialFolderName;
        try
        {
            Environment.SpecialFolder oFolderEnum = (Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), SpecialFolderName);
            SpecialFolderPath = Environment.GetFolderPath(oFolderEnum);
            if (oFolderEnum == Environment.SpecialFolder.ProgramFiles)
            {
                if (IsOS64Bit())
                {
                    SpecialFolderPath = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
                }
            }
        }
        catch (Exception)
        { }
        return SpecialFolderPath;
    }

    #region "PC Architecture check"
    /// <summary>
    /// Checks if OS is 64Bit
    /// </summary>
    /// <returns></returns>
    public static bool IsOS64Bit()
    {
        // An 8-byte IntPtr means a 64-bit process, which needs a 64-bit OS; with a 4-byte IntPtr
        // the OS counts as 64-bit only when the process runs under WOW64.
        bool isOS64Bit = false;

        if (IntPtr.Size == 8 || (IntPtr.Size == 4 && Is32BitProcessOn64BitProcessor()))
        {
            isOS64Bit = true;
        }
        return isOS64Bit;
    }


    /// <summary>
    /// Signature matching kernel32's IsWow64Process, bound at run time.
    /// </summary>
    private delegate bool IsWow64ProcessDelegate([In] IntPtr handle, [Out] out bool isWow64Process);

    /// <summary>
    /// Finds the export dynamically, so a kernel32 without IsWow64Process gives null instead of
    /// failing at the first call.
    /// </summary>
    private static IsWow64ProcessDelegate GetIsWow64ProcessDelegate()
    {
        IntPtr handle = LoadLibrary("kernel32");

        if (handle != IntPtr.Zero)
        {
            IntPtr fnPtr = GetProcAddress(handle, "IsWow64Process");

            if (fnPtr != IntPtr.Zero)
            {
                return (IsWow64ProcessDelegate)Marshal.GetDelegateForFunctionPointer(fnPtr, typeof(IsWow64ProcessDelegate));
            }
        }

        return null;
    }

    /// <summary>
    /// A missing export and a failed call both count as not WOW64, which makes IsOS64Bit report a
    /// 32-bit OS.
    /// </summary>
    private static bool Is32BitProcessOn64BitProcessor()
    {
        IsWow64ProcessDelegate fnDelegate = GetIsWow64ProcessDelegate();

        if (fnDelegate == null)
        {
            return false;
        }

        bool isWow64;
        bool retVal = fnDelegate.Invoke(Process.GetCurrentProcess().Handle, out isWow64);

        if (retVal == false)
        {
            return false;
        }

        return isWow64;
    }

    #endregion

    /// <summary>
    /// Used in this class by GetIsWow64ProcessDelegate to locate IsWow64Process.
    /// </summary>
    [DllImport("kernel32", SetLastError = true)]
    public static extern IntPtr LoadLibrary(string libraryName);
    [DllImport("kernel32", SetLastError = true)]
    public static extern IntPtr GetProcAddress(IntPtr hwnd, string procedureName);

    public enum WindowsTheme
    {
        Light,
        Dark
    }

    /// <summary>
    /// Per-user personalisation key; GetWindowsTheme treats an AppsUseLightTheme of 0 as dark and a
    /// positive value as light.
    /// </summary>
    private const string RegistryKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize";
    private const string RegistryValueName = @"AppsUseLightTheme";

    /// <summary>
    /// A missing key or value gives Light; a value that is not a boxed int makes the cast throw,
    /// and the catch also returns Light because theme still holds its initial value.
    /// </summary>
    public static WindowsTheme GetWindowsTheme()
    {
        var theme = WindowsTheme.Light;
        try
        {
            using (var personalizeKey = Registry.CurrentUser.OpenSubKey(RegistryKeyPath))
            {
                var registryValueObject = personalizeKey?.GetValue(RegistryValueName);
                if (registryValueObject == null)
                {
                    theme = WindowsTheme.Light;
                    return theme;
                }

                int registryValue = (int)registryValueObject;
                if (registryValue > 0)
                {
                    theme = WindowsTheme.Light;
                }
                else
                {
                    theme = WindowsTheme.Dark;
                }
            }            
        }
        catch (Exception)
        { }
        return theme;
    }

    /// <summary>
    /// Stays Scheduler until SetSetupType reads the registry.
    /// </summary>
    public static eSetupType setupType = eSetupType.Scheduler;
    /// <summary>
    /// Reads REG_N_SETUP_TYPE with 0 as default; text that fails to parse also gives 0, Scheduler,
    /// while 1 and 2 give Timer and Setup. A number outside 0 to 2 is still cast, producing an enum
    /// value with no name.
    /// </summary>
    public static void SetSetupType()
    {
        try
        {
            int i = 0;
            int.TryParse(Convert.ToString(GetUserAppDataRegistryValue(REG_N_SETUP_TYPE, i)), out i);
            setupType = (eSetupType)i;
        }
        catch (Exception ex)
        {
            oLogger.WriteLogException("", ex);
        }
    }

    /// <summary>
    /// Refreshes the OS detection first and acts only on Windows 10. It writes a value named by the
    /// full executable path, with data ~ DPIUNAWARE, to the per-user AppCompatFlags Layers key,
    /// creating the key if absent and closing it in finally. The OS check and the registry write
    /// log their errors under separate messages.
    /// </summary>
    public static void CreateDPIScalingKeyWin10()
    {
        try
        {

            GlobalFunctions.GetOSVersion();
            if(GlobalFunctions.OSId == GlobalFunctions.eOSType.Win10)
            {
                RegistryKey oRegKey = null;
                try
                {
                    oRegKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers", true);
                    if (oRegKey == null)
                    {
                        oRegKey = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers");
                    }
                    if (oRegKey != null)
                    {
                        oRegKey.SetValue(Application.ExecutablePath, "~ DPIUNAWARE", RegistryValueKind.String);
                    }
                }
                catch (Exception ex)
                {
                    oLogger.WriteLogException("CreateDPIScalingKeyWin10", ex);
                }
                finally
                {
                    if (oRegKey != null)
                    {
                        oRegKey.Close();
                    }
                    oRegKey = null;
                }
            }
        }
        catch (Exception ex)
        {
            oLogger.WriteLogException("CreateDPIScalingKeyWin10:: While check for OS.", ex);
        }
    }
    #endregion
}
