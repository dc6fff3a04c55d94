// Stand-in for the TalkingData game analytics SDK (TalkingDataGA, TDGAAccount, TDGAItem): each
// call is logged through Debug.Log and nothing is sent.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class TalkingDataGA
{
    public static void OnStart(string appId, string channelId)
    {
        Debug.Log("TalkingDataGA.OnStart " + appId + " " + channelId);
    }

    // This machine's id, the same on every run.
    public static string GetDeviceId()
    {
        // The id comes from the MD5 hash of Environment.MachineName as lowercase hex, so every
        // process on one machine gets the same id; the real SDK makes its own id instead.
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
    }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
        Debug.Log("TalkingDataGA.OnEvent " + actionId + " " + string.Join(",", parameters.Select(p => p.Key + "=" + p.Value)));
    }
}

public class TDGAAccount
{
    readonly string accountId;

    TDGAAccount(string accountId)
    {
        this.accountId = accountId;
    }

    public static TDGAAccount SetAccount(string accountId)
    {
        Debug.Log("TDGAAccount.SetAccount " + accountId);
        return new TDGAAccount(accountId);
    }

    public void SetLevel(int level)
    {
        Debug.Log("TDGAAccount.SetLevel " + accountId + " " + level);
    }
}

public class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
    {
        Debug.Log("TDGAItem.OnPurchase " + item + " " + itemNumber + " " + priceInVirtualCurrency);
    }
}
