using System.IO;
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
            // The update ini is read lower-cased.
            Assert.Equal(oServer.Url + "notifier_new.exe", oUpdate.UpdateUrl);
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", oUpdate.UpdateSha1);
            Assert.Equal(Path.Combine(cGlobalSettings.GetUpdatePath(), "notifier_new.exe"), oUpdate.LocalDownloadPath);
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
    public void CheckDownloadedUpdate_AcceptsOnlyTheFileOfTheGivenSha1()
    {
        string sPath = Path.Combine(TestEnvironment.Reset(), "notifier_new.exe");
        File.WriteAllText(sPath, "abc");
        cUpdator oUpdator = new cUpdator();

        Assert.True(oUpdator.CheckDownloadedUpdate(new cUpdateDetails { LocalDownloadPath = sPath, UpdateSha1 = "A9993E364706816ABA3E25717850C26C9CD0D89D" }));
        Assert.False(oUpdator.CheckDownloadedUpdate(new cUpdateDetails { LocalDownloadPath = sPath, UpdateSha1 = "0000000000000000000000000000000000000000" }));
    }
}
