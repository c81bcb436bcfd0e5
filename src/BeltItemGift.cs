/*
 * Belt item whose sale only returns it to the belt pool; powVelocity sets its horizontal speed
 * directly.
 */
using UnityEngine;

/// <summary>
/// 自动生成的动态物件
/// </summary>
public class BeltItemGift : BeltItemBase
{
    void Start()
    {

    }

    public override void powVelocity(float v)
    {
        GetComponent<Rigidbody2D>().velocity = new Vector2(v, 0);
    }

    public override void sell()
    {
        BeltScroll.getInst().beltPool.Despawn(transform);
    }
}
