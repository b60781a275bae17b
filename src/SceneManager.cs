using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the scenes (prefabs Resources/scene/&lt;SceneBaseEnum&gt;) and the games under Global.mCanvasScene.
/// The scene left is destroyed, so its instance no longer counts; a game opens over the hall, which its
/// screenshot pop-up hides and shows again.
/// </summary>
public class SceneManager : MonoBehaviour
{
    static SceneManager instance = null;

    Dictionary<SceneBaseEnum, SceneBase> mScenes = new Dictionary<SceneBaseEnum, SceneBase>();

    /// <summary>
    /// The scene shown now.
    /// </summary>
    public SceneBase Current;

    public static SceneManager Get()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Destroys the current scene and opens a fresh instance of e (an older one of that kind is destroyed),
    /// then hands args to its Init.
    /// </summary>
    public void OpenScene(SceneBaseEnum e, params object[] args)
    {
        if (null != Current)
        {
            Destroy(Current.gameObject);
        }
        DestroyScene(e);

        GameObject obj = Instantiate(ResManager.GetPrefabInResources("scene", e.ToString()));
        obj.name = e.ToString();
        obj.transform.SetParent(Global.instance.mCanvasScene, false);
        Current = obj.GetComponent<SceneBase>();
        Current.Scene = e;
        mScenes[e] = Current;
        Current.Init(args);
    }

    public void DestroyScene(SceneBaseEnum e)
    {
        SceneBase scene;
        if (mScenes.TryGetValue(e, out scene) && null != scene)
        {
            Destroy(scene.gameObject);
        }
        mScenes.Remove(e);
    }

    /// <summary>
    /// Opens the game ApkInfo.g_begin_scene (prefab Resources/game/&lt;SceneEnum&gt;).
    /// </summary>
    public void OpenGame()
    {
        GameObject obj = Instantiate(ResManager.GetPrefabInResources("game", ApkInfo.g_begin_scene.ToString()));
        obj.name = ApkInfo.g_begin_scene.ToString();
        obj.transform.SetParent(Global.instance.mCanvasScene, false);
        Global.instance.mCurrentGame = obj;
    }
}
