/*
 * Physics-driven item that rides the belts: a collision with a layer-8 object copies that
 * mechanism's speed into the item's Rigidbody2D, and a polling coroutine watches its position
 * until it is sold. setEngine resets the item and starts it; stop halts physics and coroutines,
 * and play restarts polling only after a new setEngine. When an item on the second belt passes a
 * random x threshold, it switches to the third position, leaves the out belt's list, is sold and
 * stopped, and calls addMaterialNum(1) on the out belt's ice-cream machine.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 传送带物品基类（非动态物体）
/// </summary>
public class BeltItemBase : Mechanism
{
    private Vector3 upPos;

    [HideInInspector]
    public gameEventType eventType;

    private Vector2 dir = Vector2.one;
    private float velocityOffsetXY = 2;

    void Awake()
    {
        thisRigidbody2D = GetComponent<Rigidbody2D>();
        dir = new Vector2(1, 0.45f).normalized;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="eg"></param>
    public override void setEngine(Engine eg)
    {
        engine = eg;
        postype = beltPosType.beltOne;
        velocity = 0;
        isStay = false;
        thisRigidbody2D.simulated = true;
        isRun = true;
        play();
    }

    public override void pause()
    {
        
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// 停止
    /// </summary>
    public override void stop()
    {
        isRun = false;
        postype = beltPosType.beltOne;
        velocity = 0;
        isStay = false;
        thisRigidbody2D.velocity = Vector2.zero;
        thisRigidbody2D.simulated = false;
        StopAllCoroutines();
    }

    /// <summary>
    /// 开始运动
    /// </summary>
    public override void play()
    {
        if (isRun == false)
        {
            return;
        }
        // StartCoroutine is skipped on an inactive object, and OnDisable stops any running
        // coroutines, so a re-enabled item needs play again.
        if (gameObject.activeInHierarchy)
            StartCoroutine(checkOut());
    }

    /// <summary>
    /// 运动
    /// </summary>
    /// <param name="zeroMove"></param>
    protected virtual void moveByVelocity(bool zeroMove = false)
    {
        // Zero velocity leaves the body's speed unchanged unless zeroMove is set; the second belt
        // runs opposite to the others, so with velocity -0.5 the body moves at -0.5 there and at
        // +0.5 elsewhere.
        if (velocity != 0 || zeroMove)
        {
            if (postype == beltPosType.beltTwo)
                thisRigidbody2D.velocity = new Vector2(velocity, 0);
            else
                thisRigidbody2D.velocity = new Vector2(-1 * velocity, 0);
        }
    }

    /// <summary>
    /// 改变速度（角速度）
    /// </summary>
    /// <param name="v"></param>
    public override void setVelocity(float v)
    {
        velocity = v;
        if (isStay)
        {
            // Passing true lets a speed of 0 stop an item that is on a belt.
            moveByVelocity(true);
        }
        
    }

    /// <summary>
    /// 检查是否脱离传送带
    /// </summary>
    /// <returns></returns>
    public virtual IEnumerator checkStay()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
        }
    }

    public virtual IEnumerator checkOut()
    {
        while (true)
        {
            //微调
            yield return new WaitForSeconds(0.05f);
            if (isStay)
            {
                moveByVelocity();
            }

            // Switching postype to beltThree below keeps this branch from running again on the
            // next tick.
            if (postype == beltPosType.beltTwo)
            {
                if (engine.engineType == EngineType.oneGear)
                {
                    // The threshold is drawn again on each tick; an item left of x 0.1 is moved to
                    // a random x from 0.1 to 0.5 before it rises.
                    if (transform.position.x < Random.Range(0.35f, 0.8f))
                    {
                        if (transform.position.x < 0.1f)
                        {
                            transform.position = new Vector3(Random.Range(0.1f, 0.5f), transform.position.y, transform.position.z);
                        }
                        postype = beltPosType.beltThree;
                        thisRigidbody2D.simulated = false;
                        // Example: local x -1.25 gives -3.25 + 2.0 × 0.3 = -2.65, so the target
                        // keeps 30% of the item's distance from -3.25, at height 2.25.
                        upPos = new Vector3(-3.25f + (transform.localPosition.x - -3.25f) * 0.3f, 2.25f, transform.localPosition.z);

                        transform.DOLocalMove(upPos, 0.35f).OnComplete(() =>
                        {
                            engine.beltOut.removeMechanism(this);

                            sell();
                            stop();

                            engine.beltOut.iceCream.addMaterialNum(1);
                        });
                    }
                    
                }
                else
                {
                    if (transform.position.x < Random.Range(0.1f, 0.7f))
                    {
                        if (transform.position.x < -0.2f)
                        {
                            transform.position = new Vector3(Random.Range(-0.2f, 0.2f), transform.position.y, transform.position.z);
                        }
                        postype = beltPosType.beltThree;
                        thisRigidbody2D.simulated = false;

                        if (engine.engineType == EngineType.oneAtuom)
                        {
                            upPos = new Vector3(-3.5f + (transform.localPosition.x - -3.5f) * 0.35f, 2.7f, transform.localPosition.z);

                            transform.DOLocalMove(upPos, 0.35f).OnComplete(() =>
                            {
                                engine.beltOut.removeMechanism(this);

                                sell();
                                stop();

                                engine.beltOut.iceCream.addMaterialNum(1);
                            });
                        }
                        else
                        {
                            // Other engine types finish at once, without the upward move.
                            engine.beltOut.removeMechanism(this);

                            sell();
                            stop();

                            engine.beltOut.iceCream.addMaterialNum(1);
                        }
                       
                    }
                }
                
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collisionInfo)
    {
        if (collisionInfo.gameObject.layer == 8)
        {
            isStay = true;
            // The object hit must carry a Mechanism component, and its current speed becomes this
            // item's speed.
            velocity = collisionInfo.transform.GetComponent<Mechanism>().getVelocity();
            moveByVelocity();
        }
    }

    void OnCollisionExit2D(Collision2D collisionInfo)
    {
        if (collisionInfo.gameObject.layer == 8)
        {
            // The body keeps its last velocity after leaving; only the per-tick push stops.
            isStay = false;
        }
    }
}
