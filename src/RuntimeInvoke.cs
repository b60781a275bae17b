using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs actions after a delay, for code that is not a MonoBehaviour or outlives one.
/// </summary>
public class RuntimeInvoke : MonoBehaviour
{
    static RuntimeInvoke instance = null;

    void Awake()
    {
        instance = this;
    }

    public static void InvokePlay(float delay, Action action)
    {
        instance.StartCoroutine(TInvokePlay(delay, action));
    }

    static IEnumerator TInvokePlay(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}
