/*
 * Plays background music, sound effects and voice clips loaded from Resources under
 * Sound/<type>/<name>, and remembers per-type volume and mute in PlayerPrefs. The lazily created
 * instance owns one looping music AudioSource plus growing pools of effect and voice sources on
 * the same GameObject. Play reuses an idle pooled source or adds a new one, and a coroutine
 * started in OnEnable destroys idle pooled sources every removeInterval seconds. Volume and mute
 * setters apply to existing sources at once and save under keys such as EffectVolume or VoiceMute,
 * which Awake reads back through vGetLastSetting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    private float                       musicVolume     = DEFAULT_MUSIC_VOLUME;
    private float                       effectVolume    = DEFAULT_VOLUME;
    private float                       voiceVolume     = DEFAULT_VOLUME;
    /// <summary>
    /// Multiplier used to duck voices that are already playing when a new voice starts.
    /// </summary>
    private const float                 LOW_VOLUME          = 0.1f;
    private const float                 DEFAULT_VOLUME      = 1f;
    private const float                 DEFAULT_MUSIC_VOLUME= 0.39f;
    /// <summary>
    /// Seconds between idle-source sweeps in RemoveIdle.
    /// </summary>
    private int                         removeInterval      = 10;
    private AudioSource                 music;
    private List<AudioSource>           effectList;
    private List<AudioSource>           voiceList;
    private bool                        musicMute;
    private bool                        effectMute;
    private bool                        voiceMute;
    private static AudioListener        audioListener;
    private static SoundManager         instance;
    public static SoundManager Instance
    {
        get
        {
            // The first access builds a persistent GameObject. AddComponent runs Awake at once, so
            // the music source and saved settings are ready before instance is returned, and an
            // AudioListener is added alongside.
            if (instance == null) {
                GameObject go = new GameObject("SoundManager");
                instance = go.AddComponent<SoundManager>();
                audioListener = go.AddComponent<AudioListener>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    void Awake()
    {
        // The music source is a component on this same object and is kept out of the pooled lists.
        music = gameObject.AddComponent<AudioSource>();
        music.loop = true;
        effectList = new List<AudioSource>();
        voiceList = new List<AudioSource>();
        vGetLastSetting();
    }
    void OnEnable()
    { StartCoroutine(RemoveIdle()); }
    private IEnumerator RemoveIdle()
    {
        while (true)
        {
            yield return new WaitForSeconds(removeInterval);
            // Loops over a copy so entries can be removed from the real list during the pass; any
            // source still playing is kept.
            new List<AudioSource>(effectList).ForEach(c =>
            {
                if (c != music && !c.isPlaying)
                {
                    effectList.Remove(c);
                    Destroy(c);
                }
            });
            new List<AudioSource>(voiceList).ForEach(c =>
            {
                if (c != music && !c.isPlaying)
                {
                    voiceList.Remove(c);
                    Destroy(c);
                }
            });
        }
    }
    /// <summary>
    /// Stops the sweep; OnEnable restarts it.
    /// </summary>
    void OnDisable() { StopAllCoroutines(); }

    /// <summary>
    /// 是否靜音 setter 和 getter
    /// </summary>
    #region Mute Setter & Getter

    public bool EffectMute
    {
        get{return effectMute;}
        set
        {
            effectMute = value;
            // Applies to every pooled effect source, playing or idle; sources created later copy
            // the flag in vPlaySound.
            effectList.ForEach(c =>
            {
                c.mute = value;
            });
            vSaveSoundMute(SoundTypeEnum.Effect, value);
        }
    }
    public bool VoiceMute
    {
        get
        { return voiceMute; }
        set
        {
            voiceMute = value;
            voiceList.ForEach(c =>
            {
                c.mute = value;
            });
            vSaveSoundMute(SoundTypeEnum.Voice, value);
        }
    }
    public bool MusicMute
    {
        // Reads and writes the music AudioSource directly rather than the musicMute field.
        get { return music.mute; }
        set
        {
            music.mute = value;
            vSaveSoundMute(SoundTypeEnum.Music, value);
        }
    }
    private void vSaveSoundMute(SoundTypeEnum _type, bool _isMute)
    {
        // Stores 1 or 0 under the type name plus Mute, e.g. EffectMute.
        if (_isMute) { PlayerPrefs.SetInt(_type + "Mute", 1); }
        else         { PlayerPrefs.SetInt(_type + "Mute", 0); }
    }
    #endregion

    /// <summary>
    /// 外部音量 setter 和 getter
    /// </summary>
    #region Sound Volume Setter & Getter
    public void SetSoundVolume(SoundTypeEnum _type, float _volume)
    {
        switch (_type)
        {
            case SoundTypeEnum.Music:
                music.volume = _volume;
                musicVolume  = _volume;
                break;
            case SoundTypeEnum.Effect:
                effectList.ForEach(c => { c.volume = _volume; });
                effectVolume = _volume;
                break;
            case SoundTypeEnum.Voice:
                voiceList.ForEach(c => { c.volume = _volume; });
                voiceVolume = _volume;
                break;
        }
        // Saved under the type name plus Volume, e.g. MusicVolume = 0.5, and read back by
        // vGetLastSetting on the next start.
        PlayerPrefs.SetFloat(_type + "Volume", _volume);
    }

    public float GetSoundVolume(SoundTypeEnum _type)
    {
        switch (_type)
        {
            case SoundTypeEnum.Music: return musicVolume;
            case SoundTypeEnum.Effect: return effectVolume;
            case SoundTypeEnum.Voice: return voiceVolume;
            // -1 marks a type this switch does not handle.
            default: return -1;
        }
    }
    #endregion

    /// <summary>
    /// 放音方法
    /// </summary>
    public void Play(SoundTypeEnum _type, string _name)
    {
        switch (_type)
        {
            case SoundTypeEnum.Music:
                // Music loads its clip directly and replaces whatever was playing, because there
                // is a single music source.
                music.clip = (AudioClip)Resources.Load("Sound/" + SoundTypeEnum.Music + "/" + _name);
                music.volume = musicVolume;
                music.Play();
                break;
            case SoundTypeEnum.Effect:
                vPlaySound("Sound/" + SoundTypeEnum.Effect + "/" + _name, effectList, _type);
                break;
            case SoundTypeEnum.Voice:
                // Ducks voices still playing to LOW_VOLUME times voiceVolume before the new voice
                // starts, e.g. 0.8 becomes 0.08, while the new clip plays at the full 0.8.
                vSetLowVolume(voiceList, _type);
                vPlaySound("Sound/" + SoundTypeEnum.Voice + "/" + _name, voiceList, _type);
                break;
        }
    }

    /// <summary>
    /// 停止放音
    /// </summary>
    public void StopAllSound()
    {
        music.Stop();
        
        if (effectList.Count > 0)
        {
            for (int i = 0; i < effectList.Count; i++)
            {
                effectList[i].Stop();
            }
        }
        if (voiceList.Count > 0)
        {
            for (int i = 0; i < voiceList.Count; i++)
            {
                voiceList[i].Stop();
            }
        }
    }

    /// <summary>
    /// 背景音樂是否在放
    /// </summary>
    public bool CheckMusicIsPlaying()
    {
        if (music.isPlaying) return true;
        return false;
    }

    /// <summary>
    /// 叫聲音檔程式去PlayerPrefs抓取上一次玩家設定過的音量值.靜音,音量
    /// </summary>
    private void vGetLastSetting()
    {
        musicVolume = PlayerPrefs.HasKey(SoundTypeEnum.Music + "Volume") ? PlayerPrefs.GetFloat(SoundTypeEnum.Music + "Volume") : DEFAULT_MUSIC_VOLUME;
        effectVolume = PlayerPrefs.HasKey(SoundTypeEnum.Effect + "Volume") ? PlayerPrefs.GetFloat(SoundTypeEnum.Effect + "Volume") : DEFAULT_VOLUME;
        voiceVolume = PlayerPrefs.HasKey(SoundTypeEnum.Voice + "Volume") ? PlayerPrefs.GetFloat(SoundTypeEnum.Voice + "Volume") : DEFAULT_VOLUME;

        // True only when the key exists and holds 1; a missing key or any other value means
        // unmuted.
        musicMute = (PlayerPrefs.HasKey(SoundTypeEnum.Music + "Mute") 
                    ? (PlayerPrefs.GetInt(SoundTypeEnum.Music + "Mute") == 1) 
                    ? 1 : 0 : 0) != 0;
        // Only music is applied here; the pools are empty at this point, and new sources take
        // effectMute or voiceMute in vPlaySound.
        music.mute = musicMute;

        effectMute = (PlayerPrefs.HasKey(SoundTypeEnum.Effect + "Mute") 
                    ? (PlayerPrefs.GetInt(SoundTypeEnum.Effect + "Mute") == 1) 
                    ? 1 : 0 : 0) != 0;

        voiceMute = (PlayerPrefs.HasKey(SoundTypeEnum.Voice + "Mute") 
                    ? (PlayerPrefs.GetInt(SoundTypeEnum.Voice + "Mute") == 1) 
                    ? 1 : 0 : 0) != 0;
    }

    private void vPlaySound(string _path, List<AudioSource> _list, SoundTypeEnum _type)
    {
        // The first source that is not playing is reused and keeps its current mute; only when
        // every source is busy is a new AudioSource added.
        AudioSource source = _list.Find(c => { return !c.isPlaying; });
        if (source == null) {
            source = gameObject.AddComponent<AudioSource>();
            source.mute = (_type == SoundTypeEnum.Voice) ? voiceMute : effectMute;
            _list.Add(source);
        }
        source.clip = (AudioClip)Resources.Load(_path, typeof(AudioClip));
        // Volume is reset on every play, which also undoes earlier ducking on a reused source.
        source.volume = (_type == SoundTypeEnum.Voice) ? voiceVolume : effectVolume;
        source.rolloffMode = AudioRolloffMode.Logarithmic;
        source.Play();
    }

    private void vSetLowVolume(List<AudioSource> _list, SoundTypeEnum _type)
    {
        // Play calls this only with Voice, so the effect branch is not reached from there.
        float _volume = (_type == SoundTypeEnum.Voice) ? voiceVolume * LOW_VOLUME : effectVolume * LOW_VOLUME;
        _list.ForEach(c =>
        {
            if (c.isPlaying) c.volume = _volume;
        });
    }
}
