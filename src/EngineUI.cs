/*
 * Drives the upgrade panel for one engine. initUI picks one of three states: locked, showing a
 * lockPre overlay with the opening level; unlocked, showing the upgrade buttons and wiring their
 * listeners and the language event; or unlockable, handing off to a BeltUnLockUI on a canLockPre
 * overlay. Once started with StartCoroutine, autoUpdate calls updateUI every 0.2 to 0.32 seconds.
 * updateUI recolours the upgrade button by affordability below level 100, or by rebirth
 * availability from level 100 on. The ad and diamond listeners raise the level by up to ten,
 * capped at 100, and upGrade refreshes the labels after a level change.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
public class EngineUI : MonoBehaviour
{
    /// <summary>
    /// A null info takes the locked branch of initUI, but updateUI, upGrade and the button
    /// listeners read info with no null check, so they expect initUI to have stored a non-null
    /// value.
    /// </summary>
    private EngineInfo info;
    [HideInInspector]
    public Engine engine;
    public Button adsUpBtn;
    public Button beltUpBtn;
    public Transform upBtnTr;
    public Transform lockPre;
    public Transform canLockPre;
	public Pai curPai;
	public Pai nextPar;
	/// <summary>
	/// These hold the instantiated overlays, so a later initUI call that finds the engine in
	/// another state can destroy the overlay that no longer applies.
	/// </summary>
	private Transform lockTr = null;
    private Transform canlockTr = null;
    /// <summary>
    /// Holds the cost of the next beltSpeed upgrade, recomputed on each updateUI pass while the
    /// level is below 100.
    /// </summary>
    private BigInteger oneUpGold;
    private int openLv;
    private Text levelNumTxt;
    // Use this for initialization
    void Start()
    {

    }
    /// <summary>
    /// The loop never exits by itself and runs until Unity stops the coroutine. The random wait
    /// keeps panels started in the same frame from all refreshing on the same frame.
    /// </summary>
    public IEnumerator autoUpdate()
    {
        while (true)
        {
            this.updateUI();
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 0.32f));
        }
    }
    public void initUI(EngineInfo info, int openLv, Engine engine)
    {
        this.engine = engine;
        this.info = info;
        this.openLv = openLv;
        // The lock overlay is shown when there is no info or GameMgr refuses the unlock, and the
        // upgrade buttons are hidden.
        if (info == null || !GameMgr.getInst().isCanUnlockEngine(info.id))
        {
            lockTr = Instantiate(lockPre);
            lockTr.SetParent(transform, false);
            upBtnTr.gameObject.SetActive(false);
            lockTr.Find("Text").GetComponent<Text>().text = " LV " + openLv;
        }
        else if (info.state == BeltState.unlock)
        {
            // The engine has become unlocked, so the unlockable overlay from an earlier initUI
            // call is removed.
            if (canlockTr)
            {
                Destroy(canlockTr.gameObject);
            }
            upBtnTr.gameObject.SetActive(true);
            // levelNumTxt is assigned only in this branch, and upGrade writes to it.
            levelNumTxt = beltUpBtn.transform.Find("lvNum").GetComponent<Text>();
            GameMgr.getInst().languageEvent += this.switchLanguage;
            adsUpBtn.onClick.AddListener(() =>
            {
                PlatformHelper.getInst().GADesignEvent("LineLvUp_IconClick");
                PlatformHelper.getInst().GADesignEvent("LineLvUp_PanelAppear");
                GameUIMgr.getInst().uiTipPanel.OnShow(gameEventType.none, info.id); 
            });            
            // The level-up panel reports back through the callback, and the ice cream model is
            // upgraded only when it reports state 1.
            beltUpBtn.onClick.AddListener(() =>
            {
                GameUIMgr.getInst().openBeltLevelUpUI((state) =>
                {
                    if (state == 1)
                    {
                        engine.beltOut.iceCream.upGrade();                        
                    }
                }, info.id);
            });
            // Sets the first look of the ad button here, because otherwise it waits for the next
            // updateUI pass.
            updateAdsBtn();
        }
        else
        {
            if (lockTr)
            {
                Destroy(lockTr.gameObject);
            }
            upBtnTr.gameObject.SetActive(false);
            canlockTr = Instantiate(canLockPre);
            canlockTr.SetParent(transform, false);
            // The BeltUnLockUI receives the id, info, engine and opening level needed to perform
            // the unlock.
            canlockTr.GetComponent<BeltUnLockUI>().init(info.id, info, engine, openLv);
        }
    }
    public void ADSButtonListener() {
        PlatformHelper.getInst().GADesignEvent("LineLvUp_AdsBtnClick");
        if (PlatformHelper.getInst().jhIsReady (eAdsType.RewardVideo)) {
            PlatformHelper.getInst ().jhShow (eAdsType.RewardVideo, new CommonWorkFlow.Callback (() => {
                int num = 0;
                // At level 100 or above the reward grants nothing, so the upgrade call is skipped.
                if (info.lv >= 100)
                {
                    return;
                }
                // num ends as the smaller of 10 and 100 minus the level. At level 95 the loop
                // counts i = 0..4 and breaks at i = 5, so num = 5. At level 40 it runs all ten
                // steps, so num = 10.
                for (int i = 0; i < 10; i++) {
                    if (info.lv + i >= 100) {
                        break;
                    }
                    num++;
                }
                GameMgr.getInst().upGradeEngine(info.id, BeltUpType.earn, num, 0);
                PlatformHelper.getInst().GADesignEvent("LineLvUp_AdsShowed",2);
                engine.beltOut.iceCream.upGrade();
            }));
	    }
    }
    /// <summary>
    /// Grants the same capped block of up to ten levels as the ad reward, without waiting for an
    /// ad.
    /// </summary>
    public void DiamondButtonListener()
    {
        int num = 0;
        if (info.lv >= 100)
        {
            return;
        }
        for (int i = 0; i < 10; i++)
        {
            if (info.lv + i >= 100)
            {
                break;
            }
            num++;
        }
        GameMgr.getInst().upGradeEngine(info.id, BeltUpType.earn, num, 0);
        engine.beltOut.iceCream.upGrade();
    }
    public void updateUI()
    {
        if (beltUpBtn != null)
        {
           
             // Refreshes the current rebirth indicator on every pass while rebirth is available.
             if(PlatformHelper.getInst().havaRebirth)
            {
                curPai.initUI(info.rebirthLv);
            }

            // The three branches match those in switchLanguage: normal upgrades below level 100,
            // then rebirth while rebirthLv is below 3 and rebirth is available, then closed.
            if (info.lv < 100)
            {
                oneUpGold = GameMgr.getInst().getBeltUpNeedGold(info.id, BeltUpType.beltSpeed, info.lv);
                if (nextPar.gameObject.activeSelf)
                {
                    nextPar.gameObject.SetActive(false);
                }
                // If the next upgrade is affordable, the button drops its material, gets white
                // text and plays the "btnUp" animation. Otherwise it is greyed and the animation
                // is stopped.
                if (GameMgr.getInst().canBuy(oneUpGold))
                {
                    //guide
                    if (GameMgr.getInst().level == 1 && GameMgr.getInst().guideIndex == 1 && !GameUIMgr.getInst().guide.isGuiding())
                    {
                        GameUIMgr.getInst().guide.createGuide(2, transform.parent);
                    }
                    beltUpBtn.GetComponent<Image>().material = null;
                    beltUpBtn.transform.Find("Text").GetComponent<Text>().color = new Color(1, 1, 1);
                    beltUpBtn.GetComponent<Animation>().Play("btnUp");
                }
				else
                {
                    ImageGrey.OnImageGrey(beltUpBtn.GetComponent<Image>());
                    beltUpBtn.transform.Find("Text").GetComponent<Text>().color = new Color(75f / 255f, 75f / 255f, 75f / 255f);
                    beltUpBtn.GetComponent<Animation>().Stop();
				}
            }
            else if ( info.rebirthLv < 3 && PlatformHelper.getInst().havaRebirth )
            {
                // Rebirth opens once at least two engines past this one are unlocked, or once the
                // highest engine id is unlocked. With maxUnlockEngineID 5, engine 3 passes (5 - 3
                // = 2 > 1), while engine 4 passes only if 5 is MaxMechanismId.
                if (GameMgr.getInst().maxUnlockEngineID - info.id > 1 || GameMgr.getInst().maxUnlockEngineID == GameMgr.getInst().MaxMechanismId)
                {
                    if (!nextPar.gameObject.activeSelf)
                    {
                        nextPar.gameObject.SetActive(true);
                    }
                    // nextPar previews the rebirth level this engine would reach.
                    nextPar.initUI(info.rebirthLv + 1);

                    beltUpBtn.GetComponent<Image>().material = null;
                    beltUpBtn.transform.Find("Text").GetComponent<Text>().color = new Color(1, 1, 1);
                    if (PlatformHelper.getInst().isSpecialVersion)
                    {                        
                        beltUpBtn.GetComponent<Animation>().Play("btnUp");
                    }                   
                }
                else
                {
                    closeBeltLevelUpUI();
                }
            }
            else
            {
                closeBeltLevelUpUI();
            }
        }
        // Runs even when beltUpBtn is null, so the ad button keeps tracking ad readiness.
        updateAdsBtn();
    }
    private void closeBeltLevelUpUI()
    {
        if (nextPar.gameObject.activeSelf)
        {
            nextPar.gameObject.SetActive(false);
        }
        ImageGrey.OnImageGrey(beltUpBtn.GetComponent<Image>());
        beltUpBtn.transform.Find("Text").GetComponent<Text>().color = new Color(75f / 255f, 75f / 255f, 75f / 255f);
    }
    /// <summary>
    /// Calls switchLanguage after updateUI so the label follows the branch for the new level, for
    /// example switching text when the level reaches 100. This needs levelNumTxt from the unlocked
    /// branch of initUI.
    /// </summary>
    public void upGrade()
    {
        updateUI();
        // switchLanguage ignores its argument, so any string works here.
        switchLanguage(string.Empty);
        levelNumTxt.text = info.lv + string.Empty;
    }
    private void updateAdsBtn()
    {
        // The ad button is hidden at level 100 or above and for engine ids 0 and 1.
        if (info.lv >= 100 || info.id < 2)
        {
            adsUpBtn.gameObject.SetActive(false);
            return;
        }
        // Whether the button is interactable follows reward-video readiness on each refresh, and
        // its colours follow from that.
        adsUpBtn.interactable = PlatformHelper.getInst().jhIsReady(eAdsType.RewardVideo);
        if (adsUpBtn.IsInteractable())
        {
            adsUpBtn.transform.Find("Text").GetComponent<Text>().color = new Color(1, 1, 1);
            adsUpBtn.transform.Find("icon").GetComponent<Image>().material = null;
        }
        else
        {
            adsUpBtn.transform.Find("Text").GetComponent<Text>().color = new Color(75f / 255f, 75f / 255f, 75f / 255f);
            ImageGrey.OnImageGrey(adsUpBtn.transform.Find("icon").GetComponent<Image>());
        }
    }
    /// <summary>
    /// Subscribed to GameMgr.languageEvent in initUI. It rewrites both labels from GameDataMgr text
    /// entries, using the same three level and rebirth cases as updateUI.
    /// </summary>
    private void switchLanguage(string str)
    {
        beltUpBtn.transform.Find("lvTxt").GetComponent<Text>().text = GameDataMgr.getInst().getLanguageTxt(1);
        if (info.lv < 100)
        {
            beltUpBtn.transform.Find("Text").GetComponent<Text>().text = GameDataMgr.getInst().getLanguageTxt(2);
        }
        else if (info.rebirthLv < 3 && PlatformHelper.getInst().havaRebirth)
        {
            beltUpBtn.transform.Find("Text").GetComponent<Text>().text = GameDataMgr.getInst().getLanguageTxt(64);
        }
        else
        {
            beltUpBtn.transform.Find("Text").GetComponent<Text>().text = GameDataMgr.getInst().getLanguageTxt(4);
        }
    }
}
