using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The order's shipping address, or a prompt to add one.
/// </summary>
public class SelectAddressItem : MonoBehaviour
{
    public Text m_NameTxt;
    public Text m_PhoneTxt;
    public Text m_AddressTxt;

    public void SetContent(GoodsAddress ga)
    {
        if (null == ga)
        {
            m_NameTxt.text = "请添加收货地址";
            m_PhoneTxt.text = string.Empty;
            m_AddressTxt.text = string.Empty;
            return;
        }
        m_NameTxt.text = ga.name;
        m_PhoneTxt.text = ga.phone;
        m_AddressTxt.text = ga.region + " " + ga.address;
    }
}
