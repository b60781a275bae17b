/*
 * A region entry's button that, when clicked, passes itself to the handler in CityEvent; location,
 * index and nameTxt are filled in by the list that builds it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选择地区组建
/// </summary>
public class PopSelectCityItem : MonoBehaviour {
    public Location location;
    public int index;
    public Action<PopSelectCityItem> CityEvent;
    public Text nameTxt;
    public void Start() {

        gameObject.GetComponent<Button>().onClick.AddListener(ClkCity);
    }

    /// <summary>
    /// 选择地区
    /// </summary>
    public void ClkCity() {
        if (CityEvent != null)
            CityEvent(this);
    }
}
