using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the pop-ups (prefabs Resources/pop/&lt;PopEnum&gt;) on Global.mCanvasTop and keeps the open ones,
/// newest last.
/// </summary>
public static class PopUIManager
{
    static List<PopBase> mOpens = new List<PopBase>();

    /// <summary>
    /// The newest open pop-up, null when none is open.
    /// </summary>
    public static PopEnum? curPopEnum
    {
        get
        {
            Clean();
            if (0 == mOpens.Count)
            {
                return null;
            }
            return mOpens[mOpens.Count - 1].mUIEnum;
        }
    }

    public static PopBase Open(PopEnum e)
    {
        GameObject obj = Object.Instantiate(ResManager.GetPrefabInResources("pop", e.ToString()));
        obj.name = e.ToString();
        obj.transform.SetParent(Global.instance.mCanvasTop, false);
        obj.transform.SetAsLastSibling();

        PopBase pop = obj.GetComponent<PopBase>();
        pop.mUIEnum = e;
        pop.isShow = true;
        mOpens.Add(pop);
        pop.Open();
        return pop;
    }

    /// <summary>
    /// Closes the newest open pop-up of e, if any; the pop-up's Close destroys it.
    /// </summary>
    public static void Close(PopEnum e)
    {
        PopBase pop = Get(e);
        if (null == pop)
        {
            return;
        }
        mOpens.Remove(pop);
        pop.isShow = false;
        pop.Close();
    }

    /// <summary>
    /// The newest open pop-up of e, null when none is open.
    /// </summary>
    public static PopBase Get(PopEnum e)
    {
        Clean();
        return mOpens.FindLast(pop => pop.mUIEnum == e);
    }

    public static bool IsShow(PopEnum e)
    {
        return null != Get(e);
    }

    /// <summary>
    /// Closes the newest open pop-up; false when none was open.
    /// </summary>
    public static bool CloseTop()
    {
        PopEnum? top = curPopEnum;
        if (null == top)
        {
            return false;
        }
        Close(top.Value);
        return true;
    }

    /// <summary>
    /// Drops the pop-ups that were destroyed without Close.
    /// </summary>
    static void Clean()
    {
        mOpens.RemoveAll(pop => null == pop);
    }
}
