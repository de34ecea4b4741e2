using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Threading;
using AppNotificationsClasses;
using Microsoft.Win32;
using notifier;
using notifierlib;
using Xunit;

/// <summary>
/// The offer engine as frmMain drives it: the GlobalObjects switches, then Notifier.Start.
/// </summary>
public class NotifierTests
{
    private static string sFormat => cGlobalSettings.strInstallDateTimeFormat;

    private static AppNotification Offer(string name, params int[] eventSources)
    {
        return new AppNotification { OfferName = name, OfferUrl = "http://127.0.0.1/offer.html", DateConfig = new List<DateConfig> { new DateConfig { EventSource = eventSources.ToList() } } };
    }

    private static void UseJson(AppNotificationS oNotifications)
    {
        cGlobalSettings.DefaultJsonFile = Path.Combine(TestEnvironment.NewFolder(), "notifications.json");
        using (FileStream oStream = File.Create(cGlobalSettings.DefaultJsonFile))
        {
            new DataContractJsonSerializer(typeof(RootObject)).WriteObject(oStream, new RootObject { AppNotificationS = oNotifications });
        }
    }

    private static List<AppNotification> Start()
    {
        List<AppNotification> lstShown = new List<AppNotification>();
        GlobalObjects.notifier = new Notifier();
        GlobalObjects.notifier.ShowOfferNotice += lstShown.Add;
        GlobalObjects.notifier.Start();
        return lstShown;
    }

    private static void Store(string offerName, Action<OfferRegistryOperations> change)
    {
        OfferRegistryOperations oOffer = OfferRegistryOperations.GetOfferDetails(offerName);
        oOffer.NextRunTime = new List<DateTime> { DateTime.Now.AddMinutes(-1) };
        change(oOffer);
        OfferRegistryOperations.UpdateOfferRegistry(oOffer);
    }

    [Fact]
    public void PlainStart_LoadsTheServersNotificationsAndStoresTheNextRunTimes()
    {
        TestEnvironment.Reset();
        AppNotification oOffer = Offer("Summer", 0);
        oOffer.DateConfig[0].MaxNoOfImpressions = 3;
        oOffer.DateConfig[0].RepeatFreqency = 60;
        using (LoopbackServer oServer = new LoopbackServer())
        {
            MemoryStream oJson = new MemoryStream();
            new DataContractJsonSerializer(typeof(RootObject)).WriteObject(oJson, new RootObject { AppNotificationS = new AppNotificationS { AppNotifications = new List<AppNotification> { oOffer } } });
            oServer.Files["notifications.json"] = oJson.ToArray();
            cGlobalSettings.JsonLink = oServer.Url + "notifications.json";

            Assert.Empty(Start());
        }

        OfferRegistryOperations oStored = OfferRegistryOperations.GetOfferDetails("Summer");
        Assert.Equal(3, oStored.MaxNoOfImpressions);
        DateTime dtNext = oStored.NextRunTime[0];
        Assert.InRange(dtNext, DateTime.Now.AddMinutes(-1), DateTime.Now);
        // One run time every 60 minutes until the day ends.
        Assert.Equal((int)Math.Ceiling((dtNext.Date.AddDays(1) - dtNext).TotalHours), oStored.NextRunTime.Count);
        Assert.Equal(dtNext.AddHours(oStored.NextRunTime.Count - 1), oStored.NextRunTime.Last());
        Assert.True(File.Exists(Path.Combine(cGlobalSettings.DownloadFolder, "notifications.json")));
    }

    [Fact]
    public void OfferRecords_GoUnderTheProgramsOwnKeyWhenNoRegistryPathIsSet()
    {
        TestEnvironment.Reset();
        cGlobalSettings.UserRegistryDataPath = "";
        string sKeyNoHive = System.Windows.Forms.Application.UserAppDataRegistry.Name;
        sKeyNoHive = sKeyNoHive.Substring(sKeyNoHive.IndexOf('\\') + 1, sKeyNoHive.LastIndexOf('\\') - sKeyNoHive.IndexOf('\\') - 1);
        Registry.CurrentUser.DeleteSubKeyTree(sKeyNoHive, false);
        try
        {
            Store("Summer", x => x.MaxNoOfImpressions = 4);
            OfferRegistryOperations.UpdateDoNotShowNagsList("Winter", true);

            Assert.Equal(4, OfferRegistryOperations.GetOfferDetails("Summer").MaxNoOfImpressions);
            Assert.Equal("4", Registry.CurrentUser.OpenSubKey(sKeyNoHive + @"\Summer").GetValue("MaxNoOfImpressions"));
            Assert.Contains("Winter", OfferRegistryOperations.GetNamesDoNotShowAgainNags());
        }
        finally
        {
            Registry.CurrentUser.DeleteSubKeyTree(sKeyNoHive, false);
        }
    }

    [Fact]
    public void Startup_ShowsTheDueOfferOnceAndRecordsTheShow()
    {
        TestEnvironment.Reset();
        UseJson(new AppNotificationS { AppNotifications = new List<AppNotification> { Offer("Early", 0), Offer("Summer", 0) } });
        Store("Summer", x => x.NextRunTime.Add(DateTime.Now.AddHours(1)));
        GlobalObjects.bCheckSchedules = true;

        Assert.Equal("Summer", Assert.Single(Start()).OfferName);

        OfferRegistryOperations oStored = OfferRegistryOperations.GetOfferDetails("Summer");
        Assert.Equal(1, oStored.TotalImpressionsShown);
        Assert.Equal(1, oStored.TotalImpressionsShownInDay);
        Assert.Equal("Summer", oStored.LastOfferNameShown);
        Assert.True(Assert.Single(oStored.NextRunTime) > DateTime.Now);
        Assert.InRange(oStored.LastRunTime, DateTime.Now.AddMinutes(-1), DateTime.Now);
        Assert.Equal(oStored.LastRunTime, OfferRegistryOperations.GetLastShowNagDateTime());
        Assert.True(GlobalObjects.OfferFoundToShow);
        Assert.Null(OfferRegistryOperations.GetOfferDetails("Early").NextRunTime);

        Assert.Empty(Start());
    }

    [Fact]
    public void NewEventTrigger_ShowsTheOfferWhoseEventSourceWasRecorded_AGroupsOffersWithTheGroupsDateConfig()
    {
        TestEnvironment.Reset();
        AppNotification oGrouped = Offer("Grouped");
        oGrouped.DateConfig = null;
        UseJson(new AppNotificationS
        {
            AppNotifications = new List<AppNotification> { Offer("Logon", 1) },
            AppNotificationGroups = new List<AppNotificationGroups> { new AppNotificationGroups { DateConfig = new List<DateConfig> { new DateConfig { EventSource = new List<int> { 2 } } }, AppNotification = new List<AppNotification> { oGrouped } } }
        });
        cGlobalSettings.SetUserAppDataRegistryValue(OfferRegistryOperations.strEventSource, "2", RegistryValueKind.String);
        GlobalObjects.bCheckNewEventTrigger = true;

        Assert.Equal("Grouped", Assert.Single(Start()).OfferName);
        Assert.Equal(1, OfferRegistryOperations.GetOfferDetails("Grouped").TotalImpressionsShown);
    }

    [Theory]
    [InlineData("disabled now")]
    [InlineData("do not show again")]
    [InlineData("expired")]
    [InlineData("all impressions shown")]
    [InlineData("day's impressions shown")]
    [InlineData("not due yet")]
    public void Startup_ShowsNothingThatARuleHoldsBack(string rule)
    {
        TestEnvironment.Reset();
        AppNotificationS oNotifications = new AppNotificationS { AppNotifications = new List<AppNotification> { Offer("Summer", 0) } };
        DateConfig oDateConfig = oNotifications.AppNotifications[0].DateConfig[0];
        Action<OfferRegistryOperations> change = x => { };
        switch (rule)
        {
            case "disabled now":
                oNotifications.DisableApplicationNags = new List<DisableApplicationNags> { new DisableApplicationNags { DateConfig = new List<DateConfig> { new DateConfig { StartDateTime = DateTime.Now.AddHours(-1).ToString(sFormat, CultureInfo.InvariantCulture), EndDateTime = DateTime.Now.AddHours(1).ToString(sFormat, CultureInfo.InvariantCulture) } } } };
                break;
            case "do not show again":
                OfferRegistryOperations.UpdateDoNotShowNagsList("Summer", true);
                break;
            case "expired":
                oDateConfig.EndDateTime = DateTime.Now.AddMinutes(-1).ToString(sFormat, CultureInfo.InvariantCulture);
                break;
            case "all impressions shown":
                change = x => { x.MaxNoOfImpressions = 2; x.TotalImpressionsShown = 2; };
                break;
            case "day's impressions shown":
                change = x => { x.MaxNoOfImpressionsInDay = 1; x.TotalImpressionsShownInDay = 1; x.LastRunTime = DateTime.Now.AddMinutes(-5); };
                break;
            case "not due yet":
                change = x => x.NextRunTime = new List<DateTime> { DateTime.Now.AddMinutes(5) };
                break;
        }
        UseJson(oNotifications);
        Store("Summer", change);
        GlobalObjects.bCheckSchedules = true;

        Assert.Empty(Start());
        Assert.False(GlobalObjects.OfferFoundToShow);
    }

    [Fact]
    public void Startup_CountsTheDaysImpressionsAgainOnANewDay()
    {
        TestEnvironment.Reset();
        UseJson(new AppNotificationS { AppNotifications = new List<AppNotification> { Offer("Summer", 0) } });
        Store("Summer", x => { x.MaxNoOfImpressionsInDay = 1; x.TotalImpressionsShownInDay = 1; x.TotalImpressionsShown = 4; x.LastRunTime = DateTime.Now.AddDays(-1); });
        GlobalObjects.bCheckSchedules = true;

        Assert.Single(Start());
        OfferRegistryOperations oStored = OfferRegistryOperations.GetOfferDetails("Summer");
        Assert.Equal(1, oStored.TotalImpressionsShownInDay);
        Assert.Equal(5, oStored.TotalImpressionsShown);
    }

    [Fact]
    public void Startup_ReadsTheValuesOfAnEncryptedFileDecrypted()
    {
        TestEnvironment.Reset();
        AppNotification oOffer = Offer("Summer", 0);
        oOffer.OfferUrl = EncDecOperation.EncryptString("http://127.0.0.1/summer.html");
        UseJson(new AppNotificationS { IsEncrypted = 1, AppNotifications = new List<AppNotification> { oOffer } });
        Store("Summer", x => { });
        GlobalObjects.bCheckSchedules = true;

        Assert.Equal("http://127.0.0.1/summer.html", Assert.Single(Start()).OfferUrl);
    }

    [Fact]
    public void DoHtmlAction_RunsTheClickedElementsActionsTracksThemAndCloses()
    {
        string sFolder = TestEnvironment.Reset();
        string sMarker = Path.Combine(sFolder, "ran");
        AppNotification oOffer = new AppNotification
        {
            OfferName = "Summer",
            TrackOfferUrl = "http://127.0.0.1/track",
            ViewNotifySettings = new ViewNotifySettings
            {
                WebReminderAction = new List<WebReminderAction>
                {
                    new WebReminderAction { WebReminderActionHtmlId = new List<string> { "BtnOK" }, CloseAfterActionPerform = "true", ReminderAcceptOfferActionS = new List<ReminderAcceptOfferActionS>
                    {
                        new ReminderAcceptOfferActionS { ReminderAcceptOfferAction = Path.Combine(sFolder, "missing-program") },
                        new ReminderAcceptOfferActionS { ReminderAcceptOfferAction = "/bin/sh", AppLaunchParams = "-c \"echo ran > '" + sMarker + "'\"", TrackUrlParams = "&step=2" }
                    } },
                    new WebReminderAction { WebReminderActionHtmlId = new List<string> { "btnOther" }, ReminderAcceptOfferActionS = new List<ReminderAcceptOfferActionS> { new ReminderAcceptOfferActionS { ReminderAcceptOfferAction = "/bin/sh", AppLaunchParams = "-c \"echo other > '" + sMarker + "'\"" } } }
                }
            }
        };
        Notifier oNotifier = new Notifier();
        List<string> lstTracked = new List<string>();
        List<object[]> lstPixels = new List<object[]>();
        bool? bClosedMain = null;
        oNotifier.LoadUrlForTrackingSilently += lstTracked.Add;
        oNotifier.FireEventTrackingPixelInThread += (format, args) => lstPixels.Add(args);
        oNotifier.CloseOfferNotice += x => bClosedMain = x;

        oNotifier.DoHtmlAction(ref oOffer, "btnok");

        for (int i = 0; i < 100 && !File.Exists(sMarker); i++)
        {
            Thread.Sleep(100);
        }
        Thread.Sleep(200);
        Assert.Equal("ran", File.ReadAllText(sMarker).Trim());
        Assert.Equal(2, lstTracked.Count);
        Assert.Contains("nagaction=btnok&nagname=summer&step=2", lstTracked[1].ToLower());
        Assert.All(lstPixels, x => Assert.Equal(new object[] { "btnok", "Summer" }, x));
        Assert.True(bClosedMain);
    }

    [Fact]
    public void DoHtmlAction_DownloadsAnInstallerFromAnHttpActionWithTheCampaign()
    {
        TestEnvironment.Reset();
        using (LoopbackServer oServer = new LoopbackServer())
        {
            oServer.Add("setup_x.sh", "exit 0\n");
            AppNotification oOffer = new AppNotification
            {
                OfferName = "Summer",
                ViewNotifySettings = new ViewNotifySettings { WebReminderAction = new List<WebReminderAction> { new WebReminderAction { WebReminderActionHtmlId = new List<string> { "get" }, ReminderAcceptOfferActionS = new List<ReminderAcceptOfferActionS> { new ReminderAcceptOfferActionS { ReminderAcceptOfferAction = oServer.Url + "setup_x.sh", AppendParamsToInstaller = "true" } } } } }
            };
            bool bClosed = false;
            Notifier oNotifier = new Notifier();
            oNotifier.CloseOfferNotice += x => bClosed = true;

            oNotifier.DoHtmlAction(ref oOffer, "get");

            Assert.Equal("exit 0\n", File.ReadAllText(Path.Combine(cGlobalSettings.DownloadFolder, "setup_x.sh")));
            Assert.True(oServer.WasAsked("GET", "setup_x.sh?utm_source="));
            Assert.False(bClosed);
        }
    }

    [Fact]
    public void JSParameters_ReadRegistryValuesValidateAndSplitThem()
    {
        TestEnvironment.Reset();
        Registry.CurrentUser.CreateSubKey(TestEnvironment.RegistryKeyNoHive + @"\js").SetValue("Ver", "1.2|3.4||5.6");
        JavaScriptsToCall oJs = new JavaScriptsToCall { IsRegistry = "true", RegistryHive = "HKCU", ValidateAllParameters = "true", ValueSepratorStrings = new[] { "|" }, ValueCountLimit = 2, JSFunctionParameters = new[] { TestEnvironment.RegistryKeyNoHive + @"\js\Ver", TestEnvironment.RegistryKeyNoHive + @"\js\Missing" } };
        Notifier oNotifier = new Notifier();

        List<string> lstValues = oNotifier.GetJSParameters(oJs.RegistryHive, oJs, null, false);
        Assert.Equal(new[] { "1.2|3.4||5.6", "" }, lstValues);
        Assert.False(oNotifier.ValidateJSParameters(oJs, lstValues));
        oJs.ValidateAllParameters = "false";
        Assert.True(oNotifier.ValidateJSParameters(oJs, lstValues));
        Assert.False(oNotifier.ValidateJSParameters(oJs, new List<string> { "", "" }));
        Assert.Equal(new[] { "1.2", "3.4" }, oNotifier.GetJSParameters(oJs.RegistryHive, oJs, null, true));
        oJs.ValueCountLimit = 0;
        Assert.Equal(new[] { "1.2", "3.4", "5.6" }, oNotifier.GetStringSplitValues("1.2|3.4||5.6", oJs));
    }
}
