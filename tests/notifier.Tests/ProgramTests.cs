using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Xunit;

/// <summary>
/// notifier.exe itself, run under Mono (the display comes from xvfb-run) from a copy of the build
/// whose settings point at a loopback server, with its own HOME for app data and registry.
/// </summary>
public class ProgramTests : IDisposable
{
    private readonly string m_Dir = TestEnvironment.NewFolder();
    private readonly LoopbackServer m_Server = new LoopbackServer();
    private Process m_Process;

    public ProgramTests()
    {
        foreach (string sFile in Directory.GetFiles(TestEnvironment.OutputDir).Where(x => Path.GetFileName(x).StartsWith("notifier") || x.EndsWith(".so") || x.EndsWith("TaskScheduler.dll") || x.EndsWith("mono-webkit.dll") || x.EndsWith("mainproduct.sh")))
        {
            File.Copy(sFile, Path.Combine(m_Dir, Path.GetFileName(sFile)));
        }
        File.Delete(Path.Combine(m_Dir, "notifier.Tests.exe"));
        File.WriteAllText(Path.Combine(m_Dir, "notifier.ini"), string.Format("[SETTINGS]\nUSERAPPDATAPATH={{%HOME%}}\\appdata\nUSERREGISTRYDATAPATH=HKEY_CURRENT_USER\\Software\\OfferNotifier\\notifier\nUPDATELINK={0}ntfrupdate.ini\nJSONURL={0}notifications.json\nBASEAPPLICATIONINSTALLPATH=mainproduct.sh\nINIUPDATECMDPARAM=appdata\n", m_Server.Url));
        m_Server.Add("ntfrupdate.ini", "[application]\nprogram_version=1.0.0.0\n");
        m_Server.Add("offer.html", "<html><body><button id='ok'>OK</button></body></html>");
        m_Server.Add("notifications.json", "{\"ANS\":{\"AN\":[{\"ON\":\"Summer\",\"OU\":\"" + m_Server.Url + "offer.html\",\"TOU\":\"" + m_Server.Url + "track\",\"DC\":[{\"ES\":[0]}]}]}}");
    }

    private void Run(string args)
    {
        ProcessStartInfo oStart = new ProcessStartInfo("mono", "notifier.exe " + args) { WorkingDirectory = m_Dir, UseShellExecute = false };
        oStart.EnvironmentVariables["HOME"] = Path.Combine(m_Dir, "home");
        oStart.EnvironmentVariables["MONO_BROWSER_ENGINE"] = "webkit";
        m_Process = Process.Start(oStart);
    }

    private static void WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 300 && !condition(); i++)
        {
            Thread.Sleep(100);
        }
        Assert.True(condition());
    }

    private void Stop()
    {
        if (!m_Process.HasExited)
        {
            m_Process.Kill();
        }
        m_Process.WaitForExit();
    }

    /// <summary>
    /// A value of the offer's registry key, read from Mono's registry files under HOME.
    /// </summary>
    private string OfferValue(string name)
    {
        string sPath = Path.Combine(m_Dir, "home", ".mono", "registry", "CurrentUser", "software", "offernotifier", "notifier", "summer", "values.xml");
        try
        {
            XElement oValue = XDocument.Load(sPath).Root.Elements("value").FirstOrDefault(x => (string)x.Attribute("name") == name);
            return oValue == null ? null : oValue.Value;
        }
        catch (Exception)
        {
            return null;
        }
    }

    private string Log
    {
        get { return File.Exists(Path.Combine(m_Dir, "notifier_log.txt")) ? File.ReadAllText(Path.Combine(m_Dir, "notifier_log.txt")) : ""; }
    }

    [Fact]
    public void PlainStart_ReadsBothSettingsFiles_FindsItselfUpToDate_CreatesTheSchedules()
    {
        Run("");

        WaitFor(() => !string.IsNullOrEmpty(OfferValue("NextRunTime")));
        Assert.True(File.Exists(Path.Combine(m_Dir, "home", "appdata", "notifier.ini")));
        Assert.True(m_Server.WasAsked("GET", "ntfrupdate.ini?utm_source=notifier&"));
        Assert.True(m_Server.WasAsked("GET", "notifications.json"));
        // The Task Scheduler stand-in's file for the offer: event source 0 is a time trigger.
        string sTask = Path.Combine(m_Dir, "home", ".config", "Tasks", "SampleProductnotifier_Summer");
        WaitFor(() => File.Exists(sTask));
        Assert.Contains("Trigger: TimeTrigger\n", File.ReadAllText(sTask));
        Assert.Contains("Path: " + Path.Combine(m_Dir, "notifier.exe") + "\nArguments: -startup\n", File.ReadAllText(sTask));
        Thread.Sleep(500);
        Assert.False(m_Process.HasExited);
        Assert.False(File.Exists(Path.Combine(m_Dir, "notifier_old.exe")));
    }

    [Fact]
    public void Startup_ShowsTheScheduledOfferOnce()
    {
        Run("");
        WaitFor(() => !string.IsNullOrEmpty(OfferValue("NextRunTime")));
        Stop();

        Run("-startup");
        WaitFor(() => OfferValue("TotalImpressionsShown") == "1");
        Assert.True(m_Server.WasAsked("HEAD", "offer.html?ccode=en"));
        Assert.True(m_Server.WasAsked("GET", "notifications.json"));
        Stop();

        Run("-startup");
        WaitFor(() => Log.Split('\n').Count(x => x.Contains("LoadNotifications")) == 3);
        Thread.Sleep(1000);
        Assert.Equal(1, m_Server.Requests.Count(x => x.StartsWith("HEAD /offer.html")));
        Assert.Equal("1", OfferValue("TotalImpressionsShown"));
    }

    [Fact]
    public void Startup_LoadsTheNoticePage_AndTracksItsAutoCloseOnce()
    {
        // No ACTIM: the auto-close timer keeps its 100 ms default.
        m_Server.Add("notifications.json", "{\"ANS\":{\"AN\":[{\"ON\":\"Summer\",\"IAC\":\"true\",\"OU\":\"" + m_Server.Url + "offer.html\",\"TOU\":\"" + m_Server.Url + "track\",\"DC\":[{\"ES\":[0]}]}]}}");
        Run("");
        WaitFor(() => !string.IsNullOrEmpty(OfferValue("NextRunTime")));
        Stop();

        Run("-startup");

        WaitFor(() => m_Server.WasAsked("GET", "offer.html?ccode=en"));
        Func<int> autoCloses = () =>
        {
            lock (m_Server.Requests)
            {
                return m_Server.Requests.Count(x => x.StartsWith("GET /track?") && x.Contains("&nagaction=autoClose&nagname=Summer"));
            }
        };
        WaitFor(() => autoCloses() > 0);
        Thread.Sleep(1000);
        Assert.Equal(1, autoCloses());
    }

    [Fact]
    public void PlainStart_OfASetupInstallEndsWhenNoOfferIsShown()
    {
        m_Server.Add("ntfrupdate.ini", "[application]\nprogram_version=1.0.0.0\nnst=2\n");

        Run("");

        Assert.True(m_Process.WaitForExit(30000));
        Assert.True(m_Server.WasAsked("GET", "notifications.json"));
    }

    /// <summary>
    /// Serves the build's own notifier.exe, its file-version attribute ("1.0.0.0" after its length
    /// byte) raised to 1.0.0.1, as the newer notifier.
    /// </summary>
    private byte[] ServeNewerNotifier()
    {
        Encoding oLatin1 = Encoding.GetEncoding(28591);
        byte[] newNotifier = oLatin1.GetBytes(oLatin1.GetString(File.ReadAllBytes(Path.Combine(m_Dir, "notifier.exe"))).Replace("\u00071.0.0.0", "\u00071.0.0.1"));
        m_Server.Files["notifier_new.exe"] = newNotifier;
        string sHash = BitConverter.ToString(System.Security.Cryptography.SHA1.Create().ComputeHash(newNotifier)).Replace("-", "");
        m_Server.Add("ntfrupdate.ini", string.Format("[application]\nprogram_version=1.0.0.1\nprogram_url={0}notifier_new.exe\nprogram_size={1}\nhash={2}\nopen_browser=0\nis_mandatory=0\n", m_Server.Url, newNotifier.Length, sHash));
        return newNotifier;
    }

    [Fact]
    public void SelfUpdate_DownloadsTheNewerNotifierChecksItSwapsItInAndRestartsIt()
    {
        byte[] newNotifier = ServeNewerNotifier();

        Run("");

        // The restarted notifier finds itself up to date, so it goes on to the notifications.
        WaitFor(() => Log.Contains("args: -afterupdate") && m_Server.WasAsked("GET", "notifications.json"));
        m_Process.WaitForExit();
        m_Process = Restarted();
        Assert.Equal(newNotifier, File.ReadAllBytes(Path.Combine(m_Dir, "notifier.exe")));
        Assert.Equal(1, m_Server.Requests.Count(x => x.StartsWith("GET /notifier_new.exe")));
        Thread.Sleep(500);
        Assert.False(m_Process.HasExited);
    }

    [Fact]
    public void SelfUpdate_ThatCannotBeSwappedIn_KeepsTheNotifierAndStartsIt()
    {
        byte[] oldNotifier = File.ReadAllBytes(Path.Combine(m_Dir, "notifier.exe"));
        ServeNewerNotifier();
        // A folder where the old notifier is to be kept makes the swap fail.
        Directory.CreateDirectory(Path.Combine(m_Dir, "notifier_old.exe"));

        Run("");

        WaitFor(() => m_Server.WasAsked("GET", "notifications.json"));
        Thread.Sleep(500);
        Assert.False(m_Process.HasExited);
        Assert.DoesNotContain("-afterupdate", Log);
        Assert.Equal(oldNotifier, File.ReadAllBytes(Path.Combine(m_Dir, "notifier.exe")));
        Assert.Equal(1, m_Server.Requests.Count(x => x.StartsWith("GET /notifier_new.exe")));
    }

    /// <summary>
    /// The notifier that the one started here started again, found by its executable's path.
    /// </summary>
    private Process Restarted()
    {
        foreach (string sProc in Directory.GetDirectories("/proc"))
        {
            int iPid;
            try
            {
                if (int.TryParse(Path.GetFileName(sProc), out iPid) && File.ReadAllText(Path.Combine(sProc, "cmdline")).Contains(Path.Combine(m_Dir, "notifier.exe")))
                    return Process.GetProcessById(iPid);
            }
            catch (Exception)
            {
            }
        }
        return null;
    }

    public void Dispose()
    {
        if (m_Process != null)
        {
            Stop();
        }
        m_Server.Dispose();
    }
}
