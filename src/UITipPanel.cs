/*
 * Drives a pop-up that offers one bonus in one of three modes, chosen by the gameEventType passed
 * to OnShow. Buff events are any type other than none and upgrade; upgrade is the upgrade offer;
 * none upgrades the belt line given by the id argument. The player claims through a reward-video
 * button or by paying costCount diamonds, and each path logs analytics, applies the matching
 * effect and hides the panel. Showing sets the local position to zero and hiding moves it to
 * (5000, 5000). While shown, LoopADSVedio refreshes the ad button on every scheduler pass.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITipPanel : MonoBehaviour
{
    private Button closeButton;
    private Button sureButton;
    private Text descripts;
    private Text buttonText;
    private Image icon;
    /// <summary>
    /// Mode remembered from OnShow; every click handler branches on it in the same three ways.
    /// </summary>
    private gameEventType myType;
    /// <summary>
    /// Belt line id, written only when OnShow runs in the none mode; other modes keep the last
    /// stored value.
    /// </summary>
    private int infoID;

    private GameObject diamondParent;
    private Button diamondButton;
    private Button adsButton;
    private Image adsButtonImage;
    private Text adsButtonText;
    /// <summary>
    /// Diamond price for every mode; it is public, so it can be set per instance in the Inspector.
    /// </summary>
    public int costCount = 5;

    void Awake()
    {
        closeButton = transform.Find("PanelInfo/CloseButton").GetComponent<Button>();
        sureButton = transform.Find("PanelInfo/SureButton").GetComponent<Button>();
        buttonText = sureButton.transform.Find("Text").GetComponent<Text>();
        descripts = transform.Find("PanelInfo/Descript").GetComponent<Text>();
        icon = transform.Find("PanelInfo/Icon").GetComponent<Image>();

        diamondParent = transform.Find("PanelInfo/ADSAndDiamondButton").gameObject;
        diamondButton = diamondParent.transform.Find("DiamondButton").GetComponent<Button>();
        adsButton = diamondParent.transform.Find("ADSButton").GetComponent<Button>();
        adsButtonImage = adsButton.transform.Find("Image").GetComponent<Image>();
        adsButtonText = adsButton.transform.Find("Text").GetComponent<Text>();

        closeButton.onClick.AddListener(CloseButtonClick);
        sureButton.onClick.AddListener(SureButtonClick);
        diamondButton.onClick.AddListener(OnDiamondButtonClick);
        adsButton.onClick.AddListener(OnADSButtonClick);
    }

    public void OnShow(gameEventType _type,int id =-1)
    {
        // Starts the ad-button refresh loop first; the ad, diamond and close handlers cancel it by
        // the LoopADSVedio key.
        LoopADSVedio();
        myType = _type;
        transform.localPosition = Vector2.zero;

        loadIcon(_type);
        sureButton.gameObject.SetActive(true);
        diamondParent.SetActive(false);

        // All three branches end with the sure button hidden and the ad/diamond pair visible. They
        // differ only in the sure-button label and in whether infoID is stored.
        if(_type!=gameEventType.none && _type!=gameEventType.upgrade)
        {
            sureButton.gameObject.SetActive(false);
            diamondParent.SetActive(true);
            // For buff events the label depends on whether the event bar offers ads.
            if (!GameUIMgr.getInst().eventUI.showAdsEventBar())
            {
                buttonText.text = GameDataMgr.getInst().getLanguageTxt(5);
            }
            else
            {
                buttonText.text = GameDataMgr.getInst().getLanguageTxt(131);
            }

        }
        else if(_type ==gameEventType.upgrade)
        {
            sureButton.gameObject.SetActive(false);
            diamondParent.SetActive(true);
            buttonText.text = GameDataMgr.getInst().getLanguageTxt(131);
        }
        else
        {
            sureButton.gameObject.SetActive(false);
            diamondParent.SetActive(true);
            infoID = id;
            buttonText.text = GameDataMgr.getInst().getLanguageTxt(131);
        }
        
    }

    private void OnADSButtonClick()
    {
        //视频点击
        if (myType != gameEventType.none && myType != gameEventType.upgrade)
        {
            
            // Buff effects are applied by eventUI, upgrade effects by the top panel, and belt
            // upgrades by BeltScroll using the stored infoID.
            PlatformHelper.getInst().GABuffEvent(myType, 2);
            GameUIMgr.getInst().eventUI.BuffEventListener();
        }
        else if (myType == gameEventType.upgrade)
        {
            GameUIMgr.getInst().uiTopPanel.UpgradeByADSButtonListener();
        }
        else
        {
            BeltScroll.getInst().ADSUpgrade(infoID);
        }

        // The panel is hidden by offset rather than deactivated, and its refresh loop is cancelled
        // at the same time.
        transform.localPosition = Vector2.one * 5000;
        GameMgr.getInst().mLogicScheduler.UnSchedule("LoopADSVedio");
    }

    private void OnDiamondButtonClick()
    {
        if (myType != gameEventType.none && myType != gameEventType.upgrade)
        {
            PlatformHelper.getInst().GABuffDiamondEvent(myType, 2);
            // The click is logged before the balance check and the purchase only after it. With
            // costCount 5, a balance of 7 drops to 2. A balance of 4 opens the not-enough prompt
            // and returns with the panel still shown and its loop still running.
            if (Config.CurrentDiamond < costCount)
            {
                GameUIMgr.getInst().noEnoughTup.OnShow();
                return;
            }
            PlatformHelper.getInst().GABuffDiamondEvent(myType, 3);
            // In all three modes the diamonds are deducted before the effect is applied.
            Config.CurrentDiamond -= costCount;
            GameUIMgr.getInst().eventUI.BuffEventListener();
        }
        else if (myType == gameEventType.upgrade)
        {
            PlatformHelper.getInst().GADesignEvent("FreeExp_DiamondClick");
            if (Config.CurrentDiamond < costCount)
            {
                GameUIMgr.getInst().noEnoughTup.OnShow();
                return;
            }
            PlatformHelper.getInst().GADesignEvent("FreeExp_DiamondBuy");
            Config.CurrentDiamond -= costCount;
            GameUIMgr.getInst().uiTopPanel.UpgradeByCost();
        }
        else
        {
            PlatformHelper.getInst().GADesignEvent("LineLvUp_DiamondClick");
            if (Config.CurrentDiamond < costCount)
            {
                GameUIMgr.getInst().noEnoughTup.OnShow();

                return;
            }
            PlatformHelper.getInst().GADesignEvent("LineLvUp_DiamondBuy");
            Config.CurrentDiamond -= costCount;
            BeltScroll.getInst().DiamondUpgrade(infoID);
        }

        transform.localPosition = Vector2.one * 5000;
        GameMgr.getInst().mLogicScheduler.UnSchedule("LoopADSVedio");
    }

    private void CloseButtonClick()
    {
        // Closing without claiming cancels the loop and logs a close event for the current mode;
        // no effect is applied.
        GameMgr.getInst().mLogicScheduler.UnSchedule("LoopADSVedio");

        if (myType != gameEventType.none && myType != gameEventType.upgrade)
        {
            PlatformHelper.getInst().GABuffEvent(myType,4);
        }
        else if(myType == gameEventType.upgrade)
        {
            PlatformHelper.getInst().GADesignEvent("FreeExp_CloseClick");
        }
        else if (myType == gameEventType.none)
        {
            PlatformHelper.getInst().GADesignEvent("LineLvUp_CloseClick");
        }

        transform.localPosition = Vector2.one * 5000;
    }


    private void loadIcon(gameEventType type)
    {
        // emoji is the fallback icon for any type without a case. Types whose case sets no
        // description keep the text left by the previous showing.
        string path = "emoji";

        switch(type)
        {
            case gameEventType.mysteriousGift:
                descripts.text = GameDataMgr.getInst().getLanguageTxt(129);
                path = "bouns_03";
                break;
            case gameEventType.mysteriousStatue:
                path = "bouns_05";
                break;
            case gameEventType.productivityAccelerate:
                path = "bouns_02";
                break;
            case gameEventType.superAccelerate:
                descripts.text = GameDataMgr.getInst().getLanguageTxt(128);
                path = "bouns_04";
                break;
            case gameEventType.virusAccelerate:
                path = "bouns_01";
                break;
            case gameEventType.none:
                descripts.text = GameDataMgr.getInst().getLanguageTxt(130);
                path = "tips_award";
                break;
            case gameEventType.upgrade:
                descripts.text = GameDataMgr.getInst().getLanguageTxt(132);
                path = "tips_FreeExp";
                break;
            default:
                break;
        }
        // Sprites load from Resources under Icon/, for example Icon/bouns_03 for a mysterious
        // gift.
        icon.sprite = (Sprite)Resources.Load("Icon/"+path, typeof(Sprite));
    }

    private void SureButtonClick()
    {

        // Applies the same per-mode effect as the ad button, logging the same code 2 for buff
        // events.
        if(myType != gameEventType.none && myType != gameEventType.upgrade)
        {
            PlatformHelper.getInst().GABuffEvent(myType, 2);
            GameUIMgr.getInst().eventUI.BuffEventListener();
        }
        else if(myType == gameEventType.upgrade)
        {
            GameUIMgr.getInst().uiTopPanel.UpgradeByADSButtonListener();
        }
        else if(myType == gameEventType.none)
        {
            BeltScroll.getInst().ADSUpgrade(infoID);
        }
        
        transform.localPosition = Vector2.one * 5000;
    }

    private void LoopADSVedio()
    {
        // Readiness is polled on each pass. A ready video clears the material so the button looks
        // normal and shows label 131; otherwise ImageGrey greys it and label 148 is shown.
        if(PlatformHelper.getInst().jhIsReady(eAdsType.RewardVideo))
        {
            adsButton.image.material = null;
            adsButtonText.text = GameDataMgr.getInst().getLanguageTxt(131);
        }
        else
        {
            ImageGrey.OnImageGrey(adsButton.image);
            adsButtonText.text = GameDataMgr.getInst().getLanguageTxt(148);
        }
        // Reschedules itself under the LoopADSVedio key, so it keeps running until a handler
        // unschedules that key.
        GameMgr.getInst().mLogicScheduler.Schedule(this.LoopADSVedio, 1,"LoopADSVedio");
    }
}
