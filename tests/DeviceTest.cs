/*
 * Exercises device-facing behaviour inside an App fixture: the DBUtil writers and region readers
 * against the local database, a box that follows a Spine hand bone, iOS callbacks delivered by
 * name to CameraAlbumController, the loading overlay's handling of Escape, and Global's idle
 * tracking and device callbacks. Each test opens its own App in a using block, so state set
 * through singletons such as Global.instance or ApkInfo.g_begin_scene lasts only for that test.
 * Time moves only through Player.Run and Player.Step, and the assertions read the state those
 * calls leave behind.
 */
using System.IO;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DeviceTest
{
    /// <summary>The columns of user 9001's rows, joined by '|', the rows by ';'.</summary>
    static string Row(string table, params string[] columns)
    {
        // The condition pair selects userid 9001, the id every write in the first test uses;
        // values are read by position, so each joined row follows the order of the columns
        // argument.
        var reader = DBManager.dbInstance.SelectData(table, columns, new[] { "userid", "9001" });
        var rows = new System.Collections.Generic.List<string>();
        while (reader.Read())
        {
            var values = new string[columns.Length];
            // ToString turns boolean columns into True or False, which is why the expected strings
            // hold those words.
            for (int i = 0; i < columns.Length; i++) values[i] = reader.GetValue(i).ToString();
            rows.Add(string.Join("|", values));
        }
        // No matching rows give an empty string; two medal rows come out as 1|0;2|1.
        return string.Join(";", rows);
    }

    [Fact]
    public void DBUtilWritesItsRowsAndReadsTheSeedRegions()
    {
        using (new App())
        {
            // Each insert is followed by its update, so the assertions below see only the updated
            // values.
            DBUtil.InsertDBUserInfo(9001, "139", true, "小明", false);
            DBUtil.UpdateDBUserInfo("小红", false, true, 9001);
            DBUtil.InsertDBStudentInfo(9001, "139", "小明", "2020-01-01", 1, 2);
            DBUtil.UpdateDBStudentInfo("小红", "2021-02-02", 0, 4, 9001);
            DBUtil.InsertDBUserSetInfo(9001, "139", 1, 0, 0, 1, 0, 0, 0);
            DBUtil.UpdateDBUserSetInfo(0, 1, 1, 0, 2, 3, 1, 9001);
            // Both medals start at state 0 and only medal 2 is set to 1, showing the update
            // touches a single row.
            DBUtil.InsertDBMedalInfo(9001, 1, 0);
            DBUtil.InsertDBMedalInfo(9001, 2, 0);
            DBUtil.UpdateDBMedal(2, 1, 9001);
            // Course rows are written straight through DBManager, every value as a string, in the
            // order user id, game name, state.
            DBManager.dbInstance.InsertValues("courseinfo", new[] { "9001", "OnePack", "0" });
            DBManager.dbInstance.InsertValues("courseinfo", new[] { "9001", "KnowTheTriangle", "0" });
            DBUtil.UpdateDBCourseInfo("KnowTheTriangle", 1, 9001);
            Assert.Equal("小红|False|True", Row("userinfo", "name", "newuser", "exchange"));
            Assert.Equal("2021-02-02|0|4", Row("studentinfo", "birthday", "gender", "headportrait"));
            Assert.Equal("0|1|3", Row("usersetinfo", "bgm", "mode", "learnrate"));
            Assert.Equal("1|0;2|1", Row("medalinfo", "medalno", "state"));
            Assert.Equal("OnePack|0;KnowTheTriangle|1", Row("courseinfo", "gameenum", "state"));
            // The region readers use seed data that nothing here inserts; the city map is keyed by
            // city code, and the county lookup takes both the province and the city code.
            Assert.Equal(3, DBUtil.SelectDBProvinceData().Count);
            Assert.Equal("深圳市", DBUtil.SelectDBCityData("44")["4403"]);
            Assert.Equal(new[] { "罗湖区", "福田区" }, DBUtil.SelectDBCountyData("44", "4403").Values);
        }
    }

    [Fact]
    public void TheBoxFollowsTheHandBoneEveryFrameAndTheTimeScaleReachesTheAnimation()
    {
        using (new App())
        {
            // The begin scene must be set before OpenGame so that the triangle game is the one
            // opened.
            ApkInfo.g_begin_scene = SceneEnum.KnowTheTriangle;
            SceneManager.Get().OpenGame();
            Player.Run(0.1f);
            var spine = Host.Find("KnowTheTriangle/role").GetComponent<SkeletonGraphic>();
            RectTransform box = Host.Find("role/box").GetComponent<RectTransform>();
            // The box already holds its offset, rotation and scale after the first 0.1 seconds.
            Assert.Equal(new Vector3(110, 20, 0), box.anchoredPosition3D);
            Assert.Equal(new Vector3(0, 0, 30), box.localEulerAngles);
            Assert.Equal(new Vector3(1.5f, 0.5f, 1), box.localScale);
            // After a single Step the box x reads 170 and the animation's TimeScale reads 2, so
            // both the bone position and mTimeScale are picked up each frame.
            spine.Skeleton.FindBone("hand").WorldX = 80;
            spine.GetComponent<SpineAnchorTest>().mTimeScale = 2;
            Player.Step();
            Assert.Equal(170, box.anchoredPosition.x);
            Assert.Equal(2, spine.AnimationState.TimeScale);
        }
    }

    [Fact]
    public void TheIOSCallbacksReachTheirSubscribersAndGlobal()
    {
        using (new App())
        {
            string path = null, weChat = null, aliPay = null;
            CameraAlbumController.instance.UpLoadEvent += p => path = p;
            CameraAlbumController.instance.WeChatPayCallback += r => weChat = r;
            CameraAlbumController.instance.ApiPayiOSCallback += r => aliPay = r;
            // Each pair is a method name and a string argument sent to the CameraAlbumController
            // object, as a native plugin would; together they also leave the tip asking to install
            // WeChat.
            foreach (string[] m in new[] { new[] { "Message", "a.png" }, new[] { "iOSWeChatPayCallback", "1" }, new[] { "iOSApiPayCallback", "{}" }, new[] { "CallBackProgram", "0" } })
                Player.Message("CameraAlbumController", m[0], m[1]);
            Player.Run(0.1f);
            // The upload name reaches its subscriber prefixed with persistentDataPath and a slash;
            // both pay results pass through unchanged.
            Assert.Equal(new[] { Application.persistentDataPath + "/a.png", "1", "{}" }, new[] { path, weChat, aliPay });
            Assert.Equal("请先安装微信", App.Tip());
            // The saved file has a fixed name under persistentDataPath, checked only after a 0.1
            // second run.
            CameraAlbumController.instance.SavePhoto(new Texture2D(4, 4));
            Player.Run(0.1f);
            Assert.True(File.Exists(Application.persistentDataPath + "/二维码.png"));
        }
    }

    [Fact]
    public void TheLoadingOverlaySwallowsBackForFiveSecondsThenBackHidesIt()
    {
        using (new App())
        {
            // An Escape pressed in the first second leaves the overlay showing; one pressed after
            // 5.5 seconds in total hides it.
            Global.instance.ShowLoading();
            Player.Press(KeyCode.Escape);
            Player.Run(1);
            Assert.True(App.Shows("loadimg"));
            Player.Run(4.5f);
            Player.Press(KeyCode.Escape);
            Player.Run(0.1f);
            Assert.False(App.Shows("loadimg"));
        }
    }

    [Fact]
    public void IdleTrackingStopsAfterItsLimitAndAnEmptyDeviceCallbackIsStoredAsNULL()
    {
        using (new App())
        {
            // isOpenCheck is private, so it is read by reflection after each run.
            FieldInfo tracking = typeof(Global).GetField("isOpenCheck", BindingFlags.Instance | BindingFlags.NonPublic);
            // With the limit at 1, tracking is still on after 0.5 seconds and off after a further
            // second.
            Global.instance.maxTimeOffset = 1;
            Global.instance.OpenCheck();
            Player.Run(0.5f);
            Assert.True((bool)tracking.GetValue(Global.instance));
            Player.Run(1);
            Assert.False((bool)tracking.GetValue(Global.instance));

            // An empty IMEI callback is stored as the literal string NULL rather than left empty.
            Global.instance.GetAndroidIMEICallBack(string.Empty);
            Assert.Equal("NULL", Global.instance.IMEI);
        }
    }
}
