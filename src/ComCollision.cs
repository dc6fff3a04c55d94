/*
 * Each fixed step, casts a ray along the entity's forward for the distance it covers in that step,
 * and deactivates the entity on any hit. For example, PSpeed 20 and dt 0.02 give a ray of 0.4
 * units.
 */
using buffet;
using UnityEngine;

public class ComCollision : EntityComponent
{
    public float PSpeed { get; set; }
    public Vector3 PForward { get; set; }

    protected override void OnFixUpdate(float dt)
    {
        base.OnFixUpdate(dt);
        TestHit(dt);
    }

    protected bool TestHit(float dt)
    {
        RaycastHit t_HitInfo;
        // -1 has every bit set, so the ray tests all layers.
        int layerMask = -1;
        if (Physics.Raycast(transform.position, transform.forward, out t_HitInfo, PSpeed * dt, layerMask))
        {
            _entity.SetActive(false);
            return true;
        }
        return false;
    }
}
