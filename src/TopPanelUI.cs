/*
 * Runs the top bar of the game screen. The updateGold coroutine polls every 0.1 s: it redraws gold
 * and the level bar, and picks which of upBtn and adsUpBtn is shown and whether upBtn can be
 * pressed. Pressing upBtn levels up through GameMgr and opens the level-up tip. The free-EXP path
 * goes either straight from adsUpBtn for subscribers, or through a reward video into
 * UpgradeByCost. Both start barTween, which drains needExp and sets adsUping so that the poll loop
 * leaves the buttons alone meanwhile. Diamond and profit texts refresh once a second through a
 * self-rescheduling call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TopPanelUI : MonoBehaviour
{
    public Text goldTxt;
    public Text goldUnitTxt;
    public Button upBtn;
    public Button adsUpBtn;
    public Button setBtn;
    public Text lvTxt;
    public Image bar;
    /// <summary>
    /// Random bar fill, rolled anew after each level-up, above which adsUpBtn may replace upBtn.
    /// </summary>
    private float canAdsBarCount;
    /// <summary>
    /// Found in Start by child name, not assigned in the Inspector.
    /// </summary>
    private Button noAdsBtn;
    /// <summary>
    /// True while barTween is draining needExp; the not-full branch of updateGold does nothing
    /// while it is set.
    /// </summary>
    bool adsUping;

    void Awake()
    {
        // Both texts must be found before the next call, which writes to them at once and then
        // keeps itself scheduled.
        DiamondText = transform.Find("TopBG/TopPanelInfo/DiamondInfo/Text").GetComponent<Text>();
        ProfitText =transform.Find("TopBG/TopPanelInfo/ProfitInfo/Text").GetComponent<Text>();
        LoopUpdateTopTextInfo();
    }

    void Start()
    {
        setBtn.onClick.AddListener(delegate () { GameUIMgr.getInst().openSetUI(); });

        Debug.Log("toppanel start!!!!!!!!!!!!!!!");

        // Rolls the first threshold; later rolls happen only after a successful level-up.
        setAdsRanmdomBarCount();

        // upBtn starts greyed; updateGold enables it once the bar reads full.
        setUpbtnInteractable(false);
        upBtn.transform.Find("saoguang_01").gameObject.SetActive(false);

        upBtn.onClick.AddListener(delegate ()
        {
            // Everything below runs only when upGradeLevel reports success, so a press that fails
            // changes nothing here.
            if (GameMgr.getInst().upGradeLevel())
            {
                setAdsRanmdomBarCount();

                // Restarts the per-level timer that updateGold adds 0.1 to on each tick.
                GameMgr.getInst().lvOnlineTime = 0;

                if (GameMgr.getInst().guideIndex == 7 && GameUIMgr.getInst().guide.isGuiding())
                {
                    GameUIMgr.getInst().guide.removeGuide();
                    PlatformHelper.getInst().GADesignEvent("Guide_PlayerLvUp");
                }

                // Greys the button again straight away; the next full bar re-enables it.
                setUpbtnInteractable(false);
                upBtn.transform.Find("saoguang_01").gameObject.SetActive(false);

                lvTxt.text = GameMgr.getInst().level + "";
                if (GameMgr.getInst().subscriptionState)
                {
                    PlatformHelper.getInst().GADesignEvent("PlayerLvUp_IsVIP_Appear");
                }
                else
                {
                    PlatformHelper.getInst().GADesignEvent("PlayerLvUp_NotVIP_Appear");
                }

                //faceBook
                PlatformHelper.getInst().faceBookEvent("{\"type\":\"level\",\"level\":" + GameMgr.getInst().level + "}");

                // The callback maps each state code from the tip to an analytics event, and
                // unlisted codes are ignored. The last argument is 30 below level 4 and 15 from
                // level 4 up; for example level 3 passes 30.
                GameUIMgr.getInst().openTip(TipType.lvUpTip, (state) =>
                {
                    if (state == 1){
                        PlatformHelper.getInst().GADesignEvent("PlayerLvUp_NotVIP_1Click_Ads",0);
                    }
                    else if(state == 2){
                        PlatformHelper.getInst().GADesignEvent("PlayerLvUp_NotVIP_1Click_Ads",1);
                    }
                    else if(state == 3){
                        PlatformHelper.getInst().GADesignEvent("PlayerLvUp_NotVIP_2Click_Ads",2);
                    }
                    else if(state == 5){
                        PlatformHelper.getInst().GADesignEvent("PlayerLvUp_IsVIP_Click");
                    }
                    else if (state == 11){
                        if (GameMgr.getInst().hasRemoveAds())
                        {
                            PlatformHelper.getInst().GADesignEvent("PlayerLvUp_NoADS_1Click");
                        }
                        else
                        {
                            PlatformHelper.getInst().GADesignEvent("PlayerLvUp_NotVIP_1Click");
                        }
                    }
                    else if (state == 12){
                        PlatformHelper.getInst().GADesignEvent("PlayerLvUp_NotVIP_2Click");
                    }
                }, GameMgr.getInst().level < 4 ? 30 : 15);

                
            }
        });

        adsUpBtn.onClick.AddListener(delegate ()
        {
            // Subscribers skip the tip panel and get the same effect as UpgradeByCost at once,
            // with the button swap and the bar drain.
            if (GameMgr.getInst().subscriptionState)
            {
                adsUpBtn.gameObject.SetActive(false);
                setUpbtnInteractable(false);
                upBtn.gameObject.SetActive(true);
                StartCoroutine(barTween());
                PlatformHelper.getInst().GADesignEvent("FreeExp_IsVIP_Click");
                return;
            }

            PlatformHelper.getInst().GADesignEvent("FreeExp_IconClick");
            PlatformHelper.getInst().GADesignEvent("FreeExp_PanelAppear");
            // Others get the tip panel for the upgrade event type; -1 is passed through as it
            // stands.
            GameUIMgr.getInst().uiTipPanel.OnShow(gameEventType.upgrade,-1);
        });
        // Kept hidden until updateGold finds the bar past canAdsBarCount.
        adsUpBtn.gameObject.SetActive(false);

        lvTxt.text = GameMgr.getInst().level + "";

        StartCoroutine(updateGold());
        // Keeps the adsUpBtn label in step when the subscription state changes.
        GameMgr.getInst().subscriptionEvent += updateSubscription;

        noAdsBtn = transform.Find("removeAdsBtn").GetComponent<Button>();
        noAdsBtn.gameObject.SetActive(!GameMgr.getInst().isRemoveAds);

        noAdsBtn.onClick.AddListener(RemoveAds);
    }

    /// <summary>
    /// The upgrade runs only inside the reward-video callback. If no video is ready, only an
    /// analytics event with value 0 is sent and nothing else happens.
    /// </summary>
    public void UpgradeByADSButtonListener()
    {
        PlatformHelper.getInst().GADesignEvent("FreeExp_AdsBtnClick");
        if (PlatformHelper.getInst().jhIsReady(eAdsType.RewardVideo))
        {
            PlatformHelper.getInst().jhShow(eAdsType.RewardVideo, delegate ()
            {
                UpgradeByCost();
                PlatformHelper.getInst().GADesignEvent("FreeExp_AdsShowed",2);
            });
        }
        else{
            PlatformHelper.getInst().GADesignEvent("FreeExp_AdsShowed",0);
        }
    }

    /// <summary>
    /// Gives the level's EXP for free: it resets the level timer, swaps adsUpBtn for a greyed
    /// upBtn, and lets barTween lower needExp. updateGold then re-enables upBtn once
    /// getUpLevelBarValue reads full.
    /// </summary>
    public void UpgradeByCost()
    {
        GameMgr.getInst().lvOnlineTime = 0;

        adsUpBtn.gameObject.SetActive(false);
        setUpbtnInteractable(false);

        StartCoroutine(barTween());

        upBtn.gameObject.SetActive(true);
    }

    void RemoveAds()
    {
        PlatformHelper.getInst().GADesignEvent("NoADS_Click");
        // Buys product 1. Only state 1 sets isRemoveAds and tells the SDK to remove ads.
        PlatformHelper.getInst().purchaser.DoIapPurchase((int)1, (state) =>
        {
            if (state == 1)
            {
                GameMgr.getInst().isRemoveAds = true;

                //faceBook
                PlatformHelper.getInst().faceBookEvent("{\"type\":\"purchase\",\"price\":" + 2.99 + ",\"status\":" + state + "}");

                SDKSupervisorDemo._ins.RemoveADS();
            }
            // Runs for every state, so the button stays visible unless the purchase set the flag.
            noAdsBtn.gameObject.SetActive(!GameMgr.getInst().isRemoveAds);
        });
    }

    void setAdsRanmdomBarCount()
    {
        // Float range between 0.2 and 0.5. For example, a roll of 0.35 lets adsUpBtn appear once
        // the bar passes 35%.
        canAdsBarCount = Random.Range(0.2f, 0.5f);
    }

    void updateSubscription()
    {
        // Acts only while adsUpBtn is shown; updateGold calls this again at the moment it shows
        // the button.
        if (adsUpBtn.gameObject.activeSelf)
        {
            if (GameMgr.getInst().subscriptionState)
            {
                adsUpBtn.transform.Find("Image").gameObject.SetActive(false);
                adsUpBtn.transform.Find("Text").GetComponent<Text>().text = "Free EXP VIP";
            }
            else
            {
                adsUpBtn.transform.Find("Text").GetComponent<Text>().text = "Free EXP";
                adsUpBtn.transform.Find("Image").gameObject.SetActive(true);
            }
        }
    }

    IEnumerator updateGold()
    {
        // Runs for the object's lifetime with no exit. lvOnlineTime grows by 0.1 per tick, so it
        // roughly counts seconds.
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            goldUnitTxt.text = "$" + GameMgr.getInst().getUnitMorePointString(GameMgr.getInst().gold);
            bar.fillAmount = GameMgr.getInst().getUpLevelBarValue();

            GameMgr.getInst().lvOnlineTime += 0.1f;

            // Full bar: only upBtn is shown. It becomes pressable only below maxLevel, so at the
            // cap it stays grey.
            if (bar.fillAmount == 1)
            {
                if (adsUpBtn.gameObject.activeSelf)
                {
                    adsUpBtn.gameObject.SetActive(false);
                }
                if (!upBtn.gameObject.activeSelf)
                {
                    upBtn.gameObject.SetActive(true);
                }

                if (!upBtn.IsInteractable())
                {
                    if (GameMgr.getInst().level < GameMgr.getInst().maxLevel)
                    {
                        setUpbtnInteractable(true);
                        upBtn.transform.Find("saoguang_01").gameObject.SetActive(true);
                    }

                    // Starts the level-up guide on the first level at guide step 7, unless a guide
                    // is already running.
                    if (GameMgr.getInst().level == 1 && GameMgr.getInst().guideIndex == 7 && !GameUIMgr.getInst().guide.isGuiding())
                    {
                        GameUIMgr.getInst().guide.createGuide(3, transform);
                    }
                }

            }
            else
            {
                // While barTween runs, the bar is rising on purpose, so the buttons are left as
                // they are.
                if (!adsUping)
                {
                    // Past the threshold and allowed by GameMgr, adsUpBtn replaces upBtn.
                    // Otherwise a greyed upBtn is shown and adsUpBtn is hidden.
                    if (bar.fillAmount > canAdsBarCount && GameMgr.getInst().canAdsUpLevel())
                    {
                        if (!adsUpBtn.gameObject.activeSelf)
                        {
                            adsUpBtn.gameObject.SetActive(true);

                            if (GameMgr.getInst().subscriptionState)
                            {
                                PlatformHelper.getInst().GADesignEvent("FreeExp_IconAppear");
                            }
                            else
                            {
                                PlatformHelper.getInst().GADesignEvent("FreeExp_IconAppear");
                            }

                            updateSubscription();
                        }
                        if (upBtn.gameObject.activeSelf)
                        {
                            upBtn.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (!upBtn.gameObject.activeSelf)
                        {
                            upBtn.gameObject.SetActive(true);
                        }
                        if (upBtn.IsInteractable())
                        {
                            setUpbtnInteractable(false);
                            upBtn.transform.Find("saoguang_01").gameObject.SetActive(false);
                        }

                        if (adsUpBtn.gameObject.activeSelf)
                        {
                            adsUpBtn.gameObject.SetActive(false);
                        }
                    }
                }
            }

        }
    }

    /// <summary>
    /// Enabled means white text and a null material on the image. Disabled means grey text at
    /// 75/255 per channel and the image passed to ImageGrey.
    /// </summary>
    void setUpbtnInteractable(bool b)
    {
         upBtn.interactable = b;
         if (b)
         {
             upBtn.transform.Find("Text").GetComponent<Text>().color =new Color(1,1,1);
             upBtn.transform.Find("Image").GetComponent<Image>().material = null;
         }
         else
         {
                 upBtn.transform.Find("Text").GetComponent<Text>().color = new Color(75f/255f , 75f/255f, 75f/255f);
                 ImageGrey.OnImageGrey(upBtn.transform.Find("Image").GetComponent<Image>());
         }
    }

    IEnumerator barTween()
    {
        adsUping = true;
        // Drains needExp in steps of one fiftieth, one step every 0.01 s, about 0.5 s in all.
        // BigInteger division truncates, so for needExp below 50 the step is 1. For example,
        // needExp 120 gives a gap of 2 and takes 60 steps.
        BigInteger gap = GameMgr.getInst().needExp / 50;
        if (gap <= 0)
        {
            gap = 1;
        }

        while (true)
        {
            yield return new WaitForSeconds(0.01f);

            {
                GameMgr.getInst().needExp -= gap;

                // The last step can overshoot. For example, needExp 101 gives a gap of 2 and ends
                // at -1 after 51 steps.
                if (GameMgr.getInst().needExp <= 0)
                {
                    adsUping = false;
                    break;
                }
            }
        }
    }
    
    Text DiamondText;
    Text ProfitText;
    
    public void LoopUpdateTopTextInfo()
    {
        DiamondText.text = Config.CurrentDiamond.ToString();
        // Shows one plus the three profit parts, as a percentage; a sum of 0.25 shows "125%".
        ProfitText.text = ((1f+(Config.CurrentProfit+GameMgr.getInst().GetFragmentProfit()+GameMgr.getInst().GetEnginProfit()))*100f).ToString()+"%";
        // Re-registers itself one second ahead under a fixed key; the first call in Awake starts
        // the chain.
        GameMgr.getInst().mLogicScheduler.Schedule(LoopUpdateTopTextInfo, 1.0f, "LoopUpdateTopTextInfo");
    }
}
