using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An atlas of sprites listed on the component, looked up by name.
/// </summary>
public class UguiSpriteControl : MonoBehaviour
{
    public Sprite[] mSprites;

    Dictionary<string, Sprite> mDic = new Dictionary<string, Sprite>();

    public void Init()
    {
        mDic.Clear();
        foreach (Sprite sprite in mSprites)
        {
            mDic[sprite.name] = sprite;
        }
    }

    /// <summary>
    /// Null when the atlas has no sprite of that name.
    /// </summary>
    public Sprite GetSprite(string name)
    {
        Sprite sprite;
        mDic.TryGetValue(name, out sprite);
        return sprite;
    }
}
