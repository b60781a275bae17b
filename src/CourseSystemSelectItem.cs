/*
 * Plays a click sound and raises CourseClkEvent with this item's index, which
 * CourseSystemSelectCtl uses to learn the pick.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class CourseSystemSelectItem : MonoBehaviour
{

    public Action<int> CourseClkEvent;
    public int index = 0;

    public void ClkCourse()
    {
            SoundManager.instance.PlayShort("inputnumclick");

            if (CourseClkEvent != null)
                CourseClkEvent(index);
    }
}
