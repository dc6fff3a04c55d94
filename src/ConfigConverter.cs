/*
 * Declares an empty ConfigConverter class and a static limit constant.
 */
using UnityEngine;

public class ConfigConverter
{

}

internal class GameConfig
{
    /// <summary>最大元宝数量限制</summary>
    public static readonly int LingyuanbaoLimit = 10;
}
