/*
 * Tests the parent centre reached from the hall button: its tabs, the saving of settings on
 * return, the order list, logout, the profile form with its date and head pickers, and the age
 * confirmation after a first profile. Each test starts an App for its own phone and drives the UI
 * with App and Host clicks. It then checks the screen, the in-memory App.Backend records,
 * StudentInfo and the current scene. AddOrder writes order rows straight into the backend, so the
 * list shows them the next time it loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ParentTest
{
    static bool On(string toggle) { return Host.Find(toggle).GetComponent<Toggle>().isOn; }
    static string Sprite(string path) { return Host.Find(path).GetComponent<Image>().sprite.name; }

    internal static void OpenParentCentre()
    {
        App.Click("Twopack/parent");
    }

    static void AddOrder(int id, bool paid)
    {
        // The paid flag sets IsPayment, which decides whether the item shows the
        // waiting-for-payment label or the row's State. The 299.0 price reappears as 299.00 in the
        // payment popup.
        App.Backend.Orders.Add(new Dictionary<string, object>
        {
            { "UserId", StudentInfo.Get().userid }, { "Id", id }, { "OrderNumber", "NO" + id }, { "CurriculumPackageTitle", "L1基础课程" }, { "price", 299.0 },
            { "PurchaseQuantity", 1 }, { "IsPayment", paid }, { "CurriculumPackageId", 2 }, { "PayTime", "2026-12-01" }, { "IconUrl", "http://api.example/img/course2.png" }, { "State", "已完成" },
        });
    }

    [Fact]
    public void ParentCentreTabsShowTheirPlanesAndReturnSavesTheSettings()
    {
        using (new App(phone: "13600000001"))
        {
            OpenParentCentre();
            Assert.True(On("Setting/music"));
            Assert.False(On("Setting/guide"));
            App.Click("btnparent/report");
            // The report tab fills from the backend, so the test waits until its day count reads
            // 7.
            Assert.True(App.Until(() => App.Text("Report/days") == "7"));
            // The tab buttons change sprites with the selection, and the settings plane is hidden
            // while another tab is open.
            Assert.Equal(new[] { "edit_btn_change_nor", "edit_btn_save_nor" }, new[] { Sprite("btnparent/setting"), Sprite("btnparent/report") });
            Assert.False(App.Shows("Setting"));
            App.Click("btnparent/user");
            Assert.Equal(new[] { "小明", "2020-1-1", "head0" }, new[] { App.Text("User/name"), App.Text("User/birthday"), Sprite("User/head") });
            App.Click("btnparent/setting");
            App.Click("Setting/guide");
            App.Click("Setting/rate2");
            // The guide tick and rate 2 reach the backend only as checked after return, as
            // GuidePage 1 and LearningRate 2. Return also leaves for the hall.
            App.Click("UI/return");
            Backend.User user = App.Backend.Users["13600000001"];
            Assert.Equal(new[] { 1, 2 }, new[] { user.GuidePage, user.LearningRate });
            Assert.Equal(SceneBaseEnum.Twopack, SceneManager.Get().Current.Scene);
            OpenParentCentre();
            Host.Click("UI/feedback");
            // The feedback scene opens after a delay: 0.1 s after the click the scene is still
            // StudyInfo, and 0.2 s later it is FeedBack.
            Player.Run(0.1f);
            Assert.Equal(SceneBaseEnum.StudyInfo, SceneManager.Get().Current.Scene);
            Player.Run(0.2f);
            Assert.Equal(SceneBaseEnum.FeedBack, SceneManager.Get().Current.Scene);
        }
    }

    [Fact]
    public void OrdersAreListedDeletedAfterTheQuestionAndPaidThroughThePaymentPopup()
    {
        using (new App(phone: "13600000002"))
        {
            OpenParentCentre();
            App.Click("btnparent/order");
            // With no orders the tab shows the empty plane, and switching to settings hides it.
            Assert.True(App.Until(() => App.Shows("Plane/mEmpty")));
            App.Click("btnparent/setting");
            Assert.False(App.Shows("Plane/mEmpty"));
            AddOrder(7001, false);
            AddOrder(7002, true);
            AddOrder(7003, false);
            // The built items are cleared so the next opening of the order tab lists the three
            // rows added above.
            StudyInfoCtl.instance.mPlaneOrder.DestroyItems();
            App.Click("btnparent/order");
            Assert.True(App.Until(() => App.Shows("Order/item2")));
            // Items keep insertion order, 330 units apart: 7001 at y 0, 7002 at -330, 7003 at
            // -660.
            Assert.Equal(new[] { 0f, -330f, -660f }, Enumerable.Range(0, 3).Select(i => Host.Find("Order/item" + i).GetComponent<RectTransform>().anchoredPosition.y));
            // Three orders give four images named link; with one order left there are none.
            Assert.Equal(4, Host.Find("Order").GetComponentsInChildren<Image>().Count(i => i.name == "link"));
            Assert.False(App.Shows("Plane/mEmpty"));
            Assert.Equal(new[] { "等待支付", "已完成" }, new[] { App.Text("item0/up/waitpay"), App.Text("item1/up/waitpay") });
            Assert.False(App.Shows("item1/down/cancel"));
            App.Click("item2/down/pay");
            Assert.True(PopUIManager.IsShow(PopEnum.PayMent));
            Assert.Equal(new[] { "L1基础课程", "299.00" }, new[] { App.Text("PayMent/title"), App.Text("PayMent/price") });
            App.Click("PayMent/close");
            // Cancelling 7001 asks the YesNo question, and Yes removes the row from the backend
            // and shrinks the list to two items.
            App.Click("item0/down/cancel");
            App.Click("YesNo/Yes");
            Assert.DoesNotContain(App.Backend.Orders, o => o["Id"].Equals(7001));
            Assert.True(App.Until(() => App.Shows("Order/item1") && !App.Shows("Order/item2")));
            // After the removal item0 is order 7002, whose label holds the order number after the
            // full-width colon.
            Assert.Equal("NO7002", App.Text("item0/up/createtime").Split('：')[1]);
            App.Click("item1/down/cancel");
            App.Click("YesNo/Yes");
            Assert.True(App.Until(() => App.Shows("Order/item0") && !App.Shows("Order/item1")));
            Assert.Equal(0, Host.Find("Order").GetComponentsInChildren<Image>().Count(i => i.name == "link"));
            // Only the paid order is left. Its pay button also asks the question and, on Yes,
            // removes it from the backend.
            App.Click("item0/down/pay");
            App.Click("YesNo/Yes");
            Assert.DoesNotContain(App.Backend.Orders, o => o["Id"].Equals(7002));
        }
    }

    [Fact]
    public void LogoutClearsThePhoneAndOpensLoginOrTipsTheServersMessage()
    {
        using (new App(phone: "13600000003"))
        {
            OpenParentCentre();
            App.Click("UI/logout");
            App.Click("Exit/no");
            Assert.False(App.Shows("Exit"));
            Backend.User user = App.Backend.Users["13600000003"];
            // With the user gone from the backend, logout shows the server's message as a tip. The
            // exit popup stays, so yes can be pressed again.
            App.Backend.Users.Remove("13600000003");
            App.Click("UI/logout");
            App.Click("Exit/yes");
            Assert.Equal("用户不存在", App.Tip());
            App.Backend.Users["13600000003"] = user;
            App.Click("Exit/yes");
            Assert.Equal(SceneBaseEnum.Login, SceneManager.Get().Current.Scene);
            // A successful logout goes to the login scene and clears the stored auto-login phone.
            Assert.Equal(string.Empty, PrefsPort.GetAutoLoginPhone());
        }
    }

    [Fact]
    public void ProfileKeepsTheNameLimitTheSexTheClampedBirthdayAndTheHeadThenSaves()
    {
        using (new App(phone: "13600000004"))
        {
            OpenParentCentre();
            App.Click("btnparent/user");
            App.Click("User/edit");
            Assert.Equal(new[] { "小明", "2020-1-1" }, new[] { Host.Find("ModifyInfo/name").GetComponent<InputField>().text, App.Text("rili/Text") });
            // The name holds at most eight characters, and a Latin letter counts like a CJK one. A
            // ninth character leaves the previous eight in place.
            Host.Type("ModifyInfo/name", "一二三四五六七a");
            Host.Type("ModifyInfo/name", "一二三四五六七a八");
            Assert.Equal("一二三四五六七a", Host.Find("ModifyInfo/name").GetComponent<InputField>().text);
            Host.Type("ModifyInfo/name", "一二三四五六七八");
            Host.Type("ModifyInfo/name", "一二三四五六七八九");
            Assert.Equal("一二三四五六七八", Host.Find("ModifyInfo/name").GetComponent<InputField>().text);
            App.Click("ModifyInfo/girl");
            // Choosing girl moves the selected sprite to the girl point; it is saved below as
            // gender 0 and sex false.
            Assert.Equal(new[] { "edit_radio_unselect", "edit_radio_select" }, new[] { Sprite("boy/point"), Sprite("girl/point") });

            App.Click("ModifyInfo/rili");
            // From the first day of the first month, one step down on month and on day wraps them
            // to 12 and 31, while the year stays.
            App.Click("AgeSelect/down_m");
            App.Click("AgeSelect/down_d");
            Assert.Equal(new[] { "2020年", "12月", "31日" }, new[] { App.Text("AgeSelect/year"), App.Text("AgeSelect/month"), App.Text("AgeSelect/day") });
            // Ten steps up on the year pass the current date, so the whole date is clamped to
            // today, month and day included.
            for (int i = 0; i < 10; i++) Host.Click("AgeSelect/up_y");
            DateTime today = DateTime.Now;
            Assert.Equal(today.Year + "年" + today.Month + "月" + today.Day + "日", App.Text("AgeSelect/year") + App.Text("AgeSelect/month") + App.Text("AgeSelect/day"));
            App.Click("AgeSelect/ok");
            // Confirming writes the date as year-month-day with no zero padding.
            Assert.Equal(today.Year + "-" + today.Month + "-" + today.Day, App.Text("rili/Text"));

            App.Click("ModifyInfo/head");
            App.Click("layout/3");
            App.Click("layout/3");
            // A second click on the chosen head hides its frame, and a third chooses it again.
            Assert.False(App.Shows("layout/frame"));
            App.Click("layout/3");
            App.Click("SelectHead/save");
            App.Click("SelectHead/close");
            Assert.Equal("head3", Sprite("ModifyInfo/head"));

            App.Click("ModifyInfo/save");
            Backend.User user = App.Backend.Users["13600000004"];
            // Saving writes name, gender and head index to the backend and to StudentInfo, and
            // closes the form.
            Assert.Equal(new object[] { "一二三四五六七八", 0, 3 }, new object[] { user.Name, user.Gender, user.HeadPortrait });
            Assert.Equal(new object[] { "一二三四五六七八", false, 3 }, new object[] { StudentInfo.Get().name, StudentInfo.Get().sex, StudentInfo.Get().headTexture });
            Assert.False(PopUIManager.IsShow(PopEnum.ModifyInfo));
            App.Click("btnparent/user");
            Assert.Equal("一二三四五六七八", App.Text("User/name"));
        }
    }

    [Fact]
    public void AnEmptyNameTipsAndBlocksSavingForASecond()
    {
        using (new App(phone: "13600000005"))
        {
            PopUIManager.Open(PopEnum.ModifyInfo);
            Player.Run(0.5f);
            Host.Type("ModifyInfo/name", string.Empty);
            App.Click("ModifyInfo/save");
            Assert.Equal("小朋友请帮自己起一个名字吧", App.Tip());
            App.Click("ModifyInfo/save");
            // A second save in the same instant adds no tip. After 0.1 s of play a third save adds
            // another, and the form stays open.
            Assert.Single(Host.Find("CanvasTop").GetComponentsInChildren<TipServer>());
            Player.Run(0.1f);
            App.Click("ModifyInfo/save");
            Assert.Equal(2, Host.Find("CanvasTop").GetComponentsInChildren<TipServer>().Length);
            Assert.True(PopUIManager.IsShow(PopEnum.ModifyInfo));
        }
    }

    [Fact]
    public void FirstProfileOpensInTheHallAfterTheParentCentreConfirmsItsAgeLevelAndCancelReopensTheSameForm()
    {
        using (new App(phone: "13600000006"))
        {
            // An empty name makes the return from the parent centre open the first profile form in
            // the hall, with no close button.
            StudentInfo.Get().name = string.Empty;
            OpenParentCentre();
            App.Click("UI/return");
            Assert.True(PopUIManager.IsShow(PopEnum.ModifyInfo));
            Assert.False(App.Shows("ModifyInfo/close"));
            Host.Type("ModifyInfo/name", "豆豆");
            App.Click("ModifyInfo/save");
            Assert.True(PopUIManager.IsShow(PopEnum.SelectAge));
            // Saving the first profile opens the age confirmation, which names the level for the
            // stored birthday and shows that level's three pictures.
            Assert.Contains("L2进阶课程", App.Text("SelectAge/Cont/Text"));
            Assert.Equal(new[] { "catch_sheep", "sea_bottom_adventure", "birthday_cake" }, Enumerable.Range(0, 3).Select(i => Sprite("layout/" + i + "/img")));
            // Closing the confirmation goes back to the same form with the typed name kept.
            App.Click("SelectAge/close");
            Assert.Equal("豆豆", Host.Find("ModifyInfo/name").GetComponent<InputField>().text);
            App.Click("ModifyInfo/save");
            App.Click("SelectAge/confirm");
            Assert.False(PopUIManager.IsShow(PopEnum.SelectAge));
            Assert.Equal("豆豆", App.Backend.Users["13600000006"].Name);
            Assert.Equal("豆豆", StudentInfo.Get().name);
            // Confirming saves the name and sets the hall's age level and station to 2.
            Assert.Equal(new[] { 2, 2 }, new[] { TwoPackCtl.instance.mAgeLevel, TwoPackCtl.instance.mStation });
        }
    }

    [Theory]
    [InlineData(3, "L0启蒙课程", "sort_vegetables")]
    [InlineData(4, "L1基础课程", "together_cook")]
    public void TheAgeConfirmationPicksTheLevelOfTheAge(int years, string level, string firstPicture)
    {
        using (new App())
        {
            var pop = (PopSelectAgeCtl)PopUIManager.Open(PopEnum.SelectAge);
            // The birthday lies ten days beyond the given number of years, so the age is exactly
            // that many whole years: 3 gives L0 and 4 gives L1.
            pop.Init(new tos_data_information { name = "豆豆", birthday = DateTime.Now.AddYears(-years).AddDays(-10).ToString() });
            Assert.Contains(level, App.Text("SelectAge/Cont/Text"));
            Assert.Equal(firstPicture, Sprite("layout/0/img"));
        }
    }
}
