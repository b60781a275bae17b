/// <summary>
/// Sprite names; icon_back_nor is the only entry.
/// </summary>
public enum eSprite
{
    icon_back_nor,
}
