// Subscription and ad removal, settings and privacy, the new-player guide, the rating prompt.
using System.Linq;
using SimpleADS;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class ScreensTests
{
	static T Find<T>(Component root) where T : Component
	{
		// Passing true also searches inactive children. The result is null when nothing matches,
		// which the tests use to show a window was destroyed.
		return root.GetComponentsInChildren<T>(true).FirstOrDefault();
	}

	// Transform.Find would create a missing child; this only looks.
	static Transform Named(Component root, string name)
	{
		// This matches the whole name, so an instantiated prefab must be looked up with its
		// "(Clone)" suffix.
		return root.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == name);
	}

	static void Click(Component c, string path = null)
	{
		(path == null ? c.transform : c.transform.Find(path)).GetComponent<Button>().onClick.Invoke();
	}

	static SubscriptionPanel OpenSubscription(SceneBuilder scene)
	{
		Click(scene.gameUIMgr.subscriptionUI.openBtn);
		// One frame lets the opened panel be created before it is searched for.
		StandIn.Step();
		return Find<SubscriptionPanel>(scene.gameUIMgr.subscriptionUI);
	}

	[Fact]
	public void SubscriptionBuyWithUnpaidStoreLeavesThePlayerUnsubscribed()
	{
		SceneBuilder scene = TestWorld.Start();
		StandIn.Run(1);
		SubscriptionPanel panel = OpenSubscription(scene);
		Assert.NotNull(panel);
		Assert.False(AdService.BannerShowing);

		// PayNext is not set, so the store does not pay. The panel stays open and the pay event is
		// logged with value 0.
		panel.buyBtn.onClick.Invoke();
		StandIn.Step();
		Assert.False(scene.gameMgr.subscriptionState);
		Assert.True(scene.gameUIMgr.subscriptionUI.subscriptionPanelActive());
		Assert.False(scene.gameMgr.isRemoveAds);
		Assert.Equal(0, Analytics.Events.Last(e => e.Key == "Subscribe_Pay").Value["value"]);

		panel.closeBtn.onClick.Invoke();
		StandIn.Step();
		Assert.False(scene.gameUIMgr.subscriptionUI.subscriptionPanelActive());
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void PayingStoreMakesASubscriberWhoseVipButtonGrantsSuperAccelerate()
	{
		SceneBuilder scene = TestWorld.Start();
		StandIn.Run(1);
		SubscriptionUI sub = scene.gameUIMgr.subscriptionUI;
		SubscriptionPanel panel = OpenSubscription(scene);
		// This is set before the click so that the purchase the click starts is paid.
		StoreStandIn.PayNext = true;
		panel.buyBtn.onClick.Invoke();
		StandIn.Step();
		Assert.True(scene.gameMgr.subscriptionState);
		Assert.False(sub.subscriptionPanelActive());
		Assert.True(AdService.AdsRemoved);
		Assert.True(scene.gameMgr.getEventBuffByType(gameEventType.ads).isVip);
		Assert.True(sub.vipBtn.gameObject.activeSelf);

		// The VIP button starts one super accelerate with the blur effect, and the button hides
		// itself.
		Click(sub.vipBtn);
		StandIn.Run(1);
		Assert.False(sub.vipBtn.gameObject.activeSelf);
		Assert.Equal(1, scene.gameMgr.superAccelerateNum);
		Assert.True(Camera.main.GetComponent<RadialBlurEffect2>().enabled);
		// The effect has ended within these 60 seconds.
		StandIn.Run(60);
		Assert.False(Camera.main.GetComponent<RadialBlurEffect2>().enabled);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void StoreAnswerAtStartKeepsOrCancelsTheSavedSubscription()
	{
		SceneBuilder scene = TestWorld.Start();
		StandIn.Run(1);
		scene.gameMgr.subscriptionState = true;
		// A stamp of today's date marks the VIP speed-up as already used today.
		scene.gameMgr.vipAccelerateTime = GameDataUtils.getCurDayString();
		StandIn.Quit();

		scene = TestWorld.Start(newSave: false);
		// The receipt is set after Start and before any frame runs, so the store's startup answer
		// confirms the saved subscription.
		StoreStandIn.SubscriptionReceipt = true;
		StandIn.Run(1);
		Assert.True(scene.gameMgr.subscriptionState);
		// The VIP speed-up was used today: not offered again.
		Assert.False(scene.gameUIMgr.subscriptionUI.vipBtn.gameObject.activeSelf);
		StandIn.Quit();

		// No receipt any more: the store's answer ends the subscription.
		scene = TestWorld.Start(newSave: false);
		StandIn.Run(1);
		Assert.False(scene.gameMgr.subscriptionState);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void RemoveAdsButtonBuysProductOneAndHidesOnlyWhenPaid()
	{
		SceneBuilder scene = TestWorld.Start();
		StandIn.Run(1);
		Transform btn = scene.gameUIMgr.uiTopPanel.transform.Find("removeAdsBtn");
		// Without PayNext the purchase fails: the button stays, the banner stays, and ads are not
		// removed.
		Click(btn);
		Assert.True(btn.gameObject.activeSelf);
		Assert.False(scene.gameMgr.isRemoveAds);
		Assert.True(AdService.BannerShowing);

		StoreStandIn.PayNext = true;
		Click(btn);
		Assert.False(btn.gameObject.activeSelf);
		Assert.True(scene.gameMgr.isRemoveAds);
		Assert.True(AdService.AdsRemoved);
		Assert.False(AdService.BannerShowing);
	}

	[Fact]
	public void SettingsOpenPrivacyAndLanguageAndClose()
	{
		SceneBuilder scene = TestWorld.Start();
		StandIn.Run(1);
		GameUIMgr ui = scene.gameUIMgr;
		Click(ui.uiTopPanel.setBtn);
		StandIn.Step();
		SetUI set = Find<SetUI>(ui);
		// Settings count as one open window.
		Assert.Equal(1, ui.openWindowCount);

		Click(set, "secretBtn");
		StandIn.Step();
		SecretUI secret = Find<SecretUI>(ui);
		Assert.True(secret.startUI.activeSelf && !secret.dataMgrUI.activeSelf);
		Click(secret, "startUI/askbg/agreeBtn");
		StandIn.Step();
		Assert.True(scene.gameMgr.secretAgree);
		// Agreeing destroys only the privacy window. Settings stay open, so the count is still 1.
		Assert.Null(Find<SecretUI>(ui));
		Assert.Equal(1, ui.openWindowCount);

		Click(set, "languageBtn");
		StandIn.Step();
		// The language button closes settings and opens the language panel in their place.
		Assert.Null(Find<SetUI>(ui));
		Assert.NotNull(Named(ui, "languagePanelUI(Clone)"));

		Click(ui.uiTopPanel.setBtn);
		StandIn.Step();
		Click(Find<SetUI>(ui), "closeBtn");
		StandIn.Step();
		Assert.Null(Find<SetUI>(ui));
		Assert.Equal(0, ui.openWindowCount);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void ThePrivacyScreenFromSettingsAnswersEachOfItsButtons()
	{
		SceneBuilder scene = TestWorld.Start();
		StandIn.Run(1);
		GameUIMgr ui = scene.gameUIMgr;
		Click(ui.uiTopPanel.setBtn);
		StandIn.Step();
		SetUI set = Find<SetUI>(ui);
		Click(set, "secretBtn");
		StandIn.Step();
		SecretUI secret = Find<SecretUI>(ui);
		Transform ask = secret.startUI.transform.Find("askbg");
		// The switch button swaps the first message for the second one.
		Click(secret, "startUI/askbg/switchBtn");
		Assert.False(ask.Find("msg1").gameObject.activeSelf);
		Assert.True(ask.Find("msg2").gameObject.activeSelf);
		// Refusing hides the question and shows the re-ask, with consent still off.
		Click(secret, "startUI/askbg/refuseBtn");
		Assert.False(ask.gameObject.activeSelf);
		Assert.True(secret.startUI.transform.Find("reAskbg").gameObject.activeSelf);
		Assert.False(scene.gameMgr.secretAgree);
		Click(secret, "startUI/reAskbg/agreeBtn");
		StandIn.Step();
		Assert.True(scene.gameMgr.secretAgree);
		Assert.Null(Find<SecretUI>(ui));

		Click(set, "secretBtn");
		StandIn.Step();
		secret = Find<SecretUI>(ui);
		Click(secret, "startUI/askbg/dataMgrBtn");
		Assert.True(!secret.startUI.activeSelf && secret.dataMgrUI.activeSelf);
		// Collect shows its message and hides the button row. Continue only hides the window and
		// does not quit.
		Click(secret, "dataMgrUI/btnbg/collectBtn");
		Assert.True(secret.dataMgrUI.transform.Find("collectMsg").gameObject.activeSelf);
		Assert.False(secret.dataMgrUI.transform.Find("btnbg").gameObject.activeSelf);
		Click(secret, "dataMgrUI/collectMsg/continueBtn");
		Assert.False(secret.gameObject.activeSelf);
		Assert.False(StandIn.QuitRequested);

		Click(set, "secretBtn");
		StandIn.Step();
		// Continue hid the earlier privacy window without destroying it, so the newest one is the
		// last in the hierarchy.
		secret = ui.GetComponentsInChildren<SecretUI>(true).Last();
		Click(secret, "startUI/askbg/dataMgrBtn");
		PlayerPrefs.SetInt("languageID", 1);
		// Clear deletes the saved preferences, including the language choice set just before, and
		// asks the app to quit.
		Click(secret, "dataMgrUI/btnbg/clearBtn");
		Assert.False(PlayerPrefs.HasKey("languageID"));
		Assert.True(StandIn.QuitRequested);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	// First sale, then the line level button opens the panel: guide steps 1 and 2 done.
	static void GuideToStepTwo(SceneBuilder scene, Engine line1)
	{
		Assert.Equal(0, scene.gameMgr.guideIndex);
		Assert.True(scene.gameUIMgr.guide.isGuiding());
		// The first sale moves the guide from step 0 to step 1.
		line1.sellItem();
		Assert.Equal(1, scene.gameMgr.guideIndex);
		StandIn.Run(1);
		Click(line1.engineUI.beltUpBtn);
		Assert.Equal(2, scene.gameMgr.guideIndex);
	}

	[Fact]
	public void GuideAdvancesFromStepZeroToTwoThroughFirstSaleAndLineLevelButton()
	{
		SceneBuilder scene = TestWorld.Start();
		StandIn.Run(1);
		GuideToStepTwo(scene, Find<Engine>(scene.beltScroll));
		StandIn.Run(1);
		// The panel's upgrade button is pointed at next (step 6).
		Assert.True(scene.gameUIMgr.guide.isGuiding());
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void GuideGoesOnThroughPanelLevelUpLineTwoAndFirstEventHidingBehindWindows()
	{
		SceneBuilder scene = TestWorld.Start();
		StandIn.Run(1);
		GameMgr gm = scene.gameMgr;
		GameUIMgr ui = scene.gameUIMgr;
		// The private pointer field is read on each call, so later reads see whatever object it
		// holds at that time.
		System.Func<Transform> pointer = () => (Transform)typeof(Guide).GetField("guideClone", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ui.guide);
		GuideToStepTwo(scene, Find<Engine>(scene.beltScroll));
		StandIn.Run(1);
		Click(ui.beltLevelUpUI, "bg/upButton");
		Assert.Equal(6, gm.guideIndex);
		// Step 7 points at the panel's close button, shown while the panel is open.
		Assert.True(pointer().gameObject.activeInHierarchy);
		Assert.Equal(ui.beltLevelUpUI.transform, pointer().parent);
		Click(ui.beltLevelUpUI, "bg/closeButton");
		Assert.Equal(7, gm.guideIndex);

		// Each pass gives exactly the gold the next level needs and then presses the level-up
		// button, until level 5.
		while (gm.level < 5)
		{
			gm.addGold(gm.needExp);
			StandIn.Run(0.5f);
			if (gm.level == 1)
				Assert.True(pointer().gameObject.activeInHierarchy && pointer().parent == ui.uiTopPanel.transform);
			Click(ui.uiTopPanel.upBtn);
			StandIn.Run(0.5f);
			if (gm.level == 2)
				Assert.Equal(3, gm.guideIndex);
		}
		// The line 2 pointer is built behind the open level-up tip and shows once the tip closes.
		Assert.True(ui.guide.isGuiding() && ui.openWindowCount > 0);
		// The pointer exists but stays inactive while a window is open.
		Assert.False(pointer().gameObject.activeSelf);
		Click(ui.tipUI, "tip/sureButton");
		StandIn.Run(1);
		Assert.Equal(0, ui.openWindowCount);
		Assert.True(pointer().gameObject.activeSelf);

		gm.addGold(1000);
		Click(Find<BeltUnLockUI>(scene.beltScroll), "moneyBtn");
		Assert.Equal(4, gm.guideIndex);
		// This waits long enough for the first event button to appear.
		StandIn.Run(16);
		Click(ui.eventUI, "eventBtn");
		Assert.Equal(5, gm.guideIndex);
		Assert.True(gm.unlockBottomBuffEventBtn);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void RatingPromptOpensOnItsTriggersAtMostOncePerDay()
	{
		SceneBuilder scene = TestWorld.Start();
		StandIn.Run(1);
		GameMgr gm = scene.gameMgr;
		GameUIMgr ui = scene.gameUIMgr;
		System.Func<Transform> panel = () => Named(ui, "EvaluatePanel(Clone)");

		// A request in the first two minutes waits for the two-minute mark.
		ui.autoOpenEvaluateUI();
		Assert.Null(panel());
		gm.playTime = 118;
		// playTime goes from 118 past 120 during this run, so the waiting request opens the panel.
		StandIn.Run(2.5f);
		Assert.NotNull(panel());

		// Once a day: a new request the same day opens nothing.
		Object.Destroy(panel().gameObject);
		StandIn.Step();
		gm.playTime = 598;
		// Crossing another play-time mark on the same day opens nothing.
		StandIn.Run(2.5f);
		Assert.Null(panel());

		// Next day: every third super accelerate opens it, unless offline, refused six times or rated.
		gm.preAutoOpenEvaluateTime = string.Empty;
		gm.superAccelerateNum = 3;
		// With no internet, the super-accelerate trigger opens nothing.
		StandIn.InternetReachable = false;
		ui.eventUI.setSuperAccelerate(1f);
		StandIn.Run(1.5f);
		Assert.Null(panel());
		StandIn.InternetReachable = true;
		// Six refusals and an earlier rating each block a request on their own.
		gm.rejectEvaluateNum = 6;
		ui.autoOpenEvaluateUI();
		gm.rejectEvaluateNum = 0;
		gm.isEvaluate = true;
		ui.autoOpenEvaluateUI();
		Assert.Null(panel());
		gm.isEvaluate = false;
		// With every block cleared, the super accelerate opens the panel.
		ui.eventUI.setSuperAccelerate(1f);
		StandIn.Run(1.5f);
		Assert.NotNull(panel());
		Assert.Equal(0, StandIn.ErrorCount);
	}
}
