// Tweens the local Euler angles from "from" to "to", e.g. (0,0,0) to (0,0,360) for one turn.
using DG.Tweening;
using UnityEngine;

public class HCTweenLocalRotation : HCTweenBase {
	public Vector3 from;
	public Vector3 to;

	protected override Tweener play() {
		Vector3 angles = from;
		transform.localEulerAngles = angles;
		return DOTween.To(() => angles, x => {
			angles = x;
			transform.localEulerAngles = x;
		}, to, duration);
	}
}
