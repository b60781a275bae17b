using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Course hall for game type 1: the child's age level (0 L0, 1 L1, 2 L2) and station, kept in
/// PlayerPrefs, and the entries to the shop, the parent centre, the games, the test system and the
/// activity. A game's button (named after its SceneEnum) carries a download mark until its bundles
/// are downloaded.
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

    /// <summary>
    /// A signed-in child without a name gets the formal course's first profile.
    /// </summary>
    void Start()
    {
        foreach (SceneEnum scene in GameData.g_data.Keys)
        {
            ReflushDownLoad(scene);
        }
        if (-1 != StudentInfo.Get().userid && string.IsNullOrEmpty(StudentInfo.Get().name))
        {
            PopUIManager.Open(PopEnum.ModifyInfo);
        }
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

    /// <summary>
    /// Shows the game's download mark while any of its bundles is missing.
    /// </summary>
    public void ReflushDownLoad(SceneEnum scene)
    {
        bool loaded = GameData.GetData(scene).ab_paths.TrueForAll(ab => File.Exists(PathTool.gPersistentDataPath + GameData.GetDownloadPath(ab)));
        transform.Find(scene + "/download").gameObject.SetActive(!loaded);
    }

    public void SavePrefsData()
    {
        PlayerPrefs.SetInt("twopack_age", mAgeLevel);
        PlayerPrefs.SetInt("twopack_station", mStation);
    }

    /// <summary>
    /// The shop opens through the parental lock.
    /// </summary>
    public void ClkShop()
    {
        SoundManager.instance.PlayShort("button_down");
        LockChildCtl popLock = PopUIManager.Open(PopEnum.LockChild) as LockChildCtl;
        popLock.mCallback = () =>
        {
            Global.instance.isFirstIntoShop = true;
            SceneManager.Get().OpenScene(SceneBaseEnum.Shop);
        };
    }

    public void ClkParent()
    {
        SoundManager.instance.PlayShort("button_down");
        SceneManager.Get().OpenScene(SceneBaseEnum.StudyInfo);
    }

    /// <summary>
    /// A game bought or free opens its screenshot; any other asks to buy the course.
    /// </summary>
    public void ClkGame(string game)
    {
        SoundManager.instance.PlayShort("button_down");
        if (StudentInfo.Get().mGameBuyState.Exists(state => state.GameEnum == game))
        {
            (PopUIManager.Open(PopEnum.GameShot) as PopGameShotCtl).Flush((SceneEnum)Enum.Parse(typeof(SceneEnum), game));
        }
        else
        {
            PopUIManager.Open(PopEnum.PayGame);
        }
    }

    public void ClkTestSystem()
    {
        SoundManager.instance.PlayShort("button_down");
        (PopUIManager.Open(PopEnum.TrainShot) as PopTestSystemShot).Flush(TestSystemEnum.Class1_Level1);
    }

    public void ClkJoinActivity()
    {
        SoundManager.instance.PlayShort("button_down");
        PopUIManager.Open(PopEnum.JoinActivity);
    }
}
