/*
 * Edits the child's name, birthday, sex and head picture and saves them. Pending values live in
 * the temp_ fields. When Show is given server data it fills them from that; otherwise it takes
 * only the unset ones from StudentInfo, and then draws them. ClkSex and the date picker change
 * them. ClkSave posts them, or on first setup hands them to the age-selection popup, and then
 * closes.
 */
using UnityEngine.UI;
using System;
using UnityEngine;

public class PopModifyInfoCtl : PopBase
{
    public InputField inputName;
    public Text textRili;
    public Image pointBoy;
    public Image pointGirl;
    public Image mHead;
    private bool m_delaySave = false;
    public PopModifyInfoAgeSelect AgeSelectPlane;

    /// <summary>
    /// -1, an empty name and year 9999 mark a value as not yet set, so Show takes it from
    /// StudentInfo; values already picked survive a later Show call.
    /// </summary>
    public int temp_head = -1;
    public int temp_sex = -1;
    public string temp_name = string.Empty;
    public DateTime temp_born = new DateTime(9999, 12, 1);
    static Action dgl;
    public override void Open()
    {
        
    }

    public override void Close()
    {
        Destroy(gameObject);
    }

    public void ClkClose()
    {
        SoundManager.instance.PlayShort("开关切换驾驶舱1");
        PopUIManager.Close(PopEnum.ModifyInfo);
    }

    /// <summary>
    /// Last name accepted by the length check in Show.
    /// </summary>
    string childName = string.Empty;
    bool isLogUpdate = true;
    private void Start()
    {
        // The close button appears only when StudyInfoCtl.instance exists.
        transform.Find("close").gameObject.SetActive(StudyInfoCtl.instance != null);
        Show();
    }

    public void FlushHead()
    {
        mHead.sprite = ResManager.GetSprite("online_sprite", "head" + temp_head);
    }

    public void Show(tos_data_information tdi = null)
    {
        if (tdi != null)//设置页面进来
        {
            temp_head = tdi.headPortrait;
            temp_sex = tdi.genderType;
            temp_name = tdi.name;
            // Convert.ToDateTime parses the birthday string with the current culture's date
            // format.
            temp_born = Convert.ToDateTime(tdi.birthday);
        }
        else
        {//正式课程初次弹框进来
            if (temp_head == -1)
                temp_head = StudentInfo.Get().headTexture;
            if (temp_sex == -1)
                temp_sex = StudentInfo.Get().sex ? 1 : 0;
            if (string.IsNullOrEmpty(temp_name))
                temp_name = StudentInfo.Get().name;
            if (temp_born.Year == 9999)
                temp_born = StudentInfo.Get().born;
        }
        RectTransform mask_img = gameObject.transform.Find("Mask").transform.GetComponent<Image>().rectTransform;
        mask_img.sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
        FlushHead();

        inputName.onValueChanged.AddListener((string name) =>
        {
            int wideCount = 0;
            int narrowCount = 0;
            // Characters above code 255, such as Chinese characters, count as two units and the
            // rest as one: eight Chinese characters or sixteen letters fit, and a ninth Chinese
            // character is rejected.
            foreach (char c in name)
            {
                if (c > 255)
                {
                    wideCount++;
                }
                else
                {
                    narrowCount++;
                }
            }
            // The last text within 16 units is remembered so the text can go back to it when input
            // runs over.
            if (wideCount * 2 + narrowCount <= 16)
            {
                childName = name;
            }
            else if (wideCount * 2 + narrowCount > 16)
            {
                // Setting the text fires this listener again with the remembered name, which is
                // within the limit, so it stops there.
                inputName.text = childName;
            }
        });
        inputName.text = temp_name;
        // Numbers are shown without zero padding, so month 3 appears as 3, not 03.
        textRili.text = temp_born.Year + "-" + temp_born.Month + "-" + temp_born.Day;
        // temp_sex 1 shows the boy option selected; any other value shows the girl option.
        if (temp_sex == 1)
        {
            pointBoy.sprite = ResManager.GetSprite("online_sprite", "edit_radio_select");
            pointGirl.sprite = ResManager.GetSprite("online_sprite", "edit_radio_unselect");
        }
        else
        {
            pointBoy.sprite = ResManager.GetSprite("online_sprite", "edit_radio_unselect");
            pointGirl.sprite = ResManager.GetSprite("online_sprite", "edit_radio_select");
        }
        // On iPhone the group2 section stays hidden unless isAppPush is set.
        if (!Global.instance.isAppPush && Application.platform == RuntimePlatform.IPhonePlayer)
        {
            gameObject.transform.Find("right/group2").gameObject.SetActive(false);
        }
        else
        {
            gameObject.transform.Find("right/group2").gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 打开课程支付弹框
    /// </summary>
    public void ClkBuyCourse()
    {
        PopUIManager.Close(PopEnum.ModifyInfo);
        PopUIManager.Close(PopEnum.SelectHead);
        LockChildCtl popLock = PopUIManager.Open(PopEnum.LockChild) as LockChildCtl;
        // Runs only after a correct answer in the parental lock.
        popLock.mCallback = () =>
        {
            Global.instance.isFirstIntoShop = true;
            SceneManager.Get().OpenScene(SceneBaseEnum.Shop);
            SceneManager.Get().DestroyScene(SceneBaseEnum.Twopack);
        };
    }
    public void ClkSave()
    {
        if (m_delaySave)
        {
            return;
        }
        if (string.IsNullOrEmpty(inputName.textComponent.text))
        {
            TipServer.Create().SetMsg("小朋友请帮自己起一个名字吧");
            // While set, further ClkSave calls return at once, so repeated clicks show only one
            // tip per second.
            m_delaySave = true;
            //1秒内在重置为false
            RuntimeInvoke.InvokePlay(1, () =>
            {
                m_delaySave = false;
            });
            return;
        }
        SoundManager.instance.PlayShort("button_down");

        tos_data_information param = new tos_data_information();

        param.id = StudentInfo.Get().userid;
        // The name sent is temp_name, which FinishName copies from the field; it is not read here.
        param.name = temp_name;
        param.birthday = temp_born.ToString();
        param.genderType = temp_sex;
        param.headPortrait = temp_head;

        // An empty stored name means first-time setup: the data goes to the age-selection popup
        // instead of being posted now.
        if (string.IsNullOrEmpty(StudentInfo.Get().name))
        {
            PopSelectAgeCtl popret = PopUIManager.Open(PopEnum.SelectAge) as PopSelectAgeCtl;
            popret.Init(param);

            PopUIManager.Close(PopEnum.ModifyInfo);
        }
        else
        {
            // PostObject returns the reply directly, and Code 1 is treated as success; only then
            // are the local StudentInfo values replaced.
            toc_default<int> ret = ServerManager.Instance.PostObject<int>(ServerUrl.PostInformation, param);
            if (ret.Code == 1)
            {
                StudentInfo.Get().headTexture = temp_head;
                StudentInfo.Get().name = temp_name;
                StudentInfo.Get().born = temp_born;
                StudentInfo.Get().sex = (temp_sex == 1);
                if (null != StudyInfoCtl.instance)
                {
                    StudyInfoCtl.instance.mPlaneUser.FlushHead();
                    StudyInfoCtl.instance.mPlaneSetting.Show();
                }
                else if (null != TwoPackCtl.instance && TwoPackCtl.instance.gameObject.activeSelf)
                {
                    TimeSpan d = DateTime.Now - StudentInfo.Get().born;
                    UnityEngine.Debug.LogError("days = " + d.TotalDays);
                    // Whole years come from days divided by 365: 1600 days gives 4, picking age
                    // group 1; under 4 years gives 0 and 5 or more gives 2.
                    int years = (int)d.TotalDays / 365;
                    if (years < 4)
                    {
                        TwoPackCtl.instance.ReflushAge(0, false);
                    }
                    else if (years < 5)
                    {
                        TwoPackCtl.instance.ReflushAge(1, false);
                    }
                    else
                    {
                        TwoPackCtl.instance.ReflushAge(2, false);
                    }
                }
            }
            else
            {
                TipServer.Create().SetMsg(ret.Message);
            }
            // Whether the save succeeded or not, the user panel is redrawn if present and the
            // popup closes.
            if (null != StudyInfoCtl.instance)
                StudyInfoCtl.instance.mPlaneUser.Show();
            PopUIManager.Close(PopEnum.ModifyInfo);
        }
    }

    public void ClkRili()
    {
        SoundManager.instance.PlayShort("进去");
        (PopUIManager.Get(PopEnum.ModifyInfo) as PopModifyInfoCtl).AgeSelectPlane.Open();
    }
    public void ClkHead()
    {
        SoundManager.instance.PlayShort("button_down");
        PopUIManager.Open(PopEnum.SelectHead);
    }
    public void ClkSex(bool isBoy)
    {
        SoundManager.instance.PlayShort("inputnumclick");
        if (isBoy)
        {
            pointBoy.sprite = ResManager.GetSprite("online_sprite", "edit_radio_select");
            pointGirl.sprite = ResManager.GetSprite("online_sprite", "edit_radio_unselect");
            // 1 for boy and 0 for girl, matching what Show reads and ClkSave sends as genderType.
            temp_sex = 1;
        }
        else
        {
            pointBoy.sprite = ResManager.GetSprite("online_sprite", "edit_radio_unselect");
            pointGirl.sprite = ResManager.GetSprite("online_sprite", "edit_radio_select");
            temp_sex = 0;
        }
    }
    public void FinishName()
    {
        temp_name = inputName.text;
    }
}
