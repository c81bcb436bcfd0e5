/*
 * Builds and manages the vertical stack of production lines (Engine objects). Start creates one
 * line for each LevelInfo with a positive unlockBeltID, cycling through three prefabs spaced gapH
 * apart, stores them in allEngines by that ID and sets the ScrollMove limits. Other code reaches
 * lines by ID through the static instance to unlock them, upgrade them and apply temporary speed,
 * sell and productivity scales. These scales are also kept in fields, so a line unlocked later
 * receives the same boosts. checkInCameraView, hideByLoaded and loadNext keep lines near the
 * camera active, with at most three loading at once.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class BeltScroll : MonoBehaviour
{
    // <序号,引擎>
    Dictionary<int, Engine> allEngines = new Dictionary<int, Engine>();
    public Transform[] engineTr;

    public Transform triangleInTr;
    public Transform triangleOutTr;

    public Transform shadowTr;

    public float startY = -2f;
    /// <summary>
    /// Local Y of the shadow when one line is unlocked; updateShadowPos adds gapH for each further
    /// unlocked line.
    /// </summary>
    public float startShadowY = 53.33f;
    /// <summary>
    /// Scroll limits computed in Start: the minimum starts at startY and is clamped to zero, and
    /// the maximum gains gapH per created line, loses two gaps, then is multiplied by screenScale.
    /// </summary>
    float dragMinY;
    float dragMaxY;

    [HideInInspector]
    public int openEngineNum;
    /// <summary>
    /// Vertical spacing between consecutive lines, used for placement, the shadow position, the
    /// scroll limits and the view margins in checkInCameraView.
    /// </summary>
    public float gapH;

    [HideInInspector]
    public SpawnPool beltPool;
    [HideInInspector]
    public SpawnPool uiPool;

    /// <summary>
    /// Set in Awake and returned by getInst, so getInst yields null until this component has
    /// awoken.
    /// </summary>
    static BeltScroll inst;

    [HideInInspector]
    public bool havaGiffBuff;
    [HideInInspector]
    public gameEventType curWaitEventType;
    [HideInInspector]
    public Transform flyGoldTr;


    /// <summary>
    /// Gold total that hideEngineEarnGold passes to GameMgr.addGold and then resets to zero, at
    /// random intervals of 0.1 to 0.4 seconds.
    /// </summary>
    BigInteger hideEarnGold = 0;


    int engineCount;
    ScrollMove scrollMove;

    
    /// <summary>
    /// Set once loadNext finds nothing more to load; until then checkInCameraView keeps an
    /// off-camera line active while it is still inside the wider loading range.
    /// </summary>
    bool loadFinish;
    /// <summary>
    /// Number of active lines still loading. It rises when a loading line is activated and falls
    /// when one finishes (hideByLoaded) or is hidden, and loadNext starts another load only while
    /// it is below maxLoadingCount.
    /// </summary>
    int curLoadingCount;

    int maxLoadingCount = 3;

    /// <summary>
    /// Edges of the range around the camera; loadNext searches upward from max + 1 and downward
    /// from min - 1. Start sets both to maxUnlockEngineID, replacing the initial 999.
    /// </summary>
    int cameraViewMaxEngineID;
    int cameraViewMinEngineID = 999;
    /// <summary>
    /// A line at y counts as in view when cameraY + cameraViewMinY &lt; y &lt; cameraY +
    /// cameraViewMaxY, so the default band runs from 5 below to 7 above the camera.
    /// </summary>
    public float cameraViewMinY = -5;
    public float cameraViewMaxY = 7;

    /// <summary>
    /// Device-dependent factor applied to the root's localScale and to the upper scroll limit.
    /// </summary>
    float screenScale = 1f;

    public static BeltScroll getInst()
    {
        return inst;
    }

    public void ADSUpgrade(int id)
    {
        // Forwards to the line's UI as if its ad button were pressed; id must be a created line.
        allEngines[id].engineUI.ADSButtonListener();
    }

    public void DiamondUpgrade(int id)
    {
        allEngines[id].engineUI.DiamondButtonListener();
    }

    void Awake()
    {
        inst = this;
    }

    void Start()
    {
        screenScale = DeviceUtil.getInst().getScreenScale();
        beltPool = PoolManager.Pools["beltScroll"];
        uiPool = PoolManager.Pools["UI"];


        flyGoldTr = Resources.Load<Transform>("Prefabs/UI/flyGold");

        // Registers the pooled prefabs buff1 to buff5, matching the names getSpecialItem builds
        // from the event number, plus the gift item.
        for (int i = 1; i <= 5; i++)
        {
            createPoolPrefab("buff" + i);
        }

        createPoolPrefab("buff_gift");

        dragMinY = startY;

        List<LevelInfo> infos = GameDataMgr.getInst().levelData.allData;

        foreach (LevelInfo info in infos)
        {

            if (info.unlockBeltID > 0)
            {
                Transform belt = Instantiate(engineTr[(info.unlockBeltID - 1) % 3]);
                belt.SetParent(transform);
                belt.position = new Vector2(belt.position.x, startY + gapH * (info.unlockBeltID - 1));

                // Counts one gap per created line toward the upper scroll limit.
                dragMaxY += gapH;

                Engine engine = belt.GetComponent<Engine>();

                engine.engineType = (EngineType)((info.unlockBeltID - 1) % 3);

                engine.init(info.unlockBeltID, info.level);


                engine.loadTexture();
                if (GameMgr.getInst().guideIndex < 1 && info.unlockBeltID == 1)
                {
                    GameUIMgr.getInst().guide.createGuide(GuideType.belt, belt);
                }

                // Lines that begin loading count toward curLoadingCount, so later loads respect
                // the limit.
                if (engine.isLoading())
                {
                    curLoadingCount++;
                }

                allEngines.Add(info.unlockBeltID, engine);

                if (info.unlockBeltID >= 40)
                {
                    break;
                }
            }
        }

        // Both edges start at the highest unlocked line, so the first loadNext search works
        // outward from there.
        cameraViewMaxEngineID = cameraViewMinEngineID = GameMgr.getInst().maxUnlockEngineID;

        updateShadowPos();

        engineCount = allEngines.Count;

        GameUIMgr.getInst().subscriptionUI.setSubscriptionBtn();

        transform.localScale  = new Vector3(screenScale, screenScale, 1f);
        // Takes two gaps off the upper limit: with 10 lines and gapH 3 it becomes 30 - 6 = 24
        // before scaling.
        dragMaxY -= gapH * 2;


        dragMinY = dragMinY < 0 ? 0 : dragMinY;
        dragMaxY *= screenScale;

        scrollMove = GetComponent<ScrollMove>();
        int unlockNum = GameMgr.getInst().getCanUnlockEngineNum();
        // With four or more unlockable lines, ScrollMove gets a visible height of gapH ×
        // (unlockNum − 1.88) × screenScale; for example 4 lines, gapH 3 and scale 1 give 6.36.
        // With fewer lines it gets 0.
        if (unlockNum >= 4)
        {
            float visibleH = gapH * (unlockNum - 1.88f) * screenScale;
            scrollMove.init(dragMinY, dragMaxY, visibleH);
        }
        else
        {
            scrollMove.init(dragMinY, dragMaxY, 0);
        }

        // Runs as long as this component lives, paying out hideEarnGold in batches.
        StartCoroutine(hideEngineEarnGold());
    }

    /// <summary>
    /// Applies a new level to an existing line only if the line below it is already unlocked. If
    /// init leaves the line unlocked, it receives the boosts currently stored here, so it matches
    /// lines unlocked earlier, and GameMgr then checks whether the next line can be unlocked. The
    /// shadow is repositioned even when init does not unlock the line.
    /// </summary>
    public void unlockEngine(int id, int lv)
    {
        //不可解锁
        if (!allEngines.ContainsKey(id)) return;

        //确保前一个可以解锁
        if (allEngines[id - 1].isUnlock())
        {
            allEngines[id].init(id, lv);
            if (allEngines[id].isUnlock())
            {
                GameUIMgr.getInst().createNewBeltEffect(id);

                // Values of 1 or below count as no boost; stopTmpSpeed resets the speed values to
                // 0, so no temporary speed is passed on after it.
                if (productivityScale > 1)
                {
                    allEngines[id].setProductivityScale(productivityScale);
                }

                if (tmpbeltSpeedNum > 1)
                {
                    allEngines[id].setTmpSpeed(tmpbeltSpeedNum, tmpGearSpeedNum, tmpCreamAniSpeedNum, tmpBottomMoveSpeedNum, true);
                }

                if (sellScale > 1)
                {
                    allEngines[id].setSellScale(sellScale);
                }
            
                GameMgr.getInst().checkNextEngineCanUnlock(id);
            }
            updateShadowPos();
        }

    }

    /// <summary>
    /// Refreshes the UI and all three mechanisms; the overload below refreshes only the given one.
    /// </summary>
    public void updateEngine(int id)
    {
        allEngines[id].updateUI();
        allEngines[id].updateMechanism(BeltUpType.earn);
        allEngines[id].updateMechanism(BeltUpType.beltSpeed);
        allEngines[id].updateMechanism(BeltUpType.productivity);
    }

    public void upGradeEngine(int id)
    {
        allEngines[id].upGrade();
    }


    public void updateEngine(int id, BeltUpType type)
    {
        allEngines[id].updateUI();
        allEngines[id].updateMechanism(type);
    }


    /// <summary>
    /// Only unlocked lines recompute their earnings.
    /// </summary>
    public void updateAllEngineSellPrice()
    {
        foreach (Engine engine in allEngines.Values)
        {
            if (engine.isUnlock())
            {
                engine.updateMechanism(BeltUpType.earn);
            }
        }
    }


    /// <summary>
    /// Unlike the other accessors, this returns null for an unknown ID instead of throwing.
    /// </summary>
    public Engine GetEngine(int id)
    {
        if (allEngines.ContainsKey(id))
        {
            return allEngines[id];
        }
        return null;
    }

    public void updateShadowPos()
    {
        int unlockNum = GameMgr.getInst().getUnlockEngineNum();

        // Example: with 3 unlocked lines, gapH 3 and startShadowY 53.33, the shadow sits at 53.33
        // + 6 = 59.33.
        shadowTr.localPosition = new Vector3(shadowTr.localPosition.x, startShadowY + gapH * (unlockNum - 1), shadowTr.localPosition.z);
    }


    /// <summary>
    /// A pending event takes priority and is consumed. Otherwise, with the gift flag set, a gift
    /// spawns when Random.Range(0, 100) is below 50, which is 50 of its 100 values; in every other
    /// case the result is null. The buff name comes from the enum's integer value.
    /// </summary>
    public Transform getSpecialItem()
    {
        if (curWaitEventType != gameEventType.none)
        {
            Transform tr = beltPool.Spawn("buff" + (int)curWaitEventType);
            tr.GetComponent<BeltItemEvent>().eventType = curWaitEventType;
            curWaitEventType = gameEventType.none;
            return tr;
        }
        else if (havaGiffBuff)
        {
            if (Random.Range(0, 100) < 50)
            {
                return beltPool.Spawn("buff_gift");
            }
        }
        return null;
    }
    /// <summary>
    /// One touch effect per line ID while every line is sped up; all are destroyed and cleared when
    /// the touch ends.
    /// </summary>
    Dictionary<int, Transform> touchEffectDir = new Dictionary<int, Transform>();
    public Transform touchEffectTr;

    /// <summary>
    /// A deltaX of zero or less ends acceleration: the belts that were sped up are told to stop,
    /// the effects are destroyed and the state is reset. A positive deltaX first picks a line if
    /// none is accelerating and no temporary speed is active. Every such call then speeds that line
    /// up with deltaX, or, with a subscription, every active unlocked line.
    /// </summary>
    public void touchAccelerate(float deltaX, Vector2 touchPos)
    {
        if (deltaX <= 0)
        {
            if (allAccelerate)
            {
                foreach (Engine engine in allEngines.Values)
                {
                    if (engine.isUnlock() && engine.gameObject.activeSelf)
                    {
                        engine.beltIn.accelerateSpeed(false, deltaX);
                        engine.beltOut.accelerateSpeed(false, deltaX);
                    }
                }
            }
            else if (curAccelerEngine)
            {
                curAccelerEngine.beltIn.accelerateSpeed(false, deltaX);
                curAccelerEngine.beltOut.accelerateSpeed(false, deltaX);
            }
            accelerating = false;
            curAccelerEngine = null;
            foreach (Transform effect in touchEffectDir.Values)
            {
                Destroy(effect.gameObject);
            }

            touchEffectDir.Clear();

            allAccelerate = false;
            
            return;
        }
        //处理手指加速

        if (deltaX > 0 && !accelerating && tmpbeltSpeedNum <= 0)
        {
            // A line at y matches touches with y − 1.5 < touchY < y + 1; for example a line at 4
            // takes 2.5 to 5. The first unlocked match in enumeration order is chosen.
            touchPosY = touchPos.y;

            foreach (Engine engine in allEngines.Values)
            {
                if (touchPosY > engine.transform.position.y - 1.5f)
                {
                    if (touchPosY < engine.transform.position.y + 1f && engine.isUnlock())
                    {
                        accelerating = true;
                        curAccelerEngine = engine;
                        preAccelerEngine = engine;
                        break;
                    }
                }
            }
        }

        if (accelerating)
        {
            allAccelerate = false;
            if (GameMgr.getInst().subscriptionState)
            {
                allAccelerate = true;

                // Offset of the touch from the chosen line, reused so each effect sits at the same
                // relative height on every line.
                float y = touchPos.y - curAccelerEngine.transform.position.y;

                foreach (Engine engine in allEngines.Values)
                {
                    if (engine.isUnlock() && engine.gameObject.activeSelf)
                    {
                        engine.beltIn.accelerateSpeed(true, deltaX);
                        engine.beltOut.accelerateSpeed(true, deltaX);

                        if (!touchEffectDir.ContainsKey(engine.id))
                        {
                            Transform tr = Instantiate(touchEffectTr);
                            tr.position = new Vector3(touchPos.x - 0.3f, engine.transform.position.y + y);
                            touchEffectDir.Add(engine.id, tr);
                        }
                        else
                        {
                            touchEffectDir[engine.id].position = new Vector3(touchPos.x - 0.3f, engine.transform.position.y + y);
                        }
                    }
                }
            }
            else
            {
                curAccelerEngine.beltIn.accelerateSpeed(true, deltaX);
                curAccelerEngine.beltOut.accelerateSpeed(true, deltaX);
            }
        }
    }

    /// <summary>
    /// On release, creates one item at the input machine of every active unlocked line when
    /// subscribed, otherwise of the last chosen line. That line is then cleared, so a second
    /// release creates nothing.
    /// </summary>
    public void dragAccelerateMouseUp()
    {
        if (GameMgr.getInst().subscriptionState)
        {
            foreach (Engine engine in allEngines.Values)
            {
                if (engine.isUnlock() && engine.gameObject.activeSelf)
                {
                    engine.beltIn.materialMachine.createItem();
                }
            }
        }
        else if (preAccelerEngine != null)
        {
            preAccelerEngine.beltIn.materialMachine.createItem();
            preAccelerEngine = null;
        }
    }

    float productivityScale;

    /// <summary>
    /// The scale is stored even when only one line is targeted, so lines unlocked later receive it.
    /// An id of 0 means every unlocked line; any other id must be a created line.
    /// </summary>
    public void setProductivityScale(float scale, int id = 0)
    {
        productivityScale = scale;

        if (id == 0)
        {
            foreach (Engine engine in allEngines.Values)
            {
                if (engine.isUnlock())
                {
                    engine.setProductivityScale(scale);
                }
            }
        }
        else if (allEngines[id].isUnlock())
        {
            allEngines[id].setProductivityScale(scale);
        }
    }

    float tmpbeltSpeedNum;
    float tmpGearSpeedNum;
    float tmpCreamAniSpeedNum;
    float tmpBottomMoveSpeedNum;

    bool allAccelerate;
    float touchPosY;
    bool accelerating;
    Engine curAccelerEngine;
    Engine preAccelerEngine;

    /// <summary>
    /// Stores the four values for later unlocks. A positive belt speed also stops touchAccelerate
    /// from picking a new line.
    /// </summary>
    public void setTmpSpeed(float beltSpeedNum, float gearSpeed, float createAniSpeed, float bottomSpeed, int id = 0, bool twoBelt = false)
    {
        tmpbeltSpeedNum = beltSpeedNum;
        tmpGearSpeedNum = gearSpeed;
        tmpCreamAniSpeedNum = createAniSpeed;
        tmpBottomMoveSpeedNum = bottomSpeed;

        if (id == 0)
        {
            foreach (Engine engine in allEngines.Values)
            {
                if (engine.isUnlock())
                {
                    engine.setTmpSpeed(tmpbeltSpeedNum, tmpGearSpeedNum, tmpCreamAniSpeedNum, tmpBottomMoveSpeedNum, twoBelt);
                }
            }
        }
        else if (allEngines[id].isUnlock())
        {
            allEngines[id].setTmpSpeed(tmpbeltSpeedNum, tmpGearSpeedNum, tmpCreamAniSpeedNum, tmpBottomMoveSpeedNum, twoBelt);
        }
    }

    /// <summary>
    /// Zeroing the stored values means new unlocks get no temporary speed and touch acceleration
    /// can start again.
    /// </summary>
    public void stopTmpSpeed(int id = 0, bool twoBelt = false)
    {
        tmpbeltSpeedNum = 0;
        tmpGearSpeedNum = 0;
        tmpCreamAniSpeedNum = 0;
        tmpBottomMoveSpeedNum = 0;

        if (id == 0)
        {
            foreach (Engine engine in allEngines.Values)
            {
                if (engine.isUnlock())
                {
                    engine.stopTmpSpeed(twoBelt);
                }
            }
        }
        else if (allEngines[id].isUnlock())
        {
            allEngines[id].stopTmpSpeed(twoBelt);
        }
    }


    /// <summary>
    /// Integer multiplier that compounds: each call multiplies the current value, truncates it and
    /// floors it at 1. Scale 2 twice gives 4, a later 0.5 gives 2, and 1.5 applied to 1 stays 1.
    /// </summary>
    int sellScale = 1;

    public void setSellPriceScale(float scale, int id = 0, bool twoBelt = false)
    {

        sellScale = (int)(sellScale * scale);

        if (sellScale < 1) sellScale = 1;

        if (id == 0)
        {
            foreach (Engine engine in allEngines.Values)
            {
                if (engine.isUnlock())
                {
                    engine.setSellScale(sellScale);
                }
            }
        }
        else if (allEngines[id].isUnlock())
        {
            allEngines[id].setSellScale(sellScale);
        }
    }

    /// <summary>
    /// Activates lines inside the camera band, counting newly shown ones that are still loading,
    /// and moves an edge ID when a line is more than two gaps above or below the camera. A line
    /// outside the band is hidden, but before loading finishes only once it is also beyond the ±9
    /// loading range. A hidden loading line frees a slot for loadNext. The highest unlocked line is
    /// skipped.
    /// </summary>
    public void checkInCameraView(float cameraY)
    {
        foreach (Engine engine in allEngines.Values)
        {
            //最后一个引擎不管理
            if (engine.id == GameMgr.getInst().maxUnlockEngineID)
            {
                continue;
            }

            if (inCameraView(engine.transform.position.y, cameraY))
            {
                if (!engine.gameObject.activeSelf)
                {
                    if (engine.isLoading())
                    {
                            curLoadingCount++;
                    }

                    engine.gameObject.SetActive(true);
                }

                if (engine.transform.position.y > cameraY + gapH * 2)
                {
                    cameraViewMaxEngineID = engine.id;
                }
                else if (engine.transform.position.y < cameraY - gapH * 2f)
                {
                    cameraViewMinEngineID = engine.id;
                }
            }
            else
            {
                if (engine.gameObject.activeSelf)
                {
                    if (loadFinish == false)
                    {
                        if (!inLoadingView(engine.transform.position.y, cameraY))
                        {
                            engine.gameObject.SetActive(false);
                        if (engine.isLoading()) {
                            curLoadingCount--;
                            loadNext();
                        }
                        }
                    }
                    else
                    {
                        engine.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    void changeViewID(int id)
    {

    }

    /// <summary>
    /// Called when a line finishes loading: frees its slot, hides the line if the camera has moved
    /// away, and starts the next load. The highest unlocked line returns at once, matching
    /// checkInCameraView, which never counts it.
    /// </summary>
    public void hideByLoaded(Engine engine)
    {
        if (engine.id == GameMgr.getInst().maxUnlockEngineID)
        {
            return;
        }

        curLoadingCount--;

        //已经不在镜头中了
        if (!inCameraView(engine.transform.position.y, scrollMove.mainCameraTr.position.y))
        {
            engine.gameObject.SetActive(false);
        }

        loadNext();
    }

    bool inCameraView(float enginePosY, float cameraY)
    {
        if (enginePosY > cameraY + cameraViewMinY && enginePosY < cameraY + cameraViewMaxY)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Wider fixed band of 9 units either side, used only to delay hiding until loading has
    /// finished.
    /// </summary>
    bool inLoadingView(float enginePosY, float cameraY)
    {
        if (enginePosY > cameraY - 9 && enginePosY < cameraY + 9)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Does nothing while every slot is taken. Otherwise it alternates upward and downward from the
    /// edges for up to 40 steps: with both edges at 10, step 0 checks 11 then 9, and step 1 checks
    /// 12 then 8. A direction stops at a missing ID or at the highest unlocked line. The first
    /// inactive line that is still loading is activated, and the break ends the whole search. If
    /// none is found, loadFinish is set.
    /// </summary>
    void loadNext()
    {
        if (curLoadingCount < maxLoadingCount)
        {
            bool hasNext = false;


            int maxLoadId = cameraViewMaxEngineID + 1;
            int minLoadId = cameraViewMinEngineID - 1;

            bool isMaxLoad = true;
            bool isMinLoad = true;
            for (int count = 0; count < 40; count++)
            {
                if (isMaxLoad)
                {
                    if (allEngines.ContainsKey(maxLoadId + count))
                    {
                        Engine engine = allEngines[maxLoadId + count];

                        if (engine.id < GameMgr.getInst().maxUnlockEngineID)
                        {
                            if (engine.gameObject.activeSelf == false && engine.isLoading())
                            {
                                engine.gameObject.SetActive(true);
                                curLoadingCount++;
                                hasNext = true;
                                break;
                            }
                        }
                        else
                        {
                            isMaxLoad = false;
                        }
                    }
                    else
                    {
                        isMaxLoad = false;
                    }
                }


                if (isMinLoad)
                {
                    if (allEngines.ContainsKey(minLoadId - count))
                    {
                        Engine engine = allEngines[minLoadId - count];

                        if (engine.id < GameMgr.getInst().maxUnlockEngineID)
                        {
                            if (engine.gameObject.activeSelf == false && engine.isLoading())
                            {
                                engine.gameObject.SetActive(true);
                                curLoadingCount++;
                                hasNext = true;
                                break;
                            }
                        }
                        else
                        {
                            isMinLoad = false;
                        }
                    }
                    else
                    {
                        isMinLoad = false;
                    }
                }

                if (!isMinLoad && !isMaxLoad)
                {
                    break;
                }
            }




            if (!hasNext)
            {
                loadFinish = true;
            }
        }
    }

    IEnumerator hideEngineEarnGold()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(0.1f, 0.4f));
            GameMgr.getInst().addGold(hideEarnGold, true);

            hideEarnGold = 0;
        }
    }


    public void creatPestItemPrefab(string pName)
    {
        PrefabPool prefabPool = new PrefabPool(Resources.Load<Transform>("Prefabs/UI/" + pName));
    }

    public void createPoolPrefab(string pbName)
    {
        // Loads from Prefabs/emoji and renames the prefab to pbName, the name getSpecialItem
        // passes to Spawn. It then registers the pool and creates it from the entry just appended.
        PrefabPool prefabPool = new PrefabPool(Resources.Load<Transform>("Prefabs/emoji/" + pbName));

        if (!beltPool._perPrefabPoolOptions.Contains(prefabPool))
        {
            prefabPool.prefab.name = pbName;
            beltPool._perPrefabPoolOptions.Add(prefabPool);
            beltPool.CreatePrefabPool(beltPool._perPrefabPoolOptions[beltPool._perPrefabPoolOptions.Count - 1]);
        }
    }
}
