/*
 * Shows the purchase-success screen. Init takes the paid price and Flush writes it into the price
 * label, while both the back and finish buttons reopen the shop scene. Saving the QR code encodes
 * the RawImage's texture as a PNG in the persistent data path, then passes that file path to the
 * Android bridge under the "saveQRCode" key. The copy button sends a fixed string under
 * "copyCont".
 */
using UnityEngine.UI;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BuyCourseSuccessCtrl : SceneBase {

    public Button m_BackBtn;      //返回
    public Button m_FinishBtn;      //完成

    public Button m_SaveQRCodeBtn;      //保存二维码
    public Button m_CopyBtn;            //复制文本

    public Text m_PriceTxt;
    public RawImage m_QRCore;         //二维码


    public BuyCourseSuccessCtrl()
    {

    }

    void Start()
    {
        gameObject.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
        // The background keeps a 2.1675:1 width-to-height ratio against the screen height. For
        // example, a height of 750 gives a width of about 1625.6.
        gameObject.transform.Find("bg").GetComponent<RectTransform>().sizeDelta = new Vector2(2.1675f * Common.gHeight, Common.gHeight);
        m_BackBtn.onClick.AddListener(ClkBack);
        m_FinishBtn.onClick.AddListener(ClkBack);

        m_SaveQRCodeBtn.onClick.AddListener(ClkSaveQRCode);
        m_CopyBtn.onClick.AddListener(OnClkCopy);
    }


    /// <summary>
    /// args[0] must be the paid price as a string; the cast throws if it is any other type.
    /// </summary>
    public override void Init(params object[] args)
    {
        string payPrice = (string)args[0];

        Flush(payPrice);
    }

    public void Flush(string payPrice)
    {
        m_PriceTxt.text = "已支付￥"+payPrice;
    }


    void ClkBack()
    {
        SceneManager.Get().OpenScene(SceneBaseEnum.Shop);
    }

    void ClkSaveQRCode()
    {
        Debug.Log("保存二维码");
        SavePhoto(m_QRCore.texture as Texture2D);
    }

    public void SavePhoto(Texture2D texture2D)
    {
        StartCoroutine(SavePic(texture2D));
    }

    public void OnClkCopy()
    {
        Debug.Log("复制文本");
        AndroidDataCtl.DoFromMainArr("copyCont","kimikids-youyou");
    }

    IEnumerator SavePic(Texture2D txt2D)
    {
        // The PNG is fully written and the stream closed before the coroutine yields, so the file
        // exists on disk when the bridge call is made.
        byte[] file = txt2D.EncodeToPNG();
        FileInfo fileInfo = new FileInfo(Application.persistentDataPath + "/二维码.png");

        Stream sw = fileInfo.Create();
        sw.Write(file, 0, file.Length);
        sw.Close();
        sw.Dispose();
        var path = Path.Combine(Application.persistentDataPath, "二维码.png");
 
        // The native save call runs only after the current frame has finished rendering.
        yield return new WaitForEndOfFrame();
        AndroidDataCtl.DoFromMainArr("saveQRCode",path);

    }
}
