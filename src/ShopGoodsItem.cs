using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Binds one clickable row to an index; the click reports the current Index, so a later SetContent
/// changes what the click reports.
/// </summary>
public class ShopGoodsItem : MonoBehaviour
{
    public Text m_TitleTxt;
    [HideInInspector]
    public int Index { get; set; }

    [HideInInspector]
    public Action< int> OnGoodsEvent;
    public void SetContent(string title,int index)
    {
        m_TitleTxt.text = title;
        Index = index;

        // The listeners of an earlier call are removed first, so a click fires OnGoodsEvent once.
        gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
        gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (OnGoodsEvent != null)
            {
                OnGoodsEvent(Index);
            }
        });
    }    
}
