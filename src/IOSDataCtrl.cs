using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Calls into the iOS side; does nothing on other platforms.
/// </summary>
public class IOSDataCtrl
{
    [DllImport("__Internal")]
    static extern void copyContent(string text);

    /// <summary>
    /// Copies text to the clipboard.
    /// </summary>
    public static void CopyContent(string text)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            copyContent(text);
        }
    }
}
