using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Title bar over the running game, made on first use under the top canvas. It shows only while
/// Global.mCurrentGame is active, so it does not cover the screenshot pop-up that sets its colour.
/// </summary>
public class TopTitleCtl : MonoBehaviour
{
    static TopTitleCtl m_instance;

    public static TopTitleCtl instance
    {
        get
        {
            if (null == m_instance)
            {
                m_instance = UguiMaker.newGameObject<TopTitleCtl>("TopTitle", Global.instance.mCanvasTop);
                Image bg = UguiMaker.newImage("bg", m_instance.transform, "public", "white");
                bg.rectTransform.sizeDelta = new Vector2(Common.gWidth, 90);
                bg.rectTransform.anchoredPosition = new Vector2(0, Common.gHeight * 0.5f - 45);
                Button btn = UguiMaker.newButton("return", bg.transform, "online_sprite", "icon_back_nor");
                btn.image.rectTransform.anchoredPosition = new Vector2(Common.gWidth * -0.5f + 60, 0);
                btn.onClick.AddListener(m_instance.OnClkReturn);
                m_instance.mBg = bg;
            }
            return m_instance;
        }
    }

    Image mBg;

    void Update()
    {
        GameObject game = Global.instance.mCurrentGame;
        mBg.gameObject.SetActive(null != game && game.activeSelf);
    }

    public void SetBgColor(Color color)
    {
        mBg.color = color;
    }

    /// <summary>
    /// Ends the game and goes back to the course hall of the stored game type.
    /// </summary>
    public void OnClkReturn()
    {
        SoundManager.instance.PlayShort("button_down");
        Destroy(Global.instance.mCurrentGame);
        if (PrefsPort.GetGameType() == (int)PlayGame.Dad)
        {
            SceneManager.Get().OpenScene(SceneBaseEnum.Twopack);
        }
        else if (PrefsPort.GetGameType() == (int)PlayGame.Son)
        {
            SceneManager.Get().OpenScene(SceneBaseEnum.Threepack);
        }
    }
}
