using System.Collections.Generic;

/// <summary>
/// The player's currencies. Gold and HongBao live in the saved player data; GGB and Energy have no
/// save field and are kept here. Every change saves the player data and posts CurrencyUpdate.
/// </summary>
public class GameCurrency
{
    // 配置表的 id 是 ((int)type).ToString(), 顺序不能改
    public enum CurrencyType
    {
        Gold,
        HongBao,
        GGB,
        Energy,
    }

    private Dictionary<CurrencyType, double> _others = new Dictionary<CurrencyType, double>();

    public bool IsCurrencyEnough(CurrencyType type, float value)
    {
        return GetCurrency(type) >= value;
    }

    /// <summary>
    /// Returns false and changes nothing when there is not enough.
    /// </summary>
    public bool ConsumeCurrency(CurrencyType type, float value)
    {
        if (!IsCurrencyEnough(type, value))
        {
            return false;
        }
        SetCurrency(type, GetCurrency(type) - value);
        return true;
    }

    public void AddCurrency(CurrencyType type, float value)
    {
        SetCurrency(type, GetCurrency(type) + value);
    }

    // double keeps large gold amounts exact
    private double GetCurrency(CurrencyType type)
    {
        JsonModels.JsonPlayerData data = GameGlobal.Get().PRecordManager.GetPlayerData();
        switch (type)
        {
            case CurrencyType.Gold:
                return data.gold;
            case CurrencyType.HongBao:
                return data.money;
        }
        double value;
        _others.TryGetValue(type, out value);
        return value;
    }

    private void SetCurrency(CurrencyType type, double value)
    {
        JsonModels.JsonPlayerData data = GameGlobal.Get().PRecordManager.GetPlayerData();
        switch (type)
        {
            case CurrencyType.Gold:
                // 元宝是整数, 小数部分舍去
                data.gold = (int)value;
                break;
            case CurrencyType.HongBao:
                data.money = (float)value;
                break;
            default:
                _others[type] = value;
                break;
        }
        GameGlobal.Get().PRecordManager.SavePlayerData();
        CustomEventManager.Instance().PostEvent(CustomEventId.CurrencyUpdate, type);
    }
}
