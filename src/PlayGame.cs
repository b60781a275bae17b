/// <summary>
/// The course hall kind saved as the game type: Dad the two-piece hall, Son the three-piece one.
/// </summary>
public enum PlayGame
{
    Dad = 1,
    Son = 2,
}
