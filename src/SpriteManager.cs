/*
 * Entity manager for SpriteEntity objects. Creation wraps a cached resource fetched by path, and
 * destruction gives that resource back to CacheCenter when one is attached. SpriteName lists the
 * sprite kinds, starting with gold at 0.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using buffet;

public class SpriteManager : EntityManager
{
    public enum SpriteName
    {
        gold = 0,
        hongbao,
        tixianItem,
        tixianItemSelected
    }

    public SpriteManager(World world) : base(world)
    {

    }

    protected override Entity OnCreateEntity(ulong id, World world, string resPath)
    {
        return new SpriteEntity(id, world, CacheCenter.Instance().GetRes(resPath));
    }

    protected override void OnDestroyEntity(Entity e)
    {
        if (e.PRes != null)
        {
            CacheCenter.Instance().RecycleRes(e.PRes);
        }
    }
}
