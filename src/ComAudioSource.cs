/*
 * Plays one clip at a time through the attached AudioSource and sets two exposed parameters on the
 * mixer it outputs to. A caller passes an AudioList value, and PlayAudio maps it to a clip name
 * through _clipList. It then searches the inspector-assigned impactSounds array for a clip with
 * that name. Awake must run before any other method, because it caches the AudioSource that every
 * method uses.
 */
using buffet;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Guarantees that the AudioSource fetched in Awake exists on the same GameObject.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class ComAudioSource : EntityComponent
{
    public enum AudioList
    {
        背景音乐 = 0,
        按钮音效 = 1,
        ufo点击音效 = 2,
        领取挂机收益音效 = 3,
        挂机每2秒产生收益时播放音效 = 4,
        小游戏倒计时音效 = 5,
        小游戏开始音效 = 6,
        小游戏时背景音乐 = 7,
        小游戏时点击红包音效 = 8,

        免费领元宝按钮_1 = 101,
        免费领元宝按钮_2 = 102,
        免费领元宝按钮_3 = 103,
        免费领元宝按钮_4 = 104,
        免费领元宝按钮_5 = 105,
        免费领元宝按钮_6 = 106,
        免费领元宝按钮_7 = 107,
        免费领元宝按钮_8 = 108,
    }

    [Header("Audio")]
    public AudioClip[] impactSounds;
    public bool loop;
    AudioSource _audioSource;
    /// <summary>
    /// Has one entry for every AudioList value, so a lookup by any defined value succeeds. Values
    /// 105 to 107 reuse the clip names of 102 to 104.
    /// </summary>
    Dictionary<AudioList, string> _clipList = new Dictionary<AudioList, string>
    {
        { AudioList.背景音乐, "bgm" },
        { AudioList.ufo点击音效, "coin2" },
        { AudioList.按钮音效, "button" },
        { AudioList.领取挂机收益音效, "getTimeCoin" },
        { AudioList.挂机每2秒产生收益时播放音效, "coin1" },
        { AudioList.小游戏倒计时音效, "countdown" },
        { AudioList.小游戏开始音效, "go" },
        { AudioList.小游戏时背景音乐, "redbagbg" },
        { AudioList.小游戏时点击红包音效, "redbag" },
        { AudioList.免费领元宝按钮_1, "sound_combo1" },
        { AudioList.免费领元宝按钮_2, "sound_combo2" },
        { AudioList.免费领元宝按钮_3, "sound_combo3" },
        { AudioList.免费领元宝按钮_4, "sound_combo4" },
        { AudioList.免费领元宝按钮_5, "sound_combo2" },
        { AudioList.免费领元宝按钮_6, "sound_combo3" },
        { AudioList.免费领元宝按钮_7, "sound_combo4" },
        { AudioList.免费领元宝按钮_8, "sound_combo5" },
    };


    public void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
        // The loop field is read only here, so changing it after Awake does not affect playback.
        _audioSource.loop = loop;
    }
    public void PlayAudio(AudioList name)
    {
        // The first clip with a matching name wins. If no clip matches, nothing new starts and
        // whatever was playing carries on.
        foreach (AudioClip ele in impactSounds)
        {
            if (ele.name == _clipList[name])
            {
                _audioSource.clip = ele;
                _audioSource.Play();
                return;
            }
        }
    }

    public void StopAudio()
    {
        _audioSource.Stop();
    }

    public void SetMusicVolume(float value)
    {
        // Sets a parameter on the mixer itself, so every source routed to that mixer is affected,
        // not just this one. An output group must be assigned.
        _audioSource.outputAudioMixerGroup.audioMixer.SetFloat("MusicVolume", value);
    }

    public void SetSoundEffectVolume(float value)
    {
        _audioSource.outputAudioMixerGroup.audioMixer.SetFloat("EffectVolume", value);
    }
}
