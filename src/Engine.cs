/*
 * Runs one production line. init loads the line's EngineInfo. Only when the line is unlocked does
 * it build the pools for input, output, creature and cream items, start both belts and apply the
 * level values. updateMechanism turns the level into belt, grinder and bottom-move speeds,
 * productivity and sale price through GameMgr. setTmpSpeed lays a temporary reversed speed over
 * those values, and stopTmpSpeed restores them. Items enter beltIn through createInItemToBeltIn,
 * which counts spawns to choose item kinds, while the createOut methods fill beltOut and sales
 * become gold shown with pooled FlyGold popups.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Engine : MonoBehaviour {
	/// <summary>
	/// Overwritten by init and passed on to engineUI.initUI.
	/// </summary>
	private int openLv = 1;
	[HideInInspector]
	public int id;
	[HideInInspector]
	public BigInteger sellPrice = 10;
	/// <summary>
	/// Multiplies every sale. setSellScale truncates its float, so 2.7 becomes 2.
	/// </summary>
	public int sellScale = 1;
	public BeltEngine beltOut;
	public BeltEngine beltIn;
	public EngineUI engineUI;
	/// <summary>
	/// Per-level value from GameMgr. It becomes createCountMinute whenever productivityScale is not
	/// above 1.
	/// </summary>
	[HideInInspector]
	public int productivity = 1;
	private EngineInfo info;

	/// <summary>
	/// Zero means no boost, and only then does updateMechanism push productivity to the material
	/// speed. Values above 1 replace createCountMinute directly.
	/// </summary>
	private float productivityScale;
	
	/// <summary>
	/// Normal level speeds. They are kept while a temporary speed is active, so stopTmpSpeed can
	/// restore them.
	/// </summary>
	[HideInInspector]
	public float beltSpeedNum;
	[HideInInspector]
	public float gearSpeedNum;
	[HideInInspector]
	public float creamAniSpeedNum;
	[HideInInspector]
	public float bottomMoveSpeedNum;

	/// <summary>
	/// Non-zero only between setTmpSpeed and stopTmpSpeed. tmpbeltSpeedNum == 0 is the test
	/// runStart and updateMechanism use for no override.
	/// </summary>
	private float tmpbeltSpeedNum = 0;
	private float tmpGearSpeedNum = 0;
	private float tmpCreamAniSpeedNum = 0;
	private float tmpBottomMoveSpeedNum = 0;

	private string itemInName;
	private string itemOutName;
	private string itemInCreamName;
	private string itemOutCreamName;
    private string itemPestName;
	[HideInInspector]
	public string creamAniName;

	/// <summary>
	/// Counts input spawns. It picks plain or cream input items, and its parity picks the output
	/// kind in the two-argument createOutItemToBeltOut.
	/// </summary>
	private int alreadyCreateNum;
	/// <summary>
	/// Spawns since the last creature item, compared against the 80 or 240 threshold in
	/// createInItemToBeltIn.
	/// </summary>
	private int pestCreatTime;
	/// <summary>
	/// Created lazily by createMakeAni on the first playMakeAni call.
	/// </summary>
	private Animator ani;
	private string aniName;

	private Transform engineTR;
	
	private int _sellCount;
	public int sellCount
	{
		get{ return _sellCount; }
		set{ _sellCount = value; } 
	}
	[HideInInspector]
	public EngineType engineType;
	/// <summary>
	/// Paired by index with the last dimension of switchSpritesName, which is indexed [style,
	/// colour, slot]. More than 7 renderers would run past that dimension.
	/// </summary>
	public SpriteRenderer[] switchSprites;
	 //所有机器默认颜色 设置
	private string[,,] switchSpritesName = new string[3, 3, 7]{
			//新普通机器图集和控制柜
		{{"scx_jiqi_06", "scx_jiq_04", "scx_jiq_05", "scx_jiqi03", string.Empty, string.Empty, string.Empty}, {"scx_blue_jiqi_06", "scx_blue_jiq_04", "scx_blue_jiq_05", "scx_blue_jiqi03", string.Empty, string.Empty, string.Empty}
			, {"scx_yellow_jiq_06", "scx_yellow_jiq_04", "scx_yellow_jiq_05", "scx_yellow_jiq_03", string.Empty, string.Empty, string.Empty}}
		//新薄片图集
		,{{"scx_red_xiqu1a", "scx_red_xiqu1a", "scx_red_xiqu1a", "scx_red_xiqu1a", "scx_red_jiqi03", "scx_red_jiqi03", string.Empty}
			, {"scx_lan_xiqu1a", "scx_lan_xiqu1a", "scx_lan_xiqu1a", "scx_lan_xiqu1a", "scx_lan_jiqi03", "scx_lan_jiqi03", string.Empty}
			, {"scx_yellow_xiqu1a", "scx_yellow_xiqu1a", "scx_yellow_xiqu1a", "scx_yellow_xiqu1a", "scx_yellow_jiqi03", "scx_yellow_jiqi03", string.Empty}}
		//新加厚图集
		, {{"scx_red_jiqi", "scx_red_pentou4", "scx_red_pentou4", "scx_red_pentou4", "scx_red_pentou4", "scx_red_pan", string.Empty}
			, {"scx_blue_jiqi", "scx_blue_pentou4", "scx_blue_pentou4", "scx_blue_pentou4", "scx_blue_pentou4", "scx_blue_pan", string.Empty}
			, {"scx_huang_jiqi", "scx_huang_pentou4", "scx_huang_pentou4", "scx_huang_pentou4", "scx_huang_pentou4", "scx_huang_pan", string.Empty}}
	};
	/// <summary>
	/// Line ids allowed to spawn creature items, scanned by IsCanPest.
	/// </summary>
	private int[] pestId = new int[12] { 4, 6, 9, 12, 15, 18, 20, 24, 26, 30, 33, 39 };
	// Use this for initialization
	void Start () {
	}
	/// <summary>
	/// Before init has loaded info, enabling does nothing; init calls runStart itself once the line
	/// is unlocked.
	/// </summary>
	void OnEnable (){
		if (info != null) {
			runStart ();
		}
	}
	/// <summary>
	/// True once info exists and the input grinder's smashNum is still zero.
	/// </summary>
	public bool isLoading(){
		if (info != null&&beltIn.gearGrinder.smashNum == 0) {
			return true;
		}
		return false;
	}
	public void init (int id,int openLv){
		this.id = id;
		this.openLv = openLv;
        // info may be null, and engineUI.initUI still receives it. Everything below is skipped
        // unless the line is unlocked.
        info = GameMgr.getInst().getEngineInfo(id);
        engineUI.initUI(info, openLv, this);
		
        if (info != null && info.state == BeltState.unlock) {
			GameUIMgr.getInst().subscriptionUI.setSubscriptionBtn();
			// Each unlocked line overwrites maxUnlockEngineID with its own id, so the last
			// unlocked line initialised sets it.
			GameMgr.getInst ().maxUnlockEngineID = info.id;
			//在线奖励避精灵
			GameUIMgr.getInst().pestUI.PestIsCanOpen(GameMgr.getInst().maxUnlockEngineID);
			itemInName = "line" + id;
			itemOutName = "line" + id + "_";
			itemPestName = "LitlePest1";
            // Output pools are keyed with an index suffix. Plain output uses only index 0 and
            // cream output 0 to 2, the prefabIndex values a type-1 createOutItemToBeltOut call
            // with num up to 3 asks for.
            MyPool.getInst().createPoolPrefab(itemInName, id);
			MyPool.getInst().createPoolPrefab(itemOutName+"0",id, true);
			MyPool.getInst().createPoolPrefab (itemPestName,id,true);
            itemInCreamName = "cream" + id;
			itemOutCreamName = "cream" + id + "_";
			MyPool.getInst().createCreamPoolPrefab ("cream",itemInCreamName);
			MyPool.getInst().createCreamPoolPrefab ("cream_0",itemOutCreamName+"0");
			MyPool.getInst().createCreamPoolPrefab ("cream_1",itemOutCreamName+"1");
			MyPool.getInst().createCreamPoolPrefab ("cream_2",itemOutCreamName+"2");
         	creamAniName = "creamAni" + id;
			MyPool.getInst().createCreamAniPoolPrefab (creamAniName);

			// Picks the cream animation for the output belt. For example, id 5 gives 5 and id 20
			// gives 1 + 1 = 2, while id 19 would give 0 + 1 = 1 and is forced to 19 instead.
			int creamId = id % 19 + id / 19;
			if (id == 19) {
				creamId = 19;
			}
			beltOut.iceCream.init (new object[]{"creamAni" + creamId});

			runStart ();
			// upGrade refreshes the UI and recomputes all three mechanisms again after runStart.
			upGrade ();
		}
	}
	public void loadTexture(){
		// The callback runs 0.3 seconds later on a DOTween sequence, not immediately.
		DOTween.Sequence ().AppendInterval (0.3f).AppendCallback (delegate {
			// styleIndex is the machine style and colorIndex the colour row, cycling every 3 and every 9
			// ids; e.g. id 5 gives styleIndex = 1, colorIndex = 1. switchSprites must have at most 7
			// entries to fit the third dimension.
			int styleIndex = (id - 1) % 3;
			int colorIndex = (id - 1) / 3 % 3;
			for (int i = 0; i < switchSprites.Length; i++) {
				string spriteName = switchSpritesName [styleIndex, colorIndex, i];
				// Empty names leave that renderer's current sprite in place.
				if (spriteName != string.Empty) {
					switchSprites [i].sprite = CommonWorkFlow.PPTextureManage.getInstance ().LoadAtlasSprite ("engine", spriteName);
				}
			}
		});
	}

	/// <summary>
	/// updateMechanism only updates pre-velocities while an override is active. runStart therefore
	/// reapplies setTmpSpeed afterwards to put the reversed speeds back, then reapplies
	/// productivityScale, since the productivity branch skips the material machine when a scale is
	/// set. Each call starts another engineUI.autoUpdate coroutine.
	/// </summary>
	public void runStart(){
			beltIn.play();
			beltOut.play();
		updateMechanism (BeltUpType.earn);
		updateMechanism (BeltUpType.beltSpeed);
		updateMechanism (BeltUpType.productivity);

		if (tmpbeltSpeedNum > 0) {
			setTmpSpeed (tmpbeltSpeedNum, tmpGearSpeedNum,tmpCreamAniSpeedNum,tmpBottomMoveSpeedNum);
		}

		setProductivityScale (productivityScale);

		StartCoroutine(engineUI.autoUpdate());
	}
	public int getTotalItemNum(){
		return beltIn.itemMachines.Count;
	}
	public bool canCreateItem(){
		if (info == null) {
			return false;
		}
		if (info.state != BeltState.unlock) {
			return false;
		}
		if (!reachedMaxCount()) {
			if (info.lv == 1 && id == 1) {
				if (beltIn.itemMachines.Count > 0) {
					return false;
				}
			}
			return true;
		}
		return false;
	}

	public bool reachedMaxCount(){
		// Uses >, so with a limit of 20 the 21st item can still be created.
		return getTotalItemNum() > Config.maxNumItem;
	}

	public void updateMechanism(BeltUpType type){
		if (info == null) {
			return;
		}
		if (type == BeltUpType.beltSpeed) {
			#region LevelInfo
			beltSpeedNum = GameMgr.getInst().getBeltSpeed(info.lv);
			gearSpeedNum = GameMgr.getInst().getGearGrinderSpeed(info.lv);
			creamAniSpeedNum = GameMgr.getInst().getCreamCreateSpeed(info.lv);
			bottomMoveSpeedNum = GameMgr.getInst().getBottomMoveSpeed(info.lv);
			#endregion
			if(tmpbeltSpeedNum == 0){
				if(id == 1&&info.lv == 1&&info.rebirthLv == 0){
					beltIn.updateVelocity(0);
				}else{
					beltIn.updateVelocity (beltSpeedNum);
				}
				beltOut.updateVelocity(beltSpeedNum);
				beltOut.iceCream.setVelocity(1,bottomMoveSpeedNum);
				beltIn.gearGrinder.setVelocity (gearSpeedNum);
			}
			// Pre-velocities always take the normal level speeds, whether or not an override is
			// active.
			beltIn.setPreVelocity (beltSpeedNum);
			beltOut.setPreVelocity (beltSpeedNum);
			beltIn.updateOffset ();
			beltOut.iceCream.setPreVelocity (1,bottomMoveSpeedNum);
			beltIn.gearGrinder.setPreVelocity (gearSpeedNum);
		} else if (type == BeltUpType.productivity) {
			productivity = GameMgr.getInst().getProductivity(info.lv);
			if (productivityScale== 0f) {
				beltIn.updateMaterialSpeed (productivity);
			}
		} else {
			#region LevelInfo
			// Any type other than beltSpeed or productivity lands here, so BeltUpType.earn
			// refreshes the sale price.
			sellPrice = GameMgr.getInst().getSellPrice(id, info.lv,info.rebirthLv);
			#endregion
		}
	}
	public void upGrade(){
		engineUI.upGrade ();
		updateMechanism (BeltUpType.earn);
		updateMechanism (BeltUpType.beltSpeed);
		updateMechanism (BeltUpType.productivity);
	}
	public void updateUI(){
		engineUI.updateUI ();
	}
	/// <summary>
	/// Gold is scale * sellScale * sellPrice. A positive dashboard multiple is applied in
	/// thousandths, multiplying before dividing. For example, multiple 1.5 gives 1500, and price 10
	/// with scale 2 gives 20 * 1500 / 1000 = 30.
	/// </summary>
	public void sellItem(int scale = 1, int times = 1){
        int multiple = (int)(Config.dashboardInfo.multiple * 1000f);
        if (Config.dashboardInfo.multiple <= 0f) {
            sellgold = scale * sellScale * sellPrice;
        } else {
            sellgold = scale * sellScale * sellPrice * multiple / 1000;
        }
		GameMgr.getInst ().addGold (sellgold, true);

        sellCount++;
		//第一关
		if(sellCount == 1&&GameMgr.getInst ().guideIndex < 1 && GameUIMgr.getInst().guide.isGuiding())
		{
            PlatformHelper.getInst().GADesignEvent("Guide_Drag");
            GameUIMgr.getInst ().guide.removeGuide ();
		}
		// The first coin flies at once; each further one is delayed by 0.2 seconds per index, all
		// showing this sale's gold.
		BigInteger saleGold = sellgold;
		for (int i = 0; i < times; i++) {
			if (i == 0) {
				FlyGold fg = getPoolFlyGold ();
				fg.fly (GameMgr.getInst().getUnitOnePointString (sellgold), delegate {
					addPoolFlyGold (fg);
				},sellCount,scale*sellScale > 1 ? 1 : 0);
			} else {
				DOTween.Sequence ().AppendInterval (i*0.2f).AppendCallback (delegate {
					FlyGold fg = getPoolFlyGold ();
					fg.fly (GameMgr.getInst().getUnitOnePointString (saleGold), delegate {
						addPoolFlyGold (fg);
					},sellCount,scale*sellScale > 1 ? 1 : 0);
				});
			}
		}
	}
    /// <summary>
    /// Same pricing and guide handling as sellItem, but always one popup, and the popup flag looks
    /// at sellScale alone.
    /// </summary>
    public void sellItemDefualtColor(int scale = 1) {
        int multiple = (int)(Config.dashboardInfo.multiple * 1000f);
        if (Config.dashboardInfo.multiple <= 0f) {
            sellgold = scale * sellScale * sellPrice;
        } else {
            sellgold = scale * sellScale * sellPrice * multiple / 1000;
        }
        GameMgr.getInst().addGold(sellgold, true);

        sellCount++;
        //第一关
        if (sellCount == 1 && GameMgr.getInst().guideIndex < 1 && GameUIMgr.getInst().guide.isGuiding())
        {
            PlatformHelper.getInst().GADesignEvent("Guide_Drag");
            GameUIMgr.getInst().guide.removeGuide();
        }
        FlyGold fg = getPoolFlyGold();
        fg.fly(GameMgr.getInst().getUnitOnePointString(sellgold), delegate
        {
            addPoolFlyGold(fg);
        }, sellCount, sellScale > 1 ? 1 : 0);

        
    }
    /// <summary>
    /// Holds the most recent sale's gold, shared by both sell methods.
    /// </summary>
    private BigInteger sellgold;
	
	public void setProductivityScale(float scale){
		productivityScale = scale;
		if (productivityScale > 1f) {
			// Above 1 the scale, truncated, becomes the creation count with animation index 1.
			// Otherwise the level productivity and index 0 are used.
			beltIn.materialMachine.createCountMinute = (int)productivityScale;
			beltIn.materialMachine.setAnimationIndex(1);
		} else {
			beltIn.materialMachine.createCountMinute = productivity; 
			beltIn.materialMachine.setAnimationIndex(0);
		}
	}
	/// <summary>
	/// Stores the override, then negates the belt speed. beltOut changes only when twoBelt is set.
	/// The ice cream gets mode 3 where normal speed uses 1, and both belts switch to state 1.
	/// </summary>
	public void setTmpSpeed(float beltSpeedNum, float gearSpeedNum,float creamAniSpeed,float bottomMoveSpeed,bool twoBelt = false){
		tmpbeltSpeedNum = beltSpeedNum;
		tmpGearSpeedNum = gearSpeedNum;
		tmpCreamAniSpeedNum = creamAniSpeed;
		tmpBottomMoveSpeedNum = bottomMoveSpeed;

		beltIn.updateVelocity(-tmpbeltSpeedNum);
		if (twoBelt) {
			beltOut.updateVelocity (-tmpbeltSpeedNum);
		}

		beltIn.setPreVelocity (-tmpbeltSpeedNum);
		beltIn.gearGrinder.setPreVelocity (tmpGearSpeedNum);
		beltOut.iceCream.setPreVelocity (3,tmpBottomMoveSpeedNum);
		
		beltIn.gearGrinder.setVelocity (tmpGearSpeedNum);
		beltOut.iceCream.setVelocity (3,tmpBottomMoveSpeedNum);

		beltIn.changeState (1);
		beltOut.changeState (1);
	}
	public void stopTmpSpeed(bool twoBelt = false){
		tmpbeltSpeedNum = 0;
		tmpGearSpeedNum = 0;
		tmpCreamAniSpeedNum = 0;
		tmpBottomMoveSpeedNum = 0;

		if (info.lv == 1) {
			if(id == 1){
				beltIn.updateVelocity(0);
			}else{
				beltIn.updateVelocity (beltSpeedNum);
			}
			if (twoBelt) {
				beltOut.updateVelocity (beltSpeedNum);
			}
			beltIn.gearGrinder.setVelocity (gearSpeedNum);
			beltOut.iceCream.setVelocity (1,bottomMoveSpeedNum);

			beltIn.setPreVelocity (0);
			beltIn.gearGrinder.setPreVelocity (gearSpeedNum);
			beltOut.iceCream.setPreVelocity (1,bottomMoveSpeedNum);

			beltIn.changeState (0);
			beltOut.changeState (0);
		} else {
			beltIn.updateVelocity (beltSpeedNum);
			if (twoBelt) {
				beltOut.updateVelocity (beltSpeedNum);
			}

			beltIn.setPreVelocity (beltSpeedNum);
			beltIn.gearGrinder.setVelocity (gearSpeedNum);
			beltOut.iceCream.setVelocity (1,bottomMoveSpeedNum);

			beltIn.gearGrinder.setPreVelocity (gearSpeedNum);
			beltOut.iceCream.setPreVelocity (1,bottomMoveSpeedNum);

			beltIn.changeState (0);
			beltOut.changeState (0);
		}
	}
	
	
	/// <summary>
	/// FlyGold objects are reused first-in first-out. The pool grows only when empty.
	/// </summary>
	List<FlyGold> poolFlyGold = new List<FlyGold> ();
	public void setSellScale(float scale){
		sellScale = (int)scale;
	}

	/// <summary>
	/// Shows a preformatted string and bumps sellCount without adding gold or checking the guide.
	/// </summary>
	public void createFlyGold(string priceStr){
		sellCount ++;
		FlyGold fg = getPoolFlyGold ();
		fg.fly (priceStr, delegate {
			addPoolFlyGold (fg);
		},sellCount, 0);
	}
	public bool isUnlock(){
		if (info != null && info.state == BeltState.unlock) {
			return true;
		}
		return false;
	}
	public EngineInfo getInfo(){
		return info;
	}

	void createMakeAni(){
		// Cycles through four animations. For example, id 6 gives (5 % 4) + 1 = 2, so
		// "makeMachine_2" is loaded.
		int num = (id - 1) % 4 + 1;
		aniName = "makeMachine_" + num;
		Transform aniPrefab = Resources.Load<Transform> ("Prefabs/Animation/" + aniName);
		Transform aniTR = GameObject.Instantiate<Transform>(aniPrefab);
		aniTR.SetParent (beltIn.transform, false);
		ani = aniTR.GetComponent<Animator> ();
	}
	public void playMakeAni(){
		if (ani == null) {
			createMakeAni ();
		}
		// Restarts the animation on layer 0 from normalized time 0 each call.
		ani.Play (0,0,0);
	}

	public FlyGold getPoolFlyGold(){
		if (poolFlyGold.Count > 0) {
			FlyGold flyGold = poolFlyGold [0];
			poolFlyGold.RemoveAt (0);
			return flyGold;
		}
		// New popups are parented under engineUI, keeping local transform values.
		Transform flyTR = GameObject.Instantiate<Transform>(BeltScroll.getInst().flyGoldTr);
        flyTR.SetParent(engineUI.transform, false);
		return flyTR.GetComponent<FlyGold>();
	}
	public void addPoolFlyGold(FlyGold flyGold){
		// Parked far off-screen rather than deactivated.
		flyGold.transform.position = new Vector3 (10000, 0, 0);
		
		poolFlyGold.Add (flyGold);
	}
	public Mechanism createInItemToBeltIn(Vector2 pos){
		Mechanism mechanism = null;
		// Spawns 0 to 9 are plain and spawn 10 is cream, then every tenth after it.
		if (alreadyCreateNum % 10 != 0 || alreadyCreateNum == 0) {
			mechanism = MyPool.getInst ().getPoolItem (itemInName, beltIn.transform);
			mechanism.itemType = 0;
		}else {
			mechanism = MyPool.getInst ().getPoolItem (itemInCreamName, beltIn.transform);
			mechanism.itemType = 1;
		}
        if (IsCanPest(id)) {
            if (ArchiveMgr.getInst().isNewFunction) {
                //控制精灵出现概率
                int PestCreatnum = 0;
                for (int i = 0; i < 12; i++) {
                    if (GameMgr.getInst().getPestInfo(i).Fragment > 0 || GameMgr.getInst().getPestInfo(i).level > 0) {
                        PestCreatnum = 240;
                        break;
                    } else {
                        PestCreatnum = 80;
                    }
                }

				// The creature replaces the item already taken from the pool above, which goes back
				// to its pool, so pestCreatTime counts all spawns since the last creature; the
				// threshold is 240 once any creature in the first 12 has a fragment or level,
				// otherwise 80.
				if(pestCreatTime >= PestCreatnum)
                {
					MyPool.getInst ().addPoolItem (mechanism.prefabName, mechanism);
					mechanism = MyPool.getInst ().getPoolItem (itemPestName, beltIn.transform);
					mechanism.itemType = 2;
					pestCreatTime = 0;
					PestItemLife pilTmp = mechanism.GetComponent<PestItemLife>();
					pilTmp.Birth(GameMgr.getInst().GetPestSoureid(id), beltIn);
				}
            }
        }

		// Position and rotation are reset for every item, whether pooled or creature.
		mechanism.transform.position = pos;
		mechanism.transform.eulerAngles = new Vector3 (0, 0, 0);
		
		mechanism.setEngine (this);
		beltIn.addItemMechanism (mechanism);

		// Both counters advance on every spawn, including creature spawns and lines that never
		// spawn creatures.
		alreadyCreateNum ++;
		pestCreatTime ++;
		return mechanism;
	}

	public bool IsCanPest(int num){
		for (int i = 0; i < pestId.Length; i++) {
			if (num == pestId [i]) {
				return true;
			}
		}

		return false;
	}
		
	/// <summary>
	/// Puts an index-0 output item on the input belt without touching the spawn counters.
	/// </summary>
	public Mechanism createOutItemToBeltIn(Vector2 pos){
		Mechanism mechanism = MyPool.getInst ().getPoolItem (itemOutName + "0", beltIn.transform);
		mechanism.transform.position = pos;
		mechanism.transform.eulerAngles = new Vector3 (0, 0, 0);

		mechanism.setEngine (this);
		beltIn.addItemMechanism (mechanism);

		return mechanism;
	}

	/// <summary>
	/// Type 0 takes every item from the index-0 output pool. Other types take cream index i per
	/// item. Each item is jittered within ±0.22 in x and 0 to -0.3 in y, randomly rotated, and
	/// marked beltTwo.
	/// </summary>
	public void createOutItemToBeltOut(Vector2 pos,int num,int type=0){
		Mechanism mechanism = null;
		string name = string.Empty;
		int prefabIndex = 0;
		for (int i = 0; i < num; i++) {
			if (type == 0) {
				name = itemOutName;
				prefabIndex = 0;
			} else {
				name = itemOutCreamName;
				prefabIndex = i;
			}
			mechanism = MyPool.getInst ().getPoolItem (name + prefabIndex, beltOut.transform);

			mechanism.transform.position = pos + new Vector2 (UnityEngine.Random.Range (-0.22f, 0.22f), UnityEngine.Random.Range (0, -0.3f));

			mechanism.transform.eulerAngles = new Vector3 (0, 0, UnityEngine.Random.Range (0, 360));
		
			mechanism.setEngine (this);
			mechanism.postype = beltPosType.beltTwo;
			beltOut.addItemMechanism (mechanism);
		}
	}
	/// <summary>
	/// Shared result buffer: each call clears it, so callers must copy it before calling again.
	/// </summary>
	List<Mechanism> tmplst = new List<Mechanism> ();
	/// <summary>
	/// Same pooling as the positioned overload, but positions are left to the caller.
	/// </summary>
	public List<Mechanism> createOutItemToBeltOut(int num,int type=0){
		tmplst.Clear ();
		Mechanism mechanism = null;
		string name = string.Empty;
		int prefabIndex = 0;
		for (int i = 0; i < num; i++) {
			if (type == 0) {
				name = itemOutName;
				prefabIndex = 0;
			} else {
				name = itemOutCreamName;
				prefabIndex = i;
			}
			mechanism = MyPool.getInst ().getPoolItem (name + prefabIndex, beltOut.transform);

			mechanism.transform.eulerAngles = new Vector3 (0, 0, UnityEngine.Random.Range (0, 360));

			mechanism.setEngine (this);
			mechanism.postype = beltPosType.beltTwo;
			beltOut.addItemMechanism (mechanism);
			tmplst.Add (mechanism);
		}
		return tmplst;
	}

	/// <summary>
	/// A call with just pos and num binds here, not to the overload with the optional type. Parity
	/// of alreadyCreateNum stays fixed in the loop, so all items are the same kind, and postype is
	/// not set.
	/// </summary>
	public void createOutItemToBeltOut(Vector2 pos,int num){
		Mechanism mechanism = null;
		string name = string.Empty;
		int prefabIndex = 0;
		for (int i = 0; i < num; i++) {
			if (alreadyCreateNum % 2 == 0) {
				name = itemOutName;
				prefabIndex = 0;
			}else{
				name = itemOutCreamName;
				prefabIndex = i;
			}
			mechanism = MyPool.getInst ().getPoolItem (name + prefabIndex, beltOut.transform);

			mechanism.transform.position = pos + new Vector2(UnityEngine.Random.Range(-0.22f, 0.22f), UnityEngine.Random.Range(0f, -0.3f));
		
			mechanism.transform.eulerAngles = new Vector3 (0, 0, UnityEngine.Random.Range (0, 360));
		
			mechanism.setEngine (this);
			beltOut.addItemMechanism (mechanism);
		}
	}

	public Mechanism createSpecialItemBeltIn(Vector2 pos){
		Transform specialItemTR = BeltScroll.getInst ().getSpecialItem ();
		if (specialItemTR != null) {
			Mechanism mechanism = specialItemTR.GetComponent<Mechanism> ();
			// The parent check compares names, not references. The item is attached to this
			// engine, not to beltIn.
			if (mechanism.transform.parent.name != this.transform.name) {
				mechanism.transform.SetParent (this.transform);
			}
			mechanism.transform.position = pos;
			mechanism.transform.eulerAngles = new Vector3 (0, 0, 0);

			mechanism.setEngine (this);
			beltIn.addItemMechanism (mechanism);
			return mechanism;
		}
		// Returns null when BeltScroll has no special item to give.
		return null;
	}
}
