/*
 * Fills one shop listing cell from a toc_data_shoplist record and loads its picture. Flush writes
 * the texts, builds an underline run as wide as the original-price text, picks the layout from
 * ProductTypes, then starts the LoadImg coroutine. LoadImg hides every child while the picture
 * downloads and shows them again once the picture is sized. A click on the background or on the
 * buy button (ClkBuy) opens the goods panel through ShopCtl.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    public RectTransform mRtran;
    public Image mBg;
    public RawImage mUrlPic;
    public Button mBtnBuy;
    public Text mBuyNum;
    public Text mTitle;
    public Text mPrice;
    public Text mOriginalPrice;
    public Text mLine;
    public Text m_Time;
    public toc_data_shoplist mData;
    public Action funcFlushScroll;

    public void Flush(toc_data_shoplist data,List<string> list = null)
    {
        bool m = true;
        Debug.Log("shop itm ID：" + data.Id);
        mData = data;
        mRtran = gameObject.GetComponent<RectTransform>();
        
        // The Button is added to the background at run time if the prefab lacks one, and old
        // listeners are cleared so that calling Flush again on a reused cell does not stack
        // handlers.
        var btn = mBg.gameObject.GetComponent<Button>();
        if (btn == null)
        {
            btn = mBg.gameObject.AddComponent<Button>();
        }
        btn.transition = Selectable.Transition.None;
        
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
        {
            if (TipServer.NetAvailable())
            {
                // When the network check passes, Id 5 goes to the AndroidDataCtl call instead of
                // the goods panel.
                if(mData.Id == 5)
                { AndroidDataCtl.DoFromMainArr("OpenWeChatSmallProgram"); }
                else
                 {
                    Debug.LogError("点击商品");
                    ShopCtl.instance.ShowGoodsPlane(mData);
                  }
            }
            
        });

        mBuyNum.text = data.BuyNum.ToString()+"人付款";
        mTitle.text = mData.Title;
        mOriginalPrice.text = "原价:￥" + mData.OriginalPrice.ToString();
       
        
        // The underline is one "_" measured, then repeated. For example, a 150-unit price text and
        // a 10-unit underscore give Round(15) = 15 underscores.
        mLine.text = "_";
        float lenOri = mOriginalPrice.preferredWidth;
        float lenLine = mLine.preferredWidth;
        int num = (int) Mathf.Round(lenOri / lenLine);
        mLine.text = string.Empty;
        if (m_Time != null)
        {
            
            m_Time.text = "开课日期：" + mData.CurriculaTime;

        }
        for (int i = 0; i < num; i++)mLine.text += "_";
        // Type 0 hides the buy button and shows the buyer count, with a fixed-point price. Type 1
        // hides the count and shows the button. Any other type changes neither.
        switch (data.ProductTypes)
        {
            case 0:
                mBtnBuy.gameObject.SetActive(false);
                mBuyNum.transform.parent.gameObject.SetActive(true);
                mPrice.text = "￥" + mData.Price.ToString("F");
                break;
            case 1:
                mBuyNum.transform.parent.gameObject.SetActive(false);

                mPrice.text = "￥" + mData.Price.ToString() + "<size=32>/</size><size=25>两周</size>";
                mBtnBuy.gameObject.SetActive(true);
                
                // The button reads as already bought only when IsPay is true and Id is not 6.
                if (data.IsPay == m && data.Id != 6)
                {
                    mBtnBuy.transform.Find("Text").GetComponent<Text>().text = "已购买";
                }
                else
                {
                    mBtnBuy.transform.Find("Text").GetComponent<Text>().text = "立即购买";

                }

                
                break;
            default:
                break;
        }

        StartCoroutine(LoadImg());
    }

    public void ClkBuy()
    {
        SoundManager.instance.PlayShort("进去");
        ShopCtl.instance.ShowGoodsPlane(mData);
    }

    IEnumerator LoadImg()
    {
        // Id 6 uses the vertical icon URL. Every other Id uses IconUrl.
        string imgUrl = mData.Id == 6 ? mData.VerticalIconUrl : mData.IconUrl;
        for (int k = 0; k < transform.childCount; k++)
        {
            transform.GetChild(k).gameObject.SetActive(false);
        }
       
        // An empty URL is waited for once, then fails as a picture that cannot be loaded.
        if (mData == null || string.IsNullOrEmpty(imgUrl))
        {
            Debug.Log("IconUrl\n" + mData.IconUrl);
            yield return new WaitForSeconds(0.1f);
        }
       
        var www = new WWW(imgUrl);
       
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            
            switch (mData.ProductTypes)
            {
                case 1:
                    mUrlPic.texture = www.texture;
                    // Width is fixed and height keeps the texture's aspect ratio. A 512x256
                    // texture gives 267 x 133.5.
                    mUrlPic.rectTransform.sizeDelta = new Vector2(267f, 267f * www.texture.height / www.texture.width);
                    
                    break;
                case 0:
                    mUrlPic.texture = www.texture;
                    mUrlPic.rectTransform.sizeDelta = new Vector2(468f, 468f*www.texture.height/ www.texture.width);
                    mBuyNum.text = mData.BuyNum.ToString() + "人付款";
                    // Places the buyer-count badge near the picture's top-right corner. A width of
                    // 468 gives x = 234 - 60 = 174.
                    mBuyNum.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(mUrlPic.rectTransform.sizeDelta.x *0.5f - 60, mUrlPic.rectTransform.sizeDelta.y*0.5f + 60);
                    mBuyNum.transform.parent.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
            // Children are shown again only after the frame ends, once the new size is in place.
            yield return new WaitForEndOfFrame();
            for (int j = 0; j < transform.childCount; j++)
            {
                transform.GetChild(j).gameObject.SetActive(true);
            }
        }
        else
        {
            Debug.LogError(www.error + "/niconHttp = " + mData.IconUrl);
        }
        www.Dispose();
        // Runs whether or not the load succeeded. After an error, the children hidden earlier stay
        // hidden except for what this switch turns on.
        switch (mData.ProductTypes)
        {
            case 0:
                mBuyNum.transform.parent.gameObject.SetActive(true);
                mBtnBuy.gameObject.SetActive(false);
                break;
            case 1:
                mBuyNum.transform.parent.gameObject.SetActive(false);
                mBtnBuy.gameObject.SetActive(true);
                break;
        }

    }
}
