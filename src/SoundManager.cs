using UnityEngine;

/// <summary>
/// Short sounds on one AudioSource: clips from Resources/sound, or from a downloaded sound bundle.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance = null;

    AudioSource mAudioSource;

    void Awake()
    {
        instance = this;
        mAudioSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlayShort(string name, float volume = 1f)
    {
        mAudioSource.PlayOneShot(Resources.Load<AudioClip>("sound/" + name), volume);
    }

    public void PlayShort(SoundEnum sound)
    {
        PlayShort(sound.ToString());
    }

    /// <summary>
    /// The clip name from the bundle sound/bundle when it was downloaded, else Resources/sound/name.
    /// </summary>
    public void PlayShort(string bundle, string name)
    {
        AudioClip clip = ResManager.LoadFromBundle<AudioClip>("sound/" + bundle, name);
        if (null == clip)
        {
            clip = Resources.Load<AudioClip>("sound/" + name);
        }
        mAudioSource.PlayOneShot(clip);
    }
}
