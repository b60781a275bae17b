/*
 * Shows a full-screen screenshot preview before a test level, making sure its asset bundles are on
 * disk first. Start runs the whole sequence as one coroutine: it gets the resource URL prefix,
 * downloads the screenshot bundle if missing, and compares the level's bundle files against server
 * MD5 values. It then fetches whatever is missing or stale behind a progress bar, checks the
 * device volume, builds the next and close buttons, and pulses the next button forever. Flush must
 * set the TestSystemEnum before Start runs, since Start reads it to load TestSystemData.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopTestSystemShot : PopBase
{
    private RawImage mBg;

    private Button mNext;

    private Button mClose;

    private TestSystemEnum mTrain;
    /// <summary>
    /// Class, level and bundle list for the chosen test, read once in Start and used later by the
    /// next button.
    /// </summary>
    private TestSystemData mData;

    private void Awake()
    {
    }

    private IEnumerator Start()
    {
        // Stretches the popup to the full screen size held in Common.
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(Common.gWidth, Common.gHeight);

        // 获取最新的资源网址
        var url_prefix = ServerManager.Instance.Get<string>(ServerUrl.GetUrlPrefix, tos_default.New().AddSystem("android"));
        // A null response or a Code other than 1 shows a tip and closes the popup before anything
        // is built.
        if (null == url_prefix || url_prefix.Code != 1)
        {
            TipServer.Create().SetMsg(null == url_prefix ? "网络请求失败" : url_prefix.Message);
            PopUIManager.Close(PopEnum.TrainShot);
            yield break;
        }

        // 资源网址
        var httpUrl = url_prefix.Data + "/" + Application.version + "/";

        // Depends on mTrain having already been set by Flush.
        mData = TestSystemData.Get(mTrain);
        mBg = UguiMaker.newGameObject<RawImage>("mBg", transform);
        mBg.rectTransform.sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
        {
            // The screenshot bundle name joins class and level with an underscore, e.g. class A
            // and level 3 give "A_3".
            var screenName = mData.mClass + "_" + mData.mLevel;

            // 检验资源完整性
            var download_list = new List<string>()
            {
                "screenshort/" + screenName,
                "screenshort/" + screenName + ".manifest",
            };
            // Only files not yet in the persistent data path are fetched; a failed download is
            // logged and not retried.
            for (int i = 0; i < download_list.Count; i++)
            {
                string ab = download_list[i];
                if (File.Exists(PathTool.gPersistentDataPath + ab))
                    continue;
                // The background stays invisible while downloading and turns white once the
                // texture is assigned below.
                mBg.color = Color.clear;
                // Files come from httpUrl: the server prefix, "/", Application.version and "/",
                // e.g. prefix X and version V give "X/V/" followed by the bundle path.
                WWW www = new WWW(httpUrl + ab);
                yield return www;
                if (www.isDone && string.IsNullOrEmpty(www.error))
                {
                    Debug.Log("下载完成：\n" + www.url + "\n" + PathTool.gPersistentDataPath + ab);
                    // Saved bytes are counted through UIWidgetManager.UpdateFlow, as in the main
                    // download loop below.
                    File.WriteAllBytes(PathTool.gPersistentDataPath + ab, www.bytes);
                    UIWidgetManager.Get().UpdateFlow(www.bytes.Length);
                }
                else
                {
                    Debug.LogError(www.error + "\n" + www.url);
                }
            }

            mBg.color = Color.white;
            mBg.texture = ResManager.GetScreenshot(screenName, screenName);
        }

        // In gIsMinProcess mode the image is made 500 units wider than the screen.
        if (Common.gIsMinProcess)
        {
            mBg.rectTransform.sizeDelta = new Vector2(Common.gWidth + 500, Common.gHeight);
        }
        else
        {
            mBg.rectTransform.sizeDelta = new Vector2(Common.gWidth, Common.gHeight);
        }

        {

            // 从服务器获取图片资源的md5
            Dictionary<string, string> find_md5_dic = new Dictionary<string, string>();
            // Builds the list of bundle files for this test: each m_ab_paths entry plus its
            // .manifest.
            var download_list = new List<string>();
            for (int i = 0; i < mData.m_ab_paths.Count; i++)
            {
                string ab = mData.m_ab_paths[i];
                // Only the first '|' is removed, e.g. "a|b|c" becomes "ab|c".
                if (ab.Contains("|"))
                {
                    ab = ab.Remove(ab.IndexOf('|'), 1);
                }
                download_list.Add(ab);
                download_list.Add(ab + ".manifest");
            }
            {
                // The server returns one MD5 per file; the dictionary stays empty unless
                // mUpdateABFromServer is on and the reply has Code 1.
                var md5s = ServerManager.Instance.PostObject<toc_data_md5[]>(ServerUrl.PostGetResources, tos_default.New().AddSystem("android").AddVersion(Application.version), download_list);
                if (Global.Get().mUpdateABFromServer && null != md5s && md5s.Code == 1)
                {
                    for (int i = 0; i < md5s.Data.Length; i++)
                    {
                        find_md5_dic.Add(md5s.Data[i].FilePath, md5s.Data[i].Md5Code);
                    }
                }
            }

            // 对已经下载的资源和服务器md5比较
            for (int i = download_list.Count - 1; i >= 0; i--)
            {
                // Walks the list backwards so RemoveAt does not shift entries not yet visited.
                // Files missing on disk stay listed for download, and a file whose MD5 matches is
                // dropped. A mismatched file is deleted and kept in the list, while a file the
                // server gave no MD5 for is dropped and its local copy kept. With an empty
                // dictionary, every file already on disk is therefore kept as is and only missing
                // files are fetched.
                var src = PathTool.gPersistentDataPath + download_list[i];
                if (!File.Exists(src))
                    continue;

                if (find_md5_dic.ContainsKey(download_list[i]))
                {
                    if (MD5Tool.GetMD5HashFromFile(src).Equals(find_md5_dic[download_list[i]]))
                    {
                        Debug.Log("md5匹配成功不需要下载" + download_list[i] + ", " + find_md5_dic[download_list[i]]);
                        download_list.RemoveAt(i);
                    }
                    else
                    {
                        Debug.Log("md5匹配失败,需要下载" + download_list[i] + ", " + find_md5_dic[download_list[i]]);
                        File.Delete(src);
                    }
                }
                else
                {
                    Debug.Log("服务器没有返回md5" + download_list[i]);
                    download_list.RemoveAt(i);
                }
            }

            // The progress bar is built only when something is left to download.
            if (0 < download_list.Count)
            {
                Image img0;
                // Bar background is a thin translucent strip near the bottom edge; the fill is a
                // 1000-wide child pinned to its left edge with a 5-unit inset.
                img0 = UguiMaker.newImage("progress_bg", transform, "public", "progress_bg");
                img0.type = Image.Type.Sliced;
                img0.rectTransform.sizeDelta = new Vector2(1010, 20);
                img0.rectTransform.anchoredPosition = new Vector2(0, Common.gHeight * -0.5f + 25f);
                img0.color = new Color(1, 1, 1, 0.4f);
                img0.raycastTarget = false;
                Image img;
                img = UguiMaker.newImage("progress_fill", img0.transform, "public", "progress_fill");
                img.type = Image.Type.Filled;
                img.fillMethod = Image.FillMethod.Horizontal;
                img.fillAmount = 0f;
                img.rectTransform.sizeDelta = new Vector2(1000, 10);
                img.rectTransform.pivot = new Vector2(0, 0.5f);
                img.rectTransform.anchorMax = new Vector2(0f, 0.5f);
                img.rectTransform.anchorMin = new Vector2(0f, 0.5f);
                img.rectTransform.anchoredPosition = new Vector2(5, 0);
                img.raycastTarget = false;

                // Downloads run one after another inside this coroutine.
                for (int i = 0; i < download_list.Count; i++)
                {
                    string ab = download_list[i];
                    WWW www = new WWW(httpUrl + ab);
                    while (!www.isDone)
                    {
                        // Each file owns an equal slice of the bar: with 4 files, file index 1 at
                        // half progress gives 1/4 + 0.5/4 = 0.375.
                        img.fillAmount = 1f * i / download_list.Count + (1f / download_list.Count) * www.progress;
                        // Yielding 1 resumes on the next frame, so the bar updates once per frame.
                        yield return 1;
                    }
                    if (string.IsNullOrEmpty(www.error))
                    {
                        string path = PathTool.gPersistentDataPath + ab;
                        File.WriteAllBytes(path, www.bytes);
                        // The written file's MD5 is checked only when the server sent one; on
                        // mismatch the file is deleted and a tip shown, but the bar still
                        // advances.
                        var file_md5 = MD5Tool.GetMD5HashFromFile(path);
                        UIWidgetManager.Get().UpdateFlow(www.bytes.Length);
                        if (find_md5_dic.ContainsKey(ab))
                        {
                            if (!find_md5_dic[ab].Equals(file_md5))
                            {
                                File.Delete(path);
                                TipServer.Create().SetMsg("MD5 匹配失败" + ab);
                                Debug.Log("MD5 匹配失败" + ab);
                            }
                            else
                            {
                                Debug.Log("MD5 成功匹配" + ab);
                            }
                        }
                        img.fillAmount = (i + 1f) / download_list.Count;
                    }
                    else
                    {
                        // A failed request is only logged; the bar is not moved to the end of this
                        // file's slice.
                        Debug.LogError(www.error + "\n" + www.url);
                    }
                }

            }
        }

        Debug.Log("unity_test主动检测音量");
        // Asks the native side for the current volume; Global's DeviceVolume is read after the
        // 0.01 s wait below.
        AndroidDataCtl.DoFromMainArr("GetDeviceVolume");


        // Next button in the lower-right corner: hides TwoPackCtl and ThreePackCtl if they exist,
        // closes this popup, then opens the TestSystem scene with mData's class and level.
        mNext = UguiMaker.newButton("mNext", transform, "public", "button_next");
        mNext.image.rectTransform.sizeDelta = new Vector2(100, 100);
        mNext.image.rectTransform.anchoredPosition = new Vector2(Common.gWidth * 0.5f - 80, Common.gHeight * -0.5f + 80);
        mNext.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayShort("音效0");
            if (null != TwoPackCtl.instance)
            {
                TwoPackCtl.instance.gameObject.SetActive(false);
            }
            if (null != ThreePackCtl.instance)
            {
                ThreePackCtl.instance.gameObject.SetActive(false);
            }
            PopUIManager.Close(PopEnum.TrainShot);

            SceneManager.Get().OpenScene(SceneBaseEnum.TestSystem, mData.mClass, mData.mLevel);


        });

        SpriteState spriteState = default(SpriteState);
        spriteState.highlightedSprite = ResManager.GetSprite("online_sprite", "lock_icon_del_nor");
        spriteState.disabledSprite = ResManager.GetSprite("online_sprite", "lock_icon_del_nor");
        spriteState.pressedSprite = ResManager.GetSprite("online_sprite", "lock_icon_del_press");
        // Close button in the upper-left corner, swapping to the press sprite while held.
        mClose = UguiMaker.newButton("mClose", transform, "online_sprite", "lock_icon_del_nor");
        mClose.transition = Selectable.Transition.SpriteSwap;
        mClose.spriteState = spriteState;
        mClose.image.rectTransform.anchoredPosition = new Vector2(Common.gWidth * -0.5f + 39, Common.gHeight * 0.5f - 45);
        mClose.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayShort("开关切换驾驶舱1");
            PopUIManager.Close(PopEnum.TrainShot);
        });

        yield return new WaitForSeconds(0.01f);
        // Warns when the volume is at or under 30% of the maximum, e.g. a maximum of 15 gives 4.5,
        // and a volume of 4 or 4.5 both show the tip because of the added 0.01.
        var valueVolume = Global.instance.DeviceMaxVolume * 0.3f;
        Debug.Log("valueVolume: " + valueVolume + "DeviceVolume: " + Global.instance.DeviceVolume + "DeviceMaxVolume:" + Global.instance.DeviceMaxVolume);
        if (Global.instance.DeviceVolume < valueVolume + 0.01)
        {
            TipServer.Create().SetMsg("当前音量较小,可能无法正常学习哦！！！");
        }



        // Pulses the next button forever: scale = 1.5 + (sin − 1) × 0.05, so it swings between 1.4
        // and 1.5. sin_index gains 0.2 per 0.01 s wait, giving one cycle in about 31 steps. The
        // loop ends only when the object is destroyed, which stops its coroutines.
        float sin_index = 0;
        float temp = 0;
        while (true)
        {
            temp = 1.5f + (Mathf.Sin(sin_index) - 1) * 0.5f * 0.1f;
            mNext.transform.localScale = new Vector3(temp, temp, 1f);
            sin_index += 0.2f;
            yield return new WaitForSeconds(0.01f);
        }
    }
    /// <summary>
    /// Builds the same next and close buttons and pulse as the end of Start, without the URL
    /// lookup, downloads, screenshot or volume check.
    /// </summary>
    private IEnumerator Start1()
    {
        mData = TestSystemData.Get(mTrain);


        mNext = UguiMaker.newButton("mNext", transform, "public", "button_next");
        mNext.image.rectTransform.sizeDelta = new Vector2(100, 100);
        mNext.image.rectTransform.anchoredPosition = new Vector2(Common.gWidth * 0.5f - 80, Common.gHeight * -0.5f + 80);
        mNext.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayShort("音效0");
            if (null != TwoPackCtl.instance)
            {
                TwoPackCtl.instance.gameObject.SetActive(false);
            }
            if (null != ThreePackCtl.instance)
            {
                ThreePackCtl.instance.gameObject.SetActive(false);
            }
            PopUIManager.Close(PopEnum.TrainShot);

            SceneManager.Get().OpenScene(SceneBaseEnum.TestSystem, mData.mClass, mData.mLevel);


        });

        SpriteState spriteState = default(SpriteState);
        spriteState.highlightedSprite = ResManager.GetSprite("online_sprite", "lock_icon_del_nor");
        spriteState.disabledSprite = ResManager.GetSprite("online_sprite", "lock_icon_del_nor");
        spriteState.pressedSprite = ResManager.GetSprite("online_sprite", "lock_icon_del_press");
        mClose = UguiMaker.newButton("mClose", transform, "online_sprite", "lock_icon_del_nor");
        mClose.transition = Selectable.Transition.SpriteSwap;
        mClose.spriteState = spriteState;
        mClose.image.rectTransform.anchoredPosition = new Vector2(Common.gWidth * -0.5f + 39, Common.gHeight * 0.5f - 45);
        mClose.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayShort("开关切换驾驶舱1");
            PopUIManager.Close(PopEnum.TrainShot);
        });


        float sin_index = 0;
        float temp = 0;
        while (true)
        {
            temp = 1.5f + (Mathf.Sin(sin_index) - 1) * 0.5f * 0.1f;
            mNext.transform.localScale = new Vector3(temp, temp, 1f);
            sin_index += 0.2f;
            yield return new WaitForSeconds(0.01f);
        }
    }
    /// <summary>
    /// Stores the test to preview; this must happen before Start runs.
    /// </summary>
    public void Flush(TestSystemEnum s)
    {
        mTrain = s;

    }
    public override void Open()
    {


    }

    /// <summary>
    /// Destroying the object also stops Start's endless pulse loop.
    /// </summary>
    public override void Close()
    {
        Destroy(gameObject);
    }
}
