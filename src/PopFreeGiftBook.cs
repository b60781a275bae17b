/*
 * Shows a free gift book popup: Flush sets the title from the current shop item id, disables the
 * save button and starts a coroutine that creates one image slot per URL in the gift's
 * semicolon-separated list. The coroutine then downloads each image in turn and sizes the grid.
 * The loading indicator and the disabled save button stay in place until every download has
 * finished or failed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;

public class PopFreeGiftBook : PopBase
{
    public GameObject m_ImgPre;
    public Transform m_ImgTrans;
    public Text m_TitleTxt;
    public void Flush(FreeGift fg)
    {
        Global.Get().ShowLoading();
        gameObject.transform.Find("panel/savebutton").GetComponent<Button>().enabled = false;
        Debug.Log("index: " + ShopCtl.instance.mGoodsInfo.Id);
        // Ids 1 to 4 pick a title; any other id leaves the title text as it was.
        switch (ShopCtl.instance.mGoodsInfo.Id)
        {
            case 1: m_TitleTxt.text = "儿童数学认知潜能开发丛书L0阶段全本"; break;
            case 2: m_TitleTxt.text = "儿童数学认知潜能开发丛书L1阶段全本"; break;
            case 3: m_TitleTxt.text = "儿童数学认知潜能开发丛书L2阶段全本"; break;
            case 4: m_TitleTxt.text = "儿童数学认知潜能开发丛书L0,L1,L2阶段全本"; break;
            default: break;
        }
        StartCoroutine(DownLoadImg(fg));
    }

    private IEnumerator DownLoadImg(FreeGift fg)
    {
        // Splitting on ';' gives one slot per entry, so a trailing semicolon would add an empty
        // URL and an extra slot.
        string[] imgUrl = fg.ImgURL.Split(';');

        for (int i = 0; i < imgUrl.Length; i++)
        {
            GameObject nGameobj = GameObject.Instantiate(m_ImgPre);
            nGameobj.SetActive(true);
            // The false flag keeps each copy's local layout values instead of converting them to
            // world space.
            nGameobj.transform.SetParent(m_ImgTrans, false);
            nGameobj.transform.localScale = Vector3.one;
            nGameobj.transform.localPosition = Vector3.zero;
        }
        // The template is hidden after the copies are made, and the copies are made active, so
        // they are the visible slots.
        m_ImgPre.SetActive(false);

        RawImage[] rawImages = m_ImgTrans.GetComponentsInChildren<RawImage>();
        // Downloads run one after another; image i goes into the i-th RawImage found under
        // m_ImgTrans, and a failed download leaves that slot without a texture.
        for (int i = 0; i < imgUrl.Length; i++)
        {
            WWW www = new WWW(imgUrl[i]);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                rawImages[i].texture = www.texture;
            }
            else
            {
                Debug.LogError(www.error + "/niconHttp = " + imgUrl[i]);
            }
        }
        // Two images per row, 370 units per row: 5 URLs give Ceiling(2.5) = 3 rows and a height of
        // 1110.
        int rows = (int)System.Math.Ceiling(imgUrl.Length / 2m);
        m_ImgTrans.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, rows * 370);
        Global.Get().HideLoading();
        gameObject.transform.Find("panel/savebutton").GetComponent<Button>().enabled = true;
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
        PopUIManager.Close(PopEnum.FreeGiftBook);
    }

}
