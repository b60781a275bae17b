/*
 * Tests the parental lock popup by reading its arithmetic question off the screen, working out the
 * answer and typing it on the on-screen keys. OpenLock attaches the success callback and returns
 * the answer. Answer and Press are shared with ShopTest, which reaches the same lock from the buy
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LockChildTest
{
    static string Shown(string path) { return Host.Find(path).GetComponent<Text>().text; }

    /// <summary>Opens the lock through PopUIManager and reads the question off the screen.</summary>
    static int OpenLock(System.Action callback)
    {
        ((LockChildCtl)PopUIManager.Open(PopEnum.LockChild)).mCallback = callback;
        return Answer();
    }

    /// <summary>The answer to the open lock's question.</summary>
    internal static int Answer()
    {
        // Half a second of play lets the popup fill its question texts before they are parsed.
        Player.Run(0.5f);
        int a = int.Parse(Shown("Num1")), b = int.Parse(Shown("Num2"));
        switch (Shown("Erator"))
        {
            case "+": return a + b;
            case "-": return a - b;
            // Any operator other than + or - is treated as multiplication.
            default: return a * b;
        }
    }

    internal static void Press(string digits)
    {
        foreach (char d in digits)
        {
            Host.Click("Keys/" + d);
            Player.Run(0.1f);
        }
        Player.Run(0.5f);
    }

    [Fact]
    public void RightAnswerRunsTheCallbackAndClosesTheLock()
    {
        using (new App())
        {
            bool called = false;
            int answer = OpenLock(() => called = true);
            Press(answer.ToString());
            Assert.True(called);
            Assert.False(PopUIManager.IsShow(PopEnum.LockChild));
        }
    }

    [Fact]
    public void WrongTwoDigitAnswerLeavesTheLockOpen()
    {
        using (new App())
        {
            bool called = false;
            int answer = OpenLock(() => called = true);
            // 88 is typed instead of 99 when the answer is 9, so no prefix of the typed entry
            // equals the answer.
            Press(answer == 9 ? "88" : "99");
            Assert.False(called);
            Assert.True(PopUIManager.IsShow(PopEnum.LockChild));
            Assert.Equal(answer == 9 ? "88" : "99", Shown("Result1") + Shown("Result2"));
        }
    }
}
