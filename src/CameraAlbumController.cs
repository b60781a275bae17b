/*
 * Connects Unity script code to native iOS functions that are imported from "__Internal". Public
 * methods forward requests for the album, WeChat sharing, WeChat and Alipay payment, the mini
 * program jump and opening WeChat to native code. Private methods that take one string receive
 * results and pass them on to event delegates, to the Global singleton or to on-screen tips. Awake
 * stores the component in the static instance. Two routines write a PNG file into
 * persistentDataPath and then hand its path to native code: SavePic does this for a given texture,
 * and CaptureScreen for the current rendered frame.
 */
using LitJson;
using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;


public class CameraAlbumController : MonoBehaviour
{

    /// <summary>
    /// Has only a private setter and is never assigned in this class; the UUID callback writes to
    /// Global.instance instead.
    /// </summary>
    public string UUID_IOS
    {
        get; private set;
    }

    /// <summary>
    /// Each extern binds by entry point to a function linked into the iOS app, and each returns
    /// void, so no native result comes back through these calls directly.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "IOS_OpenCamera")]
    extern static void IOS_OpenCamera();
    [DllImport("__Internal", EntryPoint = "IOS_OpenAlbum")]
    extern static void IOS_OpenAlbum();

    /// <summary>
    /// Set only by HttpGetTexture once its request has been sent and the data loaded.
    /// </summary>
    [HideInInspector]
    public Texture2D curTex2D;

    /// <summary>
    /// Assigned in Awake with no duplicate check, so the component that ran Awake last replaces any
    /// earlier one.
    /// </summary>
    public static CameraAlbumController instance;

    public Action<string> UpLoadEvent;

    public Action<string> WeChatPayCallback;

    public Action<string> ApiPayiOSCallback;

    private void Awake()
    {
        instance = this;
    }


    [DllImport("__Internal", EntryPoint = "SavePhoto")]
    extern static void SavePhoto(string readAddr);

    [DllImport("__Internal", EntryPoint = "clkSkipProgram")]
    extern static void clkSkipProgram();

    [DllImport("__Internal", EntryPoint = "_getUUIDInKeychain")]
    extern static void _getUUIDInKeychain();

    [DllImport("__Internal", EntryPoint = "getDeviceModel")]
    extern static void getDeviceModel();

    [DllImport("__Internal", EntryPoint = "getUserAgent")]
    extern static void getUserAgent();

    [DllImport("__Internal", EntryPoint = "iOSWeChatPay")]
    extern static void iOSWeChatPay(string appid, string partnerId, string prepayId, string nonceStr, string timeStamp, string sign);

    [DllImport("__Internal", EntryPoint = "iOSApiPay")]
    extern static void iOSApiPay(string orderString);

    [DllImport("__Internal", EntryPoint = "weChatShare")]
    extern static void weChatShare(string imgPath);

    [DllImport("__Internal", EntryPoint = "getDeviceVolume")]
    extern static void getDeviceVolume();

    [DllImport("__Internal", EntryPoint = "openWeixin")]
    extern static void openWeixin();

    public void GetiOSDeviceInfo()
    {
        Debug.Log("获取ios设备信息");
    }

    /// <summary>
    /// Not called from the C# here; it joins the bare file name with persistentDataPath, so "a.jpg"
    /// becomes persistentDataPath + "/a.jpg", and passes that to UpLoadEvent only when a handler is
    /// attached.
    /// </summary>
    private void Message(string fileName)
    {
        string path = Application.persistentDataPath + "/" + fileName;
        if (UpLoadEvent != null)
            UpLoadEvent(path);
    }

    private void SavePhotoMessage(string result)
    {
        Debug.Log("保存二维码回调" + result);
        TipServer.Create().SetMsg("已保存");
    }

    private void CopyMessage(string result)
    {

        Debug.Log("复制文本回调" + result);
        TipServer.Create().SetMsg("已复制");

    }

    /// <summary>
    /// Passes the raw result string on unchanged; the null check keeps a callback that arrives with
    /// no subscriber from throwing.
    /// </summary>
    private void iOSWeChatPayCallback(string result)
    {
        Debug.Log("微信支付回调" + result);
        if (WeChatPayCallback != null)
            WeChatPayCallback(result);
    }

    private void iOSApiPayCallback(string result)
    {
        Debug.Log("ios支付宝支付回调:" + result);
        if (ApiPayiOSCallback != null)
            ApiPayiOSCallback(result);
    }


    /// <summary>
    /// The 128x128 size is only a starting size, because LoadImage resizes the texture to match the
    /// downloaded image.
    /// </summary>
    IEnumerator HttpGetTexture(string url)
    {
        UnityWebRequest request = UnityWebRequest.GetTexture(url);
        yield return request.Send();
        Texture2D tex = new Texture2D(128, 128);
        tex.LoadImage(request.downloadHandler.data);
        curTex2D = tex;
    }

    /// <summary>
    /// Reacts only when the result is "0", by telling the user to install WeChat first; any other
    /// value is ignored.
    /// </summary>
    void CallBackProgram(string result)
    {

        if (result.ToString() == "0")
        {
            TipServer.Create().SetMsg("请先安装微信");
            return;
        }
    }

    private void GetUUIDCallBack(string result)
    {
        Debug.Log("IOS   UUID:  " + result);
        Global.instance.UUID_IOS = result;
    }

    /// <summary>
    /// Stores the string, then posts the user id, system "ios" and machine id to UpdateUserMachine.
    /// The reply is read straight from the Post return value, and only a non-null reply with Code 1
    /// counts as success.
    /// </summary>
    private void GetUGIOSCallBack(string ug)
    {
        Debug.Log("IOS   ug:  " + ug);
        Global.instance.UG_IOS = ug;

        toc_default<tos_default> get_tos = ServerManager.Instance.Post<tos_default>(ServerUrl.UpdateUserMachine
            , tos_default.New().AddUserId().AddSystem("ios").AddMachineId());

        if (get_tos != null && get_tos.Code == 1)
        {
            Debug.Log("设备信息更新成功");
        }
        else
            Debug.Log("更新设备信息失败");
    }

    private void GetModelCallBack(string model)
    {
        Debug.Log("IOS   model:  " + model);
        Global.instance.Model_IOS = model;
    }

    
    /// <summary>
    /// 微信分享
    /// </summary>
    public void TestWeChatShare()
    {
        // Shares the bundled icon.png from streamingAssetsPath rather than a generated image.
        Debug.Log("测试微信分享path:" + System.IO.Path.Combine(Application.streamingAssetsPath, "icon.png"));
        weChatShare(System.IO.Path.Combine(Application.streamingAssetsPath, "icon.png"));
    }

    public void WeChatShare(string path)
    {
        weChatShare(path);

    }

    public void GetDeviceVolume()
    {
        getDeviceVolume();
    }

    /// <summary>
    /// 主动调出微信
    /// </summary>
    public void WeChatPayToiOS(string appid, string partnerId, string prepayId, string nonceStr, string timeStamp, string sign)
    {
        // Logs all six payment fields joined by "/" before they are passed to native code
        // unchanged.
        Debug.Log("ios 微信支付数据: " + appid + "/" + partnerId + "/" + prepayId + "/" + nonceStr + "/" + timeStamp + "/" + sign);
        iOSWeChatPay(appid, partnerId, prepayId, nonceStr, timeStamp, sign);
    }

    public void ApiPayToiOS(string orderString)
    {
        Debug.Log("ios 支付宝请求数据:" + orderString);
        iOSApiPay(orderString);
    }

    /// <summary>
    /// 上传图片
    /// </summary>
    public void OpenTakePhoto()
    {
        IOS_OpenAlbum();
    }

    /// <summary>
    /// 跳转微信小程序
    /// </summary>
    public void ClkSkipWeChatProgram()
    {
        Debug.Log("WeChat Program");
        clkSkipProgram();
    }

    public void OpenWeiXin()
    {
        Debug.Log("打开微信");

        openWeixin();
    }

    /// <summary>
    /// StartCoroutine runs SavePic's first step at once, so the file is written and native
    /// SavePhoto is called before this method returns.
    /// </summary>
    public void SavePhoto(Texture2D texture2D)
    {
        StartCoroutine(SavePic(texture2D));
    }

    IEnumerator SavePic(Texture2D txt2D)
    {
        byte[] file = txt2D.EncodeToPNG();
        // The file name is fixed, and FileInfo.Create truncates an existing file, so each save
        // overwrites the previous image.
        System.IO.FileInfo fileInfo = new System.IO.FileInfo(Application.persistentDataPath + "/二维码.png");
        System.IO.Stream sw = fileInfo.Create();
        sw.Write(file, 0, file.Length);
        sw.Close();
        sw.Dispose();
        SavePhoto(Application.persistentDataPath + "/二维码.png");
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Must be started as a coroutine. Waiting for the end of the frame lets ReadPixels copy the
    /// fully rendered screen; for example, a 1080x1920 screen gives a 1080x1920 RGB24 texture with
    /// no mipmaps.
    /// </summary>
    public IEnumerator CaptureScreen()
    {
        string ssname = "奇米截图.png";
        string sspath = System.IO.Path.Combine(Application.persistentDataPath + "/", ssname);
        // Removes an earlier screenshot with the same name before the new capture is taken.
        if (System.IO.File.Exists(sspath))
        {
            System.IO.File.Delete(sspath);
            Debug.Log(ssname + " deleted first!");
        }
        yield return new WaitForEndOfFrame();
        Texture2D texture1 = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        texture1.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture1.Apply();
        // Yields one more frame before encoding; the texture is destroyed straight after, because
        // only the PNG bytes are written.
        yield return 0;
        byte[] bytes = texture1.EncodeToPNG();
        Destroy(texture1);
        System.IO.File.WriteAllBytes(sspath, bytes);
        Debug.Log("微信分享path:" + sspath);
        weChatShare(sspath);
    }
}
