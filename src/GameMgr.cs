/*
 * Holds the player's running state for one scene as a singleton. Awake reads the current archive
 * and settles the time spent offline. Start then grants offline pest fragments and starts the
 * timers. Update ticks a shared logic scheduler once per frame. The methods in between handle gold
 * and experience, level-ups, belts (engineDic), timed buffs, pest fragments, and price formulas.
 * Prices are BigInteger values turned into strings with suffixes from unitLst. save copies the
 * state back into an archive, and must run before the next Awake for offline time to be measured.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GameMgr : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so getInst returns null for anything that runs before this component has
	/// woken.
	/// </summary>
	private static GameMgr inst;

	[HideInInspector]
	public int level;

	[HideInInspector]
	public int maxLevel;
	[HideInInspector]
	public LevelInfo curLevelInfo;
	public Sprite[] icons;

	private int mLogicLoopIndex;
	/// <summary>
	/// Ticked from Update with the frame counter; the shop countdown loops reschedule themselves on
	/// it.
	/// </summary>
	public CommonWorkFlow.LogicScheduler mLogicScheduler = new CommonWorkFlow.LogicScheduler();

	public delegate void BeltUpBtnEvent (int id, BeltUpType type);
	public BeltUpBtnEvent beltUpBtnEvent;

	public delegate void LanguageEvent (string dataStr);
	public LanguageEvent languageEvent;

	public CommonWorkFlow.Callback subscriptionEvent;

	[HideInInspector]
	public List<EventBuffInfo> buffLst;

	[HideInInspector]
	public bool unlockBottomBuffEventBtn;

	public int logicLoopIndex {
		get {
			return mLogicLoopIndex;
		}
	}

	/// <summary>
	/// Kept as a BigInteger because prices grow by powers of ten per belt; it is archived as a
	/// base-10 string.
	/// </summary>
	private BigInteger _gold;
	public BigInteger gold {
		get {
			return _gold;
		}
		set {
			_gold = value;
		}
	}

	/// <summary>
	/// Counts down to the next level: positive gold gains are subtracted from it, and canUpLevel
	/// needs it at or below 0.
	/// </summary>
	private BigInteger _needExp;
	public BigInteger needExp {
		get {
			return _needExp;
		}
		set {
			_needExp = value;
		}
	}

	/// <summary>
	/// maxExp is the full experience for the current level. expUnit is a count of three-digit
	/// groups that getIntByUnit strips so both values fit in an int for the progress bar.
	/// </summary>
	private BigInteger maxExp;
	private int expUnit;

	[HideInInspector]
	public int loginNum;
	private long lastOffLineTime;
	[HideInInspector]
	public float lvOnlineTime;
	Dictionary<int, EngineInfo> engineDic = new Dictionary<int, EngineInfo>();

	/// <summary>
	/// Highest id among unlocked belts found in Awake; lvUp refreshes belts 1 through this id.
	/// </summary>
	[HideInInspector]
	public int maxUnlockEngineID = 1;

	/// <summary>
	/// Percentage applied in getSellPrice: the price is multiplied by it and divided by 100, so 100
	/// leaves prices unchanged.
	/// </summary>
	[HideInInspector]
	public int globalSellScale = 100;

	[HideInInspector]
	public int MaxMechanismId = 40;

	public List<string> unitLst;

	[HideInInspector]
	public int offLineBuffSecond;

	[HideInInspector]
	public int offLineSecond;

	[HideInInspector]
	public int guideIndex;
	[HideInInspector]
	public int useBuffNum;
	[HideInInspector]
	public bool secretAgree;
	[HideInInspector]
	public bool subscriptionState;

	[HideInInspector]
	public int virusAccelerateNum;
	[HideInInspector]
	public int productivityAccelerateNum;
	[HideInInspector]
	public int mysteriousGiftNum;
	[HideInInspector]
	public int superAccelerateNum;
	[HideInInspector]
	public int mysteriousStatueNum;
	[HideInInspector]
	public bool isEvaluate;

	public int rejectEvaluateNum;
	public bool isRemoveAds;
	[HideInInspector]
	public string vipAccelerateTime = string.Empty;
	public string preAutoOpenEvaluateTime = string.Empty;

	/// <summary>
	/// GainAllWeight runs first so shop weights exist before anything draws. Every loaded field
	/// must be in place before setOfflineSecond, which reads lastOffLineTime and buffLst.
	/// </summary>
	void Awake () {
		GainAllWeight ();
		preInterstitialAdsTimes = 0;
		inst = this;
		unitLst = GameDataMgr.getInst().unitData.unitAllData;
		Archive archive = ArchiveMgr.getInst().curArchive;
		level = archive.level;
		gold = new BigInteger(archive.gold, 10);
		engineDic = archive.engineDic;
		if (engineDic == null) {
			engineDic = new Dictionary<int, EngineInfo> ();
		}
		// With no saved pests, entries 0 to AllPestId-1 are created, because the pest loops index
		// pestDic[0..11] directly.
		pestDic = archive.pestDic;

		if (pestDic == null)
		{
			pestDic = new Dictionary<int, PestInfo>();
			Debug.LogError("reset!!!");
			for (int i = 0; i < AllPestId; i++) {
				CreatPestInfo(i);
			}
		}
		buffLst = archive.buffLst;
		if (buffLst == null) {
			buffLst = new List<EventBuffInfo> ();
		}
		lastOffLineTime = archive.lastOffLineTime;

		needExp = new BigInteger(archive.needExp, 10);
		lvOnlineTime = archive.lvOnlineTime;
		guideIndex = archive.guideIndex;
		useBuffNum = archive.useBuffNum;
		secretAgree = archive.secretAgree;
		subscriptionState = archive.subscriptionState;

		vipAccelerateTime = archive.vipAccelerateTime;

		virusAccelerateNum = archive.virusAccelerateNum;
		productivityAccelerateNum = archive.productivityAccelerateNum;
		mysteriousGiftNum = archive.mysteriousGiftNum;
		superAccelerateNum = archive.superAccelerateNum;
		mysteriousStatueNum = archive.mysteriousStatueNum;

		isEvaluate = archive.isEvaluate;
		rejectEvaluateNum = archive.rejectEvaluateNum;
		isRemoveAds = archive.isRemoveAds;
		preAutoOpenEvaluateTime = archive.preAutoOpenEvaluateTime;

		unlockBottomBuffEventBtn = archive.unlockBottomBuffEventBtn;

		globalSellScale = archive.globalSellScale;
		// maxLevel is the number of level configs; the stored level must have a config for
		// curLevelInfo to be read.
		maxLevel = GameDataMgr.getInst().levelData.allData.Count;
		curLevelInfo = GameDataMgr.getInst().levelData.getConfigByLv(level);
		maxExp = curLevelInfo.getExp();
		expUnit = curLevelInfo.expUnit;
		foreach (EngineInfo info in engineDic.Values) {
			if (info.state == BeltState.unlock && info.id > maxUnlockEngineID) {
				maxUnlockEngineID = info.id;
			}
		}
		loginNum = archive.loginNum;
		// loginNum reaches 1 only on the first launch. That run zeroes gold and sets the offline
		// start to now, so no offline time is earned. It also fills the experience bar and creates
		// and unlocks belt 1.
		loginNum++;
		if (loginNum == 1) {
			gold = 0;
			lastOffLineTime = GameDataUtils.getCurTicks();
			needExp = curLevelInfo.getExp();
			EngineInfo info = createEngineInfo(1);
			info.state = BeltState.unlock;
			PlatformHelper.getInst().umengLevel(2, 1);
			archive.preLoginDay = GameDataUtils.getCurDayString();
			archive.loginDay = 1;
		} else {
			// loginDay advances only when the day string differs from the last one. A daily-login
			// event is sent while the archived birthDay, read as yyyyMMdd, lies 0 to 7 whole days
			// back.
			string curDayStr = GameDataUtils.getCurDayString();
			if(curDayStr != archive.preLoginDay) { 
				archive.loginDay++;
				DateTime bornDatetime = DateTime.ParseExact(archive.birthDay, "yyyyMMdd", CultureInfo.CurrentCulture);
				int tmpdiff =  DateTime.Now.Subtract(bornDatetime).Days;
				if(tmpdiff <= 7)
				{
					PlatformHelper.getInst().AGEverydayLoginEvent( tmpdiff,level, maxUnlockEngineID);
				}
			}
			archive.preLoginDay = curDayStr;
		}
		// isGetOffLine is cleared after offline seconds are set, so Start's GetOutLineFragment can
		// grant fragments once for this session.
		setOfflineSecond();
		isGetOffLine = false;
	}

	// Use this for initialization
	void Start () {
		// Runs after Awake, so pestDic and offlineTime are ready. The Bonus and Diamond loops
		// index Config._AllBuff by key, so those keys must exist by now.
		playTime = 0;
		StartCoroutine (timeCount());
		GetOutLineFragment();
		GetFragmentPrice();
		LoopShopBonusAdsItem();
		LoopShopDiamondAdsItem();
	}

	void Update () {
		// The scheduler sees the index before it is incremented, so the first frame is tick 0.
		OnLocalLoop ();
		mLogicLoopIndex++;
	}

	void OnLocalLoop() {
		mLogicScheduler.OnLoginLoop(mLogicLoopIndex);
	}

	public static GameMgr getInst() {
		return inst;
	}

	public int dragNum;
	public int upEngineNum;
	public int playTime;
	/// <summary>
	/// Counts whole seconds of play. The evaluate UI is queued at Config.startEvaluateTime and
	/// opened at 600; if both are 600, only the first branch fires.
	/// </summary>
	IEnumerator timeCount() {
		while(true) {
			yield return new WaitForSeconds(1);
			playTime++;
			if (playTime == Config.startEvaluateTime) {
				GameUIMgr.getInst().autoOpenEvaluateUIWait();
			} else if (playTime == 600) {
				GameUIMgr.getInst().autoOpenEvaluateUI();
			}
		}
	}

	double _preInterstitialAdsTimes;
	public double preInterstitialAdsTimes {
		get {
			return _preInterstitialAdsTimes;
		}
		set {
			_preInterstitialAdsTimes = value;
		}
	}
	/// <summary>
	/// Worked case: 3600 s offline, one ads buff with 1000 s left and a dashboard duration of 500.
	/// offLineBuffSecond = 3600 + 1000 + 500 = 5100. The dashboard duration drops to -3100 and is
	/// replaced. The ads buff drops to -2600 and is removed. Below Config.offlineEarnSecond, buffs
	/// and lastOffLineTime are left untouched.
	/// </summary>
	public void setOfflineSecond() {
		var span = new TimeSpan(GameDataUtils.getCurTicks() - lastOffLineTime);
		offLineSecond = (int)span.TotalSeconds;
		// The shop cooldowns are charged for every absence, even one below the earning threshold.
		CalculateOfflineInAllBuff(offLineSecond);
		offLineBuffSecond = offLineSecond;
		offlineTime = offLineSecond;
		if (offLineSecond >= Config.offlineEarnSecond) {
			int bufflen = buffLst.Count;
			// Scans from the end and stops at the first ads buff, so only the last-added ads buff
			// adds bonus time.
			for (int i = bufflen-1; i >= 0; i--)
			{
				if (buffLst[i].type == gameEventType.ads)
				{
                    if (buffLst[i].times >= offLineSecond)
                    {
                        offLineBuffSecond += offLineSecond;
                    }
                    else
                    {
                        offLineBuffSecond += buffLst[i].times;
                    }
					break;
				}
			}
			if (Config.dashboardInfo.duration > 0)
			{
				if (offLineSecond >= Config.dashboardInfo.duration)
				{
					offLineBuffSecond += Config.dashboardInfo.duration;
				}
				else
				{
					offLineBuffSecond += offLineSecond;
				}
				Config.dashboardInfo.duration -= offLineSecond;
				if (Config.dashboardInfo.duration <= 0) {
					Config.dashboardInfo = new UiDashboardInfo();
				}
			}
			// The offline start is reset so a later call does not charge the same absence twice.
			lastOffLineTime = GameDataUtils.getCurTicks();
			int len = buffLst.Count;
			// Walks backwards so RemoveAt does not shift unvisited entries. Non-ads buffs are
			// always dropped. An ads buff left with exactly 0 seconds is kept.
			for (int i = len-1; i >= 0; i--)
			{
				if (buffLst[i].type == gameEventType.ads)
				{
					buffLst[i].times -= offLineSecond;
                    if (buffLst[i].times < 0)
                    {
                        buffLst.RemoveAt(i);
                    }
				}
				else
				{
					buffLst.RemoveAt (i);
				}
			}
		}
	}

	/// <summary>
	/// Gold never goes below 0. Only positive gains count as experience (pass exp=false to skip
	/// that); negative amounts never touch needExp.
	/// </summary>
	public void addGold(BigInteger num, bool exp = true) {
		gold += num;
		gold = gold < 0 ? 0 : gold;
		if (num > 0 && exp)
		{
			addExp(-num);
		}
	}

	/// <summary>
	/// A positive num raises the experience still needed and a negative one lowers it; the result
	/// is clamped at 0.
	/// </summary>
	public void addExp(BigInteger num) {
		needExp += num;
		needExp = needExp < 0 ? 0 : needExp;
	}

	/// <summary>
	/// Spending the exact balance is allowed and leaves 0; otherwise nothing changes and false is
	/// returned.
	/// </summary>
	public bool buy(BigInteger num) {
		if (gold - num >= 0) {
			gold -= num;
			return true;
		}
		return false;
	}

	public bool canBuy(BigInteger num) {
		if (num <= gold)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The bar refills to the new level's full amount, so experience gathered past 0 does not carry
	/// over. Every belt's unlockAdsNum and lvOnlineTime are reset as well.
	/// </summary>
	public bool upGradeLevel() {
		if(canUpLevel()) {
			level++;
			curLevelInfo = GameDataMgr.getInst().levelData.getConfigByLv(level);
			maxExp = needExp = curLevelInfo.getExp();
			expUnit = curLevelInfo.expUnit;

			clearAdsNumByLevelUp();

            // getEngineInfo is checked first because createEngineInfo uses Dictionary.Add, which
            // throws on an existing id.
            if (curLevelInfo.unlockBeltID > 0 && getEngineInfo(curLevelInfo.unlockBeltID) == null)
            {
                createEngineInfo(curLevelInfo.unlockBeltID);
                BeltScroll.getInst().unlockEngine(curLevelInfo.unlockBeltID, level);

            }
            else
            {
                // When this level unlocks no new belt, the next two levels are searched for a
                // pending unlock, so a belt can appear up to two levels early. curLevelInfo stays
                // this level's.
                for (int i = 1; i < 3; i++)
                {
                    LevelInfo nextLevelInfo = GameDataMgr.getInst().levelData.getConfigByLv(level + i);
                    if (nextLevelInfo.unlockBeltID > 0 && getEngineInfo(nextLevelInfo.unlockBeltID) == null)
                    {
                        createEngineInfo(nextLevelInfo.unlockBeltID);
                        BeltScroll.getInst().unlockEngine(nextLevelInfo.unlockBeltID, level + i);
                        break;
                    }
                }
            }

			lvOnlineTime = 0;
			return true;
		} else {
			return false;
		}
	}

	void clearAdsNumByLevelUp() {
		foreach (var info in engineDic.Values)
		{
			info.unlockAdsNum = 0;
		}
	}

	/// <summary>
	/// Walks level configs in list order and unlocks, in BeltScroll only, the first belt above
	/// curbeltID whose level is at most two above the current one. Example: at level 5, a level-7
	/// config with belt 3 qualifies after belt 2. No EngineInfo is created here.
	/// </summary>
	public void checkNextEngineCanUnlock(int curbeltID) {
		List<LevelInfo> levelLst = GameDataMgr.getInst ().levelData.allData;
		foreach (var info in levelLst) {
			if (info.unlockBeltID > curbeltID && info.level - 2 <= level) {
				BeltScroll.getInst ().unlockEngine (info.unlockBeltID, info.level);
				break;
			}
		}
	}

	public bool canUpLevel() {
		if(level < maxLevel && needExp <=0){
			return true;
		}
		return false;
	}

	public bool canAdsUpLevel() {
		// Requires a ready rewarded video or a subscription, and a level of at least 12
		// (AllPestId) that is a multiple of 4, such as 12, 16 or 20.
		return (PlatformHelper.getInst().jhIsReady(eAdsType.RewardVideo) || subscriptionState) && level >= AllPestId && level % 4 == 0;
	}

	public bool isMaxUnlockEngine(int id) {
		return id == maxUnlockEngineID;
	}

	public float getUpLevelBarValue() {
		// Example: maxExp 5000, needExp 2000, expUnit 1 gives (3000/1000) / (5000/1000) = 3/5 =
		// 0.6. Both parts are truncated first, so the bar moves in whole units.
		return getIntByUnit ( maxExp - needExp, expUnit) * 1.0f / getIntByUnit(maxExp, expUnit);
	}

	/// <summary>
	/// The level is added only when buy succeeds. upEngineNum counts calls made with upLvNum 1.
	/// </summary>
	public void upGradeEngine(int id, BeltUpType type, int upLvNum, BigInteger gold) {
		EngineInfo info = engineDic[id];
		if (buy(gold))
		{
			info.lv += upLvNum;
		}
		if (upLvNum == 1)
		{
			upEngineNum++;
		}
		BeltScroll.getInst().upGradeEngine(id);
	}

	/// <summary>
	/// Base cost is 10·lv² + 20·lv + 300, so lv 2 gives 380. Belt 1 costs 25 at lv 1, otherwise
	/// base/6 (lv 2 gives 63). Belts 2 to 9 cost base·10^(id-1). From belt 10, that is also scaled
	/// by trunc(1.02^(id-9)·1000)/1000, so id 10 gives base·1.02·10^9.
	/// </summary>
	public BigInteger getBeltUpNeedGold(int id, BeltUpType type, int lv) {
		BigInteger tmp = 0;
		tmp = (BigInteger)(long)(10f * Mathf.Pow(lv, 2) + 20 * lv + 300);
		if (id == 1) {
			if (lv == 1) {
				tmp = 25;
			} else {
				tmp = (BigInteger)((long)(10 * Mathf.Pow(lv, 2) + 20 * lv + 300)/6);
			}
		}
		else if (id >= 10) {
			tmp *=  (new BigInteger(10).pow(id - 1)) * (int)(Mathf.Pow(1.02f, id - 9)* 1000)/1000;
		} else {
			tmp *= new BigInteger(10).pow(id - 1);
		}
		return tmp;
	}

	/// <summary>
	/// Counts every created belt, locked or not.
	/// </summary>
	public int getOpenEngineNum() {
		return engineDic.Count;
	}

	public int getUnlockEngineNum() {
		int num = 0;
		foreach (var info in engineDic.Values)
		{
			if (info.state == BeltState.unlock)
			{
				num++;
			}
		}
		return num;
	}

	public int getCanUnlockEngineNum() {
		return engineDic.Count;
	}

	/// <summary>
	/// The id must be present, because the dictionary indexer throws otherwise. A locked belt can
	/// unlock when it has no id-1 entry or when id-1 is unlocked.
	/// </summary>
	public bool isCanUnlockEngine(int id) {
		if (engineDic[id].state != BeltState.unlock) {
			if (engineDic.ContainsKey(id-1))
			{
				if (engineDic[id-1].state == BeltState.unlock)
				{
					return true;
				}
				return false;
			}
			return true;
		}
		return true;
	}

	public EngineInfo getEngineInfo(int id) {
		if (engineDic.ContainsKey(id))
		{
			return engineDic[id];
		}
		return null;
	}


	/// <summary>
	/// State 0 is the enum's zero value. The id must not exist yet.
	/// </summary>
	public EngineInfo createEngineInfo(int id) {
        EngineInfo engineInfo = new EngineInfo();
        engineInfo.id = id;
		engineInfo.lv = 1;
		engineInfo.state = 0;
		engineInfo.unlockAdsNum = 0;
		engineDic.Add(id, engineInfo);
		return engineInfo;
	}

	/// <summary>
	/// Only the three listed types get a duration; any other type returns null and adds nothing.
	/// times counts down while totalTime keeps the start value.
	/// </summary>
	public EventBuffInfo createBuff(gameEventType type) {
		int time = 0;
		switch (type)
		{
		case gameEventType.mysteriousGift:
			time = Config.mysteriousGift_time;
			break;
		case gameEventType.productivityAccelerate:
			time = Config.productivityAccelerate_time;
			break;
		case gameEventType.virusAccelerate:
			time = Config.virusAccelerate_time;
			break;
		default:
			return null;
		}
		EventBuffInfo info = new EventBuffInfo();
        info.type = type;
		info.totalTime = info.times = time;
		buffLst.Add(info);
		return info;
	}

	public EventBuffInfo createBuffByAds(int times) {
		EventBuffInfo info = new EventBuffInfo();
		info.type = gameEventType.ads;
		info.totalTime = info.times = times;
		buffLst.Add(info);
		return info;
	}

	/// <summary>
	/// Returns the first buff of the type in insertion order.
	/// </summary>
	public EventBuffInfo getEventBuffByType(gameEventType type) {
		int len = buffLst.Count;
		for (int i = 0; i < len; ++i) {
			if (buffLst[i].type == type) {
				return buffLst[i];
			}
		}
		return null;
	}

	public void removeBuff(EventBuffInfo info) {
		buffLst.Remove(info);
	}

	/// <summary>
	/// Usage counters per event type; other types are ignored here and read as 0 in getBuffNum.
	/// </summary>
	public void addBuffNum(gameEventType type) {
		switch (type)
		{
		case gameEventType.mysteriousGift:
			mysteriousGiftNum++;
			break;
		case gameEventType.mysteriousStatue:
			mysteriousStatueNum++;
			break;
		case gameEventType.productivityAccelerate:
			productivityAccelerateNum++;
			break;
		case gameEventType.superAccelerate:
			superAccelerateNum++;
			break;
		case gameEventType.virusAccelerate:
			virusAccelerateNum++;
			break;
		default:
			break;
		}
	}

	public int getBuffNum(gameEventType type) {
		int value = 0;
		switch (type)
		{
		case gameEventType.mysteriousGift:
			value = mysteriousGiftNum;
			break;
		case gameEventType.mysteriousStatue:
			value = mysteriousStatueNum;
			break;
		case gameEventType.productivityAccelerate:
			value = productivityAccelerateNum;
			break;
		case gameEventType.superAccelerate:
			value = superAccelerateNum;
			break;
		case gameEventType.virusAccelerate:
			value = virusAccelerateNum;
			break;
		default:
			break;
		}
		return value;
	}

	/// <summary>
	/// 20 at lv 1, plus 5 per level, so lv 10 gives 65.
	/// </summary>
	public int getProductivity(int lv) {
		return 20 + (lv - 1) * 5;
	}

	/// <summary>
	/// Linear in lv: lv 1 gives -0.505, and each level adds -0.055.
	/// </summary>
	public float getBeltSpeed(int lv) {
		return -0.45f - 0.055f * lv;
	}

	public float getGearGrinderSpeed(int lv) {
		return 0.6f + 0.094f * lv;
	}

	public float getCreamCreateSpeed(int lv) {
		return 2.0f;
	}

	public float getBottomMoveSpeed(int lv) {
		return 0.8f + 0.096f * lv;
	}

	/// <summary>
	/// 1 below lv 10, 2 for 10–24, 3 for 25–74, and 4 from 75.
	/// </summary>
	public int getPenZuiNum(int lv) {
		if (lv < 10) {
			return 1;
		}
		if (lv < 25) {
			return 2;
		}
		if (lv < 75) {
			return 3;
		}
		return 4;
	}

	/// <summary>
	/// Example: belt 1, lv 1, scale 100, no rebirth gives (100/3 = 33)·100·1/100 = 33. With
	/// fragmentPrice 0 the per-mille factor is 1000, so it stays 33. A CurrentProfit of 0.5 adds
	/// 33·500/1000 = 16, for 49. Belt 2 at lv 1 starts from 100·10/3 = 333.
	/// </summary>
	public BigInteger getSellPrice(int id, int lv, int rebirthLv = 0) {
		BigInteger basePrice = 1;
		if (id == 1)
		{
			basePrice = (BigInteger)((50 * lv + 50) / 3 * globalSellScale * (int)Mathf.Pow(4, rebirthLv) / 100);
		}
		else
		{
			basePrice = ((BigInteger)(50 * lv + 50) * new BigInteger("10", 10).pow(id-1) / 3 ) *  globalSellScale *  (int)Mathf.Pow(4, rebirthLv) / 100;
		}
        
		BigInteger price = 0;
		if (Config.CurrentProfit > 0)
		{
			price = Mutil(id, basePrice, new BigInteger((int)((1f + fragmentPrice) * 1000)));
			price += price * (int)(Config.CurrentProfit * 1000) / 1000;
		}
		else
		{
			price = Mutil(id, basePrice, new BigInteger((int)((1f + fragmentPrice) * 1000)));
		}
		return price;
	}

	/// <summary>
	/// id is not used: amount·perMille/1000, truncated.
	/// </summary>
	public BigInteger Mutil(int id, BigInteger amount, BigInteger perMille)
	{
		return (amount * perMille / 1000);
	}

	/// <summary>
	/// Walks the belts from the end and stops at the first unlocked one; with no belts at all it
	/// returns 0. Example: price 333, lv 1 (productivity 20), 3600 s gives 333·20·3600/240 = 99900.
	/// </summary>
	public BigInteger getOffLineGold(int times) {
		List<EngineInfo> engines = new List<EngineInfo>(engineDic.Values);
		EngineInfo info = null;
		int len = engines.Count;
		for (int i = len - 1; i >= 0; --i) {
			info = engines[i];
			if (info.state == BeltState.unlock) {
				break;
			}
		}
		if (info != null) {
			BigInteger tmp = getSellPrice(info.id, info.lv, info.rebirthLv);
			return tmp * getProductivity(info.lv) * times / 240;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Sum of all pest earnings, used in getSellPrice as a fraction added to 1. It must be
	/// recomputed after earnings change, as lvUp does.
	/// </summary>
	float fragmentPrice = 0;
	public void GetFragmentPrice() {
		fragmentPrice = 0;
		for (int i = 0; i < AllPestId; ++i) {
			fragmentPrice += pestDic[i].earnings;
		}
	}
	public float GetFragmentProfit() {
		float num = 0;
		for (int i = 0; i < AllPestId; ++i) {
			num += pestDic[i].earnings;
		}
		return num;
	}

	/// <summary>
	/// 0.02 per rebirth level over unlocked belts; rebirth levels 1 and 2 give 0.06.
	/// </summary>
	public float GetEnginProfit() {
		List<EngineInfo> engines = new List<EngineInfo>(engineDic.Values);
		EngineInfo info = null;
		int len = engines.Count;
		float num = 0;
		for (int i = len - 1; i >= 0; --i) {
			info = engines[i];
			if (info.state == BeltState.unlock) {
				num += info.rebirthLv;
			}
		}
		return num*0.02f;
	}

	[HideInInspector]
	public int maxPestId;
	//解锁的 记数
	public int maxUnlockPestId;
	public int countIdNum;

	/// <summary>
	/// Pest ids run 0 to 11, and every pest loop assumes all twelve entries exist.
	/// </summary>
	[HideInInspector]const int AllPestId = 12;
	[HideInInspector]const int MaxFragment = 90;
	public int[] unlockPestId = new int[AllPestId];
	public float pestGoneTime = 10.0f;
	Dictionary<int, PestInfo> pestDic = new Dictionary<int, PestInfo>();

	//判断该害虫是否第一次解锁
	public bool IsFirstFragment(int id) {
		if (pestDic[id].Fragment == 0 && pestDic[id].level == 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Maps twelve specific ids to 0–11 in ascending order (9 gives 2); any other id gives -1.
	/// </summary>
	public int GetPestSoureid(int id)
	{
		switch(id)
		{
		case 4:
			return 0;
		case 6:
			return 1;
		case 9:
			return 2;
		case 12:
			return 3;
		case 15:
			return 4;
		case 18:
			return 5;
		case 20:
			return 6;
		case 24:
			return 7;
		case 26:
			return 8;
		case 30:
			return 9;
		case 33:
			return 10;
		case 39:
			return 11;
		default:
			return -1;
		}
	}

	public PestInfo getPestInfo(int id) {
		if (pestDic.ContainsKey(id))
		{
			return pestDic[id];
		}
		return null;
	}

	public void CreatPestInfo(int id) {
		PestInfo info = new PestInfo();
		info.Id = id;
		info.level = 0;
		info.Fragment = 0;
		info.tempFragment = 0;
		info.earnings = 0;
		pestDic.Add(id, info);

	}

	/// <summary>
	/// After this, the indexed pest loops need entries recreated with CreatPestInfo before use.
	/// </summary>
	public void resetPestDic()
	{
		pestDic.Clear();
		
	}

	int offlineTime;
	public int awardTimes;
	[HideInInspector]
	bool isGetOffLine;
	int [] totalWeight;
	/// <summary>
	/// One grant per session, with offline time capped by pestOfflineLimiteTime. Example: 25200 s
	/// gives 7 h, halved by integer division to 3, then scaled by a random factor in [0.5, 1.5) and
	/// truncated, so 1 to 4. Fragments go to tempFragment of random eligible pests until
	/// AddFragment commits them. With no eligible pest, the count is still returned and the guard
	/// stays off.
	/// </summary>
	public int GetOutLineFragment()
	{
        if (isGetOffLine) {
			return 0; 
		}
		if (offlineTime > ArchiveMgr.getInst().pestOfflineLimiteTime) {
			offlineTime = ArchiveMgr.getInst().pestOfflineLimiteTime;
		}
		int tmp = (int)((offlineTime / 3600) / 2 * UnityEngine.Random.Range(0.5f, 1.5f));
		GetMaxUnLockPestId();
		isUnLock();
		if(isUnLockList.Count > 0)
		{
			for (int i = 0; i< tmp; i++)
			{
				int num = UnityEngine.Random.Range(0,AllPestId);
				num = isUnLockList[UnityEngine.Random.Range(0,isUnLockList.Count)];

				//增加pest临时碎片	
				pestDic[num].tempFragment++;
			}
			isGetOffLine = true;
		}

		return tmp;
	}

	public int[] randomNum = new int[3];
	public int[] priceFragement = new int[3];
	/// <summary>
	/// awardTimes must be 0–2 to index the three slots. Example: BonusTime 1800 computes 0 and is
	/// raised to 1; the default -1 stays 0. All fragments go straight into Fragment of one random
	/// eligible pest, or pest 0 when none is eligible.
	/// </summary>
	public int SetOutLineFragment(int BonusTime = -1)
	{
		priceFragement[awardTimes] = (int)((BonusTime / 3600) / 2 * UnityEngine.Random.Range(0.5f, 1.5f));
		if (BonusTime > 0 && priceFragement[awardTimes]<= 0)
		{
			priceFragement[awardTimes] = 1;
		}
		GetMaxUnLockPestId();
		isUnLock();
		if(isUnLockList.Count > 0)
		{
			int index = UnityEngine.Random.Range (0, isUnLockList.Count);
			randomNum[awardTimes] = isUnLockList[index];
			for (int i = 0; i < priceFragement[awardTimes]; i++) {
				pestDic [randomNum[awardTimes]].Fragment += 1;
			}
		}else{
			randomNum[awardTimes] = 0;
			for (int i = 0; i < priceFragement[awardTimes]; i++) {
				pestDic [randomNum[awardTimes]].Fragment += 1;
			}
		}

		return priceFragement[awardTimes];
	}

	/// <summary>
	/// Counts pests holding uncommitted offline fragments; it is also kept in countIdNum.
	/// </summary>
	public int GetOfflineId()
	{
		//获取有碎片的 Id
		countIdNum = 0;
		for (int i = 0; i < AllPestId; i++)
		{
			if (pestDic[i].tempFragment > 0)
			{
				countIdNum++;	
			}
		}
		return countIdNum;
	}

	/// <summary>
	/// At level 10 or higher the cost is -1, so this returns false.
	/// </summary>
	public bool isCanLvUp(int id)
	{
		int needFragment = GetLvUpNeedfragment(id);
		int fragment = pestDic[id].Fragment;
		if (fragment >= needFragment && needFragment!=-1)
		{
			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// Fragments are deducted without a balance check, so callers use isCanLvUp first. Earnings
	/// accumulate per level: 0 to 3 adds 0.01 + 0.02 + 0.02 = 0.05. Then fragmentPrice and belts
	/// 1..maxUnlockEngineID are refreshed so prices pick up the new bonus.
	/// </summary>
	public void lvUp(int id)
	{
		int needfragment = GetLvUpNeedfragment(id);
		if (pestDic[id].level > 9)
		{
			return;
		}
		pestDic [id].Fragment -= needfragment;
        PlatformHelper.getInst().GADesignEvent("Quality" + (id+1) + "_LvUp" + pestDic[id].level);
		pestDic [id].level += 1;
		pestDic [id].earnings += GetEarnings (pestDic [id].level);
		GetFragmentPrice();
		for (int i = 1; i < maxUnlockEngineID + 1; ++i) {
			BeltScroll.getInst().upGradeEngine(i);
		}
	}

	/// <summary>
	/// Commits pending offline fragments, doubled when asked, and clears them.
	/// </summary>
	public void AddFragment(bool isDouble)
	{
		int multi = 1;
		if(isDouble)
		{
			multi *= 2;
		}

		for (int i = 0; i < AllPestId; i++)
		{	
			pestDic[i].Fragment += pestDic[i].tempFragment * multi;
			pestDic[i].tempFragment = 0;
		}
	}

	List <int> isUnLockList = new List<int>();
	/// <summary>
	/// Rebuilds the draw pool: pests with a level or any fragments, except those at level 10.
	/// </summary>
	public void isUnLock()
	{
		isUnLockList.Clear();
		for (int i = 0; i < AllPestId; i++)
		{
			if (pestDic[i].level > 0 || pestDic[i].Fragment > 0)
			{
				// Pests at the top level, 10, are left out of the random fragment draws.
				if (pestDic[i].level != 10)
				{
					isUnLockList.Add(i);
				}
			}
		}
	}

	/// <summary>
	/// Ids are visited in ascending order, so this returns the highest id at level 1 or above, or
	/// 0. unlockPestId fills from slot 0, and slots past the count keep earlier values.
	/// </summary>
	public int GetMaxUnLockPestId()
	{
		maxPestId = 0;
		int num = 0;
		for(int i = 0; i < AllPestId; i ++)
		{
			if (pestDic[i].level >= 1)
			{
				maxPestId = pestDic[i].Id;
				unlockPestId[num] = pestDic[i].Id;
				num++;
			}
		}
		return maxPestId;
	}

	/// <summary>
	/// Increment added when reaching a level, not a total; levels 1 to 10 together give 0.68.
	/// </summary>
	public float GetEarnings(int lv)
	{
		switch(lv)
		{
		case 0:
			return 0;
		case 1:
			return 0.01f;
		case 2:
			return 0.02f;
		case 3:
			return 0.02f;
		case 4:
			return 0.03f;
		case 5:
			return 0.03f;
		case 6:
			return 0.04f;
		case 7:
			return 0.06f;
		case 8:
			return 0.12f;
		case 9:
			return 0.15f;
		default:
			return 0.2f;
		}
	}

	/// <summary>
	/// Cost to leave the current level; at level 10 it returns -1.
	/// </summary>
	public int GetLvUpNeedfragment(int id)
	{
		if (pestDic [id] != null) {
			switch (pestDic [id].level) {
			case 0:
				return 1;
			case 1:
				return 10;
			case 2:
				return 20;
			case 3:
				return 30;
			case 4:
				return 50;
			case 5:
				return 80;
			case 6:
				return 120;
			case 7:
				return 240;
			case 8:
				return 480;
			case 9:
				return 10000;
			default:
				return -1;
			}
		}
		return -1;
	}

	public void sendBeltUpBtnEvent(int id, BeltUpType type) {
		if (beltUpBtnEvent != null) {
			beltUpBtnEvent (id, type);
		}
	}

	/// <summary>
	/// num·1000^unitNum, so (5, 2) gives 5,000,000.
	/// </summary>
	public BigInteger getBigInteger(int num, int unitNum) {
		return (BigInteger)num * new BigInteger(10).pow(unitNum * 3);
	}

	string tmpStr;
	/// <summary>
	/// Example: 1234567 has 7 digits, so the index is ceil(7/3)-1 = 2 and the result is "1" +
	/// unitLst[2]. Example: 5·10^15 becomes 5·10^9 with 2 skipped units, giving "5" + unitLst[5].
	/// Past the last unit, the bare digits are returned.
	/// </summary>
	public string getUnitString(BigInteger bigNum) {
		int skippedUnits = 0;
		// Repeatedly drops six digits (two unit steps) while the value exceeds 10^12, so ToString
		// stays short.
		while(bigNum > 1000000000000) {
			bigNum /= 1000000;
			skippedUnits += 2;
		}
		tmpStr = bigNum.ToString();
		int bigUnitIndex = Mathf.CeilToInt(tmpStr.Length * 1.0f / 3) - 1;
		if (bigUnitIndex + skippedUnits >= unitLst.Count) {
			Debug.LogWarning(">>>>>>>>>>>>>>>out range max unit!!!!!!!!!!!!");
			return tmpStr;
		}
		tmpStr = tmpStr.Substring(0, tmpStr.Length - bigUnitIndex * 3) + unitLst[bigUnitIndex + skippedUnits];
		return tmpStr;
	}

	/// <summary>
	/// One decimal: 1234567 gives "12" and then "1.2"; 1034567 drops the trailing 0 and gives "1".
	/// Values of three digits or fewer get unitLst[0].
	/// </summary>
	public string getUnitOnePointString(BigInteger bigNum) {
		int skippedUnits = 0;
		while(bigNum > 1000000000000) {
			bigNum /= 1000000;
			skippedUnits += 2;
		}
		tmpStr = bigNum.ToString();
		int bigUnitIndex = Mathf.CeilToInt(tmpStr.Length * 1.0f / 3) - 1;
		if (bigUnitIndex + skippedUnits >= unitLst.Count) {
			Debug.LogWarning(">>>>>>>>>>>>>>>out range max unit!!!!!!!!!!!!");
			return tmpStr;
		}
		
		if (tmpStr.Length > 3) {
			tmpStr = tmpStr.Substring(0, tmpStr.Length - bigUnitIndex * 3 + 1);
			tmpStr = tmpStr.Substring(tmpStr.Length - 1, 1) == "0" ? tmpStr.Substring(0, tmpStr.Length - 1) : tmpStr.Insert(tmpStr.Length - 1, ".");
		}
		return tmpStr + unitLst[bigUnitIndex + skippedUnits];
	}

	/// <summary>
	/// Example: 1234567 becomes "1.234567", is cut after pointNum digits to "1.234", and trailing
	/// zeros are trimmed. So 1200000 gives "1.2" and 1000000 gives "1".
	/// </summary>
	public string getUnitMorePointString(BigInteger bigNum, int pointNum = 3) {
		int skippedUnits = 0;
		while(bigNum > 1000000000000) {
			bigNum /= 1000000;
			skippedUnits += 2;
		}
		tmpStr = bigNum.ToString();
		int bigUnitIndex = Mathf.CeilToInt(tmpStr.Length * 1.0f / 3) - 1;
		if (bigUnitIndex + skippedUnits >= unitLst.Count) {
			Debug.LogWarning(">>>>>>>>>>>>>>>out range max unit!!!!!!!!!!!!");
			return tmpStr;
		}
		if (tmpStr.Length > 3) {
			int strLen = tmpStr.Length - bigUnitIndex * 3;
			tmpStr = tmpStr.Insert(strLen, ".");
			//五位开始都不补零
			strLen = tmpStr.Length > strLen + pointNum + 1 ? strLen + pointNum : tmpStr.Length - 1;
			for (int i = strLen; i > 0; --i) {
				if (tmpStr[i] == '.') {
					tmpStr = tmpStr.Substring(0, i);
					break;
				}
				if (tmpStr[i] != '0') {
					tmpStr = tmpStr.Substring(0, i+1);
					break;
				}
			}
		}
		return tmpStr + unitLst[bigUnitIndex + skippedUnits];
	}

	/// <summary>
	/// Keeps needUnitNum three-digit groups with commas and adds the suffix for the dropped groups.
	/// Example: 1234567890 with 2 groups gives "1,234" + unitLst[2]. When nothing would be dropped,
	/// all digits get commas, as in "1,234,567".
	/// </summary>
	public string getUnitSpaceString(BigInteger bigNum, int needUnitNum) {
		tmpStr = bigNum.ToString();
		int bigUnitIndex = Mathf.CeilToInt(tmpStr.Length * 1.0f / 3);
		int tmpUnitIndex = bigUnitIndex - needUnitNum;
		if (tmpUnitIndex >= unitLst.Count || tmpUnitIndex <= 0) {
			if(tmpStr.Length > 3) {
				for (int i = 0; i < bigUnitIndex - 1; ++i) {
					tmpStr = tmpStr.Insert(tmpStr.Length - (3 * (i + 1) + i), ",");
				}
			}
			return tmpStr;
		}
		
		tmpStr = tmpStr.Substring(0, tmpStr.Length - tmpUnitIndex * 3);
		for (int i = 0; i < needUnitNum - 1; ++i) {
			tmpStr = tmpStr.Insert(tmpStr.Length - (3 * (i + 1) + i), ",");
		}
		return tmpStr + unitLst[tmpUnitIndex];
	}
	
	/// <summary>
	/// Removes unit·3 digits before converting, so the int holds only the leading part.
	/// </summary>
	public int getIntByUnit(BigInteger bigNum, int unit) {
		return (bigNum / new BigInteger(10).pow(unit * 3)).IntValue();
	}

    /// <summary>
    /// Either a subscription or the purchase counts.
    /// </summary>
    public bool hasRemoveAds()
    {
        if (subscriptionState || isRemoveAds)
        {
            return true;
        }
        return false;
    }

    [HideInInspector]
    public bool canControl = true;
	public void  delayControl(){
		StartCoroutine(delayControlRun());
	}

	IEnumerator delayControlRun(){
		yield return new WaitForSeconds(0.3f);
		canControl = true;
	}

	/// <summary>
	/// lastOffLineTime is stamped with now, so the next Awake measures the absence from this save.
	/// ResetOestDic then zeroes tempFragment in pestDic, the dictionary just handed to the archive,
	/// so offline fragments not yet committed by AddFragment are dropped.
	/// </summary>
	public void save(Archive archive) {
		archive.level = level;
		archive.gold = gold.ToString();
		archive.engineDic = engineDic;
        archive.pestDic = pestDic;
		archive.loginNum = loginNum;
		archive.needExp = needExp.ToString();
		archive.buffLst = buffLst;
		lastOffLineTime = GameDataUtils.getCurTicks();
		archive.lastOffLineTime = lastOffLineTime;
		archive.guideIndex = guideIndex;
		archive.useBuffNum = useBuffNum;
		archive.secretAgree = secretAgree;
		archive.subscriptionState = subscriptionState;

		archive.vipAccelerateTime = vipAccelerateTime;

		archive.virusAccelerateNum = virusAccelerateNum;
		archive.productivityAccelerateNum = productivityAccelerateNum;
		archive.mysteriousGiftNum = mysteriousGiftNum;
		archive.superAccelerateNum = superAccelerateNum;
		archive.mysteriousStatueNum = mysteriousStatueNum;
		archive.isEvaluate = isEvaluate;
		archive.rejectEvaluateNum = rejectEvaluateNum;
		archive.isRemoveAds = isRemoveAds;
		archive.preAutoOpenEvaluateTime = preAutoOpenEvaluateTime;
		archive.unlockBottomBuffEventBtn = unlockBottomBuffEventBtn;
		archive.globalSellScale = globalSellScale;
		ResetOestDic();
		Debug.Log(">>>>>>>>>>>>>save finish");
	}

	public void ResetOestDic()
	{
		for (int i = 0; i < AllPestId; i++)
		{
			pestDic[i].tempFragment = 0;
		}
	}

	/// <summary>
	/// Sums each weight column of Config.BonusWeightInfo; RandomShopBonus draws against these
	/// totals.
	/// </summary>
	void GainAllWeight()
	{
        totalWeight = new int[3];
        for (int i = 0; i < Config.BonusWeightInfo.Count; i++)
        {
            totalWeight[0] += Config.BonusWeightInfo[i].Weight1;
            totalWeight[1] += Config.BonusWeightInfo[i].Weight2;
            totalWeight[2] += Config.BonusWeightInfo[i].Weight3;
        }
	}

	/// <summary>
	/// Weighted pick. Example: weights 10, 30, 60 for index 0 give a total of 100, and a roll of 35
	/// first falls under the running sum 40, so it returns 1. index must be 0–2.
	/// </summary>
	public int RandomShopBonus(int index)
	{
		int randomTotalWeight = UnityEngine.Random.Range(0,totalWeight[index]);
        int weightStack = 0;
		for (int i = 0; i < Config.BonusWeightInfo.Count; i++)
		{
			if (index == 0)
			{
				weightStack += Config.BonusWeightInfo[i].Weight1;
			}else if (index == 1)
			{
				weightStack += Config.BonusWeightInfo[i].Weight2;
			}else if (index == 2)
			{
				weightStack += Config.BonusWeightInfo[i].Weight3;
			}
			if (randomTotalWeight < weightStack)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Only positive cooldowns are charged. They can drop below 0 here; the loops later clamp them
	/// to 0.
	/// </summary>
	void CalculateOfflineInAllBuff(int offlinetime)
	{
		if(Config._AllBuff.ContainsKey("Bonus") && Config._AllBuff["Bonus"] > 0)
		{
			Config._AllBuff["Bonus"] -= offlinetime;
		}
		if (Config._AllBuff.ContainsKey("Diamond") && Config._AllBuff["Diamond"] > 0)
		{
			Config._AllBuff["Diamond"] -= offlinetime;
		}
	}

	/// <summary>
	/// Sets or overwrites the cooldown, then restarts the matching countdown loop.
	/// </summary>
	public void AddBuff(string buffName,int BuffCD)
	{
		if (Config._AllBuff.ContainsKey(buffName))
		{
			Config._AllBuff[buffName] = BuffCD;
		}
		else
		{
			Config._AllBuff.Add(buffName,BuffCD);
		}
		if (buffName.Equals("Bonus"))
		{
			LoopShopBonusAdsItem();
		}else if (buffName.Equals("Diamond"))
		{
			LoopShopDiamondAdsItem();
		}
	}

    public string CDforBonus = string.Empty;

	TimeSpan bonusSpan;
	/// <summary>
	/// Each run takes one from the Bonus cooldown and stops at 0. Otherwise it formats hours (days
	/// folded in), minutes and seconds without padding, so 3724 gives "1:2:4", and schedules itself
	/// again with 1.
	/// </summary>
	void LoopShopBonusAdsItem()
	{
		Config._AllBuff["Bonus"]--;
		if (Config._AllBuff["Bonus"] <=0)
		{
			Config._AllBuff["Bonus"] = 0;
			return;
		}
		bonusSpan = TimeSpan.FromSeconds(Config._AllBuff["Bonus"]);
		CDforBonus = (bonusSpan.Days*24+bonusSpan.Hours) + ":" + bonusSpan.Minutes + ":" + bonusSpan.Seconds;
		GameMgr.getInst().mLogicScheduler.Schedule(LoopShopBonusAdsItem, 1,"LoopShopBonusAdsItem");
	}

	public string CDforDiamond = string.Empty;

	TimeSpan diamondSpan;
	/// <summary>
	/// Same countdown as the Bonus loop, but for the Diamond cooldown and CDforDiamond.
	/// </summary>
	void LoopShopDiamondAdsItem()
	{
		Config._AllBuff["Diamond"]--;
		if (Config._AllBuff["Diamond"] <= 0)
		{
			Config._AllBuff["Diamond"] = 0;
			return;
		}
		diamondSpan = TimeSpan.FromSeconds(Config._AllBuff["Diamond"]);
		CDforDiamond = (diamondSpan.Days * 24 + diamondSpan.Hours) + ":" + diamondSpan.Minutes + ":" + diamondSpan.Seconds;
		GameMgr.getInst().mLogicScheduler.Schedule(LoopShopDiamondAdsItem, 1, "LoopShopDiamondAdsItem");
	}

	// Guide steps (Guide.createGuide): 1 belt, 2 line level button, 3 player level button, 4 unlock line 2, 5 event button, 6 panel upgrade button, 7 panel close; guideIndex runs 1, 2, 6, 7, 3, 4, 5.
	public enum GUIDE_STEP { twoLayer = 1, machineBuy = 2, paotaiUpgrade = 3, factoryUpgradeBenten = 4, clickBubffBtn = 5, createBuff = 6, factoryUpgradePaotai = 7 }
}
