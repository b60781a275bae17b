/*
 * One order row. SetData fills the texts from a toc_data_myorder, splitting CurriculumPackageTitle
 * on ';' into title, content and message lines, and styles the row as paid or unpaid. The pay
 * button deletes a paid order or opens the payment popup for an unpaid one. Start waits for the
 * data, then downloads the icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class StudyInfo_Order_Item : MonoBehaviour
{
	public toc_data_myorder data;
    public Text up_textCreateTime; public Text up_textWaitPay;
    public Text mid_textTitle; public Text mid_textMoney; public Text mid_textNumber; public Text mid_ContTxt; public Text mid_MsgTxt;
    public Text down_AllGoods; public Text down_textAllMoney; public Text down_textPay; public Text descrip_Txt;
    public Image down_btnPay;
    public RawImage mid_icon;
    public Button down_btnCancel;

    public void SetData(toc_data_myorder data)
    {
        // "A;B" sets the title to A and the content to B. The message text keeps its prefab value,
        // as does any line whose segment is empty.
        string[] mid_text = data.CurriculumPackageTitle.Split(';');
        this.data = data;
        up_textCreateTime.text = data.PayTime + " 订单编号：" + data.OrderNumber;
        if (mid_text.Length > 0 && !string.IsNullOrEmpty(mid_text[0])) { mid_textTitle.text = mid_text[0]; }
        if (mid_text.Length > 1 && !string.IsNullOrEmpty(mid_text[1])) { mid_ContTxt.text = mid_text[1]; }
        if (mid_text.Length > 2 && !string.IsNullOrEmpty(mid_text[2])) { mid_MsgTxt.text = mid_text[2]; }

        mid_textMoney.text = data.price.ToString();
        mid_textNumber.text = "X" + data.PurchaseQuantity;
        down_AllGoods.text = "共" + data.PurchaseQuantity.ToString() + "件商品";
        if (!string.IsNullOrEmpty(data.Description))
        {
            descrip_Txt.text = data.Description;
        }
        down_textAllMoney.text = "￥" + data.price.ToString();
        // Paid rows hide the cancel button and turn the pay button into a brown delete button.
        // Unpaid rows show both buttons in red.
        if (data.IsPayment)
        {
            up_textWaitPay.text = data.State;
            down_btnCancel.gameObject.SetActive(false);
            down_textPay.text = "删除订单";
            down_textPay.color = new Color32(81, 59, 21, 255);
            down_btnPay.color = new Color32(81, 59, 21, 255);
            transform.Find("down/money0").GetComponent<Text>().text = "已付款";
        }
        else
        {
            up_textWaitPay.gameObject.SetActive(true);
            down_btnCancel.gameObject.SetActive(true);
            up_textWaitPay.text = "等待支付";
            down_textPay.text = "付款";
            down_textPay.color = new Color32(255, 85, 96, 255);
            down_btnPay.color = new Color32(255, 85, 96, 255);
            transform.Find("down/money0").GetComponent<Text>().text = "需付款";
        }
    }
    public void ClkCancelOrder()
    {
        Debug.LogError("删除订单");
        SoundManager.instance.PlayShort("button_down");
        (PopUIManager.Open(PopEnum.YesNo) as PopYesNoCtl).SetData("是否删除订单？", "是", "否", () =>
        {
            SoundManager.instance.PlayShort("button_down");

            // The post is synchronous. A null reply just closes the popup. Any code other than 1
            // leaves the popup open and shows the server message.
            var toc = ServerManager.Instance.Post<int>(ServerUrl.DeleteOrder, tos_default.New().AddOrderId(data.Id));
            if (toc == null)
            {
                PopUIManager.Close(PopEnum.YesNo);
            }
            else if (toc.Code == 1)
            {
                if (null != StudyInfoCtl.instance && null != StudyInfoCtl.instance.mPlaneOrder)
                {
                    // The list is cleared before Show because Show fetches only when its list is
                    // empty. This rebuilds the rows without the deleted order.
                    StudyInfoCtl.instance.mPlaneOrder.DestroyItems();
                    StudyInfoCtl.instance.mPlaneOrder.Show();
                    PopUIManager.Close(PopEnum.YesNo);
                }
            }
            else
            {
                TipServer.Create().SetMsg(toc.Message);
            }

        }, () =>
        {
            SoundManager.instance.PlayShort("button_down");
            PopUIManager.Close(PopEnum.YesNo);
        });
    }

    public void ClkPay()
    {
        if (TipServer.NetAvailable())
        {
            // Paid orders are deleted, after the question.
            if (data.IsPayment)
            {
                Debug.LogError("点击取消支付");
                ClkCancelOrder();
            }
            else
            {
                Debug.LogError("点击支付");
                
                var pop = PopUIManager.Open(PopEnum.PayMent) as PopPayMent;
                // The popup receives the package id, the full title string, the price and the
                // quantity of this order.
                pop.Flush(data.CurriculumPackageId, data.CurriculumPackageTitle, data.price, data.PurchaseQuantity); 
            }
        }
    }
    IEnumerator Start()
    {
        // Polls every 0.1 seconds until SetData has supplied data with an icon URL. A row without
        // an icon URL keeps polling and never downloads.
        while (data == null || string.IsNullOrEmpty(data.IconUrl))
        {
            yield return new WaitForSeconds(0.1f);
        }
        var www = new WWW(data.IconUrl);
        yield return www;
        if (www.isDone)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                mid_icon.texture = www.texture;
            }
            else
            {
                Debug.LogError(www.error + "/niconHttp = " + data.IconUrl);
            }
        }

    }
}
