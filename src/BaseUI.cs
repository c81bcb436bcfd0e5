// Base of the popup windows: keeps GameUIMgr.openWindowCount and plays the open animation. The
// line level-up panel is not counted: it is the guide's own stage for steps 6 and 7.
using DG.Tweening;
using UnityEngine;

public class BaseUI : MonoBehaviour {

	public virtual void OnEnable() {
		if (GameUIMgr.getInst() && !(this is BeltLevelUpUI)) {
			GameUIMgr.getInst().openWindowCount++;
		}
	}

	// A guide pointer built hidden behind an open window is shown once the last window closes.
	public virtual void OnDisable() {
		if (GameUIMgr.getInst() && !(this is BeltLevelUpUI) && GameUIMgr.getInst().openWindowCount > 0) {
			GameUIMgr.getInst().openWindowCount--;
			if (GameUIMgr.getInst().openWindowCount == 0 && GameUIMgr.getInst().guide.isGuiding()) {
				GameUIMgr.getInst().guide.showHide(true);
			}
		}
	}

	// Pops the window from 80% to full size.
	public void playAtion(Transform tr) {
		tr.localScale = new Vector3(0.8f, 0.8f, 1f);
		tr.DOScale(1f, 0.25f).SetEase(Ease.OutBack).SetUpdate(true);
	}
}
