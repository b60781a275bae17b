using UnityEngine;

/// <summary>
/// Course hall for game type 1: the child's age level (0 L0, 1 L1, 2 L2) and station, kept in
/// PlayerPrefs.
/// </summary>
public class TwoPackCtl : SceneBase
{
    public static TwoPackCtl instance;

    public int mAgeLevel;
    public int mStation;

    /// <summary>
    /// The saved values are read here rather than in Start, so a ReflushAge made right after the
    /// scene opens is not overwritten.
    /// </summary>
    void Awake()
    {
        instance = this;
        mAgeLevel = PlayerPrefs.GetInt("twopack_age", 0);
        mStation = PlayerPrefs.GetInt("twopack_station", 0);
    }

    public void ReflushAge(int age, bool save = true)
    {
        mAgeLevel = age;
        Debug.Log("TwoPackCtl age level = " + age);
        if (save)
        {
            SavePrefsData();
        }
    }

    public void FlushStation(int station)
    {
        mStation = station;
        Debug.Log("TwoPackCtl station = " + station);
    }

    public void ReflushDownLoad(SceneEnum scene)
    {
        Debug.Log("TwoPackCtl resources refreshed: " + scene);
    }

    public void SavePrefsData()
    {
        PlayerPrefs.SetInt("twopack_age", mAgeLevel);
        PlayerPrefs.SetInt("twopack_station", mStation);
    }
}
