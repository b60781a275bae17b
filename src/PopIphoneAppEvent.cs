/*
 * Runs a payment popup for a curriculum package. Flush fills in the title, price and package id,
 * two toggle buttons pick one of two payment channels, and ClkPay asks the server for an order and
 * passes it to a native payment method. The popup scales in, then subscribes to three platform
 * result callbacks on CameraAlbumController and Global. Each callback reports success or failure,
 * updates the buy state and the shop on success, and closes the popup. Close detaches those
 * callbacks before destroying the object, and iOSPayResult is the JSON shape parsed from one of
 * them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

public class PopPayMent : PopBase
{
    /// <summary>
    /// Option button whose child named "select" holds an Image; that sprite's name is the only
    /// record of whether this option is chosen.
    /// </summary>
    public Button mWecat;
    /// <summary>
    /// Second option button, using the same "select" child sprite as its chosen state.
    /// </summary>
    public Button mZhifubao;
    /// <summary>
    /// Pay button; its raycastTarget is switched off together with the two option buttons while a
    /// native payment is under way.
    /// </summary>
    public Button mPay;
    public Text mTitle;


    public Text mPrice;

    /// <summary>
    /// Package id sent with every order request; set through Flush, null until then.
    /// </summary>
    public int? CurriculumPackageId;

    private int? curBuyNum = null;

    /// <summary>
    /// Scales the popup in over about a third of a second: i rises by three times the frame time
    /// until it reaches 1, and Sin(i·π/2) eases the scale from 0 to 1, so at 60 fps the growth
    /// takes about 20 frames.
    /// </summary>
    private IEnumerator Start()
    {
        for (float i = 0; i < 1; i += Time.deltaTime * 3)
        {
            transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, Mathf.Sin(i * Mathf.PI * 0.5f));
            yield return new WaitForEndOfFrame();
        }
        // Snaps to exactly one, since the last loop step stops below 1.
        transform.localScale = Vector3.one;

        // Result handlers are attached only after the pop-in ends; Close removes the same three,
        // so the long-lived controllers stop calling into this popup once it is destroyed.
        CameraAlbumController.instance.WeChatPayCallback += CallbackiOS_Pay;

        CameraAlbumController.instance.ApiPayiOSCallback += CallbackiOS_ApiPay;

        Global.instance.AndroidPayCallback += CallbackAndroid_Pay;


    }

    public override void Open()
    {
        Debug.LogError("open PopPayMent");

    }

    public override void Close()
    {
        CameraAlbumController.instance.WeChatPayCallback -= CallbackiOS_Pay;
        CameraAlbumController.instance.ApiPayiOSCallback -= CallbackiOS_ApiPay;
        Global.instance.AndroidPayCallback -= CallbackAndroid_Pay;
        Destroy(gameObject);
    }
    /// <summary>
    /// Fills the popup before payment: the price is shown with two decimals, e.g. 12.5 becomes
    /// "12.50", and CurriculumPackageId is what later order requests send.
    /// </summary>
    public void Flush(int? _CurriculumPackageId, string title, double price,int? buyNum)
    {
        CurriculumPackageId = _CurriculumPackageId;
        mTitle.text = title;
        mPrice.text = price.ToString("F2");

        curBuyNum = buyNum;
    }

    /// <summary>
    /// Toggles this option and always clears the other, so at most one "select" sprite ends as
    /// pay_jcon_selected. The check reads the current sprite name; "pay_jcon_unselected" does not
    /// contain "pay_jcon_selected", so it counts as not chosen.
    /// </summary>
    public void ClkWecat()
    {
       
        SoundManager.instance.PlayShort("进去");
        mZhifubao.transform.Find("select").GetComponent<Image>().sprite = ResManager.GetSprite("online_sprite", "pay_jcon_unselected");
        if (mWecat.transform.Find("select").GetComponent<Image>().sprite.name.Contains("pay_jcon_selected"))
        {
            mWecat.transform.Find("select").GetComponent<Image>().sprite = ResManager.GetSprite("online_sprite", "pay_jcon_unselected");
        }
        else
        {
            mWecat.transform.Find("select").GetComponent<Image>().sprite = ResManager.GetSprite("online_sprite", "pay_jcon_selected");
        }
    }
    /// <summary>
    /// Mirror of ClkWecat for mZhifubao: clears the other option and flips this one.
    /// </summary>
    public void ClkZhifubao()
    {
        SoundManager.instance.PlayShort("进去");
        mWecat.transform.Find("select").GetComponent<Image>().sprite = ResManager.GetSprite("online_sprite", "pay_jcon_unselected");
       if (mZhifubao.transform.Find("select").GetComponent<Image>().sprite.name.Contains("pay_jcon_selected"))
        {
            mZhifubao.transform.Find("select").GetComponent<Image>().sprite = ResManager.GetSprite("online_sprite", "pay_jcon_unselected");
        }
        else
        {
            mZhifubao.transform.Find("select").GetComponent<Image>().sprite = ResManager.GetSprite("online_sprite", "pay_jcon_selected");
        }
        Debug.LogError("---------");
    }

    /// <summary>
    /// Reads the chosen option from the sprite names, mWecat first; if neither is chosen nothing
    /// happens. Each branch first checks the install state in Global, then posts an order request.
    /// On Code 1 it disables taps on all three buttons and hands the response to a native method
    /// through AndroidDataCtl; any failure shows a tip and leaves the buttons tappable. The request
    /// always sends user type "android" and a quantity of 1.
    /// </summary>
    public void ClkPay()
    {

        var IphoneOrAndroid = "android";
        SoundManager.instance.PlayShort("进去");
        if (mWecat.transform.Find("select").GetComponent<Image>().sprite.name.Contains("pay_jcon_selected"))
        {
            Debug.LogError("微信支付+++++");
            // Stops before any server call when Global reports no app for this channel.
            if (Global.instance.payWeChatApkState == PayWeChatApkState.NoWeCaht)
            {
                Debug.Log("没有安装微信");
                TipServer.Create().SetMsg("请安装微信");

                mWecat.image.raycastTarget = true;
                mZhifubao.image.raycastTarget = true;
                mPay.image.raycastTarget = true;
                return;
            }

            // Post returns the response directly; this branch sends flag 2 where the other sends
            // 0, and expects a toc_data_wx_order_info object rather than a string.
            var responseData = ServerManager.Instance.Post<toc_data_wx_order_info>(ServerUrl.PayAli_GetOrderInfo, tos_default.New().AddUserId().AddCurriculumPackageId(CurriculumPackageId).AddPurchaseQuantity(1).AddFlag(2).AddUserType(IphoneOrAndroid));
            if (responseData.Code == 1)
            {
                // Taps stay disabled from here on; only a result callback, which closes the popup,
                // ends this state.
                mWecat.image.raycastTarget = false;
                mZhifubao.image.raycastTarget = false;
                mPay.image.raycastTarget = false;
                Debug.LogError(responseData.Data);
                // The six order fields go to the native method in this fixed order: appid,
                // partnerid, prepayid, noncestr, timestamp, sign.
                AndroidDataCtl.DoFromArr(AndroidDataCtl.gClassName_Pay, "weichatPay", responseData.Data.appid, responseData.Data.partnerid, responseData.Data.prepayid, responseData.Data.noncestr, responseData.Data.timestamp, responseData.Data.sign);
            }
            else
            {
                TipServer.Create().SetMsg(responseData.Message);

                mWecat.image.raycastTarget = true;
                mZhifubao.image.raycastTarget = true;
                mPay.image.raycastTarget = true;
            }
        }
        else if (mZhifubao.transform.Find("select").GetComponent<Image>().sprite.name.Contains("pay_jcon_selected"))
        {
            Debug.LogError("支付宝支付++++");
            if (Global.instance.payApiApkState == PayApiApkState.NoApiPay)
            {
                Debug.Log("没有安装支付宝");
                TipServer.Create().SetMsg("请安装支付宝");

                mWecat.image.raycastTarget = true;
                mZhifubao.image.raycastTarget = true;
                mPay.image.raycastTarget = true;
                return;
            }
            // This branch gets the order back as a single string and passes it unchanged to the
            // native "payV2" method.
            var responseData = ServerManager.Instance.Post<string>(ServerUrl.PayAli_GetOrderInfo, tos_default.New().AddUserId().AddCurriculumPackageId(CurriculumPackageId).AddPurchaseQuantity(1).AddFlag(0).AddUserType(IphoneOrAndroid));
            if (responseData.Code == 1)
            {
                mWecat.image.raycastTarget = false;
                mZhifubao.image.raycastTarget = false;
                mPay.image.raycastTarget = false;

                Debug.LogError(responseData.Data);
                AndroidDataCtl.DoFromArr(AndroidDataCtl.gClassName_Pay, "payV2", responseData.Data);
            }
            else
            {
                TipServer.Create().SetMsg(responseData.Message);

                mWecat.image.raycastTarget = true;
                mZhifubao.image.raycastTarget = true;
                mPay.image.raycastTarget = true;
            }
        }
    }
    /// <summary>
    /// Closes by enum through PopUIManager, the same way every result callback ends.
    /// </summary>
    public void ClkClose()
    {
        SoundManager.instance.PlayShort("开关切换驾驶舱1");
        PopUIManager.Close(PopEnum.PayMent);
    }


    /// <summary>
    /// Native result handler attached to Global: the payment counts as done only when the text is
    /// "true" in any letter case, e.g. "True"; anything else shows the failure tip. On success the
    /// buy state is set and an open shop, if any, is refreshed. Either way the popup is closed.
    /// </summary>
    public void CallbackAndroid_Pay(string success)
    {
        Debug.LogError("CallbackAndroid_Pay : " + success);
        if (success.ToLower().Equals("true"))
        {
            TipServer.Create().SetMsg("支付成功");
            StudentInfo.Get().UpdateGameBuyState(true);

            if (null != ShopCtl.instance)
            {
                ShopCtl.instance.Flush();
            }
        }
        else
        {
            TipServer.Create().SetMsg("支付失败");
        }

        PopUIManager.Close(PopEnum.PayMent);
    }


#region 支付宝和微信支付 iOS
    //支付宝微信支付回调
    public void CallbackiOS_Pay(string success)
    {
        // Same flow as CallbackAndroid_Pay, but success is the exact text "1".
        Debug.LogError("CallbackAndroid_Pay : " + success);
        if (success.ToLower().Equals("1"))
        {
            TipServer.Create().SetMsg("支付成功");
            StudentInfo.Get().UpdateGameBuyState(true);

            if (null != ShopCtl.instance)
            {
                ShopCtl.instance.Flush();
            }
        }
        else
        {
            TipServer.Create().SetMsg("支付失败");
        }

        PopUIManager.Close(PopEnum.PayMent);
    }

    public void CallbackiOS_ApiPay(string jsonresult)
    {
        Debug.LogError("CallbackiOS_ApiPay json : " + jsonresult);
        // Parses the JSON into iOSPayResult; only resultStatus is read, and only the exact string
        // "9000" counts as success.
        iOSPayResult result = JsonManager.Json2Object<iOSPayResult>(jsonresult);
        if (result.resultStatus == "9000")
        {
            TipServer.Create().SetMsg("支付成功");
            StudentInfo.Get().UpdateGameBuyState(true);

            if (null != ShopCtl.instance)
            {
                ShopCtl.instance.Flush();
            }
        }
        else
        {
            TipServer.Create().SetMsg("支付失败");
        }

        PopUIManager.Close(PopEnum.PayMent);
    }
#endregion

    /// <summary>
    /// Asks the server whether the user joined activities; returns Data only when the response
    /// exists and Code is 1, otherwise false.
    /// </summary>
    public bool GetUserActivity()
    {
        var response = ServerManager.Instance.Get<bool>(ServerUrl.UserJoinActivities + "?", tos_default.New().AddUserId());
        if (response != null)
        {
            if (response.Code == 1)
            {
                return response.Data;
            }
        }
        return false;
    }
}

/// <summary>
/// Plain holder for the JSON result that CallbackiOS_ApiPay parses.
/// </summary>
public class iOSPayResult
{
    public string result;
    public string memo;
    public string resultStatus;
}
