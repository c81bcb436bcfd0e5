/*
 * Waits up to a countdown for a rewarded video ad. Each second, LoopTimeText shows the remaining
 * time, and once the ad is ready it shows the ad and calls the callbacks when it finishes. If the
 * countdown runs out, the panel closes without showing one.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonWorkFlow;


public class LoadingADSPanel : MonoBehaviour
{
    /// <summary> 非GA家行版用 </summary>
    public  Callback _callback;
    /// <summary> GA版用 </summary>
    public  Callback<int> GACallBack;
    private Text timeText;
    private Text descriptText;
    public float cacularTime    = 8;

    void Awake()
    {
        timeText    = transform.Find("Panel/TimeText").GetComponent<Text>();
        descriptText = transform.Find("Panel/Text").GetComponent<Text>();
    }

    void OnEnable()
    {
        descriptText.text   = GameDataMgr.getInst().getLanguageTxt(142);
        // Reset on every enable, so any inspector value is replaced. The ticks show 8 down to 0,
        // then -1, and the panel closes about nine seconds in.
        cacularTime = 8;
        LoopTimeText();
    }

    void OnDisable()
    {
        // Cancels a pending tick by its key so a hidden panel stops polling.
        GameMgr.getInst().mLogicScheduler.UnSchedule("LoopTimeText");
    }

    private void LoopTimeText()
    {
        timeText.text   = cacularTime.ToString();
        if (PlatformHelper.getInst().jhIsReady(eAdsType.RewardVideo)) {
            GameMgr.getInst().mLogicScheduler.UnSchedule("LoopTimeText");
            PlatformHelper.getInst().jhShow(eAdsType.RewardVideo, () =>
            {
                if (_callback != null) {
                    _callback();
                }
                if (GACallBack != null)
                {
                    // 3 reports a shown ad. The timeout path passes 1 and clears _callback without
                    // calling it.
                    GACallBack(3);
                }
                this.gameObject.SetActive(false);
            });
        } else {
            if (cacularTime < 0)
            {
                if (_callback != null) {
                    _callback = null;
                    
                }
                if (GACallBack != null)
                {
                    GACallBack(1);
                }
                this.gameObject.SetActive(false);
                return;
            }
            cacularTime -= 1;
            GameMgr.getInst().mLogicScheduler.Schedule(LoopTimeText, 1.0f, "LoopTimeText");
        }
    }
}
