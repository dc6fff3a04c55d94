/*
 * Entity wrapper that exposes the sprite of its prefab's SpriteRenderer.
 */
using UnityEngine;
using buffet;

public class SpriteEntity : Entity
{
    public SpriteEntity(ulong id, World world, GameObject res) : base(id, world, res)
    {

    }

    protected override void OnInit()
    {

    }

    public Sprite GetSprite()
    {
        return _res.GetComponent<SpriteRenderer>().sprite;
    }
}
