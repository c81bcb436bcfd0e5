/*
 * Runs one upgrade row for an engine id and upgrade type. It shows the current value and the price
 * of one level, and after a single buy it offers a button that buys several affordable levels at
 * once. initUI subscribes to the manager's beltUpBtnEvent, and each single buy raises that event
 * so every other row hides its multi-level button. updateUI refreshes the price, the colours and
 * the multi button after the level or money changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class OneUpUI : MonoBehaviour {

    private BeltUpType type;
    public Button upBtn;
    public Image upIconImg;

    public Button upBtnMore;
    private EngineUI parentClass;
    public Text outTxt;
    public Transform outIcon;
    public Text priceTxt;
    public Text priceMoreTxt;
    public Text priceMoreNumTxt;
    private int upNum;
    /// <summary>
    /// These are the prices the click handlers pass to upGradeEngine; updateUI and updateUpMoreUI
    /// refresh them, so a click spends the amount last shown.
    /// </summary>
    private BigInteger oneUpGold;
    private BigInteger moreUpGold;

    private int lv;
    private int id;
    private int maxLv = 100;
    private bool canUpdate;
    private Vector2 outIconOriPos;

	private void Awake ()
    {
        outIconOriPos = outIcon.GetComponent<RectTransform>().anchoredPosition;
    }
	private void Start () {
		
	}
	private void OnDestroy ()
    {
        // The manager outlives the rows, so each row takes its handler off when it goes.
        GameMgr.getInst().beltUpBtnEvent -= receiveEvent;
    }
	/// <summary>
	/// Each call adds one event handler and one listener per button.
	/// </summary>
	public void initUI(int id,int lv, BeltUpType type, EngineUI parentClass)
    {
        GameMgr.getInst().beltUpBtnEvent += receiveEvent;
        this.parentClass = parentClass;
        this.id = id;
        this.lv = lv;
        this.type = type;
        upBtn.onClick.AddListener(() =>
        {
            GameMgr.getInst().upGradeEngine(id, type, 1, oneUpGold);
            GameMgr.getInst().sendBeltUpBtnEvent(id, type);
            // Shows this row's multi button after the event has hidden it on the other rows.
            showMoreUpBtn(true);
            if (GameMgr.getInst().guideIndex == 1 && type == BeltUpType.beltSpeed && id == 1
                && GameUIMgr.getInst().guide.isGuiding())
            {
                GameUIMgr.getInst().guide.removeGuide();
                PlatformHelper.getInst().GADesignEvent("Guide_LineLvUp");
            }

        });
        upBtnMore.onClick.AddListener(() =>
        {
            GameMgr.getInst().upGradeEngine(id, type, upNum, moreUpGold);
        });
        showMoreUpBtn(false);
        updateUI(lv);
    }
    public void updateUI(int lv, string otherData = "")
    {
        // For productivity the value comes from otherData, so "120" shows "120/Min"; other types
        // show the level.
        this.lv = lv;
        if (type == BeltUpType.productivity)
        {
            outTxt.text = otherData + "/Min";
        }
        else
        {
            outTxt.text = lv + "";
        }
        
        
        // At maxLv the row locks with no price and a greyed icon, and the rest of the method is
        // skipped.
        if (this.lv >= maxLv)
        {
            if (upBtnMore.IsActive())
                showMoreUpBtn(false);
            upBtn.interactable = false;
            priceTxt.text = "Max";
            priceTxt.color = new Color(0.2941176f, 0.2941176f, 0.2941176f);
            ImageGrey.OnImageGrey(upIconImg);
            return;
        }
        oneUpGold = GameMgr.getInst().getBeltUpNeedGold(id, type, lv);
        priceTxt.text = "$" + GameMgr.getInst().getUnitOnePointString(oneUpGold);

        if (GameMgr.getInst().canBuy(oneUpGold))
        {
            // Guide step 2 is created only for engine 1's speed row at guide index 1, and
            // isGuiding keeps it from being created again.
            if (GameMgr.getInst().guideIndex == 1 && type == BeltUpType.beltSpeed && id == 1 && !GameUIMgr.getInst().guide.isGuiding())
            {
                GameUIMgr.getInst().guide.createGuide(2, transform.parent.parent.parent);
            }
            upBtn.interactable = true;
            priceTxt.color = new Color(0.2980392f, 0.4823529f, 0.2313726f);
            upIconImg.material = null;
        }
        else
        {
                upBtn.interactable = false;
            priceTxt.color = new Color(0.2941176f, 0.2941176f, 0.2941176f);
            ImageGrey.OnImageGrey(upIconImg);
        }

        if (upBtnMore.IsActive())
        {
            updateUpMoreUI();
        }
    }


    public void upGradeByAds()
    {
        if (isMaxLv())
            return;
        // Counts up to three levels without passing maxLv, so level 98 with maxLv 100 gives 2; the
        // price passed is 0.
        int num = 0;
        for (int i = 0; i < 3; i++)
        {
            if (lv + i >= maxLv)
                break;
            num++;
        }
        GameMgr.getInst().upGradeEngine(id, type, num, 0);

    }
    public void showMoreUpBtn(bool show)
    {
        if (show)
        {
            upBtnMore.gameObject.SetActive(true);
            outIcon.GetComponent<RectTransform>().anchoredPosition = outIconOriPos;
            updateUpMoreUI();
        }
        else
        {
            // Hiding shifts the icon 40 down only when the button was visible, so repeated hides
            // don't move it further.
            if (upBtnMore.IsActive())
            {
                upBtnMore.gameObject.SetActive(false);
                outIcon.GetComponent<RectTransform>().anchoredPosition = outIconOriPos - new Vector2(0,40);
            }
        }
    }

    private void updateUpMoreUI()
    {
        upNum = 0;
        moreUpGold = 0;
        // Sums up to ten levels from the current one; a level counts only if the running total
        // plus its price is affordable, and one that doesn't fit is skipped while later ones are
        // still tried.
        for (int i = 0; i < 10; i++)
        {
            if (lv + i >= maxLv)
                break;
            BigInteger goldIcs = GameMgr.getInst().getBeltUpNeedGold(id, type, lv + i);
            if(GameMgr.getInst().canBuy(moreUpGold+goldIcs))
            {
                upNum++;
                moreUpGold += goldIcs;
            }
        }
        
        // With fewer than three levels the button is hidden; this also runs inside
        // showMoreUpBtn(true), so a button just shown can vanish at once.
        if (upNum < 3)
        {
            showMoreUpBtn(false);
        }
        else
        {
            priceMoreTxt.text = "$" + GameMgr.getInst().getUnitOnePointString(moreUpGold);
            priceMoreNumTxt.text = "" + upNum;
        }

    }
    /// <summary>
    /// The multi button stays only on the row whose id and type both match the event.
    /// </summary>
    private void receiveEvent(int id, BeltUpType type)
    {
        if (id != this.id)
        {
            showMoreUpBtn(false);
        }
        else
        {
            if (type != this.type)
            {
                showMoreUpBtn(false);
            }
        }
    }

    public bool isMaxLv()
    {
        if (lv >= maxLv)
            return true;
        return false;
    }
}
