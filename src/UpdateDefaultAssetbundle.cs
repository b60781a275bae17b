/*
 * Runs a startup coroutine on Global's instance that asks the server for a URL prefix, then posts
 * the default bundle names and their manifests to get server MD5s. Each listed file that is
 * missing locally or has a different MD5 is fetched one at a time and written to the persistent
 * data path. The Login scene opens last, whatever the downloads did.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Startup: checks the APK version, brings the default bundles up to date, then opens the Login scene.
/// </summary>
public class UpdateDefaultAssetbundle
{
    static readonly string[] mDefaultBundles = { "sprite/online_sprite", "texture/online_texture", "prefab/online_prefab" };

    public static void Run()
    {
        Global.instance.StartCoroutine(TRun());
    }

    /// <summary>
    /// Downloads each default bundle (and its manifest) that is missing locally or whose MD5 differs from
    /// the server's. When the prefix or MD5 request fails, nothing is downloaded.
    /// </summary>
    static IEnumerator TRun()
    {
        Global.instance.UpdateApk();

        List<string> download_list = new List<string>();
        foreach (string ab in mDefaultBundles)
        {
            download_list.Add(ab);
            // Each bundle is paired with its manifest, so the three bundles give six entries, such
            // as sprite/online_sprite and sprite/online_sprite.manifest.
            download_list.Add(ab + ".manifest");
        }

        toc_default<string> prefix = ServerManager.Instance.Get<string>(ServerUrl.GetUrlPrefix, tos_default.New().AddSystem("android"));
        toc_default<toc_data_md5[]> md5s = null;
        if (null != prefix && 1 == prefix.Code)
        {
            md5s = ServerManager.Instance.PostObject<toc_data_md5[]>(ServerUrl.PostGetResources, tos_default.New().AddSystem("android").AddVersion(Application.version), download_list);
        }

        if (null != md5s && 1 == md5s.Code && Global.instance.mUpdateABFromServer)
        {
            Dictionary<string, string> find_md5_dic = new Dictionary<string, string>();
            foreach (toc_data_md5 it in md5s.Data)
            {
                // A later entry with the same FilePath overwrites an earlier one.
                find_md5_dic[it.FilePath] = it.Md5Code;
            }

            // With prefix P and app version V, sprite/online_sprite is fetched from
            // P/V/sprite/online_sprite.
            string httpUrl = prefix.Data + "/" + Application.version + "/";
            foreach (string ab in download_list)
            {
                string path = PathTool.gPersistentDataPath + ab;
                // A local file is kept when it matches the server's MD5 or the server sent no MD5
                // for it.
                if (File.Exists(path) && (!find_md5_dic.ContainsKey(ab) || find_md5_dic[ab].Equals(MD5Tool.GetMD5HashFromFile(path))))
                {
                    continue;
                }
                WWW www = new WWW(httpUrl + ab);
                yield return www;
                // A failed download is only logged; the loop goes on, and any older local file
                // stays.
                if (string.IsNullOrEmpty(www.error))
                {
                    File.WriteAllBytes(path, www.bytes);
                    UIWidgetManager.Get().UpdateFlow(www.bytes.Length);
                    Debug.Log("下载完成：\n" + www.url + "\n" + path);
                }
                else
                {
                    Debug.LogError(www.error + "\n" + www.url);
                }
            }
        }

        SceneManager.Get().OpenScene(SceneBaseEnum.Login);
    }
}
