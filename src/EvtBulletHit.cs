/*
 * Event payload for a bullet impact that carries the hit duration, the damage, the hit point and
 * the surface normal, each with a default value.
 */
using UnityEngine;

public class EvtBulletHit : GameEvent
{
    public float hitDuring = 0.1f;
    public float hitDamage = 10;
    public Vector3 hitPos = Vector3.zero;
    public Vector3 hitNormal = Vector3.up;
}
