using System;
using System.IO;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

public class MiscTests
{
	// Runs act with the console captured and returns what it printed.
	static string Logged(Action act)
	{
		StringWriter log = new StringWriter();
		TextWriter old = Console.Out;
		Console.SetOut(log);
		try { act(); }
		finally { Console.SetOut(old); }
		return log.ToString();
	}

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
		main.loop = false;
		main.duration = 0.5f;
		prefab.gameObject.AddComponent<OnSpawnedExample>();
		return prefab;
	}

	static SpawnPool Pool(string name)
	{
		SpawnPool pool = SceneBuilder.Make<SpawnPool>(name);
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
			created.gameObject.SetActive(true);
			pool = Pool("Particles");
			spawner.gameObject.SetActive(true);
			StandIn.Run(5);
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
		StandIn.Run(2);
		Assert.False(music.gameObject.activeSelf);
		StandIn.Run(1);
		Assert.True(music.GetComponent<AudioSource>().isPlaying);
		StandIn.Run(2);
		Assert.False(music.GetComponent<AudioSource>().isPlaying);
		for (int i = 0; i < 4; i++)
		{
			float pitch = pool.transform.Find("click(Clone)").GetComponent<AudioSource>().pitch;
			Assert.InRange(pitch, 0.7f, 1.4f);
			StandIn.Run(2);
		}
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
		events.addAniEvent();
		ani.Play("makeMachine_1", 0, 0);
		StandIn.Run(0.1f);
		Assert.True(ani.GetCurrentAnimatorStateInfo(0).IsName("makeMachine_1daiji"));
	}
}
