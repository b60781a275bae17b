/*
 * Runs the checkout screen for a course package. Init takes the package id and age stage, and
 * Flush loads the order, the gifts and the user's shipping addresses from the server to choose the
 * address shown on the order. ClkSelectGoodsAddress opens an address view that lists the default
 * and selected entries first. Every edit, select, default or delete action saves to the server and
 * then calls it again to rebuild the list. ClkPay sends iPhone players to in-app purchase and
 * other platforms to a WeChat or Alipay order handed to native code. Payment results come back
 * through callbacks that Start subscribes and OnDestroy removes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;
using DG.Tweening;
/// <summary>
/// 填写商品收货地址
/// </summary>
public class SendGoodsAddressCtrl : SceneBase
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance, so other code can reach this screen
    /// without a reference.
    /// </summary>
    public static SendGoodsAddressCtrl instance;
    /// <summary>
    /// Template cloned once per address row in ClkSelectGoodsAddress; each clone must carry a
    /// GoodsAddressItem component.
    /// </summary>
    public GameObject prefab;
    public GameObject m_AddressInfoObj;//地址
    public GameObject m_GoodsInfoObj;//商品订单信息
    public GameObject m_DownPayObj;//支付对象
    /// <summary>
    /// Records which address action the user started last. Each click handler and ClkReturn
    /// overwrite it, and none of the code shown here reads it back.
    /// </summary>
    private EditorAddressState curEditorAddressState;//编辑地址状态
    public SelectAddressItem selectAddressItem;//选择地址
    public GoodsOrderItem goodsOrderItem;//商品订单
    public GoodsPayItem goodsPayItem;//支付选择
    public PaymentMethod currPaymentMethod;//当前支付方式
    public Transform prefabContenTrans;//地址prefab根节点
    public Text m_AllPriceTxt;//合计费用
    private string curOrderId;//当前的订单ID
    /// <summary>
    /// True while the address list view is showing, so ClkReturn knows to return to the order view
    /// instead of leaving the scene.
    /// </summary>
    private bool isAddress;//选择商品地址
    private int curiculumPackageId;//当前购买课程包
    private int? curAgeId;//将要购买的年龄阶段
    /// <summary>
    /// Kept from Flush so the payment callbacks can pass its price to the success scene and the
    /// iPhone recommend popup can read its discount price.
    /// </summary>
    private OrderMsg curOm;//当前OrderMsg
    /// <summary>
    /// Holds the addresses from the most recent server fetch, sorted by id. ClkPay treats an empty
    /// list as having no shipping information.
    /// </summary>
    private List<GoodsAddress> goodsAddresses=new List<GoodsAddress>();//商品收货地址
    private List<GoodsAddressItem> addressItemsList =new List<GoodsAddressItem>();//收货地址列表
    /// <summary>
    /// Display order for the address list: the default first, then the selected one if it differs,
    /// then all others by id. The edit, select and default handlers look up addresses here by id.
    /// </summary>
    private List<GoodsAddress> tempGoodsAddress=new List<GoodsAddress>();//临时存放选择地址列表（排序）
    private bool isCanPay;//是否可支付
    /// <summary>
    /// Init sets this to true. Flush clears it only when a default and a different selected address
    /// both exist, so that case shows the default once and shows the selection on later refreshes.
    /// </summary>
    private bool IsFirstInto;//初次进入填写地址
    /// <summary>
    /// The address the order will ship to. ClkPay sends its id with the order, and refuses to pay
    /// while it is null.
    /// </summary>
    private GoodsAddress curOrderAddress;//订单选择收货地址

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Stretches the root, background and mask to the global screen size before hiding the
        // mask.
        transform.GetComponent<RectTransform>().sizeDelta =new Vector2(Common.gWidth,Common.gHeight);
        transform.Find("bg").GetComponent<RectTransform>().sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
        transform.Find("mask").GetComponent<RectTransform>().sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
        transform.Find("mask").gameObject.SetActive(false);
        // Each event subscribed here is also removed in OnDestroy, except payEvent. Without the
        // removals, a destroyed screen would keep receiving native payment results.
        goodsPayItem.payEvent += SetPayMent;
        CameraAlbumController.instance.WeChatPayCallback += CallbackiOS_Pay;
        //iOS ApiPay
        CameraAlbumController.instance.ApiPayiOSCallback += CallbackiOS_ApiPay;
        Global.instance.AndroidPayCallback += CallbackAndroid_Pay;

        m_AddressInfoObj.SetActive(false);
        m_GoodsInfoObj.SetActive(true);
        m_DownPayObj.SetActive(true);
        goodsPayItem.gameObject.SetActive(true);
    }

    void OnDestroy()
    {
        CameraAlbumController.instance.WeChatPayCallback -= CallbackiOS_Pay;
        CameraAlbumController.instance.ApiPayiOSCallback -= CallbackiOS_ApiPay;
        Global.instance.AndroidPayCallback -= CallbackAndroid_Pay;
    }

    /// <summary>
    /// 场景初始化
    /// </summary>
    /// <param name="args"></param>
    public override void Init(params object[] args)
    {
        isCanPay = true;
        IsFirstInto = true;
        // args[0] must be a boxed int or the cast throws. args[1] may be a boxed int or null,
        // because unboxing to int? accepts both.
        int curriculumPackageId = (int)args[0];
        curAgeId = (int?)args[1];
        Debug.Log("curAgeId: " + curAgeId);
        curEditorAddressState = EditorAddressState.None;
        // Flush runs after IsFirstInto is set to true, so the first address choice prefers the
        // default address.
        Flush(curriculumPackageId);
    }

    /// <summary>
    /// 刷新订单显示
    /// </summary>
    public void Flush(int curriculumPackageId)
    {
        Debug.Log("当前课程包id=========：" + curriculumPackageId);
        isAddress = false;
        this.curiculumPackageId = curriculumPackageId;
        // Assumes ShopCtl already holds an order entry for this package. The entry's price fills
        // the total label and is later passed to the success scene.
        OrderMsg om = ShopCtl.instance.orderMsgList.Find(rt => rt.coursepakeId== curriculumPackageId && rt.coursepakeId !=null);
        curOm = om;
        Debug.Log("om id: " + om.coursepakeId);
        m_AllPriceTxt.text = "￥" + om.price;
        List<FreeGift> freeGiftList = new List<FreeGift>();
        // A failed gift request is not an error: the order is still shown, with an empty gift
        // list.
        var res_gifts = ServerManager.Instance.Get<List<FreeGift>>(ServerUrl.FreeGiftList,
        tos_default.New().AddCurriculumPackageId(curriculumPackageId));
        if (res_gifts != null && res_gifts.Code == 1)
        {
            freeGiftList = res_gifts.Data;
            Debug.Log("获取赠品信息");
        }
        else
        {
            Debug.Log("无赠品信息");
        }
        Debug.Log("设置订单详情");
        // This is a synchronous request whose result is used at once. If it fails, the previous
        // goodsAddresses are kept because Clear is only called on success.
        toc_default<List<tos_address>> res = ServerManager.Instance.Get<List<tos_address>>(ServerUrl.GetGoodsAddress, tos_default.New().AddUserId());
        if (res != null && res.Code == 1)
        {
            Debug.Log("收货地址返回");
            goodsAddresses.Clear();
            foreach (var item in res.Data)
            {
                GoodsAddress g = new GoodsAddress();
                g.id = item.Id;
                g.name = item.Name;
                g.phone = item.Phone;
                g.region = item.Region;
                g.address = item.Address;
                // The server booleans are stored as 1 or 0 in selectIndex and defaultIndex, which
                // the Find calls below test for.
                g.selectIndex = item.IsSelect ? 1 : 0;
                g.defaultIndex = item.IsDefault ? 1 : 0;
                goodsAddresses.Add(g);
            }
        }
        else
        {
            Debug.Log("无收货地址返回");
        }
        // Sorting by id makes the fallback goodsAddresses[0] the address with the smallest id, and
        // makes Find return the lowest-id match when several are flagged.
        goodsAddresses.Sort((x, y) => x.id.CompareTo(y.id));
        GoodsAddress defaultAddress = goodsAddresses.Find(rt => rt.defaultIndex == 1);
        GoodsAddress selectAddress = goodsAddresses.Find(rt => rt.selectIndex == 1);
        // Choice order: if only one of default or selected exists, use it. If both exist and are
        // equal, use that one. If both exist and differ, use the default on first entry and the
        // selection afterwards. If neither exists, use the lowest id. For example, with default id
        // 5 and selected id 8, the first Flush picks 5 and a later Flush picks 8.
        if (goodsAddresses.Count > 0)
        {
            if (defaultAddress != null)//默认项不为空
            {
                if (selectAddress != null)//选择项不为空
                {
                    if (defaultAddress.id == selectAddress.id)
                    {
                        curOrderAddress = defaultAddress;
                    }
                    else
                    {
                        Debug.Log("IsFirstInto:" + IsFirstInto);
                        if (IsFirstInto)
                        {
                            IsFirstInto = false;
                            curOrderAddress = defaultAddress;
                        }
                        else
                        {
                            curOrderAddress = selectAddress;
                        }
                    }

                }
                else//选择项为空
                {
                    Debug.Log("选择项为空");
                    curOrderAddress = defaultAddress;
                }
            }
            else//默认项为空
            {
                Debug.Log("默认项为空");
                if (selectAddress != null)//选择不为空
                {
                    curOrderAddress = selectAddress;
                }
                else
                {
                    Debug.Log("默认项选择项都为空");
                    curOrderAddress = goodsAddresses[0];
                }
            }
        }
        else
        {
            curOrderAddress = null;
        }
        // Passes curOrderAddress even when it is null, so the address panel can show its empty
        // state.
        if (selectAddressItem != null)
        {
            selectAddressItem.SetContent(curOrderAddress);
        }
        Debug.Log("设置订单详情");
        goodsOrderItem.SetContent(om, freeGiftList);
    }

    /// <summary>
    /// 选择修改收获地址
    /// </summary>
    public void ClkSelectGoodsAddress()
    {
        isAddress = true;
        m_GoodsInfoObj.SetActive(false);
        m_DownPayObj.SetActive(false);
        m_AddressInfoObj.SetActive(true);
        // All three lists are cleared before the request, so a failed fetch leaves the view and
        // the lists empty.
        goodsAddresses.Clear();
        addressItemsList.Clear();
        tempGoodsAddress.Clear();
        // Starts at child 1, so the first child under the content root is kept and only the rows
        // built earlier are destroyed.
        for (int i = 1; i < prefabContenTrans.childCount; i++)
        {
            Destroy(prefabContenTrans.GetChild(i).gameObject);
        }
        Debug.Log("收货地址请求");
        toc_default<List<tos_address>> res = ServerManager.Instance.Get<List<tos_address>>(ServerUrl.GetGoodsAddress, 
            tos_default.New().AddUserId()); 
        if (res!=null&&res.Code == 1)
        {
            Debug.Log("收货地址返回");
            foreach (var item in res.Data)
            {
                Debug.Log("item isselect :" + item.IsSelect + "item defalut: " + item.IsDefault);
                GoodsAddress g = new GoodsAddress();
                g.id = item.Id;
                g.name = item.Name;
                g.phone = item.Phone;
                g.region = item.Region;
                g.address = item.Address;
                g.defaultIndex = item.IsDefault ? 1 : 0;
                g.selectIndex = item.IsSelect ? 1 : 0;
                goodsAddresses.Add(g);
            }
        }
        else
        {
            Debug.Log("无收货地址返回");
            return;
        }
        goodsAddresses.Sort((x, y) => x.id.CompareTo(y.id));
        GoodsAddress defaultAddress = goodsAddresses.Find(rt => rt.defaultIndex == 1);
        GoodsAddress selectAddress = goodsAddresses.Find(rt => rt.selectIndex == 1);
        // The default address goes first, and the selected one follows only if it is a different
        // address. For example, with default 3 and selected 7 the list begins 3, 7, and with both
        // flags on 3 it begins with 3 alone.
        if (defaultAddress != null )
        {
            if (selectAddress != null)
            {
                if (defaultAddress.id == selectAddress.id)
                {
                    Debug.Log("默认项与选择项重叠");
                    tempGoodsAddress.Add(defaultAddress);
                }
                else
                {
                    Debug.Log("默认项与选择项不一样");
                    tempGoodsAddress.Add(defaultAddress);
                    tempGoodsAddress.Add(selectAddress);
                }
            }
            else
            {
                tempGoodsAddress.Add(defaultAddress);
            }
        }
        else if(selectAddress!=null)
        {
            tempGoodsAddress.Add(selectAddress);
        }
        else
        {
            Debug.Log("默认项选择项都为空");
        }
        // A single pass of the foreach appends every address not yet present in id order, so the
        // loop ends after one iteration. Contains compares references, which works because both
        // lists hold the same GoodsAddress objects.
        while (tempGoodsAddress.Count != goodsAddresses.Count)
        {
            foreach (GoodsAddress temp in goodsAddresses)
            {
                if (!tempGoodsAddress.Contains(temp))
                {
                    tempGoodsAddress.Add(temp);
                }
            }
        }
        for (int i = 0; i < tempGoodsAddress.Count; i++)
        {
            Debug.Log("id:" + tempGoodsAddress[i].id + "default:" + tempGoodsAddress[i].defaultIndex + "name:" + tempGoodsAddress[i].name + "isSelect: " + tempGoodsAddress[i].selectIndex);
        }
        // Also covers a successful response with no addresses: no rows are built and the content
        // size is left unchanged.
        if (tempGoodsAddress.Count < 1)//没有收货地址是跳出
        {
            return;
        }
        for (int i = 0; i < tempGoodsAddress.Count; i++)
        {
            GameObject go = Instantiate(prefab);
            go.SetActive(true);
            go.transform.SetParent(prefabContenTrans, false);
            go.transform.localScale = Vector3.one;

            GoodsAddressItem gai = go.transform.GetComponent<GoodsAddressItem>();
            gai.SetContent(tempGoodsAddress[i]);
            // Each row starts from a new instance, and old rows are destroyed before the rebuild,
            // so these handlers are added once per row.
            gai.defaultEvent += ClkSetDefaultAddress;
            gai.selectEvent += ClkSelectAddress;
            gai.editorEvent += ClkEditorAddress;
            gai.deleteEvent += ClkDeleteAddress;
            addressItemsList.Add(gai);

        }
        int count = tempGoodsAddress.Count;
        // Content height is 264 per row plus 10 between rows. For example, 3 rows give 3 × 264 + 2
        // × 10 = 812.
        prefabContenTrans.GetComponent<RectTransform>().sizeDelta = new Vector2(0,count * 264 +(count - 1)*10);
    }

    /// <summary>
    /// 点击返回
    /// </summary>
    public void ClkReturn()
    {
        curEditorAddressState = EditorAddressState.None;
        // From the address view, it returns to the order view and calls Flush so the chosen
        // address reflects any edits. From the order view, it plays a click sound and opens the
        // shop after 0.2 seconds.
        if (isAddress)
        {
            m_AddressInfoObj.SetActive(false);
            m_GoodsInfoObj.SetActive(true);
            m_DownPayObj.SetActive(true);
            Flush(curiculumPackageId);
            isAddress = false;
        }
        else
        {
            SoundManager.instance.PlayShort("button_down", 1f);
            RuntimeInvoke.InvokePlay(0.2f, () => 
            {
                SceneManager.Get().OpenScene(SceneBaseEnum.Shop);
            });
            
        }
    }

    /// <summary>
    /// 添加收货地址
    /// </summary>
    public void ClkAddGoodsAddress()
    {
        curEditorAddressState = EditorAddressState.Add;
        //打开添加地址场景
        PopSelectyCity popSelectyCity = PopUIManager.Open(PopEnum.SelectCity) as PopSelectyCity;
        // A null argument opens the popup for a new address. When the popup reports back,
        // ClkSelectGoodsAddress refetches and rebuilds the list.
        popSelectyCity.Init(null);
        popSelectyCity.AddressCallBack += ClkSelectGoodsAddress;
          
    }

    /// <summary>
    /// 编辑收货地址
    /// </summary>
    /// <param name="addressIndex">传送商品地址id</param>
    private void ClkEditorAddress(int addressIndex)
    {
        curEditorAddressState = EditorAddressState.EditorContent;
        PopSelectyCity popSelectyCity = PopUIManager.Open(PopEnum.SelectCity) as PopSelectyCity;
        // Passes the tempGoodsAddress entry whose id matches the row, so the popup edits that
        // address and the same rebuild runs afterwards.
        popSelectyCity.Init(tempGoodsAddress.Find(rt => rt.id == addressIndex));
        popSelectyCity.AddressCallBack += ClkSelectGoodsAddress;
      
    }

    /// <summary>
    /// 设置默认收货地址
    /// </summary>
    /// <param name="addressIndex"></param>
    private void ClkSetDefaultAddress(int addressIndex)
    {
        curEditorAddressState = EditorAddressState.EditorSetDefault;
        GoodsAddress goodsAddress = tempGoodsAddress.Find(rt => rt.id == addressIndex);
        // Rows are matched by their addressIndex, which is expected to equal the address id set
        // through SetContent.
        GoodsAddressItem goodsAddressItem = addressItemsList.Find(rt => rt.addressIndex == addressIndex);
        // Toggles the row's default marker. The toggled marker state, not the stored defaultIndex,
        // is then sent as IsDefault, so a second click on the same row turns the default off.
        if (goodsAddressItem.m_DefaultSelect.activeInHierarchy)
        {
            goodsAddressItem.m_DefaultSelect.SetActive(false);
            goodsAddressItem.m_Default.SetActive(true);
        }
        else
        {
            goodsAddressItem.m_DefaultSelect.SetActive(true);
            goodsAddressItem.m_Default.SetActive(false);

        }
        Debug.Log("设置默认");
        tos_address address = new tos_address();
        address.Id = goodsAddress.id;
        address.UserId = StudentInfo.Get().userid;
        address.Name = goodsAddress.name;
        address.Phone = goodsAddress.phone;
        address.Region = goodsAddress.region;
        address.Address = goodsAddress.address;
        // Both flags are read with activeInHierarchy, so they only report true while the row and
        // its parents are active in the scene.
        address.IsDefault = goodsAddressItem.m_DefaultSelect.activeInHierarchy;
        address.IsSelect = goodsAddressItem.m_TickObj.activeInHierarchy;
        // The save is asynchronous. The list is rebuilt from the server only when the callback
        // fires, and any response text is treated as done.
        ServerManager.Instance.PostObjectAsync(ServerUrl.SaveGoodsAddress, address, (string json_data) =>
            {
                Debug.Log("地址网络设置：\n" + json_data);
                ClkSelectGoodsAddress();
            });
    }

    /// <summary>
    /// 显示选择状态
    /// </summary>
    /// <param name="addressIndex"></param>
    private void ClkSelectAddress(int addressIndex)
    {
        curEditorAddressState = EditorAddressState.EditorSelect;
        // Moves the tick to the clicked row and clears it on every other row, so only one row
        // appears selected before the save.
        foreach (GoodsAddressItem item in addressItemsList)
        {
            if (item.addressIndex == addressIndex)
            {
                item.m_TickObj.SetActive(true);
            }
            else
            {
                item.m_TickObj.SetActive(false);
            }
        }
        GoodsAddress goodsAddress = tempGoodsAddress.Find(rt => rt.id == addressIndex);
        GoodsAddressItem goodsAddressItem = addressItemsList.Find(rt => rt.addressIndex == addressIndex);
        tos_address address = new tos_address();
        address.Id = goodsAddress.id;
        address.UserId = StudentInfo.Get().userid;
        address.Name = goodsAddress.name;
        address.Phone = goodsAddress.phone;
        address.Region = goodsAddress.region;
        address.Address = goodsAddress.address;
        address.IsDefault = goodsAddressItem.m_DefaultSelect.activeInHierarchy;
        // Sends the clicked row's tick state (now true) with its current default marker, then
        // rebuilds the list from the server once the save returns.
        address.IsSelect = goodsAddressItem.m_TickObj.activeInHierarchy;
        ServerManager.Instance.PostObjectAsync(ServerUrl.SaveGoodsAddress, address, (string json_data) =>
            {
                Debug.Log("设置选项：\n" + json_data);
                ClkSelectGoodsAddress();
            });
    }

    /// <summary>
    /// 删除收货地址
    /// </summary>
    /// <param name="addressIndex"></param>
    private void ClkDeleteAddress(int addressIndex)
    {
        curEditorAddressState = EditorAddressState.Delete;
        SoundManager.instance.PlayShort("button_down", 1);
        PopYesNoCtl popYesNo = PopUIManager.Open(PopEnum.YesNo) as PopYesNoCtl;
        // The first callback runs on "yes" and the second on "no". Both close the YesNo popup;
        // only a successful delete rebuilds the list.
        popYesNo.SetData("是否删除收货地址？", "是", "否", () =>
         {
             SoundManager.instance.PlayShort("button_down", 1);
             // The address id is appended after the trimmed base URL. For example, id 12 produces
             // the base URL followed by "shippingAddressId=12".
             string url = ServerUrl.DeleteGoodsAddress.Trim() + "shippingAddressId=" + addressIndex;
             ServerManager.Instance.Delete(url, (string result) =>
             {
                 Debug.Log("删除：" + result);
                 // Only the exact reply "1" counts as a successful delete. Any other reply shows a
                 // failure tip and leaves the list as it was.
                 if (result == "1")
                 {
                     PopUIManager.Close(PopEnum.YesNo);
                     ClkSelectGoodsAddress();
                 }
                 else
                 {
                     PopUIManager.Close(PopEnum.YesNo);                
                     TipServer.Create().SetMsg("删除失败");
                 }
             });
           
         }, () =>
         {
             SoundManager.instance.PlayShort("button_down", 1);
             PopUIManager.Close(PopEnum.YesNo);
         });



    }
    /// <summary>
    /// Receives the payment method chosen in goodsPayItem. ClkPay switches on it, and a value other
    /// than WeChat or Alipay sends no order.
    /// </summary>
    private void SetPayMent(PaymentMethod paymentMethod)
    {
        currPaymentMethod = paymentMethod;
    }
    /// <summary>
    /// 进行支付
    /// </summary>
    public void ClkPay()
    {
        // Payment needs at least one fetched address and a chosen order address. The address id is
        // sent as the shipping address id.
        if (goodsAddresses.Count < 1 || curOrderAddress == null)
        {
            TipServer.Create().SetMsg("请填写收货人信息");
            return;
        }
        string goodId = curOrderAddress.id.ToString();

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("苹果支付");
            // On iPhone the shipping address is not sent. When isAppPush is set, a recommend popup
            // opens with the package and its discount price instead of starting a purchase.
            if (!Global.instance.isAppPush)
            {
                ClickApplePay(curiculumPackageId);
            }
            else
            {
                PopShopRecommend popShopRecommend = PopUIManager.Open(PopEnum.ShopRecommend) as PopShopRecommend;
                popShopRecommend.Init(curiculumPackageId, curOm.discountPrice.ToString());
            }
        }
        else
        {
            string userType = "android";
            Debug.Log("点击支付: 收货地址id：" + goodId);
            switch (currPaymentMethod)
            {
                case PaymentMethod.WeCaht:
                    Debug.Log("微信支付");
                    if (Global.instance.payWeChatApkState == PayWeChatApkState.NoWeCaht)
                    {
                        Debug.Log("没有安装微信");
                        TipServer.Create().SetMsg("请安装微信");
                        return;
                    }
                    // The WeChat and Alipay requests use the same endpoint and fields except the
                    // flag (2 here, 0 for Alipay) and the expected response type. The WeChat reply
                    // is an object whose fields go to the native "weichatPay" call.
                    var res_wx = ServerManager.Instance.Post<toc_data_wx_order_info>(ServerUrl.PayAli_GetOrderInfo,
                    tos_default.New()
                               .AddUserId()
                               .AddCurriculumPackageId(curiculumPackageId)
                               .AddStage(curAgeId)
                               .AddPurchaseQuantity(1)
                               .AddFlag(2)
                               .AddUserType(userType)
                               .AddShippingAddressId(goodId));
                    // res_wx is dereferenced without a null check, unlike the address requests
                    // above.
                    if (res_wx.Code == 1)
                    {
                        Debug.LogError(res_wx.Data);
                        AndroidDataCtl.DoFromArr(AndroidDataCtl.gClassName_Pay, "weichatPay", res_wx.Data.appid, res_wx.Data.partnerid, res_wx.Data.prepayid,
                            res_wx.Data.noncestr, res_wx.Data.timestamp, res_wx.Data.sign);
                    }
                    else
                    {
                        TipServer.Create().SetMsg(res_wx.Message);
                    }
                    break;
                case PaymentMethod.Alipay:
                    Debug.Log("支付宝支付");
                    if (Global.instance.payApiApkState == PayApiApkState.NoApiPay)
                    {
                        Debug.Log("没有安装支付宝");
                        TipServer.Create().SetMsg("请安装支付宝");
                        return;
                    }
                    // The Alipay reply is a single string passed unchanged to the native "payV2"
                    // call.
                    var res_zfb = ServerManager.Instance.Post<string>(ServerUrl.PayAli_GetOrderInfo,
                    tos_default.New()
                               .AddUserId()
                               .AddCurriculumPackageId(curiculumPackageId)
                               .AddStage(curAgeId)
                               .AddPurchaseQuantity(1)
                               .AddFlag(0)
                               .AddUserType(userType)
                               .AddShippingAddressId(goodId));
                    if (res_zfb.Code == 1)
                    {
                        Debug.LogError(res_zfb.Data);
                        AndroidDataCtl.DoFromArr(AndroidDataCtl.gClassName_Pay, "payV2", res_zfb.Data);
                    }
                    else
                    {
                        TipServer.Create().SetMsg(res_zfb.Message);
                    }
                    break;
                default:
                    break;
            }
        }

    }

    /// <summary>
    /// Receives the native Android result as text. Any casing of "true" counts as success. Success
    /// shows a tip, updates the buy state, refreshes the shop if it exists, and opens the success
    /// scene with the order price.
    /// </summary>
    public void CallbackAndroid_Pay(string success)
    {
        Debug.LogError("CallbackAndroid_Pay : " + success);
        if (success.ToLower().Equals("true"))
        {
            TipServer.Create().SetMsg("支付成功");
            StudentInfo.Get().UpdateGameBuyState(false);
            if (null != ShopCtl.instance)//如果商店界面存在
            {
                ShopCtl.instance.Flush();
            }
            SceneManager.Get().OpenScene(SceneBaseEnum.BuyCourseSuccess, curOm.price);
        }
        else
        {
            TipServer.Create().SetMsg("支付失败");
        }
    }

    /// <summary>
    /// Same success steps as the Android callback, but here success is only the string "1".
    /// </summary>
    public void CallbackiOS_Pay(string success)
    {
        Debug.LogError("CallbackAndroid_Pay : " + success);
        if (success.ToLower().Equals("1"))
        {
            TipServer.Create().SetMsg("支付成功");
            StudentInfo.Get().UpdateGameBuyState(false);
            if (null != ShopCtl.instance)//如果商店界面存在
            {
                ShopCtl.instance.Flush();
            }
            SceneManager.Get().OpenScene(SceneBaseEnum.BuyCourseSuccess, curOm.price);
        }
        else
        {
            TipServer.Create().SetMsg("支付失败");
        }
    }
    //iOS ApiPay
    public void CallbackiOS_ApiPay(string jsonresult)
    {
        Debug.LogError("CallbackiOS_ApiPay json : " + jsonresult);
        // The result is parsed into iOSPayResult, and only the exact resultStatus string shown
        // below counts as success. Any other status shows the failure tip.
        iOSPayResult temp=  JsonManager.Json2Object<iOSPayResult>(jsonresult);
       
        if (temp.resultStatus == "9000")
        {
            TipServer.Create().SetMsg("支付成功");
            StudentInfo.Get().UpdateGameBuyState(false);
			if (null != ShopCtl.instance)//如果商店界面存在
			{
			     ShopCtl.instance.Flush();
			}
            SceneManager.Get().OpenScene(SceneBaseEnum.BuyCourseSuccess, curOm.price);

        }
        else
        {
            TipServer.Create().SetMsg("支付失败");
        }


    }
        



    #region 苹果内购支付
    /// <summary>
    /// 苹果内购支付
    /// </summary>
    /// <param name="courseId">课程Id</param>
    public  void ClickApplePay(int courseId)
    {
        // A null or empty order id covers both a failed request and a successful reply with no
        // data, and both show the repeat-purchase tip.
        string orderId=UserGetOrserId(courseId);//获取订单
        if (!string.IsNullOrEmpty(orderId))
        {
            int index;
            // Maps the package id to a position in PurchaseManager.products. For example, id 3
            // maps to index 2, while id 6 maps to index 4 instead of 5.
            if (courseId==6)
            {
                index = courseId - 2;
            }
            else
            {
                index = courseId - 1;
            }
            
            Debug.Log("单个包购买index: " + index + "   " + PurchaseManager.instance.products[index].id);
            PurchaseManager.instance.OnPurchaseClicked(index);

        }
        else
        {
            TipServer.Create().SetMsg("重复购买");
        }
        
    }


    /// <summary>
    /// 获取订单Id
    /// </summary>
    /// <param name="curriculumPackageId">课程包Id</param>
    /// <returns></returns>
    public string UserGetOrserId(int curriculumPackageId)
    {
        // Also stores the order id in curOrderId, where ValidateApplePay reads it later, so this
        // must run before validation.
        toc_default<string> res = ServerManager.Instance.Get<string>(ServerUrl.ApplePay + "?", tos_default.New().AddIntUserId().AddcurriculumPackageId(curriculumPackageId).AddStage(curAgeId).AddUserType("ios"));
        if (res.Code != 1)
        {
            return null;
        }
        string orderid = string.Empty;
        // After the check above, Code is always 1 here. An empty Data leaves orderid as
        // string.Empty.
        if (res.Code == 1 && !string.IsNullOrEmpty(res.Data))
        {
            orderid = res.Data;
        }
        curOrderId = orderid;
        return orderid;
    }
    /// <summary>
    /// 验证支付
    /// </summary>
    /// <param name="receipt">购买凭证</param>
    public void ValidateApplePay(string receipt)
    {
        // Sends the stored curOrderId with the receipt. If no order was fetched first, the id sent
        // is null or empty.
        toc_default<tos_default> result = ServerManager.Instance.Post<tos_default>(ServerUrl.ValidateApplePay + "?", tos_default.New().AddOrderId(curOrderId).AddReceipt(receipt));
        if (result.Code == 1)
        {
            Debug.Log("苹果内购支付验证成功");
            TipServer.Create().SetMsg("购买成功");
            StudentInfo.Get().UpdateGameBuyState(false);
			if (null != ShopCtl.instance)//如果商店界面存在
			{
				ShopCtl.instance.Flush();
			}
            SceneManager.Get().OpenScene(SceneBaseEnum.BuyCourseSuccess, curOm.price);

        }
        else
        {
            TipServer.Create().SetMsg("购买失败");
            
        }

    } 
    #endregion
}
/// <summary>
/// Pairs a product id string with an int product type. The Serializable attribute lets Unity store
/// and show these in serialized fields.
/// </summary>
[System.Serializable]
public class Products
{
    public string id;
    public int productType;
    public Products(string _id, int _type)
    {
        this.id = _id;
        this.productType = _type;
    }
}
