/// 描述:事件类型的ui
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

/// <summary>
/// Owns the random event button, the dashboard windows, the stacked buff rows and the ads boost
/// offer. Events come from a coroutine chain: startEventTime, eventDownTime, createEvent,
/// showEventBar. Each skip or timeout re-arms the wait. Granted buffs pass through addEventAward,
/// which applies their effect on BeltScroll and adds a BuffItem row; removeBuffItem undoes the
/// effect.
/// </summary>
public class EventUI : MonoBehaviour
{
    Button eventBtn;
    public Button dasgboardButton;
    public Button ShopButton;
    private Text shopText;
    Animation dashboardAnimation;
    private Transform needleTransform;
    private Animation needleAnim;
    Text mutipleDashText;
    Text timeDashText;
    Text windows1Text;
    GameObject dashWindow1;
    GameObject dashWindow2;
    /// <summary>
    /// Needle rotation for each dashboard level. Update indexes it by level or by the data list
    /// count minus one, so that list is expected to hold at most five entries.
    /// </summary>
    private float[] needleAngleArrays = new float[] { 78, 42.5f, 0, -42.5f, -78 };
    /// <summary>
    /// Seconds that eventDownTime waits. Each startEventTime call rewrites it before starting the
    /// coroutine.
    /// </summary>
    private int waitEventTime = 30;
    public EventBtnAds eventBtnAds;
    private Image eventBar;
    /// <summary>
    /// Active buff rows in display order. setBuffItemPos stacks them by index, and lookups match
    /// BuffItem.info by reference.
    /// </summary>
    List<Transform> buffLstTr = new List<Transform>();
    public Transform buffItemTr;
    public Transform eventBuffTrLst;
    private Image icon;
    private gameEventType curEventType;
    /// <summary>
    /// Set while a super-acceleration runs. eventDownTime and showEventBar re-arm instead of
    /// showing a new event while it is true.
    /// </summary>
    private bool isSupperAccelerate =false;
    private BloomEffect cameraDrrect;
    private RadialBlurEffect2 radialBlurEffect;

    /// <summary>
    /// Wait in seconds after a skip, a timeout or a low level. gapStartEventTime is the first wait
    /// at guide step 5.
    /// </summary>
    int gapEventTime = 90;
    private int gapStartEventTime = 30;
    void Awake()
    {
        needleTransform = transform.Find("Dashboard/BG/NeedleParent");
        needleAnim = needleTransform.Find("Needle").GetComponent<Animation>();
        dashWindow1 = transform.Find("Dashboard/Window1").gameObject;
        dashWindow2 = transform.Find("Dashboard/Window2").gameObject;
        windows1Text = dashWindow1.transform.Find("Text").GetComponent<Text>();
        mutipleDashText = dashWindow2.transform.Find("Text").GetComponent<Text>();
        timeDashText = dashWindow2.transform.Find("status0/Text").GetComponent<Text>();
        dashboardAnimation = dasgboardButton.transform.GetComponent<Animation>();
        shopText = ShopButton.transform.Find("Text").GetComponent<Text>();
        // A dashboard press logs two analytics events before opening the dashboard panel.
        dasgboardButton.onClick.AddListener(delegate ()
        {
            PlatformHelper.getInst().GADesignEvent("PricePanel_Click");
			PlatformHelper.getInst().GADesignEvent ("PricePanel_Appear");
            GameUIMgr.getInst().OpenDashboard(1);
        });
        ShopButton.onClick.AddListener(delegate ()
        {
            // The shop panel is moved to the local origin before OnShow.
            GameUIMgr.getInst().uiShopPanel.transform.localPosition = Vector2.zero;
            GameUIMgr.getInst().uiShopPanel.OnShow();
        });
    }
    // Use this for initialization
    void Start()
    {
        // UpdateText ignores its argument, so this call fills the shop label before any language
        // change arrives.
        UpdateText(string.Empty);
        GameMgr.getInst().languageEvent+= UpdateText;
        // The main camera must carry both effects; setSuperAccelerate switches them on and off.
        cameraDrrect= Camera.main.GetComponent<BloomEffect>();
        radialBlurEffect= Camera.main.GetComponent<RadialBlurEffect2>();
        dashWindow1 = transform.Find("Dashboard/Window1").gameObject;
        dashWindow2 = transform.Find("Dashboard/Window2").gameObject;
        mutipleDashText = dashWindow2.transform.Find("Text").GetComponent<Text>();
        timeDashText = dashWindow2.transform.Find("status0/Text").GetComponent<Text>();
        eventBtn = transform.Find("eventBtn").GetComponent<Button>();
        eventBar = eventBtn.transform.Find("eventBar").GetComponent<Image>();
        // Stays hidden until showEventBar reveals it.
        eventBtn.gameObject.SetActive(false);

        // Logs the press and closes guide step 4 if it is showing. A statue event is granted at
        // once: each branch hides the button and calls addEventAward. Any other type hides the
        // button and opens the tip panel for that type instead.
        eventBtn.onClick.AddListener(delegate ()
        {
                PlatformHelper.getInst().GABuffEvent(curEventType, 1);
            if (GameMgr.getInst().guideIndex == 4 && GameUIMgr.getInst().guide.isGuiding())
            {
                GameUIMgr.getInst().guide.removeGuide();
                PlatformHelper.getInst().faceBookEvent("{\"type\":\"trutorial\",\"success\":" + 1 + "}");
                PlatformHelper.getInst().GADesignEvent("Guide_Buff");
            }
            PlatformHelper.getInst().umengEventByName("buffClick");
            if (curEventType == gameEventType.mysteriousStatue)
            {
                if (!showAdsEventBar())
                {
                    eventBtn.gameObject.SetActive(false);
                    addEventAward(curEventType, GameMgr.getInst().createBuff(curEventType));
                }
                else
                {
                        if (PlatformHelper.getInst().jhIsReady(eAdsType.RewardVideo))
                        {
                             eventBtn.gameObject.SetActive(false);
                             addEventAward(curEventType, GameMgr.getInst().createBuff(curEventType));
                        }
                        else
                        {
                            // 视频没准备好，直接给奖励
                            eventBtn.gameObject.SetActive(false);
                            addEventAward(curEventType, GameMgr.getInst().createBuff(curEventType));
                        }
                }
				// showEventBar reads this count and stops offering events without a ready video
				// once it exceeds 1.
				GameMgr.getInst().useBuffNum++;
            }
            else
            {
                eventBtn.gameObject.SetActive(false);
                GameUIMgr.getInst().uiTipPanel.OnShow(curEventType);
            }
        });
        icon = eventBtn.transform.Find("buffIcon").GetComponent<Image>();
        // The first wait depends on the guide step: 30 s at step 5 and 15 s at step 4. At any
        // other step this method starts no event chain.
        if (GameMgr.getInst().guideIndex == 5)
        {
            startEventTime(gapStartEventTime);
        }
        else if (GameMgr.getInst().guideIndex == 4)
        {
            //导游1进来的时候再运行
            startEventTime(15);
        }

        // Re-run whenever subscription state changes so the permanent VIP price boost is added or
        // taken away. The first run comes in initDelay, after the saved buffs are back.
        GameMgr.getInst().subscriptionEvent += subscriptionEventUpdate;
        // Polls the ads offer every second until a subscription is active.
        StartCoroutine(checkUpdate());
        // Rows for saved buffs are rebuilt half a second later.
        Invoke("initDelay", 0.5f);
        //默认不显示,等出现后自动循环显示
        GameMgr.getInst().mLogicScheduler.Schedule(LoopShowDashboard, 0.5f, string.Empty);
    }

    /// <summary>
    /// Grants the current event from outside the button. Below engine 4 the grant is immediate.
    /// Otherwise it waits for a rewarded video when one is ready, or is immediate when none is.
    /// </summary>
    public void BuffEventListener()
    {
        if (!showAdsEventBar())
        {
            addEventAward(curEventType, GameMgr.getInst().createBuff(curEventType));
        }
        else
        {
                if (PlatformHelper.getInst().jhIsReady(eAdsType.RewardVideo))
                {
                    PlatformHelper.getInst().jhShow(eAdsType.RewardVideo, delegate ()
                    {
                        PlatformHelper.getInst().GABuffEvent(curEventType, 3);
                        addEventAward(curEventType, GameMgr.getInst().createBuff(curEventType));
                    });
                }
                else
                {
                    // 视频没准备好，直接给奖励
                    addEventAward(curEventType, GameMgr.getInst().createBuff(curEventType));
                }

        }
		// Runs right away, before any video finishes, so the count and guide removal do not depend
		// on the video completing.
		GameMgr.getInst().useBuffNum++;
        if (GameMgr.getInst().guideIndex == 4 && GameUIMgr.getInst().guide.isGuiding())
        {
            GameUIMgr.getInst().guide.removeGuide();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While a dashboard boost runs, Window2 shows the multiplier and remaining time and the
        // Needle clip is replayed every frame. Otherwise Window1 shows, and ui_Needle plays only
        // on the frame it switches.
        if (Config.dashboardInfo.duration > 0)
        {
            if (!dashWindow2.activeSelf)
            {
                dashWindow2.SetActive(true);
                dashWindow1.SetActive(false);
            }
            // Levels at or beyond the data count clamp to the last usable angle. With 5 entries,
            // level 7 uses index 4, which is -78 degrees.
            if (Config.dashboardInfo.mlevel >= Config.dashboardJSONDataList.Count)
            {
                needleTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, needleAngleArrays[Config.dashboardJSONDataList.Count -  1]));
            }else{
                needleTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, needleAngleArrays[Config.dashboardInfo.mlevel]));
            }
            mutipleDashText.text = GameDataMgr.getInst().getLanguageTxt(59) + "x" + Config.dashboardInfo.multiple;
            timeDashText.text = GameUIMgr.getInst().dashboardTimeString;
            needleAnim.Play("Needle");
        }
        else
        {
            if (!dashWindow1.activeSelf)
            {
                dashWindow1.SetActive(true);
                dashWindow2.SetActive(false);
                needleAnim.Play("ui_Needle");
            }
             windows1Text.text = GameDataMgr.getInst().getLanguageTxt(59);
            if (Config.dashboardInfo.mlevel >= Config.dashboardJSONDataList.Count)
            {
                needleTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, needleAngleArrays[Config.dashboardJSONDataList.Count -  1]));
            }else{
                needleTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, needleAngleArrays[Config.dashboardInfo.mlevel]));
            }
        }
    }

    /// <summary>
    /// Subscribed to languageEvent. The text is always language entry 143, whatever string is
    /// passed.
    /// </summary>
    private void UpdateText(string str)
    {
        shopText.text = GameDataMgr.getInst().getLanguageTxt(143);
    }
    /// <summary>
    /// Restores saved buffs with isStart true, so addBuffNum is not counted again. Subscription
    /// state is applied only after these rows exist, which lets subscriptionEventUpdate find a
    /// saved ads buff rather than create a second one.
    /// </summary>
    private void initDelay()
    {
        List<EventBuffInfo> buffLst = GameMgr.getInst().buffLst;
        foreach (EventBuffInfo info in buffLst)
        {
            addEventAward(info.type, info, true);
        }
        subscriptionEventUpdate();
    }


    /// <summary>
    /// While subscribed, the ads buff is flagged VIP and its row refreshed, or created when absent.
    /// When the subscription ends, a VIP ads row is removed, which resets the price scale and drops
    /// the buff from GameMgr, and polling restarts.
    /// </summary>
    private void subscriptionEventUpdate()
    {
        EventBuffInfo eventBuffInfo = GameMgr.getInst().getEventBuffByType(gameEventType.ads);
        if (GameMgr.getInst().subscriptionState)
        {
            // The pending event button is hidden unless vipAccelerateTime equals today's day
            // string.
            if (eventBtn.gameObject.activeSelf && GameMgr.getInst().vipAccelerateTime != GameDataUtils.getCurDayString())
            {
                eventBtn.gameObject.SetActive(false);
            }
            if (eventBuffInfo != null)
            {
                if (!eventBuffInfo.isVip)
                {
                    eventBuffInfo.isVip = true;
                }
                updateBuffItem(eventBuffInfo);
            }
            else
            {
                // isStart true makes this creation skip addBuffNum. The later updateBuffItem finds
                // the new row and refreshes it with isVip set.
                EventBuffInfo info = GameMgr.getInst().createBuffByAds(999999);
                addEventAward(gameEventType.ads, info, true);
                info.isVip = true;
                updateBuffItem(info);
            }

        }
        else
        {
            if (eventBuffInfo != null && eventBuffInfo.isVip)
            {
                foreach (Transform item in buffLstTr)
                {
                    if (item.GetComponent<BuffItem>().info == eventBuffInfo)
                    {
                        removeBuffItem(item.GetComponent<BuffItem>());
                        break;
                    }
                }
            }
            // checkUpdate's loop ends once subscribed, so polling is started again here.
            StartCoroutine(checkUpdate());
        }
    }

    /// <summary>
    /// Each call starts a separate coroutine using the wait just stored.
    /// </summary>
    public void startEventTime(int waitTime)
    {
        waitEventTime = waitTime;
        StartCoroutine(eventDownTime());
    }

    IEnumerator eventDownTime()
    {
        yield return new WaitForSeconds(waitEventTime);
        // Events only fire from level 5 and outside super-acceleration; otherwise the chain
        // re-arms with gapEventTime. If BeltScroll already has a waiting event, createEvent does
        // nothing and no new wait is scheduled on this path.
        if (GameMgr.getInst().level >= 5 && !isSupperAccelerate)
        {
            if (GameMgr.getInst().guideIndex == 4)
            {
                createEvent(gameEventType.superAccelerate);
            }
            else
            {
                while (true)
                {
                    // The integer Range excludes its upper bound, so casts come from 1 to 5. The
                    // two listed acceleration types are redrawn until another type comes up.
                    gameEventType type = (gameEventType)UnityEngine.Random.Range(1, 6);
                    if (type == gameEventType.productivityAccelerate || type == gameEventType.virusAccelerate)
                    {
                        continue;
                    }
                    createEvent(type);
                    break;
                }
            }
        }
        else
        {
            startEventTime(gapEventTime);
        }
    }

    private void createEvent(gameEventType type)
    {
        if (BeltScroll.getInst().curWaitEventType == gameEventType.none)
        {
            curEventType = type;
            showEventBar(type);
        }
    }
    /// <summary>
    /// True from maxUnlockEngineID 4. It decides whether BuffEventListener goes through a video and
    /// whether the event button shows its extra image.
    /// </summary>
    public bool showAdsEventBar()
    {
        if (GameMgr.getInst().maxUnlockEngineID < 4)
        {
			return false;
        }
        return true;
    }
    public void showEventBar(gameEventType type)
    {
        // The VIP super button and a running super-acceleration both postpone events by
        // gapEventTime.
        if (GameUIMgr.getInst().subscriptionUI.vipSupperBtnActive() || isSupperAccelerate)
        {
            startEventTime(gapEventTime);
            return;
        }
        // Events are also postponed when no video is ready, there is no subscription and more than
        // one buff has been used. With useBuffNum at 0 or 1 they still appear.
        if (!PlatformHelper.getInst().jhIsReady(eAdsType.RewardVideo) && !GameMgr.getInst().subscriptionState && GameMgr.getInst().useBuffNum>1)
        {
            startEventTime(gapEventTime);
            return;
        }
        curEventType = type;
        loadIcon(type);

        eventBtn.gameObject.SetActive(true);
        // The Image next to the bar is shown only when grants go through ads.
        eventBar.transform.parent.Find("Image").gameObject.SetActive(showAdsEventBar());
        eventBar.fillAmount = 1;
        // At guide step 4 the first event opens guide 5 on the button and clears Config.isInGuide.
        // This lets LoopShowDashboard show the dashboard.
        if(GameMgr.getInst().guideIndex == 4 && !GameUIMgr.getInst().guide.isGuiding())
        {
            GameUIMgr.getInst().guide.createGuide(5, eventBtn.transform);
            Config.isInGuide = false;
        }
        // A 10-second tween, unaffected by Time.timeScale, drains the bar from 1 to 0. Its
        // completion is the only place here that re-arms the chain, so pressing the button does
        // not start the next wait early.
        float q = 1;
        DOTween.To(() => q, x => q = x, 0, 10).OnUpdate(delegate ()
        {
            eventBar.fillAmount = q;
        }).SetUpdate(true).OnComplete(delegate ()
        {
            if (GameMgr.getInst().guideIndex == 4 && GameUIMgr.getInst().guide.isGuiding())
            {
                GameUIMgr.getInst().guide.clear();
            }
            eventBtn.gameObject.SetActive(false);
            startEventTime(gapEventTime);
        });
        PlatformHelper.getInst().GABuffEvent(curEventType, 0);
    }

    public bool havaNoUseBuff()
    {
        // True while an event offer is visible and unclaimed.
        if (eventBtn.gameObject.activeSelf)
        {
            return true;
        }
        return false;
    }

    public void addEventAward(gameEventType type, EventBuffInfo info, bool isStart = false)
    {
        // isStart marks buffs restored from save, which are not counted again.
        if (!isStart)
        {
            GameMgr.getInst().addBuffNum(type);
        }
        switch (type)
        {
            case gameEventType.mysteriousGift:
                if (isStart)
                {
                    createBuffItem(info);
                    BeltScroll.getInst().havaGiffBuff = true;
                }
                else
                {
                    createBuffItem(info);
                    BeltScroll.getInst().havaGiffBuff = true;
                }
                break;
            case gameEventType.mysteriousStatue:
                // The statue opens a tip with Config.mysteriousStatue_awardTime. Its callback only
                // logs analytics for each reported state, and no buff row is created here.
                GameUIMgr.getInst().openTip(TipType.eventStatueTip, delegate (int state) {
                    if (state == 1)
                    {
                        PlatformHelper.getInst().GADesignEvent("RandomEvent5_AdsShowed", 0);
                    }
                    else if (state == 2)
                    {
                        PlatformHelper.getInst().GADesignEvent("RandomEvent5_AdsShowed", 1);
                    }
                    else if (state == 3)
                    {
                        PlatformHelper.getInst().GADesignEvent("RandomEvent5_AdsShowed", 2);
                    }
                    else if (state == 4)
                    {
                        PlatformHelper.getInst().GADesignEvent("RandomEvent5_CloseClick");
                    }
                    else if (state == 5)
                    {
                        PlatformHelper.getInst().GADesignEvent("OffLine_IsVIP_Click");
                    }
                    else if (state == 11)
                    {
                        if (GameMgr.getInst().hasRemoveAds())
                        {
                            PlatformHelper.getInst().GADesignEvent("RandomEvent5_x1Click");
                        }
                        else
                        {
                            PlatformHelper.getInst().GADesignEvent("RandomEvent5_x1Click");
                        }
                    }
                    else if (state == 12)
                    {
                        PlatformHelper.getInst().GADesignEvent("RandomEvent5_AdsBtnClick");
                    }
                },Config.mysteriousStatue_awardTime);
                break;
            case gameEventType.productivityAccelerate:
                if (isStart)
                {
                    //隐藏时候用的
                    createBuffItem(info);
                    BeltScroll.getInst().setProductivityScale(Config.productivityAccelerate_speedScale, 0);
                }
                else
                {
                    createBuffItem(info);
                    BeltScroll.getInst().setProductivityScale(Config.productivityAccelerate_speedScale, 0);
                }
                break;
            // Super-acceleration gets no row; its timer in setSuperAccelerate ends it.
            case gameEventType.superAccelerate:
                setSuperAccelerate(Config.superAccelerate_time);
                break;
            case gameEventType.virusAccelerate:
                if (isStart)
                {
                    createBuffItem(info);
                    BeltScroll.getInst().setTmpSpeed(Config.virusAccelerate_SpeedScale, Config.gearSpeed, Config.createIceSpeed, Config.bottomMoveSpeed, 0, true);
                }
                else
                {
                    createBuffItem(info);
                    BeltScroll.getInst().setTmpSpeed(Config.virusAccelerate_SpeedScale, Config.gearSpeed, Config.createIceSpeed, Config.bottomMoveSpeed, 0, true);
                }
                break;
            case gameEventType.ads:
                Debug.LogError("66666666666666666666666666666"+isStart);
                // The ads row ties to the sell price scale. removeBuffItem later passes 0.5 to
                // setSellPriceScale for this type.
                createBuffItem(info);
                BeltScroll.getInst().setSellPriceScale(Config.bottomAds_priceScale, 0);
				break;
            default:
                break;
        }
    }

    /// <summary>
    /// Turns on both camera effects and three BeltScroll boosts. After supperTime seconds it turns
    /// them off, resetting productivity to 0, stopping the temporary speed and passing the
    /// reciprocal of the start price scale: a scale of 2 is followed by 0.5. This sequence omits
    /// SetUpdate(true), so it follows Time.timeScale.
    /// </summary>
    public void setSuperAccelerate(float supperTime)
    {
        cameraDrrect.enabled = true;
        radialBlurEffect.enabled = true;
        isSupperAccelerate = true;
        BeltScroll.getInst().setProductivityScale(Config.superAccelerate_productScale, 0);
        BeltScroll.getInst().setSellPriceScale(Config.supperAccelerate_PriceScale, 0);
        BeltScroll.getInst().setTmpSpeed(Config.superAccelerate_speedScale, Config.gearSpeed, Config.createIceSpeed, Config.bottomMoveSpeed, 0, true);
        DOTween.Sequence().AppendInterval(supperTime).AppendCallback(delegate ()
        {
            cameraDrrect.enabled = false;
            radialBlurEffect.enabled = false;
            isSupperAccelerate = false;
            BeltScroll.getInst().setProductivityScale(0, 0);
            BeltScroll.getInst().stopTmpSpeed(0, true);
            BeltScroll.getInst().setSellPriceScale(1f / Config.supperAccelerate_PriceScale, 0);
            int num = GameMgr.getInst().superAccelerateNum;
            // Opens the evaluate UI when superAccelerateNum is 3, 6, 9 and so on, never at 0.
            if (num > 0 && num % 3 == 0)
            {
                GameUIMgr.getInst().autoOpenEvaluateUI();
            }
        });
    }

    private void createBuffItem(EventBuffInfo info)
    {
        // The row keeps its local layout under eventBuffTrLst, because the false argument discards
        // world position. It is appended last and then restacked.
        Transform tr = Instantiate(buffItemTr);
        tr.SetParent(eventBuffTrLst, false);
        tr.GetComponent<BuffItem>().init(info);
        buffLstTr.Add(tr);
        setBuffItemPos();
    }

    /// <summary>
    /// Refreshes the row whose info is the same object. With no match it creates a row, without
    /// applying any buff effect.
    /// </summary>
    public void updateBuffItem(EventBuffInfo info)
    {
        int n = buffLstTr.Count;
        for (int i = 0; i < n; i++)
        {
            BuffItem item = buffLstTr[i].GetComponent<BuffItem>();
            if (item.info == info)
            {
                item.updateUI();
                return;
            }
        }
        createBuffItem(info);
    }

    public void removeBuffItem(BuffItem buffItem)
    {
        // Undoes the effect applied by addEventAward for each type. Statue and super-acceleration
        // have no case here.
        switch (buffItem.info.type)
        {
            case gameEventType.virusAccelerate:
                BeltScroll.getInst().stopTmpSpeed(0, true);
                break;
            case gameEventType.productivityAccelerate:
                BeltScroll.getInst().setProductivityScale(0, 0);
                break;
            case gameEventType.mysteriousGift:
                BeltScroll.getInst().havaGiffBuff = false;
                break;
            case gameEventType.ads:
                BeltScroll.getInst().setSellPriceScale(0.5f, 0);
                break;
            default:
                break;
        }
        buffLstTr.Remove(buffItem.transform);
        GameMgr.getInst().removeBuff(buffItem.info);
        Destroy(buffItem.gameObject);
        setBuffItemPos();
    }

    private void setBuffItemPos()
    {
        // Rows stack upward from (34, 17) in steps of 221. The third row, i = 2, sits at y = 17 +
        // 442 = 459.
        Vector2 downPos = new Vector2(34, 17);
        int n = buffLstTr.Count;
        for (int i = 0; i < n; i++)
        {
            Transform tr = buffLstTr[i];
            tr.GetComponent<RectTransform>().anchoredPosition = new Vector2(downPos.x, downPos.y + i * 221);
        }
    }

    
    public IEnumerator checkUpdate()
    {
        // Polls once a second and ends as soon as a subscription is active.
        while (!GameMgr.getInst().subscriptionState)
        {
            updateUI();
            yield return new WaitForSeconds(1);
        }
    }

   

    public void updateUI()
    {
        // With no x2 boost running the offer comes back; a first press grants 300 s, 5 minutes.
        if (GameMgr.getInst().getEventBuffByType(gameEventType.ads) == null)
        {
            eventBtnAds.gameObject.SetActive(true);
            eventBtnAds.updateUI(5);
        }
        // Interactability follows video readiness on every poll, even while the button is hidden.
        setEventAdsBtnInteractable(PlatformHelper.getInst().jhIsReady(eAdsType.RewardVideo));
    }

    void setEventAdsBtnInteractable(bool b)
    {
        eventBtnAds.GetComponent<Button>().interactable = b;
    }

    public void delayShowEventBtnAds(float delayTime, int times)
    {
        StartCoroutine(startDelayShowEventBtnAds(delayTime, times));
    }

    public IEnumerator startDelayShowEventBtnAds(float delayTime, int times)
    {
        // Runs on this component, so disabling it before the delay ends stops the re-show.
        yield return new WaitForSeconds(delayTime);
        eventBtnAds.gameObject.SetActive(true);
        eventBtnAds.updateUI(times);
    }

    private void loadIcon(gameEventType type)
    {
        // Sprites load from Resources/Icon. Types with no case, ads included, keep the default
        // name.
        string path = "emoji";
        switch (type)
        {
            case gameEventType.mysteriousGift:
                path = "bouns_03";
                break;
            case gameEventType.mysteriousStatue:
                path = "bouns_05";
                break;
            case gameEventType.productivityAccelerate:
                path = "bouns_02";
                break;
            case gameEventType.superAccelerate:
                path = "bouns_04";
                break;
            case gameEventType.virusAccelerate:
                path = "bouns_01";
                break;
            default:
                break;
        }
        icon.sprite = Resources.Load("Icon/" + path, typeof(Sprite)) as Sprite;
    }
    private void LoopShowDashboard()
    {
        // Scheduled once after 0.5 s. It reschedules itself every second while the offline panel
        // is open, or while the guide holds the dashboard back with isInGuide true and
        // maxUnlockEngineID below 3. It stops once the dashboard is visible.
        if (GameUIMgr.getInst().isInOfflinePanel)
        {
            GameMgr.getInst().mLogicScheduler.Schedule(LoopShowDashboard, 1, "LoopShowDashboard");
            return;
        }
        if (dasgboardButton.gameObject.activeSelf)
        {
            return;
        }
        if (!Config.isInGuide || GameMgr.getInst().maxUnlockEngineID >= 3)
        {
            if (!dasgboardButton.gameObject.activeSelf)
            {
                dasgboardButton.gameObject.SetActive(true);
                dashboardAnimation.Play();
            }
        }else{
            GameMgr.getInst().mLogicScheduler.Schedule(LoopShowDashboard, 1, "LoopShowDashboard");
        }
    }
}
