using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Frame animation on the Image beside it: sprites prefix + from .. prefix + (from + count - 1), cycling at fps.
/// </summary>
public class SpriteFrame : MonoBehaviour
{
    Image mImage;
    Sprite[] mFrames;
    float mFps;
    float mTime;

    public void SetData(string atlas, string prefix, int from, int count, float fps)
    {
        mImage = GetComponent<Image>();
        mFrames = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            mFrames[i] = ResManager.GetSprite(atlas, prefix + (from + i));
        }
        mFps = fps;
        mTime = 0;
        mImage.sprite = mFrames[0];
    }

    void Update()
    {
        if (null == mFrames)
        {
            return;
        }
        mTime += Time.deltaTime;
        mImage.sprite = mFrames[(int)(mTime * mFps) % mFrames.Length];
    }
}
