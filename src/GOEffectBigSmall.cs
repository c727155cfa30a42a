using UnityEngine;

/// <summary>
/// Pulses the scale while enabled; the scale is put back when it is disabled.
/// </summary>
public class GOEffectBigSmall : MonoBehaviour {
	[Tooltip("1秒の回数")]
	public float speed = 2f;
	[Tooltip("大きさの振れ幅（割合）")]
	public float range = 0.1f;

	private Vector3 baseScale;
	private bool started = false;
	private float timeC;

	void OnEnable() {
		started = false;
	}

	void Update() {
		// 呼び出し側が大きさを決めた後で取る
		if (!started) {
			baseScale = transform.localScale;
			started = true;
			timeC = 0f;
		}
		timeC += Time.deltaTime;
		float f = 1f + Mathf.Sin(timeC * speed * Mathf.PI * 2f) * range;
		transform.localScale = baseScale * f;
	}

	void OnDisable() {
		if (started) {
			transform.localScale = baseScale;
			started = false;
		}
	}
}
