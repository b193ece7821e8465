/*
 * Plays sound effects and background music from clips loaded once, one per AudioType name. Awake
 * loads the two source prefabs and every clip. Start caches SaveData, which PlaySound and
 * ChangeBgm read for mute flags and volumes, so those calls need Start to have run first. Each
 * effect plays on a pooled object that is handed back after the clip's length, while a single
 * music source is created on first use and then reused. The volume and mute setters write SaveData
 * and also update sources already playing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoSingleton<AudioManager> {
    private GameObject effectClip;
    private GameObject bgmClip;

    /// <summary>
    /// Holds one clip per AudioType member, so any type passed to PlaySound or ChangeBgm is found
    /// once Awake has run.
    /// </summary>
    private Dictionary<AudioType, AudioClip> clipDic = new Dictionary<AudioType, AudioClip>();

    private AudioSource bgm;
    private List<AudioSource> effects;
    private SaveData saveData;

    public AudioManager() {
        
    }

    private void Awake() {
        effects = new List<AudioSource>();

        effectClip = AssetManager.LoadAssetsFormResource<GameObject>("Prefabs/Sound/EffectClip");
        bgmClip = AssetManager.LoadAssetsFormResource<GameObject>("Prefabs/Sound/BgmClip");
        string[] audios = Enum.GetNames(typeof(AudioType));
        foreach (string file_name in audios) {
            // Each enum name doubles as the clip's resource name under "Audio/", and Enum.Parse
            // turns the name back into its key.
            clipDic.Add((AudioType) Enum.Parse(typeof(AudioType), file_name), AssetManager.LoadAssetsFormResource<AudioClip>("Audio/" + file_name));
        }
    }

    private void Start() {
        saveData = SaveData.Instance;
    }

    public void PlaySound(AudioType type) {
        // When muted, no pooled object or source is made at all, so later unmuting affects only
        // sources already in the list.
        if (saveData.MuteEffect) {
            return;
        }
        
        GameObject obj = GameObjectPool.Instance.CreateObject(effectClip, transform);
        AudioSource source = obj.GetComponent<AudioSource>();
        source.clip = clipDic[type];
        source.volume = SaveData.Instance.EffectVolume;
        source.Play();
        effects.Add(source);
        // The clip length is in seconds, so the object goes back to the pool once the clip has
        // finished.
        GameObjectPool.Instance.CloseGameObjectDelay(obj, clipDic[type].length);
    }

    public void ChangeBgm(AudioType type) {
        if (saveData.MuteBgm) {
            return;
        }

        // Unity's bool test on a component is also false once the component is destroyed, so a new
        // source is made then too.
        if (!bgm) {
            GameObject obj_bgm = GameObjectPool.Instance.CreateObject(bgmClip, transform);
            bgm = obj_bgm.GetComponent<AudioSource>();
        }
        bgm.clip = clipDic[type];
        bgm.volume = saveData.BgmVolume;
        bgm.Play();
    }
    
    /// <summary>
    /// Unlike the other overload, this one sets looping; the other keeps whatever loop setting the
    /// source already has.
    /// </summary>
    public void ChangeBgm(AudioType type, bool loop) {
        if (saveData.MuteBgm) {
            return;
        }
        if (!bgm) {
            GameObject obj_bgm = GameObjectPool.Instance.CreateObject(bgmClip, transform);
            bgm = obj_bgm.GetComponent<AudioSource>();
        }

        bgm.clip = clipDic[type];
        bgm.volume = saveData.BgmVolume;
        bgm.loop = loop;
        bgm.Play();
    }

    public void ChangeEffectVolume(float vol) {
        saveData.EffectVolume = vol;

        // 改变当前的音效的音量
        foreach (AudioSource audio in effects) {
            // While muted, sources stay at 0 even though the new volume is still stored for later.
            audio.volume = saveData.MuteEffect ? 0 : vol;
        }
    }

    public void ChangeBgmVolume(float vol) {
        saveData.BgmVolume = vol;
        if (bgm != null) {
            bgm.volume = saveData.MuteBgm ? 0 : vol;
        }
    }

    public void MuteEffect(bool mute) {
        // Re-reads SaveData so muting also works if it is called before Start has run.
        saveData = SaveData.Instance;

        saveData.MuteEffect = mute;

        foreach (AudioSource audio in effects) {
            audio.volume = mute ? 0 : saveData.EffectVolume;
        }
    }

    public void MuteBgm(bool mute) {
        saveData = SaveData.Instance;

        saveData.MuteBgm = mute;

        if (bgm != null) { 
            // Unmuting restores the stored volume, e.g. a BgmVolume of 0.6 sets the source back to
            // 0.6.
            bgm.volume = mute ? 0 : saveData.BgmVolume;
        }
    }
}
