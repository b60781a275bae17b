/*
 * Tests the shop flow: the package list, a package's detail and gifts, the parental lock on every
 * buy button, the buy checks, the delivery addresses and paying. OpenShop, OpenDetail and
 * OpenAddressScene each wait for the screen the next step needs, so tests chain them. The address
 * helpers drive the region picker and the form, then wait for the backend's records. Payment is
 * seen through App.Backend's orders and requests and the native calls in AndroidJavaObject.Calls.
 * Results from the native side are fed in by calling Global.instance.CallbackAndroid_Pay.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTest
{
    /// <summary>Opens the Shop, as the hall does, and waits for its list.</summary>
    static void OpenShop()
    {
        SceneManager.Get().OpenScene(SceneBaseEnum.Shop);
        // The scene is ready when the trial slot and the four package items, named 5 down to 2,
        // all show their backgrounds.
        Assert.True(App.Until(() => new[] { "trialClass", "prefabBg/5", "prefabBg/4", "prefabBg/3", "prefabBg/2" }.All(item => App.Shows(item + "/bg"))));
    }

    /// <summary>The list item of a package (items are named by their place in ShopCtl's order: id 1 is "5").</summary>
    static void OpenDetail(string item)
    {
        App.Click(item + "/bg");
        // The detail is ready once the first header picture has a texture.
        Assert.True(App.Until(() => App.Shows("head/pic0") && Host.Find("head/pic0").GetComponent<RawImage>().texture != null));
    }

    static void OpenAddressScene()
    {
        OpenShop();
        OpenDetail("prefabBg/5");
        App.Click("down/paybtn");
        Assert.Equal(SceneBaseEnum.SendGoodsAddress, SceneManager.Get().Current.Scene);
    }

    /// <summary>The address scene with one address, as a buyer coming back from adding it sees it.</summary>
    static void OpenAddressSceneWithAnAddress()
    {
        OpenAddressScene();
        App.Click("GoodsInfo/address");
        AddAddress("张三", true);
        App.Click("SendGoodsAddress/back");
    }

    static void AddAddress(string name, bool asDefault)
    {
        App.Click("AddressInfo/add");
        App.Click("SelectCity/city");
        // Three picks in the region panel make a region the form accepts; a single pick is refused
        // on save.
        App.Click("citybutton0");
        App.Click("citybutton1");
        App.Click("citybutton0");
        Host.Type("SelectCity/name", name);
        Host.Type("SelectCity/phone", "13900001111");
        Host.Type("SelectCity/detail", "天河路1号");
        if (asDefault) App.Click("SelectCity/default");
        App.Click("SelectCity/save");
        // The helper returns only after the form has closed.
        Assert.True(App.Until(() => !PopUIManager.IsShow(PopEnum.SelectCity)));
    }

    /// <summary>Waits for the backend to hold the address with the flag set, then for the reply to land.</summary>
    static void Saved(string name, string flag)
    {
        Assert.True(App.Until(() => App.Backend.Addresses.Any(a => (string)a["Name"] == name && (bool)a[flag])));
        // Half a second lets the list rebuild from the reply before the caller reads it.
        Player.Run(0.5f);
    }

    static string[] Listed() { return Host.Find("List/Content").GetComponentsInChildren<GoodsAddressItem>().Select(i => i.m_NameTxt.text).ToArray(); }

    [Fact]
    public void ShopListsThePackagesInItsOrderWithTheOfferInTheTrialSlot()
    {
        using (new App(phone: "13700000001"))
        {
            OpenShop();
            Assert.Equal("限时体验课", App.Text("trialClass/title"));
            ShopItem[] cloned = Host.Find("prefabBg").GetComponentsInChildren<ShopItem>();
            // The cloned items carry package ids 1 to 4 in list order, and the first one, item 5,
            // holds L0.
            Assert.Equal(new int?[] { 1, 2, 3, 4 }, cloned.Select(i => i.mData.Id));
            Assert.Equal("L0启蒙课程", App.Text("prefabBg/5/title"));
            // Every icon has loaded into a texture wider than 2 pixels.
            Assert.All(cloned, i => Assert.True(i.mUrlPic.texture.width > 2));
            cloned[0].mData.IconUrl = string.Empty;
            // Flushing an item again after emptying its icon url still shows its buy count within
            // the 2 second wait.
            cloned[0].Flush(cloned[0].mData);
            Assert.True(App.Until(() => App.Shows("prefabBg/5/buynum"), 2));
            App.Click("Shop/back");
            Assert.Equal(SceneBaseEnum.Twopack, SceneManager.Get().Current.Scene);
            // A package added to the backend appears on the next opening, after the first four,
            // with id 7.
            App.Backend.Packages.Add("L3拓展课程|399|0|6-7岁");
            SceneManager.Get().OpenScene(SceneBaseEnum.Shop);
            Assert.True(App.Until(() => App.Shows("prefabBg/0/bg")));
            Assert.Equal(new int?[] { 1, 2, 3, 4, 7 }, Host.Find("prefabBg").GetComponentsInChildren<ShopItem>().Select(i => i.mData.Id));
        }
    }

    [Fact]
    public void DetailShowsThePackageAndItsGiftsOpenTheBookOrTheStationery()
    {
        using (new App(phone: "13700000002"))
        {
            OpenShop();
            OpenDetail("prefabBg/5");
            Assert.Contains("L0启蒙课程", App.Text("head/Title"));
            // The detail shows price, sales, remaining quantity and the first content line of the
            // package.
            Assert.Equal(new[] { "￥299", "101", "50", "专属老师辅导" }, new[] { App.Text("head/Price"), App.Text("Sales"), App.Text("RemainingQuantity"), App.Text("Cont/Item0/Text") });
            // The first gift opens the book popup, which loads three pictures. The second opens
            // the stationery popup, titled with the package.
            App.Click("GoodItem(Clone)#0");
            Assert.True(App.Until(() => Host.Find("FreeGiftBook/panel/List/Content").GetComponentsInChildren<RawImage>().Count(r => r.texture != null) == 3));
            App.Click("FreeGiftBook/panel/close");
            App.Click("GoodItem(Clone)#1");
            Assert.True(PopUIManager.IsShow(PopEnum.GoodsStationery));
            Assert.Equal("奇米儿童数学-L0启蒙课程", App.Text("GoodsStationery/panel/title"));
            App.Click("GoodsStationery/panel/close");
            App.Click("Shop/back");
            // Back from a detail returns to the list inside the Shop scene rather than leaving it.
            Assert.True(App.Shows("ShopRoot"));
            Assert.False(App.Shows("GoodsRoot"));
            // With the gift list request failing, the detail shows no gifts but still leads to the
            // address scene for its package.
            App.Backend.Failing.Add("/api/Course/FreeGiftList");
            OpenDetail("prefabBg/4");
            Assert.False(App.Shows("GoodItem(Clone)"));
            App.Click("down/paybtn");
            Assert.Equal("L1基础课程", App.Text("order/title"));
        }
    }

    [Fact]
    public void EveryBuyPromptGoesThroughTheParentalLockToTheShop()
    {
        using (new App(phone: "13700000003"))
        {
            foreach (string buy in new[] { "Twopack/shop", "PayGame/pay", "JoinActivity/buy", "ModifyInfo/right/group2/buy" })
            {
                SceneManager.Get().OpenScene(SceneBaseEnum.Twopack);
                PopEnum pop;
                // Only a first segment that names a PopEnum opens a popup first; the hall button
                // needs none.
                if (System.Enum.TryParse(buy.Split('/')[0], out pop)) PopUIManager.Open(pop);
                App.Click(buy);
                Assert.True(PopUIManager.IsShow(PopEnum.LockChild));
                LockChildTest.Press(LockChildTest.Answer().ToString());
                Assert.Equal(SceneBaseEnum.Shop, SceneManager.Get().Current.Scene);
            }
            // With the parent lock off, pay shows no lock, and the PayGame popup is closed
            // afterwards.
            Global.instance.mParentLock = false;
            PopUIManager.Open(PopEnum.PayGame);
            App.Click("PayGame/pay");
            Assert.False(PopUIManager.IsShow(PopEnum.LockChild) || PopUIManager.IsShow(PopEnum.PayGame));
        }
    }

    [Fact]
    public void BuyTipsWhenBoughtAsksTheAgeForTheOfferAndOtherwiseOpensTheAddresses()
    {
        using (new App(phone: "13700000004"))
        {
            // A paid order for package 2 by this user makes that package's pay button refuse with
            // a tip.
            App.Backend.Orders.Add(new Dictionary<string, object> { { "Id", 0 }, { "UserId", StudentInfo.Get().userid }, { "CurriculumPackageId", 2 }, { "IsPayment", true } });
            OpenShop();
            OpenDetail("prefabBg/4");
            App.Click("down/paybtn");
            Assert.Equal("您已购买该课程包或完整课程包", App.Tip());
            App.Click("Shop/back");
            OpenDetail("trialClass");
            App.Click("down/paybtn");
            App.Click("PaySelectAge/age2");
            // The age options exclude each other: choosing the third clears the first.
            Assert.False(Host.Find("PaySelectAge/age0").GetComponent<Toggle>().isOn);
            App.Click("PaySelectAge/confirm");
            Assert.Equal(SceneBaseEnum.SendGoodsAddress, SceneManager.Get().Current.Scene);
            // The chosen age is kept in curAgeId, and the address scene shows the trial offer as
            // the order.
            Assert.Equal(2, ShopCtl.instance.curAgeId);
            Assert.Equal("限时体验课", App.Text("order/title"));
        }
    }

    [Fact]
    public void AnUnfinishedRegionIsRefusedAndAddressesAreAddedThroughTheRegionsThenDefaultedSelectedEditedAndDeleted()
    {
        using (new App(phone: "13700000005"))
        {
            OpenAddressScene();
            // Pay without an address only shows a tip.
            App.Click("DownPay/paybtn");
            Assert.Equal("请填写收货人信息", App.Tip());
            App.Click("GoodsInfo/address");
            App.Click("AddressInfo/add");
            App.Click("SelectCity/city");
            App.Click("citybutton0");
            Assert.Equal("选择地区：广东", App.Text("SelectCity/city/Text"));
            // Backing out after one pick keeps the province in the button and the first region
            // label. Saving that partial region is refused.
            App.Click("CityPanel/back");
            Assert.Equal("广东", App.Text("contxt0"));
            Host.Type("SelectCity/name", "张三");
            Host.Type("SelectCity/phone", "13900001111");
            Host.Type("SelectCity/detail", "天河路1号");
            App.Click("SelectCity/save");
            Assert.Equal("请填写完整地址", App.Tip());
            App.Click("SelectCity/cancel");
            AddAddress("张三", true);
            AddAddress("李四", false);
            Assert.Equal(new[] { "张三", "李四" }, Listed());
            // Selecting the second address sets its IsSelect in the backend and moves the tick to
            // it.
            App.Click("item(Clone)#1/select");
            Saved("李四", "IsSelect");
            Assert.True(App.Shows("item(Clone)#1/select/tick") && !App.Shows("item(Clone)#0/select/tick"));
            App.Click("SendGoodsAddress/back");
            App.Click("GoodsInfo/address");
            // Making the second address the default sets IsDefault and lists it first, so the
            // other address moves to index 1.
            App.Click("item(Clone)#1/default");
            Saved("李四", "IsDefault");
            Assert.Equal("李四", Listed()[0]);
            // Editing index 1 therefore opens the first address added, and renaming saves it in
            // place.
            App.Click("item(Clone)#1/edit");
            Assert.Equal("张三", Host.Find("SelectCity/name").GetComponent<InputField>().text);
            Host.Type("SelectCity/name", "王五");
            App.Click("SelectCity/save");
            Assert.True(App.Until(() => Listed().Contains("王五")));
            App.Click("item(Clone)#1/delete");
            App.Click("YesNo/Yes");
            // Deleting it after the question leaves one name in the list and one row for this user
            // in the backend.
            Assert.True(App.Until(() => Listed().SequenceEqual(new[] { "李四" })));
            Assert.Single(App.Backend.Addresses, a => (int)a["UserId"] == StudentInfo.Get().userid);
        }
    }

    [Fact]
    public void ADefaultAddressGoesOnTheFirstOrderAndTheSelectedOneAfterwards()
    {
        using (new App(phone: "13700000006"))
        {
            int user = StudentInfo.Get().userid;
            foreach (string name in new[] { "默认", "已选" })
                App.Backend.Addresses.Add(new Dictionary<string, object> { { "Id", 900 + user * 2 + (name == "默认" ? 0 : 1) }, { "UserId", user }, { "Name", name }, { "Phone", "1" }, { "Region", "广东" }, { "Address", "1号" }, { "IsDefault", name == "默认" }, { "IsSelect", name == "已选" } });
            OpenAddressScene();
            Assert.Equal("默认", App.Text("GoodsInfo/address/name"));
            App.Click("GoodsInfo/address");
            App.Click("SendGoodsAddress/back");
            // The first visit shows the default address; once the list has been opened and left,
            // the selected one is shown.
            Assert.Equal("已选", App.Text("GoodsInfo/address/name"));
        }
    }

    [Fact]
    public void PayPlacesAnOrderUnpaidTipsOnceAfterAFormerAddressSceneAndPaymentPopupAndPaidShowsTheSuccessScene()
    {
        using (new App(phone: "13700000007"))
        {
            OpenAddressSceneWithAnAddress();
            App.Click("SendGoodsAddress/back");
            Assert.True(App.Until(() => App.Shows("prefabBg/5/bg")));
            OpenDetail("prefabBg/5");
            App.Click("down/paybtn");
            PopUIManager.Open(PopEnum.PayMent);
            // The address scene is reached a second time and a payment popup is opened and closed
            // before paying. The pay failure below must still appear as a single text.
            Player.Run(0.5f);
            App.Click("PayMent/close");
            Global.instance.payWeChatApkState = PayWeChatApkState.NoWeCaht;
            App.Click("DownPay/paybtn");
            // With the install state set to NoWeCaht, pay only shows a tip.
            Assert.Equal("请安装微信", App.Tip());
            Global.instance.payWeChatApkState = PayWeChatApkState.WeChat;
            int orders = App.Backend.Orders.Count;
            AndroidJavaObject.Calls.Clear();
            App.Click("DownPay/paybtn");
            // Paying places one order and makes exactly one native call.
            Assert.Equal(orders + 1, App.Backend.Orders.Count);
            Assert.Equal("weichatPay", AndroidJavaObject.Calls.Single()[1]);
            Assert.Single(Host.Find("CanvasTop").GetComponentsInChildren<Text>(), t => t.text == "支付失败");
            // Feeding a true payment result opens the success scene within 0.1 s.
            Global.instance.CallbackAndroid_Pay("true");
            Player.Run(0.1f);
            Assert.Equal(SceneBaseEnum.BuyCourseSuccess, SceneManager.Get().Current.Scene);
            Assert.Equal("已支付￥299", App.Text("BuyCourseSuccess/price"));
            App.Click("BuyCourseSuccess/save");
            App.Click("BuyCourseSuccess/copy");
            string qr = Path.Combine(Application.persistentDataPath, "二维码.png");
            Assert.True(File.Exists(qr));
            // The payment call was recorded first, so the save and copy calls follow it: the QR
            // PNG path, then the copied text.
            Assert.Equal(new object[] { "saveQRCode", qr, "copyCont", "kimikids-youyou" }, AndroidJavaObject.Calls.Skip(1).SelectMany(c => new[] { c[1], ((object[])c[2])[0] }));
            App.Click("BuyCourseSuccess/finish");
            Assert.Equal(SceneBaseEnum.Shop, SceneManager.Get().Current.Scene);
        }
    }

    [Fact]
    public void PaymentPopupOnTheDetailPlacesTheOrderForTheChosenMethodTheAnswerClosesItAndAPaidOneRefreshesThePackage()
    {
        using (new App(phone: "13700000008"))
        {
            OpenShop();
            OpenDetail("prefabBg/3");
            ((PopPayMent)PopUIManager.Open(PopEnum.PayMent)).Flush(3, "L2进阶课程", 299, 1);
            Player.Run(0.5f);
            App.Click("PayMent/wechat");
            App.Click("PayMent/alipay");
            Assert.Equal("pay_jcon_selected", Host.Find("PayMent/alipay/select").GetComponent<Image>().sprite.name);
            AndroidJavaObject.Calls.Clear();
            // The second method stays selected after both were clicked. Pay places an order for
            // package 3 through the second native method, and the failure closes the popup.
            App.Click("PayMent/pay");
            Assert.Equal("payV2", AndroidJavaObject.Calls.Single()[1]);
            Assert.Equal(3, App.Backend.Orders.Last()["CurriculumPackageId"]);
            Assert.Equal("支付失败", App.Tip());
            Assert.False(PopUIManager.IsShow(PopEnum.PayMent));
            PopUIManager.Open(PopEnum.PayMent);
            Player.Run(0.5f);
            int asked = App.Backend.Requests.Count;
            Global.instance.CallbackAndroid_Pay("true");
            // A paid result makes the shop request the goods list and then the commodity details;
            // SkipWhile requires the detail request to come after the list request.
            Assert.True(App.Until(() => App.Backend.Requests.Skip(asked).SkipWhile(r => r != "/api/Course/ListOfGoods").Contains("/api/FirstIteration/CommodityDetails")));
        }
    }

    [Fact]
    public void OnIPhoneTheStoreRefusesAndTheOfficialAccountPopupLeadsToIt()
    {
        using (new App(phone: "13700000009"))
        {
            OpenAddressSceneWithAnAddress();
            Application.platform = RuntimePlatform.IPhonePlayer;
            try
            {
                int orders = App.Backend.Orders.Count;
                // On iPhone the first pay shows a failure tip. With isAppPush set, the second
                // opens the official-account popup with the price instead, and both attempts place
                // an order.
                App.Click("DownPay/paybtn");
                Assert.Equal("购买失败", App.Tip());
                Global.instance.isAppPush = true;
                App.Click("DownPay/paybtn");
                Assert.Equal("当前购买的课程在微信公众号", App.Text("ShopRecommend/msg"));
                Assert.Contains("￥299", App.Text("ShopRecommend/price"));
                App.Click("ShopRecommend/close");
                Assert.False(PopUIManager.IsShow(PopEnum.ShopRecommend));
                Assert.Equal(orders + 2, App.Backend.Orders.Count);
            }
            finally
            {
                // The platform is put back even when an assertion fails, because the later tests
                // share it.
                Application.platform = RuntimePlatform.Android;
            }
        }
    }
}
