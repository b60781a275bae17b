/*
 * Scene controller for the parent area. Four tab panels (setting, order, report, user) share one
 * scroll view. Each tab click swaps the button sprites, then, unless that panel is already
 * showing, points the ScrollRect content at it, activates only that panel and calls its Show. The
 * static instance lets panels reach back in; the order panel uses it to toggle the empty
 * placeholder. Global.isParentStatus is set true in Start and cleared when the user returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class StudyInfoCtl : SceneBase {

    public static StudyInfoCtl instance;
    /// <summary>
    /// 家长端
    /// </summary>
    public StudyInfo_Setting mPlaneSetting;
    public StudyInfo_Order mPlaneOrder;
    public StudyInfo_Report mPlaneReport;
    public StudyInfo_User mPlaneUser;
    public StudyInfo_Exit mPlaneExit;

    public ScrollRect mScrollRect;

    public Button mBtnReturn;
    public Button mBtnSetting;
    public Button mBtnOrder;
    public Button mBtnReport;
    public Button mBtnUser;

    RawImage mEmpty;

    void Awake()
    {
        // The instance is set here so panels that call StudyInfoCtl.instance during their own
        // startup find it. The settings panel starts active, and its Show runs here and again in
        // Start.
        instance = this;
        GetComponent<RectTransform>().sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
        mPlaneSetting.gameObject.SetActive(true);
        mPlaneOrder.gameObject.SetActive(false);
        mPlaneReport.gameObject.SetActive(false);
        mPlaneUser.gameObject.SetActive(false);
        mPlaneSetting.Show();
        transform.Find("Plane/Scroll View").GetComponent<ScrollRect>().content = mPlaneSetting.GetComponent<RectTransform>();
    }

    void Start()
    {
        Global.instance.isParentStatus = true;
        var ImgBg = transform.Find("bg").transform.GetComponent<RawImage>();
        ImgBg.GetComponent<RectTransform>().sizeDelta = new Vector2(Common.gWidth, Common.gHeight);

        // In min-process mode the button group is anchored top-centre with a height-based offset.
        // A gHeight of 1920 gives 480 - 330 = 150.
        if (Common.gIsMinProcess)
        {
            Transform tr = transform.Find("UI/btnparent").transform;
            tr.GetComponent<RectTransform>().SetAnchor(AnchorPresets.TopCenter, 0, (int) (Common.gHeight * 0.25f - 330));
        }

        mPlaneSetting.Show();
    }

    public void ShowEmpty(bool show)
    {
        // The placeholder is created lazily on first use under "Plane" and is reused afterwards.
        if (mEmpty == null)
        {
            mEmpty = UguiMaker.newRawImage("mEmpty", transform.Find("Plane"), "online_texture", "empty_order");
        }

        mEmpty.gameObject.SetActive(show);
        // The texture is chosen in order: orders, then report, then no network, so a missing
        // network overrides the panel's own empty picture. SetNativeSize resizes the image to
        // whichever texture was picked.
        if (show)
        {
            if (mPlaneOrder.gameObject.activeSelf)
            {
                mEmpty.texture = ResManager.GetTexture("online_texture", "empty_order");
            }
            if (mPlaneReport.gameObject.activeSelf)
            {
                mEmpty.texture = ResManager.GetTexture("online_texture", "empty_learningreport");
            }

            if (!IsConnect.NetAvailable)
            {
                mEmpty.texture = ResManager.GetTexture("online_texture", "empty_nonetwork");
            }
            mEmpty.SetNativeSize();
        }
    }

    public void ClkReturn()
    {
        SoundManager.instance.PlayShort("button_down");
        Global.instance.isParentStatus = false;
        // Settings are saved only if that panel is the one showing when the user leaves.
        if (mPlaneSetting.gameObject.activeSelf)
        {
            mPlaneSetting.Save();
        }
        // A game type other than Son or Dad opens no scene, although the parent flag has already
        // been cleared.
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

    public void ClkSetting()
    {
        SoundManager.instance.PlayShort("button_down");
        // The sprites are swapped before the early return, so the highlight updates even when the
        // panel is already visible.
        mBtnSetting.image.sprite = ResManager.GetSprite("online_sprite", "edit_btn_save_nor");
        mBtnOrder.image.sprite = ResManager.GetSprite("online_sprite", "edit_btn_change_nor");
        mBtnReport.image.sprite = ResManager.GetSprite("online_sprite", "edit_btn_change_nor");
        mBtnUser.image.sprite = ResManager.GetSprite("online_sprite", "setting_user_btn");

        if (mPlaneSetting.gameObject.activeSelf)return;
        transform.Find("Plane/Scroll View").GetComponent<ScrollRect>().content = mPlaneSetting.GetComponent<RectTransform>();
        mPlaneSetting.gameObject.SetActive(true);
        mPlaneOrder.gameObject.SetActive(false);
        mPlaneReport.gameObject.SetActive(false);
        mPlaneUser.gameObject.SetActive(false);
        mPlaneSetting.Show();

    }

    public void ClkAccount()
    {
        // Without network nothing happens. Otherwise the feedback scene opens after a 0.2 second
        // delay, letting the click sound start first.
        if (TipServer.NetAvailable())
        {
            Debug.LogError("反馈");
            SoundManager.instance.PlayShort("button_down");
            RuntimeInvoke.InvokePlay(0.2f, () =>
            {
                SceneManager.Get().OpenScene(SceneBaseEnum.FeedBack);
            });
        }
    }

    public void ClkOrder()
    {
        SoundManager.instance.PlayShort("button_down");
        mBtnSetting.image.sprite = ResManager.GetSprite("online_sprite", "edit_btn_change_nor");
        mBtnOrder.image.sprite = ResManager.GetSprite("online_sprite", "edit_btn_save_nor");
        mBtnReport.image.sprite = ResManager.GetSprite("online_sprite", "edit_btn_change_nor");
        mBtnUser.image.sprite = ResManager.GetSprite("online_sprite", "setting_user_btn");

        if (mPlaneOrder.gameObject.activeSelf) return;
        transform.Find("Plane/Scroll View").GetComponent<ScrollRect>().content = mPlaneOrder.GetComponent<RectTransform>();
        mPlaneSetting.gameObject.SetActive(false);
        mPlaneOrder.gameObject.SetActive(true);
        mPlaneReport.gameObject.SetActive(false);
        mPlaneUser.gameObject.SetActive(false);
        mPlaneOrder.Show();
    }

    public void ClkReport()
    {
        SoundManager.instance.PlayShort("button_down");
        mBtnSetting.image.sprite = ResManager.GetSprite("online_sprite", "edit_btn_change_nor");
        mBtnOrder.image.sprite = ResManager.GetSprite("online_sprite", "edit_btn_change_nor");
        mBtnReport.image.sprite = ResManager.GetSprite("online_sprite", "edit_btn_save_nor");
        mBtnUser.image.sprite = ResManager.GetSprite("online_sprite", "setting_user_btn");

        if (mPlaneReport.gameObject.activeSelf) return;
        transform.Find("Plane/Scroll View").GetComponent<ScrollRect>().content = mPlaneReport.GetComponent<RectTransform>();

        mPlaneSetting.gameObject.SetActive(false);
        mPlaneOrder.gameObject.SetActive(false);
        mPlaneUser.gameObject.SetActive(false);

        mPlaneReport.gameObject.SetActive(true);
        mPlaneReport.Show();

    }
    public void ClkUser()
    {
        SoundManager.instance.PlayShort("button_down");
        mBtnSetting.image.sprite = ResManager.GetSprite("online_sprite", "edit_btn_change_nor");
        mBtnOrder.image.sprite = ResManager.GetSprite("online_sprite", "edit_btn_change_nor");
        mBtnReport.image.sprite = ResManager.GetSprite("online_sprite", "edit_btn_change_nor");
        // The user tab uses its own sprite pair: "setting_user_btn_process" marks it selected and
        // "setting_user_btn" marks it unselected.
        mBtnUser.image.sprite = ResManager.GetSprite("online_sprite", "setting_user_btn_process");

        if (mPlaneUser.gameObject.activeSelf) return;
        transform.Find("Plane/Scroll View").GetComponent<ScrollRect>().content = mPlaneUser.GetComponent<RectTransform>();

        mPlaneSetting.gameObject.SetActive(false);
        mPlaneOrder.gameObject.SetActive(false);
        mPlaneReport.gameObject.SetActive(false);

        mPlaneUser.gameObject.SetActive(true);
        mPlaneUser.Show();
    }

}
