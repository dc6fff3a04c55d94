/*
 * Event payload that carries the damage of a hurt event, which defaults to 1.
 */
using UnityEngine;

public class EvtPlayHurt : GameEvent
{
    public float hitDamage = 1;
}
