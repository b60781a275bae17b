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

        // Each call adds another listener without removing old ones, so calling SetContent twice
        // fires OnGoodsEvent twice per click.
        gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (OnGoodsEvent != null)
            {
                OnGoodsEvent(Index);
            }
        });
    }    
}
