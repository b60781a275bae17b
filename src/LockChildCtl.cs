/*
 * Shows a one-digit arithmetic question as a parental lock and runs a caller-set callback once the
 * typed answer is right. Start clears the answer boxes, builds the question with Flush and scales
 * the popup in. Keypad keys call SetNum, which fills up to two boxes, checks the joined digits and
 * starts the success or shake coroutine. The playing flag blocks input while either coroutine
 * runs, and index lets Delete clear the last filled box.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class LockChildCtl : PopBase
{
    public static LockChildCtl instance;

    /// <summary>
    /// Set by the opener after Open returns; called only after a correct answer, never by ClkClose.
    /// </summary>
    public Action mCallback { get; set; }
    public Text m_Num1;
    public Text m_Num2;
    public Text m_ResultNum1;
    public Text m_ResultNum2;
    public Text m_Erator;
    int index;
    bool playing;
    List<int> m_digit_list = new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
    Transform[] mQuestion = new Transform[2];
    List<string> m_erator_list = new List<string>() { "+", "-", "x" };
    IEnumerator Start()
    {
        SoundManager.instance.PlayShort("tip_parentlock");
        m_Num1.text = string.Empty;
        m_Num2.text = string.Empty;
        m_ResultNum1.text = string.Empty;
        m_ResultNum2.text = string.Empty;
        Flush();
        // Grows the popup from zero to full size in about a third of a second with a sine ease;
        // the line after the loop snaps it to exactly one.
        for (float i = 0; i < 1; i += Time.deltaTime * 3)
        {
            transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, Mathf.Sin(Mathf.PI / 2 * i));
            yield return new WaitForEndOfFrame();
        }
        transform.localScale = Vector3.one;
    }
    IEnumerator TError()
    {
        playing = true;
        Vector3 pos1 = m_ResultNum1.transform.localPosition;
        Vector3 pos2 = m_ResultNum2.transform.localPosition;
        // Two sine cycles of up to 10 units either way over about a quarter second, moving only
        // boxes that hold a digit.
        for (float i = 0; i < 1; i += Time.deltaTime * 4)
        {
            if (!string.IsNullOrEmpty(m_ResultNum1.text))
            {
                m_ResultNum1.transform.localPosition = pos1 + new Vector3(Mathf.Sin(Mathf.PI * 4 * i) * 10, 0, 0);
            }
            if (!string.IsNullOrEmpty(m_ResultNum2.text))
            {
                m_ResultNum2.transform.localPosition = pos2 + new Vector3(Mathf.Sin(Mathf.PI * 4 * i) * 10, 0, 0);
            }
            yield return new WaitForEndOfFrame();
        }
        m_ResultNum1.transform.localPosition = pos1;
        m_ResultNum2.transform.localPosition = pos2;
        playing = false;
    }
    IEnumerator TCorrect()
    {
        playing = true;
        yield return 1;
        PopUIManager.Close(PopEnum.LockChild);
        if (null != mCallback)
            mCallback();
        playing = false;
    }
    void Awake()
    {
        instance = this;
        mQuestion = new Transform[]
        {
            m_ResultNum1.transform,
            m_ResultNum2.transform,
        };
    }
    private void Flush()
    {
        m_digit_list = m_digit_list.BreakRank();
        m_erator_list = m_erator_list.BreakRank();
        // Integer Range excludes its upper bound, so rd1 and rd2 pick positions 0 to 8 of the
        // reordered list, possibly the same one.
        int rd1 = UnityEngine.Random.Range(0, 9);
        int rd2 = UnityEngine.Random.Range(0, 9);
        int rd3 = UnityEngine.Random.Range(0, 3);
        Debug.Log("随机数1:" + rd1 + "随机数2:" + rd2 + "随机数3：" + rd3);
        m_Erator.text = m_erator_list[rd3];
        // For example, 3 and 7 with minus are swapped to give 7 - 3, answer 4.
        if (m_Erator.text.Trim() == "-" && m_digit_list[rd1] < m_digit_list[rd2])
        {//防止题目出现负数
            Debug.Log("交互顺序");
            int tmp = m_digit_list[rd1];
            int tmp2 = m_digit_list[rd2];
            m_digit_list[rd2] = tmp;
            m_digit_list[rd1] = tmp2;
        }
        m_Num1.text = m_digit_list[rd1].ToString();
        m_Num2.text = m_digit_list[rd2].ToString();
    }
    public void SetNum(int num)
    {
        SoundManager.instance.PlayShort("进去");
        if (playing)
            return;
        for (int i = 0; i < mQuestion.Length; i++)
        {
            // A leading 0 blocks a second digit, so an answer of 0 is checked as one digit.
            if (mQuestion[0].GetComponent<Text>().text == "0")
            {
                break;
            }
            Text tmp = mQuestion[i].GetComponent<Text>();

            if (string.IsNullOrEmpty(tmp.text))
            {
                tmp.text = num.ToString();
                break;
            }
        }
        bool correct = false;
        string input = string.Empty;
        for (int i = 0; i < mQuestion.Length; i++)
        {
            input += mQuestion[i].GetComponent<Text>().text;
        }
        if (m_Erator.text.Trim() == "x" && int.Parse(m_Num1.text.Trim()) * int.Parse(m_Num2.text.Trim()) == int.Parse(input.Trim()))
        {
            correct = true;
        }
        if (m_Erator.text.Trim() == "+" && int.Parse(m_Num1.text.Trim()) + int.Parse(m_Num2.text.Trim()) == int.Parse(input.Trim()))
        {
            correct = true;
        }
        if (m_Erator.text.Trim() == "-" && int.Parse(m_Num1.text.Trim()) - int.Parse(m_Num2.text.Trim()) == int.Parse(input.Trim()))
        {
            correct = true;
        }
        Debug.LogError("correct=" + correct);
        //验证正确
        if (correct)
        {
            StartCoroutine(TCorrect());
        }
        //验证不正确 不止一个输入框
        else if (!correct && !string.IsNullOrEmpty(m_ResultNum2.text))
        {
            // A wrong single digit gets no shake, as it may be the first of two: for 9 x 6, typing
            // 5 waits, then 4 passes while 3 shakes. Boxes stay filled after a shake, so Delete is
            // needed before retrying.
            StartCoroutine(TError());
        }
        else
        {
            Debug.Log("一个数字不做错误提示");
        }
        // Capped at 2 once both boxes are full, and held at 1 after a leading 0.
        index++;
        if (index > 2)
        {
            index = 2;
        }
        else if (mQuestion[0].GetComponent<Text>().text == "0")
        {
            index = 1;
        }
    }
    public override void Open()
    {
        
    }
    public override void Close()
    {
        Destroy(gameObject);
    }

    public void ClkClose()
    {
        SoundManager.instance.PlayShort("开关切换驾驶舱1");
        PopUIManager.Close(PopEnum.LockChild);
    }
    public void Delete()
    {
        if (index < 1)
        {
            return;
        }
        mQuestion[index - 1].GetComponent<Text>().text = string.Empty;
        index--;
    }
}
