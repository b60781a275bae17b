using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// New APK version: shows the version and its notes; a forced update has no close button.
/// </summary>
public class PopUpdateApkCtl : PopBase
{
    public Text mVersion;
    public Text mIntroduction;
    public GameObject mBtnClose;

    toc_data_updateapk mData;

    public void SetData(toc_data_updateapk data)
    {
        mData = data;
        mVersion.text = data.Version;
        mIntroduction.text = data.Introduction;
        mBtnClose.SetActive(!data.ForcedUpdating);
    }

    public void ClkUpdate()
    {
        AndroidDataCtl.DoFromMainArr("UpdateApk", mData.FilePath);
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
        PopUIManager.Close(PopEnum.UpdateApk);
    }
}
