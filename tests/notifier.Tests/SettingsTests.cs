using System;
using System.IO;
using System.Linq;
using System.Text;
using notifierlib;
using Xunit;

/// <summary>
/// The settings and strings files, read through the kernel32 stand-in as cIniFile and
/// cResourceManager read them, and the request to the main product for a missing strings file.
/// </summary>
public class SettingsTests
{
    [Fact]
    public void IniFile_ReadsValuesSectionsAndKeysAsWindowsDoes()
    {
        string sPath = Path.Combine(TestEnvironment.Reset(), "a.ini");
        File.WriteAllText(sPath, "; comment\r\n[Main]\r\n  Key1 =  value one  \r\nkey2=\"quoted\"\r\nnovalue\r\n;key3=hidden\r\n[Second]\r\na=b=c\r\n", new UTF8Encoding(true));
        cIniFile oIni = new cIniFile(sPath);

        Assert.Equal("value one", oIni.IniReadValue("main", "KEY1"));
        Assert.Equal("quoted", oIni.IniReadValue("Main", "key2"));
        Assert.Equal("", oIni.IniReadValue("Main", "key3"));
        Assert.Equal("", oIni.IniReadValue("Missing", "key1"));
        Assert.Equal(new[] { "Main", "Second" }, oIni.GetSectionNames());
        Assert.Equal(new[] { "Key1", "key2", "novalue" }, oIni.IniReadSections("MAIN"));
        Assert.Equal(new[] { "Key1=value one", "key2=quoted", "novalue=" }, oIni.GetSectionValuesAsList("Main").Select(x => x.Key + "=" + x.Value));
        Assert.Equal("b=c", oIni.GetSectionValues("second")["a"]);
        Assert.Empty(new cIniFile(Path.Combine(TestEnvironment.Root, "none.ini")).GetSectionNames());
    }

    [Fact]
    public void IniFile_ReadsUtf16AndCutsALongValueAtItsBuffer()
    {
        string sPath = Path.Combine(TestEnvironment.Reset(), "w.ini");
        File.WriteAllText(sPath, "[S]\nname=Grüße\nlong=" + new string('x', 20000) + "\n", new UnicodeEncoding(false, true));
        cIniFile oIni = new cIniFile(sPath);

        Assert.Equal("Grüße", oIni.IniReadValue("S", "name"));
        // IniReadValue passes a buffer of 16383 characters: Windows fills it up to the null.
        Assert.Equal(16382, oIni.IniReadValue("S", "long").Length);

        // Name lists and sections longer than the buffer of MaxSectionSize bytes are cut at it.
        string sName = new string('s', 600000);
        File.WriteAllText(sPath, "[" + sName + "]\n" + new string('k', 1100000) + "=v\n[" + sName + "x]\n", new UnicodeEncoding(false, true));
        Assert.InRange(string.Join("\0", oIni.GetSectionNames()).Length, 1000000, cIniFile.MaxSectionSize / 2);
        Assert.InRange(Assert.Single(oIni.IniReadSections(sName)).Length, 1000000, cIniFile.MaxSectionSize / 2);
        Assert.InRange(Assert.Single(oIni.GetSectionValuesAsList(sName)).Key.Length, 1000000, cIniFile.MaxSectionSize / 2);
    }

    [Fact]
    public void ResourceManager_LoadsStringsInAnyLetterCase()
    {
        string sPath = Path.Combine(TestEnvironment.Reset(), "notifier.ini");
        File.WriteAllText(sPath, "[Strings]\nProductName=Sample\nGreeting=Hello\\r\\nWorld\n[More]\nPRODUCTNAME=Other\nFinalParams=&channel=Strings\n");

        Assert.True(cResourceManager.LoadStringsFromIni(sPath));

        Assert.Equal("Sample", cResourceManager.LoadString("PRODUCTNAME"));
        Assert.Equal("Hello\r\nWorld", cResourceManager.LoadString("greeting"));
        Assert.Equal("&channel=Strings", cResourceManager.LoadString("FINALPARAMS"));
        Assert.Equal("", cResourceManager.LoadString("missing"));

        // ReadParams.FINALPARAMS comes from the notifier.ini that ReadParams.Init reads.
        notifier.ReadParams.notifierIniPath = Path.Combine(TestEnvironment.NewFolder(), "notifier.ini");
        File.WriteAllText(notifier.ReadParams.notifierIniPath, "[SETTINGS]\nFINALPARAMS=&channel=Ini\n");
        notifier.ReadParams.Init();
        Assert.Equal("&channel=Ini", notifier.ReadParams.FINALPARAMS);
    }

    [Fact]
    public void LoadStringsFromINI_AsksTheMainProductForAMissingFile()
    {
        string sAppData = TestEnvironment.Reset();
        cGlobalSettings.BaseApplicationInstallPath = Path.Combine(TestEnvironment.OutputDir, "mainproduct.sh");
        cGlobalSettings.INIUpdateCmdParam = sAppData;

        cGlobalSettings.LoadStringsFromINI();

        Assert.Equal(Path.Combine(sAppData, "notifier.ini"), cGlobalSettings.iniPath);
        Assert.Equal("SampleProduct", cResourceManager.LoadString("PRODUCTNAME"));
        Assert.Equal("en", cResourceManager.LoadString("LANG_CODE"));
    }

    [Fact]
    public void LoadStringsFromINI_LoadsNothingWhenTheMainProductIsMissing()
    {
        string sAppData = TestEnvironment.Reset();
        cGlobalSettings.BaseApplicationInstallPath = Path.Combine(sAppData, "missing.exe");

        cGlobalSettings.LoadStringsFromINI();

        Assert.False(File.Exists(Path.Combine(sAppData, "notifier.ini")));
        Assert.Equal("", cResourceManager.LoadString("PRODUCTNAME"));
    }

    [Fact]
    public void CombineUrl_AppendsTheCampaignAndKeepsTheFirstOfADuplicate()
    {
        TestEnvironment.Reset();
        cGlobalSettings.dResStrings["UTM_SOURCE"] = "notifier";
        cGlobalSettings.dResStrings["MACID"] = "M1";
        cGlobalSettings.dResStrings["FINALPARAMS"] = "channel=Desktop";

        string sUrl = cGlobalSettings.CombineUrl("http://127.0.0.1/p?UTM_SOURCE=Mine&A=1&t=x=Y");

        Assert.StartsWith("http://127.0.0.1/p?UTM_SOURCE=Mine&A=1&t=x=Y&utm_medium=&", sUrl);
        Assert.Contains("&macid=M1&", sUrl);
        Assert.EndsWith("&channel=Desktop", sUrl);
        Assert.DoesNotContain("utm_source=", sUrl);
        Assert.Equal("not a url?a=1&a=2", cGlobalSettings.RemoveQueryStringDuplicates("not a url?a=1&a=2"));
    }

    [Fact]
    public void DateRules_ParseExactlyAndExpireAfterTheEndOrTheDayRange()
    {
        TestEnvironment.Reset();
        string sFormat = cGlobalSettings.strInstallDateTimeFormat;
        Func<DateTime, string> format = x => x.ToString(sFormat, System.Globalization.CultureInfo.InvariantCulture);

        Assert.Equal(new DateTime(2026, 12, 24, 18, 30, 0), GlobalFunctions.getDateTimeFromString("24122026 18:30:00", sFormat));
        Assert.Equal(DateTime.MinValue, GlobalFunctions.getDateTimeFromString("2026-12-24", sFormat));
        Assert.Equal(DateTime.MinValue, GlobalFunctions.getDateTimeFromString("", sFormat));

        Assert.True(GlobalFunctions.IsTaskExpire(new AppNotificationsClasses.DateConfig { EndDateTime = format(DateTime.Now.AddMinutes(-1)) }));
        Assert.False(GlobalFunctions.IsTaskExpire(new AppNotificationsClasses.DateConfig { EndDateTime = format(DateTime.Now.AddDays(1)) }));
        Assert.True(GlobalFunctions.IsTaskExpire(new AppNotificationsClasses.DateConfig { StartDateTime = format(DateTime.Now.AddDays(-8)), EndDayRange = 7 }));
        Assert.False(GlobalFunctions.IsTaskExpire(new AppNotificationsClasses.DateConfig { StartDateTime = format(DateTime.Now.AddDays(-6)), EndDayRange = 7 }));
        Assert.False(GlobalFunctions.IsTaskExpire(new AppNotificationsClasses.DateConfig { EndDateTime = "soon" }));
    }
}
