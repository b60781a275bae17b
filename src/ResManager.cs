using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Prefabs and art: registered atlases first, then the downloaded bundles (sprite/, texture/, sound/
/// under PathTool.gPersistentDataPath), then Resources/&lt;atlas&gt;/&lt;name&gt;.
/// </summary>
public class ResManager : MonoBehaviour
{
    static Dictionary<string, UguiSpriteControl> mAtlases = new Dictionary<string, UguiSpriteControl>();
    static Dictionary<string, AssetBundle> mBundles = new Dictionary<string, AssetBundle>();

    public static void AddUguiSpriteControl(string name, UguiSpriteControl ctl)
    {
        mAtlases[name] = ctl;
    }

    /// <summary>
    /// The prefab asset Resources/dir/name; callers instantiate it.
    /// </summary>
    public static GameObject GetPrefabInResources(string dir, string name)
    {
        return Resources.Load<GameObject>(dir + "/" + name);
    }

    public static Sprite GetSprite(string atlas, string name, LoadResourcesEnum type = LoadResourcesEnum.NetWeiduan)
    {
        UguiSpriteControl ctl;
        Sprite sprite = mAtlases.TryGetValue(atlas, out ctl) ? ctl.GetSprite(name) : null;
        if (null == sprite && type == LoadResourcesEnum.Ab)
        {
            sprite = LoadFromBundle<Sprite>("sprite/" + atlas, name);
        }
        if (null == sprite)
        {
            sprite = Resources.Load<Sprite>(atlas + "/" + name);
        }
        return sprite;
    }

    public static Texture GetTexture(string atlas, string name)
    {
        return GetTexture2D(atlas, name);
    }

    public static Texture2D GetTexture2D(string atlas, string name)
    {
        Texture2D texture = LoadFromBundle<Texture2D>("texture/" + atlas, name);
        if (null == texture)
        {
            texture = Resources.Load<Texture2D>(atlas + "/" + name);
        }
        return texture;
    }

    /// <summary>
    /// A game's screenshot: the downloaded image file screenshort/bundle when there, else Resources/screenshort/name.
    /// </summary>
    public static Texture2D GetScreenshot(string bundle, string name, LoadResourcesEnum type = LoadResourcesEnum.NetWeiduan)
    {
        Texture2D texture = LoadFromBundle<Texture2D>("screenshort/" + bundle, name);
        if (null == texture)
        {
            texture = Resources.Load<Texture2D>("screenshort/" + name);
        }
        return texture;
    }

    /// <summary>
    /// The asset name from the downloaded bundle file at path (under PathTool.gPersistentDataPath), or null
    /// when the file or the asset is missing. A bundle is opened once and kept.
    /// </summary>
    public static T LoadFromBundle<T>(string path, string name) where T : Object
    {
        string file = PathTool.gPersistentDataPath + path;
        AssetBundle bundle;
        if (!mBundles.TryGetValue(file, out bundle))
        {
            if (!File.Exists(file))
            {
                return null;
            }
            bundle = AssetBundle.LoadFromFile(file);
            mBundles[file] = bundle;
        }
        return null == bundle ? null : bundle.LoadAsset<T>(name);
    }
}
