/*
 * Runs the pest collection screen: a 3-by-4 grid of pest items, a detail panel, an offline-reward
 * panel and a popup for newly gained pests. Init must run after Awake and before any panel opens,
 * because it looks up the panels, loads one icon per pest, spawns the grid and reward items from
 * pools and then wires the buttons that depend on them. OpenFirstPanel refreshes every item from
 * the game manager's pest data and starts a once-per-second refresh of the top bar; exit stops
 * that refresh under the same scheduler key. When the game manager reports offline fragments, the
 * reward panel opens on top, and collecting single or doubled fragments closes it and reopens the
 * grid.
 */
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PestUI : MonoBehaviour
{
    Text moneyText;
    Text diamondText;
    Text profitText;
    GameObject topPanel;
    public Button pestBtn;
    Transform FirstPanel;
    Transform secondPanel;
    Transform ThirdPanel;
    Transform ScrollbarRoot;

    Transform bg;
    Button firstExit;
    [HideInInspector]
    public PestItems[] items = new PestItems[pesetItemNum];
    [HideInInspector]
    public SpawnPool pool;
    [HideInInspector]
    public SpawnPool iPool;

    [HideInInspector]
    public PestOutLinePriceUI[] outItem = new PestOutLinePriceUI[pesetItemNum];
    /// <summary>
    /// Grid offsets used by InitPos: columns sit at x = -250, 0 and 250, and rows at y = 450, 150,
    /// -150 and -450.
    /// </summary>
    const float maxX = 250;
    const float maxY = 450;
    const float minY = 150;
    const int pesetItemNum = 12;
    UnityEngine.UI.Button[] pestItemBtn = new UnityEngine.UI.Button[pesetItemNum];
    [HideInInspector]
    public Sprite[] icons = new Sprite[pesetItemNum];

    /// <summary>
    /// Row count used by the parameterless InitPos and changed on each of its calls.
    /// </summary>
    int countPestId = 0;

    Button collect;
    Button doubleCollect;


    Transform Show;
    HCTweenLocalRotation ShowRoationBg;
    HCTweenScale ShowScaleIcon;
    HCTweenPosition showPosition;
    HCTweenScale CloseShowScaleIcon;
    Image Icon;

    void Awake()
    {
        topPanel = transform.Find("TopPanel").gameObject;

        moneyText = transform.Find("TopPanel/MoneyInfo/Text").GetComponent<UnityEngine.UI.Text>();

        diamondText = transform.Find("TopPanel/DiamondInfo/Text").GetComponent<UnityEngine.UI.Text>();

        profitText = transform.Find("TopPanel/ProfitInfo/Text").GetComponent<UnityEngine.UI.Text>();
    }

    public void Init()
    {
        FirstPanel = transform.Find("FirstPanel");
        secondPanel = transform.Find("secondPanel");
        ThirdPanel = transform.Find("ThirdPanel");
        bg = transform.Find("bg");

        pool = PoolManager.Pools["PestItem"];
        iPool = PoolManager.Pools["outLinePriceItem"];
        firstExit = FirstPanel.Find("exit").GetComponent<Button>();

        collect = ThirdPanel.Find("collectBtn").GetComponent<Button>();
        doubleCollect = ThirdPanel.Find("doubleCollectBtn").GetComponent<Button>();

        Show = transform.Find("Show");
        ShowRoationBg = Show.transform.Find("bg").GetComponent<HCTweenLocalRotation>();
        ShowScaleIcon = Show.transform.Find("Icon").GetComponent<HCTweenScale>();
        Icon = ShowScaleIcon.GetComponent<Image>();
        ScrollbarRoot = ThirdPanel.Find("Scroll View/Viewport/Content");
        showPosition = Show.GetComponent<HCTweenPosition>();
        CloseShowScaleIcon = Show.GetComponent<HCTweenScale>();

        // Icons load before the items are spawned because InitPestInfo passes icons[id] to each
        // new item.
        for (int a = 0; a < pesetItemNum; a++)
        {
            icons[a] = CommonWorkFlow.PPTextureManage.getInstance().LoadAtlasSprite("Icon/pest/PestItem", "quality_" + (a + 1));
        }
        creatPestItem(pesetItemNum);
        // The buttons can only be read once creatPestItem has filled items, and AddListener needs
        // all twelve of them.
        for (int a = 0; a < pesetItemNum; a++)
        {

            pestItemBtn[a] = items[a].GetComponent<Button>();
        }
        AddListener();
        secondPanel.GetComponent<PestIntroduceUI>().Init();
        creatOutLinePriceItem();


        // Sets whether the pest and shop buttons show, based on the highest unlocked engine id.
        PestIsCanOpen(GameMgr.getInst().maxUnlockEngineID);

    }
    public void Collect()
    {
        PlatformHelper.getInst().GADesignEvent("QualityOffline_x1Click");
        // false adds the normal fragment amount; DoubleCollect passes true after a video.
        GameMgr.getInst().AddFragment(false);
        closeThirdPanel();
    }
    public void DoubleCollect()
    {
        //设计事件
        PlatformHelper.getInst().GADesignEvent("QualityOffline_x2Click");


        // Both branches grant doubled fragments and close the panel from a callback: the first
        // runs it when a ready video is shown, and the other hands it to the loading-ads panel.
        if (PlatformHelper.getInst().jhIsReady(AdType.VIDEO))
        {
            PlatformHelper.getInst().jhShow(AdType.VIDEO, () =>
            {
                //设计事件
                PlatformHelper.getInst().GADesignEvent("QualityOffline_x2Ads", AdType.VIDEO);

                GameMgr.getInst().AddFragment(true);
                closeThirdPanel();
            });
        }
        else
        {
            GameUIMgr.getInst().loadingAdsPanel.gameObject.SetActive(true);
            GameUIMgr.getInst().loadingAdsPanel._callback = () =>
            {
                //设计事件
                PlatformHelper.getInst().GADesignEvent("QualityOffline_x2Ads", AdType.VIDEO);

                GameMgr.getInst().AddFragment(true);
                closeThirdPanel();
            };
        }
    }

    /// <summary>
    /// Both buttons appear only when the new-function flag is set and num is at least 4; for
    /// example, num 3 hides them even with the flag on.
    /// </summary>
    public void PestIsCanOpen(int num = 0)
    {
        if (ArchiveMgr.getInst().isNewFunction)
        {
            if (num >= 4)
            {
                pestBtn.gameObject.SetActive(true);
                GameUIMgr.getInst().eventUI.ShopButton.gameObject.SetActive(true);
            }
            else
            {
                pestBtn.gameObject.SetActive(false);
                GameUIMgr.getInst().eventUI.ShopButton.gameObject.SetActive(false);
            }
        }
        else
        {
            pestBtn.gameObject.SetActive(false);
            GameUIMgr.getInst().eventUI.ShopButton.gameObject.SetActive(false);
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
    }

    /// <summary>
    /// itemNum must not exceed the length of items, which is 12.
    /// </summary>
    public void creatPestItem(int itemNum)
    {
        PrefabPool prefabPool = new PrefabPool(Resources.Load<Transform>("Prefabs/UI/PestItem"));

        // Items are spawned only when Contains reports the new PrefabPool absent from the pool's
        // option list.
        if (!pool._perPrefabPoolOptions.Contains(prefabPool))
        {
            prefabPool.prefab.name = "PestItem";
            pool._perPrefabPoolOptions.Add(prefabPool);
            pool.CreatePrefabPool(pool._perPrefabPoolOptions[pool._perPrefabPoolOptions.Count - 1]);
            for (int a = 0; a < itemNum; a++)
            {
                Transform trans = pool.Spawn("PestItem");
                trans.SetParent(FirstPanel);
                items[a] = trans.GetComponent<PestItems>();
                items[a].Init();
                // InitPos numbers grid cells from 1, so a + 1 is passed.
                InitPos(trans, a + 1);
                InitPestInfo(a);
            }
        }
    }

    /// <summary>
    /// Reward rows are spawned hidden; OpenOutLinePriceItem and OpenThirdPanel show and fill them
    /// later.
    /// </summary>
    public void creatOutLinePriceItem()
    {
        PrefabPool prefabPool = new PrefabPool(Resources.Load<Transform>("Prefabs/UI/outLinePriceItem"));

        if (!iPool._perPrefabPoolOptions.Contains(prefabPool))
        {
            prefabPool.prefab.name = "outLinePriceItem";
            iPool._perPrefabPoolOptions.Add(prefabPool);
            iPool.CreatePrefabPool(iPool._perPrefabPoolOptions[iPool._perPrefabPoolOptions.Count - 1]);
            for (int a = 0; a < pesetItemNum; a++)
            {
                Transform trans = iPool.Spawn("outLinePriceItem");
                outItem[a] = trans.GetComponent<PestOutLinePriceUI>();
                outItem[a].Init();
                outItem[a].gameObject.SetActive(false);


            }
        }
    }

    /// <summary>
    /// Shows the first count rows, so count 3 activates rows 0 to 2. With isopen false it then
    /// hides all twelve, which is how closeThirdPanel passes count 0 to clear the list.
    /// </summary>
    public void OpenOutLinePriceItem(int count = 0, bool isopen = true)
    {
        for (int a = 0; a < count; a++)
        {
            outItem[a].gameObject.SetActive(true);
        }

        if (!isopen)
        {
            for (int a = 0; a < pesetItemNum; a++)
            {
                outItem[a].gameObject.SetActive(false);
            }
        }
    }

    public void AddListener()
    {
        firstExit.onClick.AddListener(exit);
        pestBtn.onClick.AddListener(() =>
        {
            PlatformHelper.getInst().GADesignEvent("Quality_Click");
            PlatformHelper.getInst().GADesignEvent("Quality_Appear");
            GameUIMgr.getInst().pestUI.OpenFirstPanel();

        });

        collect.onClick.AddListener(Collect);
        doubleCollect.onClick.AddListener(DoubleCollect);
        // Each item button opens the detail panel for its own fixed index.
        pestItemBtn[0].onClick.AddListener(() =>
        {
            OpenSecondPanel(0);
        });
        pestItemBtn[1].onClick.AddListener(() =>
        {
            OpenSecondPanel(1);
        });
        pestItemBtn[2].onClick.AddListener(() =>
        {
            OpenSecondPanel(2);
        });
        pestItemBtn[3].onClick.AddListener(() =>
        {
            OpenSecondPanel(3);
        });
        pestItemBtn[4].onClick.AddListener(() =>
        {
            OpenSecondPanel(4);
        });
        pestItemBtn[5].onClick.AddListener(() =>
        {
            OpenSecondPanel(5);
        });
        pestItemBtn[6].onClick.AddListener(() =>
        {
            OpenSecondPanel(6);
        });
        pestItemBtn[7].onClick.AddListener(() =>
        {
            OpenSecondPanel(7);
        });
        pestItemBtn[8].onClick.AddListener(() =>
        {
            OpenSecondPanel(8);
        });
        pestItemBtn[9].onClick.AddListener(() =>
        {
            OpenSecondPanel(9);
        });
        pestItemBtn[10].onClick.AddListener(() =>
        {
            OpenSecondPanel(10);
        });
        pestItemBtn[11].onClick.AddListener(() =>
        {
            OpenSecondPanel(11);
        });
    }

    /// <summary>
    /// Fills one item with its icon, id, held fragments, fragments needed for the next level and
    /// current level.
    /// </summary>
    public void InitPestInfo(int id)
    {
        items[id].SetItemInfo(icons[id], id, GameMgr.getInst().getPestInfo(id).Fragment,
            GameMgr.getInst().GetLvUpNeedfragment(id), GameMgr.getInst().getPestInfo(id).level);

    }

    /// <summary>
    /// Places cell ids 1 to 12 row by row in the 3-by-4 grid. For example, id 5 goes to row 2,
    /// column 2, which is (0, 150), and id 10 goes to (-250, -450). Any other id leaves the
    /// position unchanged.
    /// </summary>
    public void InitPos(Transform tr, int id)
    {
        switch (id)
        {
            case 1:
                tr.localPosition = new Vector2(-maxX, maxY);
                break;
            case 2:
                tr.localPosition = new Vector2(0, maxY);
                break;
            case 3:
                tr.localPosition = new Vector2(maxX, maxY);
                break;
            case 4:
                tr.localPosition = new Vector2(-maxX, minY);
                break;
            case 5:
                tr.localPosition = new Vector2(0, minY);
                break;
            case 6:
                tr.localPosition = new Vector2(maxX, minY);
                break;
            case 7:
                tr.localPosition = new Vector2(-maxX, -minY);
                break;
            case 8:
                tr.localPosition = new Vector2(0, -minY);
                break;
            case 9:
                tr.localPosition = new Vector2(maxX, -minY);
                break;
            case 10:
                tr.localPosition = new Vector2(-maxX, -maxY);
                break;
            case 11:
                tr.localPosition = new Vector2(0, -maxY);
                break;
            case 12:
                tr.localPosition = new Vector2(maxX, -maxY);
                break;
        }
    }

    public void exit()
    {
        // Stops the one-second loop that LoopUpdateTopPanelInfo schedules under this key.
        GameMgr.getInst().mLogicScheduler.UnSchedule("LoopUpdateTopPanelInfo");
        topPanel.SetActive(false);
        bg.gameObject.SetActive(false);
        FirstPanel.gameObject.SetActive(false);
        secondPanel.gameObject.SetActive(false);
        ThirdPanel.gameObject.SetActive(false);
        OpenItems(false);
    }

    public void OpenFirstPanel()
    {

        topPanel.SetActive(true);
        LoopUpdateTopPanelInfo();
        bg.gameObject.SetActive(true);
        FirstPanel.gameObject.SetActive(true);
        for (int a = 0; a < pesetItemNum; a++)
        {
            // Every item is reset and filled again so the grid reflects fragments and levels
            // gained since the last open.
            items[a].Init();
            InitPestInfo(a);
        }
        if (secondPanel.gameObject.activeSelf)
        {
            secondPanel.gameObject.SetActive(false);
        }
        OpenItems(true);
        // A positive value is used both as the number of reward rows to show and as the signal to
        // open the reward panel.
        int num = GameMgr.getInst().GetOfflineId();
        if (num > 0)
        {
            OpenOutLinePriceItem(num);
            OpenThirdPanel();
        }
    }

    public void OpenItems(bool isOpen)
    {
        for (int a = 0; a < pesetItemNum; a++)
        {
            items[a].gameObject.SetActive(isOpen);
        }
    }

    /// <summary>
    /// Pests with level 0 and no fragments are treated as not yet found, so clicking them does
    /// nothing.
    /// </summary>
    public void OpenSecondPanel(int id)
    {
        PestInfo info = GameMgr.getInst().getPestInfo(id);
        if (info.level == 0 && info.Fragment == 0)
        {
            return;
        }
        secondPanel.gameObject.SetActive(true);
        PestIntroduceUI pestsecond = secondPanel.GetComponent<PestIntroduceUI>();
        pestsecond.Open(id);
    }

    public void OpenThirdPanel()
    {
        ThirdPanel.gameObject.SetActive(true);
        //设计事件:弹出界面(离线收集)的次数
        PlatformHelper.getInst().GADesignEvent("QualityOffline_Appear");
        // num only advances for pests with pending fragments, so the filled rows are packed from
        // index 0 with no gaps; for example, fragments on pests 2 and 7 fill rows 0 and 1.
        int num = 0;
        for (int a = 0; a < pesetItemNum; a++)
        {
            PestInfo info = GameMgr.getInst().getPestInfo(a);
            int fragment = info.tempFragment;

            if (fragment != 0)
            {
                InitPos();
                outItem[num].Open(fragment, a);
                num++;
            }
        }
    }

    /// <summary>
    /// Hides and clears the reward rows, then reopens the grid so it shows the newly added
    /// fragments.
    /// </summary>
    public void closeThirdPanel()
    {
        ThirdPanel.gameObject.SetActive(false);
        OpenOutLinePriceItem(0, false);
        OpenFirstPanel();
    }

    public void InitPos()
    {
        if (countPestId > 4)
        {
            countPestId = 4;
        }
        else
        {
            countPestId = pesetItemNum;
        }
        // Rows are stacked 150 units apart starting from y = 470, so row 0 sits at 470, row 1 at
        // 320 and row 3 at 20.
        for (int a = 0; a < countPestId; a++)
        {
            outItem[a].transform.SetParent(ScrollbarRoot);
            outItem[a].transform.SetAsLastSibling();
            outItem[a].transform.localScale = Vector2.one;
            outItem[a].transform.localPosition = new Vector2(0, 470 - 150 * a); //150为每个Item的距离
        }
    }

    /// <summary>
    /// Pauses the closing tweens and resets position and scale so a popup can restart cleanly while
    /// an earlier one is still closing.
    /// </summary>
    public void OpenGetNewItem(int id)
    {
        CloseShowScaleIcon.HctStatePause();
        showPosition.HctStatePause();
        Show.transform.localPosition = Vector2.zero;
        Show.transform.localScale = Vector2.one;
        Show.gameObject.SetActive(true);
        Icon.sprite = icons[id];
        Icon.SetNativeSize();
        ShowRoationBg.PlayForward();
        ShowScaleIcon.PlayForward();
        // The string form of StartCoroutine relies on the name matching the CloseNewItem method
        // exactly.
        StartCoroutine("CloseNewItem");
    }

    /// <summary>
    /// Keeps the popup up for two seconds, then plays the shrink and move tweens, and hides it once
    /// the position tween reports completion.
    /// </summary>
    IEnumerator CloseNewItem()
    {
        yield return new WaitForSeconds(2f);
        CloseShowScaleIcon.PlayForward();
        showPosition.PlayForward();
        showPosition.OnComplete = (() =>
        {
            showPosition.PlayForward();
            showPosition.OnComplete = null;
            Show.gameObject.SetActive(false);
        });
    }

    public void UpdateTopPanelInfo()
    {
        moneyText.text = "$" + GameMgr.getInst().getUnitMorePointString(GameMgr.getInst().gold, 3);
        diamondText.text = Config.CurrentDiamond.ToString();
        // Shows the total profit bonus as a percentage: (1 + base + fragment + engine) × 100, so
        // 0.2, 0.1 and 0 give 130%.
        profitText.text = ((1f + (Config.CurrentProfit + GameMgr.getInst().GetFragmentProfit() + GameMgr.getInst().GetEnginProfit())) * 100.0f).ToString() + "%";
    }
    /// <summary>
    /// Refreshes the top bar and schedules itself again in one second, so it keeps running until
    /// exit unschedules the key.
    /// </summary>
    void LoopUpdateTopPanelInfo()
    {
        UpdateTopPanelInfo();
        GameMgr.getInst().mLogicScheduler.Schedule(LoopUpdateTopPanelInfo, 1f, key: "LoopUpdateTopPanelInfo");
    }
}
