// Shared part of the HCTween components: plays one DOTween tween from "from" to "to" over duration.
using System;
using DG.Tweening;
using UnityEngine;

public abstract class HCTweenBase : MonoBehaviour {
	public float duration = 1f;
	// Runs once when a play reaches its end; may be null.
	public Action OnComplete;

	private Tweener tween;

	// Starts again from "from", dropping a play still running.
	public void PlayForward() {
		HctStatePause();
		tween = play();
		tween.OnComplete(() => {
			tween = null;
			if (OnComplete != null) {
				OnComplete();
			}
		});
	}

	// Stops where it is, without OnComplete.
	public void HctStatePause() {
		if (tween != null) {
			tween.Kill();
			tween = null;
		}
	}

	protected abstract Tweener play();
}
