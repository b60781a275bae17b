using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings plane of the parent area. A group of toggles stands for one number: the index of the
/// toggle that is on.
/// </summary>
public class StudyInfo_Setting : MonoBehaviour
{
    public Toggle mBackgroundMusic;
    public Toggle mGuidePage;
    public Toggle[] mModeSetting;
    public Toggle[] mLearningRate;
    public Toggle[] mScreenTime;

    public void Show()
    {
        StudyInfoCtl.instance.ShowEmpty(false);
        StudentInfo info = StudentInfo.Get();
        mBackgroundMusic.isOn = info.backgroundMusic == 1;
        mGuidePage.isOn = info.guidePage == 1;
        SetIndex(mModeSetting, info.modeSetting);
        SetIndex(mLearningRate, info.learningRate);
        SetIndex(mScreenTime, info.screenTime);
    }

    public void Save()
    {
        StudentInfo info = StudentInfo.Get();
        info.backgroundMusic = mBackgroundMusic.isOn ? 1 : 0;
        info.guidePage = mGuidePage.isOn ? 1 : 0;
        info.modeSetting = GetIndex(mModeSetting, info.modeSetting);
        info.learningRate = GetIndex(mLearningRate, info.learningRate);
        info.screenTime = GetIndex(mScreenTime, info.screenTime);

        tos_usersetting obj = new tos_usersetting();
        obj.userId = info.userid;
        obj.loginMethod = info.loginMethod;
        obj.modeSetting = info.modeSetting;
        obj.learningRate = info.learningRate;
        obj.screenTime = info.screenTime;
        obj.guidePage = info.guidePage;
        obj.backgroundMusic = info.backgroundMusic;
        obj.Pattern = info.pattern;
        toc_default<int> toc = ServerManager.Instance.PostObject<int>(ServerUrl.PostUserSetting, obj);
        if (null == toc || toc.Code != 1)
        {
            TipServer.Create().SetMsg("设置保存失败");
        }
    }

    /// <summary>
    /// Opens the pop-up of the button: About, CancelAccount or TeacherQrCode.
    /// </summary>
    public void ClkPop(string pop)
    {
        SoundManager.instance.PlayShort("button_down");
        PopUIManager.Open((PopEnum)Enum.Parse(typeof(PopEnum), pop));
    }

    static void SetIndex(Toggle[] toggles, int value)
    {
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i].isOn = i == value;
        }
    }

    /// <summary>
    /// The index of the toggle that is on; the old value when none is.
    /// </summary>
    static int GetIndex(Toggle[] toggles, int value)
    {
        for (int i = 0; i < toggles.Length; i++)
        {
            if (toggles[i].isOn)
            {
                return i;
            }
        }
        return value;
    }
}
