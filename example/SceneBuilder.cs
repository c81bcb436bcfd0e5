// The host's part of Unity's scene "game": it creates the objects the scene holds, with the
// inspector values that matter, and wakes them in an order where every Awake finds what it reads.
using System;
using System.Reflection;
using PathologicalGames;
using UnityEngine;

public class SceneBuilder
{
	public ArchiveMgr archiveMgr;
	public PlatformHelper platformHelper;
	public Camera mainCamera;
	public GameMgr gameMgr;
	public GameUIMgr gameUIMgr;
	public BeltScroll beltScroll;
	public ScrollMove scrollMove;
	public PestBirth pestBirth;

	static readonly FieldInfo[] configFields = typeof(Config).GetFields(BindingFlags.Static | BindingFlags.Public);
	static readonly object[] configStart = Array.ConvertAll(configFields, f => f.IsLiteral ? null : f.GetValue(null));

	/// <summary>Clears the stand-in world and the game's static state (Config) as a new process has it.</summary>
	public static void ResetWorld()
	{
		StandIn.Reset();
		for (int i = 0; i < configFields.Length; i++)
		{
			FieldInfo f = configFields[i];
			if (!f.IsLiteral)
			{
				object v = configStart[i];
				f.SetValue(null, v == null || v is string || f.FieldType.IsValueType ? v : Activator.CreateInstance(f.FieldType));
			}
		}
	}

	/// <summary>An inactive object carrying T, so inspector values can be set before it wakes.</summary>
	public static T Make<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		return go.AddComponent<T>();
	}

	static Sprite[] Sprites(string path, int count)
	{
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
		{
			sprites[i] = Resources.Load<Sprite>(path + (i + 1));
		}
		return sprites;
	}

	public static SceneBuilder Build(bool isTest = false, bool clearSave = false, bool isNewFunction = true)
	{
		SceneBuilder s = new SceneBuilder();

		// Persistent managers, as the loading scene holds them.
		s.platformHelper = Make<PlatformHelper>("PlatformHelper");
		s.platformHelper.gameObject.SetActive(true);
		s.archiveMgr = Make<ArchiveMgr>("ArchiveMgr");
		s.archiveMgr.isTest = isTest;
		s.archiveMgr.clearSave = clearSave;
		s.archiveMgr.isNewFunction = isNewFunction;
		s.archiveMgr.gameObject.SetActive(true);
		StandIn.LoadScene("game");

		s.mainCamera = Make<Camera>("Main Camera");
		s.mainCamera.tag = "MainCamera";
		s.mainCamera.orthographic = true;
		s.mainCamera.orthographicSize = 6.4f;
		// The super accelerate effects sit on the camera, switched off until EventUI turns them on.
		s.mainCamera.gameObject.AddComponent<BloomEffect>().enabled = false;
		s.mainCamera.gameObject.AddComponent<RadialBlurEffect2>().enabled = false;
		s.mainCamera.gameObject.SetActive(true);
		Camera uiCamera = Make<Camera>("UICamera");
		uiCamera.orthographic = true;
		uiCamera.orthographicSize = 6.4f;
		uiCamera.gameObject.SetActive(true);

		foreach (string poolName in new string[] { "beltScroll", "UI", "PestItem", "outLinePriceItem" })
		{
			SpawnPool pool = Make<SpawnPool>(poolName);
			pool.poolName = poolName;
			pool.gameObject.SetActive(true);
		}
		Make<MyPool>("MyPool").gameObject.SetActive(true);

		s.gameMgr = Make<GameMgr>("GameMgr");
		s.gameMgr.icons = Sprites("picture/planet/planet_", 12);
		s.gameMgr.gameObject.SetActive(true);

		s.gameUIMgr = Make<GameUIMgr>("Canvas");
		GameUIMgr ui = s.gameUIMgr;
		ui.pestSprites = Sprites("Icon/pest/PestItem/quality_", 12);
		ui.boostSprite = Resources.Load<Sprite>("picture/Shop/Shop_Icon1");
		// Windows start hidden in the scene; the code shows them.
		ui.tipUI = Make<CommonTipUI>("tipUI", ui.transform);
		ui.beltLevelUpUI = Make<BeltLevelUpUI>("beltLevelUpUI", ui.transform);
		// The rebirth button's badge holds its three rebirth marks.
		Pai rebirthPai = ui.beltLevelUpUI.transform.Find("bg/rebirthBG/rebirthButton/Pai").GetComponent<Pai>();
		rebirthPai.pais = new Transform[] { rebirthPai.transform.Find("pai1"), rebirthPai.transform.Find("pai2"), rebirthPai.transform.Find("pai3") };
		ui.uidashboard = Make<Dashboard>("uidashboard", ui.transform);
		ui.uiTipPanel = Make<UITipPanel>("uiTipPanel", ui.transform);
		ui.loadingAdsPanel = Make<LoadingADSPanel>("loadingAdsPanel", ui.transform);
		ui.uiShopPanel = Make<UIShopPanel>("uiShopPanel", ui.transform);
		ui.uiAwardTipPanel = Make<UIAwartTipPanel>("uiAwardTipPanel", ui.transform);
		ui.noEnoughTup = Make<NoEnoughTip>("noEnoughTup", ui.transform);
		// These stay active in the scene and are parked off screen until the code shows them.
		ui.uiShopPanel.transform.localPosition = Vector2.one * 5000;
		ui.uiShopPanel.gameObject.SetActive(true);
		ui.uiAwardTipPanel.transform.localPosition = Vector2.one * 5000;
		ui.uiAwardTipPanel.gameObject.SetActive(true);
		ui.noEnoughTup.transform.localPosition = Vector2.up * -5000;
		ui.noEnoughTup.gameObject.SetActive(true);
		ui.uiTipPanel.transform.localPosition = Vector2.one * 5000;
		ui.uiTipPanel.gameObject.SetActive(true);
		// The dashboard button starts hidden; EventUI shows it.
		ui.eventUI = Make<EventUI>("eventUI", ui.transform);
		ui.eventUI.dasgboardButton = Make<UnityEngine.UI.Button>("dasgboardButton", ui.eventUI.transform);
		// Of the gauge's two windows the boost one (Window2) starts hidden; EventUI switches them.
		ui.eventUI.transform.Find("Dashboard/Window2").gameObject.SetActive(false);
		ui.eventUI.gameObject.SetActive(true);
		// The pest screen: its panels and reveal start hidden, the reveal's tweens are set (prefab data).
		ui.pestUI = GameObject.Instantiate(Resources.Load<PestUI>("Prefabs/UI/PestUI"), ui.transform);
		ui.pestUI.name = "pestUI";
		foreach (string anim in new string[] { "DiamondAnimation", "MoneyAnimation", "profitAnimation" })
		{
			// Its coins carry the clips whose events fly them (prefab data).
			GatherAnimationController g = GameObject.Instantiate(Resources.Load<GatherAnimationController>("Prefabs/UI/GatherAnimation"), ui.transform);
			g.name = anim;
			typeof(GameUIMgr).GetField(anim).SetValue(ui, g);
		}
		ui.gameObject.SetActive(true);

		s.beltScroll = Make<BeltScroll>("BeltScroll");
		s.beltScroll.engineTr = new Transform[] {
			Resources.Load<Transform>("Prefabs/engine/engine0"),
			Resources.Load<Transform>("Prefabs/engine/engine1"),
			Resources.Load<Transform>("Prefabs/engine/engine2") };
		s.beltScroll.gapH = 3;
		s.scrollMove = s.beltScroll.gameObject.AddComponent<ScrollMove>();
		s.scrollMove.otherCamera = uiCamera;
		s.beltScroll.gameObject.SetActive(true);

		s.pestBirth = Make<PestBirth>("PestBirth");
		s.pestBirth.gameObject.SetActive(true);

		// Unity's 2D physics steps after the scripts' FixedUpdate: the contacts of the lines' items.
		Contacts contacts = Make<Contacts>("Physics2D");
		contacts.roots = new Transform[] { s.beltScroll.transform };
		contacts.gameObject.SetActive(true);
		return s;
	}
}
