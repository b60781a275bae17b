/*
 * Registers the one game, KnowTheTriangle, in GameData.g_data under its scene key, with its
 * display name, version code 1 and its prefab, sprite and sound asset paths.
 */
using System.Collections.Generic;

/// <summary>
/// The games of the app.
/// </summary>
public class ConfigForm
{
    public static void InitClassData()
    {
        GameData.g_data[SceneEnum.KnowTheTriangle] = new GameData()
        {
            game_name_zh = "认识三角形",
            version_code = 1,
            ab_paths = new List<string>()
            {
                "Assets/ResPrefab/knowthetriangle",
                "Assets/ResSprite/knowthetriangle",
                "Assets/ResSound/knowthetriangle",
            },
        };
    }
}
