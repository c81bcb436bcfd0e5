// Tweens the local position from "from" to "to".
using DG.Tweening;
using UnityEngine;

public class HCTweenPosition : HCTweenBase {
	public Vector3 from;
	public Vector3 to;

	protected override Tweener play() {
		transform.localPosition = from;
		return DOTween.To(() => transform.localPosition, x => transform.localPosition = x, to, duration);
	}
}
