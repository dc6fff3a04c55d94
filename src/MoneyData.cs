/// <summary>
/// An amount of coins held as a digit string, so it can grow past long; BigInt does the digit
/// arithmetic. A fractional part is dropped: "12.9" is 12.
/// </summary>
public class MoneyData
{
    private string _digits;
    private bool _negative;

    public MoneyData(string value)
    {
        int dot = value.IndexOf('.');
        string digits = (dot < 0 ? value : value.Substring(0, dot)).Trim().TrimStart('0');
        _digits = digits == "" ? "0" : digits;
    }

    public MoneyData(int value) : this(value.ToString())
    {
    }

    public static implicit operator MoneyData(string value)
    {
        return new MoneyData(value);
    }

    public static explicit operator MoneyData(int value)
    {
        return new MoneyData(value);
    }

    public static bool operator >(MoneyData a, MoneyData b)
    {
        return Compare(a, b) > 0;
    }

    public static bool operator <(MoneyData a, MoneyData b)
    {
        return Compare(a, b) < 0;
    }

    /// <summary>
    /// A smaller minus a larger amount gives a negative result, written with a leading '-'.
    /// </summary>
    public static MoneyData operator -(MoneyData a, MoneyData b)
    {
        bool negative = false;
        MoneyData result = new MoneyData(BigInt.Sub(a._digits.ToCharArray(), b._digits.ToCharArray(), ref negative));
        result._negative = negative;
        return result;
    }

    private static int Compare(MoneyData a, MoneyData b)
    {
        if (a._negative != b._negative)
        {
            return a._negative ? -1 : 1;
        }
        int compare = BigInt.CompareTwoStringNum(a._digits, b._digits);
        return a._negative ? -compare : compare;
    }

    public override string ToString()
    {
        return (_negative ? "-" : "") + _digits;
    }

    /// <summary>
    /// The amount in the unit of its size, 1000 per step, with up to two decimals: "12345" shows
    /// as "12.34K", "12000" as "12K", "999" as "999".
    /// </summary>
    public string getShowLabel()
    {
        Config.unitsConfig units = Config.unitsConfig.getInstace();
        int steps = System.Math.Min((_digits.Length - 1) / 3, units.GetRowNum - 1);
        int intLength = _digits.Length - steps * 3;
        string decimals = steps > 0 ? _digits.Substring(intLength, 2).TrimEnd('0') : "";
        return (_negative ? "-" : "") + _digits.Substring(0, intLength)
            + (decimals == "" ? "" : "." + decimals) + units.getCell(steps).name;
    }
}
