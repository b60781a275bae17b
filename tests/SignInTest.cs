/*
 * Tests start-up and sign-in: the contract, the bundle check, the update prompt, code sign-in with
 * the referral step, guest play, the course stage choice and the back key. Tests that restart pass
 * the first App's Folder to a second App, so stored prefs and files carry over. App.Known creates
 * a backend user beforehand. SignIn reads the code the backend sent unless a code is given.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SignInTest
{
    static void AcceptContract()
    {
        App.Click("Contract/Toggle");
        App.Click("Contract/Yes");
    }

    /// <summary>Asks a code for the phone, then signs in with what the backend sent (or with the given code).</summary>
    static void SignIn(string phone, string code = null)
    {
        Host.Type("phone_number", phone);
        App.Click("get_number");
        // The label changes to a bracketed countdown once the code request has gone through.
        Assert.True(App.Until(() => App.Text("get_number/Text").StartsWith("(")));
        Host.Type("phone_accept", code ?? App.Backend.Codes[phone]);
        App.Click("login_register/Button");
    }

    [Fact]
    public void StartShowsLoginUnderTheContractWithTheDefaultBundlesChecked()
    {
        string bundle;
        using (var app = new App())
        {
            Assert.Equal(SceneBaseEnum.Login, SceneManager.Get().Current.Scene);
            Assert.True(PopUIManager.IsShow(PopEnum.Contract));
            Assert.False(PopUIManager.IsShow(PopEnum.UpdateApk));
            bundle = PathTool.gPersistentDataPath + "sprite/online_sprite";
            Assert.True(File.Exists(bundle));
            // Writing 7 bytes over the bundle makes it differ. A restart on the same folder must
            // replace it, which the wait sees as more than 10 bytes.
            File.WriteAllText(bundle, "changed");
            using (new App(app.Folder))
                Assert.True(App.Until(() => File.ReadAllBytes(bundle).Length > 10));
        }
    }

    [Fact]
    public void OnlyANewerApkOnTheServerOpensTheUpdatePopupThatBackDoesNotClose()
    {
        App.Backend.ApkVersion = "1.0.9";
        try
        {
            using (new App())
                Assert.False(App.Until(() => PopUIManager.IsShow(PopEnum.UpdateApk), 2));
            App.Backend.ApkVersion = "1.2.0";
            using (new App())
            {
                Assert.True(App.Until(() => PopUIManager.IsShow(PopEnum.UpdateApk)));
                Assert.Equal("1.2.0", App.Text("UpdateApk/Version"));
                // Escape does not close the update popup.
                Player.Press(KeyCode.Escape);
                Player.Run(0.5f);
                Assert.True(PopUIManager.IsShow(PopEnum.UpdateApk));
            }
        }
        finally
        {
            // The server version is put back for the other tests.
            App.Backend.ApkVersion = Application.version;
        }
    }

    [Fact]
    public void ContractNeedsItsTickOpensTheAgreementsAndStoresTheFlag()
    {
        using (new App())
        {
            App.Click("Contract/Yes");
            Assert.Contains("勾选同意", App.Tip());
            App.Click("Contract/Look");
            Assert.True(PopUIManager.IsShow(PopEnum.UserAccount));
            App.Click("UserAccount/Close");
            App.Click("Contract/LookProtect");
            App.Click("UserAccountProtect/Close");
            Assert.False(PopUIManager.IsShow(PopEnum.UserAccount) || PopUIManager.IsShow(PopEnum.UserAccountProtect));
            AcceptContract();
            Assert.False(PopUIManager.IsShow(PopEnum.Contract));
            // Accepting stores the contract flag in the prefs.
            Assert.True(PrefsPort.GetIsPopContract());
        }
        using (new App())
        {
            // A fresh App shows the contract again, and refusing it requests quit.
            App.Click("Contract/No");
            Assert.True(Player.QuitRequested);
        }
    }

    [Fact]
    public void NewUserSignsInThroughTheReferralStepAfterTheErrorTipsAndTheHallAsksTheFirstProfile()
    {
        using (new App())
        {
            AcceptContract();
            // Each missing field is refused with its own tip.
            App.Click("login_register/Button");
            Assert.Equal("请填写电话号码！", App.Tip());
            Host.Type("phone_number", "13900000001");
            App.Click("login_register/Button");
            Assert.Equal("请填写验证码", App.Tip());
            App.Click("get_number");
            // Asking for a code before signing in starts the 60 s countdown label.
            Assert.True(App.Until(() => App.Text("get_number/Text") == "(60S)后获取"));
            SignIn("13900000001", "0");
            Assert.Equal("验证码错误", App.Tip());
            // With registration failing, the network tip is shown and the mask is removed, so the
            // form takes the next click.
            App.Backend.Failing.Add("/api/UserInfo/Register");
            SignIn("13900000001");
            Assert.Equal("网络请求失败", App.Tip());
            Assert.False(App.Shows("Login/mMask"));
            App.Backend.Failing.Clear();
            // The phone and code are still typed, so one click signs in and reaches the referral
            // step, whose button reads skip.
            App.Click("login_register/Button");
            Assert.True(App.Until(() => App.Text("login_register/Button/Text") == "跳过"));
            // 1.5 s lets the referral step finish appearing before it is used.
            Player.Run(1.5f);
            Host.Type("recommend_number", "NOPE");
            App.Click("login_register/Button");
            Assert.Equal("推荐码无效", App.Tip());
            App.Backend.Failing.Add("/api/ReferralCode/BindingReferralCode");
            App.Click("login_register/Button");
            Assert.Equal("网络请求失败", App.Tip());
            Assert.False(App.Shows("Login/mMask"));
            App.Backend.Failing.Clear();
            Host.Type("recommend_number", "KIDS2026");
            App.Click("login_register/Button");
            Assert.True(App.Until(() => App.Shows("Twopack")));
            Assert.True(App.Until(() => PopUIManager.IsShow(PopEnum.CourseSelect)));
            // A new user in the hall gets the stage choice, then the first profile form with no
            // close button.
            Assert.True(App.Until(() => PopUIManager.IsShow(PopEnum.ModifyInfo)));
            Player.Run(0.1f);
            Assert.False(App.Shows("ModifyInfo/close"));
            // The phone is stored for the next automatic sign-in.
            Assert.Equal("13900000001", PrefsPort.GetAutoLoginPhone());
        }
    }

    [Fact]
    public void EmptyReferralSkipsToTheHallOfTheGameType()
    {
        using (new App())
        {
            // GameType 2 makes the skip land in the Threepack hall.
            PlayerPrefs.SetInt("GameType", 2);
            AcceptContract();
            SignIn("13900000002");
            Assert.True(App.Until(() => App.Text("login_register/Button/Text") == "跳过"));
            Player.Run(1.5f);
            App.Click("login_register/Button");
            Assert.True(App.Until(() => App.Shows("Threepack")));
        }
    }

    [Fact]
    public void KnownUserGoesStraightInAndTheNextStartSignsInWithoutTheLoginUI()
    {
        Backend.User user = App.Known("13900000003", 0);
        using (var app = new App())
        {
            AcceptContract();
            SignIn(user.Phone);
            Assert.True(App.Until(() => App.Shows("Twopack")));
            Player.Run(0.5f);
            // A known user is asked neither for the stages nor for the profile.
            Assert.False(PopUIManager.IsShow(PopEnum.CourseSelect) || PopUIManager.IsShow(PopEnum.ModifyInfo));
            using (new App(app.Folder))
            {
                // The restart signs in from the stored phone and never shows the login form.
                Assert.True(App.Until(() => App.Shows("Twopack")));
                Assert.False(App.Shows("login_register"));
                Assert.Equal(user.Id, StudentInfo.Get().userid);
            }
        }
    }

    [Fact]
    public void GuestSeesTheCourseStagesUntilOneIsChosenAndIsAskedToBuyTheGame()
    {
        using (var app = new App())
        {
            AcceptContract();
            App.Click("experience_button");
            Assert.True(App.Until(() => PopUIManager.IsShow(PopEnum.CourseSelect)));
            // A guest has user id -1, and the device id is registered with the backend as a
            // visitor.
            Assert.Equal(-1, StudentInfo.Get().userid);
            Assert.Contains(SystemInfo.deviceUniqueIdentifier, App.Backend.Visitors);
            Assert.Equal("L1基础课程", App.Text("t2/Label"));
            App.Click("t2");
            Assert.False(PopUIManager.IsShow(PopEnum.CourseSelect));
            // Choosing the second stage sets age level and station to 1, opens no exchange and
            // stores touries as 1.
            Assert.Equal(new[] { 1, 1 }, new[] { TwoPackCtl.instance.mAgeLevel, TwoPackCtl.instance.mStation });
            Assert.False(PopUIManager.IsShow(PopEnum.ActivityConvert));
            Assert.Equal(1, PlayerPrefs.GetInt("touries"));
            using (new App(app.Folder))
            {
                App.Click("experience_button");
                Assert.True(App.Until(() => App.Shows("Twopack")));
                Player.Run(1);
                // On a restart the guest goes straight to the hall without the stage choice, and
                // starting a game opens the buy popup.
                Assert.False(PopUIManager.IsShow(PopEnum.CourseSelect));
                App.Click("Twopack/KnowTheTriangle");
                Assert.True(PopUIManager.IsShow(PopEnum.PayGame));
            }
        }
    }

    [Fact]
    public void SkippingTheStagesSetsTheFirstAndOpensTheExchangeForItsUsers()
    {
        Backend.User user = App.Known("13900000004", 1, true);
        using (new App())
        {
            AcceptContract();
            SignIn(user.Phone);
            Assert.True(App.Until(() => PopUIManager.IsShow(PopEnum.CourseSelect)));
            App.Click("CourseSelect/Button");
            Assert.False(PopUIManager.IsShow(PopEnum.CourseSelect));
            // Skipping sets age level 0 and, for this user, opens the exchange popup.
            Assert.Equal(0, TwoPackCtl.instance.mAgeLevel);
            Assert.True(PopUIManager.IsShow(PopEnum.ActivityConvert));
            Assert.Equal("L1基础课程", App.Text("ActivityConvert/Title"));
        }
    }

    [Fact]
    public void ChoosingOrSkippingTheStagesInTheThreepackHallOpensTheExchange()
    {
        Backend.User user = App.Known("13900000005", 1, true);
        // The static hall instance is cleared so that none left by an earlier test is seen.
        TwoPackCtl.instance = null;
        using (var app = new App())
        {
            PlayerPrefs.SetInt("GameType", 2);
            AcceptContract();
            SignIn(user.Phone);
            Assert.True(App.Until(() => PopUIManager.IsShow(PopEnum.CourseSelect)));
            App.Click("t2");
            Assert.True(PopUIManager.IsShow(PopEnum.ActivityConvert));
            using (new App(app.Folder))
            {
                Assert.True(App.Until(() => PopUIManager.IsShow(PopEnum.CourseSelect)));
                App.Click("CourseSelect/Button");
                // In the Threepack hall both choosing and skipping open the exchange.
                Assert.True(App.Shows("Threepack"));
                Assert.True(PopUIManager.IsShow(PopEnum.ActivityConvert));
            }
        }
    }

    [Fact]
    public void BackClosesTheNewestPopupAndTwoQuickPressesOnLoginQuit()
    {
        using (new App())
        {
            App.Click("Contract/Look");
            Player.Press(KeyCode.Escape);
            Player.Run(0.5f);
            // Escape closes only the newest popup, the agreement, and leaves the contract open.
            Assert.False(PopUIManager.IsShow(PopEnum.UserAccount));
            Assert.True(PopUIManager.IsShow(PopEnum.Contract));
            AcceptContract();
            Player.Press(KeyCode.Escape);
            Player.Run(3);
            Player.Press(KeyCode.Escape);
            Player.Run(0.5f);
            // Presses 3 s apart do not quit; two presses within 0.5 s do.
            Assert.False(Player.QuitRequested);
            Player.Press(KeyCode.Escape);
            Player.Run(0.5f);
            Assert.True(Player.QuitRequested);
        }
    }
}
