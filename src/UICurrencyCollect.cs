using UnityEngine;

/// <summary>
/// Bursts coins around this object that then fly to a target; the coins stay hidden between
/// bursts.
/// </summary>
public class UICurrencyCollect : MonoBehaviour
{
    public MoneyEffect[] coins;
    // 金币散开的半径
    public float range = 1f;
    // 相邻金币起飞的间隔
    public float interval = 0.05f;

    void Awake()
    {
        foreach (MoneyEffect coin in coins)
        {
            coin.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// One coin per unit of the amount, at most as many as there are coins.
    /// </summary>
    public void BoombToCollectCurrency(long amount, Vector3 target)
    {
        long count = System.Math.Min(amount, coins.Length);
        for (int i = 0; i < count; i++)
        {
            Vector3 start = transform.position + new Vector3(Random.Range(-range, range), Random.Range(-range, range), 0);
            coins[i].ShowJuNeiJinbiEffect(start, target, i * interval);
        }
    }
}
