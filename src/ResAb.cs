using UnityEngine;

public class ResAb
{
    /// <summary>
    /// A sprite from the downloaded bundle of the atlas when there, else from Resources.
    /// </summary>
    public static Sprite LoadSprite(string atlas, string name)
    {
        return ResManager.GetSprite(atlas, name, LoadResourcesEnum.Ab);
    }
}
