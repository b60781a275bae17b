/*
 * Runs the end-of-game panel through a static instance that Awake sets. Show keeps the replay
 * callback, writes the score and GlobalParam's counts of right and wrong answers, and brings the
 * panel up. Replay and Return both hide the panel; Replay then runs the stored callback, and
 * Return calls TopTitleCtl's return.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game-over panel inside a game's prefab; it hides itself on Awake until Show.
/// </summary>
public class GameOverCtl : MonoBehaviour
{
    static GameOverCtl instance;

    public Text mScore;
    public Text mResult;

    Action mReplay;

    public static GameOverCtl GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
    }

    public void Show(int score, Action replay)
    {
        mReplay = replay;
        mScore.text = score.ToString();
        mResult.text = "答对" + GlobalParam.ques_correct + "题，答错" + GlobalParam.ques_error + "题";
        gameObject.SetActive(true);
        // Being the last sibling makes the panel draw on top of the other children of its parent.
        transform.SetAsLastSibling();
    }

    public void ClkReplay()
    {
        gameObject.SetActive(false);
        if (null != mReplay)
        {
            mReplay();
        }
    }

    public void ClkReturn()
    {
        gameObject.SetActive(false);
        TopTitleCtl.instance.OnClkReturn();
    }
}
