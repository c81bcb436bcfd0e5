// Camera radial blur shown during a super accelerate; EventUI switches it with enabled.
using UnityEngine;

public class RadialBlurEffect2 : PostEffectBase {
	void Awake() {
		if (shader == null) {
			shader = Shader.Find("Custom/RadialBlur");
		}
	}
}
