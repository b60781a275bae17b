using System.Collections.Generic;

/// <summary>
/// What a game needs before it opens: its name, version and the bundles to download.
/// ConfigForm.InitClassData fills the table.
/// </summary>
public class GameData
{
    public static Dictionary<SceneEnum, GameData> g_data = new Dictionary<SceneEnum, GameData>();

    public string game_name_zh;
    public int version_code;
    public List<string> ab_paths;

    public static GameData GetData(SceneEnum scene)
    {
        return g_data[scene];
    }

    /// <summary>
    /// The name a bundle of ab_paths is downloaded under (below PathTool.gPersistentDataPath and the server's prefix).
    /// </summary>
    public static string GetDownloadPath(string ab_path)
    {
        return ab_path.Replace("Assets/ResPrefab", "prefab").Replace("Assets/ResTexture", "texture").Replace("Assets/ResSprite", "sprite").Replace("Assets/ResSound", "sound").ToLower();
    }
}
