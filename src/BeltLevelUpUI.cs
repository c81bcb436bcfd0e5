/*
 * Runs a Unity panel that levels up one belt engine, shows its current and next-level stats, and
 * offers a reset once the engine hits the level cap. Awake caches child objects by path and Start
 * wires the buttons. initUI must run before any click, because every handler and updateUI read the
 * engine record it loads. updateUI reruns every second from a coroutine and after each purchase,
 * so prices and button states follow the player's gold. A scheduled task refreshes the top money,
 * diamond and profit bar until close unschedules it. A reset can be paid with a rewarded ad or
 * with diamonds, and both paths end in ResetEngin.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class BeltLevelUpUI : BaseUI
{
    /// <summary>
    /// How many levels the multi-level button buys; updateUI recomputes it each pass, from 0 up to
    /// 5.
    /// </summary>
    private int upMoveLv = 1;
    private int maxLv = 100;
    /// <summary>
    /// Diamonds charged per diamond-paid reset; it is public, so the scene can override the
    /// default.
    /// </summary>
    public int costCount = 5;
    Text moneyText;
    Text diamondText;
    Text profitText;

    int engineId;
    EngineInfo info;
    /// <summary>
    /// Price of the single next level; updateUI sets it and the single upgrade button charges it.
    /// </summary>
    BigInteger oneUpGold;
    int lv;
    Button upBtn;
    Button upBtnMore;
    Button upBtnMax;
    Button closeBtn;
    Button rebirthBtn;
    Button canNotRebirthBtn;
    Transform rebirthBg;
    Text priceTxt;
    Text priceTxtMore;
    Text lvTxtMore;
    Text lvText;
    Text cnaNotRebirthText;
    /// <summary>
    /// Amount the multi-level button charges; after updateUI it is either the full five-level sum
    /// or only the affordable part.
    /// </summary>
    BigInteger moreUpGold;
    BigInteger willUpGold;
    BigInteger myUpGold;
    Pai pai;
    /// <summary>
    /// Invoked with 1 after every upgrade or reset so the opener can refresh.
    /// </summary>
    Action<int> callBack;
    Transform bg;
    Button diamondButton;

    void Awake()
    {
        bg = transform.Find("bg");
        moneyText = transform.Find("TopPanel/MoneyInfo/Text").GetComponent<Text>();
        diamondText = transform.Find("TopPanel/DiamondInfo/Text").GetComponent<Text>();
        profitText = transform.Find("TopPanel/ProfitInfo/Text").GetComponent<Text>();
        upBtn = bg.Find("upButton").GetComponent<Button>();
        upBtnMore = bg.Find("upButtonMore").GetComponent<Button>();
        upBtnMax = bg.Find("maxButton").GetComponent<Button>();
        closeBtn = bg.Find("closeButton").GetComponent<Button>();

        rebirthBg = bg.Find("rebirthBG");
        rebirthBtn = rebirthBg.Find("rebirthButton").GetComponent<Button>();
        priceTxt = upBtn.transform.Find("goldText").GetComponent<Text>();
        priceTxtMore = upBtnMore.transform.Find("goldText").GetComponent<Text>();
        lvTxtMore = upBtnMore.transform.Find("Text (1)").GetComponent<Text>();

        lvText = bg.Find("lvText").GetComponent<Text>();

        pai = rebirthBtn.transform.Find("Pai").GetComponent<Pai>();
        canNotRebirthBtn = bg.Find("canNotRebirthTip").GetComponent<Button>();
        cnaNotRebirthText = canNotRebirthBtn.transform.Find("resetTips").GetComponent<Text>();

        diamondButton = transform.Find("bg/rebirthBG/DiamondButton").GetComponent<Button>();

        upBtnMax.gameObject.SetActive(false);
        canNotRebirthBtn.gameObject.SetActive(false);
        diamondButton.onClick.AddListener(OnDiamondButtonClick);
    }

    void Start()
    {
        closeBtn.onClick.AddListener(() =>
        {
            close();
        });

        upBtn.onClick.AddListener(() =>
        {
            // The price is checked again at click time because gold may have changed since the
            // last refresh.
            if (GameMgr.getInst().canBuy(oneUpGold))
            {
                GameMgr.getInst().upGradeEngine(info.id, BeltUpType.beltSpeed, 1, oneUpGold);
                updateUI();
                callBack(1);
                // Ends the guide step that initUI created for guide index 2, re-enables the close
                // button locked there, and moves the guide to step 7.
                if (GameMgr.getInst().guideIndex == 2 && GameUIMgr.getInst().guide.isGuiding())
                {
                    GameUIMgr.getInst().guide.removeGuide();
                    closeBtn.interactable = true;
                    GameUIMgr.getInst().guide.createGuide(7, transform);
                }


                // Runs after updateUI so the panel can close when this purchase reached the cap.
                autoClose();
            }
        });
        upBtnMore.onClick.AddListener(() =>
        {
            if (GameMgr.getInst().canBuy(moreUpGold))
            {
                // upMoveLv and moreUpGold both come from the last updateUI, so the charge matches
                // the level count on the button.
                GameMgr.getInst().upGradeEngine(info.id, BeltUpType.beltSpeed, upMoveLv, moreUpGold);
                updateUI();
                callBack(1);
                autoClose();
            }

        });
        rebirthBtn.onClick.AddListener(() =>
        {
            // Logs with the next reset level before the ad. The completion callback logs with
            // info.rebirthLv, which still holds the old value because ResetEngin runs afterwards.
            PlatformHelper.getInst().GARebirthEvent(info.rebirthLv + 1, -1);
            PlatformHelper.getInst().jhShow(eAdsType.RewardVideo, delegate ()
            {
                PlatformHelper.getInst().GARebirthEvent(info.rebirthLv, 2);
                ResetEngin();
            });

        });
    }

    /// <summary>
    /// Shared by the ad and diamond paths: it drops the engine to level 1, counts one more reset
    /// and raises the global sell scale by 2. Because that scale affects every engine, all sell
    /// prices are recomputed.
    /// </summary>
    private void ResetEngin()
    {
        info.lv = 1;
        info.rebirthLv++;
        GameMgr.getInst().globalSellScale += 2;

        updateUI();
        BeltScroll.getInst().upGradeEngine(engineId);
        BeltScroll.getInst().updateAllEngineSellPrice();

        callBack(1);
        UpdateTopPanelInfo();
    }

    private void OnDiamondButtonClick()
    {
        PlatformHelper.getInst().GADesignEvent("Reset_DiamondClick");
        // With too few diamonds, the not-enough popup is shown and nothing is charged.
        if (Config.CurrentDiamond < costCount)
        {
            GameUIMgr.getInst().noEnoughTup.OnShow();
            return;
        }

        PlatformHelper.getInst().GADesignEvent("Reset_DiamondBuy");
        Config.CurrentDiamond = Config.CurrentDiamond - costCount;
        ResetEngin();
    }

    /// <summary>
    /// Starts the top-bar loop, animates the panel, loads the engine record, sets the texts and
    /// guide, and refreshes. Each call also starts a checkUpdate coroutine.
    /// </summary>
    public void initUI(Action<int> callBack, int engineId)
    {
        LoopUpdateTopPanelInfo();
        playAtion(bg);
        this.callBack = callBack;
        this.engineId = engineId;
        info = GameMgr.getInst().getEngineInfo(engineId);
        if (canNotRebirthBtn.gameObject.activeSelf)
        {
            canNotRebirthBtn.gameObject.SetActive(false);
        }

        bg.Find("icon").GetComponent<Image>().sprite = Resources.Load("Icon", typeof(Sprite)) as Sprite;
        // Title text ids: engines 20 and up use engineId + 47, lower ones use engineId + 39, so
        // engine 5 reads id 44 and engine 20 reads id 67.
        if (engineId >= 20)
        {
            bg.Find("titleText").GetComponent<Text>().text = GameDataMgr.getInst().getLanguageTxt(engineId + 47);
        }
        else
        {
            bg.Find("titleText").GetComponent<Text>().text = GameDataMgr.getInst().getLanguageTxt(engineId + 40 - 1);
        }
        transform.Find("bg/rebirthBG/msgTxt").GetComponent<Text>().text = GameDataMgr.getInst().getLanguageTxt(65);
        transform.Find("bg/rebirthBG/msgTxt (1)").GetComponent<Text>().text = GameDataMgr.getInst().getLanguageTxt(66);

        if (GameMgr.getInst().guideIndex == 1 && GameUIMgr.getInst().guide.isGuiding())
        {
            GameUIMgr.getInst().guide.removeGuide();
        }
        // After 0.3 seconds, if guide index is 2 and no guide is showing, creates step 6 and locks
        // the close button until the single upgrade handler unlocks it.
        DOTween.Sequence().AppendInterval(0.3f).AppendCallback(() =>
         {
             if (GameMgr.getInst().guideIndex == 2 && !GameUIMgr.getInst().guide.isGuiding())
             {
                 GameUIMgr.getInst().guide.createGuide(6, transform);
                 closeBtn.interactable = false;
             }
         });
        updateUI();
        StartCoroutine(checkUpdate());
    }

    /// <summary>
    /// Cap state with no reset offered: hides the reset area and the tip and shows a disabled max
    /// button.
    /// </summary>
    void OpenGreyBeltbtnUI()
    {
        if (rebirthBg.gameObject.activeSelf)
        {
            rebirthBg.gameObject.SetActive(false);
        }
        upBtnMax.gameObject.SetActive(true);
        canNotRebirthBtn.gameObject.SetActive(false);
        upBtnMax.GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Cap state where a reset is not yet allowed: hides the reset area and the max button and
    /// shows the tip.
    /// </summary>
    void OpennoRebirthTips()
    {
        if (rebirthBg.gameObject.activeSelf)
        {
            rebirthBg.gameObject.SetActive(false);
        }

        upBtnMax.gameObject.SetActive(false);
        canNotRebirthBtn.gameObject.SetActive(true);
        // Appends (id + 1) * 5 to the tip text, so engine 3 shows 20.
        cnaNotRebirthText.text = GameDataMgr.getInst().getLanguageTxt(88) + (info.id + 1) * 5;

    }

    /// <summary>
    /// Splits into a capped branch, which chooses between reset, tip and grey max button, and an
    /// uncapped branch, which prices the single and multi-level buttons. Both branches end by
    /// filling the current-to-next stat rows.
    /// </summary>
    public void updateUI()
    {
        lv = info.lv;
        LevelInfo levelInfo = GameDataMgr.getInst().levelData.getConfigByBeltId(info.id);
        lvText.text = "LV " + info.lv;
        if (lv >= maxLv)
        {
            upBtnMore.gameObject.SetActive(false);
            upBtn.gameObject.SetActive(false);
            // A reset is offered only below three resets and when the platform flag allows it. It
            // also needs the unlocked engine id to be at least two past this engine, or the last
            // mechanism to be unlocked; engine 4 needs 6 or more.
            if (info.rebirthLv < 3 && PlatformHelper.getInst().havaRebirth)
            {
                if (GameMgr.getInst().maxUnlockEngineID - info.id > 1 || GameMgr.getInst().maxUnlockEngineID == GameMgr.getInst().MaxMechanismId)
                {
                    if (!rebirthBg.gameObject.activeSelf)
                    {
                        rebirthBg.gameObject.SetActive(true);
                    }
                    pai.initUI(info.rebirthLv + 1);
                    if (upBtnMax.gameObject.activeSelf)
                    {
                        upBtnMax.gameObject.SetActive(false);
                    }
                    canNotRebirthBtn.gameObject.SetActive(false);
                }
                else
                {
                    OpennoRebirthTips();
                }
            }
            else
            {
                OpenGreyBeltbtnUI();
            }
            if (rebirthBg.gameObject.activeSelf)
            {
                // The reset button works only while a rewarded video is ready, and this is
                // rechecked every second.
                rebirthBtn.interactable = PlatformHelper.getInst().jhIsReady(eAdsType.RewardVideo);
            }
        }
        else
        {
            upBtnMore.gameObject.SetActive(true);
            upBtn.gameObject.SetActive(true);

            if (rebirthBg.gameObject.activeSelf)
            {
                rebirthBg.gameObject.SetActive(false);
            }

            // Price to go from the current level lv to the next one.
            oneUpGold = GameMgr.getInst().getBeltUpNeedGold(info.id, BeltUpType.beltSpeed, lv);
            upBtnMax.gameObject.SetActive(false);
            priceTxt.text = "$" + GameMgr.getInst().getUnitOnePointString(oneUpGold);
            if (GameMgr.getInst().canBuy(oneUpGold))
            {
                if (GameMgr.getInst().guideIndex == 1 && info.id == 1 && !GameUIMgr.getInst().guide.isGuiding())
                {
                    GameUIMgr.getInst().guide.createGuide(2, transform.parent.parent.parent);
                }
                upBtn.interactable = true;
                priceTxt.color = new Color(1, 1, 1);
            }
            else
            {
                upBtn.interactable = false;
                priceTxt.color = new Color(1, 1, 1);
            }
            // The accumulators are zeroed because this method runs repeatedly on the same fields.
            upMoveLv = 0;
            moreUpGold = new BigInteger(0);
            willUpGold = new BigInteger(0);
            myUpGold = new BigInteger(0);
            // Sums the prices of up to five next levels and stops at the cap. Affordability is
            // tested on the running total, so upMoveLv counts the levels that fit the gold
            // together. At level 10 with 100 gold and prices 20, 30, 40, 50 and 60, the totals are
            // 20, 50, 90, 140 and 200, giving upMoveLv 3, myUpGold 90 and moreUpGold 200.
            for (int i = 0; i < 5; i++)
            {
                if (lv + i >= maxLv)
                {
                    break;
                }
                BigInteger upGold = GameMgr.getInst().getBeltUpNeedGold(info.id, BeltUpType.beltSpeed, lv + i);
                willUpGold += upGold;
                if (GameMgr.getInst().canBuy(willUpGold))
                {
                    myUpGold += upGold;
                    upMoveLv++;
                }
                moreUpGold += upGold;
            }

            // Partial purchases are allowed only above level 95, where fewer than five levels may
            // remain. At 95 or below, the button shows the full five-level price and stays
            // disabled until all five are affordable.
            if (upMoveLv < 5)
            {
                if (info.lv > 95)
                {
                    if (upMoveLv <= 0)
                    {
                        priceTxtMore.text = "$" + GameMgr.getInst().getUnitOnePointString(moreUpGold);
                        lvTxtMore.text = "+" + 5;
                        upBtnMore.interactable = false;
                        priceTxtMore.color = new Color(1, 1, 1);
                    }
                    else
                    {
                        // Charging myUpGold means a click buys exactly the upMoveLv affordable
                        // levels.
                        moreUpGold = myUpGold;
                        priceTxtMore.text = "$" + GameMgr.getInst().getUnitOnePointString(myUpGold);
                        lvTxtMore.text = "+" + upMoveLv;
                        upBtnMore.interactable = true;
                        priceTxtMore.color = new Color(1, 1, 1);
                    }
                }
                else
                {
                    priceTxtMore.text = "$" + GameMgr.getInst().getUnitOnePointString(moreUpGold);
                    lvTxtMore.text = "+" + 5;
                    upBtnMore.interactable = false;
                    priceTxtMore.color = new Color(1, 1, 1);
                }
            }
            else
            {
                priceTxtMore.text = "$" + GameMgr.getInst().getUnitOnePointString(moreUpGold);
                lvTxtMore.text = "+" + upMoveLv;
                upBtnMore.interactable = true;
                priceTxtMore.color = new Color(1, 1, 1);
            }
        }
        // At the cap, nextLv is 101, which exceeds maxLv, so the current values are shown on both
        // sides.
        int nextLv = lv + 1;

        BigInteger cur_price = GameMgr.getInst().getSellPrice(info.id, lv, info.rebirthLv);
        int cur_eps = GameMgr.getInst().getProductivity(lv);
        int cur_penzui = GameMgr.getInst().getPenZuiNum(lv);

        BigInteger next_price = 0;
        int next_eps = 0;
        int next_penzui = 0;
        if (nextLv > maxLv)
        {
            next_price = cur_price;
            next_eps = cur_eps;
            next_penzui = cur_penzui;
        }
        else
        {
            next_price = GameMgr.getInst().getSellPrice(info.id, lv + 1, info.rebirthLv);
            next_eps = GameMgr.getInst().getProductivity(lv + 1);
            next_penzui = GameMgr.getInst().getPenZuiNum(lv + 1);
        }

        bg.Find("item0").Find("fromLvText").GetComponent<Text>().text = GameMgr.getInst().getUnitMorePointString(cur_price, 2);
        bg.Find("item0").Find("toLvText").GetComponent<Text>().text = GameMgr.getInst().getUnitMorePointString(next_price, 2);

        bg.Find("item1").Find("fromLvText").GetComponent<Text>().text = (cur_eps + "");
        bg.Find("item1").Find("toLvText").GetComponent<Text>().text = (next_eps + "");

        bg.Find("item2").Find("fromLvText").GetComponent<Text>().text = (cur_penzui + "");
        bg.Find("item2").Find("toLvText").GetComponent<Text>().text = (next_penzui + "");
    }

    /// <summary>
    /// Unschedules the top-bar loop by the same key it was scheduled with. Deactivating the
    /// GameObject also stops the checkUpdate coroutines, as Unity does for inactive objects.
    /// </summary>
    void close()
    {
        GameMgr.getInst().mLogicScheduler.UnSchedule("LoopUpdateTopPanelInfo");
        gameObject.SetActive(false);

        if (GameMgr.getInst().guideIndex == 6 && GameUIMgr.getInst().guide.isGuiding())
        {
            GameUIMgr.getInst().guide.removeGuide();
        }
    }

    /// <summary>
    /// Closes only when the engine is at the cap and has fewer than three resets.
    /// </summary>
    void autoClose()
    {
        if (info.lv >= maxLv && info.rebirthLv < 3)
        {
            close();
        }
    }


    IEnumerator checkUpdate()
    {
        while (true)
        {
            // Refreshes once per second so the button states follow gold income and ad readiness.
            yield return new WaitForSeconds(1f);
            updateUI();
        }
    }

    public void UpdateTopPanelInfo()
    {
        moneyText.text = "$" + GameMgr.getInst().getUnitMorePointString(GameMgr.getInst().gold, 3);
        diamondText.text = Config.CurrentDiamond.ToString();
        // Shows the profit as a percentage of one plus the three bonuses; a combined bonus of 0.25
        // displays as 125%.
        profitText.text = ((1f + (Config.CurrentProfit + GameMgr.getInst().GetFragmentProfit() + GameMgr.getInst().GetEnginProfit())) * 100f).ToString() + "%";
    }


    /// <summary>
    /// Reschedules itself under a fixed key each time it runs, so one call keeps the bar updating
    /// until close removes that key.
    /// </summary>
    private void LoopUpdateTopPanelInfo()
    {
        UpdateTopPanelInfo();
        GameMgr.getInst().mLogicScheduler.Schedule(LoopUpdateTopPanelInfo, 1, "LoopUpdateTopPanelInfo");
    }
}
