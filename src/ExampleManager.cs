/*
 * Entity manager that wraps each resource fetched from CacheCenter by path in an ExampleEntity.
 * When an entity is destroyed, its resource goes back to the cache; an entity with no resource is
 * skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using buffet;

public class ExampleManager : EntityManager
{
    public ExampleManager(World world) : base(world)
    {
    }

    protected override Entity OnCreateEntity(ulong id, World world, string resPath)
    {
        return new ExampleEntity(id, world, CacheCenter.Instance().GetRes(resPath));
    }

    protected override void OnDestroyEntity(Entity e)
    {
        if (e.PRes != null)
        {
            CacheCenter.Instance().RecycleRes(e.PRes);
        }
    }

}
