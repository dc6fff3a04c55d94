/*
 * Entity manager that builds TixianNextDayItemEntity objects around resources from CacheCenter. On
 * destroy it recycles each entity's resource, if the entity has one.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using buffet;

public class TixianNextDayItemManager : EntityManager
{
    public TixianNextDayItemManager(World world) : base(world)
    {
    }

    protected override Entity OnCreateEntity(ulong id, World world, string resPath)
    {
        return new TixianNextDayItemEntity(id, world, CacheCenter.Instance().GetRes(resPath));
    }    

    protected override void OnDestroyEntity(Entity e)
    {
        if (e.PRes != null)
        {
            CacheCenter.Instance().RecycleRes(e.PRes);
        }
    }
}
