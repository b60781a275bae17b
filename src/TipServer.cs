using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short text tip on top of everything that goes away after 2 seconds.
/// </summary>
public class TipServer : MonoBehaviour
{
    Text mText;

    public static TipServer Create()
    {
        Image bg = UguiMaker.newImage("TipServer", Global.instance.mCanvasTop, "public", "white");
        bg.rectTransform.sizeDelta = new Vector2(800, 80);
        bg.color = new Color(0, 0, 0, 0.7f);
        bg.raycastTarget = false;
        bg.transform.SetAsLastSibling();

        TipServer tip = bg.gameObject.AddComponent<TipServer>();
        tip.mText = UguiMaker.newTextUI("Text", bg.transform);
        tip.mText.rectTransform.sizeDelta = bg.rectTransform.sizeDelta;
        tip.mText.alignment = TextAnchor.MiddleCenter;
        tip.mText.fontSize = 32;
        tip.mText.color = Color.white;
        tip.mText.raycastTarget = false;
        return tip;
    }

    public void SetMsg(string text)
    {
        mText.text = text;
    }

    IEnumerator Start()
    {
        yield return new WaitForSeconds(2);
        Destroy(gameObject);
    }

    /// <summary>
    /// False, with a tip, when there is no network.
    /// </summary>
    public static bool NetAvailable()
    {
        if (!IsConnect.NetAvailable)
        {
            Create().SetMsg("网络连接失败");
        }
        return IsConnect.NetAvailable;
    }
}
