/// <summary>
/// Atlas names; online_sprite is the only entry.
/// </summary>
public enum eAtlasName
{
    online_sprite,
}
