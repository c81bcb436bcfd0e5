/*
 * Runs a cone production line. Cones queue on a belt, and the first penzuiNum of them stop under
 * the nozzles. They are filled, then slide out to be sold, and go back to the end of the queue.
 * Each cone passes through waitCreamLst, producingLst and moveOutCreamLst in that order, and
 * creamState gates every step. moveIn, producing and the move-out callbacks chain into each other
 * through completion delegates. startCreate restarts the loop whenever material arrives or the
 * cones are readied.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class IceCream : Mechanism
{
	private int consumeItemNum = Config.consumeItemCreateIce;

	private CreamState creamState;

	/// <summary>
	/// Cones queued on the belt; index 0 is the next to reach a nozzle.
	/// </summary>
	public List<OneIceCream> waitCreamLst = new List<OneIceCream>();

	/// <summary>
	/// Cones under the nozzles during a batch, taken from the front of waitCreamLst by moveIn.
	/// </summary>
	public List<OneIceCream> producingLst = new List<OneIceCream>();

	/// <summary>
	/// Cones sliding out after filling; each is removed on arrival and queued again.
	/// </summary>
	public List<OneIceCream> moveOutCreamLst = new List<OneIceCream>();

	private string ani_penzui_engine = "engine_01";

	private string ani_penzui = "penzui";

	private float aniAddSpeed = 1f;

	private float bottomSpeed = 0.5f;

	protected Tweener slowDownTween2;

	private float preCreamAniVelocity;

	private float preBottomMoveVelocity;

	private int minWaitNum = 5;

	/// <summary>
	/// Wanted nozzle count minus the laid-out count; non-zero means a relayout is pending, and
	/// setPenzui clears it.
	/// </summary>
	public int waitingNewCreamPos;

	private float gap = 0.35f;

	private float scaleGap = 0.32f;

	private int penzuiNum;

	public List<Transform> penzuilst;

	public ControlAnimation penzuiEngineAni;

	public ControlAnimation penzuiAni;

	public Transform oneIceCreamTr;

	private string ani_create;

	private string ani_daiji;

	private float startX;

	/// <summary>
	/// Nozzle count of the last layout; it starts at 0, so the first upGrade always sees a change.
	/// </summary>
	private int prePenzuiNum;

	private float screenScale;

	private void Awake()
	{
		getEngine();
	}

	private void Start()
	{
		// screenScale has to be set before upGrade, because setPenzui and scaleGap both depend on
		// it.
		screenScale = DeviceUtil.getInst().getScreenScale();
		scaleGap = gap * screenScale;
		foreach (Transform transform in penzuilst)
		{
			transform.gameObject.SetActive(false);
		}
		upGrade();
	}

	public override void init(object[] args)
	{
		// args[0] names the fill animation, and the between-batch animation name appends _daiji to
		// it, so a name x gives x_daiji.
		ani_create = (string)args[0];
		ani_daiji = ani_create + "_daiji";
	}

	public override void addMaterialNum(int num)
	{
		// Material is only banked here; startCreate spends it only when a full batch is affordable
		// and the cones are readied.
		materialNum += num;
		startCreate();
	}

	private OneIceCream addNewCream()
	{
		Transform to = UnityEngine.Object.Instantiate(oneIceCreamTr);
		to.SetParent(base.transform, false);
		OneIceCream oneIceCream;
		if (waitCreamLst.Count == 0)
		{
			// The very first cone starts at a fixed local spot; every later one is placed one
			// scaleGap right of the last queued cone, which keeps the queue evenly spaced.
			to.localPosition = new Vector3(2f, -1.49f, -2f);
		}
		else
		{
			to.position = new Vector3(waitCreamLst[waitCreamLst.Count - 1].transform.position.x + scaleGap, waitCreamLst[waitCreamLst.Count - 1].transform.position.y, -2f);
		}
		oneIceCream = to.GetComponent<OneIceCream>();
		oneIceCream.setBottomActive();
		oneIceCream.speed = bottomSpeed;
		waitCreamLst.Add(oneIceCream);
		return oneIceCream;
	}

	public override void Drive()
	{
	}

	private void changeBottomSpeed()
	{
		// Pushes the current speeds to cones in all three lists, so cones at every stage stay in
		// step.
		int count = waitCreamLst.Count;
		for (int i = 0; i < count; i++)
		{
			waitCreamLst[i].speed = bottomSpeed;
			waitCreamLst[i].aniSpeed = aniAddSpeed;
		}
		count = producingLst.Count;
		for (int j = 0; j < count; j++)
		{
			producingLst[j].speed = bottomSpeed;
			producingLst[j].aniSpeed = aniAddSpeed;
		}
		count = moveOutCreamLst.Count;
		for (int k = 0; k < count; k++)
		{
			moveOutCreamLst[k].speed = bottomSpeed;
			moveOutCreamLst[k].aniSpeed = aniAddSpeed;
		}
	}

	public override void upGrade()
	{
		if (engine.getInfo() != null)
		{
			int lv = engine.getInfo().lv;
			penzuiNum = GameMgr.getInst().getPenZuiNum(lv);
			// For example, three nozzles consume three times Config.consumeItemCreateIce per
			// batch.
			consumeItemNum = Config.consumeItemCreateIce * penzuiNum;
			waitingNewCreamPos = penzuiNum - prePenzuiNum;
			// Relayout only while creamState is still readied, so cones already under
			// the nozzles are not left misaligned.
			if (creamState == CreamState.readied && waitingNewCreamPos != 0)
			{
				setLight(penzuiNum);
				setPenzui();
			}
			// On first use this seeds the queue with minWaitNum cones and starts them moving in.
			if (waitCreamLst.Count == 0)
			{
				for (int i = 0; i < minWaitNum; i++)
				{
					addNewCream();
				}
				setVelocity(aniAddSpeed, bottomSpeed);
				moveIn();
			}
		}
	}

	private void setPenzui()
	{
		// Centres the active nozzles on x -1.457. With 3 nozzles firstX is -1.457 - 2*0.35*0.5 =
		// -1.807, giving -1.807, -1.457 and -1.107 before screen scaling. The loop expects
		// penzuilst to hold at least four transforms.
		float firstX = -1.457f - (penzuiNum - 1) * gap * 0.5f;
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
				penzuilst[i].transform.localPosition = new Vector3(penzuilst[i].transform.localPosition.x, 0.44f, 0f);
			}
			else if (penzuilst[i].gameObject.activeSelf)
			{
				penzuilst[i].gameObject.SetActive(false);
			}
		}
		waitingNewCreamPos = 0;
		// Queue slots are measured from the first nozzle, so moveIn stops cone j at startX +
		// scaleGap * j.
		startX = penzuilst[0].transform.position.x;
		prePenzuiNum = penzuiNum;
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
		// Charged up front: 7 material at a cost of 3 leaves 4, and the next batch waits until the
		// line is readied again.
		materialNum -= consumeItemNum;
		creamState = CreamState.working;
		int upNum = 0;
		int finishNum = 0;
		int count = producingLst.Count;
		// Computed once per batch, before any callback runs, so every cone in the batch shares the
		// result.
		bool isSupper = BeltScroll.getInst().havaGiffBuff && UnityEngine.Random.Range(0, 100) % 100 < 100;
		for (int i = 0; i < count; i++)
		{
			producingLst[i].createCream(delegate
			{
				finishNum++;
				// Only the last fill callback goes on. producingLst is walked backwards because
				// cones are removed from it inside the loop.
				if (finishNum == count)
				{
					for (int j = producingLst.Count - 1; j >= 0; j--)
					{
						OneIceCream oc = producingLst[j];
						oc.startMove(delegate
						{
							if (oc.isSupper())
							{
								engine.sellItem(Config.supperCreamPriceScale, 1);
							}
							else
							{
								engine.sellItem(1, 1);
							}
							oc.removeEffect();
							moveOutCreamLst.Remove(oc);
							// Sold cones are recycled to the end of the queue rather than
							// destroyed.
							AddWaitCreamLst(oc);
						}, -3.8f);
						producingLst.Remove(oc);
						moveOutCreamLst.Add(oc);
					}
					// The queue advances while the filled cones are still leaving.
					moveIn();
				}
			}, engine.creamAniName, ani_create, ani_daiji);
			producingLst[i].moveUp(delegate(int state)
			{
				if (state == 0)
				{
					upNum++;
					// Nozzle animations start, and the bonus effect is added, once every cone has
					// reported state 0 from moveUp.
					if (upNum == count)
					{
						penzuiEngineAni.play(ani_penzui_engine, aniAddSpeed * 1.5f);
						penzuiAni.play(ani_penzui, aniAddSpeed * 1.5f);
						if (isSupper)
						{
							foreach (OneIceCream item in producingLst)
							{
								item.addEffect();
							}
						}
					}
				}
			});
		}
	}

	private void moveOut()
	{
		creamState = CreamState.moveOut;
		for (int i = 0; i < moveOutCreamLst.Count; i++)
		{
			moveOutCreamLst[i].startMove(delegate
			{
			}, -3.8f);
		}
	}

	private void moveIn()
	{
		creamState = CreamState.moveIn;
		// A nozzle change that upGrade deferred is applied here, while no cone sits under a
		// nozzle.
		if (waitingNewCreamPos != 0)
		{
			setPenzui();
			setLight(penzuiNum);
		}
		if (waitCreamLst.Count < minWaitNum)
		{
			int num = minWaitNum - waitCreamLst.Count;
			for (int i = 0; i < num; i++)
			{
				addNewCream();
			}
			if (num > 0)
			{
				setVelocity(aniAddSpeed, bottomSpeed);
			}
		}
		int moveOverNum = 0;
		for (int j = 0; j < waitCreamLst.Count; j++)
		{
			waitCreamLst[j].startMove(delegate
			{
				moveOverNum++;
				// Counts arrivals of any queued cone. After penzuiNum of them, the front penzuiNum
				// cones are handed to producingLst and the line is readied.
				if (moveOverNum == penzuiNum)
				{
					for (int k = 0; k < penzuiNum; k++)
					{
						producingLst.Add(waitCreamLst[0]);
						waitCreamLst.RemoveAt(0);
					}
					creamState = CreamState.readied;
					startCreate();
				}
			}, startX + scaleGap * j);
		}
	}

	private void startCreate()
	{
		if (materialNum >= consumeItemNum && creamState == CreamState.readied)
		{
			producing();
		}
	}

	private void AddWaitCreamLst(OneIceCream oc)
	{
		// Expects a non-empty waitCreamLst, since the cone is placed one gap past the last queued
		// cone. It moves to its slot at once only during a move-in; otherwise the next moveIn
		// moves it.
		oc.transform.position = waitCreamLst[waitCreamLst.Count - 1].transform.position + new Vector3(scaleGap, 0f, 0f);
		waitCreamLst.Add(oc);
		oc.reset(0);
		oc.setBottomActive();
		if (creamState == CreamState.moveIn)
		{
			oc.startMove(delegate
			{
			}, startX + scaleGap * (waitCreamLst.Count - 1));
		}
	}

	public override void accelerateSpeed(float num)
	{
		if (slowDownTween != null)
		{
			// Kill(true) completes the slow-down first, so its OnComplete reset runs before the
			// new speeds are set.
			slowDownTween.Kill(true);
		}
		if (slowDownTween2 != null)
		{
			slowDownTween2.Kill(true);
		}
		aniAddSpeed = Config.aniAddSpeed;
		// The boost is added to the base speed: a base of 0.5 with num 0.2 gives 1.1.
		bottomSpeed = preBottomMoveVelocity + num * 3f;
		changeBottomSpeed();
	}

	public override void setPreVelocity(float creamAniSpeed, float bottomSpeed)
	{
		// These are the base speeds that accelerateSpeed adds to and startSlowDownTween returns
		// to.
		preCreamAniVelocity = creamAniSpeed;
		preBottomMoveVelocity = bottomSpeed;
	}

	public override void setVelocity(float v)
	{
	}

	public override void setVelocity(float aniSpeed, float bottomSpeed)
	{
		aniAddSpeed = aniSpeed;
		this.bottomSpeed = bottomSpeed;
		changeBottomSpeed();
	}

	public override void startSlowDownTween()
	{
		float curVelocity = bottomSpeed;
		// Eases a local copy of the belt speed down to the base over 1.72 seconds while animation
		// speed is held at 3. On completion, animation speed returns to 1 and the belt to the base
		// speed.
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

	public override void reBirth()
	{
	}
}
