/*
 * Shows a course list popup: Start fills the title and one Text per child of m_ContantTxtsPart
 * from a fixed list of course names, then scales the popup in from zero over roughly a third of a
 * second. ClkClose asks PopUIManager to close it, which destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class PopActvityCovert : PopBase
{
    public Text m_TitleTxt;
    public Transform m_ContantTxtsPart;

    List<string> courseNames = new List<string> { "蔬菜分一分", "蔬菜分一分", "蔬菜分一分", "蔬菜分一分","蔬菜分一分", "蔬菜分一分" };

     IEnumerator Start()
    {
        CourseData courseData = new CourseData("L1基础课程", courseNames);
        m_TitleTxt.text = courseData.title;
        // Child i of the container gets the name at index i of courseNames.
        for(int i=0;i< m_ContantTxtsPart.childCount;i++)
        {
            Text txt = m_ContantTxtsPart.GetChild(i).transform.GetComponent<Text>();
            txt.text = courseData.courseNames[i];
        }

        float t = 0f;
        // t advances by three times the frame time, so the growth lasts about 1/3 s; the sine
        // easing makes it fast at first, e.g. t = 0.5 gives a scale of sin(π/4) ≈ 0.71.
        while (t < 1)
        {
            transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, Mathf.Sin(Mathf.PI * 0.5f * t));
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime * 3f;
        }
        // The loop exits once t passes 1 without drawing that frame, so the final scale is set
        // explicitly.
        transform.localScale = Vector3.one;
    }

    public void ClkClose()
    {
        SoundManager.instance.PlayShort(SoundEnum.开关切换驾驶舱1);
        PopUIManager.Close(PopEnum.ActivityConvert);
    }
    public override void Open()
    {
      
    }

    public override void Close()
    {
        Destroy(gameObject);
    }

    struct CourseData
    {
        public string title;
        public List<string> courseNames;
        public CourseData(string _title, List<string> _courses)
        {
            title = _title;
            courseNames = _courses;
        }
    }


}
