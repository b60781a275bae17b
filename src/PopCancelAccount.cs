/*
 * Shows the account cancellation popup: it stretches itself to the screen size, treats the sprite
 * of the "plane/agree" image as a checkbox, and only forwards the cancellation request to the
 * Android side once that box is ticked. Otherwise it shows a tip asking the user to read and
 * confirm.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopCancelAccount : PopBase
{
    void Start()
    {
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
    }

    public void ClkAgree()
    {
        SoundManager.instance.PlayShort(SoundEnum.进去);
        Image img = transform.Find("plane/agree").GetComponent<Image>();

        // The checked state is stored only in the sprite, so the check and the toggle both depend
        // on the unselected sprite name containing "unselect".
        if (img.sprite.name.Contains("unselect"))
            img.sprite = ResAb.LoadSprite("online_sprite", "edit_radio_select");
        else
            img.sprite = ResAb.LoadSprite("online_sprite", "edit_radio_unselect");
    }

    public void ClkTakePhone()
    {
        SoundManager.instance.PlayShort(SoundEnum.button_down);
        

        Image img = transform.Find("plane/agree").GetComponent<Image>();
        // Reads the same sprite name as ClkAgree, so the request goes out only while the select
        // sprite is shown.
        if (img.sprite.name.Contains("unselect"))
            TipServer.Create().SetMsg("请阅读了解风险，并点选确定");
        else
             AndroidDataCtl.DoFromMainArr("CancelAccountTakePhone","4000000000");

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
        SoundManager.instance.PlayShort(SoundEnum.button_down);
        PopUIManager.Close(PopEnum.CancelAccount);

    }
}
