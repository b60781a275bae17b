/*
 * Its close button goes through PopUIManager under PopEnum.UserAccount; Close destroys the game
 * object, and Open does nothing.
 */
using UnityEngine;

/// <summary>
/// 用户协议
/// </summary>
public class PopUserAccount : PopBase
{
    public override void Open()
    {

    }

    public override void Close()
    {
        Destroy(gameObject);
    }

    public void ClkClose()
    {
        PopUIManager.Close(PopEnum.UserAccount);
    }
}
