/*
 * Crushes items that lie between two jaws animated by ControlAnimation. Non-pest Mechanisms
 * entering the trigger are collected in itemLst. Each Drive call measures the horizontal gap
 * between the two jaw transforms. Only when the gap stops growing and is at or under
 * minSmashDistanceX are the listed items inside the vertical band sent to the output belt and
 * pooled. Velocity sets the animation playback speed, and the same boost and slow-down tween
 * pattern as the other grinders restores preVelocity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class GearGrinderBlock : Mechanism
{
    private float angular;
    private Transform gearLelf;
    private Transform gearRight;
    private Transform speedSp;
    private Collider2D gearCollider;
    private ControlAnimation controlAnimation;
    /// <summary>
    /// preDistanceX is the last recorded gap and curDistanceX the current one. Together they tell
    /// whether the jaws are opening.
    /// </summary>
    private float preDistanceX;
    private float curDistanceX;
    private Transform tmpTR;
    private int tmpLen;
    private float offsetY;
    public float radius = 0.74f;
    public float rectMinX = 2;
    public float rectMaxX = 2.84f;
    public float rectMinY = -2;
    public float rectMaxY = -0.995f;
    public float minSmashDistanceX = 0.2f;
    private List<Transform> itemLst = new List<Transform>();
    private float speedOffset = 0.2f;
    void Awake()
    {
        gearLelf = transform.Find("huang_GearLeft").Find("nianya_R");
        gearRight = transform.Find("huang_GearRight").Find("nianya_L");
        gearCollider = GetComponent<Collider2D>();
        controlAnimation = GetComponent<ControlAnimation>();
        getEngine();
        // Both gaps start equal, so the first Drive call does not count as opening.
        curDistanceX = preDistanceX = gearRight.position.x - gearLelf.position.x;
    }
    void Start()
    {

    }
    public override void Drive()
    {
        // With gaps 0.5, 0.3 and 0.15, the 0.3 pass returns early and leaves preDistanceX at 0.5.
        // The 0.15 pass is at or under 0.2 and not opening, so it smashes.
        curDistanceX = gearRight.position.x - gearLelf.position.x;
        if (curDistanceX > preDistanceX)
        {
            preDistanceX = curDistanceX;
            return;
        }
        if (curDistanceX > minSmashDistanceX)
        {
            return;
        }
        tmpLen = itemLst.Count;
        // The loop runs backwards because removeItem deletes entries from itemLst during the
        // iteration.
        for (int i = tmpLen - 1; i >= 0; i--)
        {
            tmpTR = itemLst[i];
            // Only the local y is compared, and items outside the band stay listed for a later
            // closing.
            if (tmpTR.localPosition.y > rectMinY && tmpTR.localPosition.y < rectMaxY )        //判断进出出在mechanism挤压区域
            {
                Mechanism mc = tmpTR.GetComponent<Mechanism>();
                engine.createOutItemToBeltOut(tmpTR.position, 3, mc.itemType);
                removeItem(mc);
            }
        }
        // Stored only after a smash pass, so a gap that is closing but still wide leaves the
        // earlier value in place.
        preDistanceX = curDistanceX;
    }
    public override void removeItem(Mechanism mc)
    {
        mc.stop();
        engine.beltIn.removeMechanism(mc);
        MyPool.getInst().addPoolItem(mc.prefabName, mc, -1);
        //smash++
        smashNum++;
        if (smashNum == 1)
        {
            BeltScroll.getInst().hideByLoaded(engine);
        }
        // Removes the item from itemLst so a pooled object is not smashed again by a stale entry.
        itemLst.Remove(mc.transform);
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        Mechanism mc = other.transform.GetComponent<Mechanism>();
        // The same transform is never listed twice, even if it re-enters the trigger.
        if (itemLst.Contains(other.transform))
        {
            return;
        }
        if (mc.itemType == 2)     //碰到害虫
        {
            return;
        }
        itemLst.Add(other.transform);
    }
    public override void changeState(int state) { }
    public override void accelerateSpeed(float num)
    {
        if (slowDownTween != null)
        {
            slowDownTween.Kill(true);
        }
        velocity = preVelocity + num;
        // Calls setVelocity instead of only storing the value, so the animation speed takes the
        // boost at once.
        setVelocity(velocity);
    }

    public override void setPreVelocity(float v)
    {
        preVelocity = v;
    }

    public override void setPreVelocity()
    {
        preVelocity = velocity;
    }

    public override void setVelocity( float v ) {
        velocity = v;
        // Animation speed is |velocity| times 0.2, so a velocity of -5 plays at speed 1.
        controlAnimation.changeSpeed(Mathf.Abs(velocity * speedOffset));
    }
    public override void startSlowDownTween()
    {
        float curVelocity = velocity;
        slowDownTween = DOTween.To(() => curVelocity, x => curVelocity = x, preVelocity, 1.72f)
            .OnUpdate(() =>
            {
                setVelocity(curVelocity);
            })
            .OnComplete(() =>
            {
                setVelocity(preVelocity);
            });
    }
}
