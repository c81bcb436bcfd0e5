/*
 * Spins one gear and turns each colliding Mechanism into output items scattered around the
 * contact. Output comes from engine.createOutItemToBeltOut, and the collided item is always
 * removed and pooled, including itemType 2. setVelocity moves the collider offset with the angular
 * speed. The boost and slow-down tween work as in the other grinders, easing back to preVelocity
 * over 1.72 seconds.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GearGrinderSingle : Mechanism
{
    private List<Mechanism> tmplst = new List<Mechanism>();
    private float angular;
    private Transform gearLelf;
    private Transform gearRight;
    private Transform speedSp;
    private Collider2D gearCollider;
    private Collider2D gearCollider1;
    private float offsetY;
    private int tmpLen;
    public float radius = 0.74f;
    void Awake()
    {
        gearLelf = transform.Find("GearLeft");
        gearCollider = GetComponent<Collider2D>();
        getEngine();
    }
    void Start()
    {

    }
    public override void Drive()
    {
        angular = velocity / radius * (180 / Mathf.PI);
        // Negating the angle turns this gear the opposite way from the Gear and GearGrinder left
        // gear at the same velocity.
        gearLelf.Rotate(Vector3.forward, -angular * Time.deltaTime, Space.Self);
    }
    private void OnCollisionEnter2D(Collision2D collisionInfo)
    {
        Mechanism mc = collisionInfo.transform.GetComponent<Mechanism>();
        // The engine builds the output list before the type check, so a pest also gets output
        // created, but that output is not repositioned.
        tmplst = engine.createOutItemToBeltOut(3,mc.itemType);

        tmpLen = tmplst.Count;
        if (mc.itemType != 2)
        {
            for (int i = 0; i < tmpLen; i++)
            {
                // An item on the left of the grinder gets x offsets from -0.05 to 0.35, mostly to
                // its right. An item on the right gets -0.35 to 0.05. Both get y offsets from -0.1
                // to 0.2.
                if (collisionInfo.transform.position.x < transform.position.x)
                {
                    tmplst[i].transform.position = collisionInfo.transform.position + new Vector3(UnityEngine.Random.Range(-0.05f, 0.35f), UnityEngine.Random.Range(-0.1f, 0.2f), 0f);
                }
                else
                {
                    tmplst[i].transform.position = collisionInfo.transform.position + new Vector3(UnityEngine.Random.Range(-0.35f, 0.05f), UnityEngine.Random.Range(-0.1f, 0.2f), 0f);
                }
            }
        }
        else
        {
            Debug.LogError( engineId + "害虫！！");
        }
        // Runs on both branches, so every collided item leaves the intake belt and returns to the
        // pool.
        removeItem(mc);
    }
    public override void removeItem(Mechanism mc)
    {
        mc.stop();
        engine.beltIn.removeMechanism(mc);
        MyPool.getInst().addPoolItem(mc.prefabName, mc, -1);
        //smash++
        smashNum++;
        // As with the other grinders, only the first smash hides the belt scroll entry.
        if (smashNum == 1)
        {
            BeltScroll.getInst().hideByLoaded(engine);
        }
    }
    public override void changeState(int state) { }
    public override void accelerateSpeed(float num)
    {
        if (slowDownTween != null)
        {
            slowDownTween.Kill(true);
        }
        velocity = preVelocity + num;
    }

    public override void setPreVelocity(float v) {
        preVelocity = v;
    }

    public override void setPreVelocity() {
        preVelocity = velocity;
    }

    public override void setVelocity(float v)
    {
        velocity = v;
        angular = velocity / radius * (180 / Mathf.PI);
        // The offset goes from 1 at 60 degrees per second to 1.4 at 1020 degrees per second, a
        // smaller rise than GearGrinder's 0.7.
        offsetY = 1f + (Mathf.Abs(angular) - 60) * 0.39999998f / 960;
        gearCollider.offset = new Vector2(gearCollider.offset.x, offsetY);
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
