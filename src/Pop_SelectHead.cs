/*
 * An avatar picker with six slots named 0 to 5 under right/layout and a shared frame marker. The
 * choice is kept only in the sprites: the slot whose Image shows edit_head_select is the picked
 * avatar. Open marks StudentInfo's current head, PopSelectHeadItem.ClkHead changes the mark, and
 * ClkSave reads it back and hands the index to the ModifyInfo popup.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 选择头像
/// </summary>
public class PopSelectHeadCtl : PopBase {

    public override void Open() {
        transform.Find("left/head").GetComponent<Image>().sprite = ResManager.GetSprite("online_sprite", $"head{StudentInfo.Get().headTexture}");
        for (int i = 0; i < 6; i++) {
            Transform trans = transform.Find("right/layout/" + i);

            // The frame is moved onto the current head's slot; Open does not change whether the
            // frame is active.
            if (i == StudentInfo.Get().headTexture) {
                Transform trans_select = transform.Find("right/layout/frame");
                trans_select.transform.localPosition = trans.localPosition;
                trans.Find("Image").GetComponent<Image>().sprite = ResManager.GetSprite("online_sprite", "edit_head_select");
            } else {
                trans.Find("Image").GetComponent<Image>().sprite = ResManager.GetSprite("online_sprite", "edit_head_unselect");
            }
        }
    }
    public override void Close() {
        Destroy(gameObject);
    }
    public void ClkClose() {
        SoundManager.instance.PlayShort("开关切换驾驶舱1");
        PopUIManager.Close(PopEnum.SelectHead);
    }

    public void ClkSave() {
        SoundManager.instance.PlayShort("进去");

        int temp_index = -1;
        for (int i = 0; i < 6; i++) {
            Image image = transform.Find("right/layout/" + i + "/Image").GetComponent<Image>();
            // If several slots were marked the last would win, but Open and ClkHead leave at most
            // one slot marked.
            if (image.sprite.name.Contains("edit_head_select")) {
                temp_index = i;
            }
        }
        // -1 means no slot is marked, and then nothing is passed on. Saving changes only the
        // ModifyInfo popup's temp_head and this preview, not StudentInfo.
        if (temp_index != -1) {
            PopModifyInfoCtl p = PopUIManager.Get(PopEnum.ModifyInfo) as PopModifyInfoCtl;
            p.temp_head = temp_index;
            p.FlushHead();
            transform.Find("left/head").GetComponent<Image>().sprite = ResManager.GetSprite("online_sprite", $"head{temp_index}");
        }


    }

}

/// <summary>
/// 选择头像
/// </summary>
public class PopSelectHeadItem : MonoBehaviour {

    /// <summary>
    /// 0-5返回索引
    /// </summary>
    public void ClkHead(int index) {
        SoundManager.instance.PlayShort("inputnumclick");

        bool select = false;
        if (transform.Find("Image").GetComponent<Image>().sprite.name.Contains("edit_head_select")) {
            select = true;
        }
        // Clicking a marked slot unmarks every slot and hides the frame; clicking an unmarked one
        // marks only the slot at index. For example, with slot 2 marked, clicking 2 clears all
        // slots, and clicking 4 moves the mark and the frame to 4.
        select = !select;

        if (select) {
            for (int i = 0; i < 6; i++) {
                // Slots are found by name under the parent, while the frame follows this item, so
                // the index argument must equal this slot's name.
                Image image = transform.parent.Find(i + "/Image").GetComponent<Image>();

                if (i == index) {
                    image.sprite = ResManager.GetSprite("online_sprite", "edit_head_select");
                    Transform trans = transform.parent.Find("frame");
                    trans.transform.localPosition = transform.localPosition;
                    trans.gameObject.SetActive(true);
                } else {
                    image.sprite = ResManager.GetSprite("online_sprite", "edit_head_unselect");
                }

            }
        } else {

            Transform trans = transform.parent.Find("frame");
            trans.gameObject.SetActive(false);
            for (int i = 0; i < 6; i++) {
                Image image = transform.parent.Find(i + "/Image").GetComponent<Image>();
                image.sprite = ResManager.GetSprite("online_sprite", "edit_head_unselect");
            }
        }
    }
}
