using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The signed-in child (userid -1 for a guest) and their settings.
/// </summary>
public class StudentInfo
{
    static StudentInfo instance = null;

    public int userid;
    public string name;
    public string mobile;
    public DateTime born;
    /// <summary>
    /// True for a boy (gender 1).
    /// </summary>
    public bool sex;
    public int headTexture;
    public int guidePage;
    public bool exchange;

    public int loginMethod;
    public int modeSetting;
    public int learningRate;
    public int screenTime;
    public int backgroundMusic;
    public int pattern;

    /// <summary>
    /// How many of the three loads (path, reward, game data) have come back.
    /// </summary>
    public int mInitProgress;

    public AndroidPathData mPathData = new AndroidPathData();
    /// <summary>
    /// The replies of GainMedalData and AllGameData, as the server sent them.
    /// </summary>
    public string mRewardData;
    public string mGameData;
    /// <summary>
    /// The games bought or free for this child.
    /// </summary>
    public List<toc_data_game_buy_state> mGameBuyState = new List<toc_data_game_buy_state>();

    public static StudentInfo Get()
    {
        if (null == instance)
        {
            instance = new StudentInfo();
        }
        return instance;
    }

    /// <summary>
    /// Forgets the child; the next Get starts a new one.
    /// </summary>
    public static void Discard()
    {
        instance = null;
    }

    public void InitData(toc_login data)
    {
        userid = data.Id;
        mobile = data.Phone;
        name = data.Name;
        DateTime.TryParse(data.Birthday, out born);
        sex = 1 == data.Gender;
        headTexture = data.HeadPortrait;
        guidePage = data.GuidePage;
        exchange = data.Exchange;
        loginMethod = data.LoginMethod;
        modeSetting = data.ModeSetting;
        learningRate = data.LearningRate;
        screenTime = data.ScreenTime;
        backgroundMusic = data.BackgroundMusic;
        pattern = data.Pattern;
    }

    /// <summary>
    /// Fills the child from values at hand, as for a guest; createTime is not kept.
    /// </summary>
    public void InitData(int userid, string mobile, string name, bool sex, int headTexture, DateTime born, DateTime createTime,
        int loginMethod, int modeSetting, int learningRate, int screenTime, int backgroundMusic, bool exchange)
    {
        this.userid = userid;
        this.mobile = mobile;
        this.name = name;
        this.sex = sex;
        this.headTexture = headTexture;
        this.born = born;
        this.loginMethod = loginMethod;
        this.modeSetting = modeSetting;
        this.learningRate = learningRate;
        this.screenTime = screenTime;
        this.backgroundMusic = backgroundMusic;
        this.exchange = exchange;
    }

    /// <summary>
    /// Loads the child's path (GamePath) into mPathData, then counts one in mInitProgress.
    /// </summary>
    public void InitFromAndroid_Path()
    {
        Load(ServerUrl.GamePath, (string json) =>
        {
            toc_default<toc_data_gamepath> toc = JsonManager.Json2Object<toc_default<toc_data_gamepath>>(json);
            if (1 == toc.Code)
            {
                mPathData.mPathFull_Xiaoban = toc.Data.MPathFullXiaoBan;
            }
        });
    }

    /// <summary>
    /// Loads the child's medals (GainMedalData), then counts one in mInitProgress.
    /// </summary>
    public void InitFromAndroid_Reward()
    {
        Load(ServerUrl.GetMedalData, (string json) => mRewardData = json);
    }

    /// <summary>
    /// Loads the child's study data (AllGameData), then counts one in mInitProgress.
    /// </summary>
    public void InitFromAndroid_GameData()
    {
        Load(ServerUrl.AllGameData, (string json) => mGameData = json);
    }

    /// <summary>
    /// Fetches the child's data from url, keeps it, then counts one in mInitProgress; a guest fetches nothing.
    /// </summary>
    void Load(string url, Action<string> keep)
    {
        if (-1 == userid)
        {
            mInitProgress++;
            return;
        }
        ServerManager.Instance.GetAsync(url, tos_default.New().AddUserId(), (string json) =>
        {
            keep(json);
            mInitProgress++;
        });
    }

    /// <summary>
    /// Fetches the games bought (GetBoughtCourse) into mGameBuyState; afterPay tells a refresh after a payment.
    /// </summary>
    public void UpdateGameBuyState(bool afterPay)
    {
        ServerManager.Instance.GetAsync(ServerUrl.GetBoughtCourse, tos_default.New().AddUserId(), (string json) =>
        {
            toc_default<List<toc_data_game_buy_state>> toc = JsonManager.Json2Object<toc_default<List<toc_data_game_buy_state>>>(json);
            if (1 == toc.Code)
            {
                mGameBuyState = toc.Data;
            }
            Debug.Log("UpdateGameBuyState afterPay=" + afterPay + " games=" + mGameBuyState.Count);
        });
    }

    /// <summary>
    /// Keeps the stage a guest picked (LoginCtl reads "touries" to skip the course pick next time).
    /// </summary>
    public void SetTouristCourse(int stage)
    {
        PlayerPrefs.SetInt("touries", stage);
    }
}
