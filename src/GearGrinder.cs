/*
 * Spins two child gears in opposite directions and turns each colliding Mechanism, except itemType
 * 2, into output items above the grinder before returning it to the pool. setVelocity also moves
 * the collider's y offset with the angular speed. accelerateSpeed adds a boost on top of
 * preVelocity, and startSlowDownTween eases velocity back to preVelocity over 1.72 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class GearGrinder : Mechanism
{
    private float angular;
    private Transform gearLelf;
    private Transform gearRight;
    private Transform speedSp;
    private Collider2D gearCollider;
    private float offsetY;
    public float radius = 0.74f;
    void Awake()
    {
        gearLelf = transform.Find("GearLeft");
        gearRight = transform.Find("GearRight");
        gearCollider = GetComponent<Collider2D>();
        getEngine();
    }
    void Start()
    {

    }
    public override void Drive()
    {
        angular = velocity / radius * (180 / Mathf.PI);
        gearLelf.Rotate(Vector3.forward, angular * Time.deltaTime, Space.Self);
        // The right gear gets the negated angle, so the pair turns in opposite directions.
        gearRight.Rotate(Vector3.forward, -angular * Time.deltaTime, Space.Self);
    }
    private void OnCollisionEnter2D(Collision2D collisionInfo)
    {
        Mechanism mc = collisionInfo.transform.GetComponent<Mechanism>();
        if (mc.itemType == 2)     //碰到害虫
        {
            return;
        }
        // The output is placed 1.15 units above the grinder's pivot, whatever the contact point
        // was.
        engine.createOutItemToBeltOut(new Vector2(transform.position.x, transform.position.y + 1.15f), 3, mc.itemType);
        removeItem(mc);
    }
    public override void removeItem(Mechanism mc)
    {
        mc.stop();
        engine.beltIn.removeMechanism(mc);
        MyPool.getInst().addPoolItem(mc.prefabName, mc, -1);
        //smash++
        smashNum++;
        // Only the first smash calls BeltScroll.hideByLoaded, because the counter then passes 1.
        if (smashNum == 1 )
        {
            BeltScroll.getInst().hideByLoaded(engine);
        }
    }
    public override void changeState(int state) { }
    public override void accelerateSpeed(float num)
    {
        if (slowDownTween != null)
        {
            // Kill(true) completes the tween first, so its OnComplete sets velocity to preVelocity
            // before the boost is added.
            slowDownTween.Kill(true);
        }
        velocity = preVelocity + num;
    }

    public override void setPreVelocity(float v)
    {
        preVelocity = v;
    }

    public override void setPreVelocity()
    {
        preVelocity = velocity;
    }

    public override void setVelocity(float v)
    {
        velocity = v;
        angular = velocity / radius * (180 / Mathf.PI);
        // The offset rises linearly from 1.25 at 60 degrees per second to 1.95 at 1020 degrees per
        // second, since (1020 - 60) * 0.7 / 960 = 0.7.
        offsetY = 1.25f + (Mathf.Abs(angular) - 60) * 0.70000005f / 960;
        gearCollider.offset = new Vector2(gearCollider.offset.x, offsetY);
    }
    public override void startSlowDownTween()
    {
        float curVelocity = velocity;
        // The local curVelocity is tweened from the current speed to preVelocity, and setVelocity
        // is applied on each update so the collider offset follows.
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
