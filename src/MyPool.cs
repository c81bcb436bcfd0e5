/*
 * Keeps a scene-wide pool of Mechanism objects, each pool keyed by a string name. A name must
 * first be registered through one of the three create methods, which load its prefab from
 * Resources and add an empty list. Only then can getPoolItem or getNewCreamAni use it, because
 * both index the dictionaries directly. getPoolItem reuses a pooled item or clones the prefab, and
 * addPoolItem returns an item to its pool and parks it off-screen. The static instance is set in
 * Awake, so getInst returns null before that runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyPool : MonoBehaviour
{
	private static MyPool instance;

	/// <summary>
	/// Counts every clone made by getPoolItem; each clone keeps its count in curCout, which
	/// addPoolItem uses to spread out parked items.
	/// </summary>
	private int tototalMechanicsCount;

	private List<Mechanism> tmpLst;

	private Dictionary<string, Transform> poolPrefabs = new Dictionary<string, Transform>();

	private Dictionary<string, List<Mechanism>> pools = new Dictionary<string, List<Mechanism>>();

	public static MyPool getInst()
	{
		return instance;
	}

	private void Awake()
	{
		instance = this;
	}

	public void createPoolPrefab(string pbName, int id, bool outItem = false)
	{
		if (!poolPrefabs.ContainsKey(pbName))
		{
			Transform prefab = null;
			// Ids up to 40 load the prefab under the full name.
			if (id <= 40)
			{
				if (pbName == "LitlePest1")
				{
					prefab = Resources.Load<Transform>("Prefabs/cream/" + pbName);
				}
				else
				{
					prefab = Resources.Load<Transform>("Prefabs/cream/" + pbName);
				}
			}
			else
			{
				// Larger ids load by the name's last two characters, so "pest42" loads
				// "emoji1_2_42"; a name shorter than two characters throws here.
				prefab = Resources.Load<Transform>("Prefabs/cream/emoji1_2_" + pbName.Substring(pbName.Length - 2));
			}
			poolPrefabs.Add(pbName, prefab);
			pools.Add(pbName, new List<Mechanism>());
		}
	}

	public void createCreamPoolPrefab(string preName, string pbName)
	{
		if (!poolPrefabs.ContainsKey(pbName))
		{
			// preName chooses the asset while pbName is the key, so several keys can share one
			// prefab.
			Transform prefab = Resources.Load<Transform>("Prefabs/cream/" + preName);
			poolPrefabs.Add(pbName, prefab);
			pools.Add(pbName, new List<Mechanism>());
		}
	}

	public void createCreamAniPoolPrefab(string pbName)
	{
		if (!poolPrefabs.ContainsKey(pbName))
		{
			Transform prefab = Resources.Load<Transform>("Prefabs/Animation/cream/" + pbName);
			poolPrefabs.Add(pbName, prefab);
			pools.Add(pbName, new List<Mechanism>());
		}
	}

	public Transform getNewCreamAni(string name)
	{
		return Transform.Instantiate(poolPrefabs[name]);
	}

	public Mechanism getPoolItem(string name, Transform parentTr)
	{
		tmpLst = pools[name];
		// Only the head of the list is checked; if it is still running, a new clone is made even
		// when later items are idle.
		if (tmpLst.Count > 0)
		{
			Mechanism mechanism = tmpLst[0];
			if (!mechanism._isRun)
			{
				mechanism.transform.SetParent(parentTr);
				tmpLst.RemoveAt(0);
				return mechanism;
			}
		}
		Transform clone = Transform.Instantiate(poolPrefabs[name]);
		clone.SetParent(parentTr);
		tototalMechanicsCount++;
		Mechanism component = clone.GetComponent<Mechanism>();
		component.curCout = tototalMechanicsCount;
		component.prefabName = name;
		return component;
	}

	public void addPoolItem(string itemName, Mechanism mc, int isText = -1)
	{
		pools[itemName].Add(mc);
		mc.pause();
		// A curCout of 3 parks the item at (10000, 300, 0), so parked items do not stack on one
		// spot.
		mc.transform.position = new Vector3(10000f, mc.curCout * 100, 0f);
	}
}
