using System;
using UnityEngine;

/// <summary>
/// Choice of the payment method; the tick marks the chosen one.
/// </summary>
public class GoodsPayItem : MonoBehaviour
{
    public GameObject m_WeChatTick;
    public GameObject m_AlipayTick;

    public Action<PaymentMethod> payEvent;

    public void ClkWeChat()
    {
        Select(PaymentMethod.WeCaht);
    }

    public void ClkAlipay()
    {
        Select(PaymentMethod.Alipay);
    }

    void Select(PaymentMethod method)
    {
        m_WeChatTick.SetActive(method == PaymentMethod.WeCaht);
        m_AlipayTick.SetActive(method == PaymentMethod.Alipay);
        payEvent(method);
    }
}
