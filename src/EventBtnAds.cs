/*
 * Drives a button that trades a rewarded video for extra minutes of the ads-type buff. EventUI
 * sets the offered minutes through updateUI. After the video finishes, the click handler either
 * creates the ads buff or lengthens the running one, then hides the button.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EventBtnAds : MonoBehaviour
{
    public Text timeText;
    private Button eventAdsBtn;
    /// <summary>
    /// Offered minutes, starting at 0. updateUI logs an appear event only when the value changes.
    /// </summary>
    [HideInInspector]
    public int times;

    void Awake()
    {
        eventAdsBtn = GetComponent<Button>();
        eventAdsBtn.onClick.AddListener(delegate ()
        {
            PlatformHelper.getInst().GADesignEvent("x2Buff_" + times + "min_Click");
            if (PlatformHelper.getInst().jhIsReady(eAdsType.RewardVideo))
            {
                PlatformHelper.getInst().jhShow(eAdsType.RewardVideo, delegate ()
                {
                    PlatformHelper.getInst().GADesignEvent("x2Buff_" + times + "min_Ads", 2);
                    EventBuffInfo eventBuffInfo = GameMgr.getInst().getEventBuffByType(gameEventType.ads);
                    if (eventBuffInfo == null)
                    {
                        // The first grant is 300 seconds whatever times holds. addEventAward also
                        // counts the buff and applies its price scale.
                        eventBuffInfo = GameMgr.getInst().createBuffByAds(300);
                        eventBuffInfo.totalTime = 300;
                        eventBuffInfo.times = 300;
                        GameUIMgr.getInst().eventUI.addEventAward(gameEventType.ads, eventBuffInfo);
                    }
                    else
                    {
                        // Extends in seconds. With 120 s left and times 30, this gives 120 + 1800
                        // = 1920, and totalTime is reset to match.
                        eventBuffInfo.times = eventBuffInfo.times + this.times * 60;
                        eventBuffInfo.totalTime = eventBuffInfo.times;
                        GameUIMgr.getInst().eventUI.updateBuffItem(eventBuffInfo);
                        if (this.times == 30)
                        {
                            GameUIMgr.getInst().eventUI.delayShowEventBtnAds(10, 60);
                        }
                    }
                    gameObject.SetActive(false);
                });
            }
            else
            {
                PlatformHelper.getInst().GADesignEvent("x2Buff_" + times + "min_Ads", 0);
            }
        });
    }

    public void updateUI(int times)
    {
        if (times != this.times)
        {
			PlatformHelper.getInst ().GADesignEvent ("x2Buff_" + times + "min_Appear");
        }
		this.times = times;

		timeText.text = "+" + times;
    }

    void OnEnable()
    {
    }
}
