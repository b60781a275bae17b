using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A question with a yes and a no button; the callers close it from their actions.
/// </summary>
public class PopYesNoCtl : PopBase
{
    public Text mMsg;
    public Text mYes;
    public Text mNo;
    public Button mBtnYes;
    public Button mBtnNo;

    public void SetData(string msg, string yes, string no, Action yesAction, Action noAction)
    {
        mMsg.text = msg;
        mYes.text = yes;
        mNo.text = no;
        mBtnYes.onClick.AddListener(yesAction.Invoke);
        mBtnNo.onClick.AddListener(noAction.Invoke);
    }

    public override void Open()
    {

    }

    public override void Close()
    {
        Destroy(gameObject);
    }
}
