/*
 * Shows a summary of the shop gift in Config.shopGiftAwardList, using three fixed rows. OnShow
 * hides every row, then fills them in order: pests of a shared type merged into one count, then
 * the other pests, then money days, then the profit boost. The panel is shown by moving it to the
 * origin and hidden by moving it 5000 units away. The sure button is ignored while the open
 * animation plays and refreshes the shop's top panel before hiding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIAwartTipPanel : MonoBehaviour {
    Text titleText;
    Button sureButton;
    /// <summary>
    /// Parallel arrays indexed by row: 0 is set up from PestInfo, 1 from MoneyInfo and 2 from
    /// ProfitInfo. OnShow fills them in its own order, whatever those names say.
    /// </summary>
    GameObject[] itemInfo;
    Image[] ItemIcon;
    Text[] itemText;
    int itemCount;


    /// <summary>
    /// Indices into the gift's pest arrays, filled fresh in each OnShow.
    /// </summary>
    List<int> pestSimilarObj = new List<int>();
    List<int> pestDifferentObj = new List<int>();

    int pestCount1;

    Animation awardTipAnimation;

    void Awake()
    {

        awardTipAnimation = GetComponent<Animation>();
        titleText = transform.Find("TitleText").GetComponent<Text>();
        sureButton = transform.Find("SureButton").GetComponent<Button>();
        itemInfo = new GameObject[3];
        ItemIcon = new Image[3];
        itemText = new Text[3];
        itemInfo[0] = transform.Find("Content/PestInfo").gameObject;
        ItemIcon[0] = itemInfo[0].transform.Find("Icon").GetComponent<Image>();
        itemText[0] = itemInfo[0].transform.Find("Text").GetComponent<Text>();
        itemInfo[1] = transform.Find("Content/MoneyInfo").gameObject;
        ItemIcon[1] = itemInfo[1].transform.Find("Icon").GetComponent<Image>();
        itemText[1] = itemInfo[1].transform.Find("Text").GetComponent<Text>();
        itemInfo[2] = transform.Find("Content/ProfitInfo").gameObject;
        ItemIcon[2] = itemInfo[2].transform.Find("Icon").GetComponent<Image>();
        itemText[2] = itemInfo[2].transform.Find("Text").GetComponent<Text>();

        sureButton.onClick.AddListener(delegate ()
       {
            // Closing is blocked until the open animation finishes.
            if (awardTipAnimation.isPlaying)
            {
                return;
            }
            GameUIMgr.getInst().uiShopPanel.UpdateTopPanelInfo();
           transform.localPosition = Vector2.one * 5000;
       });
    }

    public void OnShow()
    {
        awardTipAnimation.Play();
        titleText.text = GameDataMgr.getInst().getLanguageTxt(144);
        transform.localPosition = Vector2.zero;
        itemCount = 0;

        pestCount1 = 0;

        // New lists each time, so indices from an earlier show never carry over.
        pestSimilarObj = new List<int>();
        pestDifferentObj = new List<int>();

        for (int i = 0; i < itemInfo.Length; i++)
        {
            itemInfo[i].SetActive(false);
        }

        // For each index with a positive count, compares its pest type with every later index.
        // Equal types put both into pestSimilarObj and different types put both into
        // pestDifferentObj. For example, types [4,4,7] with counts [2,3,1] give similar {0,1} and
        // different {0,2,1}.
        for (int i = 0; i < Config.shopGiftAwardList.awardPestCount.Length; i++)
        {
            if (Config.shopGiftAwardList.awardPestCount[i] > 0)
            {
                for (int j = i + 1; j < Config.shopGiftAwardList.awardPestCount.Length; j++)
                {
                    if (Config.shopGiftAwardList.pestObj[i] == Config.shopGiftAwardList.pestObj[j])
                    {
                        if (!pestSimilarObj.Contains(i))
                        {
                            pestSimilarObj.Add(i);
                        }
                        if (!pestSimilarObj.Contains(j))
                        {
                            pestSimilarObj.Add(j);
                        }
                    }
                    else
                    {
                        if (!pestDifferentObj.Contains(i))
                        {
                            pestDifferentObj.Add(i);
                        }
                        if (!pestDifferentObj.Contains(j))
                        {
                            pestDifferentObj.Add(j);
                        }
                    }
                }
            }
        }

        //相异的pest中存在相同的pest就整合
        for (int i = 0; i < pestDifferentObj.Count; i++)
        {
            // Removing at i and stepping back keeps the next element from being skipped; the
            // example above leaves different {2}.
            if (pestSimilarObj.Contains(pestDifferentObj[i]))
            {
                pestDifferentObj.RemoveAt(i);
                i--;
            }
        }

        //先整合相同的pest
        if (pestSimilarObj.Count > 0)
        {
			// Sums the counts of every similar index under the icon of the first one; a type of -1
			// gives no row. In the example this shows type 4 with "X5".
			if(Config.shopGiftAwardList.pestObj[pestSimilarObj[0]] != -1)
			{
	            itemInfo[itemCount].SetActive(true);
	            ItemIcon[itemCount].sprite = GameUIMgr.getInst().pestSprites[Config.shopGiftAwardList.pestObj[pestSimilarObj[0]]];
	            for (int i = 0; i < pestSimilarObj.Count; i++)
	            {
	                pestCount1 += Config.shopGiftAwardList.awardPestCount[pestSimilarObj[i]];
	            }
	            itemText[itemCount].text = "X" + pestCount1;
	            itemCount++;
			}
        }

        //添加相异的pest
        if (pestDifferentObj.Count > 0)
        {
            for (int i = 0; i < pestDifferentObj.Count; i++)
            {
                // Each remaining pest gets its own row unless its type is -1.
                if (Config.shopGiftAwardList.pestObj[pestDifferentObj[i]] != -1)
                {
                    itemInfo[itemCount].SetActive(true);
                    ItemIcon[itemCount].sprite = GameUIMgr.getInst().pestSprites[Config.shopGiftAwardList.pestObj[pestDifferentObj[i]]];
                    itemText[itemCount].text = "X" + Config.shopGiftAwardList.awardPestCount[pestDifferentObj[i]];
                    itemCount++;
                }
            }
        }



        //最后加金币和工作效率加成
        if (Config.shopGiftAwardList.awardMoneyCount != 0)
        {
            itemInfo[itemCount].SetActive(true);
            // A count of exactly 1 uses the Shop_Item4 sprite and any other nonzero count uses
            // Shop_Item5; 3 shows "3day".
            if (Config.shopGiftAwardList.awardMoneyCount == 1)
            {
                ItemIcon[itemCount].sprite = Config.MySpriteAltasDic["Shop_Item4"];
            }
            else
            {
                ItemIcon[itemCount].sprite = Config.MySpriteAltasDic["Shop_Item5"];
            }
            itemText[itemCount].text = Config.shopGiftAwardList.awardMoneyCount + "day";
            itemCount++;
        }

        if (Config.shopGiftAwardList.awardProfitCount != 0)
        {
            itemInfo[itemCount].SetActive(true);
            ItemIcon[itemCount].sprite = GameUIMgr.getInst().boostSprite;
            // The fraction is shown as a percentage, so 0.5 shows "+50%".
            itemText[itemCount].text = "+" + Config.shopGiftAwardList.awardProfitCount*100 + "%";
            itemCount++;
        }
    }
}
