/*
 * Drives the lock panel of one production line. init stores the line's data and wires two buttons:
 * one unlocks once the player level reaches openLv, the other after enough rewarded ads. Both
 * paths mark the EngineInfo unlocked, send analytics events, call BeltScroll.unlockEngine and
 * upgrade the line's ice cream. While the panel is enabled, a coroutine calls updateUI every half
 * second to enable or grey the buttons and show ad progress. Button texts are refilled through the
 * language event, which is unsubscribed on destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

public class BeltUnLockUI : MonoBehaviour
{
    Button adsBtn;
    Button moneyLockBtn;
    [HideInInspector]
    public BigInteger gold = 0;
    [HideInInspector]
    public int beltId;

    /// <summary>
    /// Player level needed by the level button, and the base of the ad count.
    /// </summary>
    int openLv;


    BigInteger unlockGoldNum;
    EngineInfo info;
    /// <summary>
    /// Updated only while the level is below openLv, and shown as the denominator of the ad
    /// progress.
    /// </summary>
    int needAdsNum;



    Text adsTxt;

    void Awake()
    {
        adsBtn = transform.Find("adsBtn").GetComponent<Button>();
        moneyLockBtn = transform.Find("moneyBtn").GetComponent<Button>();

        // Paired with the removal in OnDestroy, so a destroyed panel receives no further language
        // events.
        GameMgr.getInst().languageEvent += switchLanguage;
    }

    void OnEnable()
    {
        // Starts the refresh loop again on each enable, since Unity stops coroutines when the
        // object is disabled.
        StartCoroutine(updateUITime());
    }

    public void init(int id, EngineInfo info, Engine engine, int openLv)
    {
        beltId = id;
        this.info = info;
        this.openLv = openLv;
        moneyLockBtn.onClick.AddListener(() =>
        {
            // The button state refreshes only every half second, so the level is checked again on
            // click.
            if (openLv <= GameMgr.getInst().level)
            {
                info.state = BeltState.unlock;
                PlatformHelper.getInst().umengLevel(1, info.id - 1);
                PlatformHelper.getInst().umengLevel(2, info.id);

                if (info.id == 6 || info.id == 12 || info.id == 20)
                {
                    PlatformHelper.getInst().faceBookEvent("{\"type\":\"unlock\",\"line\":" + info.id + "}");
                }

                BeltScroll.getInst().unlockEngine(info.id, openLv);

                Debug.Log(">>>info id:" + info.id + "  GameMgr.getInst().guideIndex:" + GameMgr.getInst().guideIndex + " guiding:" + GameUIMgr.getInst().guide.isGuiding());
                if (info.id == 2 && GameMgr.getInst().guideIndex == 3 && GameUIMgr.getInst().guide.isGuiding())
                {
                    GameUIMgr.getInst().guide.removeGuide();

                    GameUIMgr.getInst().eventUI.startEventTime(15);

                    PlatformHelper.getInst().GADesignEvent("Guide_Unlock");
                }
                else if (info.id == 5 || info.id == 12)
                {
                    GameUIMgr.getInst().autoOpenEvaluateUI();
                }

                engine.beltOut.iceCream.upGrade();
            }

        });
        
        switchLanguage();

        adsTxt = adsBtn.transform.Find("Text").GetComponent<Text>();

        adsBtn.onClick.AddListener(() =>
        {

            PlatformHelper.getInst().GADesignEvent("LineUnlock_Click");
            // Nothing happens unless a rewarded video is ready, and the count rises only in the
            // completion callback.
            if (PlatformHelper.getInst().jhIsReady(eAdsType.RewardVideo))
            {
                PlatformHelper.getInst().jhShow(eAdsType.RewardVideo, () =>
                {
                    info.unlockAdsNum++;

                    // The number of ads needed is recomputed from the current level at callback
                    // time: with openLv 10 and level 7 the third ad unlocks the line, but if the
                    // level reaches 8 first, the second ad does.
                    if (info.unlockAdsNum >= openLv - GameMgr.getInst().level)
                    {
                        info.state = BeltState.unlock;
                        PlatformHelper.getInst().umengLevel(1, info.id - 1);
                        PlatformHelper.getInst().umengLevel(2, info.id);

                        BeltScroll.getInst().unlockEngine(info.id, openLv);

                        if (info.id == 6 || info.id == 12 || info.id == 20)
                        {
                            PlatformHelper.getInst().faceBookEvent("{\"type\":\"unlock\",\"line\":" + info.id + "}");
                        }

                        if (info.id == 5 || info.id == 12)
                        {
                            GameUIMgr.getInst().autoOpenEvaluateUI();
                        }

                        engine.beltOut.iceCream.upGrade();
                    }
                    // Sent for every completed ad, whether or not it unlocked the line.
                    PlatformHelper.getInst().GADesignEvent("LineUnlock_Ads", (int)AdsType.unlock_beltAds);
                });
            }
        });

        // Both buttons start disabled until updateUI sets their real state.
        adsBtnInteractable(false);
        moneyLockBtnInteractable(false);

        updateUI();
    }


    void updateUI()
    {
        if (GameMgr.getInst().level < openLv)
        {
            moneyLockBtnInteractable(false);
            if (beltId == 2)//第一个引擎弄个广告解锁会有bug 第二个引擎
            {
                adsBtn.gameObject.SetActive(false);
                transform.Find("unlock1").gameObject.SetActive(false);
                transform.Find("unlock2").gameObject.SetActive(false);
            }
            else
            {
                if (!adsBtn.gameObject.activeSelf)
                {
                    adsBtn.gameObject.SetActive(true);
                    transform.Find("unlock1").gameObject.SetActive(true);
                    transform.Find("unlock2").gameObject.SetActive(true);
                }
            }
            // The ad button is enabled only while an ad is ready.
            adsBtnInteractable(PlatformHelper.getInst().jhIsReady(eAdsType.RewardVideo));
            // The needed ad count is one ad for each missing level, as the unlock checks.
            if (GameMgr.getInst().level <= openLv - 2)
            {
                needAdsNum = openLv - GameMgr.getInst().level;
            }
            else if (GameMgr.getInst().level <= openLv - 1)
            {
                needAdsNum = 1;
            }
            // Shows progress such as 1/3.
            adsTxt.text = info.unlockAdsNum + "/" + needAdsNum;
        }
        else
        {
            if (beltId == 2 && !GameUIMgr.getInst().guide.isGuiding())
            {
                GameUIMgr.getInst().guide.createGuide(GuideType.unlockEngineBtnTxt, transform.parent.parent);
            }
            moneyLockBtnInteractable(true);
            adsBtnInteractable(false);
            adsBtn.gameObject.SetActive(false);
            transform.Find("unlock1").gameObject.SetActive(false);
            transform.Find("unlock2").gameObject.SetActive(false);
        }
    }


    string unlockNeedGold()
    {
        if (info.id == 2)
        {
            unlockGoldNum = 200;
        }
        else if (info.id == 3)
        {
            unlockGoldNum = 45000;
        }
        else if (info.id == 4)
        {
            unlockGoldNum = 800000;
        }
        else
        {
            unlockGoldNum = 1032 * new BigInteger(10L).pow(info.id + 2 - 3);
        }

        return GameMgr.getInst().getUnitOnePointString(unlockGoldNum);
    }

    /// <summary>
    /// Enabled restores white text and clears the materials; disabled darkens the text and greys
    /// the icons and background.
    /// </summary>
    void adsBtnInteractable(bool b)
    {
        adsBtn.interactable = b;
        if (b)
        {
            adsBtn.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f);
            adsBtn.transform.Find("icon").GetComponent<Image>().material = null;
            adsBtn.transform.Find("adsIcon").GetComponent<Image>().material = null;
            adsBtn.transform.GetComponent<Image>().material = null;
        }
        else
        {
            adsBtn.transform.Find("Text").GetComponent<Text>().color = new Color(71 / 255f, 78 / 255f, 80 / 255f);
            ImageGrey.OnImageGrey(adsBtn.transform.Find("icon").GetComponent<Image>());
            ImageGrey.OnImageGrey(adsBtn.transform.Find("adsIcon").GetComponent<Image>());
            ImageGrey.OnImageGrey(adsBtn.transform.GetComponent<Image>());
        }
    }

    /// <summary>
    /// Same scheme as the ad button, for the text, icon and background.
    /// </summary>
    void moneyLockBtnInteractable(bool b)
    {
        moneyLockBtn.interactable = b;
        if (b)
        {
            moneyLockBtn.transform.Find("Text").GetComponent<Text>().color = new Color(1f, 1f, 1f);
            moneyLockBtn.transform.Find("icon").GetComponent<Image>().material = null;
            moneyLockBtn.transform.GetComponent<Image>().material = null;
        }
        else
        {
            moneyLockBtn.transform.Find("Text").GetComponent<Text>().color = new Color(75 / 255f, 75 / 255f, 75 / 255f);
            ImageGrey.OnImageGrey(moneyLockBtn.transform.Find("icon").GetComponent<Image>());
            ImageGrey.OnImageGrey(moneyLockBtn.transform.GetComponent<Image>());
        }
    }

    IEnumerator updateUITime()
    {
        while (true)
        {
            updateUI();
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// The optional parameter lets this match the language event; the label shows language text 1
    /// followed by openLv.
    /// </summary>
    void switchLanguage(string str = "")
    {
        moneyLockBtn.transform.Find("Text").GetComponent<Text>().text = GameDataMgr.getInst().getLanguageTxt(1) + " " + openLv;
        transform.Find("unlock1").GetComponent<Text>().text = GameDataMgr.getInst().getLanguageTxt(62);
        transform.Find("unlock2").GetComponent<Text>().text = GameDataMgr.getInst().getLanguageTxt(63);
    }

    void OnDestroy()
    {
        GameMgr.getInst().languageEvent -= switchLanguage;
    }
}
