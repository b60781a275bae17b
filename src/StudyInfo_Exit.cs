/*
 * Logout confirmation: Yes posts the logout and, on Code 1, clears the auto-login phone and opens
 * the login scene, otherwise shows the server's message. No hides this panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class StudyInfo_Exit : MonoBehaviour
{
	public void ClkYes()
	{
        var toc = ServerManager.Instance.Post<int>(ServerUrl.Logout, tos_default.New().AddUserId());
        Debug.Log("logout toc////////////:" + toc);
        if (toc != null)
		{
			if (toc.Code == 1)
			{
				SoundManager.instance.PlayShort("button_down");
				PrefsPort.SetAutoLoginPhone(string.Empty);
				Global.instance.isParentStatus = false;
				SceneManager.Get().OpenScene(SceneBaseEnum.Login);
			}
			else
			{
				TipServer.Create().SetMsg(toc.Message);
			}
		}else
		{
			TipServer.Create().SetMsg("服务器错误");
		}
	}
	public void ClkNo()
	{
		SoundManager.instance.PlayShort("button_down");
		gameObject.SetActive(false);
	}

	public void Show()
	{

	}
}
