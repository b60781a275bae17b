/*
 * Tip popup: SetMsg puts the text into the child "Text" and records whether closing should also
 * trigger a return. Start scales the popup in and starts a frame animation on the "RawImage"
 * child. Both buttons end in CloseTip, which closes the popup through PopUIManager and, if
 * flagged, calls TopTitleCtl's return handler.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class PopTipCtl : PopBase
{
    public string m_text;
    bool isTimeOut;
    /// <summary>
    /// Eased scale from 0 to 1 over about a third of a second, then the animation starts.
    /// </summary>
    private IEnumerator Start()
    {
        for (float i = 0; i < 1; i += Time.deltaTime * 3)
        {
            transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, Mathf.Sin(i * Mathf.PI * 0.5f));
            yield return new WaitForEndOfFrame();
        }
        transform.localScale = Vector3.one;

        SpriteFrame frame = gameObject.transform.Find("RawImage").GetComponent<SpriteFrame>();
        frame.SetData("online_sprite", "sleep_animation_", 0, 16, 8);
    }

    public void SetMsg(string text, bool tipTimeOut = false)
    {
        isTimeOut = tipTimeOut;
        m_text = text;
        transform.Find("Text").GetComponent<Text>().text = text;
    }

    public void ClkOK()
    {
        SoundManager.instance.PlayShort("button_down");
        CloseTip();
    }

    public void ClkClose()
    {
        SoundManager.instance.PlayShort("开关切换驾驶舱1");
        CloseTip();
    }

    /// <summary>
    /// The popup is closed first; then, only when SetMsg was given tipTimeOut true,
    /// TopTitleCtl.instance.OnClkReturn is called.
    /// </summary>
    public void CloseTip()
    {
        PopUIManager.Close(PopEnum.PopTip);
        if (isTimeOut)
        {
            TopTitleCtl.instance.OnClkReturn();
        }
    }

    public override void Open()
    {

    }

    public override void Close()
    {
        Destroy(gameObject);
    }
}
