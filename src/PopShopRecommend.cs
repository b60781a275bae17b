/*
 * A purchase prompt popup with a price line, a QR image that can be saved to the album, a
 * copy-text button and a button that opens WeChat. Init stores an optional package id and price,
 * and Start writes the texts from that price. Values from Init therefore appear only if Init runs
 * before Start. Closing with a package id hands that id to SendGoodsAddressCtrl's ClickApplePay.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 购买线下课程提示提示
/// </summary>
public class PopShopRecommend : PopBase {
    public Text m_MsgTxt;
    public Text m_PriceTxt;
    public Button m_SaveBtn;
    public Button m_CopyBtn;
    public Button m_CloseBtn;
    public Button m_OpenWX;
    public RawImage m_QRCore;
    public Text m_CopyTxt;

    private string curPrice;
    private int curiculumPackageId = -1;

    private void Awake() {
        // Stretches the popup to the full screen size kept in Common.
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
    }

    private void Start() {

        transform.localScale = Vector3.one;
        m_SaveBtn.onClick.AddListener(OnClkSave);
        m_CopyBtn.onClick.AddListener(OnClkCopy);
        m_CloseBtn.onClick.AddListener(OnClose);
        m_OpenWX.onClick.AddListener(OnClkOpenWX);

        // With a price, the text shows it as the current offer; without one, the other wording is
        // used and the amount after the currency sign is empty.
        if (!string.IsNullOrEmpty(curPrice)) {
            m_MsgTxt.text = "当前购买的课程在微信公众号";
            m_PriceTxt.text = "限时优惠：<color=#FF2424FF><size=40>￥" + curPrice + "</size></color>";
        } else {
            m_MsgTxt.text = "购买课程在微信公众号";
            m_PriceTxt.text = "限时最低优惠：<color=#FF2424FF><size=40>￥" + curPrice + "</size></color>";
        }
    }
    public override void Open() {

    }

    public void Init(int packeId = -1, string price = null) {
        curiculumPackageId = packeId;
        curPrice = price;

    }

    void OnClkOpenWX() {
        CameraAlbumController.instance.OpenWeiXin();
    }


    /// <summary>
    /// 保存图片
    /// </summary>
    public void OnClkSave() {
        Debug.Log("复制图片到相册");

        CameraAlbumController.instance.SavePhoto(m_QRCore.texture as Texture2D);
    }

    /// <summary>
    /// 拷贝文本
    /// </summary>
    public void OnClkCopy() {
        Debug.Log("复制文本");
        // Puts a fixed text on the clipboard through IOSDataCtrl.
        IOSDataCtrl.CopyContent("奇米儿童数学");

    }

    public void OnClose() {
        PopUIManager.Close(PopEnum.ShopRecommend);
        // The Init default of -1 means no package, so closing then starts no payment.
        if (curiculumPackageId != -1) {
            SendGoodsAddressCtrl.instance.ClickApplePay(curiculumPackageId);
        }
    }

    public void Show() { }
    public override void Close() {
        GameObject.Destroy(gameObject);
    }
}
