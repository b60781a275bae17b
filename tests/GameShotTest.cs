/*
 * Drives the hall's game and test entries through their screenshot pop-ups against a fake backend,
 * checking which resource files are downloaded, kept or deleted. Each test signs in with its own
 * phone number, and App.Backend holds the md5 answers and failing routes that the downloads meet.
 * OpenGameShot waits for the buy states to load before clicking and then for the next button, so
 * the checks that follow start with the pop-up open.
 */
using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameShotTest
{
    /// <summary>
    /// The path is appended with no separator, so callers pass it relative to gPersistentDataPath,
    /// as in sprite/knowthetriangle.
    /// </summary>
    static string Local(string path) { return PathTool.gPersistentDataPath + path; }

    /// <summary>The game's download mark in the hall, hidden or not.</summary>
    static bool Marked() { return TwoPackCtl.instance.transform.Find("KnowTheTriangle/download").gameObject.activeSelf; }

    /// <summary>Clicks the game, free for a signed-in child, in the hall and waits for its screenshot's next button.</summary>
    static void OpenGameShot()
    {
        // The result of Until is asserted, so a timeout fails here instead of at a later check.
        Assert.True(App.Until(() => StudentInfo.Get().mGameBuyState.Count > 0));
        App.Click("Twopack/KnowTheTriangle");
        Assert.True(App.Until(() => App.Shows("GameShot/mNext")));
    }

    [Fact]
    public void GameShotBringsTheBundlesUpToDateHidesTheHallsMarkShowsTheShotAndNextOpensTheGame()
    {
        using (new App(phone: "13500000001"))
        {
            // A local sprite with altered contents and a manifest whose md5 answer is null set up
            // two cases: the sprite is replaced by the server's bytes, the manifest is left as
            // written.
            Directory.CreateDirectory(Path.GetDirectoryName(Local("sprite/knowthetriangle")));
            File.WriteAllText(Local("sprite/knowthetriangle"), "changed");
            File.WriteAllText(Local("prefab/knowthetriangle.manifest"), "not listed");
            App.Backend.Md5Answers["prefab/knowthetriangle.manifest"] = null;
            Assert.True(Marked());
            OpenGameShot();
            Assert.False(App.Shows("Twopack"));
            Assert.False(Marked());
            Assert.Equal("KnowTheTriangle", Host.Find("GameShot/mBg").GetComponent<RawImage>().texture.name);
            Assert.True(File.Exists(Local("screenshort/knowthetriangle")));
            // The expected bytes come from the backend's resource address for the current
            // Application.version.
            Assert.Equal(new WebClient().DownloadData("http://api.example/res/" + Application.version + "/sprite/knowthetriangle"), File.ReadAllBytes(Local("sprite/knowthetriangle")));
            Assert.Equal("not listed", File.ReadAllText(Local("prefab/knowthetriangle.manifest")));
            // The low-volume tip appears while the shot is open, with no device volume set in this
            // test.
            Assert.True(App.Until(() => App.Shows("TipServer")));
            Assert.Contains("音量较小", App.Tip());
            App.Click("GameShot/mNext");
            Assert.False(PopUIManager.IsShow(PopEnum.GameShot));
            Assert.Equal("KnowTheTriangle", Global.instance.mCurrentGame.name);
        }
    }

    [Fact]
    public void ADownloadWithTheWrongMd5IsTippedAndDeletedAndCloseReturnsToTheHallStillMarked()
    {
        using (new App(phone: "13500000002"))
        {
            // Volumes arrive as strings, as a device callback would send them.
            Global.instance.GetMaxDeviceVolume("1");
            Global.instance.GetCurDeviceVolume("0.8");
            // The sound file is expected not to match this answer: it is deleted with a tip naming
            // it, while its manifest stays.
            App.Backend.Md5Answers["sound/knowthetriangle"] = "0123456789abcdef0123456789abcdef";
            OpenGameShot();
            Player.Run(0.2f);
            Assert.Equal("下载sound/knowthetriangle数据错误", App.Tip());
            Assert.False(File.Exists(Local("sound/knowthetriangle")));
            Assert.True(File.Exists(Local("sound/knowthetriangle.manifest")));
            App.Click("GameShot/mClose");
            Assert.False(PopUIManager.IsShow(PopEnum.GameShot));
            // After closing, the hall still shows the download mark for the game.
            Assert.True(App.Shows("Twopack/KnowTheTriangle/download"));
            // Even with the resource list route failing, opening again brings the sound file.
            App.Backend.Failing.Add("/api/Resource/Resources");
            OpenGameShot();
            Assert.True(File.Exists(Local("sound/knowthetriangle")));
        }
    }

    [Fact]
    public void TheHallsTestSystemShotBringsItsBundlesAndNextOpensTheTestWithItsClassAndLevel()
    {
        using (new App(phone: "13500000003"))
        {
            // The test entry opens TrainShot instead of GameShot, and its screenshot and prefab
            // are named by class and level, here 1_1.
            App.Click("Twopack/test");
            Assert.True(App.Until(() => App.Shows("TrainShot/mNext")));
            Assert.True(File.Exists(Local("screenshort/1_1")));
            Assert.True(File.Exists(Local("prefab/testsystem_1_1")));
            App.Click("TrainShot/mNext");
            Assert.False(PopUIManager.IsShow(PopEnum.TrainShot));
            Assert.Equal(SceneBaseEnum.TestSystem, SceneManager.Get().Current.Scene);
        }
    }
}
