using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds UI objects: each has a RectTransform, sits under parent (SetParent(parent, false)) at scale one.
/// </summary>
public class UguiMaker
{
    public static GameObject newGameObject(string name, Transform parent)
    {
        GameObject obj = new GameObject(name, typeof(RectTransform));
        obj.transform.SetParent(parent, false);
        return obj;
    }

    public static T newGameObject<T>(string name, Transform parent) where T : Component
    {
        return newGameObject(name, parent).AddComponent<T>();
    }

    public static Image newImage(string name, Transform parent, string atlas, string sprite, bool set_native_size = false, LoadResourcesEnum type = LoadResourcesEnum.NetWeiduan)
    {
        Image image = newGameObject<Image>(name, parent);
        image.sprite = ResManager.GetSprite(atlas, sprite, type);
        if (set_native_size)
        {
            image.SetNativeSize();
        }
        return image;
    }

    public static RawImage newRawImage(string name, Transform parent, string atlas, string texture, bool set_native_size = true)
    {
        RawImage image = newGameObject<RawImage>(name, parent);
        image.texture = ResManager.GetTexture(atlas, texture);
        if (set_native_size)
        {
            image.SetNativeSize();
        }
        return image;
    }

    /// <summary>
    /// A button on an Image of the sprite's native size (the button takes that Image as its image).
    /// </summary>
    public static Button newButton(string name, Transform parent, string atlas, string sprite, LoadResourcesEnum type = LoadResourcesEnum.NetWeiduan)
    {
        return newImage(name, parent, atlas, sprite, true, type).gameObject.AddComponent<Button>();
    }

    public static Text newText(string name, Transform parent)
    {
        return newGameObject<Text>(name, parent);
    }

    /// <summary>
    /// A Text in the UI font: fontIndex 0 the default one, 1 the big one.
    /// </summary>
    public static Text newTextUI(string name, Transform parent, int fontIndex = 0)
    {
        Text text = newText(name, parent);
        text.font = 1 == fontIndex ? Global.instance.mFontUI_Big : Global.instance.mFontUI_Default;
        return text;
    }

    public static GameObject InitGameObj(GameObject prefab, Transform parent, string name, Vector3 localPosition, Vector3 localScale)
    {
        GameObject obj = Object.Instantiate(prefab);
        obj.name = name;
        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = localPosition;
        obj.transform.localScale = localScale;
        return obj;
    }
}
