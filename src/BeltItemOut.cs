/*
 * Belt item whose sale hands it back to MyPool under its prefabName; powVelocity sets its
 * horizontal speed directly.
 */
using UnityEngine;

/// <summary>
/// 自动生成的动态物体
/// </summary>
public class BeltItemOut : BeltItemBase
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
        MyPool.getInst().addPoolItem(prefabName, this, -1);
    }
}
