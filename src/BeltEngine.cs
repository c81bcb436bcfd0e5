/*
 * Drives one belt line: after play, its Update calls Drive on every listed mechanism and on the
 * gear grinder once per frame. Velocity, offset and state changes fan out from here to the fixed
 * mechanisms and to the dynamic item machines, which are added and removed as items come and go.
 * accelerateSpeed raises the speed from a saved base and, on release, tweens back to that base.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 传送带运动引擎
/// 因为每次驱动机器都要重新计算比较消耗性能，所以将驱动统一由BeltEngine管理
/// </summary>
public class BeltEngine : MonoBehaviour
{
    public List<Mechanism> mechanisms;  //所有机器
    public MaterialMachine materialMachine;  //材料机
    public Mechanism iceCream;   //冰淇淋机

    public Mechanism gearGrinder;           //齿轮粉碎机

    [HideInInspector]
    public List<Mechanism> itemMachines;  //动态物件机器

    private int mechanismLen;
    private int itemMechanismLen;

    /// <summary>
    /// Stays false until play is called; Update does nothing before that.
    /// </summary>
    private bool isRun;

    public float velocity = -0.5f;
    float preAccelerateSpeed;


    Tweener slowDownTween;
    bool isAccelerate;

    /// <summary>
    /// 开始运转
    /// </summary>
    public void play()
    {
        isRun = true;
        if (materialMachine)
        {
            materialMachine.play();
        }

        if (iceCream)
        {
            iceCream.play();
        }

        itemMechanismLen = itemMachines.Count;
        // Counting down keeps the loop valid if a call removes the current element from the list.
        for (int i = itemMechanismLen - 1; i >= 0; i--)
        {
            itemMachines[i].play();
        }
    }

    void Start()
    {

    }

    /// <summary>
    /// 运动引擎
    /// </summary>
    private void Update()
    {
        if (!isRun)
        {
            return;
        }
        mechanismLen = mechanisms.Count;
        for (int i = mechanismLen - 1; i >= 0; i--)
        {
            mechanisms[i].Drive();
        }

        if (gearGrinder != null)
        {
            gearGrinder.Drive();
        }
    }

    /// <summary>
    /// 速度调整 
    /// </summary>
    /// <param name="v"></param>
    public void updateVelocity(float v)
    {
        // Item machines are updated before the fixed mechanisms; gearGrinder and iceCream are
        // reached here only if they are also in one of the lists.
        velocity = v;
        itemMechanismLen = itemMachines.Count;
        for (int i = itemMechanismLen - 1; i >= 0; i--)
        {
            itemMachines[i].setVelocity(velocity);
        }

        mechanismLen = mechanisms.Count;
        for (int i = mechanismLen - 1; i >= 0; i--)
        {
            mechanisms[i].setVelocity(velocity);
        }
    }

    /// <summary>
    /// 偏移量调整
    /// </summary>
    public void updateOffset()
    {
        mechanismLen = mechanisms.Count;
        for (int i = mechanismLen - 1; i >= 0; i--)
        {
            mechanisms[i].setOffset();
        }
    }

    /// <summary>
    /// 状态调整
    /// </summary>
    /// <param name="state"></param>
    public void changeState(int state)
    {
        mechanismLen = mechanisms.Count;
        for (int i = mechanismLen - 1; i >= 0; i--)
        {
            mechanisms[i].changeState(state);
        }

        if (gearGrinder != null)
        {
            gearGrinder.changeState(state);
        }
    }

    /// <summary>
    /// 调整材料合成机合成材料的速度
    /// </summary>
    /// <param name="speed"></param>
    public void updateMaterialSpeed(int speed)
    {
        materialMachine.createCountMinute = speed;
    }

    /// <summary>
    /// 添加动态物件机器
    /// </summary>
    /// <param name="mc"></param>
    public void addItemMechanism(Mechanism mc)
    {
        itemMachines.Add(mc);
    }

    /// <summary>
    /// 添加动态物件机器
    /// </summary>
    /// <param name="mc"></param>
    /// <param name="v"></param>
    public void addItemMechanism(Mechanism mc, float v)
    {
        // powVelocity gives the new item its starting push before it joins the list that later
        // velocity updates reach.
        mc.powVelocity(v);
        itemMachines.Add(mc);
    }

    /// <summary>
    /// 移除动态物件机器
    /// </summary>
    /// <param name="mc"></param>
    public void removeMechanism(Mechanism mc)
    {
        itemMachines.Remove(mc);
    }

    public void accelerateSpeed(bool accelerate, float deltaX)
    {
        if (accelerate)
        {
            // Kill(true) completes a running slow-down first, so its OnComplete sets the machines
            // to preAccelerateSpeed before the new speed is applied.
            if (slowDownTween != null)
            {
                slowDownTween.Kill(true);
            }

            // The base is saved only on the first acceleration of a burst, so repeated calls do
            // not stack: a base of -0.5 with deltaX 0.3 gives -0.8 each time, not -1.1.
            if (!isAccelerate)
            {
                isAccelerate = true;
                preAccelerateSpeed = velocity;
            }
            velocity = preAccelerateSpeed - deltaX;

            updateVelocity(this.velocity);

            if (gearGrinder != null)
            {
                gearGrinder.accelerateSpeed(deltaX);
            }

            if (iceCream != null)
            {
                iceCream.accelerateSpeed(deltaX);
            }
           
        }
        else
        {
            isAccelerate = false;

            var curVelocity = this.velocity;
            // The tween moves a local copy from the current speed to the base over
            // Config.slowDownSpeedTime and pushes each step to the machines; the velocity field
            // itself is set to the base at once, so reading it mid-tween gives the target, not the
            // speed in use.
            slowDownTween = DOTween.To(() => curVelocity, x => curVelocity = x, preAccelerateSpeed, Config.slowDownSpeedTime) //降速持续时间
                .OnUpdate(() => updateVelocity(curVelocity))
                .OnComplete(() => updateVelocity(preAccelerateSpeed));

            //齿轮、雪糕机返回速度

            if (gearGrinder != null)
            {
                gearGrinder.startSlowDownTween();
            }

            if (iceCream != null)
            {
                iceCream.startSlowDownTween();
            }

            //设置速度总速度（算出来速度）
            this.velocity = preAccelerateSpeed;

        }
    }

    /// <summary>
    /// Sets the base that a release returns to; during an active burst the next acceleration also
    /// measures from it, while a new burst saves the base again from velocity.
    /// </summary>
    public void setPreVelocity(float v)
    {
        this.preAccelerateSpeed = v;
    }
}
