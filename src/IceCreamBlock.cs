/*
 * Runs one belt transform that carries a cream animation for each nozzle. Each batch plays a fill
 * animation at every active nozzle. The belt then slides left to sell the batch and slides back to
 * its start. Update drives the belt, with creamState switching between moveOut and moveIn, and
 * isMoving stops it once it is back. setPenzui lays out the nozzles and keeps one pooled cream per
 * nozzle, creating or destroying extras when the count changes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class IceCreamBlock : Mechanism
{
	private int consumeItemNum = Config.consumeItemCreateIce;

	private CreamState creamState;

	public List<Transform> penzuilst;

	/// <summary>
	/// Filled in Awake from penzuilst, so index i matches nozzle i.
	/// </summary>
	[HideInInspector]
	public List<ControlAnimation> penzuiAniLst;

	[HideInInspector]
	public List<ControlAnimation> penzuiChildAniLst;

	/// <summary>
	/// One cream animation per active nozzle, parented to moveBottomTr so they ride the belt.
	/// </summary>
	[HideInInspector]
	public List<ControlAnimation> iceCreamAniLst;

	public Transform moveBottomTr;

	private float aniAddSpeed = 1f;

	private float bottomSpeed = 0.5f;

	protected Tweener slowDownTween2;

	private float preCreamAniVelocity;

	private float preBottomMoveVelocity;

	/// <summary>
	/// True from the first finished fill until the belt is back at its start.
	/// </summary>
	private bool isMoving;

	private bool isSupper;

	private float bottomSpeedOffset = 1f;

	private string ani_penzui_engine = "engine_01";

	private string ani_penzui = "engine_huang_01";

	private string ani_childPenzui = "scx_huang_penzui";

	/// <summary>
	/// The belt x that Update moves toward; it switches between the move-out and return targets.
	/// </summary>
	private float targetX = -3.8f;

	private float bottomOriX = -1.4f;

	private string ani_create;

	private string ani_daiji;

	/// <summary>
	/// Counts finished fill animations in a batch and is reset when the batch is sold.
	/// </summary>
	private int aniFinishNum;

	private int minWaitNum = 5;

	[HideInInspector]
	public int waitingNewCreamPos;

	private float gap = 0.35f;

	private float scaleGap = 0.32f;

	private int penzuiNum;

	private float startX;

	private int curPenzuiNum;

	private float screenScale;

	private void Awake()
	{
		getEngine();
		// screenScale is read here so it is ready before Start calls upGrade.
		screenScale = DeviceUtil.getInst().getScreenScale();
		scaleGap = gap * screenScale;
		foreach (Transform penzui in penzuilst)
		{
			penzui.gameObject.SetActive(false);
			penzuiAniLst.Add(penzui.GetComponent<ControlAnimation>());
			penzuiChildAniLst.Add(penzui.Find("penzui").GetComponent<ControlAnimation>());
		}
		// Starting in the readied state lets the first upGrade lay out the nozzles at once.
		creamState = CreamState.readied;
	}

	private void Start()
	{
		upGrade();
	}

	public override void init(object[] args)
	{
		ani_create = (string)args[0];
		ani_daiji = ani_create + "_daiji";
		DOTween.Sequence().AppendInterval(1f).AppendCallback(delegate
		{
		});
	}

	public override void addMaterialNum(int num)
	{
		materialNum += num;
		startCreate();
	}

	public override void Drive()
	{
	}

	public override void upGrade()
	{
		// Waits until the engine has info and a cream animation name, because setPenzui takes
		// creams from the pool by that name.
		if (engine.getInfo() == null || engine.creamAniName == string.Empty)
		{
			return;
		}
		int lv = engine.getInfo().lv;
		penzuiNum = GameMgr.getInst().getPenZuiNum(lv);
		consumeItemNum = Config.consumeItemCreateIce * penzuiNum;
		waitingNewCreamPos = penzuiNum - curPenzuiNum;
		// When the line isn't readied, the layout waits until Update brings the belt home.
		if (creamState == CreamState.readied && waitingNewCreamPos != 0)
		{
			setPenzui();
			setLight(penzuiNum);
		}
	}

	private void setPenzui()
	{
		// Centres the nozzles on x -1.4. With 2 nozzles firstX is -1.4 - 0.175 = -1.575, giving
		// -1.575 and -1.225 before screen scaling.
		float firstX = -1.4f - (penzuiNum - 1) * gap * 0.5f;
		firstX *= screenScale;
		for (int i = 0; i < 4; i++)
		{
			if (i < penzuiNum)
			{
				if (!penzuilst[i].gameObject.activeSelf)
				{
					penzuilst[i].gameObject.SetActive(true);
				}
				penzuilst[i].transform.position = new Vector3(firstX + scaleGap * i, -3f, 0f);
				penzuilst[i].transform.localPosition = new Vector3(penzuilst[i].transform.localPosition.x, 1.16f, 0f);
			}
			else if (penzuilst[i].gameObject.activeSelf)
			{
				penzuilst[i].gameObject.SetActive(false);
			}
		}
		waitingNewCreamPos = 0;
		startX = penzuilst[0].transform.position.x;
		for (int j = 0; j < penzuiNum; j++)
		{
			Transform creamTr;
			if (j >= iceCreamAniLst.Count)
			{
				creamTr = MyPool.getInst().getNewCreamAni(engine.creamAniName);
				// Keeps the world position so the cream can be placed by world x below.
				creamTr.SetParent(moveBottomTr, true);
				ControlAnimation controlAnimation = creamTr.GetComponent<ControlAnimation>();
				controlAnimation.init(delegate(int state)
				{
					if (state == 0)
					{
						aniFinishNum++;
						// The first fill animation to finish, not the last, starts the belt moving
						// out.
						if (aniFinishNum == 1)
						{
							isMoving = true;
							creamState = CreamState.moveOut;
							targetX = -3.96f;
						}
					}
				});
				controlAnimation.play(ani_daiji);
				creamTr.localPosition = new Vector3(creamTr.localPosition.x, 0.78f, creamTr.localPosition.z);
				iceCreamAniLst.Add(controlAnimation);
			}
			else
			{
				creamTr = iceCreamAniLst[j].transform;
			}
			// Each cream sits at its nozzle's x; reused creams are moved again whenever the layout
			// changes.
			creamTr.position = new Vector3(penzuilst[j].position.x, creamTr.position.y, 2f);
		}
		// When the nozzle count drops, extra creams are destroyed from the end of the list.
		int surplus = iceCreamAniLst.Count - penzuiNum;
		if (surplus > 0)
		{
			for (int k = 0; k < surplus; k++)
			{
				UnityEngine.Object.Destroy(iceCreamAniLst[iceCreamAniLst.Count - 1].gameObject);
				iceCreamAniLst.RemoveAt(iceCreamAniLst.Count - 1);
			}
		}
		// Records how many creams the belt carries. The sale uses this rather than penzuiNum,
		// which an upgrade can change mid-cycle.
		curPenzuiNum = penzuiNum;
	}

	public override void play()
	{
		isRun = true;
		if (base.gameObject.activeInHierarchy)
		{
			startCreate();
		}
	}

	private void producing()
	{
		materialNum -= consumeItemNum;
		creamState = CreamState.working;
		// Only active nozzles animate; the loop expects four entries in penzuiAniLst.
		for (int i = 0; i < 4; i++)
		{
			if (penzuiAniLst[i].gameObject.activeSelf)
			{
				penzuiAniLst[i].play(ani_penzui, aniAddSpeed * 1.5f);
				penzuiChildAniLst[i].play(ani_childPenzui, aniAddSpeed * 1.5f);
			}
		}
		isSupper = (BeltScroll.getInst().havaGiffBuff && UnityEngine.Random.Range(0, 100) % 100 < 100);
		for (int j = 0; j < iceCreamAniLst.Count; j++)
		{
			iceCreamAniLst[j].play(ani_create);
			if (isSupper)
			{
				iceCreamAniLst[j].GetComponent<CreamEffect>().setSuperCream(true);
			}
		}
	}

	private void startCreate()
	{
		if (materialNum >= consumeItemNum && creamState == CreamState.readied)
		{
			producing();
		}
	}

	public override void accelerateSpeed(float num)
	{
		if (slowDownTween != null)
		{
			slowDownTween.Kill(true);
		}
		if (slowDownTween2 != null)
		{
			slowDownTween2.Kill(true);
		}
		aniAddSpeed = Config.aniAddSpeed;
		// Nothing is pushed to the creams here, because Update reads bottomSpeed every frame.
		bottomSpeed = (preBottomMoveVelocity + num * 3f) * bottomSpeedOffset;
	}

	public override void setPreVelocity(float creamAniSpeed, float bottomSpeed)
	{
		preCreamAniVelocity = creamAniSpeed;
		preBottomMoveVelocity = bottomSpeed;
	}

	public override void setVelocity(float v)
	{
	}

	public override void setVelocity(float aniSpeed, float bottomSpeed)
	{
		aniAddSpeed = aniSpeed;
		this.bottomSpeed = bottomSpeed * bottomSpeedOffset;
	}

	public override void startSlowDownTween()
	{
		float curVelocity = bottomSpeed;
		slowDownTween = DOTween.To(() => curVelocity, delegate(float x)
		{
			curVelocity = x;
		}, preBottomMoveVelocity, 1.72f).OnUpdate(delegate
		{
			setVelocity(3f, curVelocity);
		}).OnComplete(delegate
		{
			setVelocity(1f, preBottomMoveVelocity);
		});
	}

	private void Update()
	{
		if (!isMoving)
		{
			return;
		}
		if (creamState == CreamState.moveOut)
		{
			// Moves by speed times frame time: 0.5 units per second at 60 frames per second is
			// about 0.0083 per frame.
			moveBottomTr.position += new Vector3((0f - bottomSpeed) * Time.deltaTime, 0f, 0f);
			if (!(moveBottomTr.position.x <= targetX))
			{
				return;
			}
			// Clamped to the target so any overshoot does not shift the return leg.
			moveBottomTr.position = new Vector3(targetX, moveBottomTr.position.y, moveBottomTr.position.z);
			if (isSupper)
			{
				// The batch's curPenzuiNum items are sold at once, each worth 6 when it is a bonus batch.
				engine.sellItem(Config.supperCreamPriceScale, curPenzuiNum);
			}
			else
			{
				engine.sellItem(1, curPenzuiNum);
			}
			creamState = CreamState.moveIn;
			// The return target is the scaled origin, and the creams go back to the between-batch
			// animation without the bonus effect.
			targetX = bottomOriX * screenScale;
			aniFinishNum = 0;
			for (int i = 0; i < iceCreamAniLst.Count; i++)
			{
				iceCreamAniLst[i].play(ani_daiji);
				iceCreamAniLst[i].GetComponent<CreamEffect>().setSuperCream(false);
			}
		}
		else
		{
			moveBottomTr.position += new Vector3(bottomSpeed * Time.deltaTime, 0f, 0f);
			if (!(moveBottomTr.position.x >= targetX))
			{
				return;
			}
			isMoving = false;
			moveBottomTr.position = new Vector3(targetX, moveBottomTr.position.y, moveBottomTr.position.z);
			creamState = CreamState.readied;
			// Nozzle changes deferred during the cycle are applied now that the belt is home, and
			// then the next batch may start.
			if (waitingNewCreamPos != 0)
			{
				setPenzui();
				setLight(penzuiNum);
			}
			startCreate();
		}
	}

	public override void reBirth()
	{
	}
}
