/*
 * Returns the app's persistent data folder with a trailing slash, first creating the download
 * subfolders so callers can append a relative file path directly.
 */
using System.IO;
using UnityEngine;

public class PathTool
{
    /// <summary>
    /// Application.persistentDataPath + "/", with the folders the downloads write into.
    /// </summary>
    public static string gPersistentDataPath
    {
        get
        {
            string path = Application.persistentDataPath + "/";
            foreach (string dir in new string[] { "screenshort", "prefab", "texture", "sprite", "sound" })
            {
                // CreateDirectory does not fail when the folder already exists, so every read of
                // the property repeats these calls.
                Directory.CreateDirectory(path + dir);
            }
            return path;
        }
    }
}
