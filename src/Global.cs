/*
 * Runs as a persistent singleton that boots the app and holds app-wide state. Awake may quit on
 * some device models, then sets instance, initialises shared tables and attaches the sound,
 * resource, invoke, scene and purchase managers; Start then runs the Android device check, sets 60
 * fps and starts the asset-bundle update. Single-string callbacks store device identifiers, pay
 * install states, volume values and pay results, which other code reads through Get(). Each frame,
 * Update handles debug keys, walks an ordered chain of Escape handlers, and tracks idle time once
 * OpenCheck has armed it. Helpers lazily build canvas overlays (loading spinner, input-blocking
 * mask, exit hint) and run short scale and rotation coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the result of ApiPayInstallCheckCallBack: "true" in any letter case maps to ApiPay, and
/// anything else, including null or empty, maps to NoApiPay.
/// </summary>
public enum PayApiApkState
{
    Loding,
    ApiPay,
    NoApiPay,
}

/// <summary>
/// Holds the result of WeChatInstallCheckCallBack, using the same "true" test as the other install
/// check.
/// </summary>
public enum PayWeChatApkState
{
    Loding,
    WeChat,
    NoWeCaht,
}

public class Global : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Get() returns null for any caller that runs before this component has
    /// woken.
    /// </summary>
    public static Global instance = null;

    public Font mFontKimi;
    public Font mFontUI_Default;
    public Font mFontUI_Big;
    public UguiSpriteControl mPublic;

    public Transform mCanvasTop;
    public Transform mCanvasScene;

    /// <summary>
    /// Spinner built on first ShowLoading and reused afterwards; the Escape handler reads its
    /// active state to decide whether back presses are swallowed.
    /// </summary>
    SpriteFrame mLoading;
    /// <summary>
    /// Time.timeSinceLevelLoad recorded when the spinner was last shown; Escape compares against it
    /// to enforce a five-second window.
    /// </summary>
    float m_loadTime;

    /// <summary>
    /// 是否主动从网上下载资源（发布状态 true）
    /// </summary>
    [Header("是否主动从网上下载资源（发布状态 true）")]
    public bool mUpdateABFromServer = true;

    [Header("（编辑器下）是否使用外部所有Ab")]
    public bool mUseAbExternal;

    [Header("（编辑器下）获取运行调试信息工具")]
    public Transform mDebugChildPos;
    public Transform mDebugChildBoxSize;

    [Header("是否打印 协议")]
    public bool mIsDebugURL;

    /// <summary>
    /// 是否 家长锁 (发布状态 true)
    /// </summary>
    [Header("是否 家长锁 (发布状态 true)")]
    public bool mParentLock = true;


    [Header("（编辑器下）设备号")]
    public string editor_machine = string.Empty;
    [Header("（编辑器下）设备号")]
    public string editor_phone = string.Empty;

    [Header("（编辑器下）调试测试题")]
    public string mTrainBeginId = string.Empty;

    /// <summary>
    /// 是否为正式服 (正式发布状态 true)
    /// </summary>
    [Header("是否为正式服 (正式发布状态 true)")]
    public bool mServerUrl = true;

    /// <summary>
    /// 是否封锁全部课程 (正式发布状态 true)
    /// </summary>
    [Header("是否封锁全部课程 (正式发布状态 true)")]
    public bool mLockCourse=true;

    [HideInInspector]
    public GameObject mCurrentGame;

    [HideInInspector]
    public PayWeChatApkState? payWeChatApkState;

    [HideInInspector]
    public PayApiApkState? payApiApkState;

    /// <summary>
    /// Invoked with the raw pay result string by CallbackAndroid_Pay; with no subscriber, the
    /// result is only logged.
    /// </summary>
    public Action<string> AndroidPayCallback;



    [HideInInspector]
    public float DeviceVolume;

    /// <summary>
    /// Starts at 1 so that a ratio of DeviceVolume to this value does not divide by zero before
    /// GetMaxDeviceVolume has reported.
    /// </summary>
    [HideInInspector]
    public float DeviceMaxVolume = 1;

    public static Global Get()
    {
        return instance;
    }

    [HideInInspector]
    public bool isParentStatus { get; set; }
    [HideInInspector]
    public bool isAppPush { get; set; }
    [HideInInspector]
    public bool isFirstIntoShop { get; set; }

    public string UUID_IOS { get; set; }
    public string UG_IOS { get; set; }
    public string Model_IOS { get; set; }

    //---------------------------------------
    /// <summary>
    /// 检测无操作 编辑器是否开启检测
    /// </summary>
    [Header("编辑器是否开启检测")]
    public bool IsEditorOpen;
    /// <summary>
    /// Seconds of Time.time with no input before the idle check fires; with 180, three minutes
    /// without a click or touch triggers CloseCheck.
    /// </summary>
    public float maxTimeOffset = 180;//3分钟
    /// <summary>
    /// Time.time of the last counted input; OpenCheck resets it so the idle window starts fresh on
    /// each arming.
    /// </summary>
    private float lastInputTime;
    /// <summary>
    /// Armed only by OpenCheck; while false, Update returns before the idle timing code.
    /// </summary>
    private bool isOpenCheck;//是否开启检测

    ////--------机器码相关（仅工具）---------
    #region 机器码相关--
    /// <summary>
    /// 获取设备IMEI
    /// </summary>
    [HideInInspector]
    public string IMEI { get; private set; }
    /// <summary>
    /// 获取设备MAC
    /// </summary>
    [HideInInspector]
    public string MAC { get; private set; }
    /// <summary>
    /// 获取设备IP
    /// </summary>
    [HideInInspector]
    public string IP { get; private set; }
    /// <summary>
    /// 获取设备UG
    /// </summary>
    [HideInInspector]
    public string UG { get; private set; }

    /// <summary>
    /// 获取设备Modal
    /// </summary>
    [HideInInspector]
    public string Model { get; private set; }
    //---------------------------------------
    #endregion

    static void CheckDeviceQuit()
    {
        // Substring match on the model string: if it contains any of the four listed markers, an
        // error is logged and the app is told to quit.
        if (SystemInfo.deviceModel.Contains("READBOY"))
        {
            Debug.LogError("Quit Limit Device");
            Application.Quit();
        }
        else if (SystemInfo.deviceModel.Contains("YOUXUEPAI"))
        {
            Debug.LogError("Quit Limit Device");
            Application.Quit();
        }
        else if (SystemInfo.deviceModel.Contains("BBK"))
        {
            Debug.LogError("Quit Limit Device");
            Application.Quit();
        }
        //BUBUGAO
        else if (SystemInfo.deviceModel.Contains("BUBUGAO"))
        {
            Debug.LogError("Quit Limit Device");
            Application.Quit();
        }
    }

    void Awake()
    {
        // Keeps this object, and the managers later added to it, alive across scene loads.
        DontDestroyOnLoad(gameObject);
        CheckDeviceQuit();

        // Either branch leaves the language flag false; only the first run, when the key is
        // absent, also stores 0 so the key exists afterwards.
        if (PlayerPrefs.HasKey("g_is_language_en"))
        {
            ApkInfo.g_is_language_en = false;
        }
        else
        {
            ApkInfo.g_is_language_en = false;
            PlayerPrefs.SetInt("g_is_language_en", 0);
        }


        // Assigned before the Init calls and manager components below, so their setup code can
        // already reach this object through Get().
        instance = this;
        Screen.sleepTimeout = SleepTimeout.NeverSleep; //手机不休眠(SleepTimeout.NeverSleep : 常亮)
        

        Common.Init();
        CommonTrain.Init();
        ConfigForm.InitClassData();
        mPublic.Init();
        ResManager.AddUguiSpriteControl("public", mPublic);
        gameObject.AddComponent<SoundManager>();
        gameObject.AddComponent<ResManager>();
        gameObject.AddComponent<RuntimeInvoke>();
        // Needs a GameObject named "Canvas" in the loaded scene; if none exists, Find returns null
        // and the AddComponent call throws.
        GameObject.Find("Canvas").gameObject.AddComponent<SceneManager>();
        gameObject.AddComponent<PurchaseManager>();
    }

    void Start()
    {
        // Runs in Start, after every Awake, so the managers attached in Awake already exist when
        // the device check and bundle update begin.
        AndroidDataCtl.DoFromMainArr("CheckAndroidDeviceData");//设备是否可用检测

        SetFrameRateHighHigh();

        UpdateDefaultAssetbundle.Run();
    }

    public string GetLocalIP()
    {
        //获取本机名
        string HostName = System.Net.Dns.GetHostName(); //得到本机名
        // Resolves this machine's own host name and returns the first address listed, whose family
        // (IPv4 or IPv6) depends on the resolver's ordering.
        IPHostEntry IpEntry = System.Net.Dns.GetHostEntry(HostName);

        return IpEntry.AddressList[0].ToString();
    }

    /// <summary>
    /// Stores the reported value; null or empty is replaced by the literal "NULL", so readers of
    /// IMEI always see a non-empty string once this has run.
    /// </summary>
    public void GetAndroidIMEICallBack(string imei)
    {
        Debug.Log("GetAndroidIMEICallBack result:" + imei);
        IMEI = imei;
        if (string.IsNullOrEmpty(IMEI) || IMEI == string.Empty)
        {
            IMEI = "NULL";
        }
    }

    public void GetAndroidMACCallBack(string mac)
    {
        Debug.Log("GetAndroidMACCallBack result:" + mac);
        MAC = mac;
        if (string.IsNullOrEmpty(MAC) || MAC == string.Empty)
        {
            MAC = "NULL";
        }
    }

    public void GetAndroidMIPCallBack(string ip)
    {
        Debug.Log("GetAndroidMIPCallBack result:" + ip);
        IP = ip;
        if (string.IsNullOrEmpty(IP) || IP == string.Empty)
        {
            IP = "NULL";
        }
    }

    public void GetAndroidMUGCallBack(string ug)
    {
        Debug.Log("GetAndroidMUGCallBack result:" + ug);
        UG = ug;
        if (string.IsNullOrEmpty(UG) || UG == string.Empty)
        {
            UG = "NULL";
        }
    }

    public void GetAndroidModalCallBack(string model)
    {
        Debug.Log("GetAndroidMUGCallBack result:" + model);
        Model = model;
        if (string.IsNullOrEmpty(Model) || Model == string.Empty)
        {
            Model = "NULL";
        }
    }

    public void CallbackAndroid_Pay(string result)
    {
        Debug.Log("CallbackAndroid_Pay:" + result);
        if (AndroidPayCallback != null)
        {
            AndroidPayCallback(result);
        }
    }

    public void WeChatInstallCheckCallBack(string result)
    {
        Debug.Log("WeChatInstallCheckCallBack result:" + result);
        // Comparison is case-insensitive, so "True" and "TRUE" also count; null, empty or any
        // other text records the not-installed state.
        if (!string.IsNullOrEmpty(result) && result.ToLower()=="true")
        {
            payWeChatApkState = PayWeChatApkState.WeChat;
        }
        else
        {
            payWeChatApkState = PayWeChatApkState.NoWeCaht;
        }
    }

    public void ApiPayInstallCheckCallBack(string result)
    {
        Debug.Log("ApiPayInstallCheckCallBack result:" + result);
        if (!string.IsNullOrEmpty(result) && result.ToLower() == "true")
        {
            payApiApkState = PayApiApkState.ApiPay;
        }
        else
        {
            payApiApkState = PayApiApkState.NoApiPay;
        }
    }

    public void GetCurDeviceVolume(string volume)
    {
        Debug.Log("当前设备音量：" + volume);
        // float.Parse throws FormatException on text that is not a number, leaving the previous
        // DeviceVolume in place.
        DeviceVolume = float.Parse(volume);
    }

    public void GetMaxDeviceVolume(string maxvolume)
    {
        Debug.Log("当前设备最大音量：" + maxvolume);
        DeviceMaxVolume = float.Parse(maxvolume);
    }

    public void SaveQRCodeSuccess(string result)
    {
        Debug.Log("保存成功：" + result);
        TipServer.Create().SetMsg("保存成功");
    }

    public void CopyText(string result)
    {
        Debug.Log("复制成功：" + result);
        TipServer.Create().SetMsg("已复制");
    }

    void OnDestroy()
    {
        // Saves that controller's preference data when this object is destroyed, provided the
        // controller still exists.
        if (null != TwoPackCtl.instance)
        {
            TwoPackCtl.instance.SavePrefsData();
        }
    }

    private void CreatKiMiDataTable()
    {
    }

    void Update()
    {
        // Key D logs frame timing and, when the debug roots are set, prints their children's local
        // positions and box-collider sizes as C# initialiser text that can be pasted into code.
        if (Input.GetKeyDown(KeyCode.D))
        {
            Debug.LogError("帧率=" + Application.targetFrameRate);
            Debug.LogError("Time.deltaTime=" + Time.deltaTime);
            if (null != mDebugChildPos)
            {
                string data = "new List<Vector3>(){\n";
                foreach (Transform it in mDebugChildPos)
                {
                    data += "new Vector3( " + it.localPosition.x + "f, " + it.localPosition.y + "f, " + it.localPosition.z + "f),\n";
                }
                data += "};";
                Debug.LogError(data);
            }
            if (null != mDebugChildBoxSize)
            {
                string data = string.Empty;
                foreach (Transform it in mDebugChildBoxSize)
                {
                    // GetComponent<BoxCollider>() returns null for a child without a collider, and
                    // reading .size on it then throws.
                    data += "new Vector3( " + it.gameObject.GetComponent<BoxCollider>().size.x + "f, " + it.gameObject.GetComponent<BoxCollider>().size.y + "f, " + it.gameObject.GetComponent<BoxCollider>().size.z + "f);\n";
                }
                Debug.LogError(data);
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("Global Update Esc");
            // The Escape chain is ordered: each earlier step that handles the press returns, so
            // later steps run only when nothing above consumed it.
            if (PopUIManager.IsShow(PopEnum.UpdateApk))
            {
                return;
            }

            if (null != mLoading && mLoading.gameObject.activeSelf)
            {
                // During the first five seconds after ShowLoading, back presses are ignored; a
                // press after that hides the spinner. For example, shown at 10.0 s, a press at 13
                // s is ignored and a press at 16 s hides it.
                if (5 > Time.timeSinceLevelLoad - m_loadTime)
                {
                    return;
                }
                else
                {
                    mLoading.gameObject.SetActive(false);
                    return;
                }
            }
            // A provision mask present at this point is destroyed, and that press counts as
            // handled.
            if (KillProvision())
            {
                return;
            }
            if (PopUIManager.curPopEnum == PopEnum.ModifyInfo || PopUIManager.curPopEnum == PopEnum.Contract)
            {//只需要关闭
                return;
            }
            // One back press closes one popup, the newest.
            Debug.Log("PopUIManager.CloseTop()");
            if (PopUIManager.CloseTop())
            {

                return;
            }
            // A game counts as running when mCurrentGame is set and active; the back press then
            // goes to the game-over panel if it is showing, otherwise to the top title's return.
            bool is_game = (null != mCurrentGame) && mCurrentGame.activeSelf;

            if (is_game)
            {
                if (null != GameOverCtl.GetInstance() && GameOverCtl.GetInstance().gameObject.activeSelf == true)
                {
                    GameOverCtl.GetInstance().ClkReturn();
                }
                else
                {
                    TopTitleCtl.instance.OnClkReturn();
                }
            }
            else
            {
                Debug.LogError(SceneManager.Get().Current.Scene);
                switch (SceneManager.Get().Current.Scene)
                {
                    case SceneBaseEnum.Login:
                        ExitGame();
                        break;
                    case SceneBaseEnum.FeedBack:
                    case SceneBaseEnum.Shop:
                    case SceneBaseEnum.StudyInfo:
                    case SceneBaseEnum.TestSystem:
                        // For these four scenes a scene-supplied return callback wins; without
                        // one, the stored game type picks which pack scene to open, and any other
                        // type leaves the scene as it is.
                        if (null != SceneManager.Get().Current.CallbackReturn)
                        {
                            SceneManager.Get().Current.CallbackReturn();
                        }
                        else
                        {
                            if (PrefsPort.GetGameType() == (int)PlayGame.Dad)
                            {
                                SceneManager.Get().OpenScene(SceneBaseEnum.Twopack);
                            }
                            else if (PrefsPort.GetGameType() == (int)PlayGame.Son)
                            {
                                SceneManager.Get().OpenScene(SceneBaseEnum.Threepack);
                            }
                        }
                        break;

                    case SceneBaseEnum.Threepack:
                        if (ThreePackCtl.instance.gameObject.activeSelf)
                        {
                            ExitGame();
                        }
                        break;
                    // Prefs are saved before ExitGame, since a second press may quit the app right
                    // away.
                    case SceneBaseEnum.Twopack:
                        if (TwoPackCtl.instance.gameObject.activeSelf)
                        {
                            TwoPackCtl.instance.SavePrefsData();
                            ExitGame();
                        }
                        break;
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.C))
        {
            // Replaces every "Assets" in the data path with the begin scene's name plus ".png"; in
            // the editor this writes next to the project folder, and the factor 2 doubles the
            // capture resolution.
            string path = Application.dataPath.Replace("Assets", ApkInfo.g_begin_scene.ToString() + ".png");
            Application.CaptureScreenshot(path, 2);
            Debug.LogError(path);
        }

        if (Input.GetKeyDown(KeyCode.O))
        {
            Debug.LogError("keycode.o");
            // Key O records five correct answers and one error, then opens the game-over panel;
            // only KnowTheTriangle also passes its Reset as the panel's callback.
            GlobalParam.AddQuesCorrect();
            GlobalParam.AddQuesCorrect();
            GlobalParam.AddQuesCorrect();
            GlobalParam.AddQuesCorrect();
            GlobalParam.AddQuesCorrect();
            GlobalParam.AddQuesError();

            switch (ApkInfo.g_begin_scene)
            {
                case SceneEnum.KnowTheTriangle: GameOverCtl.GetInstance().Show(5, KnowTheTriangleCtl.Get().Reset); break;
                default: GameOverCtl.GetInstance().Show(5, null); break;
            }
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            // Key F deletes every PlayerPrefs key, including the language key written in Awake.
            PlayerPrefs.DeleteAll();
        }

        if (Input.GetKeyDown(KeyCode.G))
        {
            OpenCheck();
        }

        if (!isOpenCheck)
        {
            return;
        }

        float curTime = Time.time;

        // In the editor only a left click resets the idle timer; on mobile any touch this frame
        // does, and the loop's break means one touch is enough.
        if (Application.isEditor)
        {
            if (Input.GetMouseButtonDown(0))
            {
                lastInputTime = curTime;
            }
        }
        else if (Application.isMobilePlatform)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                lastInputTime = curTime;
                break;
            }
        }

        float offsetTime = Mathf.Abs(curTime - lastInputTime);

        // Going past the limit only logs and disarms the check; the shown code takes no other
        // action, and OpenCheck must be called again to re-arm it.
        if (offsetTime > maxTimeOffset)
        {
            Debug.Log("///////////////////////长时间无操作 offsetTime：" + offsetTime);
            CloseCheck();
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            // On regaining focus on Android or iOS, any provision mask is cleared.
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.IPhonePlayer)
            {
                KillProvision();
            }
        }
    }

    public void SetFrameRateHighHigh()
    {
        Application.targetFrameRate = 60;
        Debug.LogError("设置帧率=" + Application.targetFrameRate);
    }

    public void SetFrameRateHigh()
    {
        Application.targetFrameRate = 40;
        Debug.LogError("设置帧率=" + Application.targetFrameRate);
    }

    public void SetFrameRateLow()
    {
        Application.targetFrameRate = 20;
        Debug.LogError("设置帧率=" + Application.targetFrameRate);
    }

    public Font GetFont(bool if_chinese_is_use_front_kimi)
    {
        return mFontKimi;
    }


    void ExitGame()
    {
        // The first call finds no hint, so it shows "press again" for about two seconds; a second
        // call while the hint still exists quits the app.
        Transform tag = mCanvasScene.transform.Find("exitTag");
        if (null == tag)
        {
            StartCoroutine(TExitGame());
        }
        else
        {
            Debug.LogError("退出游戏");
            Application.Quit();
        }

    }
    /// <summary>
    /// Builds the hint on the scene canvas, keeps it solid for one second, then fades alpha by
    /// Time.deltaTime each frame, taking about one more second at any frame rate, and destroys it.
    /// Because the hint is named exitTag, ExitGame can find it while the fade runs.
    /// </summary>
    IEnumerator TExitGame()
    {
        Image bg = UguiMaker.newImage("exitTag", mCanvasScene, "online_sprite", "ui_login_bg0", set_native_size: true);
        bg.rectTransform.anchoredPosition = new Vector2(0, -250);
        bg.rectTransform.sizeDelta = new Vector2(484, 90);
        bg.type = Image.Type.Sliced;
        Text text = UguiMaker.newTextUI("Text", bg.transform);
        text.rectTransform.sizeDelta = new Vector2(500, 100);
        text.text = "再按一次退出游戏";
        text.fontSize = 50;
        text.color = new Color(0.192f, 0.192f, 0.192f);
        text.alignment = TextAnchor.MiddleCenter;

        yield return new WaitForSeconds(1);

        float alpha = 1;
        while (alpha > 0)
        {
            bg.color = new Color(1f, 1f, 1f, alpha);
            text.color = new Color(0.192f, 0.192f, 0.192f, alpha);
            yield return new WaitForEndOfFrame();
            alpha -= Time.deltaTime;
        }
        GameObject.Destroy(bg.gameObject);
    }

    void MyFix()
    {
        // Cross-checks the packed "scene|chinese name" entries in the OnePackCtl lists against
        // GameData, logging any name mismatch; entries containing "None|" are skipped, and a parse
        // failure or missing field is caught and logged with the raw entry.
        List<string> list = new List<string>();
        list.AddRange(OnePackCtl.mClass0);
        list.AddRange(OnePackCtl.mClass1);
        list.AddRange(OnePackCtl.mClass2);

        for(int i=0;i<list.Count;i++)
        {
            if (list[i].Contains("None|"))
            {
                continue;
            }
            String[] values = list[i].Split('|');
            try
            {
                SceneEnum scene = (SceneEnum)Enum.Parse(typeof(SceneEnum), values[0]);
                GameData data = GameData.GetData(scene);
                if (!data.game_name_zh.Equals(values[1]))
                {
                    Debug.LogError("中文名字不一样：" + data.game_name_zh + "," + values[1]);
                }
            }
            catch
            {
                Debug.LogError("转换失败：" + list[i]);
            }
        }
    }

    public void ShowTopMask( float delayTime , Action callback = null)
    {
        // A call made while the mask is already showing is refused, and its callback is dropped,
        // so the earlier callback stays the one that runs.
        if (null != mImgTopMask && mImgTopMask.gameObject.activeSelf )
        {
            Debug.LogError("不能打开，因为已经打开中！");
            return;
        }
        if (null == mImgTopMask)
        {
            // Built once under "Canvas" as a transparent full-screen image with a 2732x1536
            // BoxCollider, so it can catch collider-based input while staying invisible.
            mImgTopMask = UguiMaker.newImage("mImgTopMask", GameObject.Find("Canvas").transform, "public", "white", set_native_size: true);
            mImgTopMask.color = Color.clear;
            mImgTopMask.rectTransform.sizeDelta = new Vector2(2732, 1536);
            mImgTopMask.gameObject.AddComponent<BoxCollider>().size = new Vector3(2732, 1536, 50);
        }
        mTopMaskFunc = callback;
        mImgTopMask.gameObject.SetActive(true);
        // Invoke uses the method name as a string, so renaming InvokeTopMask without changing this
        // call would stop the mask from ever hiding.
        Invoke("InvokeTopMask", delayTime);
    }

    /// <summary>
    /// Hides the mask before running the callback, so a callback that calls ShowTopMask again is
    /// not refused.
    /// </summary>
    private void InvokeTopMask()
    {
        mImgTopMask.gameObject.SetActive(false);
        if (null != mTopMaskFunc)
        {
            mTopMaskFunc();
        }
    }

    private Image mImgTopMask;
    private Action mTopMaskFunc;

    public void PlayBtnClickAnimation(Transform btn_tran)
    {
        StartCoroutine(TPlayBtnClickAnimation(btn_tran));
    }
    public void PlayBtnClickAnimation(Transform btn_tran, Vector3 scale)
    {
        StartCoroutine(TPlayBtnClickAnimation(btn_tran, scale));
    }

    IEnumerator TPlayBtnClickAnimation(Transform btn_tran)
    {
        Vector3 default_size = Vector3.one;
        float scale_x = btn_tran.localScale.x;

        for (float i = 0f; i < 1.0f; i += 0.2f)
        {
            if (null != btn_tran)
            {
                // Shrinks then restores the button: value = 1 - sin(πi)·scale_x·0.2, with i
                // stepping by 0.2. At i=0.4 and scale_x=1 this gives 1 - 0.951·0.2 ≈ 0.81, and the
                // scale is reset to exactly one at the end.
                float value = 1f - Mathf.Sin(Mathf.PI * i) * scale_x * 0.2f;
                btn_tran.localScale = new Vector3(value, value, 1);
            }
            yield return new WaitForSeconds(0.01f);
        }
        if (btn_tran != null)
        {
            btn_tran.localScale = default_size;
        }
    }

    IEnumerator TPlayBtnClickAnimation(Transform btn_tran, Vector3 scale)
    {
        for (float i = 0f; i < 1.0f; i += 0.2f)
        {
            if (null != btn_tran)
            {
                // This overload starts from zero and swells: value = sin(πi)·scale.x·0.8, so at
                // i=0 the scale is 0, and at i=0.4 with scale.x=1 it is ≈0.76; the loop then sets
                // the target scale exactly.
                float value = Mathf.Sin(Mathf.PI * i) * scale.x * 0.8f;
                btn_tran.localScale = new Vector3(value, value, value);
            }
            yield return new WaitForSeconds(0.01f);
        }
        if (btn_tran != null)
        {
            btn_tran.localScale = scale;
        }
    }

    public void PlayAngleAnimation( Transform tran ,Vector3 default_angle ,int time = 2, float speed = 0.1f, float offset = 10.0f)
    {
        StartCoroutine(TPlayAngleAnimation(tran, default_angle, time, speed, offset));
    }

    IEnumerator TPlayAngleAnimation(Transform btn_tran, Vector3 default_angle, int time, float speed, float offset)
    {
        for (float i = 0f; i < 1.0f; i += speed)
        {
            if (null != btn_tran)
            {
                // Adds a z-wobble of offset·sin(2π·time·i) on top of default_angle; with the
                // defaults (time 2, speed 0.1, offset 10) there are about ten steps spanning two
                // full swings of ±10 degrees, and the angle is then restored.
                btn_tran.localEulerAngles = default_angle + new Vector3(0, 0, (Mathf.Sin(2 * Mathf.PI * time * i) * offset));
            }
            yield return new WaitForSeconds(0.01f);
        }
        if (btn_tran != null)
        {
            // Restoring default_angle at the end removes any leftover wobble from the final step.
            btn_tran.localEulerAngles = default_angle;
        }
    }

    public void Android2Unity(String str)
    {
        Debug.LogError(str);
    }

    public void DebugByUnity(String str)
    {
        Debug.LogError("Unity3d......!......" + str);
    }

    public void ShowLoading()
    {
        if (null == mLoading)
        {
            // Built once on the scene canvas with an 11-frame sprite animation; a clear child
            // image enlarges the area that covers the screen behind the spinner.
            Image img = UguiMaker.newImage("loadimg", mCanvasScene, "online_sprite", "loading0", set_native_size: true);
            mLoading = img.gameObject.AddComponent<SpriteFrame>();
            mLoading.SetData("online_sprite", "loading", 0, 11, 3);

            var mask = UguiMaker.newImage("mask", img.transform, "public", "white", set_native_size: true);
            mask.rectTransform.sizeDelta = new Vector2(1734, 1536);
            mask.color = Color.clear;
        }
        // Moving to the last sibling draws the spinner above anything added to the canvas since it
        // was first built.
        mLoading.transform.SetAsLastSibling();
        mLoading.gameObject.SetActive(true);
        // Records the show time that the Escape handler's five-second rule compares against.
        m_loadTime = Time.timeSinceLevelLoad;
        Debug.LogError("ShowLoading");
    }

    public void HideLoading()
    {
        if (null != mLoading)
        {
            mLoading.gameObject.SetActive(false);
        }
    }

    public void UpdateApk()
    {
        string os = "android";
        // Asks the version endpoint with system "android"; the reply is handled in the callback,
        // and the update popup opens only when need_update ends up true.
        ServerManager.Instance.GetAsync(ServerUrl.CheckVersion, tos_default.New().AddSystem(os),
            (string json) =>
            {
                //For Debug
               
                Debug.Log(json);
                toc_default<toc_data_updateapk> toc = JsonManager.Json2Object<toc_default<toc_data_updateapk>>(json);
                Debug.Log(toc.Data.Version.ToString());

                string[] a = Application.version.Split('.');
                string[] b = toc.Data.Version.Split('.');
                string older = Application.version;
                string newer = toc.Data.Version;
                int length = Mathf.Min(a.Length, b.Length);
               

                Debug.Log(older + "     " + newer);
                bool need_update = false;

                // Version parts are compared from the first part over the shorter length, and the
                // first part that differs decides: need_update when the server's number is larger.
                // Parts that fail to parse are skipped. For example, local "1.2.9" and server
                // "1.3.0" compare 1 vs 1, then 2 vs 3, and 3 > 2 triggers the update.
                for (int i = 0; i < length; i++)
                {
                    int x, y;

                    if (!int.TryParse(a[i], out x))
                        continue;
                    if (!int.TryParse(b[i], out y))
                        continue;

                    if (y != x)
                    {
                        need_update = y > x;
                        break;
                    }
                }

                // 测试新需求  持续弹窗  apk版本号
                if (older.Contains("1.0.3") || older.Contains("2009"))
                {
                    need_update = true;
                }


                Debug.Log("update apk = " + need_update + "  ForcedUpdating:  " + toc.Data.ForcedUpdating);
                if (need_update)
                {
                    (PopUIManager.Open(PopEnum.UpdateApk) as PopUpdateApkCtl).SetData(toc.Data);
                }
            });
    }

    /// <summary>
    /// Finds the object by its exact name "mask_provision", destroys it if present, and reports
    /// whether it existed, so callers can treat removing it as having handled the input.
    /// </summary>
    public bool KillProvision()
    {
        GameObject mask = GameObject.Find("mask_provision");
        bool b = null != mask;
        if (null != mask)
        {
            GameObject.Destroy(mask.gameObject);
        }
        return b;
    }

    public void OpenCheck()
    {
        Debug.Log("开启长时间-3分钟-无操作检测");
        lastInputTime = Time.time;

        // Mobile builds always arm the check; elsewhere, including the editor, it arms only when
        // IsEditorOpen is set, and calling OpenCheck with it clear disarms a running check.
        if (Application.isMobilePlatform)
        {
            isOpenCheck = true;
        }
        else
        {
            if (IsEditorOpen)
            {
                isOpenCheck = true;
            }
            else
            {
                isOpenCheck = false;
            }
        }
    }

    public void CloseCheck()
    {
        Debug.Log("关闭长时间无检测");
        isOpenCheck = false;
    }
}
