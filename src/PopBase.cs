/*
 * Base for popups: subclasses override Open and Close; each holds its PopEnum and a shown flag.
 */
using UnityEngine;

public class PopBase : MonoBehaviour
{
    [HideInInspector]
    public PopEnum mUIEnum;

    [HideInInspector]
    public bool isShow;
   
    public virtual void Open()
    {
        Debug.LogError("open PopBase");
      
    }
    public virtual void Close()
    {

    }

}
