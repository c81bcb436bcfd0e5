// Tweens the local scale from "from" to "to".
using DG.Tweening;
using UnityEngine;

public class HCTweenScale : HCTweenBase {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override Tweener play() {
		transform.localScale = from;
		return DOTween.To(() => transform.localScale, x => transform.localScale = x, to, duration);
	}
}
