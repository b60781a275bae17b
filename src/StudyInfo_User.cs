using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// User plane of the parent area: the child's name, birthday and head.
/// </summary>
public class StudyInfo_User : MonoBehaviour
{
    public Text mName;
    public Text mBirthday;
    public Image mHead;

    public void Show()
    {
        StudyInfoCtl.instance.ShowEmpty(false);
        StudentInfo info = StudentInfo.Get();
        mName.text = info.name;
        mBirthday.text = info.born.Year + "-" + info.born.Month + "-" + info.born.Day;
        FlushHead();
    }

    /// <summary>
    /// Opens the profile from the settings page, filled from StudentInfo.
    /// </summary>
    public void ClkEdit()
    {
        SoundManager.instance.PlayShort("button_down");
        StudentInfo info = StudentInfo.Get();
        tos_data_information tdi = new tos_data_information();
        tdi.id = info.userid;
        tdi.name = info.name;
        tdi.birthday = info.born.ToString();
        tdi.genderType = info.sex ? 1 : 0;
        tdi.headPortrait = info.headTexture;
        (PopUIManager.Open(PopEnum.ModifyInfo) as PopModifyInfoCtl).Show(tdi);
    }

    public void FlushHead()
    {
        mHead.sprite = ResManager.GetSprite("online_sprite", "head" + StudentInfo.Get().headTexture);
    }
}
