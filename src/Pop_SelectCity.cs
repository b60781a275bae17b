/*
 * An address edit popup: name, phone and detail come from input fields, and the region is picked
 * from province, city and county lists read from the local database by DBUtil. The region button
 * slides the list panel up and loads provinces. Each click in ClkSelectItem stores the chosen id
 * and name in curLocation and loads the next level, and a county click closes the panel. The
 * chosen region lives only in m_CityTxt's label, which ClkSaveAddress splits to get the Region it
 * posts as a tos_address.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using System.IO;
using System;

using Mono.Data.Sqlite;

/// <summary>
/// The request body for ServerUrl.SaveGoodsAddress; an Id of 0 comes from an address opened without
/// existing data.
/// </summary>
public class tos_address {
    public int Id;
    public int UserId;

    public string Name;
    public string Phone;
    public string Region;
    public string Address;
    public bool IsDefault;
    public bool IsSelect;
}

/// <summary>
/// 选择地区数据结构
/// </summary>
public class SelectLocation {
    /// <summary>
    /// Each id stays null until its level has been clicked in the list.
    /// </summary>
    public string provinceName;
    public string cityName;
    public string countyName;

    public int? provinceId;
    public int? cityId;
    public int? countyId;
}

public class PopSelectyCity : PopBase {
    public InputField m_InputName;
    public InputField m_InputPhone;
    public InputField m_InputDatial;
    public Transform m_CityTrans;
    public Transform m_CityPanel;
    public Text m_CityTxt;
    public Button m_CityBtn;
    public Button m_BackBtn;
    public Button m_CloseBtn;
    public Button m_CanleSaveBtn;
    public Button m_ConfirmSaveBtn;
    public Button m_SetDefaultBtn;
    public GameObject m_UnSelect;
    public GameObject m_Select;

    List<PopSelectCityItem> popSelectCityItemList = new List<PopSelectCityItem>();
    /// <summary>
    /// The list panel's resting position, captured in Start and used as the target of the slide-in
    /// tween.
    /// </summary>
    Vector3 cityPanelPos;
    PopSelectCityItem curSelectCityItem;
    SelectLocation curLocation = new SelectLocation();
    Location curLevel;
    public Action AddressCallBack;
    /// <summary>
    /// 0 when Init got no address, otherwise the id of the address being edited; sent as
    /// tos_address.Id.
    /// </summary>
    public int addressId;

    private void Start() {
        cityPanelPos = m_CityPanel.localPosition;
        m_CityPanel.gameObject.SetActive(false);
        m_CityBtn.onClick.AddListener(delegate {
            // The placeholder contains '>', which ClkSaveAddress rejects, so saving stays blocked
            // until a county has been picked.
            m_CityTxt.text = "选择地区：省 > 市 > 区 / 县";
            m_CityTrans.localPosition = Vector3.zero;
            m_CityPanel.gameObject.SetActive(true);
            m_BackBtn.gameObject.SetActive(false);
            Dictionary<string, string> provinceDic = DBUtil.SelectDBProvinceData();
            Flush(Location.Province, provinceDic);
            // Starts the panel half a screen height below the origin and tweens it back to its
            // resting position over 0.5 seconds.
            m_CityPanel.localPosition = new Vector3(cityPanelPos.x, -Screen.height / 2f, 0f);
            m_CityPanel.DOLocalMove(cityPanelPos, 0.5f);
        });
    }

    public void Init(GoodsAddress ga) {
        if (ga == null) {
            addressId = 0;
            m_CityTxt.text = "选择地区: 省 > 市 > 区 / 县";
            return;
        }

        m_CityTxt.color = new Color(50 / 255f, 50 / 255f, 50 / 255f, 1);
        addressId = ga.id;

        m_InputName.text = ga.name;
        m_InputPhone.text = ga == null ? StudentInfo.Get().mobile : ga.phone;
        m_InputDatial.text = ga.address;

        // This label uses an ASCII colon, so ClkSaveAddress can take the stored region after it
        // without a new pick.
        m_CityTxt.text = "选择地区: " + ga.region;

        // A defaultIndex of 1 shows the selected marker; the marker's active state is what
        // ClkSaveAddress sends as IsDefault.
        if (ga.defaultIndex == 1) {
            m_Select.SetActive(true);
            m_UnSelect.SetActive(false);
        } else {
            m_Select.SetActive(false);
            m_UnSelect.SetActive(true);
        }
    }
    public void ClkSetDefault() {
        if (m_Select.activeInHierarchy) {
            m_UnSelect.SetActive(true);
            m_Select.SetActive(false);
        } else {
            m_UnSelect.SetActive(false);
            m_Select.SetActive(true);
        }
    }

    void Flush(Location location, Dictionary<string, string> keyValuePairs) {
        // curLevel is set even when the query returns nothing, so Back works from the level that
        // was asked for.
        curLevel = location;
        // With no rows, the existing buttons are left in place, so the panel still shows the
        // previous level's entries.
        if (keyValuePairs.Count <= 0)
            return;

        Debug.Log("Flush location" + location);

        switch (location) {
            case Location.Province:
                LoadItem(Location.Province, keyValuePairs);
                break;
            case Location.City:
                LoadItem(Location.City, keyValuePairs);
                break;
            case Location.Country:
                LoadItem(Location.Country, keyValuePairs);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 加载子条目
    /// </summary>
    /// <param name="location">地区类型</param>
    void LoadItem(Location location, Dictionary<string, string> keyValuePairs) {
        Debug.Log("LoadItem " + m_CityTrans.name);
        // n is fixed before the loop, and Destroy takes effect at the end of the frame, so child
        // indexes do not shift during removal.
        for (int i = 0, n = m_CityTrans.childCount; i < n; i++) {
            Destroy(m_CityTrans.GetChild(i).gameObject);
        }

        popSelectCityItemList.Clear();
        // One button with a stretched, centred text child is built per row; a second pass binds
        // the rows to data.
        for (int i = 0; i < keyValuePairs.Count; i++) {
            Button p = UguiMaker.newButton("citybutton" + i.ToString(), m_CityTrans, "public", "white");
            Text t = UguiMaker.newText("contxt" + i.ToString(), p.transform);
            t.rectTransform.SetAnchor(AnchorPresets.StretchAll, 0, 0);
            t.color = Color.black;
            t.alignment = TextAnchor.MiddleCenter;
            t.fontSize = 25;
            t.font = Global.instance.mFontUI_Default;
            PopSelectCityItem selectCityItem = p.gameObject.AddComponent<PopSelectCityItem>();
            popSelectCityItemList.Add(selectCityItem);
            p.gameObject.SetActive(true);

        }
        Debug.Log("LoadItem selectCityItems.Length:" + popSelectCityItemList.Count + "LoadItem keyValuePairs.Count：" + keyValuePairs.Count);

        if (popSelectCityItemList.Count != keyValuePairs.Count) {
            Debug.Log("预制体个数与配置表数目不等");
            return;
        }

        int level = 0;
        // Rows are paired with buttons in the dictionary's enumeration order. Each key must parse
        // as an integer, because it becomes the id for the next level's query.
        foreach (KeyValuePair<string, string> item in keyValuePairs) {
            Text t = popSelectCityItemList[level].GetComponentInChildren<Text>();
            popSelectCityItemList[level].nameTxt = t;
            popSelectCityItemList[level].index = int.Parse(item.Key);

            // Strips a trailing province, city or special-region suffix for display.
            string[] locations = { "省", "市", "特别行政区" };
            // If no suffix matches, specialCity stays empty and the full name is shown. A name
            // that is only a suffix strips to empty, so it is also shown in full.
            string specialCity = string.Empty;
            for (int i = 0; i < locations.Length; i++) {
                if (item.Value.EndsWith(locations[i])) {
                    specialCity = item.Value.Substring(0, item.Value.Length - locations[i].Length);
                }
            }
            if (string.IsNullOrEmpty(specialCity)) {
                popSelectCityItemList[level].nameTxt.text = item.Value;
            } else {
                popSelectCityItemList[level].nameTxt.text = specialCity;
            }
            popSelectCityItemList[level].location = location;
            // The handler is attached only to freshly created items, because the old ones were
            // destroyed above, so each button raises ClkSelectItem once.
            popSelectCityItemList[level].CityEvent += ClkSelectItem;
            level++;
        }
        // The content height is 60 per row (34 rows give 2040), and the list is moved back to
        // position zero.
        m_CityTrans.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(0, popSelectCityItemList.Count * 60);
        m_CityTrans.localPosition = Vector3.zero;
    }
    /// <summary>
    /// 点击选择地区
    /// </summary>
    /// <param name="selectCityItem"></param>
    void ClkSelectItem(PopSelectCityItem selectCityItem) {
        // Province and city picks write labels with a full-width colon, which the split on ':' in
        // ClkSaveAddress does not match. Only the county pick's ASCII-colon label passes the save
        // check.
        switch (selectCityItem.location) {
            case Location.Province:
                curLocation.provinceId = selectCityItem.index;
                curLocation.provinceName = selectCityItem.nameTxt.text;
                m_BackBtn.gameObject.SetActive(true);
                Debug.Log("provinceId:" + curLocation.provinceId);

                Dictionary<string, string> cityDic = DBUtil.SelectDBCityData(curLocation.provinceId.ToString());
                Flush(Location.City, cityDic);
                m_CityTxt.text = "选择地区：" + curLocation.provinceName;
                break;
            case Location.City:
                curLocation.cityId = selectCityItem.index;
                curLocation.cityName = selectCityItem.nameTxt.text;
                m_BackBtn.gameObject.SetActive(true);
                Debug.Log("provinceId:" + curLocation.provinceId + "cityId:" + curLocation.cityId);
                // Counties are queried by both the stored province id and the city id.
                Dictionary<string, string> countyDic = DBUtil.SelectDBCountyData(curLocation.provinceId.ToString(), curLocation.cityId.ToString());
                Flush(Location.Country, countyDic);
                m_CityTxt.text = "选择地区：" + curLocation.provinceName + curLocation.cityName;
                break;
            case Location.Country:
                curLocation.countyId = selectCityItem.index;
                curLocation.countyName = selectCityItem.nameTxt.text;
                // Closing the panel at the county level finishes the pick, and curLevel stays at
                // Country.
                m_CityPanel.gameObject.SetActive(false);
                m_CityTxt.text = "选择地区: " + curLocation.provinceName + curLocation.cityName + curLocation.countyName;
                break;
            default:
                break;
        }
        m_CityTxt.color = new Color(50 / 255f, 50 / 255f, 50 / 255f, 1);
        Debug.Log("省:" + curLocation.provinceName + "城市：" + curLocation.cityName + "区/县:" + curLocation.countyName);
    }
    /// <summary>
    /// 返回上级 选择地区
    /// </summary>
    public void ClkBackSelectCity() {
        Debug.Log("ClkBackSelectCity" + curLevel);
        // curLevel is the level now on screen, so Back reloads the level above it from ids stored
        // by earlier picks.
        switch (curLevel) {
            case Location.Province:
                m_BackBtn.gameObject.SetActive(false);
                break;
            case Location.City:
                Dictionary<string, string> provinceDic = DBUtil.SelectDBProvinceData();
                Flush(Location.Province, provinceDic);
                m_CityTxt.text = "选择地区：" + curLocation.provinceName;
                break;
            case Location.Country:
                Dictionary<string, string> cityDic = DBUtil.SelectDBCityData(curLocation.provinceId.ToString());
                Flush(Location.City, cityDic);
                m_CityTxt.text = "选择地区：" + curLocation.provinceName + curLocation.cityName;
                break;
            default:
                m_BackBtn.gameObject.SetActive(true);
                break;
        }
    }
    public void ClkCloseSlect() {
        m_CityPanel.gameObject.SetActive(false);
    }

    /// <summary>
    ///关闭
    /// </summary>
    public void ClkConfirm() {
        Debug.Log("省:" + curLocation.provinceName + "城市：" + curLocation.cityName + "区/县:" + curLocation.countyName);
        PopUIManager.Close(PopEnum.SelectCity);
    }

    public override void Open() {

    }
    public override void Close() {
        Destroy(gameObject);
    }
    public void ClkClose() {
        PopUIManager.Close(PopEnum.SelectCity);
    }

    public void ClkSaveAddress() {
        // A county-pick label splits on its colon into two parts; Region is the text after it,
        // including the leading space. Placeholders and full-width-colon labels fail the checks
        // below.
        string[] labelParts = m_CityTxt.text.Split(':');
        if (labelParts.Length < 2 || m_CityTxt.text.Contains(">") || string.IsNullOrEmpty(m_InputName.text) || string.IsNullOrEmpty(m_InputPhone.text) || string.IsNullOrEmpty(m_InputDatial.text)) {
            TipServer.Create().SetMsg("请填写完整地址");
            return;
        }
        tos_address address = new tos_address {
            Id = addressId,
            UserId = StudentInfo.Get().userid,
            Name = m_InputName.text,
            Phone = m_InputPhone.text,
            Region = labelParts[1],
            Address = m_InputDatial.text,
            IsDefault = m_Select.activeInHierarchy,
            IsSelect = true,

        };

        // The popup is closed and AddressCallBack is run only inside the response callback, after
        // the post returns.
        ServerManager.Instance.PostObjectAsync<tos_address>(ServerUrl.SaveGoodsAddress, address, (json_data) => {
            Debug.Log("地址网络设置：\n" + json_data);
            PopUIManager.Close(PopEnum.SelectCity);
            if (AddressCallBack != null)
                AddressCallBack();
        });
    }

    public void ClkCancle() {
        PopUIManager.Close(PopEnum.SelectCity);
    }
}
