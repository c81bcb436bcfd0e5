/*
 * Belt item that, when sold, opens the event bar for its eventType unless that type is eNone, then
 * returns to the belt pool.
 */
using UnityEngine;

/// <summary>
/// 自动生成的动态物体
/// </summary>
public class BeltItemEvent : BeltItemBase
{

    void Start()
    {

    }

    public override void powVelocity(float v)
    {
        GetComponent<Rigidbody2D>().velocity = new Vector2(v, 0);
    }

    public override void startEvent()
    {
        if (eventType != gameEventType.eNone)
        {
            GameUIMgr.getInst().eventUI.showEventBar(eventType);
        }

    }

    public override void sell()
    {
        startEvent();
        BeltScroll.getInst().beltPool.Despawn(transform);
    }
}
