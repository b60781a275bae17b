/*
 * Fills an order summary row from an OrderMsg and its free gifts, then downloads the package
 * picture in a coroutine and puts it on the RawImage once it arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ordered course package: title, price, number of lessons, gifts and its picture.
/// </summary>
public class GoodsOrderItem : MonoBehaviour
{
    public Text m_TitleTxt;
    public Text m_PriceTxt;
    public Text m_CourseNumTxt;
    public Text m_GiftTxt;
    public RawImage m_HeadImg;

    public void SetContent(OrderMsg om, List<FreeGift> gifts)
    {
        m_TitleTxt.text = om.titleDescripe;
        m_PriceTxt.text = "￥" + om.price;
        m_CourseNumTxt.text = "共" + om.courseNum + "节课";
        // Gift titles are joined with the Chinese enumeration comma, so two gifts give "A、B" and
        // an empty list gives an empty string.
        m_GiftTxt.text = string.Join("、", gifts.ConvertAll(g => g.Title).ToArray());
        StartCoroutine(TLoadHead(om.headImgUrl));
    }

    IEnumerator TLoadHead(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            m_HeadImg.texture = www.texture;
        }
        else
        {
            Debug.LogError(www.error + "\n" + url);
        }
    }
}
