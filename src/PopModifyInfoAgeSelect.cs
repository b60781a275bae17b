/*
 * Year, month and day pickers for editing the birthday. Open copies the stored birthday. The up
 * and down buttons step one field, then clamp the others, keeping the date no later than today and
 * the year no earlier than a hundred before the current one. CloseAndSave writes the result into
 * the ModifyInfo popup's temp_born and redraws it; Close hides the panel without saving.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PopModifyInfoAgeSelect : MonoBehaviour
{
    public Text textYear;
    public Text textMonth;
    public Text textDay;
    /// <summary>
    /// The picked date, held as three fields so each button can change one of them; Flush writes
    /// them to the labels.
    /// </summary>
    int year;
    int month;
    int day;

    private void Flush()
    {
        textYear.text = year + "年";
        textMonth.text = month + "月";
        textDay.text = day + "日";
    }

    public void Open()
    {
        year = StudentInfo.Get().born.Year;
        month = StudentInfo.Get().born.Month;
        day = StudentInfo.Get().born.Day;
        Flush();
        gameObject.SetActive(true);
    }
    public void Close()
    {
        SoundManager.instance.PlayShort("开关切换驾驶舱1");
        gameObject.SetActive(false);
    }
    public void CloseAndSave()
    {
        SoundManager.instance.PlayShort("button_down");
        PopModifyInfoCtl p = PopUIManager.Get(PopEnum.ModifyInfo) as PopModifyInfoCtl;
        p.temp_born = new DateTime(year, month, day);
        p.Show();
        gameObject.SetActive(false);
    }

    public void ClkBtnUp(string type)
    {
        SoundManager.instance.PlayShort("inputnumclick");
        // Year stops at the current year; month stops at 12, or at the current month in the
        // current year; day stops at the month's length, or at today's day in the current month.
        switch (type)
        {
            case "y":
                if (year < DateTime.Now.Year)
                {
                    year++;
                }
                break;
            case "m":
                if (year == DateTime.Now.Year)
                {
                    if (++month > DateTime.Now.Month)
                    {
                        month = DateTime.Now.Month;
                    }
                }
                else if (++month > 12)
                {
                    month = 12;
                }
                break;
            case "d":
                if (year == DateTime.Now.Year)
                {
                    if (month == DateTime.Now.Month)
                    {
                        if (++day > DateTime.Now.Day)
                        {
                            day = DateTime.Now.Day;
                        }
                    }
                    else if (++day > DateTime.DaysInMonth(year, month))
                    {
                        day = DateTime.DaysInMonth(year, month);
                    }
                }
                else if (++day > DateTime.DaysInMonth(year, month))
                {
                    day = DateTime.DaysInMonth(year, month);
                }
                break;
        }

        // Changing year or month can leave the day past the new month's end: 31 stepped from March
        // to April becomes 30, and 29 February stepped to a non-leap year becomes 28.
        if (day > DateTime.DaysInMonth(year, month))
        {
            day = DateTime.DaysInMonth(year, month);
        }

        // Any date on or after today is set to today.
        if (year >= DateTime.Now.Year)
        {
            if (month >= DateTime.Now.Month)
            {
                if (month > DateTime.Now.Month || day >= DateTime.Now.Day)
                {
                    year = DateTime.Now.Year;
                    month = DateTime.Now.Month;
                    day = DateTime.Now.Day;
                }
            }
        }

        Flush();
    }
    public void ClkBtnDown(string type)
    {
        SoundManager.instance.PlayShort("inputnumclick");
        switch (type)
        {
            case "y":
                // The year can go down to a hundred years before the current one and no further.
                if (year > DateTime.Now.Year - 100)
                {
                    year--;
                }
                break;
            case "m":
                // Stepping down wraps the month from 1 to 12 and the day from 1 to the month's
                // last day, no later than today; stepping up stops at the limit and does not wrap.
                if (--month < 1)
                {
                    month = 12;
                }
                break;
            case "d":
                if (--day < 1)
                {
                    day = DateTime.DaysInMonth(year, month);

                }
                break;
        }
        // The day is clamped to the month, and a wrap past today is set to today.
        if (day > DateTime.DaysInMonth(year, month))
        {
            day = DateTime.DaysInMonth(year, month);
        }
        // Only month and day are reset; the year is kept. For example, in the current year month 1
        // stepped down wraps to 12 and becomes today's month and day. Today's own date stays, as
        // it falls at midnight, not after DateTime.Now.
        if (new DateTime(year, month, day) > DateTime.Now)
        {
            month = DateTime.Now.Month;
            day = DateTime.Now.Day;
        }
        Flush();
    }
}
