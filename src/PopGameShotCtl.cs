/*
 * Shows a game's screenshot page before it opens and makes sure that game's asset bundles are up
 * to date. Flush records the scene, and Start then runs as a coroutine. It asks the server for the
 * download URL prefix and downloads the screenshot bundle if it is not already on disk. It then
 * checks each local bundle against server MD5 values and downloads those that are missing or
 * changed while updating a progress bar. Finally it adds next and close buttons, warns when the
 * device volume is low, and pulses the next button until the popup is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.IO;

public class PopGameShotCtl : PopBase
{
    RawImage mBg;
    Button mNext;
    Button mClose;//关闭

    /// <summary>
    /// Set only by Flush; Start reads it for every path and name, so Flush has to run before Start
    /// does.
    /// </summary>
    SceneEnum mScene;
    IEnumerator Start()
    {
        #region 获取最新服务器
        var DataMap_GetServerUrl = tos_default.New().AddSystem("android");
        toc_default<string> toc_GetServerUrl = ServerManager.Instance.Get<string>(ServerUrl.GetUrlPrefix, DataMap_GetServerUrl);
        // A null reply means the request failed, and any Code other than 1 is a server-side
        // refusal; both close the popup before anything is shown.
        if (toc_GetServerUrl == null)
        {
            TipServer.Create().SetMsg("网络请求失败");
            PopUIManager.Close(PopEnum.GameShot);
            yield break;
        }
        else if (toc_GetServerUrl.Code != 1)
        {
            TipServer.Create().SetMsg(toc_GetServerUrl.Message);
            PopUIManager.Close(PopEnum.GameShot);
            yield break;
        }

        // The pack panels are hidden for the duration of this popup; only the close button shows
        // them again.
        if (null != TwoPackCtl.instance)
            TwoPackCtl.instance.gameObject.SetActive(false);
        if (null != ThreePackCtl.instance)
            ThreePackCtl.instance.gameObject.SetActive(false);


        
        // Every download below is fetched from this prefix plus the app version folder.
        string httpUrl = toc_GetServerUrl.Data + "/" + Application.version + "/";
        #endregion

        // Drawn as the first sibling so it acts as the background behind everything built later.
        Image screenfill = UguiMaker.newImage("screen_fill", transform, "public", "white", true, LoadResourcesEnum.Ab);
        screenfill.transform.SetAsFirstSibling();
        screenfill.rectTransform.sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
        screenfill.color = new Color32(117, 216, 208, 255);

        GameData gamedata = GameData.GetData(mScene);
        mBg = UguiMaker.newGameObject<RawImage>("mBg", transform);
        mBg.rectTransform.sizeDelta = new Vector2(1423, 800); 
        List<string> download_list = new List<string>();

        // The screenshot bundle and its manifest are fetched only when absent; an existing copy is
        // never checked again.
        download_list.Add("screenshort/" + mScene.ToString().ToLower());
        download_list.Add("screenshort/" + mScene.ToString().ToLower() + ".manifest");
        for (int i = 0; i < download_list.Count; i++)
        {
            string ab = download_list[i];
            if (!File.Exists(PathTool.gPersistentDataPath + ab))
            {
                // Keeps the background image transparent while it has no texture yet.
                mBg.color = Color.clear;
                WWW www = new WWW(httpUrl+ ab);
                yield return www;
                // A failed download is only logged, and the screenshot is still loaded from
                // whatever is on disk afterwards.
                if (www.isDone && string.IsNullOrEmpty(www.error))
                {
                    File.WriteAllBytes(PathTool.gPersistentDataPath + ab, www.bytes);
                    Debug.Log("下载完成：\n" + www.url + "\n" + PathTool.gPersistentDataPath + ab);
                    UIWidgetManager.Get().UpdateFlow(www.bytes.Length);
                }
                else
                    Debug.LogError(www.error + "\n" + www.url);
            }
        }
        mBg.color = Color.white;
        mBg.texture = ResManager.GetScreenshot(mScene.ToString().ToLower(), mScene.ToString() + ApkInfo.GetTipsLastName(), LoadResourcesEnum.Ab);
        // Non-Chinese builds add "en" to the sound name to pick the other language version.
        SoundManager.instance.PlayShort("aa_game_name", gamedata.game_name_zh + (ApkInfo.IsChinese() ? string.Empty : "en"));

        #region 下载AB资源
        Dictionary<string, string> find_md5_dic = new Dictionary<string, string>();
        download_list.Clear();
        // Each bundle path goes into the list together with its manifest, and the same list is
        // sent to the server to ask for their MD5 values.
        for (int i = 0; i < gamedata.ab_paths.Count; i++)
        {
            string url = GameData.GetDownloadPath(gamedata.ab_paths[i]);
            download_list.Add(url);
            download_list.Add(url + ".manifest");
        }

        var DataMap = tos_default.New().AddSystem("android").AddVersion(Application.version);
        toc_default<toc_data_md5[]> toc_d = ServerManager.Instance.PostObject<toc_data_md5[]>(ServerUrl.PostGetResources, DataMap, download_list);
        // If the MD5 request fails, the dictionary stays empty and every file already on disk is
        // treated as current.
        if (null != toc_d && toc_d.Code == 1)
            for (int i = 0; i < toc_d.Data.Length; i++)
                find_md5_dic.Add(toc_d.Data[i].FilePath, toc_d.Data[i].Md5Code);
       
        // Walks backwards so RemoveAt does not shift entries that have not been visited yet.
        for (int i = download_list.Count - 1; i >= 0; i--)
        {
            string local_url = PathTool.gPersistentDataPath + download_list[i];
            if (File.Exists(local_url))
            {
                // A file whose MD5 matches is dropped from the list; a mismatched one is deleted
                // so it gets downloaded again; a file the server did not report is kept as it is.
                if (find_md5_dic.ContainsKey(download_list[i]))
                {
                    string md5 = MD5Tool.GetMD5HashFromFile(local_url);
                    if (md5.Equals(find_md5_dic[download_list[i]]))
                        download_list.RemoveAt(i);
                    else
                        File.Delete(local_url);
                }
                else
                    download_list.RemoveAt(i);
            }
        }

        // With server updates turned off nothing is downloaded, even files missing locally.
        if (!Global.Get().mUpdateABFromServer)
            download_list.Clear();

        if (0 < download_list.Count)
        {
            Image img0 = UguiMaker.newImage("progress_bg", transform, "public", "progress_bg", true, LoadResourcesEnum.Ab);
            img0.type = Image.Type.Sliced;
            img0.rectTransform.sizeDelta = new Vector2(1010, 20);
            img0.rectTransform.anchoredPosition = new Vector2(0f, Common.gHeight * -0.5f + 25);
            img0.color = new Color(1, 1, 1, 0.4f);
            img0.raycastTarget = false;

            Image img1 = UguiMaker.newImage("progress_fill", img0.transform, "public", "progress_fill", true, LoadResourcesEnum.Ab);
            img1.type = Image.Type.Filled;
            img1.fillMethod = Image.FillMethod.Horizontal;
            img1.fillAmount = 0;
            img1.rectTransform.sizeDelta = new Vector2(1000, 10);
            img1.rectTransform.pivot = new Vector2(0f, 0.5f);
            img1.rectTransform.anchorMax = new Vector2(0f, 0.5f);
            img1.rectTransform.anchorMin = new Vector2(0f, 0.5f);
            img1.rectTransform.anchoredPosition = new Vector2(5, 0);
            img1.raycastTarget = false;
            
            Text text = UguiMaker.newTextUI("text", img0.transform, 1);
            text.rectTransform.sizeDelta = new Vector2(1000, 50);
            text.rectTransform.anchoredPosition = new Vector2(0, 24);
            text.alignment = TextAnchor.MiddleCenter;
            text.fontSize = 26;
            text.raycastTarget = false;
            text.color = Color.black;
            for (int i = 0; i < download_list.Count; i++)
            {
                string ab = download_list[i];
              
                Debug.Log(ab);
                WWW www = new WWW(httpUrl + ab);
                while (!www.isDone)
                {
                    // Overall progress is the share of finished files plus this file's share
                    // scaled by its own progress: with 4 files, i = 1 and progress 0.5 it gives
                    // 0.25 + 0.125 = 0.375.
                    float all_per = (1f * i / download_list.Count) + (1f / download_list.Count) * www.progress;
                    img1.fillAmount = all_per;
                    // Yielding any non-null value that is not a wait instruction resumes next
                    // frame, so the bar updates once per frame.
                    yield return 1;
                }
                if (string.IsNullOrEmpty(www.error))
                {
                    string path = PathTool.gPersistentDataPath + ab;
                    File.WriteAllBytes(path, www.bytes);
                    string file_md5 = MD5Tool.GetMD5HashFromFile(path);
                    UIWidgetManager.Get().UpdateFlow(www.bytes.Length);
                    Debug.Log("下载完成：\n" + www.url + "\n" + path);

                    // The pack panels are told to refresh after each file that was saved, before
                    // its MD5 is checked.
                    if (null != TwoPackCtl.instance)
                        TwoPackCtl.instance.ReflushDownLoad(mScene);
                    if (null != ThreePackCtl.instance)
                        ThreePackCtl.instance.ReflushDownLoad(mScene);
                    // A file whose hash differs from the server value is deleted after a tip is
                    // shown; files the server gave no hash for are accepted as they are.
                    if (find_md5_dic.ContainsKey(ab) && !find_md5_dic[ab].Equals(file_md5))
                    {
                        Debug.Log("MD5 匹配失败ab=" + ab + "\nfile_md5 = " + file_md5 + "\n网络md5 = " + find_md5_dic[ab]);
                       
                        string tempErrorMessage = "下载" + ab +"数据错误";
                        TipServer.Create().SetMsg(tempErrorMessage); 
                        File.Delete(path);
                    }
                }
                else
                    Debug.LogError(www.error + " " + ab + "\n" + www.url);

                // Snaps to the completed share after each file, failed or not; ToString(".00%")
                // formats 0.5 as "50.00%".
                img1.fillAmount = (i + 1f) / download_list.Count;
                text.text = "正在下载资源:" + img1.fillAmount.ToString(".00%");
            }
            img0.gameObject.SetActive(false);
        }
        #endregion

        #region 主动检测音量
        Debug.Log("unity_test主动检测音量");
        // Asks the Android side for the device volume; the check further down reads the values
        // stored in Global.instance.
        AndroidDataCtl.DoFromMainArr("GetDeviceVolume");

        #endregion

        mNext = UguiMaker.newButton("mNext", transform, "public", "button_next", LoadResourcesEnum.Ab);
        mNext.image.rectTransform.sizeDelta = new Vector2(100, 100);
        mNext.image.rectTransform.anchoredPosition = new Vector2(Common.gWidth * 0.5f - 80f, Common.gHeight * -0.5f + 80f);
        mNext.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayShort(SoundEnum.音效0);
            // Opens the game first, then closes this popup; the pack panels stay hidden on this
            // path.
            SceneManager.Get().OpenGame();
            PopUIManager.Close(PopEnum.GameShot);
        });

        #region 退出截图的关闭按钮
        SpriteState spriteState = new SpriteState();
        spriteState.highlightedSprite = ResManager.GetSprite("online_sprite", "lock_icon_del_nor", LoadResourcesEnum.Ab);
        spriteState.disabledSprite = ResManager.GetSprite("online_sprite", "lock_icon_del_nor", LoadResourcesEnum.Ab);
        spriteState.pressedSprite = ResManager.GetSprite("online_sprite", "lock_icon_del_press", LoadResourcesEnum.Ab);

        mClose = UguiMaker.newButton("mClose", transform, "online_sprite", "lock_icon_del_nor", LoadResourcesEnum.Ab);
        mClose.transition = Selectable.Transition.SpriteSwap;
        mClose.spriteState = spriteState;
        mClose.image.rectTransform.anchoredPosition = new Vector2(Common.gWidth * -0.5f + 39, Common.gHeight * 0.5f - 45f);
        mClose.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayShort(SoundEnum.开关切换驾驶舱1);
            PopUIManager.Close(PopEnum.GameShot);

            if (null != TwoPackCtl.instance)
                TwoPackCtl.instance.gameObject.SetActive(true);

            if (null != ThreePackCtl.instance)
                ThreePackCtl.instance.gameObject.SetActive(true);
        });

        #endregion


        // A short wait before reading Global.instance.DeviceVolume.
        yield return new WaitForSeconds(0.01f);
        float valueVolume = Global.instance.DeviceMaxVolume * 0.3f;
        Debug.Log("valueVolume: " + valueVolume + "DeviceVolume: " + Global.instance.DeviceVolume + "DeviceMaxVolume:" + Global.instance.DeviceMaxVolume);
        // Warns when the volume is below 30% of the maximum: with a maximum of 15 the threshold is
        // 4.5, so a volume of 4 triggers the tip.
        if (Global.instance.DeviceVolume < valueVolume+0.01)
        {
            TipServer.Create().SetMsg("当前音量较小,可能无法正常学习哦！！！");
        }
        float p = 0;
        float t = 0;
        // Never ends by itself; the coroutine stops when Close destroys this object.
        while (true)
        {
            // Scale moves between 1.4 and 1.5, since (sin p − 1) * 0.05 ranges from −0.1 to 0.
            t = 1.5f + (Mathf.Sin(p) - 1) * 0.5f * 0.1f;
            mNext.transform.localScale = new Vector3(t, t, 1);
            p += 0.2f;
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void Flush(SceneEnum s)
    {
        // Also resets the level counter and start time before the game opens.
        GlobalParam.current_guanka = 1;//=1表示从1开始
        GlobalParam.begin_time = (int)Time.timeSinceLevelLoad;
        TopTitleCtl.instance.SetBgColor(new Color(0, 0, 0, 0.5f));
        // Stores the scene both here and in ApkInfo.g_begin_scene.
        ApkInfo.g_begin_scene = mScene = s;
    }

    public override void Open()
    {

    }

    public override void Close()
    {
        Destroy(base.gameObject);
    }
}
