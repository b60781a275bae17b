/*
 * Handles the two choices of the join-activity popup: buying a course behind the parental lock, or
 * leaving for a WeChat mini program.
 */
using UnityEngine;
using System;

public class PopJoinActivityCtrl : PopBase
{
    public void ClkBuyCourse()
    {
        PopUIManager.Close(PopEnum.JoinActivity);
        LockChildCtl popLock = PopUIManager.Open(PopEnum.LockChild) as LockChildCtl;
        // Runs only after the lock question is answered; it opens the Shop scene with
        // isFirstIntoShop set and destroys the Twopack scene.
        popLock.mCallback = () =>
        {
            Global.instance.isFirstIntoShop = true;
            SceneManager.Get().OpenScene(SceneBaseEnum.Shop);
            SceneManager.Get().DestroyScene(SceneBaseEnum.Twopack);
        };
    }
    static Action dgj;
    /// <summary>
    /// 去砍课
    /// </summary>
    public void ClkJoinActivity()
    {
        PopUIManager.Close(PopEnum.JoinActivity);
        //点击时判断无微信
        Debug.Log("跳转小程序事件");
        // Without WeChat a tip is shown and no Android call is made.
        if (PayWeChatApkState.NoWeCaht == Global.instance.payWeChatApkState)
        {
            Debug.Log("没有安装微信");
            TipServer.Create().SetMsg("请安装微信");
            return;
        }
        AndroidDataCtl.DoFromMainArr("OpenWeChatSmallProgram");

    }

    public override void Open()
    {
        
    }

    public override void Close()
    {
        Destroy(gameObject);
    }

    public void ClkClose()
    {
        PopUIManager.Close(PopEnum.JoinActivity);
    }
}
