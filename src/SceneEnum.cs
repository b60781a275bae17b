/// <summary>
/// The games; each member names its prefab under Resources/game.
/// </summary>
public enum SceneEnum
{
    OnePack,
    KnowTheTriangle,
}
