/*
 * Holds the string keys for game events, such as currency refresh, level-up and house upgrade.
 * Each field's value is the same text as its own name.
 */
using UnityEngine;


public class CustomEventId {
	/// <summary>
	/// The fields are static but not readonly, so any code can reassign them and change the key
	/// that other code compares against.
	/// </summary>
	public static string CurrencyUpdate = "CurrencyUpdate"; //货币刷新

    public static string LevelUp = "LevelUp";//升级
    public static string Quqi = "Quqi";//取奇
    public static string YuanBaoEffect = "YuanBaoEffect";//元宝效果
    public static string XianjinEffect = "XianjinEffect";//现金效果
    public static string LoadPrefabSuccess = "LoadPrefabSuccess";//加载prefab成功
    public static string CheckInSuccess = "CheckInSuccess";//签到成功
    public static string GotHongbaoSuccess = "GotHongbaoSuccess";//领取红包成功
    public static string ShengGuan = "ShengGuan";//升官
    public static string FangziShengji = "FangziShengji";//任意房子升级
}
