/*
 * Order panel that lists the user's orders fetched from the server. Show requests data only when
 * mItems is empty, so once loaded, repeated calls change nothing but the scale. To reload,
 * DestroyItems must run first, as the order item does after a deletion. Rows are cloned from the
 * hidden child "prefab", stacked downward, with link pictures between neighbours, and the panel is
 * resized to fit them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StudyInfo_Order : MonoBehaviour {

    List<StudyInfo_Order_Item> mItems = new List<StudyInfo_Order_Item>();

    public void Show()
    {
        if (Common.gIsMinProcess)
        {
            transform.localScale = Vector3.one * 0.8f;
        }
        // Without network Show does nothing beyond the scale, and the list stays as it was.
        if (IsConnect.NetAvailable)
        {
            Transform prefab = transform.Find("prefab");
            prefab.gameObject.SetActive(false);
            if (mItems.Count == 0)
            {
                // The placeholder is shown before the request and hidden only when rows are made,
                // so an empty reply leaves it visible.
                StudyInfoCtl.instance.ShowEmpty(true);

                Global.Get().ShowLoading();
                ServerManager.Instance.GetAsync(ServerUrl.MyOrder, tos_default.New().AddUserId(), (json) =>
                {
                    var toc = JsonManager.Json2Object<toc_default<toc_data_myorder[]>>(json);
                    Global.Get().HideLoading();
                    if (toc.Data != null && 0 < toc.Data.Length)
                    {
                        for (int i = 0; i < toc.Data.Length; i++)
                        {
                            GameObject go = GameObject.Instantiate(prefab.gameObject);
                            go.SetActive(true);
                            go.gameObject.name = "item" + i.ToString();
                            go.transform.SetParent(transform);
                            go.transform.localScale = Vector3.one;
                            // Rows are 330 units apart. The third row (i = 2) sits at y = -660.
                            go.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -330 * i, 0);
                            StudyInfo_Order_Item item = go.GetComponent<StudyInfo_Order_Item>();
                            item.SetData(toc.Data[i]);
                            mItems.Add(item);
                            // From the second row on, a pair of "link" pictures is placed at x
                            // ±572 level with the row. DestroyItems finds them by that name.
                            if (i != 0)
                            {
                                Image link0 = UguiMaker.newImage("link", transform, "online_sprite", "link");
                                Image link1 = UguiMaker.newImage("link", transform, "online_sprite", "link");
                                link0.rectTransform.anchorMin = new Vector2(0.5f, 1f);
                                link0.rectTransform.anchorMax = new Vector2(0.5f, 1f);
                                link1.rectTransform.anchorMin = new Vector2(0.5f, 1f);
                                link1.rectTransform.anchorMax = new Vector2(0.5f, 1f);
                                link0.rectTransform.anchoredPosition = new Vector3(-572, go.GetComponent<RectTransform>().anchoredPosition3D.y, 0);
                                link1.rectTransform.anchoredPosition = new Vector3(572, go.GetComponent<RectTransform>().anchoredPosition3D.y, 0);
                            }
                        }
                        // Height is the last row's depth plus one row and a small margin. Three
                        // rows give 660 + 330 + 5 = 995.
                        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(Common.gWidth, Mathf.Abs(mItems[mItems.Count - 1].GetComponent<RectTransform>().anchoredPosition.y) + 330 + 5);
                        if (0 < mItems.Count)
                        {
                            StudyInfoCtl.instance.ShowEmpty(false);
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// Destroys the item objects and the link pictures placed between them.
    /// </summary>
    public void DestroyItems()
    {
        for (int i = mItems.Count - 1; i >= 0; i--)
        {
            if (null != mItems[i])
            {
                Destroy(mItems[i].gameObject);
            }
        }
        mItems.Clear();
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            if ("link" == transform.GetChild(i).name)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }

}
