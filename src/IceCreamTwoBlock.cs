/*
 * Turns stored material into a batch of cream, one per nozzle, carries the batch left on a moving
 * base to sell it, then brings the base back and waits for the next batch. Material from
 * addMaterialNum or a play call reaches startCreate, which starts producing only when enough is
 * stored and the block is readied. The first create animation to finish starts the move, which
 * Update steers through moveOut and moveIn back to readied. upGrade sets the nozzle count from the
 * engine level; a change made while a batch is out waits in waitingNewCreamPos until the base
 * returns.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class IceCreamTwoBlock : Mechanism
{
    /// <summary>
    /// The cycle runs readied, then working while the create animations play, then moveOut and
    /// moveIn; only readied lets a new batch start or the nozzle layout change.
    /// </summary>
    private CreamState creamState;

    protected Tweener slowDownTween2;
    private float preCreamAniVelocity;
    private float preBottomMoveVelocity;


    private bool isMoving;

    /// <summary>
    /// Rolled once per batch in producing and read when that batch is sold, so the sale uses the
    /// roll made when the batch started.
    /// </summary>
    private bool isSupper;

    [HideInInspector]
    public int waitingNewCreamPos;
    private int curPenzuiNum;
    /// <summary>
    /// Counts create animations that reported finishing this cycle; only the first one starts the
    /// move, and the count is reset when the batch is sold.
    /// </summary>
    private int aniFinishNum;

    private int penzuiNum;
    public System.Collections.Generic.List<Transform> penzuilst;

    public PenzuiPos[] penzuiPosLst;

    public System.Collections.Generic.List<ControlAnimation> penzuiEngineAniLst;
    public System.Collections.Generic.List<ControlAnimation> penzuiAniLst;
    [HideInInspector]
    public System.Collections.Generic.List<ControlAnimation> iceCreamAniLst;

    public Transform moveBottomTr;

    /// <summary>
    /// Material one batch uses; upGrade scales it by the nozzle count, so 3 nozzles use three times
    /// Config.consumeItemCreateIce.
    /// </summary>
    private int consumeItemNum = Config.consumeItemCreateIce;

    private System.Collections.Generic.List<Transform> penzuiEngineParentLst = new System.Collections.Generic.List<Transform>();

    public Transform[] moveBottomChild;

    private string ani_penzui_engine = "engine_lan_01";
    private string ani_penzui = "penzui";
    private string ani_create;
    private string ani_daiji;

    private float aniAddSpeed = 1;

    private float bottomSpeed = 0.5f;
    private float bottomSpeedOffset = 1f;
    /// <summary>
    /// Left end of the base's trip; the first finishing animation sets it to -3.96 before moving
    /// starts, and selling switches it to the return point.
    /// </summary>
    private float targetX = -3.8f;
    private float bottomOriX = -1.4f;
    private float startX;

    /// <summary>
    /// Scene positions of the engine parents, saved in Awake so setPenzui can restore or average
    /// them after moving them.
    /// </summary>
    private System.Collections.Generic.List<Vector3> penzuiEngineParentOriPos = new System.Collections.Generic.List<Vector3>();

    private int minWaitNum = 5;
    private float gap = 0.35f;
    private float scaleGap = 0.32f;
    private float screenScale;
    /// <summary>
    /// Saves the engine parents and their scene positions before hiding them, so setPenzui can
    /// later show only what the nozzle count needs; every piece starts hidden and the block starts
    /// readied.
    /// </summary>
    private void Awake()
    {
        getEngine();
        screenScale = DeviceUtil.getInst().getScreenScale();
        scaleGap = gap * screenScale;
        foreach (Transform tf in penzuilst)
            tf.gameObject.SetActive(false);
        foreach (ControlAnimation ani in penzuiEngineAniLst)
        {
            ani.transform.parent.gameObject.SetActive(false);
            penzuiEngineParentOriPos.Add(ani.transform.parent.localPosition);
            penzuiEngineParentLst.Add(ani.transform.parent);
        }
            
        foreach (Transform tf in moveBottomChild)
            tf.gameObject.SetActive(false);
        
        creamState = CreamState.readied;
    }
    private void Start()
    {
    }
    public override void init(object[] args)
    {
        // args[0] names the create animation; the idle one is that name plus "_daiji", so both
        // must exist on the cream animation.
        ani_create = (string)args[0];
        ani_daiji = ani_create + "_daiji";
        upGrade();
    }
    public override void addMaterialNum(int num)
    {
        materialNum += num;
        startCreate();
    }
    public override void Drive()
    {
        
    }
    public override void upGrade()
    {
        // Without engine info nothing changes, and the previous nozzle count and material cost
        // stay.
        if (engine.getInfo() == null) return;
        int newLv = engine.getInfo().lv;
        penzuiNum = GameMgr.getInst().getPenZuiNum(newLv);
        consumeItemNum = Config.consumeItemCreateIce * penzuiNum;
        // Going from 2 to 3 nozzles gives 1; the value is only tested against zero.
        waitingNewCreamPos = penzuiNum - curPenzuiNum;

        // During a batch the creams are moving, so the layout change is left to Update for when
        // the base gets back.
        if (creamState == CreamState.readied 
            && waitingNewCreamPos != 0)
        {
            setPenzui();
        }
    }

    /// <summary>
    /// Lays out engines, nozzles and cream animations for penzuiNum nozzles: above two, both
    /// engines sit at their saved places; otherwise one engine sits alone midway between them.
    /// Needs at least two entries in the engine, bottom and position lists and penzuiNum entries in
    /// penzuilst.
    /// </summary>
    private void setPenzui()
    {
        if (penzuiNum > 2)
        {
            for (int i = 0; i < 2; i++)
            {
                if (!penzuiEngineParentLst[i].gameObject.activeSelf)
                    penzuiEngineParentLst[i].gameObject.SetActive(true);

                penzuiEngineParentLst[i].localPosition = penzuiEngineParentOriPos[i];
                moveBottomChild[i].gameObject.SetActive(true);
                moveBottomChild[i].position = new Vector3(penzuiEngineAniLst[i].transform.position.x, moveBottomChild[i].position.y, moveBottomChild[i].position.z);
            }                
        }
        else
        {
            penzuiEngineParentLst[0].gameObject.SetActive(true);
            // Saved x of -1 and 1 put the lone engine at x 0; its y and z become 0.
            penzuiEngineParentLst[0].localPosition = new Vector3((penzuiEngineParentOriPos[1].x + penzuiEngineParentOriPos[0].x) * 0.5f, 0, 0);
            moveBottomChild[0].gameObject.SetActive(true);
            moveBottomChild[0].position = new Vector3(penzuiEngineAniLst[0].transform.position.x, moveBottomChild[0].position.y, moveBottomChild[0].position.z);

            if (penzuiEngineParentLst[1].gameObject.activeSelf)
            {
                penzuiEngineParentLst[1].gameObject.SetActive(false);
                moveBottomChild[1].gameObject.SetActive(false);
            }
        }
            
        // Nozzles are split over the two PenzuiPos groups: 4 is 2+2, 3 is 2+1, 2 is 2 on the first
        // group and any other count is 1 on the first.
        if (penzuiNum == 4)
        {
            penzuiPosLst[0].updatePos(2);

            penzuiPosLst[1].updatePos(2);
        }
        else if (penzuiNum == 3)
        {
            penzuiPosLst[0].updatePos(2);

            penzuiPosLst[1].updatePos(1);
        }
        else if (penzuiNum == 2)
        {
            penzuiPosLst[0].updatePos(2);
        }
        else
        {
            penzuiPosLst[0].updatePos(1);
        }

        waitingNewCreamPos = 0;
        startX = penzuilst[0].transform.position.x;
        for (int i = 0; i < penzuiNum; i++)
        {
            Transform parentTf;
            // Each nozzle gets a cream animation; missing ones come from the pool and are kept for
            // later batches.
            if (i >= iceCreamAniLst.Count)
            {
                parentTf = MyPool.getInst().getNewCreamAni(engine.creamAniName);
                parentTf.SetParent(moveBottomTr, true);
                ControlAnimation ani = parentTf.GetComponent<ControlAnimation>();
                // The handler is wired once per pooled animation; state 0 counts as a finished
                // create, and only the first finish of a cycle starts the move so the batch leaves
                // together.
                ani.init((int state) =>
                {
                    if (state == 0)
                    {
                        aniFinishNum++;
                        if (aniFinishNum == 1)
                        {
                            isMoving = true;
                            creamState = CreamState.moveOut;
                            targetX = -3.96f;
                        }
                    }
                });
                ani.play(ani_daiji);
                parentTf.localPosition = new Vector3(parentTf.localPosition.x, 0.48f, parentTf.localPosition.z);
                iceCreamAniLst.Add(ani);
            }
            else
            {
                parentTf = iceCreamAniLst[i].transform;
            }
            // Lines each cream up with its nozzle in x; z is fixed at 2.
            parentTf.position = new Vector3(penzuilst[i].position.x, parentTf.position.y, 2);            
        }

        // Going down in nozzles destroys the surplus animations from the end of the list rather
        // than returning them to the pool.
        int subtractCount = iceCreamAniLst.Count - penzuiNum;
        if (subtractCount > 0)
        {
            for (int i = 0; i < subtractCount;i++)
            {
                Destroy(iceCreamAniLst[iceCreamAniLst.Count-1].gameObject);
                iceCreamAniLst.RemoveAt(iceCreamAniLst.Count - 1);
            }
        }

        setLight(penzuiNum);

        // Recorded last so the next upGrade measures its change against this layout.
        curPenzuiNum = penzuiNum;
    }
    public override void play()
    {
        isRun = true;
        if (gameObject.activeInHierarchy)
        {
            startCreate();
        }
    }
    /// <summary>
    /// Takes one batch of material, runs each visible nozzle and engine animation at 1.5 times the
    /// current animation speed, then the create animation on each cream.
    /// </summary>
    private void producing()
    {
        materialNum -= consumeItemNum;
        creamState = CreamState.working;
        for (int i = 0; i < 2; i++)
        {
            if (penzuiAniLst[i].gameObject.activeInHierarchy)
            {
                penzuiAniLst[i].play(ani_penzui, aniAddSpeed * 1.5f);
            }
            if (penzuiEngineAniLst[i].gameObject.activeInHierarchy)
            {
                penzuiEngineAniLst[i].play(ani_penzui_engine, aniAddSpeed * 1.5f);
            }
        }
        // Random.Range(0, 100) gives 0 to 99, so the comparison always holds and a batch is super
        // whenever havaGiffBuff is set.
        isSupper = BeltScroll.getInst().havaGiffBuff && UnityEngine.Random.Range(0, 100) % 100 < 100;
        for (int i = 0; i < iceCreamAniLst.Count; i++)
        {
            iceCreamAniLst[i].play(ani_create);
            if (isSupper)
                iceCreamAniLst[i].GetComponent<CreamEffect>().setSuperCream(true);
        }
    }

    private void startCreate()
    {
        // Both checks are needed: stored material alone could start a second batch while the first
        // is still out.
        if (materialNum >= consumeItemNum
            && creamState == CreamState.readied)
        {
            producing();
        }
    }

    /// <summary>
    /// The tweens are killed completed before the boosted values are set, so a completing tween's
    /// handler, which resets the speeds, runs first and is then overwritten.
    /// </summary>
    public override void accelerateSpeed(float num)
    {
        if (slowDownTween != null)
        {
            slowDownTween.Kill(true);
        }
        if (slowDownTween2 != null)
        {
            slowDownTween2.Kill(true);
        }
        aniAddSpeed = Config.aniAddSpeed;
        // Boosted belt speed is the saved base plus three times num, scaled by bottomSpeedOffset:
        // base 0.5 and num 1 give 3.5.
        bottomSpeed = (preBottomMoveVelocity + num * 3) * bottomSpeedOffset;
    }

    /// <summary>
    /// Stores the base speeds that the slow-down tween returns to and that accelerateSpeed adds to.
    /// </summary>
    public override void setPreVelocity(float creamAniSpeed, float bottomSpeed)
    {
        preCreamAniVelocity = creamAniSpeed;
        preBottomMoveVelocity = bottomSpeed;
    }
    public override void setVelocity(float v)
    {
    }

    /// <summary>
    /// Animation speed takes effect at the next producing call; belt speed takes effect in the next
    /// Update.
    /// </summary>
    public override void setVelocity(float aniSpeed, float bottomSpeed)
    {
        this.aniAddSpeed = aniSpeed;
        this.bottomSpeed = bottomSpeed * bottomSpeedOffset;
    }

    /// <summary>
    /// Eases belt speed from its current value to the saved base belt speed over 1.72 s with
    /// animation speed 3, then goes back to animation speed 1 at that base speed.
    /// </summary>
    public override void startSlowDownTween()
    {
        // The tween animates this local copy, and each update pushes it back through setVelocity.
        float curVelocity = this.bottomSpeed;

        this.slowDownTween = DOTween.To(() => curVelocity,
            x => curVelocity = x, preBottomMoveVelocity, 1.72f)
            .OnUpdate(() =>
            {
                this.setVelocity(3, curVelocity);
            })
            .OnComplete(() =>
            {
                this.setVelocity(1, preBottomMoveVelocity);
            });

      
    }

    /// <summary>
    /// Moves the base while isMoving: left to targetX in moveOut, then right to the return point in
    /// any other state.
    /// </summary>
    private void Update()
    {
        if (isMoving)
        {
            if (creamState == CreamState.moveOut)
            {
                moveBottomTr.position += new Vector3(-bottomSpeed * Time.deltaTime, 0, 0);

                // Arriving at the left end sells the batch: a super batch sells with factor 6, a
                // normal one with 1, for every nozzle that made the batch.
                if (moveBottomTr.position.x <= targetX)
                {
                    moveBottomTr.position = new Vector3(targetX, moveBottomTr.position.y, moveBottomTr.position.z);
                    if (isSupper)
                        engine.sellItem(Config.supperCreamPriceScale,curPenzuiNum);
                    else
                        engine.sellItem(1,curPenzuiNum);
                    creamState = CreamState.moveIn;
                    // The return point scales with the screen: a scale of 1 gives x -1.4.
                    targetX = bottomOriX * screenScale;
                    aniFinishNum = 0;
                    for (int i = 0; i < iceCreamAniLst.Count; i++)
                    {
                        iceCreamAniLst[i].play(ani_daiji);
                        iceCreamAniLst[i].GetComponent<CreamEffect>().setSuperCream(false);
                    }
                }
            }
            else
            {
                moveBottomTr.position += new Vector3(bottomSpeed * Time.deltaTime, 0, 0);

                if (moveBottomTr.position.x >= targetX)
                {
                    isMoving = false;
                    moveBottomTr.position = new Vector3(targetX, moveBottomTr.position.y, moveBottomTr.position.z);
                    creamState = CreamState.readied;

                    // A nozzle change that arrived during the batch is applied before startCreate,
                    // so the next batch uses the new layout and cost.
                    if (waitingNewCreamPos != 0)
                    {
                        setPenzui();
                    }
                    startCreate();
                }
            }
        }
    }

    public override void reBirth()
    {
    }
}
