using System.IO;
using System.Linq;
using notifierlib;
using Xunit;

/// <summary>
/// The update check against a loopback update server, and the SHA-1 check of a download.
/// </summary>
public class UpdateTests
{
    [Fact]
    public void CheckForUpdate_FindsItselfUpToDateOrANewerNotifier()
    {
        TestEnvironment.Reset();
        using (LoopbackServer oServer = new LoopbackServer())
        {
            cGlobalSettings.UPDATELINK = oServer.Url + "ntfrupdate.ini";
            oServer.Add("ntfrupdate.ini", "[application]\nprogram_version=1.0.0.0\n");
            cUpdator oUpToDate = new cUpdator();
            Assert.Equal(cClientEnum.eUpdateStatus.NoUpdatesAvailable, oUpToDate.CheckForUpdate(false));
            Assert.Empty(oUpToDate.LsUpdates);

            oServer.Add("ntfrupdate.ini", "[application]\nprogram_version=1.0.0.1\nprogram_url=" + oServer.Url + "Notifier_New.exe\nprogram_size=3\nhash=A9993E364706816ABA3E25717850C26C9CD0D89D\nopen_browser=0\nis_mandatory=0\n");
            cUpdator oNewer = new cUpdator();
            Assert.Equal(cClientEnum.eUpdateStatus.BackgroundApplicationsUpdatesAvailable, oNewer.CheckForUpdate(false));
            cUpdateDetails oUpdate = Assert.Single(oNewer.LsUpdates);
            Assert.Equal(oServer.Url + "Notifier_New.exe", oUpdate.UpdateUrl);
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", oUpdate.UpdateSha1);
            Assert.Equal(Path.Combine(cGlobalSettings.GetUpdatePath(), "Notifier_New.exe"), oUpdate.LocalDownloadPath);
            Assert.Equal((int)cClientEnum.eUpdateType.AppUpdate, oUpdate.UpdateType);
        }
    }

    [Fact]
    public void CheckForUpdate_ReportsAnUnreachableServer()
    {
        TestEnvironment.Reset();
        cGlobalSettings.UPDATELINK = string.Format("http://127.0.0.1:{0}/ntfrupdate.ini", TestEnvironment.FreePort());

        Assert.Equal(cClientEnum.eUpdateStatus.NoInternetConnection, new cUpdator().CheckForUpdate(false));
    }

    [Fact]
    public void StartDownloadUpdates_RaisesItsStartEvent_AndRetriesADownloadThatFailsItsSha1()
    {
        TestEnvironment.Reset();
        using (LoopbackServer oServer = new LoopbackServer())
        {
            cGlobalSettings.UPDATELINK = oServer.Url + "ntfrupdate.ini";
            oServer.Add("notifier_new.exe", "abc");
            oServer.Add("ntfrupdate.ini", "[application]\nprogram_version=1.0.0.1\nprogram_url=" + oServer.Url + "notifier_new.exe\nprogram_size=3\nhash=0000000000000000000000000000000000000000\nopen_browser=0\nis_mandatory=0\n");
            cUpdator oUpdator = new cUpdator();
            int iStarted = 0;
            oUpdator.oShowUpdateTotalInitializedEvent += (x, y) => iStarted++;
            oUpdator.CheckForUpdate(false);
            // The check made after the failed tries finds nothing newer, which ends them.
            oServer.Add("ntfrupdate.ini", "[application]\nprogram_version=1.0.0.0\n");

            Assert.False(oUpdator.StartDownloadUpdates());

            Assert.True(iStarted > 1);
            Assert.True(oServer.Requests.Count(x => x.StartsWith("GET /notifier_new.exe")) > 1);
        }
    }

    [Fact]
    public void CheckDownloadedUpdate_AcceptsOnlyTheFileOfTheGivenSha1()
    {
        string sPath = Path.Combine(TestEnvironment.Reset(), "notifier_new.exe");
        File.WriteAllText(sPath, "abc");
        cUpdator oUpdator = new cUpdator();

        Assert.True(oUpdator.CheckDownloadedUpdate(new cUpdateDetails { LocalDownloadPath = sPath, UpdateSha1 = "A9993E364706816ABA3E25717850C26C9CD0D89D" }));
        Assert.False(oUpdator.CheckDownloadedUpdate(new cUpdateDetails { LocalDownloadPath = sPath, UpdateSha1 = "0000000000000000000000000000000000000000" }));
    }
}
