/*
 * Base for machines and items placed on an engine's belt: it holds the shared run flag, speeds,
 * material count and engine link, and offers virtual hooks that subclasses override, most of them
 * empty here. setLight shows as many of four lights as a count asks for.
 */
using DG.Tweening;
using System;
using UnityEngine;

[Serializable]
public class Mechanism : MonoBehaviour
{
    public int itemType;
    public string prefabName;
    public beltPosType postype;
    [HideInInspector]
    public int engineId;
    [HideInInspector]
    public int curCout;
    protected Rigidbody2D thisRigidbody2D;
    protected float velocity;
    protected float preVelocity;
    protected Engine engine;

    /// <summary>
    /// Set by play, cleared by stop and pause; subclasses read it to decide whether to produce.
    /// </summary>
    protected bool isRun;
    protected bool isStay;
    protected Tweener slowDownTween;
    [HideInInspector]
    public int smashNum;
    protected int materialNum;
    protected float accelerateNum = 1;
    public bool _isRun
    {
        get
        {
            return isRun;
        }
        set
        {
            isRun = value;
        }
    }
    public virtual void Drive()
    {
    }
    public virtual void init(params object[] args)
    {
    }
    public virtual void addMaterialNum(int num)
    {
    }
    public virtual void setVelocity(float aniSpeed, float bottomSpeed)
    {

    }

    public virtual void setPreVelocity(float creamAniSpeed, float bottomSpeed)
    {

    }
    public virtual void setOffset()
    {
    }
    public virtual void upGrade()
    {
    }
    public virtual void reBirth()
    {
    }
    public virtual void removeItem(Mechanism mc)
    {
    }
    public virtual void stop()
    {
        isRun = false;
    }
    public virtual void pause()
    {
        isRun = false;
    }
    public virtual void play()
    {
        isRun = true;
    }
    public void getEngine()
    {
        // The Engine must sit on the grandparent transform; at any other depth the lookup gives
        // null and reading its id throws.
        Transform engineTr = transform.parent.parent;
        engine = engineTr.GetComponent<Engine>();
        engineId = engine.id;
    }
    public virtual void setEngine(Engine eg)
    {
        engine = eg;
    }
    public virtual void accelerateSpeed(float num)
    {
        
    }
    public virtual void changeState(int state)
    {
    }
    public virtual void powVelocity(float v)
    {
    }
    public virtual void setPreVelocity()
    {
    }
    public virtual void setVelocity(float v)
    {
        velocity = v;
    }
    public virtual void AddForceX(float forceNum)
    {
        // With int arguments Random.Range adds an upward push of 0 to 49 to the horizontal force.
        thisRigidbody2D.AddForce(new Vector2(forceNum, UnityEngine.Random.Range(0, 50)));
    }

    public virtual void startSlowDownTween()
    {
  
    }

    public virtual float getVelocity()
    {
        return velocity;
    }
    public virtual void setPreVelocity(float v)
    {
    }
    public virtual void startEvent()
    {

    }

    public virtual void sell()
    {
    }
    /// <summary>
    /// Expects children lights/lightSp0 to lightSp3; num 2 shows 0 and 1 and hides 2 and 3, and num
    /// 0 or less hides all four.
    /// </summary>
    public void setLight(int num)
    {
        for (int i = 0; i < 4; i++)
        {
            Transform lightTr = transform.Find("lights").Find("lightSp" + i);
            if (i < num)
            {
                if (!lightTr.gameObject.activeSelf)
                    lightTr.gameObject.SetActive(true);
            }
            else
            {
                if (lightTr.gameObject.activeSelf)
                    lightTr.gameObject.SetActive(false);
            }
        }
    }
}
