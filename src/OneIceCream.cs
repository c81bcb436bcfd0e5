/*
 * Slides one cream unit left to a target and owns the pooled cream animation on its bottom child.
 * createCream builds the animation once and leaves it idle, and moveUp lifts it and plays the
 * create animation. startMove and Update move the unit until it reaches targetX, then call back.
 * The bottom is hidden while the unit is past local x 2.7.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class OneIceCream : MonoBehaviour {

    private float targetX;
    private bool isMoving;

    private Transform bottomTR;
    private Transform aniTr;
    [HideInInspector]
    public float aniSpeed;
    private Action<int> moveCallBack;
    private Action<int> aniCallBack;

    /// <summary>
    /// Kept for the next moveUp, and also applied right away to an existing animation.
    /// </summary>
    public void changeAniSpeed(float aniSpeed)
    {
        this.aniSpeed = aniSpeed;
        if (controlAni != null)
        {
            controlAni.changeSpeed(aniSpeed);
        }
    }
    private float _speed = 5;
    public float speed
    {
        set
        {
            _speed = value;
        }
        get
        {
            return _speed;
        }
    }
    private ControlAnimation controlAni;

    private string ani_create;
    private string ani_daiji;
    private void Awake()
    {
        bottomTR = transform.Find("bottom");
    }
    private void Start()
    {
    }
    public void setPos(float x)
    {
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
        setBottomActive();
    }
    public void startMove(Action<int> action, float targetX)
    {
        moveCallBack = action;
        isMoving = true;
        this.targetX = targetX;
    }
    /// <summary>
    /// Names and callback are replaced on every call, but the animation is fetched only on the
    /// first; its handler reads aniCallBack, so a later call still changes who is told when the
    /// create finishes.
    /// </summary>
    public void createCream(Action<int> action, string aniName, string ani_create,string ani_daiji)
    {
        this.ani_create = ani_create;
        this.ani_daiji = ani_daiji;

        aniCallBack = action;
        if (aniTr == null)
        {
            aniTr = MyPool.getInst().getNewCreamAni(aniName);
            aniTr.SetParent(bottomTR,true);
            aniTr.localPosition = new Vector3(aniTr.localPosition.x,aniTr.localPosition.y,4);
            controlAni = aniTr.GetComponent<ControlAnimation>();
            controlAni.init((int state) =>
            {
                if (state == 0)
                {
                    // A finished create is reported as 1, while the move callbacks report 0.
                    aniCallBack(1);
                }
            });
            reset();
        }
    }

    /// <summary>
    /// This and the effect methods below use aniTr, so createCream must have run first.
    /// </summary>
    public void moveUp(Action<int> action)
    {
        aniTr
            .DOLocalMoveY(0.3f, 0.35f)
            .OnComplete(()=>{
                action(0);
                controlAni.play(ani_create, aniSpeed);
            });
    }
    
    private void Update()
    {
        if (isMoving)
        {
            transform.position += new Vector3(-speed * Time.deltaTime, 0, 0);

            // Clamps to targetX so a long frame can't overshoot, then reports arrival once with 0.
            if (transform.position.x <= targetX)
            {
                isMoving = false;
                transform.position = new Vector3(targetX, transform.position.y, transform.position.z);
                moveCallBack(0);
            }
            setBottomActive();
        }
    }


    public void removeEffect()
    {
        aniTr.GetComponent<CreamEffect>().setSuperCream(false);
    }
    public void addEffect()
    {
        aniTr.GetComponent<CreamEffect>().setSuperCream(true);
    }

    public bool isSupper()
    {
        return aniTr.GetComponent<CreamEffect>().isSupperCream();
    }


    public void setBottomActive()
    {
        float x = transform.localPosition.x;
        // Local x above 2.7 hides the bottom, and 2.7 or less shows it; the active state is only
        // set when it differs.
        if (x > 2.7f)
        {
            if (bottomTR.gameObject.activeSelf)
            {
                bottomTR.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!bottomTR.gameObject.activeSelf)
            {
                bottomTR.gameObject.SetActive(true);
            }
        }
    }
    public void reset(int posIndex = 0)
    {
        // Idle pose is local (0, -0.12, 4), which moveUp raises to y 0.3; posIndex is not read.
        aniTr.localPosition = new Vector3(0,-0.12f,4);
        controlAni.play(ani_daiji);
    }
}
