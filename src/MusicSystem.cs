using DG.Tweening;
using System;
using UnityEngine;


/// <summary>
/// Persists across scene loads and applies the saved mute flags on wake; volume is not persisted
/// here: fades and track changes keep the AudioSource's level, or the one SetBGMVolume set.
/// </summary>
public class MusicSystem : SingletonMono<MusicSystem>
{
    [SerializeField]
    private AudioSource BGM;
    [SerializeField]
    private AudioSource Sound;

    [SerializeField]
    private BGMData[] ListBGM;
    [SerializeField]
    private SoundData[] ListSound;

    private BGMName BGMNameNow;
    private float BGMVolume;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        SetMusicManager();
        BGMVolume = BGM.volume;
    }

    private void Start()
    {

    }

    private void SetMusicManager()
    {
        BGM.mute = PlayerPrefsSystem.IsMuteBGM;
        Sound.mute = PlayerPrefsSystem.IsMuteSound;
    }

    //마지막으로 틀었던 노래의 번호를 저장해 같은 노래로 재생 못하도록함
    public void PlayBGM(BGMName bgm, bool loop)
    {
        // Same track requested again is ignored, so a scene asking for the current BGM does not
        // restart it.
        if (bgm == BGMNameNow)
        {
            return;
        }

        // The name is recorded before the table lookup, so an unknown name still blocks later
        // requests for that same name.
        BGMNameNow = bgm;
        BGM.loop = loop;
        // A fade still running would put its own track back when it ends.
        BGM.DOKill();
        BGM.volume = BGMVolume;

        int index = Array.FindIndex(ListBGM, bgmMatch => bgmMatch.Name == bgm);
        if (index == -1)
        {
            return;
        }

        //노래 틀기
        var audioClip = ListBGM[index].AudioClip;
        if (audioClip != null && BGM.clip != audioClip)
        {
            BGM.clip = audioClip;
            // A muted source keeps the new clip but does not play; SetBGMMute(false) starts it
            // later.
            if (BGM.mute == false)
            {
                BGM.Play();
            }
        }
    }

    //사운드는 동시에 틀 수 있기 때문에 마지막 사운드 정보는 저장하지않음
    public void PlaySound(SoundName sound)
    {
        int index = Array.FindIndex(ListSound, soundMatch => soundMatch.Name == sound);
        if (index == -1)
        {
            return;
        }

        //소리 틀기
        var audioClip = ListSound[index].AudioClip;
        if (audioClip != null)
        {
            // PlayOneShot overlaps clips on one source, so effects never cut each other off.
            Sound.PlayOneShot(audioClip);
        }
    }

    /// <summary>
    /// 배경음 음소거 설정
    /// </summary>
    public void SetBGMMute(bool mute)
    {
        BGM.mute = mute;
        PlayerPrefsSystem.IsMuteBGM = BGM.mute;

        // Unmuting restarts playback only when stopped, since muting with loop off may leave the
        // clip finished.
        if (BGM.mute == false
            && BGM.isPlaying == false)
        {
            BGM.Play();
        }
    }

    /// <summary>
    /// 효과음 음소거 설정
    /// </summary>
    public void SetSoundMute(bool mute)
    {
        Sound.mute = mute;
        PlayerPrefsSystem.IsMuteSound = Sound.mute;
    }

    /// <summary>
    /// 배경음 볼륨 설정
    /// </summary>
    public void SetBGMVolume(float value)
    {
        value = Mathf.Clamp01(value);

        BGMVolume = value;
        BGM.volume = value;
    }

    /// <summary>
    /// 효과음 볼륨 설정
    /// </summary>
    public void SetSoundVolume(float value)
    {
        value = Mathf.Clamp01(value);

        Sound.volume = value;
    }

    public void PlayBGMFade(BGMName bgm, float fadeTotalTime, bool loop)
    {
        if (bgm == BGMNameNow)
        {
            return;
        }

        BGMNameNow = bgm;
        BGM.loop = loop;

        //노래 데이터 테이블에서 찾기
        int index = Array.FindIndex(ListBGM, bgmMatch => bgmMatch.Name == bgm);
        if (index == -1)
        {
            return;
        }

        var audioClip = ListBGM[index].AudioClip;
        if (audioClip != null)
        {
            // Half the time fades out, half fades in; e.g. 2s total gives 1s out and 1s in.
            BGM.DOFade(0f, fadeTotalTime / 2f).OnComplete(() =>
            {
                //페이드 아웃 이후 콜백
                if (BGM.clip != audioClip)
                {
                    BGM.clip = audioClip;
                    if (BGM.mute == false)
                    {
                        BGM.Play();
                    }
                }
                // The level comes back muted too, so unmuting later is heard.
                BGM.DOFade(BGMVolume, fadeTotalTime / 2f);
            });
        }
    }
}
