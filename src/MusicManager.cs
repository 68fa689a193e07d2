/*
 * Drives one persistent music source and one effect source, each playing clips from an inspector
 * array indexed by enum value minus one. Mute flags saved in PlayerPrefsManager are applied in
 * Awake and can be written back by the mute setters.
 */
using UnityEngine;

public class MusicManager : SingletonMono<MusicManager>
{
    [SerializeField]
    AudioSource BGM;

    [SerializeField]
    AudioSource Sound;
    [SerializeField]
    AudioClip[] BGMClip;

    [SerializeField]
    AudioClip[] SoundClip;

    #region 生命週期

    void Awake()
    {
        SetMusicManager();
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {

    }

    #endregion

    #region 功能性

    void SetMusicManager()
    {
        BGM.mute = PlayerPrefsManager.IsMuteBGM;
        Sound.mute = PlayerPrefsManager.IsMuteSound;
    }

    public void PlayBGM(BGMName bgm, bool loop)
    {
        // Enum value 0 or below means no music; otherwise value 3 selects BGMClip[2].
        if (bgm - 1 < 0)
            return;

        switch (bgm)
        {
            case BGMName.Stage1:
                BGM.volume = 0.7f; break;

            case BGMName.Stage2:
                BGM.volume = 1f; break;

            default:
                BGM.volume = 0.7f; break;
        }
       
        // Volume and loop are applied even when the same clip is requested again, which then
        // returns without restarting it.
        BGM.loop = loop;

        if (BGMClip[(int)bgm - 1] != null)
        {
            if (BGM.clip == BGMClip[(int)bgm - 1])
                return;

            BGM.clip = BGMClip[(int)bgm - 1];

            // A muted source keeps the new clip but stays silent; SetBGMMute(false) starts it
            // later because it is not playing.
            if (!BGM.mute)
                BGM.Play();
        }
    }

    public void PlaySound(SoundName sound)
    {
        if (sound - 1 < 0)
            return;

        if (SoundClip[(int)sound - 1] != null)
            Sound.PlayOneShot(SoundClip[(int)sound - 1]);
    }

    public void SetBGMMute(bool mute, bool store = true)
    {
        if (store)
            PlayerPrefsManager.IsMuteBGM = mute;

        BGM.mute = mute;

        if (!BGM.mute && !BGM.isPlaying)
            BGM.Play();
    }

    public void SetSoundMute(bool mute, bool store = true)
    {
        Sound.mute = mute;

        if (store)
            PlayerPrefsManager.IsMuteSound = Sound.mute;
    }

    public void SetBGMVolume(float value)
    {
        value = Mathf.Clamp01(value);
        BGM.volume = value;
    }

    public void SetSoundVolume(float value)
    {
        value = Mathf.Clamp01(value);
        Sound.volume = value;
    }
    #endregion
}
