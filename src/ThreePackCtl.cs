using UnityEngine;

/// <summary>
/// Course hall for game type 2: the chosen course item.
/// </summary>
public class ThreePackCtl : SceneBase
{
    public static ThreePackCtl instance;

    public int mItem;

    void Awake()
    {
        instance = this;
    }

    public void FlushItem(int item)
    {
        mItem = item;
        Debug.Log("ThreePackCtl item = " + item);
    }

    public void ReflushDownLoad(SceneEnum scene)
    {
        Debug.Log("ThreePackCtl resources refreshed: " + scene);
    }
}
