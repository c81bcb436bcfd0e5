/*
 * Shows one row of the bonus, boost or diamond shop and carries out its purchase. Awake finds the
 * child widgets and hooks up the cost button. InitItemInfo then stores the table row, hides rows
 * that were already bought and sets the icons, and UpdateItemText fills in the localized
 * description and price. A click runs OnCostButtonClick, which branches on shoptype and ItemID
 * into spending diamonds, a rewarded video or an in-app purchase. After that it starts the
 * cooldown buff for ad-paid rows, and Update keeps the countdown on the button while that buff
 * lasts.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    /// <summary>
    /// Selects which table's branches apply throughout the class; ItemID is the row index within
    /// that table, and specific values map to specific products, e.g. Diamond row 0 is the limited
    /// gift and row 1 the free video.
    /// </summary>
    public ShopItemType shoptype;
    public int ItemID;
    Button costButton;
    Image icon1, icon2, icon3;
    Image costIcon;
    Text descriptText;
    Text costText;

    [HideInInspector]
    public string adsStr = string.Empty;
    /// <summary>
    /// originColor is restored at the start of every InitItemInfo, so only rows whose cost type is
    /// ADS end up tinted with adsColor.
    /// </summary>
    public Color originColor, adsColor;

    /// <summary>
    /// Replaced by InitItemInfo; Update, OnCostButtonClick and the purchase callbacks read cost
    /// type, cost and reward amounts from whichever row was stored last.
    /// </summary>
    ShopBonusAndBoostAndDiamondInfo itemInfo = new ShopBonusAndBoostAndDiamondInfo();

    //折扣
    GameObject AccountObj;
    Text accountText;
    /// <summary>
    /// Discount percent per Diamond ItemID, shown as e.g. "10%Off" for ItemID 3; rows 1 and 2 hold
    /// zero and hide the label anyway.
    /// </summary>
    public int[] accountArray = { 80, 0, 0, 10, 20, 30, 40, 50 };

    //金币数量
    BigInteger goldNum;

    /// <summary>
    /// Every path must exist under this object; Find returns null for a missing child and the
    /// GetComponent call on it then throws.
    /// </summary>
    void Awake()
    {
        costButton = transform.Find("Button").GetComponent<Button>();
        icon1 = transform.Find("Icon1").GetComponent<Image>();
        icon2 = transform.Find("Icon2").GetComponent<Image>();
        icon3 = transform.Find("Icon2/Image").GetComponent<Image>();
        costIcon = transform.Find("Button/CostIcon").GetComponent<Image>();
        costText = transform.Find("Button/Text").GetComponent<Text>();
        descriptText = transform.Find("DescriptText").GetComponent<Text>();

        AccountObj = transform.Find("Off").gameObject;
        accountText = AccountObj.transform.Find("OffText").GetComponent<Text>();

        costButton.onClick.AddListener(OnCostButtonClick);
    }
    /// <summary>
    /// Only ADS-cost Bonus and Diamond rows are touched: while the matching buff in Config._AllBuff
    /// is above zero, the GameMgr countdown is written every frame, and once it drops to zero the
    /// label reverts to adsStr a single time.
    /// </summary>
    void Update()
    {
        if (itemInfo.CostType.Equals("ADS"))
        {
            if (shoptype == ShopItemType.Bonus)
            {
                if (Config._AllBuff["Bonus"] > 0)
                    costText.text = GameMgr.getInst().CDforBonus + "";
                else if (!costText.text.Equals(adsStr))
                    costText.text = adsStr;
            }
            else if (shoptype == ShopItemType.Diamond)
            {
                if (Config._AllBuff["Diamond"] > 0)
                    costText.text = GameMgr.getInst().CDforDiamond + "";
                else if (!costText.text.Equals(adsStr))
                    costText.text = adsStr;
            }
        }
    }

    //根据表格类型初始化不同类型的属性
    public void InitItemInfo(ShopBonusAndBoostAndDiamondInfo Info, int languageID)
    {
        // Stored first so that later clicks and Update act on this row.
        this.itemInfo = Info;
        adsStr = GameDataMgr.getInst().getLanguageTxt(131);
        // Reset before the type checks so a row that was ADS earlier loses adsColor if its new
        // cost type differs.
        costButton.image.color = originColor;

        //先将off标签隐藏
        AccountObj.SetActive(false);

        // Rows are hidden here rather than removed, so the row stays hidden until something
        // reactivates its GameObject; Bonus rows have no extra setup.
        switch (shoptype)
        {
            case ShopItemType.Bonus:
                break;
            // Profit rows 3, 4 and 5 each map to their own one-time flag, which OnCostButtonClick
            // sets after purchase.
            case ShopItemType.Boost:
                //Boost表格中价格类型为IAP的只有去广告,若已去广告则不显示
                if (Info.CostType.Equals("IAP"))
                {
                    if (GameMgr.getInst().isRemoveAds)
                        gameObject.SetActive(false);
                }
                else if (Info.CostType.Equals("Diamond") && Info.AcquireType.Equals("Profit"))
                {
                    if (Config.isBuyBoostProfit1 && ItemID == 3)
                        gameObject.SetActive(false);
                    if (Config.isBuyBoostProfit2 && ItemID == 4)
                        gameObject.SetActive(false);
                    if (Config.isBuyBoostProfit3 && ItemID == 5)
                        gameObject.SetActive(false);
                }
                break;
            // The limited gift is recognised by IAP cost plus a nonzero AcquireSkipSpanTime; the
            // discount badge shows for every Diamond row except 1 and 2.
            case ShopItemType.Diamond:
                //Diamond表格IAP价格类型只有限时礼包，若已经购买则不显示
                if (Info.CostType.Equals("IAP") && Info.AcquireSkipSpanTime != 0 && Config.isBuyNewplayerGift)
                    gameObject.SetActive(false);
                if (ItemID == 1 || ItemID == 2)
                    AccountObj.SetActive(false);
                else
                    AccountObj.SetActive(true);
                // Only the entry whose index equals ItemID is used, so an ItemID outside 0..7
                // leaves the badge text unchanged.
                for (int i = 0; i < accountArray.Length; i++)
                {
                    if (ItemID == i)
                    {
                        accountText.text = accountArray[i] + "%Off";
                    }
                }
                break;
        }


        // IAP prices have no diamond icon, so the price text is moved to x = 0 while keeping its
        // y.
        if (Info.CostType.Equals("IAP"))
        {
            //价格类型为IAP则不显示钻石图标
            costIcon.gameObject.SetActive(false);
            costText.transform.localPosition = new Vector2(0, costText.transform.localPosition.y);
        }
        if (Info.CostType.Equals("ADS"))
        {
            costButton.image.color = adsColor;
        }

        //设置每个表格对应的按钮图标和功能区图标
        if (Config.MySpriteAltasDic.ContainsKey(Info.CostIcon))
            costIcon.sprite = Config.MySpriteAltasDic[Info.CostIcon];
        // Each sprite is swapped only when its key is in the atlas dictionary; otherwise the
        // prefab's sprite stays.
        if (Config.MySpriteAltasDic.ContainsKey(Info.Icon1))
            icon1.sprite = Config.MySpriteAltasDic[Info.Icon1];
        if (Config.MySpriteAltasDic.ContainsKey(Info.Icon2))
            icon2.sprite = Config.MySpriteAltasDic[Info.Icon2];

    }
    //更新每个Item对应的文本信息
    public void UpdateItemText(ShopBonusAndBoostAndDiamondInfo Info, int languageID)
    {
        // Picks the description from shoptype, cost type, ItemID and AcquireType; any combination
        // not matched below leaves descriptText as it was. Diamond counts are appended to the
        // localized prefix, e.g. prefix + 500.
        adsStr = GameDataMgr.getInst().getLanguageTxt(131);
        switch (shoptype)
        {
            case ShopItemType.Bonus:
                if (Info.CostType.Equals("ADS"))
                {
                    descriptText.text = GameDataMgr.getInst().getLanguageTxt(133);
                }
                else if (Info.CostType.Equals("Diamond"))
                {
                    if (ItemID == 1)
                        descriptText.text = GameDataMgr.getInst().getLanguageTxt(134);
                    if (ItemID == 2)
                        descriptText.text = GameDataMgr.getInst().getLanguageTxt(135);
                }
                break;
            case ShopItemType.Boost:
                if (Info.CostType.Equals("IAP"))
                {
                    descriptText.text = GameDataMgr.getInst().getLanguageTxt(138);
                }
                else if (Info.CostType.Equals("Diamond"))
                {
                    if (Info.AcquireType.Equals("Skip"))
                    {
                        if (ItemID == 1)
                            descriptText.text = GameDataMgr.getInst().getLanguageTxt(139);
                        else if (ItemID == 2)
                            descriptText.text = GameDataMgr.getInst().getLanguageTxt(140);

                    }
                    else if (Info.AcquireType.Equals("Profit"))
                    {
                        descriptText.text = GameDataMgr.getInst().getLanguageTxt(141);
                    }
                }
                break;
            case ShopItemType.Diamond:
                if (Info.CostType.Equals("ADS"))
                {
                    descriptText.text = GameDataMgr.getInst().getLanguageTxt(137) + Info.AcquireDiamondCount;
                }
                else if (Info.CostType.Equals("IAP"))
                {
                    if (Info.AcquireSkipSpanTime != 0)
                    {
                        descriptText.text = GameDataMgr.getInst().getLanguageTxt(136);
                    }
                    else
                    {
                        descriptText.text = GameDataMgr.getInst().getLanguageTxt(137) + Info.AcquireDiamondCount;
                    }
                }
                break;
        }

        // Price text follows the cost type: IAP shows "$" plus Cost, Diamond shows the bare cost,
        // and ADS uses the same countdown-or-adsStr rule as Update.
        if (Info.CostType.Equals("IAP"))
            costText.text = "$" + Info.Cost;
        else if (Info.CostType.Equals("ADS"))
        {
            if (shoptype == ShopItemType.Bonus)
            {
                if (Config._AllBuff["Bonus"] > 0)
                    costText.text = GameMgr.getInst().CDforBonus + "";
                else
                    costText.text = adsStr;
            }

            if (shoptype == ShopItemType.Diamond)
            {
                if (Config._AllBuff["Diamond"] > 0)
                    costText.text = GameMgr.getInst().CDforDiamond + "";
                else
                    costText.text = adsStr;
            }

        }
        else if (Info.CostType.Equals("Diamond"))
            costText.text = "" + Info.Cost;
    }

    /// <summary>
    /// Ignored entirely while an ad is playing, so a second tap cannot start another purchase or
    /// video.
    /// </summary>
    void OnCostButtonClick()
    {
        if (SDKSupervisorDemo._ins.ADSPlaying) return;
        //花钱买内容
        if (shoptype == ShopItemType.Bonus)
        {
            // The loop acts only on the index equal to ItemID. Row 0 is free through a rewarded
            // video; other rows cost Config.BonusInfo[ItemID].Cost diamonds.
            for (int i = 0; i < GameUIMgr.getInst().uiShopPanel.BonusItemList.Count; i++)
            {
                if (ItemID == i && ItemID != 0)
                {

                    //购买礼包的钻石数量判断
                    if (ItemID == 1)
                        PlatformHelper.getInst().GADesignEvent("ShopNormalBouns_Click");
                    else if (ItemID == 2)
                        PlatformHelper.getInst().GADesignEvent("ShopMagicBouns_Click");
                    // A shortfall shows the not-enough popup and returns, which also skips the
                    // cooldown code at the end of the method.
                    if (Config.CurrentDiamond < Config.BonusInfo[i].Cost)
                    {
                        GameUIMgr.getInst().noEnoughTup.OnShow();
                        return;
                    }
                    if (ItemID == 1)
                        PlatformHelper.getInst().GADesignEvent("ShopNormalBouns_Buy");
                    else if (ItemID == 2)
                        PlatformHelper.getInst().GADesignEvent("ShopMagicBouns_Buy");
                    // Diamonds are deducted before BonusButtonListener rolls and grants the
                    // rewards.
                    Config.CurrentDiamond -= (int)Config.BonusInfo[i].Cost;
                    BonusButtonListener();
                    break;
                }
                else if (ItemID == i && ItemID == 0)
                {
                    //免费领取礼包
                    PlatformHelper.getInst().GADesignEvent("ShopFreeBouns_Click");
                    // The rewards are granted only inside the video callback.
                    PlatformHelper.getInst().jhShow(eAdsType.RewardVideo, delegate ()
                    {
                        PlatformHelper.getInst().GADesignEvent("ShopFreeBouns_Ads", 2);

                        BonusButtonListener();
                    });
                    break;
                }


            }
        }
        //买钻石
        else if (shoptype == ShopItemType.Diamond)
        {
            switch (ItemID)
            {
                case 0:
                    //充值限时时礼包
                    PlatformHelper.getInst().GADesignEvent("ShopNewGift_Click");
                    // The limited gift is IAP product 2. On success it adds diamonds, plays the
                    // money animation 0.5 s after the diamond one, and grants offline gold for
                    // AcquireSkipSpanTime. It also sets the flag InitItemInfo uses to keep the row
                    // hidden, and hides the row at once.
                    PurchaseDiamond(2, delegate ()
                    {
                        PlatformHelper.getInst().GADesignEvent("ShopNewGift_Buy");

                        Config.CurrentDiamond += (int)itemInfo.AcquireDiamondCount;

                        PlayDiamondAniamtion();
                        GameMgr.getInst().mLogicScheduler.Schedule(() =>
                        {
                            PlayMoenyAniamtion();
                        }, 0.5f);

                        goldNum = GameMgr.getInst().getOffLineGold((int)itemInfo.AcquireSkipSpanTime);
                        GameMgr.getInst().addGold(goldNum);
                        Config.isBuyNewplayerGift = true;
                        gameObject.SetActive(false);
                    }, delegate ()
                    {
                    });
                    break;
                case 1:
                    //观看视频得免费钻石
                    PlatformHelper.getInst().GADesignEvent("ShopFreeDiamond_Click");
                    // The button stays disabled after the reward until UpdateADSButtonState
                    // re-enables it.
                    PlatformHelper.getInst().jhShow(eAdsType.RewardVideo, delegate ()
                    {
                        PlatformHelper.getInst().GADesignEvent("ShopFreeDiamond_Ads", 2);

                        Config.CurrentDiamond += (int)itemInfo.AcquireDiamondCount;
                        PlayDiamondAniamtion();
                        costButton.interactable = false;
                    });
                    break;
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    PlatformHelper.getInst().GADesignEvent("ShopDiamond" + itemInfo.Cost + "_Click");
                    // The IAP product id is ItemID + 1, e.g. row 4 buys product 5; the analytics
                    // names embed the row's cost.
                    PurchaseDiamond(ItemID + 1, delegate ()
                    {
                        PlatformHelper.getInst().GADesignEvent("ShopDiamond" + itemInfo.Cost + "_Buy");

                        Config.CurrentDiamond += (int)itemInfo.AcquireDiamondCount;
                        PlayDiamondAniamtion();
                    }, delegate ()
                    {
                    });
                    break;
            }
        }
        else if (shoptype == ShopItemType.Boost)
        {
            switch (ItemID)
            {
                case 0:
                    PlatformHelper.getInst().GADesignEvent("NoADS_Click");
                    // Product 1 removes ads; state 1 means success, and only then is the flag set
                    // and the row hidden.
                    PlatformHelper.getInst().purchaser.DoIapPurchase(1, delegate (int state)
                    {
                        if (state == 1)
                        {
                            GameMgr.getInst().isRemoveAds = true;
                            SDKSupervisorDemo._ins.RemoveADS();

                            PlatformHelper.getInst().faceBookEvent("{\"type\":\"purchase\",\"price\":" + itemInfo.Cost + ",\"status\":" + state + "}");
                            gameObject.SetActive(false);
                        }

                    });
                    break;
                case 1:
                case 2:

                    // Skip rows cost diamonds and pay offline gold for the row's
                    // AcquireSkipSpanTime; the event suffix differs by row (1 or 3).
                    if (ItemID == 1)
                        PlatformHelper.getInst().GADesignEvent("ShopSkip1_Click");
                    else if (ItemID == 2)
                        PlatformHelper.getInst().GADesignEvent("ShopSkip3_Click");
                    if (Config.CurrentDiamond < itemInfo.Cost)
                    {
                        GameUIMgr.getInst().noEnoughTup.OnShow();
                        return;
                    }
                    // The money animation starts before the deduction, but both happen in the same
                    // call, so the order is not visible to the player.
                    PlayMoenyAniamtion();
                    if (ItemID == 1)
                        PlatformHelper.getInst().GADesignEvent("ShopSkip1_Buy");
                    else if (ItemID == 2)
                        PlatformHelper.getInst().GADesignEvent("ShopSkip3_Buy");
                    Config.CurrentDiamond -= (int)itemInfo.Cost;
                    goldNum = GameMgr.getInst().getOffLineGold((int)itemInfo.AcquireSkipSpanTime);
                    GameMgr.getInst().addGold(goldNum);
                    break;
                case 3:
                case 4:
                case 5:
                    // Machine rows 3..5 report as events 1..3. They add AcqureProfitNum to
                    // CurrentProfit, refresh sell prices, set their one-time flag and hide the
                    // row.
                    PlatformHelper.getInst().GADesignEvent("ShopMachine" + (ItemID - 2) + "_Click");
                    if (Config.CurrentDiamond < itemInfo.Cost)
                    {
                        GameUIMgr.getInst().noEnoughTup.OnShow();
                        return;
                    }

                    PlayProfitAniamtion();
                    PlatformHelper.getInst().GADesignEvent("ShopMachine" + (ItemID - 2) + "_Buy");
                    Config.CurrentDiamond -= (int)itemInfo.Cost;
                    Config.CurrentProfit = Config.CurrentProfit + itemInfo.AcqureProfitNum;
                    BeltScroll.getInst().updateAllEngineSellPrice();

                    if (ItemID == 3)
                        Config.isBuyBoostProfit1 = true;
                    if (ItemID == 4)
                        Config.isBuyBoostProfit2 = true;
                    if (ItemID == 5)
                        Config.isBuyBoostProfit3 = true;
                    gameObject.SetActive(false);
                    break;
            }
        }

        // Reached by any branch that did not return early. For ADS rows it starts the cooldown
        // buff with TimeCD right after the video is requested, without waiting for its callback.
        if (itemInfo.CostType.Equals("ADS"))
        {
            if (shoptype == ShopItemType.Bonus)
            {
                GameMgr.getInst().AddBuff("Bonus", itemInfo.TimeCD);
                costText.text = GameMgr.getInst().CDforBonus + "";
            }

            if (shoptype == ShopItemType.Diamond)
            {
                GameMgr.getInst().AddBuff("Diamond", itemInfo.TimeCD);
                costText.text = GameMgr.getInst().CDforDiamond + "";
            }
        }
    }
    #region 播放植物或钻石等得到时的动画
    /// <summary>
    /// The three animation helpers fly an icon to the matching top-panel position, then pulse that
    /// icon and refresh the panel's totals.
    /// </summary>
    void PlayDiamondAniamtion()
    {
        GameUIMgr.getInst().PlayDiamondAnimation(GameUIMgr.getInst().uiShopPanel.ReturnTopPanelVec("Diamond"), () =>
        {
            GameUIMgr.getInst().uiShopPanel.PlayerTopIconAnimation("Diamond");
            GameUIMgr.getInst().uiShopPanel.UpdateTopPanelInfo();
        });
    }
    void PlayMoenyAniamtion()
    {
        GameUIMgr.getInst().PlayMoneyAnimation(GameUIMgr.getInst().uiShopPanel.ReturnTopPanelVec("Money"), () =>
        {
            GameUIMgr.getInst().uiShopPanel.PlayerTopIconAnimation("Money");
            GameUIMgr.getInst().uiShopPanel.UpdateTopPanelInfo();
        });
    }
    void PlayProfitAniamtion()
    {
        GameUIMgr.getInst().PlayProfitAnimation(GameUIMgr.getInst().uiShopPanel.ReturnTopPanelVec("Profit"), () =>
        {
            GameUIMgr.getInst().uiShopPanel.PlayerTopIconAnimation("Profit");
            GameUIMgr.getInst().uiShopPanel.UpdateTopPanelInfo();
        });
    }
    #endregion
    //随视频的可播放状态更新按钮的存活状态
    public void UpdateADSButtonState(bool hasVedio)
    {
        // For each type, the button is enabled only when its buff has expired and a video is
        // available; otherwise it is disabled and greyed. Clearing the material removes the grey
        // effect. Boost rows are not affected.
        if (shoptype == ShopItemType.Bonus)
        {
            if (Config._AllBuff["Bonus"] <= 0)
            {
                if (hasVedio)
                {
                    costButton.interactable = true;
                    costButton.image.material = null;
                }
                else
                {
                    costButton.interactable = false;
                    ImageGrey.OnImageGrey(costButton.image);
                }
            }
            else
            {
                costButton.interactable = false;
                ImageGrey.OnImageGrey(costButton.image);
            }
        }
        else if (shoptype == ShopItemType.Diamond)
        {
            if (Config._AllBuff["Diamond"] <= 0 )
            {
                if (hasVedio)
                {
                    costButton.interactable = true;
                    costButton.image.material = null;
                }
                else
                {
                    costButton.interactable = false;
                    ImageGrey.OnImageGrey(costButton.image);
                }
            }
            else
            {
                costButton.interactable = false;
                ImageGrey.OnImageGrey(costButton.image);
            }
        }
    }
    /// <summary>
    /// Resets the award record and GameMgr's roll state, then draws three rewards with
    /// RandomShopBonus(ItemID), each indexing Config.BonusWeightInfo, and finally opens the award
    /// panel.
    /// </summary>
    void BonusButtonListener()
    {
        Config.shopGiftAwardList = new ShopGiftAwardInfo();
        Config.shopGiftAwardList.pestObj = new int[] { -1, -1, -1 };
        Config.shopGiftAwardList.awardPestCount = new int[3];


        GameMgr.getInst().awardTimes = 0;



        GameMgr.getInst().priceFragement = new int[3];
        GameMgr.getInst().randomNum = new int[] { -1, -1, -1 };
        for (int j = 0; j < 3; j++)
        {

            // A Pest result fills the next pest slot, since awardTimes advances only for pests.
            // Skip adds gold and AcquireCount / 86400 to the money tally, e.g. 43200 adds 0.5.
            // Boost adds profit and refreshes sell prices.
            int num = GameMgr.getInst().RandomShopBonus(ItemID);
            if (Config.BonusWeightInfo[num].Type.Equals("Pest"))
            {

                Config.shopGiftAwardList.awardPestCount[GameMgr.getInst().awardTimes] += GameMgr.getInst().SetOutLineFragment((int)Config.BonusWeightInfo[num].AcquireCount);
                Config.shopGiftAwardList.pestObj[GameMgr.getInst().awardTimes] = GameMgr.getInst().randomNum[GameMgr.getInst().awardTimes];
                GameMgr.getInst().awardTimes++;

            }
            else if (Config.BonusWeightInfo[num].Type.Equals("Skip"))
            {
                goldNum = GameMgr.getInst().getOffLineGold((int)Config.BonusWeightInfo[num].AcquireCount);
                GameMgr.getInst().addGold(goldNum);
                Config.shopGiftAwardList.awardMoneyCount += Config.BonusWeightInfo[num].AcquireCount / 86400f;
            }
            else if (Config.BonusWeightInfo[num].Type.Equals("Boost"))
            {
                Config.CurrentProfit += Config.BonusWeightInfo[num].AcquireCount;
                BeltScroll.getInst().updateAllEngineSellPrice();
                Config.shopGiftAwardList.awardProfitCount += Config.BonusWeightInfo[num].AcquireCount;
            }

        }

        GameUIMgr.getInst().uiAwardTipPanel.OnShow();
    }

    /// <summary>
    /// Wraps the IAP call: state 1 runs the finish callback, any other state runs the fail
    /// callback, null callbacks are skipped, and the purchase event is logged either way.
    /// </summary>
    void PurchaseDiamond(int ID, CommonWorkFlow.Callback _FinishCallBack, CommonWorkFlow.Callback _FailCallBack)
    {
        PlatformHelper.getInst().purchaser.DoIapPurchase(ID, delegate (int state)
        {
            if (state == 1)
            {
                if (_FinishCallBack != null)
                    _FinishCallBack();
            }
            else
            {
                if (_FailCallBack != null)
                    _FailCallBack();
            }
            PlatformHelper.getInst().faceBookEvent("{\"type\":\"purchase\",\"price\":" + 7.99 + ",\"status\":" + state + "}");
        });
    }
}
