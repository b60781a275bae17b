/*
 * Course payment popup that pops in with a sound and, on pay, leads through the parental lock to
 * the shop.
 */
using UnityEngine;
using System.Collections;
using System;

public class PopPayGameCtl : PopBase
{
    IEnumerator Start()
    {
        SoundManager.instance.PlayShort("tip_buycourse");
        // Same sine-eased grow-in as the lock popup, about a third of a second.
        for (float i = 0; i < 1; i += Time.deltaTime * 3)
        {
            transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, Mathf.Sin(Mathf.PI / 2 * i));
            yield return new WaitForEndOfFrame();
        }
        transform.localScale = Vector3.one;
    }
    static Action dgp;
    public void ClkPay()
    {
        PopUIManager.Close(PopEnum.PayGame);
        // Without the parental lock flag, ClkPay only closes the popup; with it, the Shop scene
        // opens once the lock question is answered.
        if (Global.instance.mParentLock)
        {
            LockChildCtl popLock = PopUIManager.Open(PopEnum.LockChild) as LockChildCtl;
            popLock.mCallback = () =>
            {
                Global.instance.isFirstIntoShop = true;
                SceneManager.Get().OpenScene(SceneBaseEnum.Shop);
            };
        }

    }
    public void ClkClose()
    {
        SoundManager.instance.PlayShort("开关切换驾驶舱1");
        PopUIManager.Close(PopEnum.PayGame);
    }

    public override void Open()
    {
        
    }

    public override void Close()
    {
        Destroy(gameObject);
    }
}
