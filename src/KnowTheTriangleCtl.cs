using UnityEngine;

/// <summary>
/// The game KnowTheTriangle, on the root of its prefab.
/// </summary>
public class KnowTheTriangleCtl : MonoBehaviour
{
    static KnowTheTriangleCtl instance;

    public static KnowTheTriangleCtl Get()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Plays the game again from its first level.
    /// </summary>
    public void Reset()
    {
        GlobalParam.ques_correct = 0;
        GlobalParam.ques_error = 0;
        GlobalParam.current_guanka = 1;
        GlobalParam.begin_time = (int)Time.timeSinceLevelLoad;
        Debug.Log("KnowTheTriangle restart");
    }
}
