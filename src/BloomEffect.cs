// Camera bloom shown during a super accelerate; EventUI switches it with enabled.
using UnityEngine;

public class BloomEffect : PostEffectBase {
	void Awake() {
		if (shader == null) {
			shader = Shader.Find("Custom/Bloom");
		}
	}
}
