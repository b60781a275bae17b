/*
 * Runs a shop screen with two panels: a hall listing course packages and a detail page for one
 * package. Start sizes the panels and calls Flush, which fetches the course list asynchronously
 * and rebuilds orderMsgList. On the first run Flush creates one ShopItem per package; later runs
 * only update existing items, matched by Id. ShowGoodsPlane reads the package detail and gift list
 * into mGoodsInfo and freegiftList through direct Get calls, wires the pay and back buttons, and
 * starts a coroutine that fills the text, downloads detail images one at a time and resizes the
 * scroll content. ShowShopPlane clears that detail state, and isHall with currentGoodsID lets a
 * refresh during a detail view reopen the same package.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

/// <summary>
/// 商城
/// </summary>
public class ShopCtl : SceneBase
{
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened ShopCtl.
    /// </summary>
    public static ShopCtl instance;
    /// <summary>
    /// 返回大厅
    /// </summary>
    public Button mBtnBack;
    /// <summary>
    /// 购买按钮
    /// </summary>
    public RectTransform mBtnType0;
    /// <summary>
    /// 购买按钮
    /// </summary>
    public RectTransform mBtnType1;
    /// <summary>
    /// 背景引用
    /// </summary>
    public RawImage mBg;
    /// <summary>
    /// 大厅默认面板
    /// </summary>
    public GameObject mShopRoot;
    /// <summary>
    /// 课程详情面板
    /// </summary>
    public GameObject mGoodsRoot;
    /// <summary>
    /// Detail of the package whose page is open. It is assigned in ShowGoodsPlane, read by the
    /// button handlers and coroutines, and set to null by ShowShopPlane.
    /// </summary>
    public toc_data_shopgoods mGoodsInfo;
    private string curOrderId;       //当前订单ID
    /// <summary>
    /// Set to the detail's Id minus one, both when the detail page opens and again in its pay
    /// handler. For example, package Id 3 gives 2.
    /// </summary>
    public int? curAgeId;      //当前苹果内购项id
    /// <summary>
    /// Holds the trialClass item first, then the cloned items. A later Flush matches this list
    /// against server data by mData.Id instead of rebuilding it.
    /// </summary>
    List<ShopItem> mItems = new List<ShopItem>();
    /// <summary>
    /// Rebuilt from every entry of each course-list response, including Ids 5 and 6, which the hall
    /// list itself skips.
    /// </summary>
    public List<OrderMsg> orderMsgList = new List<OrderMsg>();
    /// <summary>
    /// Filled by ShowGoodsPlane and read by InitGoodsPlaneType0 to build the gift rows.
    /// ShowShopPlane clears it.
    /// </summary>
    List<FreeGift> freegiftList = new List<FreeGift>();
    /// <summary>
    /// Starts at -1 and takes the Id of each package opened in ShowGoodsPlane. A refresh uses it to
    /// look the same package up again in the ListOfGoods response.
    /// </summary>
    private int? currentGoodsID = -1;
    /// <summary>
    /// True while the hall panel is shown. Flush reads it to decide whether to reopen the detail
    /// page after updating items.
    /// </summary>
    private bool isHall = true;
    /// <summary>
    /// 初始化
    /// </summary>
    void Awake()
    {
        // Assigned in Awake rather than Start so that other objects' Start methods can already
        // reach instance.
        instance = this;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    void Start()
    {
        isHall = true;
        // Stretches this screen to the full Common size. The background below keeps a fixed
        // width-to-height factor: for example, a height of 750 gives a width of 1625.625.
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
        Debug.Log("=============" + 2.1675f * Common.gHeight);
        gameObject.transform.Find("bg").GetComponent<RectTransform>().sizeDelta = new Vector2(2.1675f * Common.gHeight, Common.gHeight);
        mGoodsRoot.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
        // Both panels stay hidden until the Flush response arrives. Its callback then shows the
        // hall.
        mShopRoot.SetActive(false);
        mGoodsRoot.SetActive(false);
        Flush();
    }
    /// <summary>
    /// 刷新
    /// </summary>
    public void Flush()
    {
        // The loading indicator is hidden only inside the response callback, so it stays up for
        // the whole request.
        Global.Get().ShowLoading();
        ServerManager.Instance.GetAsync(ServerUrl.CourseList, tos_default.New().AddUserId(), (string json) => {
            Global.Get().HideLoading();
            mShopRoot.SetActive(true);

            List<toc_data_shoplist> shopDatas = new List<toc_data_shoplist>();
            // The response is expected as a toc_default wrapper whose Data holds the package list.
            // The list is used without checking the wrapper's code.
            toc_default<List<toc_data_shoplist>> shopInfo = JsonManager.Json2Object<toc_default<List<toc_data_shoplist>>>(json);
            shopDatas = shopInfo.Data;

            Debug.Log("toc_data_shoplist count:" + shopDatas.Count);
            // Looked up before sorting. Find returns null when no entry has Id 6, and that null is
            // still passed to the trialClass item below.
            toc_data_shoplist limitedTimeData = shopDatas.Find(delegate (toc_data_shoplist rt) { return rt.Id == 6; });
            // Orders by ProductTypes descending: for example, type 1 comes ahead of type 0.
            shopDatas.Sort(delegate (toc_data_shoplist x, toc_data_shoplist y) {
                if (x.ProductTypes != null && y.ProductTypes != null && x.ProductTypes > y.ProductTypes)
                {
                    return -1;
                }
                else if (x.ProductTypes == y.ProductTypes)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            });

            // Re-sorts by Id descending, so Ids 3, 7, 5 become 7, 5, 3. This second order is what
            // the loops below work from.
            shopDatas.Sort(delegate (toc_data_shoplist x, toc_data_shoplist y) {
                if (x.Id != null && y.Id != null && x.Id > y.Id)
                {
                    return -1;
                }
                else if (x.Id == y.Id)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            });
            
            orderMsgList.Clear();

            foreach (var tem in shopDatas)
            {
                OrderMsg orderMsg = new OrderMsg();
                orderMsg.courseNum = tem.AllCourseNumber;
                orderMsg.headImgUrl = tem.VerticalIconUrl;
                // The price is stored twice: as text in price and unchanged in discountPrice.
                orderMsg.price = tem.Price.ToString();
                orderMsg.titleDescripe = tem.Title;
                orderMsg.coursepakeId = tem.Id;
                orderMsg.discountPrice = tem.Price;
                orderMsgList.Add(orderMsg);
            }
            // An empty mItems means this is the first response, so the items are built. Any later
            // response takes the update branch.
            if (mItems.Count == 0)
            {
                // The fixed trialClass slot in the scene always shows the Id 6 package found
                // above, separate from the cloned items.
                GameObject trialClass = transform.Find("ShopRoot/Viewport/Content/trialClass").gameObject;
                ShopItem mItemget = trialClass.GetComponent<ShopItem>();
                mItemget.Flush(limitedTimeData);
                mItems.Add(mItemget);
                GameObject prefab = transform.Find("ShopRoot/Viewport/Content/prefabBg/prefab").gameObject;
                // The template stays hidden, and each clone is switched on individually.
                prefab.SetActive(false);
                // Walks from the end down to index 0, so with the Id-descending order the cloned
                // items are appended in ascending Id order.
                for (int i = shopDatas.Count - 1; i >= 0; i--)
                {
                    // Ids 5 and 6 get no cloned item. Id 6 is already shown in the trialClass
                    // slot.
                    if (shopDatas[i].Id == 6 || shopDatas[i].Id == 5)       //不和同一个页面展示
                    {
                        continue;
                    }
                    ShopItem mItem = GameObject.Instantiate(prefab).GetComponent<ShopItem>();
                    mItem.gameObject.SetActive(true);
                    // With worldPositionStays false, the zero position and unit scale set next
                    // apply relative to the template's parent.
                    mItem.transform.SetParent(prefab.transform.parent, false);
                    mItem.transform.localScale = Vector3.one;
                    mItem.transform.localPosition = Vector3.zero;
                    // Clones are named by their index in the sorted list, not by package Id.
                    mItem.name = i.ToString();
                    mItem.Flush(shopDatas[i]);
                    mItems.Add(mItem);
                }
                // Only the first build calls ShowShopPlane. A refresh leaves the current panel as
                // it is.
                ShowShopPlane();
            }
            else
            {
                for (int i = 0; i < shopDatas.Count; i++)
                {
                    ShopItem mItemget = null;
                    // The search does not stop at the first hit, so if two items share an Id, the
                    // last one in mItems receives the data.
                    for (int j = 0; j < mItems.Count; j++)
                    {
                        if (shopDatas[i].Id == mItems[j].mData.Id)
                            mItemget = mItems[j];
                    }
                    // Server entries with no existing item are skipped. This branch never creates
                    // new items.
                    if (null != mItemget)
                    {
                        mItemget.Flush(shopDatas[i]);
                    }
                }
                // The user was on a detail page when the refresh came in, so the course list is
                // fetched again as the price-list wrapper that ListOfGoods answers, and the same
                // package is reopened by currentGoodsID.
                if (!isHall)
                {
                    ServerManager.Instance.GetAsync(ServerUrl.ListOfGoods, tos_default.New().AddUserId(), (string js) => {
                        Global.Get().HideLoading();
                        toc_default<toc_data_shoppricelist> dataInfo = JsonManager.Json2Object<toc_default<toc_data_shoppricelist>>(js);
                        toc_data_shoppricelist shopPriceData = dataInfo.Data;
                        List<toc_data_shoplist> shopCurDatas = shopPriceData.curriculumPackageDtoList;
                        Debug.Log("jjjjjcurrentGoodsID:      " + currentGoodsID);
                        // Passes whatever Find returns for the stored Id straight to
                        // ShowGoodsPlane.
                        ShowGoodsPlane(shopCurDatas.Find(delegate (toc_data_shoplist rt) { return rt.Id == currentGoodsID; }));
                    });
                }
            }
        });
    }
    /// <summary>
    /// 显示商城大厅
    /// </summary>
    public void ShowShopPlane()
    {
        // Besides switching panels, this resets the detail state: back-button target,
        // CallbackReturn, the gift list and mGoodsInfo.
        isHall = true;
        mShopRoot.SetActive(true);
        mGoodsRoot.SetActive(false);
        mBg.texture = ResManager.GetTexture2D("online_texture", "courses_img_bg");
        mBg.GetComponent<RectTransform>().sizeDelta = new Vector2(2.1675f * Common.gHeight, Common.gHeight);
        // The hall scroll area is 1222 wide and 660/800 of the screen height. For example, a
        // height of 800 gives 660.
        mShopRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(1222, 1f * Common.gHeight * 660 / 800);
        // Removing the listeners first keeps repeated panel switches from stacking handlers on the
        // back button.
        mBtnBack.onClick.RemoveAllListeners();
        mBtnBack.onClick.AddListener(ClkReturnShop);
        CallbackReturn = null;
        freegiftList.Clear();
        mGoodsInfo = null;   //清空
    }
    /// <summary>
    /// 显示商品详情
    /// </summary>
    public void ShowGoodsPlane(toc_data_shoplist goods)
    {
        SoundManager.instance.PlayShort("进去", 1);
        // These two are set before the detail request. If that request fails, they stay changed
        // even though the method returns early.
        currentGoodsID = goods.Id;
        isHall = false;
        // A direct Get call, so the detail is available on the next line. Any Code other than 1
        // leaves both panels untouched.
        var detail = ServerManager.Instance.Get<toc_data_shopgoods>(ServerUrl.CourseDetail, tos_default.New().AddUserId().AddcurriculumPackageId(goods.Id));
        if (detail.Code != 1)
            return;
        mGoodsInfo = detail.Data;
        curAgeId = mGoodsInfo.Id - 1;
        // The gift list is requested with the detail's Id, not the Id of the goods argument. A
        // failed or missing response clears the list, so no gifts from an earlier package are
        // shown.
        var gifts = ServerManager.Instance.Get<List<FreeGift>>(ServerUrl.FreeGiftList, tos_default.New().AddCurriculumPackageId(mGoodsInfo.Id));
        if (gifts != null && gifts.Code == 1)
        {
            freegiftList = gifts.Data;
            Debug.Log("获取赠品信息");
        }
        else
        {
            Debug.Log("无赠品信息");
            freegiftList.Clear();
        }
        // The "F" format prints the list price with a fixed number of decimals, two under the
        // usual culture settings: for example, 99 prints as 99.00.
        mGoodsRoot.transform.Find("down/priceTxt").GetComponent<Text>().text = "￥" + goods.Price.ToString("F");
        Button btnPay = mGoodsRoot.transform.Find("down/paybtn").GetComponent<Button>();
        btnPay.onClick.RemoveAllListeners();
        btnPay.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayShort("进去", 1);
            Debug.Log("goods id :" + goods.Id);
            // The handler reads mGoodsInfo when clicked, so it checks the detail loaded most
            // recently, not a copy taken when the listener was added.
            if (mGoodsInfo.IsBought)
            {
                TipServer.Create().SetMsg("您已购买该课程包或完整课程包");
                return;
            }
            else
            {
                // Package 6 first goes through an age-selection popup. Every other package opens
                // the address scene directly with its Id and -1.
                if (mGoodsInfo.Id == 6)
                {
                    PopUIManager.Open(PopEnum.PaySelectAge);
                }
                else
                {
                    curAgeId = mGoodsInfo.Id - 1;
                    SceneManager.Get().OpenScene(SceneBaseEnum.SendGoodsAddress, mGoodsInfo.Id, -1);
                }
            }
        });
        mShopRoot.SetActive(false);
        mGoodsRoot.SetActive(true);
        mBg.texture = ResManager.GetTexture2D("online_texture", "freemode_img_bg");//商品详情背景
        mBg.GetComponent<RectTransform>().sizeDelta = new Vector2(2.1675f * Common.gHeight, Common.gHeight);
        // Unlike the hall, the height here is the screen height scaled by 1222/gWidth. For
        // example, 750 × 1222 / 1334 ≈ 687.
        mShopRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(1222, 1f * Common.gHeight * 1222 / Common.gWidth);
        mBtnBack.onClick.RemoveAllListeners();
        mBtnBack.onClick.AddListener(ClkReturnGoods);
        // CallbackReturn is set on the detail page and cleared in ShowShopPlane, so it only leads
        // back to the hall while a detail page is open.
        CallbackReturn = ClkReturnGoods;
        // The coroutine downloads images across frames, while the panel switch above takes effect
        // right away.
        StartCoroutine(InitGoodsPlaneType0(goods));
    }
    /// <summary>
    /// 返回列表
    /// </summary>
    public void ClkReturnShop()
    {
        SoundManager.instance.PlayShort("开关切换驾驶舱1", 1);
        // The buy state is set to false before leaving the shop. A game type matching neither case
        // plays the sound but changes no scene.
        StudentInfo.Get().UpdateGameBuyState(false);
        switch (PrefsPort.GetGameType())
        {
            case (int)PlayGame.Son:
                SceneManager.Get().OpenScene(SceneBaseEnum.Threepack);
                break;
            case (int)PlayGame.Dad:
                SceneManager.Get().OpenScene(SceneBaseEnum.Twopack);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 返回
    /// </summary>
    public void ClkReturnGoods()
    {
        SoundManager.instance.PlayShort("开关切换驾驶舱1", 1);
        // Goes through ShowShopPlane so the detail state is cleared along with the panel switch.
        ShowShopPlane();
    }
    IEnumerator InitGoodsPlaneType1(toc_data_shoplist goods)
    {
        Debug.Log("初始化限时课程详细页");
        Transform tranContent = mGoodsRoot.transform.Find("Viewport/Content");
        tranContent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        // Head and tail are hidden first. The head children toggled below keep their own states
        // for when head is shown again.
        tranContent.Find("head").gameObject.SetActive(false);
        tranContent.Find("tail").gameObject.SetActive(false);
        tranContent.Find("head/Title").GetComponent<Text>().text = mGoodsInfo.Title + "   <size=26>" + mGoodsInfo.ApplyPhase + "</size>";
        tranContent.Find("picture_list").gameObject.SetActive(true);
        tranContent.Find("head/Activty").gameObject.SetActive(true);
        tranContent.Find("head/layoutcourse").gameObject.SetActive(false);
        tranContent.Find("head/ContainTxt").gameObject.SetActive(false);
        tranContent.Find("head/Price").gameObject.SetActive(false);
        tranContent.Find("head/Content").gameObject.SetActive(false);
        tranContent.Find("head/Contain").gameObject.SetActive(false);
        tranContent.Find("head/layout").gameObject.SetActive(false);
        tranContent.Find("head/CheckGoodBtn").gameObject.SetActive(false);
        tranContent.Find("head/FreeGoodBtn").gameObject.SetActive(false);
        mBtnType0.gameObject.SetActive(false);
        mBtnType1.gameObject.SetActive(false);
        // Builds one rich-text string for the current price and its label; the old price goes into
        // a separate child Text.
        mBtnType1.transform.Find("new_price").GetComponent<Text>().text = "<color=#FFFFFFFF><size=70>￥" + mGoodsInfo.Price.ToString() + "</size></color> <color=#E3E3E3FF><size=38>原价</size></color>";
        mBtnType1.transform.Find("new_price/old_price").GetComponent<Text>().text = "￥" + mGoodsInfo.originalprice.ToString();
        Button btnType1 = mBtnType1.transform.Find("Button").GetComponent<Button>();
        btnType1.onClick.RemoveAllListeners();
        btnType1.onClick.AddListener(() =>
        {
            bool aw = true;
            SoundManager.instance.PlayShort("进去", 1);
            Debug.Log("当前购买情况mGoodsInfo.Id:     " + mGoodsInfo.Id + "     " + mGoodsInfo.Title + "      " + mGoodsInfo.Price);
            // Comparing with a true local works whether IsPay is a bool or a nullable bool; a null
            // IsPay counts as not paid.
            if (goods.IsPay == aw)
            {
                TipServer.Create().SetMsg("您已购买该课程包或完整课程包");
            }
            else
            {
                PopPayMent ss = PopUIManager.Open(PopEnum.PayMent) as PopPayMent;
                // Passes mGoodsInfo.Price, the detail's price, while the Type0 handler passes the
                // list price goods.Price.
                ss.Flush(mGoodsInfo.Id, mGoodsInfo.Title, mGoodsInfo.Price, goods.CanBugNumber);
            }
        });
        // Deletes children named "0", "1", … in order and stops at the first missing name, so the
        // check covers at most 50 names.
        for (int i = 0; i < 50; i++)
        {
            Transform tranChild = tranContent.Find("picture_list/" + i.ToString());
            if (null != tranChild)
            {
                Destroy(tranChild.gameObject);
            }
            else
            {
                break;
            }
        }
        // With no details text the coroutine ends here. The images and the sizing at the end are
        // skipped.
        if (string.IsNullOrEmpty(mGoodsInfo.details))
        {
            yield break;
        }
        Vector2 pos = new Vector2(0, 0);
        // The verbatim string is the four literal characters backslash, r, backslash, n, not a
        // real line break. Any real CR or LF left in a piece is stripped on the next line.
        string[] urls = mGoodsInfo.details.Split(new string[] { @"\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < urls.Length; i++)
        {
            string url = urls[i].Replace("\n", string.Empty).Replace("\r", string.Empty);
            WWW www = new WWW(url);
            // Each image is awaited before the next request starts, so images load one after
            // another in list order.
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error + "/n " + www.url);
                // A failed download is logged and skipped. The next image then takes the position
                // this one would have used.
                continue;
            }
            if (0 == i)
            {
                RawImage rawimg = tranContent.Find("head/pic0").GetComponent<RawImage>();
                rawimg.texture = www.texture;
                rawimg.SetNativeSize();
                // Rescales pic0 to width 1178 while keeping its aspect ratio. For example, a
                // native 800×600 image becomes 1178×883.5.
                rawimg.rectTransform.sizeDelta = new Vector2(1178, 1178 * rawimg.rectTransform.sizeDelta.y / rawimg.rectTransform.sizeDelta.x);
                rawimg.color = Color.white;
                // Head layout depends on the final pic0 height, so it is recomputed only after
                // that height is known.
                FlushGoodsPageOffset1();
            }
            else
            {
                RawImage rawImage = UguiMaker.newGameObject<RawImage>(i.ToString(), tranContent.Find("picture_list"));
                rawImage.texture = www.texture;
                rawImage.texture.wrapMode = TextureWrapMode.Clamp;
                // Top-centre anchor and pivot make each image hang down from pos, so decreasing
                // pos.y stacks them.
                rawImage.rectTransform.anchorMin = new Vector2(0.5f, 1f);
                rawImage.rectTransform.anchorMax = new Vector2(0.5f, 1f);
                rawImage.rectTransform.pivot = new Vector2(0.5f, 1f);
                rawImage.rectTransform.anchoredPosition = pos;
                // Wider images are shrunk to width 1178, and the Type1 button is shown and scaled
                // by the same factor. For example, 2356×1000 becomes 1178×500 with a button scale
                // of 0.5.
                if (www.texture.width > 1178)
                {
                    mBtnType1.gameObject.SetActive(true);
                    rawImage.rectTransform.sizeDelta = new Vector2(1178, 1178f * www.texture.height / www.texture.width);
                    mBtnType1.transform.localScale = Vector3.one * 1178 / www.texture.width;
                }
                else
                {
                    rawImage.SetNativeSize();
                }
                // The next image starts where this one ends. Two images of height 500 and 300
                // leave pos.y at -800.
                pos.y = rawImage.rectTransform.anchoredPosition.y - rawImage.rectTransform.sizeDelta.y;
            }
        }
        RectTransform picture_list = tranContent.Find("picture_list").GetComponent<RectTransform>();
        // The list height is the total stacked image height, and the scroll content takes the same
        // height.
        picture_list.sizeDelta = new Vector2(1178, Mathf.Abs(pos.y));
        RectTransform rectContent = tranContent.GetComponent<RectTransform>();
        rectContent.sizeDelta = new Vector2(rectContent.sizeDelta.x, picture_list.sizeDelta.y);
    }

    public string GetAllBuyProductId()
    {
        // Asks for the purchase list as a string, sending the integer user id and the type "IOS".
        var pppp = ServerManager.Instance.Get<string>(ServerUrl.AppleBought + "?", tos_default.New().AddIntUserId().AddUserType("IOS"));
        // A failed response or empty data shows a tip and returns null. Otherwise the data string
        // is returned unchanged.
        if (pppp.Code != 1 || string.IsNullOrEmpty(pppp.Data))
        {
            TipServer.Create().SetMsg("已购买");
            return null;
        }
        string newBoughtlist = string.Empty;
        if (pppp.Code == 1 && !string.IsNullOrEmpty(pppp.Data))
        {
            newBoughtlist = pppp.Data;
        }
        return newBoughtlist;
    }

    IEnumerator InitGoodsPlaneType0(toc_data_shoplist goods)
    {
        Transform tranContent = mGoodsRoot.transform.Find("Viewport/Content");
        tranContent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        // Head and tail are shown, and picture_list, used by the Type1 layout, is hidden.
        tranContent.Find("head").gameObject.SetActive(true);
        tranContent.Find("tail").gameObject.SetActive(true);
        tranContent.Find("head/layoutcourse").gameObject.SetActive(false);
        tranContent.Find("head/ContainTxt").gameObject.SetActive(false);
        tranContent.Find("head/Contain").gameObject.SetActive(false);
        tranContent.Find("head/layout").gameObject.SetActive(false);
        tranContent.Find("picture_list").gameObject.SetActive(false);
        // ProductTypes 0 shows price, sales, stock and gift rows; 1 shows the start time and
        // activity block. Any other value keeps the earlier toggles and only logs.
        switch (goods.ProductTypes)
        {
            case 0: //线上课程   
                tranContent.Find("head/Price").gameObject.SetActive(true);
                tranContent.Find("head/Title").GetComponent<Text>().text ="小星星数学课"+ mGoodsInfo.Title + "   <size=26>" + mGoodsInfo.ApplyPhase + "</size>";
                tranContent.Find("head/Price").GetComponent<Text>().text = "￥" + goods.Price.ToString();
                tranContent.Find("head/Content").gameObject.SetActive(true);
                tranContent.Find("head/Activty").gameObject.SetActive(false);
                tranContent.Find("head/Content/mid/Sales").GetComponent<Text>().text = goods.BuyNum.ToString();
                tranContent.Find("head/Content/right/RemainingQuantity").GetComponent<Text>().text = mGoodsInfo.RemainingQuantity.ToString();
                tranContent.Find("head/SeverCont/Text").GetComponent<Text>().text = "服务内容";
                tranContent.Find("head/Time").gameObject.SetActive(false);
                tranContent.Find("head/CheckGoodBtn").gameObject.SetActive(false);
                tranContent.Find("head/FreeGoodBtn").gameObject.SetActive(false);
                tranContent.Find("head/GoodsCont").gameObject.SetActive(true);
                GameObject GoodItem = tranContent.Find("head/GoodsCont/GoodItem").gameObject;
                Transform goodsCont = tranContent.Find("head/GoodsCont").gameObject.transform;
                // Child 0 is kept as the GoodItem template, and every child after it is destroyed.
                // With four children, indices 1, 2 and 3 go.
                float goodsChildCount = goodsCont.childCount;
                int childIndex = 1;
                //销毁所有
                while (goodsChildCount >= 2)
                {
                    // Destroy takes effect at the end of the frame, so childCount and the indices
                    // stay stable while this loop walks forward.
                    GameObject.Destroy(goodsCont.GetChild(childIndex).gameObject);
                    childIndex++;
                    goodsChildCount--;
                }
                GoodItem.SetActive(false);
                foreach (var tem in freegiftList)
                {
                    GameObject Item = GameObject.Instantiate(GoodItem);
                    Item.SetActive(true);
                    Item.transform.SetParent(goodsCont, false);
                    Item.transform.localPosition = Vector3.zero;
                    Item.transform.localScale = Vector3.one;
                    ShopGoodsItem shGoodItem = Item.transform.GetComponent<ShopGoodsItem>();
                    // Keeps this gift in a local for the click handler, so each row opens its own
                    // gift.
                    FreeGift fg = tem;
                    shGoodItem.SetContent(tem.Title, tem.CurriculumPackageId);
                    // An ImgURL that splits into more than two parts on ':' opens the book popup;
                    // two or fewer parts open the stationery popup.
                    var url = tem.ImgURL.Split(':');

                    if (url.Length > 2)
                    {
                        Item.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            PopFreeGiftBook p = PopUIManager.Open(PopEnum.FreeGiftBook) as PopFreeGiftBook;
                            if (fg != null && null != p)
                            {
                                p.Flush(fg);
                            }
                        });
                    }
                    else
                    {
                        Item.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            PopGoodsStationery p = PopUIManager.Open(PopEnum.GoodsStationery) as PopGoodsStationery;
                            if (fg != null && null != p)
                            {
                                p.Flush(fg);
                            }
                        });
                    }
                }
                break;
            case 1: //限时提供
                tranContent.Find("head/CheckGoodBtn").gameObject.SetActive(false);
                tranContent.Find("head/FreeGoodBtn").gameObject.SetActive(false);
                tranContent.Find("head/GoodsCont").gameObject.SetActive(false);
                tranContent.Find("head/Price").gameObject.SetActive(false);
                tranContent.Find("head/Time").gameObject.SetActive(true);
                tranContent.Find("head/Title").GetComponent<Text>().text = mGoodsInfo.Title;
                tranContent.Find("head/Content").gameObject.SetActive(false);
                tranContent.Find("head/Activty").gameObject.SetActive(true);
                tranContent.Find("head/SeverCont/Text").GetComponent<Text>().text = "独家服务";
                // The time text is the server's CurriculaTime with a suffix appended, without
                // reformatting.
                tranContent.Find("head/Time").GetComponent<Text>().text = goods.CurriculaTime +"开课";
                break;
            default:
                Debug.Log("未知类型");
                break;
        }
        //服务列表
        Transform itemTrans = tranContent.Find("head/SeverCont/Cont").transform;
        GameObject prefabItem = itemTrans.Find("Item").gameObject;
        prefabItem.SetActive(false);
        // Each ';'-separated part becomes one row. For example, "A;B" gives rows Item0 and Item1.
        string[] serviceContents = mGoodsInfo.ServiceContent.Split(';');
        // Removes rows named Item0, Item1, … up to the first gap, clearing out rows from an
        // earlier package.
        for (int i = 0; i < 50; i++)
        {
            Transform tranChild = itemTrans.Find("Item" + i.ToString());
            if (null != tranChild)
            {
                Destroy(tranChild.gameObject);
            }
            else
            {
                break;
            }
        }
        for (int i = 0; i < serviceContents.Length; i++)
        {
            GameObject itemT = GameObject.Instantiate(prefabItem);
            itemT.SetActive(true);
            itemT.transform.Find("Text").GetComponent<Text>().text = serviceContents[i];
            itemT.name = "Item" + i.ToString();
            itemT.transform.localPosition = Vector3.zero;
            itemT.transform.localScale = Vector3.one;
            // With worldPositionStays false, the zero position and unit scale set before parenting
            // are kept as local values.
            itemT.transform.SetParent(itemTrans, false);
        }
        Button btnType0 = mBtnType0.GetComponent<Button>();
        btnType0.onClick.RemoveAllListeners();
        btnType0.onClick.AddListener(() =>
        {
            bool aw = true;
            SoundManager.instance.PlayShort("进去", 1);
            Debug.Log("当前购买情况mGoodsInfo.Id:     " + mGoodsInfo.Id + "     " + mGoodsInfo.Title + "      " + goods.Price);
            // Checks IsPay on the list entry passed in, not IsBought on the detail.
            if (goods.IsPay == aw)
            {
                TipServer.Create().SetMsg("您已购买该课程包或完整课程包");
            }
            else
            {
                PopPayMent ss = PopUIManager.Open(PopEnum.PayMent) as PopPayMent;
                ss.Flush(mGoodsInfo.Id, mGoodsInfo.Title, goods.Price, goods.CanBugNumber);
            }
        });
        // Both purchase buttons start hidden. Type1 is shown only by the Type1 coroutine, when a
        // wide image is loaded.
        mBtnType1.gameObject.SetActive(false);
        mBtnType0.gameObject.SetActive(false);
        //更多内容 这个页面哪 其他没用的展示下去掉
        if (string.IsNullOrEmpty(mGoodsInfo.AbilityImprovement))
        {
            tranContent.Find("head/layout/0").gameObject.SetActive(false);
        }
        else
        {
            tranContent.Find("head/layout/0").gameObject.SetActive(true);
            tranContent.Find("head/layout/0/Text").GetComponent<Text>().text = StringSplit(mGoodsInfo.AbilityImprovement);
        }
        if (string.IsNullOrEmpty(mGoodsInfo.GamificationCourse))
        {
            tranContent.Find("head/layout/1").gameObject.SetActive(false);
        }
        else
        {
            tranContent.Find("head/layout/1").gameObject.SetActive(true);
            tranContent.Find("head/layout/1/Text").GetComponent<Text>().text = StringSplit(mGoodsInfo.GamificationCourse);
        }
        if (string.IsNullOrEmpty(mGoodsInfo.TestLiftingProblem))
        {
            tranContent.Find("head/layout/2").gameObject.SetActive(false);
        }
        else
        {
            tranContent.Find("head/layout/2").gameObject.SetActive(true);
            tranContent.Find("head/layout/2/Text").GetComponent<Text>().text = StringSplit(mGoodsInfo.TestLiftingProblem);
        }
        if (string.IsNullOrEmpty(mGoodsInfo.Animation))
        {
            tranContent.Find("head/layout/3").gameObject.SetActive(false);
        }
        else
        {
            tranContent.Find("head/layout/3").gameObject.SetActive(true);
            tranContent.Find("head/layout/3/Text").GetComponent<Text>().text = StringSplit(mGoodsInfo.Animation);
        }
        //销毁
        for (int i = 0; i < 50; i++)
        {
            Transform tranChild = tranContent.Find("tail/" + i.ToString());
            if (null != tranChild)
            {
                Destroy(tranChild.gameObject);
            }
            else
            {
                continue;
            }
        }
        if (string.IsNullOrEmpty(mGoodsInfo.details))
        {
            yield break;
        }
        // Tail images start 95 units below the top of tail and stack downward from there.
        Vector2 pos = new Vector2(0, -95);
        string[] urls = mGoodsInfo.details.Split(new string[] { @"\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < urls.Length; i++)
        {
            string url = urls[i].Replace("\n", string.Empty).Replace("\r", string.Empty);
            WWW www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error + "/n " + www.url);
                continue;
            }
            if (0 == i)
            {
                RawImage rawimg = tranContent.Find("head/pic0").GetComponent<RawImage>();
                rawimg.texture = www.texture;
                rawimg.SetNativeSize();
                rawimg.rectTransform.sizeDelta = new Vector2(1178, 1178 * rawimg.rectTransform.sizeDelta.y / rawimg.rectTransform.sizeDelta.x);
                rawimg.color = Color.white;

                // Head layout is recomputed only after pic0 is sized, using the variant that
                // matches the product type.
                switch (goods.ProductTypes)
                {
                    case 0: //线上课程   
                        FlushGoodsPageOffset();
                        break;
                    case 1: //限时提供
                        FlushGoodsPageOffset1();
                        break;
                    default:
                        Debug.LogError("no");
                        break;
                }
            }
            else
            {
                // The image at index i is named i-1, so tail images get the names "0", "1", … that
                // the cleanup loop above searches for.
                RawImage rawImage = UguiMaker.newGameObject<RawImage>(i - 1 + "", tranContent.Find("tail"));
                rawImage.texture = www.texture;
                rawImage.SetNativeSize();
                rawImage.rectTransform.anchorMin = new Vector2(0.5f, 1f);
                rawImage.rectTransform.anchorMax = new Vector2(0.5f, 1f);
                rawImage.rectTransform.pivot = new Vector2(0.5f, 1f);
                rawImage.rectTransform.anchoredPosition = pos;
                pos.y = rawImage.rectTransform.anchoredPosition.y - rawImage.rectTransform.sizeDelta.y;
            }
        }
        // Moved to the last sibling so the title comes after the newly added images in draw order.
        tranContent.Find("tail/title").SetAsLastSibling();
        Image bg = tranContent.Find("tail/bg").GetComponent<Image>();
        // The background height covers all stacked images from its own offset. For example, pos.y
        // of -1095 with a background y of -20 gives 1075.
        bg.rectTransform.sizeDelta = new Vector2(bg.rectTransform.sizeDelta.x, Mathf.Abs(pos.y) + bg.rectTransform.anchoredPosition.y);
        Image tail = tranContent.Find("tail").GetComponent<Image>();
        // The tail covers the background plus twice its offset and a 100 margin: with the numbers
        // above, 40 + 1075 + 100 = 1215.
        tail.rectTransform.sizeDelta = new Vector2(tail.rectTransform.sizeDelta.x, 2 * Mathf.Abs(bg.rectTransform.anchoredPosition.y) + Mathf.Abs(bg.rectTransform.sizeDelta.y) + 100);
        RectTransform rectContent = tranContent.GetComponent<RectTransform>();
        // The scroll content ends 10 units below the bottom of tail, so the last image can be
        // scrolled into view.
        rectContent.sizeDelta = new Vector2(rectContent.sizeDelta.x, Mathf.Abs(tail.rectTransform.anchoredPosition.y) + Mathf.Abs(tail.rectTransform.sizeDelta.y) + 10);
    }

    private string StringSplit(string str)
    {
        // Joins the '|'-separated parts with newlines and keeps empty parts. "a|b" becomes two
        // lines, and "a||b" keeps a blank line between them. The callers pass only non-empty
        // strings.
        var strings = str.Split('|');
        string s = string.Empty;
        for (int i = 0; i < strings.Length; i++)
        {
            if (i == 0)
            {
                s = strings[i];
            }
            else
            {
                s = s + "\n" + strings[i];
            }
        }
        return s;
    }

    /// <summary>
    /// offect
    /// </summary>
    void FlushGoodsPageOffset()
    {
        RectTransform rtran = mGoodsRoot.transform.Find("Viewport/Content/head").GetComponent<RectTransform>();
        RectTransform rBg = mGoodsRoot.transform.Find("Viewport/Content/head/bg").GetComponent<RectTransform>();
        RectTransform rtraPic = mGoodsRoot.transform.Find("Viewport/Content/head/pic0").GetComponent<RectTransform>();
        RectTransform rTitle = mGoodsRoot.transform.Find("Viewport/Content/head/Title").GetComponent<RectTransform>();
        RectTransform rPrice = mGoodsRoot.transform.Find("Viewport/Content/head/Price").GetComponent<RectTransform>();
        RectTransform rContainer = mGoodsRoot.transform.Find("Viewport/Content/head/Content").GetComponent<RectTransform>();
        RectTransform rcGoods = mGoodsRoot.transform.Find("Viewport/Content/head/GoodsCont").GetComponent<RectTransform>();
        RectTransform rSever = mGoodsRoot.transform.Find("Viewport/Content/head/SeverCont").GetComponent<RectTransform>();
        Transform tranGoods = mGoodsRoot.transform.Find("Viewport/Content/head/GoodsCont").transform;
        // Everything in head is placed below pic0. Title sits at the left and Price sits 500 to
        // the right on the same row, at minus pic0's height.
        rTitle.anchoredPosition = new Vector2(0, -rtraPic.sizeDelta.y);
        rPrice.anchoredPosition = new Vector2(500, -rtraPic.sizeDelta.y);
        rContainer.anchoredPosition = rTitle.anchoredPosition + new Vector2(0, -rTitle.sizeDelta.y - 20);
        // GoodsCont goes 20 below Content, shifted 11 right. SeverCont then moves back by 11 so it
        // lines up with Title again.
        rcGoods.anchoredPosition = rContainer.anchoredPosition + new Vector2(11, -rContainer.sizeDelta.y - 20);
        // Allows 70 units per GoodsCont child, counting the hidden template. The template plus
        // three gifts gives -280.
        float offsetY = -1 * tranGoods.childCount * 70;
        Debug.Log("新增的数据++++++++++++++++++++++offsetY:" + offsetY);
        rSever.anchoredPosition = rcGoods.anchoredPosition + new Vector2(-11, offsetY);
        rBg.anchoredPosition = Vector2.zero;
        // The head background reaches 80 below the bottom of SeverCont, and head takes the same
        // height.
        rBg.sizeDelta = new Vector2(1178, Mathf.Abs(rSever.anchoredPosition.y) + Mathf.Abs(rSever.sizeDelta.y) + 80);
        rtran.sizeDelta = new Vector2(1178, rBg.sizeDelta.y);
        RectTransform rTail = mGoodsRoot.transform.Find("Viewport/Content/tail").GetComponent<RectTransform>();
        // Tail starts 50 above the bottom of head, so the two overlap by 50.
        rTail.anchoredPosition = new Vector2(0, -rtran.sizeDelta.y + 50);
    }

    /// <summary>
    /// offect
    /// </summary>
    void FlushGoodsPageOffset1()
    {
        RectTransform rtran = mGoodsRoot.transform.Find("Viewport/Content/head").GetComponent<RectTransform>();
        RectTransform rBg = mGoodsRoot.transform.Find("Viewport/Content/head/bg").GetComponent<RectTransform>();
        RectTransform rtraPic = mGoodsRoot.transform.Find("Viewport/Content/head/pic0").GetComponent<RectTransform>();
        RectTransform rTitle = mGoodsRoot.transform.Find("Viewport/Content/head/Title").GetComponent<RectTransform>();
        RectTransform rActivty = mGoodsRoot.transform.Find("Viewport/Content/head/Activty").GetComponent<RectTransform>();
        RectTransform rSever = mGoodsRoot.transform.Find("Viewport/Content/head/SeverCont").GetComponent<RectTransform>();
        RectTransform rtime = mGoodsRoot.transform.Find("Viewport/Content/head/Time").GetComponent<RectTransform>();

        // Title, Time and Activty share one row at minus pic0's height, with x offsets 0, 440 and
        // -100.
        rTitle.anchoredPosition = new Vector2(0, -rtraPic.sizeDelta.y);
        rtime.anchoredPosition = new Vector2(440, -rtraPic.sizeDelta.y);
        rActivty.anchoredPosition = new Vector2(-100, -rtraPic.sizeDelta.y);
        // Without price and gift rows, SeverCont sits directly 10 below the title.
        rSever.anchoredPosition = rTitle.anchoredPosition + new Vector2(0, -rTitle.sizeDelta.y - 10);


        rBg.anchoredPosition = Vector2.zero;
        rBg.sizeDelta = new Vector2(1178, Mathf.Abs(rSever.anchoredPosition.y) + Mathf.Abs(rSever.sizeDelta.y) + 80);
        rtran.sizeDelta = new Vector2(1178, rBg.sizeDelta.y);
        RectTransform rTail = mGoodsRoot.transform.Find("Viewport/Content/tail").GetComponent<RectTransform>();
        rTail.anchoredPosition = new Vector2(0, -rtran.sizeDelta.y + 50);
    }
    /// <summary>
    /// 调整ScrollRtran
    /// </summary>
    void FlushScrollRtran()
    {
        // num counts only type-0 items, so type-1 rows in between do not break the left/right
        // pairing.
        int num = 0;
        float offsetY = 0;
        for (int i = 0; i < mItems.Count; i++)
        {
            switch (mItems[i].mData.ProductTypes)
            {
                case 0: //线上课程
                    // Type-0 items fill two columns at x -275 and 275. The row moves down 400 only
                    // after the right-hand item.
                    if (num % 2 == 0)
                    {
                        mItems[i].mRtran.anchoredPosition = new Vector2(-275, offsetY);
                    }
                    else
                    {
                        mItems[i].mRtran.anchoredPosition = new Vector2(275, offsetY);
                        offsetY -= 400;
                    }
                    num++;
                    break;
                case 1: //限时提供
                    mItems[i].mRtran.anchoredPosition = new Vector2(0, offsetY);
                    // A type-1 item takes a full row, followed by its own height plus a 20 gap.
                    // For example, a 300-high item followed by three type-0 items puts the first
                    // pair at y -320 and the third item at -720.
                    offsetY = offsetY - mItems[i].mRtran.sizeDelta.y - 20;
                    break;
                default: break;
            }
        }
        RectTransform rtran = transform.Find("ShopRoot/Viewport/Content").GetComponent<RectTransform>();
        ShopItem item = mItems[mItems.Count - 1];
        // The content height comes from the last item in mItems only: the bottom of its rect plus
        // 10.
        rtran.sizeDelta = new Vector2(1048, Mathf.Abs(item.mRtran.anchoredPosition.y - item.mRtran.sizeDelta.y - 10));
    }
}
