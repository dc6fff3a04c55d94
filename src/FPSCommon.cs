/*
 * Shared helper singleton for logging, vibration, sound and toast messages. The constructor stores
 * itself in _inst, so Get builds the instance on first use and returns that same object
 * afterwards. Sound and vibration calls read the saved settings through GameGlobal's RecordManager
 * and use the music and effect channels that GameGlobal holds, so GameGlobal must be awake before
 * they are called.
 */
using System;
using UnityEngine;

public class FPSCommon
{
    public FPSCommon()
    {
        _inst = this;
        devices = new DevicesUtil();
    }

    public static FPSCommon Get()
    {
        if (_inst == null)
        {
            new FPSCommon();
        }
        return _inst;
    }

    public void Log(System.Object obj)
    {
        // Both log methods add a fixed prefix and call ToString on obj, so obj must not be null.
        Debug.Log("alvivo " + obj.ToString());
    }

    public void LogError(System.Object obj)
    {
        Debug.LogError("alvivo " + obj.ToString());
    }

    public void Vibration()
    {
        // Vibration is skipped in the editor. On a device it fires only when the saved vibrate
        // setting is on.
        if (Application.isEditor)
        {
            return;
        }
        if (GameGlobal.Get().PRecordManager.GetSettingData().vibrate)
        {
            devices.DoVibrate(15);
        }

    }

    public bool ShowAD()
    {
        return true;
    }

    public void PlayMusic(ComAudioSource.AudioList name)
    {
        GameGlobal.Get().GetAudioMusic().PlayAudio(name);
    }

    public void PlayEffect(ComAudioSource.AudioList name)
    {
        GameGlobal.Get().GetAudioEffect().PlayAudio(name);
    }

    public void PlayEffect(GameObject res, ComAudioSource.AudioList name)
    {
        // Plays on the given object's own ComAudioSource, but only when the saved music setting is
        // on and that component exists.
        if (GameGlobal.Get().PRecordManager.GetSettingData().music && res.GetComponent<ComAudioSource>() != null)
        {
            res.GetComponent<ComAudioSource>().PlayAudio(name);
        }
    }

    public void SetMusicMute(bool value)
    {
        // Muting sets the volume of both channels to -100, and unmuting sets it back to 0.
        GameGlobal.Get().GetAudioMusic().SetMusicVolume(value == true ? -100f : 0f);
        GameGlobal.Get().GetAudioEffect().SetMusicVolume(value == true ? -100f : 0f);
    }

    public void Toast(string text)
    {
        (UIManager.Get().find(UIName.UITOAST) as UIToast).Toast(text);
    }

    public enum DataType
    {
        广告播放 = 0,
        消费钻石,
        玩家升级,
        通过关卡
    }

    private static FPSCommon _inst;
    private readonly DevicesUtil devices;
}
