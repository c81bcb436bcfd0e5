/*
 * Shows a tutorial pointer for one guide step at a time. createGuide clones the guideTr prefab
 * under a given parent, plays its pointing animation and places it at a position fixed for that
 * step. removeGuide or clear destroys the clone. isGuide and curIndex track the active step for
 * isGuiding and removeGuide, and showHide toggles the clone, replaying aniName each time it is
 * shown. Unlike clear, removeGuide writes the finished step into GameMgr.guideIndex.
 */
using UnityEngine;
using CommonWorkFlow;

public class Guide : MonoBehaviour
{

    public Transform guideTr;

    private bool isGuide = false;
    private int curIndex = 0;

    /// <summary>
    /// The single live pointer clone. It is null when no guide is shown, and then removeGuide,
    /// clear and showHide leave it alone.
    /// </summary>
    private Transform guideClone;

    /// <summary>
    /// Animation state that showHide replays, since a reactivated object needs its state started
    /// again.
    /// </summary>
    private string aniName = string.Empty;

	void Start () {
	
	}

    public void createGuide(int index, Transform parentTR)
    {
		// Stays true unless a step finds a UI window open. An index that matches no step leaves
		// the current clone as it is and just calls showHide(true).
		bool show = true;
		if (index == (int)GameMgr.GUIDE_STEP.twoLayer) {

			curIndex = (int)GameMgr.GUIDE_STEP.twoLayer;
			isGuide = true;
			aniName = "point";
			guideClone = GameObject.Instantiate (guideTr);
			guideClone.SetParent (parentTR, false);
			guideClone.GetComponent<ControlAnimation> ().play ("point");
			guideClone.localPosition = new Vector3 (-0.9f, 0.86f, 0f);
		} else if (index == (int)GameMgr.GUIDE_STEP.machineBuy) {
			isGuide = true;
			curIndex = (int)GameMgr.GUIDE_STEP.machineBuy;
			aniName = "point_1";
			guideClone = GameObject.Instantiate (guideTr);
			guideClone.SetParent (parentTR, false);
			guideClone.GetComponent<ControlAnimation> ().play ("point_1");
			guideClone.localPosition = new Vector3 (2.43f, 3.28f, 0f);
		} else if (index == (int)GameMgr.GUIDE_STEP.createBuff) {
			isGuide = true;
			curIndex = (int)GameMgr.GUIDE_STEP.createBuff;
			aniName = "point_1";
			guideClone = GameObject.Instantiate (guideTr);
			// worldPositionStays true keeps the prefab's world rotation and scale through the
			// reparent. localPosition is overwritten right after, so only rotation and scale carry
			// over.
			guideClone.SetParent (parentTR, true);
			guideClone.GetComponent<ControlAnimation> ().play ("point_1");
			guideClone.localPosition = new Vector3 (-66, -464, 0f);
		} else if (index == (int)GameMgr.GUIDE_STEP.clickBubffBtn) {
			isGuide = true;
			curIndex = (int)GameMgr.GUIDE_STEP.clickBubffBtn;
			aniName = "point_1";
			guideClone = GameObject.Instantiate (guideTr);
			guideClone.SetParent (parentTR, true);
			guideClone.GetComponent<ControlAnimation> ().play ("point_1");
			guideClone.localPosition = new Vector3 (332f, 420f, 0f);
			guideClone.localEulerAngles = new Vector3 (0, 0, -54);
		} else if (index == (int)GameMgr.GUIDE_STEP.paotaiUpgrade) {
			isGuide = true;
			curIndex = (int)GameMgr.GUIDE_STEP.paotaiUpgrade;
			guideClone = GameObject.Instantiate (guideTr);
			guideClone.SetParent (parentTR, true);
			aniName = "point_1";
			guideClone.GetComponent<ControlAnimation> ().play ("point_1");
			guideClone.localPosition = new Vector3 (430, -20, 0f);
			guideClone.localScale = new Vector3(150,150,1);
			// With any window open, the pointer is created but hidden, ready for a later
			// showHide(true).
			if (GameUIMgr.getInst().openWindowCount > 0) {
				show = false;
			}
		} else if (index == (int)GameMgr.GUIDE_STEP.factoryUpgradeBenten) {
			isGuide = true;
			curIndex = (int)GameMgr.GUIDE_STEP.factoryUpgradeBenten;
			guideClone = GameObject.Instantiate (guideTr);
			guideClone.SetParent (parentTR, false);
			aniName = "point_1";
			guideClone.GetComponent<ControlAnimation> ().play ("point_1");
			guideClone.localPosition = new Vector3 (0.89f, -0.57f, 0f);
			if (GameUIMgr.getInst().openWindowCount > 0) {
				show = false;
			}
		} else if (index == (int)GameMgr.GUIDE_STEP.factoryUpgradePaotai) {
			isGuide = true;
			curIndex = (int)GameMgr.GUIDE_STEP.factoryUpgradePaotai;
			guideClone = GameObject.Instantiate (guideTr);
			guideClone.SetParent (parentTR, true);
			aniName = "point_1";
			guideClone.GetComponent<ControlAnimation> ().play ("point_1");
			guideClone.localPosition = new Vector3 (40, -32, 0f);
			guideClone.localScale = new Vector3(120f, 120f, 1);
			if (GameUIMgr.getInst().openWindowCount > 0) {
				show = false;
			}
		}
		showHide (show);
    }

    public void removeGuide()
    {
        isGuide = false;
        if (guideClone != null)
        {
			// Only this step unlocks the bottom buff button when it is completed.
			if (curIndex == (int)GameMgr.GUIDE_STEP.clickBubffBtn) {
				GameMgr.getInst().unlockBottomBuffEventBtn = true;
			}
            // Progress is recorded only when a clone existed, so a repeated call after the pointer
            // is gone records nothing.
            GameMgr.getInst().guideIndex = curIndex;
            Destroy(guideClone.gameObject);
            guideClone = null;
        }

    }

    public bool isGuiding()
    {
        return isGuide;
    }

    /// <summary>
    /// Tears down the pointer like removeGuide but records no progress and unlocks nothing.
    /// </summary>
    public void clear()
    {
        isGuide = false;
        if (guideClone != null)
        {
            Destroy(guideClone.gameObject);
            guideClone = null;
        }
    }

    public void showHide(bool show)
    {
        if (guideClone == null)
        {
            return;
        }
        // Activation comes before Animator.Play, since the Animator of an inactive object does not
        // play.
        guideClone.gameObject.SetActive(show);
        if (show == true)
        {
			guideClone.GetComponent<Animator> ().Play (aniName);
        }
    }
}
