/*
 * Runs the course-system selection popup. Open shows a notice to guests (userid -1) and fetches
 * the course list with a blocking server call. If the reply is null or its Code is not 1, Open
 * logs and returns without wiring any button or item. Otherwise it darkens the scene mask, hooks
 * the skip and mini-program buttons, and fills each toggle's label and text from the list. It also
 * stores each title in PlayerPrefs and subscribes to every item's click event. A pick or a skip
 * (index 0) closes the popup, records the tourist course for guests, refreshes the pack screens
 * that exist, and opens the activity-convert popup when the student's exchange flag is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CourseSystemSelectCtl : PopBase {

    /// <summary>
    /// The shape each course entry from the server is read into; only Title and Content are used
    /// here.
    /// </summary>
    private struct MessageData
    {
        public int Id;
        public string Title;
        public string Content;
    }

    // Use this for initialization
    void Start()
    {
        gameObject.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
    }

    public override void Open()
    {
        Debug.Log("LoginCtrl: wechat api install state:" + Global.instance.payApiApkState+"     "+ Global.instance.payWeChatApkState);

        //验证是否为游客登陆
        if (StudentInfo.Get().userid==-1)
        {
            TipServer.Create().SetMsg("试用课程仅能选择某一阶段的3节课试用");
        }
        List<MessageData> messageDatalist = new List<MessageData>();

        // This is a synchronous request, so the popup's setup waits for the server reply.
        toc_default<List<MessageData>> toc = ServerManager.Instance.Get<List<MessageData>>(ServerUrl.CourseSystem);
        if (toc != null && toc.Code == 1)
        {
            messageDatalist = toc.Data;
        }
        else
        {
            Debug.Log("返回错误信息");
            return;
        }

        // GameObject.Find searches the whole scene for an active object named mMask. If none is
        // found, GetComponent is called on null and throws.
        Image mMask = GameObject.Find("mMask").GetComponent<Image>();
        mMask.color = new Color(0,0,0,0.8f);
        Button CourseSelectSkipBtn = transform.Find("Button").GetComponent<Button>();
        CourseSelectSkipBtn.onClick.AddListener(() => {
            OnClkSkip();
        });

        //CourseSelectSmallProgramBtn
        transform.Find("smallprogram/button").GetComponent<Button>().onClick.AddListener(() =>
        {
            OnOpenSmallProgram();
        });


        // Items come back in hierarchy order, and item i is paired with toggle t(i+1) and list
        // entry i. For example, items[0] goes with content/toglayout/t1 and messageDatalist[0].
        // The list must hold at least as many entries as there are items.
        CourseSystemSelectItem[] items = transform.GetComponentsInChildren<CourseSystemSelectItem>();

        for (int i = 0; i < items.Length; i++)
        {
            transform.Find(string.Format("content/toglayout/{0}/Label", "t" + (i + 1).ToString())).GetComponent<Text>().text = messageDatalist[i].Title;
            transform.Find(string.Format("content/toglayout/{0}/Text", "t" + (i + 1).ToString())).GetComponent<Text>().text = messageDatalist[i].Content;
            // The keys run coursedata1, coursedata2, and so on, matching the toggle numbering.
            PlayerPrefs.SetString("coursedata" + (i + 1).ToString(), messageDatalist[i].Title);
            items[i].CourseClkEvent += OnToggleChange;
        }
    }

    public override void Close()
    {
        Destroy(gameObject);
    }

    void OnToggleChange(int selectIndex)
    {
        Debug.Log("----------------" + selectIndex);
        // The popup is closed before the dependent screens are refreshed with the chosen index.
        PopUIManager.Close(PopEnum.CourseSelect);
        if (StudentInfo.Get().userid == -1)
        {
            StudentInfo.Get().SetTouristCourse(selectIndex);
        }

        // Each pack controller is touched only if its static instance exists, so a pick made from
        // any scene is safe to apply.
        if (TwoPackCtl.instance)
        {
            TwoPackCtl.instance.ReflushAge(selectIndex,false);
            TwoPackCtl.instance.FlushStation(selectIndex);
        }

        if (StudentInfo.Get().exchange)
        {
            PopUIManager.Open(PopEnum.ActivityConvert);
        }
    }

    void OnClkSkip()
    {
        PopUIManager.Close(PopEnum.CourseSelect);
        if (StudentInfo.Get().userid == -1)
        {
            StudentInfo.Get().SetTouristCourse(0);
        }
        if (TwoPackCtl.instance)
        {
            TwoPackCtl.instance.ReflushAge(0,false);
            TwoPackCtl.instance.FlushStation(0);
        }
        // Unlike a toggle pick, skipping also refreshes the three-pack screen, always with index
        // 0.
        if (ThreePackCtl.instance)
        {
            ThreePackCtl.instance.FlushItem(0);
        }
        if (StudentInfo.Get().exchange)
        {
            PopUIManager.Open(PopEnum.ActivityConvert);
        }
    }

    void OnOpenSmallProgram()
    {
        Debug.Log("跳转小程序事件");

        // Only the NoWeCaht state blocks the jump; every other install state goes on to the
        // Android call.
        if (Global.instance.payWeChatApkState == PayWeChatApkState.NoWeCaht)
        {
            Debug.Log("没有安装微信");
            TipServer.Create().SetMsg("请安装微信");
            return;
        }

        AndroidDataCtl.DoFromMainArr("OpenWeChatSmallProgram");
    }

    /// <summary>
    /// Only logs the result string it receives.
    /// </summary>
    public void OpenWeChatSmallProgramCallback(string result)
    {
        Debug.Log("CourseSystemSelectCtl OpenWeChatSmallProgramCallback:" + result);
    }

    public void CallbackSmallProgram(string result)
    {
        Debug.Log("CourseSystemSelectCtl CallbackSmallProgram:" + result);
    }
}
