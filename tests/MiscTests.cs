/*
 * Tests of the sample and helper components: pooled particle and audio spawners, small test
 * scripts, animators, screen adaptation, a greyed image, camera effects and the per-line upgrade
 * rows. Each test starts a world with TestWorld.Start and builds its component with
 * SceneBuilder.Make. It typically sets fields while the object is still inactive and only then
 * activates it, so the component's setup runs with those fields in place. StandIn.Run and Step
 * advance time, and Logged captures what the components print, for checks on their messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

public class MiscTests
{
	// What act prints.
	static string Logged(Action act)
	{
		// Console.Out is swapped for a StringWriter only while act runs; the finally restores it
		// even when an assertion inside act throws, so later output is not captured here.
		StringWriter log = new StringWriter();
		TextWriter old = Console.Out;
		Console.SetOut(log);
		try { act(); }
		finally { Console.SetOut(old); }
		return log.ToString();
	}

	/// <summary>
	/// Counts the active direct children. Despawned instances stay in the pool as inactive
	/// children, so childCount gives the instances made and this count gives the ones in use.
	/// </summary>
	static int Active(Transform pool)
	{
		int n = 0;
		foreach (Transform t in pool)
			n += t.gameObject.activeSelf ? 1 : 0;
		return n;
	}

	// A particle prefab whose particles live 5.5 s (0.5 s of emission plus the 5 s default lifetime).
	static ParticleSystem Spark()
	{
		ParticleSystem prefab = Resources.Load<ParticleSystem>("Particles/spark");
		ParticleSystem.MainModule main = prefab.main;
		// A non-looping 0.5 s emission with the 5 s lifetime makes each emitter die at 5.5 s. The
		// OnSpawnedExample is added to the prefab, so every spawned copy carries it.
		main.loop = false;
		main.duration = 0.5f;
		prefab.gameObject.AddComponent<OnSpawnedExample>();
		return prefab;
	}

	static SpawnPool Pool(string name)
	{
		SpawnPool pool = SceneBuilder.Make<SpawnPool>(name);
		// The name is set before activation, because the spawners find their pool by this name.
		pool.poolName = name;
		pool.gameObject.SetActive(true);
		return pool;
	}

	[Fact]
	public void ParticleSpawnerSpawnsFromItsPoolOnItsIntervalAndReusesDeadEmitters()
	{
		TestWorld.Start();
		OnCreatedDelegateExample created = SceneBuilder.Make<OnCreatedDelegateExample>("created");
		created.poolName = "Particles";
		ReallySimpleParticleSpawner spawner = SceneBuilder.Make<ReallySimpleParticleSpawner>("spawner");
		spawner.poolName = "Particles";
		spawner.prefab = Spark();
		spawner.spawnInterval = 2;
		SpawnPool pool = null;
		string log = Logged(() =>
		{
			// Activated before the pool exists; its message for pool Particles shows that it still
			// sees the pool created after it.
			created.gameObject.SetActive(true);
			pool = Pool("Particles");
			spawner.gameObject.SetActive(true);
			StandIn.Run(5);
			// Spawns at about 0, 2 and 4 s, each living 5.5 s, leave three alive at 5 s. By 10 s,
			// the spawns at 6 and 8 s reuse the emitters that died at 5.5 and 7.5 s.
			Assert.Equal(3, Active(pool.transform));
			StandIn.Run(5);
		});
		Assert.Contains("OnCreatedDelegateExample RunMe ran for pool Particles", log);
		Assert.Contains("OnSpawned running for 'spark(Clone)' in pool 'Particles'", log);
		Assert.Contains("OnDespawned unning for 'spark(Clone)' in pool 'Particles'", log);
		// Dead emitters went back to the pool and were spawned again: five spawns, three instances.
		Assert.Equal(3, pool.transform.childCount);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void ParticleWaitTestWaitsForTheEmitterToDieThenDespawnsAfterTwoSeconds()
	{
		TestWorld.Start();
		SpawnPool pool = Pool("Waits");
		ParticleWaitTest test = SceneBuilder.Make<ParticleWaitTest>("waitTest");
		test.particlesPoolName = "Waits";
		test.particleSystemPrefab = Spark();
		test.gameObject.SetActive(true);
		// Spawned at 0.25 s; alive at the checks at 0.25 s and 3.25 s, dead at 6.25 s.
		StandIn.Run(6);
		Assert.Equal(1, pool.transform.childCount);
		StandIn.Run(0.5f);
		Assert.Equal(1, Active(pool.transform));
		// The second spawn is despawned 2 s later, as the third spawn comes.
		StandIn.Run(2);
		Assert.Equal(2, pool.transform.childCount);
		Assert.Equal(1, Active(pool.transform));
	}

	[Fact]
	public void AudioSpawnerGivesEachSourceARandomPitchAndRunsTheMusicSequence()
	{
		TestWorld.Start();
		ReallySimpleAudioSpawner spawner = SceneBuilder.Make<ReallySimpleAudioSpawner>("audio");
		SpawnPool pool = spawner.gameObject.AddComponent<SpawnPool>();
		spawner.prefab = Resources.Load<AudioSource>("Sounds/click");
		spawner.prefab.clip = Resources.Load<AudioClip>("Sounds/click");
		spawner.musicPrefab = Resources.Load<AudioSource>("Sounds/music");
		spawner.musicPrefab.clip = Resources.Load<AudioClip>("Sounds/music");
		spawner.musicPrefab.loop = true;
		spawner.gameObject.SetActive(true);
		StandIn.Run(0.1f);
		Transform music = pool.transform.Find("music(Clone)");
		Assert.True(music.GetComponent<AudioSource>().isPlaying);
		// The music sequence: despawned by 2.1 s, playing again by 3.1 s, and stopped by 5.1 s,
		// even though its prefab loops.
		StandIn.Run(2);
		Assert.False(music.gameObject.activeSelf);
		StandIn.Run(1);
		Assert.True(music.GetComponent<AudioSource>().isPlaying);
		StandIn.Run(2);
		Assert.False(music.GetComponent<AudioSource>().isPlaying);
		// One click source, played out and spawned again every 2 s, each time with a new pitch.
		AudioSource click = pool.transform.GetChild(0).GetComponent<AudioSource>();
		HashSet<float> pitches = new HashSet<float>();
		// Each pass checks the pitch, then Run(2) lets the click be spawned again, giving four
		// samples 2 s apart.
		for (int i = 0; i < 4; i++, StandIn.Run(2))
		{
			Assert.InRange(click.pitch, 0.7f, 1.4f);
			pitches.Add(click.pitch);
		}
		// Four random draws give four different pitches; the same float twice is practically
		// impossible.
		Assert.Equal(4, pitches.Count);
		Assert.Equal(2, pool.transform.childCount);
	}

	[Fact]
	public void TestCPrintsTestCThroughDebugPrintB()
	{
		TestWorld.Start();
		TestC c = SceneBuilder.Make<TestC>("testC");
		string log = Logged(() =>
		{
			c.gameObject.SetActive(true);
			StandIn.Step();
		});
		Assert.Contains("testC", log);
		Assert.DoesNotContain("testB", log);
		Assert.IsAssignableFrom<TestCase>(SceneBuilder.Make<C>("c"));
	}

	[Fact]
	public void AnimatorTest2RisesAndItsPlayButtonResumesOnEnable()
	{
		TestWorld.Start();
		AnimatorTest2 test = SceneBuilder.Make<AnimatorTest2>("animatorTest");
		test.gameObject.SetActive(true);
		Animator ani = test.GetComponent<Animator>();
		StandIn.ClickGUI("play");
		StandIn.Run(2);
		Assert.True(ani.GetCurrentAnimatorStateInfo(0).IsName("creamAni1"));
		Assert.Equal(0.2f, ani.speed);
		float played = ani.GetCurrentAnimatorStateInfo(0).normalizedTime;
		Assert.InRange(played, 0.35f, 0.45f);
		test.gameObject.SetActive(false);
		test.gameObject.SetActive(true);
		// Turning the object off and on must not restart the state: its time may fall back at most
		// 0.02 from where it was.
		Assert.InRange(ani.GetCurrentAnimatorStateInfo(0).normalizedTime, played - 0.02f, played);
		StandIn.Run(8);
		Assert.Equal(5f, test.transform.position.y, 3);
	}

	[Fact]
	public void AddedAnimationEventRestartsTheIdleClip()
	{
		TestWorld.Start();
		MyAnimationEvent events = SceneBuilder.Make<MyAnimationEvent>("machine");
		events.gameObject.SetActive(true);
		Animator ani = events.GetComponent<Animator>();
		ani.Play("makeMachine_1", 0, 0);
		// addAniEvent sits between two plays from time 0, so the replay runs with the new event,
		// which leaves the state makeMachine_1daiji within 0.1 s.
		events.addAniEvent();
		ani.Play("makeMachine_1", 0, 0);
		StandIn.Run(0.1f);
		Assert.True(ani.GetCurrentAnimatorStateInfo(0).IsName("makeMachine_1daiji"));
	}

	[Fact]
	public void TallScreenScalesTheBackgroundAndLinesAndPadScreenFitsTheCanvas()
	{
		SceneBuilder scene = TestWorld.Start();
		StandIn.SetScreen(1125, 2436);
		Assert.Equal(ScreenType.Screen_2k, DeviceUtil.getInst().curScreenType);
		BgScaleAdp bg = SceneBuilder.Make<BgScaleAdp>("bg");
		UICanvasAdptiveCom canvas = SceneBuilder.Make<UICanvasAdptiveCom>("canvas");
		canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0.2f;
		canvas.gameObject.SetActive(true);
		bg.gameObject.SetActive(true);
		StandIn.Step();
		// 2436 / 1125 = 2.1653, and dividing by 1.777 gives about 1.2185, the background's
		// expected x scale.
		float tall = 2436f / 1125f / 1.777f;
		Assert.Equal(tall, bg.transform.localScale.x, 4);
		Assert.Equal(0.5f, canvas.GetComponent<CanvasScaler>().matchWidthOrHeight);
		// 1125 / 2436 × 16 / 9 = 0.8210; DeviceUtil must report this value, and the belt scroll
		// must take it as its scale.
		float fit = 1125f / 2436f * 16f / 9f;
		Assert.Equal(fit, DeviceUtil.getInst().getScreenScale(), 4);
		Assert.Equal(fit, scene.beltScroll.transform.localScale.x, 4);

		// A 1536 × 2048 screen counts as a pad with scale 1. There the UI strip is centred at full
		// height and 1080 wide, the canvas matches height fully, and the background keeps scale
		// one.
		StandIn.SetScreen(1536, 2048);
		Assert.Equal(ScreenType.Screen_Pad, DeviceUtil.getInst().curScreenType);
		Assert.Equal(1f, DeviceUtil.getInst().getScreenScale());
		UguiAdp ui = SceneBuilder.Make<UguiAdp>("ui");
		ui.gameObject.SetActive(true);
		canvas = SceneBuilder.Make<UICanvasAdptiveCom>("canvas2");
		canvas.gameObject.SetActive(true);
		RectTransform rect = ui.GetComponent<RectTransform>();
		Assert.Equal(new Vector2(0.5f, 0), rect.anchorMin);
		Assert.Equal(new Vector2(0.5f, 1), rect.anchorMax);
		Assert.Equal(1080f, rect.sizeDelta.x);
		Assert.Equal(1f, canvas.GetComponent<CanvasScaler>().matchWidthOrHeight);
		bg = SceneBuilder.Make<BgScaleAdp>("bg2");
		bg.gameObject.SetActive(true);
		StandIn.Step();
		Assert.Equal(Vector3.one, bg.transform.localScale);
	}

	[Fact]
	public void GreyingThenClearingAnImageRestoresIt()
	{
		TestWorld.Start();
		testGrey grey = SceneBuilder.Make<testGrey>("grey");
		grey.gameObject.SetActive(true);
		Image image = grey.transform.Find("Image").GetComponent<Image>();
		Assert.Equal("Sprites/ImageGrey", image.material.shader.name);
		image.material = null;
		Assert.Same(image.defaultMaterial, image.material);
	}

	[Fact]
	public void EffectsMakeTheirMaterialBufferAndCloneOnlyWhenTheyShould()
	{
		TestWorld.Start();
		PostEffectBase plain = SceneBuilder.Make<PostEffectBase>("plain");
		plain.gameObject.SetActive(true);
		// The plain base effect makes no material, while bloom's material uses "Custom/Bloom".
		Assert.Null(plain._Material);
		BloomEffect bloom = SceneBuilder.Make<BloomEffect>("bloom");
		bloom.gameObject.SetActive(true);
		Assert.Equal("Custom/Bloom", bloom._Material.shader.name);

		FastDOFPostEffect dof = SceneBuilder.Make<FastDOFPostEffect>("dofCamera");
		dof.target = new GameObject("hero").transform;
		SkinnedMeshRenderer body = new GameObject("body").AddComponent<SkinnedMeshRenderer>();
		body.transform.SetParent(dof.target, false);
		dof.gameObject.SetActive(true);
		Camera camera = dof.GetComponent<Camera>();
		// When enabled, the effect adds one command buffer at AfterForwardAlpha that draws the
		// target's skinned body, and it turns off the body's own renderer. Disabling the effect
		// removes the buffer, nulls it and turns the renderer back on; enabling it again adds
		// exactly one buffer.
		Assert.Equal(new[] { dof.buffer }, camera.GetCommandBuffers(CameraEvent.AfterForwardAlpha));
		Assert.Contains(dof.buffer.Commands, c => c.StartsWith("DrawRenderer body"));
		Assert.False(body.enabled);
		dof.enabled = false;
		Assert.True(body.enabled);
		Assert.Null(dof.buffer);
		Assert.Empty(camera.GetCommandBuffers(CameraEvent.AfterForwardAlpha));
		dof.enabled = true;
		Assert.Single(camera.GetCommandBuffers(CameraEvent.AfterForwardAlpha));

		CreamEffect cream = SceneBuilder.Make<CreamEffect>("cream");
		cream.gameObject.SetActive(true);
		// Turning super cream on and then off leaves its clone inactive; two ons in a row still
		// leave only one active clone, so repeated calls do not stack copies.
		cream.setSuperCream(true);
		cream.setSuperCream(false);
		Assert.False(cream.isSupperCream());
		Assert.False(cream.transform.Find("supperCreamTr(Clone)").gameObject.activeSelf);
		cream.setSuperCream(true);
		cream.setSuperCream(true);
		Assert.True(cream.isSupperCream());
		int clones = 0;
		foreach (Transform t in cream.transform)
			clones += t.name == "supperCreamTr(Clone)" && t.gameObject.activeSelf ? 1 : 0;
		Assert.Equal(1, clones);
	}

	static Engine Line(SceneBuilder scene)
	{
		// The engine with id 1 under the belt scroll; Array.Find gives null if there is none.
		return Array.Find(scene.beltScroll.GetComponentsInChildren<Engine>(), e => e.id == 1);
	}

	// A row of line 1's upgrade panel, set up as the panel does.
	static OneUpUI Row(SceneBuilder scene, BeltUpType type)
	{
		OneUpUI row = SceneBuilder.Make<OneUpUI>("row" + type);
		row.gameObject.SetActive(true);
		row.initUI(1, scene.gameMgr.getEngineInfo(1).lv, type, Line(scene).engineUI);
		return row;
	}

	[Fact]
	public void OneUpRowSpendsThePriceAndRaisesTheLine()
	{
		SceneBuilder scene = TestWorld.Start();
		StandIn.Run(1);
		scene.gameMgr.gold = 1000;
		OneUpUI row = Row(scene, BeltUpType.beltSpeed);
		// At level 1 the next level costs $25; buying it leaves 975 gold, and at level 2 the row
		// then prices $63.
		Assert.Equal("$25", row.priceTxt.text);
		row.upBtn.onClick.Invoke();
		Assert.Equal(2, scene.gameMgr.getEngineInfo(1).lv);
		Assert.True(scene.gameMgr.gold == 975);
		Assert.Equal("2", Line(scene).engineUI.beltUpBtn.transform.Find("lvNum").GetComponent<Text>().text);
		row.updateUI(2);
		Assert.Equal("$63", row.priceTxt.text);
		Assert.Equal(0, StandIn.ErrorCount);
	}

	[Fact]
	public void OneUpBulkButtonBuysTheAffordableRunOfUpToTenAndOthersHideTheirs()
	{
		SceneBuilder scene = TestWorld.Start();
		StandIn.Run(1);
		EngineInfo info = scene.gameMgr.getEngineInfo(1);
		scene.gameMgr.gold = 1000;
		OneUpUI row = Row(scene, BeltUpType.beltSpeed);
		OneUpUI earnRow = Row(scene, BeltUpType.earn);
		Assert.False(row.upBtnMore.gameObject.activeSelf);
		row.upBtn.onClick.Invoke();
		row.updateUI(info.lv);
		// 975 gold buys levels 2 to 8 (63 + 75 + 90 + 108 + 130 + 155 + 183) but not level 9 (215) too.
		Assert.Equal("7", row.priceMoreNumTxt.text);
		Assert.Equal("$804", row.priceMoreTxt.text);
		row.upBtnMore.onClick.Invoke();
		// Seven levels from 2 reach 9, leaving 975 - 804 = 171 gold, short of the 215 the next
		// level costs, so both buttons go dead.
		Assert.Equal(9, info.lv);
		Assert.True(scene.gameMgr.gold == 171);
		row.updateUI(info.lv);
		Assert.False(row.upBtn.interactable);
		Assert.False(row.upBtnMore.gameObject.activeSelf);

		// With gold to spare, each press shows its own row's bulk button and hides the other
		// row's; the run then caps at ten levels.
		scene.gameMgr.gold = 1000000000;
		earnRow.updateUI(info.lv);
		earnRow.upBtn.onClick.Invoke();
		Assert.True(earnRow.upBtnMore.gameObject.activeSelf);
		row.updateUI(info.lv);
		row.upBtn.onClick.Invoke();
		Assert.False(earnRow.upBtnMore.gameObject.activeSelf);
		Assert.True(row.upBtnMore.gameObject.activeSelf);
		Assert.Equal("10", row.priceMoreNumTxt.text);

		// The run stops at level 100, where the row shows "Max".
		row.updateUI(95);
		Assert.Equal("5", row.priceMoreNumTxt.text);
		row.updateUI(100);
		Assert.Equal("Max", row.priceTxt.text);
		Assert.False(row.upBtn.interactable);
		Assert.False(row.upBtnMore.gameObject.activeSelf);

		// A row that goes is no longer told of the others' presses.
		UnityEngine.Object.Destroy(earnRow.gameObject);
		StandIn.Step();
		Assert.DoesNotContain(scene.gameMgr.beltUpBtnEvent.GetInvocationList(), d => d.Target == (object)earnRow);

		// Of the two GameTools, first is activated later, and it is the one getInst returns.
		GameTool first = SceneBuilder.Make<GameTool>("tool1");
		GameTool second = SceneBuilder.Make<GameTool>("tool2");
		second.gameObject.SetActive(true);
		first.gameObject.SetActive(true);
		Assert.Same(first, GameTool.getInst());
	}
}
