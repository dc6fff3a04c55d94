/*
 * Sends analytics events by two routes. Purchases, the account level and dictionary events go to
 * the TalkingData SDK, while ad, level-up and labelled events go to SendOrder2Android as a single
 * key and value. Get creates the instance once, and Init starts the SDK.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 通过原生调用的埋点
/// </summary>
public class MoneyTD
{
    static MoneyTD _inst;

    public static MoneyTD Get()
    {
        if (_inst == null)
        {
            _inst = new MoneyTD();
            // SetEvent has an empty body, so first use only creates the instance.
            _inst.SetEvent();
        }
        return _inst;
    }

    public void Init()
    {
        FPSCommon.Get().Log("Unity SDK  init begin ");
        TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", "android");
        FPSCommon.Get().Log("Unity SDK  init completed ");
    }

    private void SetEvent()
    {
        //全埋点直接通过SendOrder2Android发送
    }

    private TDGAAccount _account;

    /// <summary>
    /// talkingdata账户设定
    /// </summary>
    public void SetAccount()
    {
        // SetLevel uses the account stored here, so SetAccount has to run first or _account is
        // null.
        _account = TDGAAccount.SetAccount(TalkingDataGA.GetDeviceId());
    }

    public void SetLevel(int number)
    {
        _account.SetLevel(number);
    }

    /// <summary>
    /// 内购埋点
    /// </summary>
    /// <param name="name"></param>
    /// <param name="number"></param>
    /// <param name="price"></param>
    public void SendDataOnPurchase(string name, int number, float price)
    {
        string debug = "SendDataOnPurchase name " + name + " number " + number + " price " + price;
        FPSCommon.Get().Log(debug);

        TDGAItem.OnPurchase(name, number, price);
    }

    /// <summary>
    /// 广告 完成埋点
    /// </summary>
    /// <param name="text"></param>
    public void SendDataOnAd(string text)
    {
        SendDataCustom("AD_completed", text);
    }

    /// <summary>
    /// 广告 开始埋点
    /// </summary>
    /// <param name="text"></param>
    public void SendEvent_ADStart(string text)
    {
        SendDataCustom("AD_start", text);
    }

    public void SendEvent_LevelUp(int level)
    {
        SendOrder2Android.Get().SendUMEvent("levelup","type",level.ToString());
    }

    /// <summary>
    /// 自定义埋点
    /// </summary>
    /// <param name="eventId"></param>
    /// <param name="dic"></param>
    public void SendDataCustom(string eventId, Dictionary<string, System.Object> dic)
    {
        string debug = "SendDataCustom " + eventId + " : ";
        // Each entry is appended as key, space, value and comma; for example, eventId "ev" with
        // {level:3} logs "SendDataCustom ev : level 3,".
        foreach (var item in dic)
        {
            debug = debug + item.Key + " " + item.Value + ",";
        }

        FPSCommon.Get().Log(debug);


        TalkingDataGA.OnEvent(eventId, dic);
    }

    public void SendDataCustom(string eventId,string label)
    {
        SendOrder2Android.Get().SendUMEvent(eventId,"type",label);
    }

    public void SendDataCustom(string eventId)
    {
        // Events without a label are sent under the key "number" with a fixed value.
        SendOrder2Android.Get().SendUMEvent(eventId,"number","wow");
    }
}
