using System;
using UnityEngine;

/// <summary>
/// Base of the scenes that SceneManager opens under Global.mCanvasScene.
/// </summary>
public class SceneBase : MonoBehaviour
{
    public SceneBaseEnum Scene;

    /// <summary>
    /// What the back key does on this scene; when null Global returns to the course hall.
    /// </summary>
    public Action CallbackReturn;

    public virtual void Init(params object[] args)
    {
    }
}
