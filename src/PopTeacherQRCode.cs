/*
 * Shows a teacher QR code with buttons to save it or close the popup. Saving encodes the displayed
 * texture to PNG and writes it under Application.persistentDataPath with a fixed file name. It
 * then waits until the end of the frame and passes the file path to the Android side through
 * AndroidDataCtl's saveQRCode call.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class PopTeacherQRCode : PopBase {
    public RawImage m_QRCore;
    public Button m_QRCodeBtn;
    public Button m_CloseBtn;

    private void Start() {
        m_QRCodeBtn.onClick.AddListener(ClkSaveQRCode);
        m_CloseBtn.onClick.AddListener(ClkClose);
    }
    public override void Open() {

    }
    public override void Close() {
        Destroy(gameObject);
    }
    public void ClkClose() {
        PopUIManager.Close(PopEnum.TeacherQrCode);
    }



    /// <summary>
    /// 点击保存图片
    /// </summary>
    private void ClkSaveQRCode() {
        Debug.Log("保存二维码");
        SavePhoto(m_QRCore.texture as Texture2D);
    }

    public void SavePhoto(Texture2D texture2D) {
        StartCoroutine(SavePic(texture2D));
    }

    IEnumerator SavePic(Texture2D txt2D) {
        // Unity's EncodeToPNG reads the pixels, so the QR texture must be a readable Texture2D.
        byte[] file = txt2D.EncodeToPNG();
        FileInfo fileInfo = new FileInfo(Application.persistentDataPath + "/老师二维码.png");
        System.IO.Stream sw = fileInfo.Create();
        sw.Write(file, 0, file.Length);
        sw.Close();
        sw.Dispose();

        // Rebuilds the path of the file just written; this string is what the Android side
        // receives.
        string path = System.IO.Path.Combine(Application.persistentDataPath, "老师二维码.png");
        

        yield return new WaitForEndOfFrame();
        AndroidDataCtl.DoFromMainArr("saveQRCode", new object[] { path });
    }

}
