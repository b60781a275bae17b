/*
 * Its close button goes through PopUIManager under PopEnum.UserAccountProtect; Close destroys the
 * game object, and Open does nothing.
 */
using UnityEngine;

/// <summary>
/// 隐私保护协议
/// </summary>
public class PopUserAccountProtect : PopBase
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
        PopUIManager.Close(PopEnum.UserAccountProtect);
    }
}
