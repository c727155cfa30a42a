/*
 * Scales an object up and fades its UI graphics out together, then destroys it. OnEnable only
 * clears started, so the base scale, the child Graphics and their alphas are captured on the first
 * Update after enabling.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// When enabled: grows to bigScale times and fades the UI graphics over time seconds, then destroys
/// the GameObject.
/// </summary>
public class GOEffectBigLost : MonoBehaviour {
	[Tooltip("消えるまでの秒数")]
	public float time = 0.3f;
	[Tooltip("最後の大きさ（倍）")]
	public float bigScale = 2f;

	private Vector3 baseScale;
	private Graphic[] graphics;
	private float[] baseAlpha;
	private bool started = false;
	private float timeC;

	void OnEnable() {
		started = false;
	}

	void Update() {
		if (!started) {
			baseScale = transform.localScale;
			graphics = GetComponentsInChildren<Graphic>();
			baseAlpha = new float[graphics.Length];
			for (int i = 0; i < graphics.Length; i++) {
				baseAlpha[i] = graphics[i].color.a;
			}
			started = true;
			timeC = 0f;
		}
		timeC += Time.deltaTime;
		// One progress value f drives both scale and alpha. With time 0.3 and 0.15 s elapsed, f is
		// 0.5, so the scale is 1.5 times base (bigScale 2) and the alpha is halved. A time of 0 or
		// less gives f 1 at once.
		float f = time > 0f ? Mathf.Clamp01(timeC / time) : 1f;
		transform.localScale = baseScale * Mathf.Lerp(1f, bigScale, f);
		for (int i = 0; i < graphics.Length; i++) {
			if (graphics[i] != null) {
				Color c = graphics[i].color;
				c.a = baseAlpha[i] * (1f - f);
				graphics[i].color = c;
			}
		}
		if (f >= 1f) {
			enabled = false;
			Destroy(gameObject);
		}
	}
}
