/*
 * Shows a free gift's image under a course title chosen by the shop's current age id. Flush sets
 * the title, shows the loading indicator and disables the save button, then DownLoadImg fetches
 * fg.ImgURL. Whether the download succeeds or fails, DownLoadImg hides the loading indicator and
 * enables the button again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PopGoodsStationery : PopBase
{
    public RawImage m_rawImage;
    public Text m_TitleTxt;
    public void Flush(FreeGift fg)
    {
        Debug.Log("index    :" + ShopCtl.instance.curAgeId);
        switch (ShopCtl.instance.curAgeId)
        {
            case 0:
                m_TitleTxt.text = "奇米儿童数学-L0启蒙课程";
                break;
            case 1:
                m_TitleTxt.text = "奇米儿童数学-L1基础课程";
                break;
            case 2:
                m_TitleTxt.text = "奇米儿童数学-L2进阶课程";
                break;
            case 3:
                m_TitleTxt.text = "奇米儿童数学-完整包课程";
                break;
            // Age ids other than 0 to 3 leave the title text as it was.
            default:
                break;
        }
        Global.Get().ShowLoading();
        gameObject.transform.Find("panel/savebutton").GetComponent<Button>().enabled = false;
        StartCoroutine(DownLoadImg(fg));
    }

    IEnumerator DownLoadImg(FreeGift fg)
    {
        string imgUrl = fg.ImgURL;
        WWW www = new WWW(imgUrl);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            m_rawImage.texture = www.texture;
            // SetNativeSize resizes the RawImage to the downloaded texture's pixel size.
            m_rawImage.SetNativeSize();
        }
        else
        {
            Debug.LogError(www.error + "/niconHttp = " + imgUrl);
        }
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
        PopUIManager.Close(PopEnum.GoodsStationery);
    }
}
