/*
 * Keypad key whose ClkItem sends its child Text label, parsed as an int, to
 * LockChildCtl.instance.SetNum; ClkDel blanks the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockChildItem : MonoBehaviour
{
    public void ClkDel()
    {
        transform.Find("Text").GetComponent<Text>().text = string.Empty;
    }
    public void ClkItem()
    {
        string number = transform.Find("Text").GetComponent<Text>().text;
        LockChildCtl.instance.SetNum(int.Parse(number));
    }
}
