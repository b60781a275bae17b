/*
 * Tests the smaller popups: About, the tip, account cancellation, joining the activity, the
 * teacher QR code and the APK update. Native calls are recorded in AndroidJavaObject.Calls. The
 * tests read entry 1 of a call as the method name and the first element of entry 2 as its
 * argument, and LastCall returns the newest call.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTest
{
    static object[] LastCall() { return AndroidJavaObject.Calls.Last(); }

    [Fact]
    public void AboutFromTheParentCentreLoadsItsPagesUntilTheFirstMissShowsTheVersionAndBackClosesIt()
    {
        using (new App(phone: "13500000005"))
        {
            ParentTest.OpenParentCentre();
            App.Click("Setting/about");
            // Pages load one by one until the first missing one. The wait is for the third page
            // (#2), after which exactly three images are present.
            Assert.True(App.Until(() => App.Shows("context/jpg#2")));
            Player.Run(0.5f);
            Assert.Equal(3, Host.Find("About/scroll/context").GetComponentsInChildren<RawImage>().Length);
            Assert.Equal("版本号：V" + Application.version, App.Text("versionTxt"));
            Host.Click("About/btnReturn");
            // Return closes with a delay: the popup is still shown 0.1 s after the click and gone
            // 0.2 s later.
            Player.Run(0.1f);
            Assert.True(PopUIManager.IsShow(PopEnum.About));
            Player.Run(0.2f);
            Assert.False(PopUIManager.IsShow(PopEnum.About));
        }
    }

    [Fact]
    public void AboutWithoutPagesGoesAway()
    {
        using (new App())
        {
            // With no pages the first load already misses, and the popup removes itself.
            App.Backend.AboutPages = 0;
            PopUIManager.Open(PopEnum.About);
            Assert.True(App.Until(() => !App.Shows("About")));
        }
    }

    [Fact]
    public void TipPopupClosesAndOnTimeoutReturnsThroughTheTitleBar()
    {
        using (new App(phone: "13500000004"))
        {
            ((PopTipCtl)PopUIManager.Open(PopEnum.PopTip)).SetMsg("休息一下");
            Player.Run(0.5f);
            Assert.StartsWith("sleep_animation_", Host.Find("PopTip/RawImage").GetComponent<Image>().sprite.name);
            App.Click("PopTip/ok");
            Assert.False(PopUIManager.IsShow(PopEnum.PopTip));
            ApkInfo.g_begin_scene = SceneEnum.KnowTheTriangle;
            // With a game scene open from g_begin_scene, the timeout form of the tip closes back
            // to the hall and removes the game canvas.
            SceneManager.Get().OpenGame();
            ((PopTipCtl)PopUIManager.Open(PopEnum.PopTip)).SetMsg("时间到了", true);
            App.Click("PopTip/close");
            Assert.False(App.Shows("CanvasScene/KnowTheTriangle"));
            Assert.Equal(SceneBaseEnum.Twopack, SceneManager.Get().Current.Scene);
        }
    }

    [Fact]
    public void CancelAccountFromTheParentCentreCallsOnlyAfterTheAgreement()
    {
        using (new App(phone: "13500000006"))
        {
            ParentTest.OpenParentCentre();
            App.Click("Setting/cancel");
            // Calling before ticking the agreement only shows a tip. After agree, the native call
            // receives the number.
            App.Click("plane/call");
            Assert.Equal("请阅读了解风险，并点选确定", App.Tip());
            App.Click("plane/agree");
            App.Click("plane/call");
            Assert.Equal(new object[] { "CancelAccountTakePhone", "4000000000" }, new[] { LastCall()[1], ((object[])LastCall()[2])[0] });
        }
    }

    [Fact]
    public void JoinActivityFromTheHallTipsWithoutWeChatAndOtherwiseOpensTheMiniProgram()
    {
        using (new App(phone: "13500000008"))
        {
            Global.instance.WeChatInstallCheckCallBack("false");
            App.Click("Twopack/activity");
            App.Click("JoinActivity/join");
            Assert.Equal("请安装微信", App.Tip());
            // The install check arrives as a string. false makes the join tip, while TRUE lets it
            // open the mini program through the native side.
            Global.instance.WeChatInstallCheckCallBack("TRUE");
            App.Click("Twopack/activity");
            App.Click("JoinActivity/join");
            Assert.Equal("OpenWeChatSmallProgram", LastCall()[1]);
        }
    }

    [Fact]
    public void TeacherQrCodeFromTheParentCentreWritesThePngAndHandsItsPathOn()
    {
        using (new App(phone: "13500000007"))
        {
            ParentTest.OpenParentCentre();
            App.Click("Setting/teacher");
            App.Click("TeacherQrCode/save");
            string png = Path.Combine(Application.persistentDataPath, "老师二维码.png");
            // The PNG written to persistentDataPath must load as an image, and its full path is
            // passed to the native save call.
            Assert.True(new Texture2D(2, 2).LoadImage(File.ReadAllBytes(png)));
            Assert.Equal(new object[] { "saveQRCode", png }, new[] { LastCall()[1], ((object[])LastCall()[2])[0] });
            App.Click("TeacherQrCode/close");
            Assert.False(PopUIManager.IsShow(PopEnum.TeacherQrCode));
        }
    }

    [Fact]
    public void ApkUpdateShowsTheVersionHandsTheFileOnAndHidesCloseWhenForced()
    {
        using (new App())
        {
            var pop = (PopUpdateApkCtl)PopUIManager.Open(PopEnum.UpdateApk);
            pop.SetData(new toc_data_updateapk { Version = "1.2.0", Introduction = "新内容", FilePath = "http://api.example/res/app.apk" });
            Assert.Equal("新内容", App.Text("UpdateApk/Introduction"));
            App.Click("UpdateApk/Update");
            Assert.Equal(new object[] { "UpdateApk", "http://api.example/res/app.apk" }, new[] { LastCall()[1], ((object[])LastCall()[2])[0] });
            // SetData can be called again on the open popup, and forced updating hides the close
            // button.
            pop.SetData(new toc_data_updateapk { Version = "1.2.0", ForcedUpdating = true });
            Assert.False(App.Shows("UpdateApk/Close"));
        }
    }
}
