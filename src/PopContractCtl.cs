/*
 * Shows the user agreement popup that must be accepted before playing. The Toggle callback copies
 * the toggle state into isAgreed, and ClkYes only saves the accepted flag through PrefsPort and
 * closes when that is true. Declining quits the application. The two look buttons open the
 * agreement pages as further popups.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PopContractCtl : PopBase
{
    /// <summary>
    /// Starts false, so tapping yes before touching the toggle always shows the tip.
    /// </summary>
    bool isAgreed = false;
    void Start()
    {

    }
    
    public void ClkLook()
    {
        SoundManager.instance.PlayShort(SoundEnum.进去);
        PopUIManager.Open(PopEnum.UserAccount);
    }

    public void ClkLookProtect()
    {
        SoundManager.instance.PlayShort(SoundEnum.进去);
        PopUIManager.Open(PopEnum.UserAccountProtect);
    }

    public void ClkNo()
    {
        Debug.LogError("ClkNo()");
        Application.Quit();
    
    }

    public void ClkYes()
    {
        // The flag is saved before closing, so acceptance is recorded even though the popup is
        // then destroyed.
        if (isAgreed)
        {
            Debug.LogError("ClkYes()");
            SoundManager.instance.PlayShort(SoundEnum.进去);
            PrefsPort.SetIsPopContract(true);
            ClkClose();
        }
        else
        {
            TipServer.Create().SetMsg("小朋友！请认真阅读协议，并勾选同意后，再尝试进入游戏");
        }
    }

    public void ClkToggle(bool isOn)
    {
        // Ignores the isOn argument and reads the first Toggle found under this popup instead.
        isAgreed = transform.GetComponentInChildren<Toggle>().isOn;
        Debug.LogError(isAgreed);
    }

    public override void Open()
    {

    }

    public override void Close()
    {
        Destroy(gameObject);
    }

    public void ClkClose()
    { 
        PopUIManager.Close(PopEnum.Contract);
    }
    /// <summary>
    /// Searches the whole scene by name, so it removes any existing "mask_provision" object,
    /// keeping at most one overlay.
    /// </summary>
    private void KillProvision()
    {
        GameObject go = GameObject.Find("mask_provision");
        if (null != go)
            Destroy(go.gameObject);
    }
    IEnumerator TOpenProvisionUrl()
    {
        string url = "http://api.example/userinfo/serviceruleV2.html";
        WWW www = new WWW(url);
        yield return www;
        // The overlay is built only after a successful request; on error it is just logged.
        if (!string.IsNullOrEmpty(www.error))
            Debug.LogError(www.error);
        else
        {
            KillProvision();
            Image screenfill = UguiMaker.newImage("mask_provision", transform, "public", "white", true, LoadResourcesEnum.Ab);
            screenfill.rectTransform.sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
            screenfill.color = new Color(0, 0, 0, 0.5f);

            Button WebView = UguiMaker.newButton("WebView", screenfill.transform, "online_sprite", "icon_back_nor", LoadResourcesEnum.Ab);
            WebView.transition = Selectable.Transition.None;
            WebView.image.rectTransform.sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
            WebView.image.color = Color.clear;
            // The full-screen invisible button makes a tap anywhere on the overlay remove it.
            WebView.onClick.AddListener(() => { KillProvision(); });
        }
    }
}
