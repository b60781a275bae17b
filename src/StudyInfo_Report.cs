/*
 * Fetches the user's total learning time and days and shows them, or shows StudyInfoCtl's empty
 * state when offline or when the reply carries no data.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Report plane of the parent area: total learning time and days.
/// </summary>
public class StudyInfo_Report : MonoBehaviour
{
    public Text mLearningTime;
    public Text mLearningDays;

    public void Show()
    {
        if (!IsConnect.NetAvailable)
        {
            StudyInfoCtl.instance.ShowEmpty(true);
            return;
        }
        ServerManager.Instance.GetAsync(ServerUrl.TotalTime, tos_default.New().AddUserId(), (json) =>
        {
            var toc = JsonManager.Json2Object<toc_default<toc_data_totaltime>>(json);
            // Only a parsed reply with Code 1 and a Data body counts; anything else shows the
            // empty state and leaves both texts as they were.
            bool has_data = null != toc && toc.Code == 1 && null != toc.Data;
            StudyInfoCtl.instance.ShowEmpty(!has_data);
            if (has_data)
            {
                mLearningTime.text = toc.Data.LearningTime.ToString();
                mLearningDays.text = toc.Data.LearningDays.ToString();
            }
        });
    }
}
