/*
 * Acts as the scene's UI hub: other code reaches it through the static instance set in Awake and
 * calls it to open panels, play gather animations and show tips. Start runs the launch flow. It
 * first checks the language, then on EU platforms shows a consent panel whose acceptance leads
 * into the offline-earnings tip; elsewhere it shows that tip directly. Panels not held as fields
 * are loaded from Resources and parented under this transform. The dashboard buff countdown lives
 * in the shared Config.dashboardInfo and is driven once per second through GameMgr's logic
 * scheduler.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameUIMgr : MonoBehaviour
{
    public CommonTipUI tipUI;
    public EventUI eventUI;
    public BeltLevelUpUI beltLevelUpUI;
    public Dashboard uidashboard;
    public UITipPanel uiTipPanel;
    public TopPanelUI uiTopPanel;
    public LoadingADSPanel loadingAdsPanel;
    public UIShopPanel uiShopPanel;
    public UIAwartTipPanel uiAwardTipPanel;
    public GatherAnimationController DiamondAnimation;
    public GatherAnimationController MoneyAnimation;
    public GatherAnimationController profitAnimation;
    public NoEnoughTip noEnoughTup;

    public SubscriptionUI subscriptionUI;
    public PestUI pestUI;
    public Transform openNewBeltEffectPre;
    public Guide guide;

    /// <summary>
    /// Assigned in Awake, so getInst returns null before any GameUIMgr has awakened, and the last
    /// one to awake wins.
    /// </summary>
    static GameUIMgr inst;

    /// <summary>
    /// Unity's overloaded null check makes this false once the panel object is destroyed, which
    /// lets a later call open a new one.
    /// </summary>
    Transform evaluatePanelUIClone = null;
    /// <summary>
    /// Set when the evaluate prompt was due but play time was too short; autoOpenEvaluateUIWait
    /// consumes it.
    /// </summary>
    bool haveWaitEvaluate = false;

    private int _openWindowCount = 0;

    public Sprite[] pestSprites;
    public Sprite boostSprite;
    [HideInInspector]
    public bool isInOfflinePanel;

    public int openWindowCount
    {
        set
        {
            _openWindowCount = value;
        }
        get
        {
            return _openWindowCount;
        }
    }

    public static GameUIMgr getInst()
    {
        return inst;
    }

    void Awake()
    {
        inst = this;
    }

    // Use this for initialization
    void Start()
    {
        // A stored value of -1, the default, means no language has been chosen yet.
        if (PlayerPrefs.GetInt("languageID", -1) == -1)
        {
            openLanguageUI(true);
        }

        if (PlatformHelper.getInst().isEU())
        {
            if (GameMgr.getInst().secretAgree == false)
            {
                // The consent panel opens after a 0.1 second DOTween delay rather than inside
                // Start itself.
                Sequence mysequence = DOTween.Sequence();
                mysequence.AppendInterval(0.1f).AppendCallback(() =>
                {
                    openSecret(true);
                });
            }
            else
            {
                showOfflineEarn(true);
            }
        }
        else
        {
            showOfflineEarn(true);
        }

        PlatformHelper.getInst().showBanner(true);

        pestUI.Init();
        LoopDashboardTime();
    }

    /// <summary>
    /// Index 0 hides the dashboard; any other value shows it and resets its needle.
    /// </summary>
    public void OpenDashboard(int index)
    {
        if (index == 0)
        {
            uidashboard.gameObject.SetActive(false);
        }
        else
        {
            uidashboard.gameObject.SetActive(true);
            uidashboard.InitNeedleState();

        }

    }

    /// <summary>
    /// Wraps the caller's callback so that a null one is allowed.
    /// </summary>
    public void PlayDiamondAnimation(Vector2 endposition, CommonWorkFlow.Callback _callback)
    {
        DiamondAnimation.PlayAnimation(endposition, 0, () =>
        {
            if (_callback != null)
            {
                _callback();
            }
        });
    }

    public void PlayMoneyAnimation(Vector2 endposition, CommonWorkFlow.Callback _callback)
    {
        MoneyAnimation.PlayAnimation(endposition, 0, () =>
        {
            if (_callback != null)
            {
                _callback();
            }
        });
    }

    public void PlayProfitAnimation(Vector2 endposition, CommonWorkFlow.Callback _callback)
    {
        profitAnimation.PlayAnimation(endposition, 0, () =>
        {
            if (_callback != null)
            {
                _callback();
            }
        });
    }

    /// <summary>
    /// When isGameStart is true, accepting also continues into the offline-earnings tip, which
    /// Start relies on for EU players; either way consent is recorded and the panel destroyed.
    /// </summary>
    public void openSecret(bool isGameStart)
    {
        Transform secretCloneSource = Resources.Load<Transform>("Prefabs/UI/secretUI");
        Transform secretClone = Instantiate<Transform>(secretCloneSource);
        // Passing false keeps the prefab's local layout relative to this UI root instead of
        // preserving its world position.
        secretClone.SetParent(transform, false);
        secretClone.GetComponent<SecretUI>().showStart(() =>
        {
            if (isGameStart)
            {
                showOfflineEarn(isGameStart);
            }
            GameMgr.getInst().secretAgree = true;
            Destroy(secretClone.gameObject);
        });
    }

    public void openSetUI()
    {
        Transform setUICloneSource = Resources.Load<Transform>("Prefabs/UI/setUI");
        Transform setUIClone = Instantiate<Transform>(setUICloneSource);
        setUIClone.SetParent(transform, false);

    }

    public void openLanguageUI(bool isStart = false)
    {
        Transform languagePanelUICloneSource = Resources.Load<Transform>("Prefabs/UI/languagePanelUI");
        Transform languagePanelUIClone = Instantiate<Transform>(languagePanelUICloneSource);
        languagePanelUIClone.SetParent(transform, false);
        if (isStart)
        {
            Destroy(languagePanelUIClone.gameObject);
        }

    }

    public void openBeltLevelUpUI(Action<int> ation, int beltId)
    {
        beltLevelUpUI.gameObject.SetActive(true);
        beltLevelUpUI.initUI(ation, beltId);
    }

   /// <summary>
   /// Opens the offline tip only if the accumulated offline time reaches Config.offlineEarnSecond;
   /// otherwise, at game start, it goes straight to the subscription check.
   /// </summary>
   public void showOfflineEarn(bool isGameStart = false)
    {
        int addtime = GameMgr.getInst().offLineSecond;
        int addBuffTime = GameMgr.getInst().offLineBuffSecond;
        if (GameMgr.getInst().offLineSecond >= Config.offlineEarnSecond)
        {

            // Offline time is capped at MoneyOfflineLimiteTime, and when capped the buff time is
            // set to that cap as well; for example, 90000 seconds with a 28800 limit passes 28800
            // to the tip.
            if (addtime > ArchiveMgr.getInst().MoneyOfflineLimiteTime)
            {
                addtime = ArchiveMgr.getInst().MoneyOfflineLimiteTime;
                addBuffTime = addtime;
            }
            if (GameMgr.getInst().subscriptionState)
            {

                PlatformHelper.getInst().GADesignEvent("OffLine_IsVIP_Appear");
            }
            else
            {
                PlatformHelper.getInst().GADesignEvent("OffLine_NotVIP_Appear");
            }
            isInOfflinePanel = true;
            // The callback's state code picks which analytics event is sent; at game start any
            // code below 10 also runs the subscription check first.
            openTip(TipType.offLineTip, (state) =>
            {
                if (isGameStart && state <10)
                {
                    //展示订阅
                    autoOpenSubscriptionUI();
                }
                if (state == 1)
                {
                  
                    PlatformHelper.getInst().GADesignEvent("OffLine_NotVIP_1Click_Ads",0);
                }
                else if (state == 2)
                {
                  
                    PlatformHelper.getInst().GADesignEvent("OffLine_NotVIP_1Click_Ads",1);
                }
                else if(state == 3)
                {

                    PlatformHelper.getInst().GADesignEvent("OffLine_NotVIP_2Click_Ads", 2);
                }
                else if (state == 5)
                {
                    PlatformHelper.getInst().GADesignEvent("OffLine_IsVIP_Click");
                }
                else if (state == 11)
                {

                    if (GameMgr.getInst().hasRemoveAds())
                    {
                        //去除广告点击事件
                        PlatformHelper.getInst().GADesignEvent("OffLine _NoADS _1Click");
                    }
                    else
                    {
                        PlatformHelper.getInst().GADesignEvent("OffLine_NotVIP_1Click");
                    }
                }
                else if (state == 12)
                {
                    PlatformHelper.getInst().GADesignEvent("OffLine_NotVIP_2Click");
                }
               

            }, addBuffTime);
            // Both counters are cleared after the tip opens so the same offline period is not
            // offered again.
            GameMgr.getInst().offLineSecond = 0;
            GameMgr.getInst().offLineBuffSecond = 0;
        }
        else
        {
            if (isGameStart)
            {
                //展示订阅
                autoOpenSubscriptionUI();
            }
        }
    }

    private void autoOpenSubscriptionUI()
    {
        if (GameMgr.getInst().maxUnlockEngineID >= 4 && GameMgr.getInst().loginNum >= Config.startSubscriptionLoginNum && GameMgr.getInst().loginNum % 3 == 0)
        {
        }

    }

    /// <summary>
    /// Gives up after six or more rejections, while a panel is open, or once evaluated; if play
    /// time is still under Config.startEvaluateTime it only marks the prompt as pending.
    /// </summary>
    public void autoOpenEvaluateUI()
    {
        if (GameMgr.getInst().rejectEvaluateNum >= 6)
        {
            return;
        }

        if (evaluatePanelUIClone)
        {
            return;
        }
        if (GameMgr.getInst().isEvaluate)
        {
            return;
        }
        if (GameMgr.getInst().playTime < Config.startEvaluateTime)
        {
            haveWaitEvaluate = true;
            return;
        }
        createEvaluate();
    }

    public void autoOpenEvaluateUIWait()
    {
        if (haveWaitEvaluate)
        {
            createEvaluate();
        }
    }

    void createEvaluate()
    {
        // Clearing the pending flag first means a pending prompt is attempted at most once, even
        // if a later check below returns early.
        haveWaitEvaluate = false;
        if (evaluatePanelUIClone)
        {
            return;
        }
        // Limits the automatic prompt to one per day: the stored day string is compared with
        // today's and updated after a panel is created.
        if (GameDataUtils.getCurDayString() == GameMgr.getInst().preAutoOpenEvaluateTime)
        {
            return;
        }
        // No panel is shown when the device has no network connection.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        Transform evaluatePanelUICloneSource = Resources.Load<Transform>("Prefabs/UI/EvaluatePanel");
        evaluatePanelUIClone = Instantiate<Transform>(evaluatePanelUICloneSource);
        evaluatePanelUIClone.SetParent(transform, false);

        GameMgr.getInst().preAutoOpenEvaluateTime = GameDataUtils.getCurDayString();
    }

    /// <summary>
    /// Does nothing if no tip UI is assigned; tipInt and tipStr are passed through unchanged.
    /// </summary>
    public void openTip(TipType type, System.Action<int> callBack, int tipInt = 0, string tipStr = "")
    {
        if (tipUI)
        {
            tipUI.openTip(type, callBack, tipInt, tipStr);
        }
    }

    /// <summary>
    /// Returns false when no tip UI is assigned.
    /// </summary>
    public bool havaTip()
    {
        if (tipUI)
        {
            return tipUI.havaTip;
        }
        return false;
    }

    public void createNewBeltEffect(int id)
    {

        Transform newBeltEffectClone = Instantiate<Transform>(openNewBeltEffectPre);
        newBeltEffectClone.SetParent(transform, false);
        newBeltEffectClone.GetComponent<OpenNewBeltEffectUI>().init(id);
    }

    #region//dashboard


    public string dashboardTimeString = string.Empty;
    
    /// <summary>
    /// Adds the duration of the entry at the current level and replaces the multiple. A level past
    /// the list's end reuses the last entry, so with three entries level 5 uses index 2; on that
    /// path the list must not be empty.
    /// </summary>
    public void AddDashboardBuff()
    {
        if (Config.dashboardInfo.mlevel < Config.dashboardJSONDataList.Count)
        {
            Config.dashboardInfo.duration += Config.dashboardJSONDataList[Config.dashboardInfo.mlevel].duration ;
            Config.dashboardInfo.multiple = Config.dashboardJSONDataList[Config.dashboardInfo.mlevel].multiple;
        }
        else
        {
            Config.dashboardInfo.duration += Config.dashboardJSONDataList[Config.dashboardJSONDataList.Count - 1].duration  ;
            Config.dashboardInfo.multiple = Config.dashboardJSONDataList[Config.dashboardJSONDataList.Count - 1].multiple;
        }
        LoopDashboardTime();
    }

    /// <summary>
    /// Each call takes one second off the remaining duration and reschedules itself one second
    /// later under the name LoopDashboardTime. When the duration reaches zero or below, the info is
    /// replaced with a fresh UiDashboardInfo and the loop stops.
    /// </summary>
    public void LoopDashboardTime()
    {
        Config.dashboardInfo.duration -= 1;
        if (Config.dashboardInfo.duration <= 0)
        {
            Config.dashboardInfo = new UiDashboardInfo();
            return;
        }

        TimeSpan timeSpan = TimeSpan.FromSeconds(Config.dashboardInfo.duration);
        // Hours include whole days and fields are not zero-padded, so 90061 seconds left after the
        // decrement gives 25:1:1.
        dashboardTimeString = (timeSpan.Days * 24 + timeSpan.Hours) + ":" + timeSpan.Minutes + ":" + timeSpan.Seconds;
        GameMgr.getInst().mLogicScheduler.Schedule(LoopDashboardTime, 1f, "LoopDashboardTime");
    }

    #endregion
}
