using UnityEngine;

/// <summary>
/// Each time it is enabled: a short shake of localPosition, then the position is put back and it
/// turns itself off.
/// </summary>
public class GOEffectVibration : MonoBehaviour {
	[Tooltip("秒数")]
	public float time = 0.3f;
	[Tooltip("揺れ幅")]
	public float range = 6f;

	private Vector3 basePos;
	private bool started = false;
	private float timeC;

	void OnEnable() {
		started = false;
	}

	void Update() {
		if (!started) {
			basePos = transform.localPosition;
			started = true;
			timeC = 0f;
		}
		timeC += Time.deltaTime;
		if (timeC >= time) {
			enabled = false;
			return;
		}
		// だんだん弱く
		float f = range * (1f - timeC / time);
		transform.localPosition = basePos + new Vector3(Mathf.Sin(timeC * 90f) * f, Mathf.Cos(timeC * 70f) * f * 0.5f, 0f);
	}

	void OnDisable() {
		if (started) {
			transform.localPosition = basePos;
			started = false;
		}
	}
}
