using UnityEngine;

/// <summary>
/// The settings kept in PlayerPrefs.
/// </summary>
public class PrefsPort
{
    /// <summary>
    /// The phone signed in last, empty when none (or after sign-out).
    /// </summary>
    public static string GetAutoLoginPhone()
    {
        return PlayerPrefs.GetString("AutoLoginPhone", string.Empty);
    }

    public static void SetAutoLoginPhone(string phone)
    {
        PlayerPrefs.SetString("AutoLoginPhone", phone);
    }

    /// <summary>
    /// Whether the user agreed to the contract pop-up.
    /// </summary>
    public static bool GetIsPopContract()
    {
        return 1 == PlayerPrefs.GetInt("IsPopContract", 0);
    }

    public static void SetIsPopContract(bool agreed)
    {
        PlayerPrefs.SetInt("IsPopContract", agreed ? 1 : 0);
    }

    /// <summary>
    /// The course hall kind (PlayGame): 1 until set.
    /// </summary>
    public static int GetGameType()
    {
        return PlayerPrefs.GetInt("GameType", (int)PlayGame.Dad);
    }
}
