/*
 * Shows one shipping address and forwards its four button clicks to callbacks assigned by the
 * owning list, each call passing the id of the address.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the address list; its buttons report the address id.
/// </summary>
public class GoodsAddressItem : MonoBehaviour
{
    public int addressIndex;
    public GameObject m_DefaultSelect;
    public GameObject m_Default;
    public GameObject m_TickObj;
    public Text m_NameTxt;
    public Text m_PhoneTxt;
    public Text m_AddressTxt;

    public Action<int> defaultEvent;
    public Action<int> selectEvent;
    public Action<int> editorEvent;
    public Action<int> deleteEvent;

    public void SetContent(GoodsAddress ga)
    {
        addressIndex = ga.id;
        m_NameTxt.text = ga.name;
        m_PhoneTxt.text = ga.phone;
        m_AddressTxt.text = ga.region + " " + ga.address;
        // A defaultIndex of 1 shows the selected default mark and hides the other mark; any other
        // value does the reverse.
        m_DefaultSelect.SetActive(ga.defaultIndex == 1);
        m_Default.SetActive(ga.defaultIndex != 1);
        m_TickObj.SetActive(ga.selectIndex == 1);
    }

    public void ClkDefault()
    {
        // The owner must assign all four callbacks before any click, because each one is invoked
        // without a null check.
        defaultEvent(addressIndex);
    }

    public void ClkSelect()
    {
        selectEvent(addressIndex);
    }

    public void ClkEditor()
    {
        editorEvent(addressIndex);
    }

    public void ClkDelete()
    {
        deleteEvent(addressIndex);
    }
}
