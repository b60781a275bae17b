/*
 * Runs the login scene. Start clears student data and, when the contract was accepted, the network
 * is up and a phone is saved, tries a blocking auto-login that enters the game on code 1 or 5.
 * Otherwise it builds the login UI: the background, an input-blocking mask, the login prefab that
 * slides in, a guest button, agreement links, a logo, a get-code button and a main button. The
 * main button registers or logs in by phone and code, and new users are then shown a referral-code
 * form in the same prefab. TEnterGame waits for three data loads, then opens a scene chosen by
 * guest status or saved game type and may show course selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DG.Tweening;
using UnityEngine.UI;
using System.IO;
using System.Text.RegularExpressions;

public class LoginCtl : SceneBase
{
    /// <summary>
    /// Holds the most recent instance. Awake destroys any earlier instance's GameObject, so only
    /// the newest one survives.
    /// </summary>
    public static LoginCtl instance = null;
    private Transform mTranLogin = null;

    private Image mMask = null;

    private void Awake()
    {
        if (null != instance)
        {
            Destroy(instance.gameObject);
        }

        instance = this;
    }

    /// <summary>
    /// Clears the static slot only when it still holds this instance, so an older instance destroyed
    /// after a newer one registered leaves the newer one's reference.
    /// </summary>
    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
    }

    /// <summary>
    /// Start is a coroutine so that a successful auto-login can end it with yield break before any
    /// login UI is built.
    /// </summary>
    IEnumerator Start()
    {


        bool isPopContract = PrefsPort.GetIsPopContract();
        bool isQuickLogin = false;

        // Student data is discarded first so that data from an earlier session cannot carry into
        // this login.
        StudentInfo.Discard();

        string phone = PrefsPort.GetAutoLoginPhone();
        Debug.Log("phone=" + phone + "isPopContract=" + isPopContract + "IsConnect.NetAvailable=" + IsConnect.NetAvailable);
        if (isPopContract && IsConnect.NetAvailable && !string.IsNullOrEmpty(phone))
        {
            Debug.Log("自动登录：" + tos_default.New().AddPhone(phone) + "    " + tos_default.New().AddMachineId());
            // A blocking request that checks the saved phone together with this device's machine
            // id. Codes 1 and 5 are both accepted as an existing account.
            toc_default<toc_login> toc = ServerManager.Instance.Get<toc_login>(ServerUrl.VerifyPhone, tos_default.New().AddPhone(phone).AddMachineId());
            Debug.Log("自动登录检测返回码：code+" + (toc != null ? toc.Code.ToString() : "null"));
            if (toc != null)
            {
                if (toc.Code == 1 || toc.Code == 5)
                {

                    Debug.Log("快速登录");
                    isQuickLogin = true;
                    StudentInfo.Get().InitData(toc.Data);
                    StartCoroutine(TEnterGame());
                    yield break;
                }
            }
        }


        // The login layout positions are used first. The referral layout positions are applied
        // after a new user registers.
        Vector3 login_btnPos = new Vector3(6.7f, -200, 0f);
        Vector3 login_readPos = new Vector3(6f, -312, 0f);
        Vector3 referralBtnPos = new Vector3(-11f, -114, 0f);
        Vector3 referralReadPos = new Vector3(6f, -301, 0f);
        Vector3 preLoginPos = Vector3.zero;

        if (!isQuickLogin)
        {
            RawImage rawBg = UguiMaker.newRawImage("mBg", this.transform, "online_texture", "login_img_bg", false);
            rawBg.rectTransform.sizeDelta = new Vector2(1734, Common.gHeight);

            mMask = UguiMaker.newImage("mMask", this.transform, "public", "white");
            mMask.rectTransform.sizeDelta = new Vector2(1423, Common.gHeight);
            mMask.color = Color.clear;
            mMask.gameObject.SetActive(false);


            Transform loginprefab = ResManager.GetPrefabInResources("online_prefab", "login_register").transform;
            // The prefab starts below the screen at y = -(gHeight/2) - 400 (for a height of 750
            // that is -775). It then tweens to -20 over one second.
            mTranLogin = UguiMaker.InitGameObj(loginprefab.gameObject, this.transform, "login_register", new Vector3(0f, 0 - Common.gHeight * 0.5f - 400, 0f), Vector3.one).transform;
            // This start position is saved so the referral step can put the prefab back off-screen
            // before sliding it in again.
            preLoginPos = mTranLogin.transform.position;
            mTranLogin.transform.DOLocalMoveY(-20f, 1f);
            SoundManager.instance.PlayShort("素材出现通用音效");

            Button expBtn = UguiMaker.newButton("experience_button", rawBg.transform, "online_sprite", "ui_login_bg_taste");
            // Places the guest button near the top-right corner: 111 units in from the right edge
            // and 70 down from the top.
            expBtn.image.rectTransform.anchoredPosition = new Vector2(Common.gWidth * 0.5f - 111, Common.gHeight * 0.5f - 70);

            var width = expBtn.image.rectTransform.sizeDelta.x;
            expBtn.image.rectTransform.sizeDelta = new Vector2(width, 65f);

            Text txtExp = UguiMaker.newText("Txt", expBtn.transform);
            txtExp.transform.localScale = Vector3.one;
            txtExp.text = "立即体验";
            txtExp.alignment = TextAnchor.MiddleCenter;
            txtExp.fontSize = 28;
            txtExp.font = Global.instance.mFontUI_Big;
            txtExp.fontStyle = FontStyle.Normal;
            txtExp.color = Color.white;
            txtExp.SetAnchor(AnchorPresets.StretchAll);
            txtExp.raycastTarget = false;
         
            expBtn.onClick.AddListener(() =>
            {
                SoundManager.instance.PlayShort("进去");
                // A guest login sets userid to -1 and enters the game at once. The tourist report
                // is sent asynchronously and its reply is ignored.
                StudentInfo.Get().InitData(-1, string.Empty, "Quavofen", true, 1, DateTime.Now, DateTime.Now, 0, 0, 1, 1, 1, false);
                Debug.Log("插入用户登录数据");
                StartCoroutine(TEnterGame());
                ServerManager.Instance.PostAsync(ServerUrl.Tourist, tos_default.New().AddServiceTag(MD5Tool.GetDeviceId()), (json) =>
                {
                });
            });

			mTranLogin.Find("read/Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                SoundManager.instance.PlayShort("进去");
                PopUIManager.Open(PopEnum.UserAccount);

            });

            mTranLogin.Find("read/Button1").GetComponent<Button>().onClick.AddListener(() =>
            {
                SoundManager.instance.PlayShort("进去");
                PopUIManager.Open(PopEnum.UserAccountProtect);

            });

            Image logoImg = UguiMaker.newImage("logo", rawBg.transform, "online_sprite", "login_img_logo");
            logoImg.rectTransform.anchoredPosition = new Vector2(Common.gWidth * -0.5f + 90f, Common.gHeight * 0.5f - 60f);


            // The saved phone decides the main button label, showing either the login text or the
            // register-and-login text.
            InitLoginUI(login_btnPos, login_readPos, true, phone);

            mTranLogin.Find("get_number").GetComponent<Button>().onClick.AddListener(Callback_Clk_VerifyCode);

            // The main button checks both fields are non-empty, then shows the mask to block input
            // before the blocking Register post.
            mTranLogin.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                SoundManager.instance.PlayShort("进去");
                InputField inputPhone = mTranLogin.Find("phone_number").GetComponent<InputField>();
                InputField inputVerifyCode = mTranLogin.Find("phone_accept").GetComponent<InputField>();
                tos_default json = tos_default.New();
                if (string.IsNullOrEmpty(inputPhone.text))
                {
                    TipServer.Create().SetMsg("请填写电话号码！");
                    return;
                }
                else
                {
                    json.AddPhone(inputPhone.text);
                }

                if (string.IsNullOrEmpty(inputVerifyCode.text))
                {
                    TipServer.Create().SetMsg("请填写验证码");
                    return;
                }

                json.AddVerificationCode(inputVerifyCode.text).AddMachineId();

                // The mask stays up on success. It is hidden again only when the request fails or
                // a referral attempt fails.
                mMask.gameObject.SetActive(true);
                mMask.transform.SetAsLastSibling();

                toc_default<toc_login> toc = ServerManager.Instance.Post<toc_login>(ServerUrl.Register, json);
                if (toc != null && toc.Code == 1)
                {
                    StudentInfo.Get().InitData(toc.Data);

                    PrefsPort.SetAutoLoginPhone(inputPhone.text);

                    // On iPhone, when isAppPush is false, the game is entered directly and the
                    // referral step is skipped even for new users.
                    if (!Global.instance.isAppPush && Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        StartCoroutine(TEnterGame());
                        return;
                    }

                    if (toc.Data.NewUser == true)
                    {
                        // A new user's form slides off upward, is reset to its start position,
                        // switches to the referral layout, and slides back in.
                        mTranLogin.transform.DOLocalMoveY(Common.gHeight, 1f).OnComplete(() =>
                        {
                            mTranLogin.transform.position = preLoginPos;
                            InitLoginUI(referralBtnPos, referralReadPos, false, phone);

                            // Clears the registration handler so that the same button can take on
                            // the referral behaviour.
                            mTranLogin.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();


                            mTranLogin.transform.DOLocalMoveY(-20f, 1f).OnComplete(() =>
                            {
                                // phone is the saved number read in Start, not the one just typed.
                                // With none saved, the referral form is shown; otherwise the game
                                // is entered directly.
                                if (string.IsNullOrEmpty(phone))
                                {
                                    mMask.gameObject.SetActive(false);
                                    mTranLogin.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
                                    {
                                        mMask.gameObject.SetActive(true);
                                        mMask.transform.SetAsLastSibling();

                                        InputField inputReCommend = mTranLogin.Find("recommend_number").GetComponent<InputField>();
                                        // A non-empty code is bound to the new user id and the
                                        // game is entered only on code 1. On failure the message
                                        // is shown and the mask hidden so the user can retry. An
                                        // empty code skips binding.
                                        if (!string.IsNullOrEmpty(inputReCommend.text))
                                        {
                                            tos_default jsonReferral = tos_default.New();
                                            jsonReferral.AddUserId();
                                            jsonReferral.AddReferralCode(inputReCommend.text);
                                            toc_default<string> tocReferral = ServerManager.Instance.Post<string>(ServerUrl.BindingReferralCode, jsonReferral);
                                            if (tocReferral != null && tocReferral.Code == 1)
                                            {
                                                Debug.LogWarning("推荐码成功输入，将享受优惠");
                                                StartCoroutine(TEnterGame());
                                            }
                                            else
                                            {
                                                TipServer.Create().SetMsg(null == tocReferral ? "网络请求失败" : tocReferral.Message);
                                                mMask.gameObject.SetActive(false);
                                            }
                                        }
                                        else
                                        {
                                            SoundManager.instance.PlayShort("button_down");

                                            PopUIManager.Close(PopEnum.YesNo);

                                            StartCoroutine(TEnterGame());
                                        }
                                    });
                                }
                                else
                                {
                                    StudentInfo.Get().InitData(toc.Data);
                                    PrefsPort.SetAutoLoginPhone(inputPhone.text);
                                    StartCoroutine(TEnterGame());
                                }

                            });
                        });
                    }
                    else
                    {
                        StartCoroutine(TEnterGame());
                    }
                }
                else
                {
                    TipServer.Create().SetMsg(null == toc ? "网络请求失败" : toc.Message);
                    mMask.gameObject.SetActive(false);
                }

            });
        }

        // When the contract has not been accepted, the contract popup is opened on top of the
        // login UI. Auto-login requires acceptance, so this step is never skipped when it is
        // needed.
        if (!isPopContract)
        {
            PopUIManager.Open(PopEnum.Contract);
        }
    }

    /// <summary>
    /// Login mode shows the phone, code and get-code controls; referral mode shows only the
    /// recommend field. The label is the register-and-login text when no phone is given, the login
    /// text when one is given, and the skip text in referral mode.
    /// </summary>
    private void InitLoginUI(Vector3 buttonPosition, Vector3 readPosition, bool isLogin = true, string phone = null)
    {
        mTranLogin.Find("phone_number").gameObject.SetActive(isLogin);
        mTranLogin.Find("phone_accept").gameObject.SetActive(isLogin);
        mTranLogin.Find("get_number").gameObject.SetActive(isLogin);
        mTranLogin.Find("recommend_number").gameObject.SetActive(!isLogin);
        mTranLogin.Find("Button").transform.localPosition = buttonPosition;
        mTranLogin.Find("read").transform.localPosition = readPosition;
        mTranLogin.Find("Button").GetComponentInChildren<Text>().text = isLogin ? string.IsNullOrEmpty(phone) ? "注册并登录" : "登录" : "跳过";
    }

    /// <summary>
    /// Greys out the get-code button and disables its raycast so it cannot be clicked during the
    /// countdown, then restores it.
    /// </summary>
    IEnumerator TDisableVerify()
    {
        Image img = mTranLogin.Find("get_number").GetComponent<Image>();
        Text text = mTranLogin.Find("get_number/Text").GetComponent<Text>();

        img.raycastTarget = false;
        img.color = Color.gray;

        // Counts from 60 down to 0 inclusive, so the countdown lasts 61 one-second steps.
        for (int i = 60; i >= 0; i--)
        {
            text.text = "(" + i + "S)后获取";
            yield return new WaitForSeconds(1);
        }

        text.text = "获取验证码";
        img.raycastTarget = true;
        img.color = Color.white;
    }

    IEnumerator TEnterGame()
    {
        // mInitProgress is reset before the three loads start so that a value left from an earlier
        // entry cannot end the wait below early.
        StudentInfo.Get().mInitProgress = 0;
        StudentInfo.Get().InitFromAndroid_Path();//读取路径数据到内存
        StudentInfo.Get().InitFromAndroid_Reward(); //加载材料
        StudentInfo.Get().InitFromAndroid_GameData(); //加载材料
        // Polls once per frame until mInitProgress reaches 3.
        while (3 > StudentInfo.Get().mInitProgress)
        {
            yield return new WaitForEndOfFrame();
        }
        StudentInfo.Get().UpdateGameBuyState(false);
        // Guests and the Dad game type open the two-pack scene, and the Son type opens the
        // three-pack scene. Any other type only logs an error and stays put, but the
        // course-selection check below still runs.
        if (StudentInfo.Get().userid == -1 || PrefsPort.GetGameType() == (int)PlayGame.Dad)
        {
            SceneManager.Get().OpenScene(SceneBaseEnum.Twopack);
        }
        else if (PrefsPort.GetGameType() == (int)PlayGame.Son)        //直接进入到三件套界面
        {
            SceneManager.Get().OpenScene(SceneBaseEnum.Threepack);
        }
        else
        {
            Debug.LogError("GameType = 0");
        }
        Debug.Log("++++++++++++++StudentInfo.Get().name:" + StudentInfo.Get().name);
        // Guests see course selection only while the "touries" PlayerPrefs key is absent.
        // Registered users see it when guidePage equals 1.
        if (StudentInfo.Get().userid == -1)
        {
            if (!PlayerPrefs.HasKey("touries"))
            {
                PopUIManager.Open(PopEnum.CourseSelect);
            }
        }
        else
        {
            if (StudentInfo.Get().guidePage == 1)
            {
                PopUIManager.Open(PopEnum.CourseSelect);
            }
        }
    }

    IEnumerator TOpenProvisionUrl()
    {
        string url = "http://api.example/userinfo/serviceruleV2.html";
        WWW www = new WWW(url);
        // A download error is logged and the coroutine stops before any provision overlay is
        // built.
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(www.error);
            yield break;
        }
        Global.Get().KillProvision();
        // Builds a full-screen half-transparent mask topped by an invisible full-screen button.
        // Any tap on it plays a sound and calls KillProvision.
        Image imgMask = UguiMaker.newImage("mask_provision", this.transform, "public", "white");
        imgMask.rectTransform.sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
        imgMask.color = new Color(0, 0, 0, 0.5f);

        Button btnShowWebView = UguiMaker.newButton("WebView", imgMask.transform, "online_sprite", "icon_back_nor");
        btnShowWebView.transition = Selectable.Transition.None;
        btnShowWebView.image.rectTransform.sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
        btnShowWebView.image.color = Color.clear;

        btnShowWebView.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayShort("button_down");
            Global.Get().KillProvision();
        });


    }

    /// <summary>
    /// Strings shorter than 11 characters are rejected. Otherwise the number is accepted if any of
    /// the three patterns matches; for example "13012345678" matches the first pattern.
    /// </summary>
    private bool CheckPhoneNumber(string phone_number)
    {
        if (phone_number.Length < 11)
        {
            return false;
        }
        else
        {
            //验证中国电信手机号
            string pattern1 = @"^1[3578][01379]\d{8}$";
            Regex regex1 = new Regex(pattern1);
            //验证中国联通手机号
            string pattern2 = @"^1[34578][01256]\d{8}";
            Regex regex2 = new Regex(pattern2);
            //验证中国移动手机号
            string pattern3 = @"^(1[012345678]\d{8}|1[345678][012356789]\d{8})$";
            Regex regex3 = new Regex(pattern3);
            if (regex1.IsMatch(phone_number) || regex2.IsMatch(phone_number) || regex3.IsMatch(phone_number))
            {

                return true;
            }
            else
            {
                return false;
            }

        }

    }


    /// <summary>
    /// Joins the paths into one log entry, each followed by a newline.
    /// </summary>
    void DebugStrings(string[] paths)
    {
        string output = string.Empty;

        for (int i = 0; i < paths.Length; ++i)
            output += (paths[i] + "\n");

        Debug.Log(output);
    }

    void Callback(toc_default<string> toc)
    {
        if (toc == null)
        {
            Debug.LogError("Unity  + toc.Data");
        }
        else
        {
            Debug.LogError("Unity " + toc.Data);
        }
    }

    /// <summary>
    /// Needs a non-empty phone field, then asks the server asynchronously to send a code, with
    /// Callback_SendVerifyCode handling the reply.
    /// </summary>
    void Callback_Clk_VerifyCode()
    {
        SoundManager.instance.PlayShort("进去");
        Debug.LogError("Callback_Clk_VerifyCode()");
        InputField inputPhone = mTranLogin.Find("phone_number").GetComponent<InputField>();
        if (string.IsNullOrEmpty(inputPhone.text))
        {
            TipServer.Create().SetMsg("请填写电话号码");
            return;
        }

        ServerManager.Instance.PostAsync(ServerUrl.SendVerifyCode, tos_default.New().AddPhone(inputPhone.text), Callback_SendVerifyCode);
    }

    /// <summary>
    /// Only when the server returns code 1 does this request the code check and start the
    /// countdown. Any other code shows the server's message and leaves the button usable.
    /// </summary>
    void Callback_SendVerifyCode(string data)
    {
        Debug.LogError("Callback_SendVerifyCode()");
        toc_default<string> toc = JsonManager.Json2Object<toc_default<string>>(data);
        if (toc.Code != 1)
        {
            TipServer.Create().SetMsg(toc.Message);
            return;
        }

        InputField inputPhone = mTranLogin.Find("phone_number").GetComponent<InputField>();
        // The phone field is read again here, so its current text is what gets sent.
        ServerManager.Instance.GetAsync(ServerUrl.VerifyCode, tos_default.New().AddPhone(inputPhone.text), Callback_VerifyCode);
        StartCoroutine(TDisableVerify());
    }

    /// <summary>
    /// Before checking toc.Code, makes a blocking phone lookup (when the reply carries data) to set the
    /// button text: codes 1 or 5 mean an existing account, so it reads "login".
    /// </summary>
    void Callback_VerifyCode(string data)
    {
        Debug.LogError("Callback_VerifyCode()");
        toc_default<string> toc = JsonManager.Json2Object<toc_default<string>>(data);
        // Data carries a JSON string that is parsed a second time. When Data is null, the phone
        // lookup is skipped and isRegistered stays false.
        toc_verifycode verify = null == toc.Data ? null : JsonManager.Json2Object<toc_verifycode>(toc.Data);
        bool isRegistered = false;
        // The lookup uses the phone returned by the server, not the text typed into the field.
        toc_default<toc_login> tocPhone = null == verify ? null : ServerManager.Instance.Get<toc_login>(ServerUrl.VerifyPhone, tos_default.New().AddPhone(verify.Phone).AddMachineId());
        if (tocPhone != null)
        {
            if (tocPhone.Code == 1 || tocPhone.Code == 5)
            {
                isRegistered = true;
            }
        }

        mTranLogin.Find("Button").GetComponentInChildren<Text>().text = isRegistered ? "登录" : "注册并登录";
        if (toc.Code == 1)
        {
            Debug.Log("获取验证码");
        }
        else
        {
            TipServer.Create().SetMsg(toc.Message);
            return;
        }
    }
}
