/*
 * Entity manager that wraps each resource fetched from CacheCenter by path in a
 * MoneyRainItemEntity. When an entity is destroyed, its resource returns to the cache, and an
 * entity without a resource is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using buffet;

public class MoneyRainItemManager : EntityManager
{
    public MoneyRainItemManager(World world) : base(world)
    {

    }

    protected override Entity OnCreateEntity(ulong id, World world, string resPath)
    {
        return new MoneyRainItemEntity(id, world, CacheCenter.Instance().GetRes(resPath));
    }

    protected override void OnDestroyEntity(Entity e)
    {
        if (e.PRes != null)
        {
            CacheCenter.Instance().RecycleRes(e.PRes);
        }
    }
}
