/*
 * Lets the buyer pick an age group with toggles before going on to the delivery address scene,
 * storing the pick in ShopCtl.instance.curAgeId.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopPaySelectAge : PopBase {
    public Toggle[] toggles;
    // Use this for initialization
    void Start () {
        // Each toggle's name ends in its age id digit, so a toggle named Age2 gives 2. The first
        // toggle is turned on before any listener is added, so its id and white label are set here
        // by hand.
        toggles[0].isOn = true;
        ShopCtl.instance.curAgeId = int.Parse(toggles[0].name.Substring(toggles[0].name.Length - 1));
        toggles[0].transform.Find("Label").GetComponent<Text>().color = Color.white;

        for (int i = 0; i < toggles.Length; i++)
        {
            // A fresh local on each pass gives each listener its own toggle.
            Toggle toggle = toggles[i];
            toggle.onValueChanged.AddListener((bool b) =>
            {
                PaySelectAge(b, toggle);
            });
        }
    }

    /// <summary>
    /// 防止在选择年龄段点击我要买的时候 年龄段选择框消失，把选中的toggle存储
    /// </summary>
    private void PaySelectAge(bool isOn, Toggle t)
    {
        if (isOn)
        {
            t.transform.Find("Label").GetComponent<Text>().color = Color.white;
            ShopCtl.instance.curAgeId = int.Parse(t.name.Substring(t.name.Length-1));
        }
        else
        {
            t.transform.Find("Label").GetComponent<Text>().color = Color.black;
        }        
    }

    public void ClkConfirm()
    {
        Debug.Log("49元课程支付选择年龄段：curAgeId:" + ShopCtl.instance.curAgeId.ToString() + "curPackId:" + ShopCtl.instance.mGoodsInfo.Id);

        PopUIManager.Close(PopEnum.PaySelectAge);
        SceneManager.Get().OpenScene(SceneBaseEnum.SendGoodsAddress, ShopCtl.instance.mGoodsInfo.Id, ShopCtl.instance.curAgeId);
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
        PopUIManager.Close(PopEnum.PaySelectAge);
    }
}
