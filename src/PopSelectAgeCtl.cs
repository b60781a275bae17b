/*
 * Shows a confirmation popup that turns the entered birthday into a course level, writes the
 * prompt text and fills three preview images for that level. On confirm it posts the held
 * tos_data_information to the server. Init must run first, because ClkConfirm and ClkClose both
 * read the information it stores. A successful post copies the fields into StudentInfo and
 * refreshes StudyInfoCtl or an active TwoPackCtl, while ClkClose reopens the ModifyInfo popup with
 * the same data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopSelectAgeCtl : PopBase {
    /// <summary>
    /// Set by Init and kept until this popup is destroyed; it is both the request body for the post
    /// and the data handed back to the edit popup.
    /// </summary>
    tos_data_information tos_Data_Information;

    string s = "您宝宝生日为2019-09-12，即将为您开放L0启蒙课程的课程，请确定是否正确？";

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="information"></param>
    public void Init(tos_data_information information) {
        tos_Data_Information = information;
        List<Sprite> sprites = new List<Sprite>();
        string txt = string.Empty;//课程名称
        Transform layout = gameObject.transform.Find("Cont/layout");
        System.TimeSpan ts = System.DateTime.Now - System.Convert.ToDateTime(information.birthday);
        System.DateTime dt = System.Convert.ToDateTime(information.birthday);
        string year = dt.Year.ToString();
        string month = dt.Month.ToString();
        string day = dt.Day.ToString();
        // Month and day are not zero-padded, so a birthday of 2019-09-12 is shown as 2019/9/12.
        string curbirth = $"{year}/{month}/{day}";

        // The cast binds before the division, so whole days are divided by 365 as integers: 1500
        // days gives 4 (L1), and 1824 days still gives 4 because leap days are not counted.
        int age = (int)ts.TotalDays / 365;//年龄
        Debug.LogError("days = " + ts.TotalDays + "    age:" + age);

        // Levels: up to 3 is L0 (a birthday in the future too), 4 is L1, 5 and up is L2, as
        // ClkConfirm reads them.
        if (age < 4) {
            txt = "L0启蒙课程";
            sprites.Add(ResManager.GetSprite("onepack_sprite", "sort_vegetables"));
            sprites.Add(ResManager.GetSprite("onepack_sprite", "vegetables_number"));
            sprites.Add(ResManager.GetSprite("onepack_sprite", "cognition_1_2"));
        } else if (age >= 4 && age < 5) {
            txt = "L1基础课程";
            sprites.Add(ResManager.GetSprite("onepack_sprite", "together_cook"));
            sprites.Add(ResManager.GetSprite("onepack_sprite", "animal_and_flower"));
            sprites.Add(ResManager.GetSprite("onepack_sprite", "colorful_caterpillar"));
        } else {
            txt = "L2进阶课程";
            sprites.Add(ResManager.GetSprite("onepack_sprite", "catch_sheep"));
            sprites.Add(ResManager.GetSprite("onepack_sprite", "sea_bottom_adventure"));
            sprites.Add(ResManager.GetSprite("onepack_sprite", "birthday_cake"));
        }

        gameObject.transform.Find("Cont/Text").GetComponent<Text>().text = $"<color=#FFFDFDFF>您宝宝生日为</color><color=#FFD800FF>{curbirth}</color>，即将为您开放<color=#FFD800FF>{txt}</color>的课程，请确定是否正确？";
        // Needs one sprite per layout child; every level adds three.
        for (int i = 0; i < layout.childCount; i++) {
            Image img = layout.GetChild(i).transform.GetChild(0).transform.GetComponent<Image>();
            img.sprite = sprites[i];
        };

    }


    /// <summary>
    /// 确认
    /// </summary>
    public void ClkConfirm() {
        // PostObject hands the parsed response straight back to this method. Code 1 is taken as
        // success, and any other code shows the server's Message.
        toc_default<int> toc = ServerManager.Instance.PostObject<int>(ServerUrl.PostInformation, tos_Data_Information);
        if (toc.Code == 1) {
            StudentInfo.Get().headTexture = tos_Data_Information.headPortrait;
            StudentInfo.Get().name = tos_Data_Information.name;
            StudentInfo.Get().born = System.Convert.ToDateTime(tos_Data_Information.birthday);
            // A genderType of 1 is stored as sex true; every other value becomes false.
            StudentInfo.Get().sex = (tos_Data_Information.genderType == 1) ? true : false;
            StudentInfo.Get().UpdateGameBuyState(false);

            // StudyInfoCtl takes priority; TwoPackCtl is refreshed only when StudyInfoCtl is
            // absent and the TwoPackCtl object is active.
            if (null != StudyInfoCtl.instance) {
                StudyInfoCtl.instance.mPlaneUser.FlushHead();
                StudyInfoCtl.instance.mPlaneSetting.Show();
            } else {
                if (null != TwoPackCtl.instance) {
                    if (TwoPackCtl.instance.gameObject.activeSelf) {
                        // Age is recomputed from the saved StudentInfo.born with the same
                        // days-divided-by-365 rule as Init, giving the level index 0, 1 or 2 for
                        // ReflushAge and FlushStation.
                        System.TimeSpan ts = System.DateTime.Now - StudentInfo.Get().born;
                        Debug.LogError("days = " + ts.TotalDays);
                        int age = (int)ts.TotalDays / 365;//年龄
                        if (age < 4) {
                            TwoPackCtl.instance.ReflushAge(0);
                            TwoPackCtl.instance.FlushStation(0);
                        } else if (age < 5) {
                            TwoPackCtl.instance.ReflushAge(1);
                            TwoPackCtl.instance.FlushStation(1);
                        } else {
                            TwoPackCtl.instance.ReflushAge(2);
                            TwoPackCtl.instance.FlushStation(2);
                        }
                    }
                }
            }

        } else {
            TipServer.Create().SetMsg(toc.Message);
        }
        // Runs whether or not the post succeeded.
        if (null != Global.instance) {
            if (Global.instance.isParentStatus) {
                Debug.Log("家长中心进行设置信息，不做跳转");
                StudyInfoCtl.instance.mPlaneUser.Show();
            }
        }

        Debug.Log("+=================Paeant Status:" + Global.instance.isParentStatus);

        // Closing and destroying come after both branches, so a failed post also dismisses the
        // popup.
        PopUIManager.Close(PopEnum.SelectAge);
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// 打开
    /// </summary>
    public override void Open() {

    }
    /// <summary>
    /// 关闭
    /// </summary>
    public override void Close() {
    }
    /// <summary>
    /// 关闭
    /// </summary>
    public void ClkClose() {
        // The popup is torn down before ModifyInfo is opened, and the stored information is passed
        // to its Show.
        PopUIManager.Close(PopEnum.SelectAge);
        GameObject.Destroy(gameObject);

        PopModifyInfoCtl modifyInfoCtl = PopUIManager.Open(PopEnum.ModifyInfo) as PopModifyInfoCtl;
        modifyInfoCtl.Show(tos_Data_Information);

    }

}
