using UnityEngine;

/// <summary>
/// Calls into the Android side; does nothing on other platforms.
/// </summary>
public class AndroidDataCtl
{
    /// <summary>
    /// The Java class that holds the pay calls (weichatPay, payV2).
    /// </summary>
    public static readonly string gClassName_Pay = "com.app.pay.PayHelper";

    /// <summary>
    /// Calls method on the current activity.
    /// </summary>
    public static void DoFromMainArr(string method, params object[] args)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call(method, args);
    }

    /// <summary>
    /// Calls the static method of className.
    /// </summary>
    public static void DoFromArr(string className, string method, params object[] args)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        new AndroidJavaClass(className).CallStatic(method, args);
    }
}
