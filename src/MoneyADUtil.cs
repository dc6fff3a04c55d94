/*
 * Lazily created singleton that runs one rewarded ad request at a time, plus interstitial, banner
 * and native ad requests, all sent through SendOrder2Android. ShowAD records the scene and result
 * callback, raises a mask and marks the request pending. Platform callbacks then settle it through
 * ADShowing, OnRewardVideoClose, DoSomethingLoadFailed or ADClose. A repeating timer from
 * InitTimer turns a request still pending after more than five ticks into a load failure.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoneyADUtil
{
    private static MoneyADUtil _inst;

    public static MoneyADUtil Get()
    {
        if (_inst == null)
        {
            _inst = new MoneyADUtil();
        }
        return _inst;
    }

    /// <summary>
    /// Result callback of the pending rewarded ad; it is cleared after firing, so a later close or
    /// failure cannot call it a second time.
    /// </summary>
    private System.Action<bool> _OnRewardAdback;

    bool _ADNeedShow = false;   // 广告是否准备页面开始
    int _ADLoadTime = 0;// 广告加载超时时间计算

    long _ADLastTime = 0; // 上次广告的看的时间

    public void InitTimer()
    {
        // The timeout timer is registered only on Android. Example: after ShowAD with no
        // ADShowing, the sixth tick raises the count to 6, which exceeds 5 and fails the request.
        if (Application.platform == RuntimePlatform.Android)
            MoneyTimerMgr.Instance.AddTimerRepeat("MoneyADUtil", 1, () =>
             {
                 if (_ADNeedShow)
                 {
                     _ADLoadTime++;
                     if (_ADLoadTime > 5)
                     {
                         _ADLoadTime = 0;
                         DoSomethingLoadFailed();
                     }
                 }
             });
    }


    public void LoadAllAD()
    {
        Debug.Log("LoadAllRewardAD");
        SendOrder2Android.Get().LoadAd("YOUR_AD_ID_1");
        LoadInters();
        LoadNative();
    }
    SceneId _sceneIdNow;

    public enum SceneId
    {
        NoAD,
        每日在线红包,
        等级红包,
        金币不足,
        免费领金币翻倍倍,
        通用奖励翻倍,
        签到双倍奖励,
        转盘广告,
        UFO广告,
        红包雨,
        开服活动重新激活,
        次日提现,
        底部Banner,
    }
    
    public void ShowAD(SceneId scene, System.Action<bool> onRewardAdBack = null, bool checkCD = false)
    {
        // The cooldown applies only when checkCD is set. Example: with the last ad at 1000, calls
        // are blocked until the stamp reaches 1061, because a difference of exactly 60 still
        // counts as resting.
        if (checkCD && MoneyUtil.GetUnixTimeStamp() - _ADLastTime <= 60)
        {
            FPSCommon.Get().Toast("广告还在休息中，稍后才能播放~");
            return;
        }
        if (!IsNetWorkAvail())
        {
            Debug.Log("ShowRewardVideoAndroid network error !");
            // With no network the callback gets false at once, and no state changes.
            if (onRewardAdBack != null)
                onRewardAdBack(false);
            return;
        }
        _sceneIdNow = scene;
        _ADNeedShow = true;
        _ADLoadTime = 0;
        _OnRewardAdback = onRewardAdBack;
        DoSomethingBeforeVideo();
        string sceneId;
        // Scenes are looked up by enum name; a scene missing from the table falls back to the
        // first ad id.
        if (!sceneIdDic.TryGetValue(scene.ToString(), out sceneId))
            sceneId = "YOUR_AD_ID_1";
        SendOrder2Android.Get().ShowAD(sceneId, scene.ToString());
        // The stamp is taken when the request is sent, whether or not the ad later plays.
        _ADLastTime = MoneyUtil.GetUnixTimeStamp();
    }

    public void ADClose()
    {
        // Unlike a failure or a reward close, this leaves the stored callback in place without
        // calling it.
        _ADNeedShow = false;
        UIManager.Get().hide(UIName.UIMask);
    }

    //安卓视频广告已经加载完成
    public void OnVideoCached()
    {
    }



    /// <summary>
    /// Keyed by SceneId names so ShowAD and ShowBanner can look up with ToString; several scenes
    /// share one id.
    /// </summary>
    public Dictionary<string, string> sceneIdDic = new Dictionary<string, string>{
        {SceneId.NoAD.ToString(),"YOUR_AD_ID_1" },
        {SceneId.每日在线红包.ToString(),"YOUR_AD_ID_1" },  
        {SceneId.等级红包.ToString(),"YOUR_AD_ID_2" },
        {SceneId.金币不足.ToString(),"YOUR_AD_ID_3" },
        {SceneId.免费领金币翻倍倍.ToString(),"YOUR_AD_ID_4" },
        {SceneId.通用奖励翻倍.ToString(),"YOUR_AD_ID_5" },
        {SceneId.签到双倍奖励.ToString(),"YOUR_AD_ID_6" },
        {SceneId.转盘广告.ToString(),"YOUR_AD_ID_7" },
        {SceneId.UFO广告.ToString(),"YOUR_AD_ID_8" },
        {SceneId.红包雨.ToString(),"YOUR_AD_ID_9" },
        {SceneId.开服活动重新激活.ToString(),"YOUR_AD_ID_8" },
        {SceneId.次日提现.ToString(),"YOUR_AD_ID_9" },
        {SceneId.底部Banner.ToString(),"YOUR_BANNER_AD_ID" },
    };

    readonly string _nativeADID = "YOUR_NATIVE_AD_ID";
    readonly string _interADID = "YOUR_INTERSTITIAL_AD_ID";
    readonly int InterADInterval = 15;
    long _InterLastTime;//上次插屏广告的看的时间

    public void ShowBanner(SceneId scene)
    {
        string adID;
        if (!sceneIdDic.TryGetValue(scene.ToString(), out adID))
            adID = "YOUR_BANNER_AD_ID";
        SendOrder2Android.Get().ShowBanner(adID);
    }

    public void LoadInters()
    {
        SendOrder2Android.Get().LoadInterstitialAd(_interADID, "插屏-全屏视频广告");
    }

    /// <summary>
    /// 显示插屏广告的条件：玩家等级大于等于5
    /// 插屏广告冷却时间：上次播放插屏广告成功后，冷却15秒
    /// </summary>
    public void ShowInters()
    {
        // _InterLastTime starts at 0, so the first call passes. Example: after a show at 2000, a
        // call at 2010 returns early and one at 2015 goes through. The stamp is set only once both
        // checks pass.
        if (MoneyUtil.GetUnixTimeStamp() - _InterLastTime < InterADInterval)
        {
            return;
        }
        if (GameGlobal.Get().PRecordManager.GetPlayerData().level<5)
        {
            return;
        }

        
        _InterLastTime = MoneyUtil.GetUnixTimeStamp();
        SendOrder2Android.Get().ShowInterstitialAd(_interADID, "插屏-全屏视频广告");
        MoneyTD.Get().SendDataCustom("InterstitialAd_Viewed");
    }

    public void LoadNative()
    {
        SendOrder2Android.Get().LoadNativeAD(_nativeADID, "信息流");
    }

    public void ShowNative()
    {
        // The flag makes repeated calls send a single show request until HideNative clears it.
        if (_NaviteADShowing)
        {
            return;
        }
        _NaviteADShowing = true;
        // Only the show request appends ",3" to the id; load and hide use the bare id.
        SendOrder2Android.Get().ShowNativeAD(_nativeADID+",3", "信息流");
        MoneyTD.Get().SendDataCustom("NativeAd_Viewed");
    }

    public void HideNative()
    {
        if (_NaviteADShowing)
        {
            _NaviteADShowing = false;
            SendOrder2Android.Get().HideNativeAD(_nativeADID, "信息流");
        }
    }

    bool _NaviteADShowing;

    public void ADShowing()
    {
        // Clearing the pending flag stops the load timeout once the ad is on screen.
        _ADNeedShow = false;
        ad_showing = true;
    }

    //广告关闭回调
    public void OnRewardVideoClose()
    {
        // Cleanup and reporting run before the callback, and all of it uses the scene of the
        // latest ShowAD.
        DoSomethingAfterVideo();
        if (_OnRewardAdback != null)
        {
            _OnRewardAdback(true);
            _OnRewardAdback = null;
        }
    }

    public bool ad_showing = false; //广告是否正在播放

    void DoSomethingAfterVideo()
    {
        ad_showing = false;
        UIManager.Get().hide(UIName.UIMask);
        MoneyEvent.Get().ADCompleted(_sceneIdNow);
        MoneyTD.Get().SendDataOnAd(_sceneIdNow.ToString());
        MoneyHttp.Get().SendActionVideo();
    }

    void DoSomethingBeforeVideo()
    {
        UIManager.Get().show(UIName.UIMask);
    }

    public void DoSomethingLoadFailed()
    {
        _ADNeedShow = false;
        UIManager.Get().hide(UIName.UIMask);
        FPSCommon.Get().Toast("服务器忙，请稍后再试");
        if (_OnRewardAdback != null)
        {
            _OnRewardAdback(false);
            _OnRewardAdback = null;
        }
    }

    public long GetADTimeCd()
    {
        // Remaining cooldown, which turns negative once it has passed; for example, a last ad at
        // 1000 and a current stamp of 1030 give 30.
        return _ADLastTime + 60 - MoneyUtil.GetUnixTimeStamp();
    }

    public bool IsAdShowing()
    {
        return ad_showing;
    }

    //是否有网络
    public static bool IsNetWorkAvail()
    {
        // Any reachability other than NotReachable counts as available; this reflects only the
        // connection the device reports.
        bool available = Application.internetReachability != NetworkReachability.NotReachable;
        if (!available)
        {
            Debug.LogWarning("没有网络 " + Application.internetReachability);
        }
        return available;
    }
}
