/*
 * Drives a profit-boost gauge panel. InitNeedleState fills the texts, sets the needle to the angle
 * for the current level, and starts two self-rescheduling loops on GameMgr's scheduler. One loop
 * updates the ad button every 0.5 seconds and the other updates the top panel every second; the
 * close handler cancels both by name. A boost level comes from a rewarded video or from paying
 * costCount diamonds. Both paths call AddDashboardBuff, raise Config.dashboardInfo.mlevel, refresh
 * the multiplier and time texts, and turn the needle while the level is still inside the angle
 * table.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleADS;

public class Dashboard : MonoBehaviour
{

    private Text moneyText;

    private Text diamondText;

    private Text profitText;

    private Transform needleImage;
    
    private Button ADSPlayButton;

    private Button diamondButton;
    
    private Button closeButton;

    private Text profitTimeText;

    private Text adsButtonText;

    private Text _lebel;
    private Text _btContent;

    private Text contentText;

    private Image adsImage;

    private Image adsButtonImage;
    
    private Animation _needleAnimation;
    
    /// <summary>
    /// Needle z-rotation for levels 0 to 4; levels from 5 up keep the needle at the last angle.
    /// </summary>
    private float[] angleArrays = new float[] {78.0f, 42.5f,0f, -42.5f,-78.0f};

    private int[] profitTimeArrays = new int[] {0,30,60,90,120};

    private int angleIndex = 0;
    
    private string loadstr;

    /// <summary>
    /// Diamond price of one boost.
    /// </summary>
    public int costCount = 5;

    private void Awake()
    {
        moneyText = transform.Find("TopPanel/MoneyInfo/Text").GetComponent<Text>();
        
        diamondText = transform.Find("TopPanel/DiamondInfo/Text").GetComponent<Text>();
        
        profitText = transform.Find("TopPanel/ProfitInfo/Text").GetComponent<Text>();

        _lebel = transform.Find("Panel/Title").GetComponent<Text>();
        _btContent = transform.Find("Panel/Descript").GetComponent<Text>();
        
        contentText = transform.Find("Panel/ContentText").GetComponent<Text>();

        needleImage = transform.Find("Panel/NeedleParent");

        profitTimeText = transform.Find("Panel/TimeText").GetComponent<Text>();
        
        ADSPlayButton = transform.Find("Panel/Button").GetComponent<Button>();

        diamondButton = transform.Find("Panel/DiamondButton").GetComponent<Button>();

        closeButton = transform.Find("Panel/CloseButton").GetComponent<Button>();

        adsButtonText = ADSPlayButton.transform.Find("com/Text").GetComponent<Text>();

        adsImage = ADSPlayButton.transform.Find("com/Image").GetComponent<Image>();        
        
        adsButtonImage = ADSPlayButton.GetComponent<Image>();

        _needleAnimation = needleImage.transform.Find("Needle").GetComponent<Animation>();
        
        ADSPlayButton.onClick.AddListener(OnAdsButtonClick);
        closeButton.onClick.AddListener(OnCloseButtonClick);
        diamondButton.onClick.AddListener(OnDiamondClick);
    }

    private void Update()
    {
        // The time text is mirrored only while boost duration remains.
        if (Config.dashboardInfo.duration > 0)
        {
            profitTimeText.text = GameUIMgr.getInst().dashboardTimeString;
        }
    }

    private void OnAdsButtonClick()
    {
        // Disabling and greying the button at once blocks repeat clicks; the availability loop
        // re-enables it when a video is ready.
        ADSPlayButton.interactable = false;
        ImageGrey.OnImageGrey(adsButtonImage);
        ImageGrey.OnImageGrey(adsImage);
        ImageGrey.OnTextGrey(adsButtonText);
        
        adsButtonText.text = loadstr;
       
        // The event name uses the level about to be reached, e.g. mlevel 2 sends
        // "PricePanel_Click3"; levels from 10 up share one name.
        if (Config.dashboardInfo.mlevel >= 10) {
            PlatformHelper.getInst().GADesignEvent("PricePanel_Click10+");
        } else {
            PlatformHelper.getInst().GADesignEvent("PricePanel_Click" + (Config.dashboardInfo.mlevel+1));
        }

        PlatformHelper.getInst().jhShow(eAdsType.RewardVideo, () =>{
            GameUIMgr.getInst().AddDashboardBuff();
            // Incremented after the buff, so the _ADS event carries the same number as the click
            // event.
            Config.dashboardInfo.mlevel++;
            if (Config.dashboardInfo.mlevel >= 10) {
                PlatformHelper.getInst().GADesignEvent("PricePanel_Click10+_ADS",2);
            } else {
                PlatformHelper.getInst().GADesignEvent("PricePanel_Click" + Config.dashboardInfo.mlevel +"_ADS",2);
            }

            contentText.text = GameDataMgr.getInst().getLanguageTxt(126) + " x" +Config.dashboardInfo.multiple ;
            
            profitTimeText.text = GameUIMgr.getInst().dashboardTimeString;

            // Guards the angle lookup: levels past the table leave the needle where it is.
            if (Config.dashboardInfo.mlevel < angleArrays.Length)
            {
                ChangeNeedle();
            }
        });
    }

    private void OnDiamondClick()
    {
        PlatformHelper.getInst().GADesignEvent("PricePanel_DiamondClick");
        // Without enough diamonds, a notice is shown and nothing is spent or granted.
        if (Config.CurrentDiamond < costCount)
        {
            //Not Enough Diamond
            GameUIMgr.getInst().noEnoughTup.OnShow();
            return;
        }
        
        PlatformHelper.getInst().GADesignEvent("PricePanel_DiamondBuy");
        
        Config.CurrentDiamond -= costCount;
        GameUIMgr.getInst().AddDashboardBuff();
        Config.dashboardInfo.mlevel++;
       
        contentText.text = GameDataMgr.getInst().getLanguageTxt(126) + " x" +Config.dashboardInfo.multiple ;
            
        profitTimeText.text = GameUIMgr.getInst().dashboardTimeString;

        if (Config.dashboardInfo.mlevel < angleArrays.Length)
        {
            ChangeNeedle();
        }
        
    }
    
    private void OnCloseButtonClick()
    {
        // These names must match the ones used in Schedule, or the loops keep rescheduling
        // themselves.
        GameMgr.getInst().mLogicScheduler.UnSchedule("loopCheckDashboardADSButton");
        GameMgr.getInst().mLogicScheduler.UnSchedule("LoopUpdateTopPanelInfo");
        
        GameUIMgr.getInst().OpenDashboard(0);
    }

    private void ChangeNeedle()
    {
        // Rotates to the new level's angle over 0.5 seconds, then plays the needle animation.
        needleImage.transform.DOLocalRotate(new Vector3(0f, 0f, angleArrays[Config.dashboardInfo.mlevel]), 0.5f, RotateMode.Fast).SetEase(Ease.InOutCubic).OnComplete(() =>
        {
            _needleAnimation.Play();
        });
    }

    /// <summary>
    /// 初始化指针状态
    /// </summary>
    public void InitNeedleState()
    {
        // Starts the top panel loop, which reschedules itself.
        LoopUpdateTopPanelInfo();
        
        _lebel.text = GameDataMgr.getInst().getLanguageTxt(126);
        _btContent.text = GameDataMgr.getInst().getLanguageTxt(127);
        loadstr = GameDataMgr.getInst().getLanguageTxt(148);
        loopCheckDashboardADSButton();

        // At or past the end of the table, the needle is pinned to the last angle and the label
        // reads x5.
        if (Config.dashboardInfo.mlevel >= angleArrays.Length)
        {
            contentText.text = GameDataMgr.getInst().getLanguageTxt(126) + " x5";
            needleImage.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f, angleArrays[angleArrays.Length - 1]));
        }
        else
        {
            // A multiple of 0 is shown as x1.
            if (Config.dashboardInfo.multiple != 0)
            {
                contentText.text = GameDataMgr.getInst().getLanguageTxt(126) + " x" + Config.dashboardInfo.multiple;
            }
            else
            {
                contentText.text = GameDataMgr.getInst().getLanguageTxt(126) + " x1";
            }
            needleImage.transform.localRotation = Quaternion.Euler(new Vector3(0f,0f, angleArrays[Config.dashboardInfo.mlevel]));
        }
        _needleAnimation.Play();
        
        // Level 0 shows a zero timer instead of the shared countdown string.
        if (Config.dashboardInfo.mlevel == 0)
        {
            profitTimeText.text = "00:00:00";
        }
        else
        {
            profitTimeText.text = GameUIMgr.getInst().dashboardTimeString;
        }
    }

    void loopCheckDashboardADSButton() {
        if (SDKSupervisorDemo._ins.HasVideoADS) {
            if(!ADSPlayButton.interactable) {
                ADSPlayButton.interactable = true;
                adsButtonImage.material = null;
                adsImage.material = null;
                adsButtonText.material = null;
            }
            if (Config.dashboardInfo.mlevel < 4)
            {
                // Shows the minutes the next boost adds, taken from the entry at mlevel; from
                // level 4 up the last entry is used, e.g. duration 1800 shows "+30".
                adsButtonText.text = "+" + (Config.dashboardJSONDataList[Config.dashboardInfo.mlevel].duration / 60) + GameDataMgr.getInst().getLanguageTxt(7);
            }
            else if (Config.dashboardInfo.mlevel >= 4)
            {
                adsButtonText.text = "+" + (Config.dashboardJSONDataList[Config.dashboardJSONDataList.Count-1].duration / 60) + GameDataMgr.getInst().getLanguageTxt(7);
            }
        } else {
            if (ADSPlayButton.interactable) {
                ADSPlayButton.interactable = false;
                ImageGrey.OnImageGrey(adsButtonImage);
                ImageGrey.OnImageGrey(adsImage);
                ImageGrey.OnTextGrey(adsButtonText);
            }
            adsButtonText.text = loadstr;
        }
        // Reschedules itself every 0.5 seconds under the name that the close handler cancels.
        GameMgr.getInst().mLogicScheduler.Schedule(loopCheckDashboardADSButton,0.5f,"loopCheckDashboardADSButton");
    }

    public void UpdateTopPanelInfo()
    {
        moneyText.text = "$" + GameMgr.getInst().getUnitMorePointString(GameMgr.getInst().gold, 3);
        diamondText.text = Config.CurrentDiamond.ToString();
        // Profit is shown as (1 + sum of bonuses) × 100, e.g. a sum of 0.25 reads "125%".
        profitText.text = ((1f+(Config.CurrentProfit+GameMgr.getInst().GetFragmentProfit() + GameMgr.getInst().GetEnginProfit()))*100).ToString()+"%";
    }

    private void LoopUpdateTopPanelInfo()
    {
        UpdateTopPanelInfo();
        GameMgr.getInst().mLogicScheduler.Schedule(LoopUpdateTopPanelInfo,1f,"LoopUpdateTopPanelInfo");
    }
    
}
