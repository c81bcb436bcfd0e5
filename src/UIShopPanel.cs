/*
 * Builds and runs a three-tab shop panel whose item rows come from Config's bonus, diamond and
 * boost lists. Awake finds child widgets by fixed hierarchy paths, wires the tab toggles and close
 * button, creates one ShopItem per config entry and subscribes to language changes. OnShow starts
 * two self-rescheduling loops on GameMgr's logic scheduler, refreshes every row and opens the
 * bonus tab. The close button cancels both loops by their keys and hides the panel by moving it
 * far off-screen. Config.isInShopPanel is true between these two points.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIShopPanel : MonoBehaviour
{

    /// <summary>
    /// InitShopItemInfo fills these in Awake in config order, so index i matches Config entry i;
    /// OnShow and LoopADS rely on that.
    /// </summary>
    public List<ShopItem> BonusItemList = new List<ShopItem>();
    public List<ShopItem> DiamondItemList = new List<ShopItem>();
    public List<ShopItem> BoostItemList = new List<ShopItem>();

    private Text moneyText;
    private Text diamondText;
    private Text profitText;
    /// <summary>
    /// Animations on the top-bar icons; their transforms also supply the target positions returned
    /// by ReturnTopPanelVec.
    /// </summary>
    private Animation moneyTrans;
    private Animation diamondTrans;
    private Animation profitTrans;
    private Toggle BonusToggle;
    private Toggle DiamondToggle;
    private Toggle BoostToggle;
    private RectTransform bonusContent;
    private RectTransform diamondContent;
    private RectTransform boostContent;
    private ScrollRect bonusScroll;
    private ScrollRect diamondScroll;
    private ScrollRect boostScroll;
    private Button closeButton;
    private Text bonusToggleText;
    private Text diamondToggleText;
    private Text boostToggleText;
    private Text titleText;
    private ShopItem shopItemPrefab;

    private void Awake()
    {
        // Every Find path must match the prefab hierarchy. If a child is renamed or missing, Find
        // returns null and the chained GetComponent call throws, aborting Awake.
        moneyText = transform.Find("TopPanel/MoneyInfo/Text").GetComponent<Text>();
        diamondText = transform.Find("TopPanel/DiamondInfo/Text").GetComponent<Text>();
        profitText = transform.Find("TopPanel/ProfitInfo/Text").GetComponent<Text>();

        moneyTrans = transform.Find("TopPanel/MoneyInfo/Image (1)").GetComponent<Animation>();
        diamondTrans = transform.Find("TopPanel/DiamondInfo/Image (1)").GetComponent<Animation>();
        profitTrans = transform.Find("TopPanel/ProfitInfo/Image (1)").GetComponent<Animation>();

        bonusScroll = transform.Find ("ShopInfo/ContentView/BonusScroll").GetComponent<ScrollRect>();
        diamondScroll = transform.Find ("ShopInfo/ContentView/DiamondScroll").GetComponent<ScrollRect>();
        boostScroll = transform.Find ("ShopInfo/ContentView/BoostScroll").GetComponent<ScrollRect>();

        bonusContent = bonusScroll.transform.Find("Viewport/BonusContent").GetComponent<RectTransform>();
        diamondContent = diamondScroll.transform.Find("Viewport/DiamondContent").GetComponent<RectTransform>();
        boostContent = boostScroll.transform.Find("Viewport/BoostContent").GetComponent<RectTransform>();

        BonusToggle = transform.Find("ShopInfo/ToggleInfo/Bonus").GetComponent<Toggle>();
        bonusToggleText = BonusToggle.transform.Find("Text").GetComponent<Text>();
        DiamondToggle = transform.Find("ShopInfo/ToggleInfo/Diamond").GetComponent<Toggle>();
        diamondToggleText = DiamondToggle.transform.Find("Text").GetComponent<Text>();
        BoostToggle = transform.Find("ShopInfo/ToggleInfo/Boost").GetComponent<Toggle>();
        boostToggleText = BoostToggle.transform.Find("Text").GetComponent<Text>();
        closeButton = transform.Find("ShopInfo/CloseButton").GetComponent<Button>();
        titleText = transform.Find("ShopInfo/TitleText").GetComponent<Text>();
        

        BonusToggle.onValueChanged.AddListener(BonusToggleListener);
        DiamondToggle.onValueChanged.AddListener(DiamondToggleListener);
        BoostToggle.onValueChanged.AddListener(BoostToggleListener);
        // Closing undoes OnShow. Both scheduler keys are cancelled so the loops stop rescheduling,
        // the shop flag is cleared, and the panel is parked at (5000, 5000) instead of being
        // deactivated.
        closeButton.onClick.AddListener(delegate(){
            GameMgr.getInst().mLogicScheduler.UnSchedule("LoopUpdateTopPanelInfo");
            Config.isInShopPanel = false;
            GameMgr.getInst().mLogicScheduler.UnSchedule("LoopADS");
            GameUIMgr.getInst().uiShopPanel.transform.localPosition = Vector2.one * 5000;
        });

        // Rows are created only here, once per component lifetime, so later changes to the Config
        // list lengths do not change the number of rows.
        shopItemPrefab = Resources.Load<ShopItem>("Prefabs/UI/ShopItem");
        InitShopItemInfo();
        UpdateText(string.Empty);
        // UpdateText ignores its argument, so the initial call and every later language event both
        // just reload the four localized labels.
        GameMgr.getInst().languageEvent += UpdateText;
    }

    public void OnShow()
    {
        // Each call starts the refresh loops again under the same keys; only the close button
        // stops them.
        LoopUpdateTopPanelInfo();
        PlatformHelper.getInst().GADesignEvent("ShopIcon_Click");
        PlatformHelper.getInst().GADesignEvent("Shop_Appear");
        Config.isInShopPanel = true;

        LoopADS();
        // The rows were created in Awake from the same Config lists; this only rewrites their
        // texts with the current entries and indexes.
        for(int i=0;i<BonusItemList.Count;i++)
        {
            BonusItemList[i].UpdateItemText(Config.BonusInfo[i],i);
        }
        for (int i = 0; i < Config.DiamondInfo.Count; i++)
        {
            DiamondItemList[i].UpdateItemText(Config.DiamondInfo[i], i);
        }
        for (int i = 0; i < Config.BoostInfo.Count; i++)
        {
            BoostItemList[i].UpdateItemText(Config.BoostInfo[i], i);
        }

        // The scroll is reset explicitly because setting isOn on a toggle that is already on
        // raises no onValueChanged, so BonusToggleListener would not run.
        bonusScroll.verticalNormalizedPosition = 1;
        bonusScroll.transform.SetAsLastSibling();
        BonusToggle.isOn = true;

    }

    private void UpdateText(string str)
    {
        bonusToggleText.text = GameDataMgr.getInst().getLanguageTxt(144);
        diamondToggleText.text = GameDataMgr.getInst().getLanguageTxt(145);
        boostToggleText.text = GameDataMgr.getInst().getLanguageTxt(146);
        titleText.text = GameDataMgr.getInst().getLanguageTxt(143);
    }

    public void UpdateTopPanelInfo()
    {
        // Gold is formatted through getUnitMorePointString with 3 as its second argument, while
        // the diamond count is shown as a plain integer.
        moneyText.text = "$" + GameMgr.getInst().getUnitMorePointString(GameMgr.getInst().gold, 3);
        diamondText.text = Config.CurrentDiamond.ToString();
        // Profit is shown as a percentage of a base of 1. With CurrentProfit 0.5, fragment profit
        // 0.25 and engine profit 0.25, the sum is 1, so (1 + 1) * 100 reads 200%.
        profitText.text = ((1 + (Config.CurrentProfit + GameMgr.getInst().GetFragmentProfit() + GameMgr.getInst().GetEnginProfit())) * 100).ToString() + "%";
    }

    private void LoopUpdateTopPanelInfo()
    {
        UpdateTopPanelInfo();
        // Rescheduling under a fixed key after every run keeps the top bar refreshing until the
        // close button unschedules that key.
        GameMgr.getInst().mLogicScheduler.Schedule(this.LoopUpdateTopPanelInfo, 1, "LoopUpdateTopPanelInfo");
    }

    public Vector2 ReturnTopPanelVec(string str)
    {
        // Keys must match exactly; an unknown key yields Vector2.zero rather than an error.
        switch (str)
        {
            case "Money":
                return moneyTrans.transform.position;
            case "Diamond":
                return diamondTrans.transform.position;
            case "Profit":
                return profitTrans.transform.position;
            default:
                return Vector2.zero;
        }
    }

    public void PlayerTopIconAnimation(string str)
    {
        // An unknown key plays nothing.
        switch (str)
        {
            case "Money":
                moneyTrans.Play();
                break;
            case "Diamond":
                diamondTrans.Play();
                break;
            case "Profit":
                profitTrans.Play();
                break;
        }
    }

    private void LoopADS()
    {
        // Only the first bonus row and the second diamond row carry ad buttons, so those lists
        // need at least one and two entries. Each pass re-reads reward-video readiness before
        // rescheduling.
        BonusItemList[0].UpdateADSButtonState(PlatformHelper.getInst().jhIsReady(eAdsType.RewardVideo));
        DiamondItemList[1].UpdateADSButtonState(PlatformHelper.getInst().jhIsReady(eAdsType.RewardVideo));

        GameMgr.getInst().mLogicScheduler.Schedule(this.LoopADS, 1, "LoopADS");
    }

    private void BonusToggleListener(bool isOn)
    {
        // Only the newly selected tab acts. Its list is scrolled to the top (1 is the top for
        // verticalNormalizedPosition) and moved last among its siblings so it draws over the other
        // two scrolls.
        if (isOn)
        {
            bonusScroll.verticalNormalizedPosition = 1;
            bonusScroll.transform.SetAsLastSibling();
        }
    }

    private void DiamondToggleListener(bool isOn)
    {
        if (isOn)
        {
            diamondScroll.verticalNormalizedPosition = 1;
            diamondScroll.transform.SetAsLastSibling();
        }
    }

    private void BoostToggleListener(bool isOn)
    {
        if (isOn)
        {
            boostScroll.verticalNormalizedPosition = 1;
            boostScroll.transform.SetAsLastSibling();
        }
    }

    private void InitShopItemInfo()
    {
        shopItemPrefab = Resources.Load<ShopItem>("Prefabs/UI/ShopItem");
        // Content height is the row count times the prefab height plus spacing: 20 for bonus, 40
        // for the others. A 200-unit prefab with 3 bonus entries gives (200 + 20) * 3 = 660.
        bonusContent.sizeDelta = new Vector2(bonusContent.sizeDelta.x, (shopItemPrefab.GetComponent<RectTransform>().sizeDelta.y + 20) * Config.BonusInfo.Count);
        diamondContent.sizeDelta = new Vector2(diamondContent.sizeDelta.x, (shopItemPrefab.GetComponent<RectTransform>().sizeDelta.y+40) * Config.DiamondInfo.Count);
        boostContent.sizeDelta = new Vector2(boostContent.sizeDelta.x,(shopItemPrefab.GetComponent<RectTransform>().sizeDelta.y + 40) * Config.BoostInfo.Count);

        for (int i = 0; i < Config.BonusInfo.Count; i++)
        {
            // ItemID and the index passed to InitItemInfo both equal the position in the config
            // list, which is how each row maps back to its entry.
            ShopItem ci = GameObject.Instantiate<ShopItem>(shopItemPrefab, bonusContent);
            ci.shoptype = ShopItemType.Bonus;
            ci.ItemID = i;
            ci.name = "BonusItem";
            ci.InitItemInfo(Config.BonusInfo[i], i);
            BonusItemList.Add(ci);
        }

        for (int i = 0; i < Config.DiamondInfo.Count; i++)
        {
            ShopItem ci = GameObject.Instantiate<ShopItem>(shopItemPrefab, diamondContent);
            ci.shoptype = ShopItemType.Diamond;
            ci.ItemID = i;
            ci.name = "DiamondItem";
            ci.InitItemInfo(Config.DiamondInfo[i], i);
            DiamondItemList.Add(ci);
        }

        for (int i = 0; i < Config.BoostInfo.Count; i++)
        {
            ShopItem ci = GameObject.Instantiate<ShopItem>(shopItemPrefab, boostContent);
            ci.shoptype = ShopItemType.Boost;
            ci.ItemID = i;
            ci.name = "BoostItem";
            ci.InitItemInfo(Config.BoostInfo[i], i);
            BoostItemList.Add(ci);
        }
    }




}
