using UnityEngine;

/// <summary>
/// Screen size in design units: the height is always 800, the width follows the screen's aspect.
/// </summary>
public class Common
{
    public static float gWidth;
    public static float gHeight;

    /// <summary>
    /// True on screens narrower than 16:9 (1423x800).
    /// </summary>
    public static bool gIsMinProcess;

    public static void Init()
    {
        gHeight = 800;
        gWidth = 800f * Screen.width / Screen.height;
        gIsMinProcess = Screen.width * 9 < Screen.height * 16;
    }
}
