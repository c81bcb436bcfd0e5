// Tweens the alpha of every SpriteRenderer on this object and its children from "from" to "to".
using DG.Tweening;
using UnityEngine;

public class HCTweenSpriteAlpha : HCTweenBase {
	public float from = 1f;
	public float to = 0f;

	protected override Tweener play() {
		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
		float alpha = from;
		setAlpha(renderers, alpha);
		return DOTween.To(() => alpha, x => {
			alpha = x;
			setAlpha(renderers, x);
		}, to, duration);
	}

	void setAlpha(SpriteRenderer[] renderers, float alpha) {
		foreach (SpriteRenderer sr in renderers) {
			Color c = sr.color;
			c.a = alpha;
			sr.color = c;
		}
	}
}
