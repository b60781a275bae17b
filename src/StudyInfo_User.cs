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
        StudentInfo info = StudentInfo.Get();
        mName.text = info.name;
        mBirthday.text = info.born.Year + "-" + info.born.Month + "-" + info.born.Day;
        FlushHead();
    }

    public void FlushHead()
    {
        mHead.sprite = ResManager.GetSprite("online_sprite", "head" + StudentInfo.Get().headTexture);
    }
}
