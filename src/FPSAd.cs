/*
 * Holds one pending ad reward and, when SendAdAward runs, reports it to analytics and hands it to
 * UI and game listeners. SetAward must be called before SendAdAward, or the listeners get null and
 * nothing is reported. Each SetAward replaces the pending award.
 */
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;


// FPS广告
public class FPSAd
{
    public enum AdType
    {
        货币,
        复活,
        加特林,
        三倍奖励,
    }
    // 广告奖励
    public class AdAward
    {
        public AdType adType;
        public GameCurrency.CurrencyType currencyType;
        public int amount;
        /// <summary>
        /// Only the type is set here; the currency and amount stay at their defaults unless an
        /// object initializer fills them in.
        /// </summary>
        public AdAward(AdType _adType)
        {
            adType = _adType;
        }
    }
    // 广告观看回调
    public delegate void AdRewardedVideoCompleted(AdAward adAward);
    public event AdRewardedVideoCompleted UIAdCompleted;
    public event AdRewardedVideoCompleted GameAdCompleted;
    private AdAward adAward;

    public bool Adplaying;

    public void SetAward(AdType _adType, GameCurrency.CurrencyType _currencyType, int _amount)
    {
        adAward = new AdAward(_adType) { currencyType = _currencyType, amount = _amount };
    }
    public void SetAward(GameCurrency.CurrencyType _currencyType, int _amount)
    {
        // A currency-only award is always of the 货币 type.
        adAward = new AdAward(AdType.货币) { currencyType = _currencyType, amount = _amount };
    }
    public void SetAward(AdType _adType)
    {
        adAward = new AdAward(_adType);
    }

    // 发送广告奖励 在广告回调中调用
    public void SendAdAward()
    {
        //发送广告行为到后台
        if (adAward != null)
        {
            // Currency awards report the currency name and other awards report the ad type name.
            var ad = adAward.adType == AdType.货币 ? adAward.currencyType.ToString() : adAward.adType.ToString();
            MoneyTD.Get().SendDataOnAd(ad);
        }

        // UI listeners run before game listeners, and both get the same award object.
        if (UIAdCompleted != null)
            UIAdCompleted(adAward);
        GameAdCompleted?.Invoke(adAward);
    }

    // 清除UI广告回调事件
    public void CleanUIAd()
    {
        if (UIAdCompleted == null)
            return;
        // Removing each handler in turn and then setting null leaves the event empty.
        foreach (var item in UIAdCompleted.GetInvocationList())
        {
            UIAdCompleted -= item as AdRewardedVideoCompleted;
        }
        UIAdCompleted = null;
    }

    public void CleanGameAd()
    {
        if (GameAdCompleted == null)
            return;
        foreach (var item in GameAdCompleted.GetInvocationList())
        {
            GameAdCompleted -= item as AdRewardedVideoCompleted;
        }
        GameAdCompleted = null;
    }

}
