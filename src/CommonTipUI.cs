/*
 * Runs one reusable reward and notice popup. openTip sets the tip type, tipInt, tipStr and the
 * callback, fills the message, gold and icon for that type, and plays a scale-in. The plain claim
 * button may show an interstitial ad, the second button doubles the gold through a rewarded video,
 * and the VIP button applies a subscriber multiplier. Each button reports an integer code to the
 * callback, adds gold through GameMgr, and hides the popup. While the popup is shown it follows
 * subscription changes to swap the button set, and it checks every second whether a rewarded video
 * is ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CommonTipUI : BaseUI
{
	Transform txtTr;
	Text titleTxt;
	Text msgTxt;
	Image iconImg;
	Text sureTxt;
	Text sureTxt2;
	Text earnTxt;
	Text btnEarnTxt;
	Text btnEarnTxt2;
	Text btnEarnLabelTxt;
	Text btnEarnLabelTxt2;

	Transform btnEarn;
	Transform btnEarn2;
	Transform btnEarnBg;
	Transform btnEarnBg2;
	Transform btnEarnBgVip;
	Transform btnEarnVip;
	Vector3 oriPos;
	Vector3 oriScale;
	/// <summary>
	/// Caller's callback, set by openTip; button handlers pass it integer codes, and the loading
	/// panel passes its own state values.
	/// </summary>
	Action<int> callBack;

	/// <summary>
	/// Base reward computed from tipInt by the show methods; the video and VIP paths multiply it.
	/// </summary>
	BigInteger goldNum;

	TipType curTipType;
	[HideInInspector] public bool havaTip;
	int tipInt;
	string tipStr;

	/// <summary>
	/// Set for notice-only tips, where the first button just reports 0 and closes without adding
	/// gold.
	/// </summary>
	bool onlyTip = false;

	Transform tip;


	private void Awake()
	{
		tip = transform.Find("tip");
		titleTxt = tip.Find("titleTxt").GetComponent<Text>();
		msgTxt = tip.Find("msgTxt").GetComponent<Text>();
		earnTxt = tip.Find("earnTxt").GetComponent<Text>();

		btnEarn = tip.Find("sureButton");
		btnEarn2 = tip.Find("sureButton2");
		btnEarnVip = tip.Find("sureButtonVIP");
		btnEarn.GetComponent<Button>().onClick.AddListener(() => {
			if (onlyTip)
			{
				callBack(0);
				StartCoroutine(close());
				return;
			}
			
			callBack(11);
			if (curTipType == TipType.eventStatueTip)
			{
				GameMgr.getInst().addGold(goldNum, false);
				callBack(0);				
			}
			else if (curTipType != TipType.lvUpTip && GameDataUtils.getCurDayTotalSeconds() - GameMgr.getInst().preInterstitialAdsTimes >= 90)
			{
				if (PlatformHelper.getInst().jhIsReady(eAdsType.Interstitial) && !GameMgr.getInst().hasRemoveAds())
				{
					// Gold is added and the ad timestamp reset inside the ad's completion
					// callback.
					PlatformHelper.getInst().jhShow(eAdsType.Interstitial, () => {
						GameMgr.getInst().addGold(goldNum, curTipType == TipType.offLineTip);
						callBack(2);
						GameMgr.getInst().preInterstitialAdsTimes = GameDataUtils.getCurDayTotalSeconds();
					});
				}
				else
				{
					GameMgr.getInst().addGold(goldNum, curTipType == TipType.offLineTip);
					callBack(1);
				}
			}
			else
			{
				GameMgr.getInst().addGold(goldNum, curTipType == TipType.offLineTip);
				callBack(1);
			}
			StartCoroutine(close());
		});

		btnEarn2.GetComponent<Button>().onClick.AddListener(() => {
			callBack(12);
			if (curTipType == TipType.offLineTip)
			{
				// For offline tips with no video ready, the loading panel gets callbacks; its
				// completion callback adds double gold and hides this popup directly, without
				// going through close.
				if (PlatformHelper.getInst().jhIsReady(eAdsType.RewardVideo))
				{
					ADSButtonListener();
				}
				else
				{
					GameUIMgr.getInst().loadingAdsPanel.gameObject.SetActive(true);
					GameUIMgr.getInst().loadingAdsPanel.GACallBack = (int state) => {
						callBack(state);
					};
					GameUIMgr.getInst().loadingAdsPanel._callback = () => {
						GameMgr.getInst().addGold(goldNum * 2, curTipType == TipType.offLineTip);
						GameUIMgr.getInst().isInOfflinePanel = false;
						havaTip = false;
						gameObject.SetActive(false);
					};
				}
			}
			else
			{
				ADSButtonListener();
			}
		});

		btnEarnVip.GetComponent<Button>().onClick.AddListener(() => {
			callBack(5);
			// The VIP reward is 3x for offline tips and 2x for all others, matching the label
			// built in updateGoldTxt.
			GameMgr.getInst().addGold(goldNum * (curTipType == TipType.offLineTip ? 3 : 2), curTipType == TipType.offLineTip);
			StartCoroutine(close());
		});

		btnEarnLabelTxt = btnEarn.Find("Text").GetComponent<Text>();
		btnEarnLabelTxt2 = btnEarn2.Find("Text").GetComponent<Text>();

        // These resolve to the same "Text" children as the two label fields above.
        btnEarnTxt = btnEarn.Find("Text").GetComponent<Text>();
		btnEarnTxt2 = btnEarn2.Find("Text").GetComponent<Text>();

		btnEarnBg = btnEarn.Find("earnbg");
		btnEarnBg2 = btnEarn2.Find("earnbg");
		btnEarnBgVip = btnEarnVip.Find("earnbg");
		iconImg = tip.Find("icon").GetComponent<Image>();
		oriScale = tip.localScale;
		oriPos = tip.GetComponent<RectTransform>().anchoredPosition;
		
	}

	void ADSButtonListener() 
	{
		if (PlatformHelper.getInst().jhIsReady(eAdsType.RewardVideo))
		{
			PlatformHelper.getInst().jhShow(eAdsType.RewardVideo, () => {
				callBack(3);
				GameMgr.getInst().addGold(goldNum * 2, curTipType == TipType.offLineTip);
				StartCoroutine(close());
			});
		}

	}

	/// <summary>
	/// Enabled means white text and the material cleared; disabled means text greyed to 75/255 and
	/// the image greyed through ImageGrey.
	/// </summary>
	void setInteractableEarnBtn2(bool b) {
		btnEarn2.GetComponent<Button>().interactable = b;
        if (b) {
            btnEarn2.Find("Text").GetComponent<Text>().color = new Color(1, 1, 1);
            btnEarn2.Find("Image").GetComponent<Image>().material = null;
        } else {
            btnEarn2.Find("Text").GetComponent<Text>().color = new Color(75.0f / 255.0f,75.0f / 255.0f,75.0f / 255.0f);
            ImageGrey.OnImageGrey(btnEarn2.Find("Image").GetComponent<Image>());
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();
		// Added on enable and removed on disable, so gold and button refreshes follow subscription
		// changes only while the popup is shown.
		GameMgr.getInst().subscriptionEvent += updateGoldTxt;
		// Offline tips keep the double button usable because their handler falls back to the
		// loading panel when no video is ready.
		if (curTipType != TipType.offLineTip)
		{
			StartCoroutine(checkAds());
		}
		else
		{
			setInteractableEarnBtn2(true);
		}
	}

	public override void OnDisable()
	{
		GameMgr.getInst().subscriptionEvent -= updateGoldTxt;
		// base.OnDisable runs 0.2 seconds later through a DOTween sequence.
		DOTween.Sequence().AppendInterval(0.2f).AppendCallback(() => {
			base.OnDisable();
		});
	}

	public void openTip(TipType tipType, Action<int> callBack, int tipInt = 0, string tipStr = "")
	{
		havaTip = true;
		onlyTip = false;
		// curTipType is set before activation because SetActive(true) runs OnEnable, which reads
		// it.
		curTipType = tipType;
		this.gameObject.SetActive(true);
		btnEarn2.gameObject.SetActive(true);
		btnEarnBg.gameObject.SetActive(true);
		btnEarn.gameObject.SetActive(true);
		btnEarnVip.gameObject.SetActive(false);
		reset();


		this.tipInt = tipInt;
		this.tipStr = tipStr;
		this.callBack = callBack;
		// The four event notices become single-button acknowledgements; the statue, offline and
		// level-up tips keep the two-button reward layout.
		switch (tipType)
		{
			case TipType.virusAccelerate:
				onlyTip = true;
				showEventTip(GameDataMgr.getInst().getLanguageTxt(23), "bouns_01");
				setOneBtnUI();
				break;
			case TipType.productivityAccelerate:
				onlyTip = true;
				showEventTip(GameDataMgr.getInst().getLanguageTxt(25), "bouns_02");
				setOneBtnUI();
				break;
			case TipType.mysteriousGift:
				onlyTip = true;
				showEventTip(GameDataMgr.getInst().getLanguageTxt(22), "bouns_03");
				setOneBtnUI();
				break;
			case TipType.superAccelerate:
				onlyTip = true;
				showEventTip(GameDataMgr.getInst().getLanguageTxt(24), "bouns_04");
				setOneBtnUI();
				break;
			case TipType.eventStatueTip:
				showEventTip(GameDataMgr.getInst().getLanguageTxt(28), "bouns_05");
				break;
			case TipType.offLineTip:
				showOffLineTip();
				break;
			case TipType.lvUpTip:
				showUpLvTip();
				break;
			default:
				break;
		}
		startAtion();
	}

	public void showOffLineTip()
	{
		GameDataMgr.getInst().setLanguageTxt(msgTxt, 27);
		GameDataMgr.getInst().setLanguageTxt(btnEarnLabelTxt, 8);
		GameDataMgr.getInst().setLanguageTxt(btnEarnLabelTxt2, 9);
		goldNum = GameMgr.getInst().getOffLineGold(tipInt);
		updateGoldTxt();
		loadIcon("tips_offline");
	}

	public void showEventTip(string msg, string icon)
	{
		msgTxt.text = msg;
		GameDataMgr.getInst().setLanguageTxt(btnEarnLabelTxt, 8);
		GameDataMgr.getInst().setLanguageTxt(btnEarnLabelTxt2, 9);
		goldNum = GameMgr.getInst().getOffLineGold(tipInt);
		earnTxt.text = goldNum + string.Empty;
		if(!onlyTip) { updateGoldTxt(); }
		else
        {
            // Notice tips replace the first label with a fixed text and clear the earn amount
            // shown.
            btnEarnLabelTxt.text = "Sure";
			earnTxt.text = string.Empty;
		}
		loadIcon(icon);
	}

	public void showUpLvTip()
	{
		titleTxt.gameObject.SetActive(false);
		GameDataMgr.getInst().setLanguageTxt(msgTxt, 10);
		GameDataMgr.getInst().setLanguageTxt(btnEarnLabelTxt, 8);
		GameDataMgr.getInst().setLanguageTxt(btnEarnLabelTxt2, 9);
		goldNum = GameMgr.getInst().getOffLineGold(tipInt);
		updateGoldTxt();
		loadIcon("tips_award");
	}

	void updateGoldTxt()
	{
        earnTxt.text = "$" + GameMgr.getInst().getUnitSpaceString(goldNum, 5);

		// Subscribers see only the VIP button, with the multiplied amount; others see the normal
		// and doubled amounts on two buttons.
		if (GameMgr.getInst().subscriptionState)
		{
			btnEarnVip.gameObject.SetActive(true);
			btnEarn.gameObject.SetActive(false);
			btnEarn2.gameObject.SetActive(false);
			int mul = 1;
			if (curTipType == TipType.offLineTip)
			{
				mul = 3;
			}
            else
            {
				mul = 2;
			}
			
			btnEarnVip.Find("Text").GetComponent<Text>().text = "VIP " + mul + "x";
            BigInteger vipGold = goldNum * (curTipType == TipType.offLineTip ? 3 : 2);
			btnEarnBgVip.Find("earnTxt").GetComponent<Text>().text = GameMgr.getInst().getUnitOnePointString(vipGold);
		}
		else
		{
			btnEarnVip.gameObject.SetActive(false);
			btnEarn.gameObject.SetActive(true);
			btnEarn2.gameObject.SetActive(true);
			btnEarnBg.Find("earnTxt").GetComponent<Text>().text = GameMgr.getInst().getUnitOnePointString(goldNum);
            btnEarnBg2.Find("earnTxt").GetComponent<Text>().text = GameMgr.getInst().getUnitOnePointString(goldNum * 2);
		}
	}

	void loadIcon(string path)
	{
		iconImg.sprite = Resources.Load("Icon/" + path, typeof(Sprite)) as Sprite;
	}

	public void showAtion(int languageID, Action<int> callBack)
	{
		startAtion();
	}

	void startAtion()
	{
		tip.localScale = new Vector3(0.35f, 0.35f, 1f);
		// SetUpdate(true) runs the tween on unscaled time, so it still plays while Time.timeScale
		// is 0.
		DOTween.Sequence().Append(tip.DOScale(1f, 0.4f).SetEase(Ease.OutBack)).SetUpdate(true);
	}

	IEnumerator close()
	{
		// Waits 0.1 seconds, then clears the panel flags and hides the popup.
		yield return new WaitForSeconds(0.1f);
		GameUIMgr.getInst().isInOfflinePanel = false;
		havaTip = false;
		this.gameObject.SetActive(false);
	}
	
	IEnumerator checkAds() {
		// Loops until the object is deactivated, since Unity stops a behaviour's coroutines when
		// its GameObject goes inactive.
		while (true) {
			if (PlatformHelper.getInst().jhIsReady(eAdsType.RewardVideo))
			{
				setInteractableEarnBtn2(true);
			}
			else
			{
				setInteractableEarnBtn2(false);
			}
			yield return new WaitForSeconds(1.0f);
		}
	}

	void setOneBtnUI() {
		// Centres the first button horizontally once the second button is hidden.
		btnEarn.localPosition = new Vector3(0, btnEarn.localPosition.y, btnEarn.localPosition.z);
		btnEarn2.gameObject.SetActive(false);
		btnEarnBg.gameObject.SetActive(false);
	}

	void reset() {
		// Resets each TipObject found under the popup before new content is filled in.
		foreach (TipObject temp in transform.GetComponentsInChildren<TipObject>()) {
			temp.reset();
		}
	}
}
