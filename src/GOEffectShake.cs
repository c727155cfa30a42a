using UnityEngine;

/// <summary>
/// Shakes localPosition on the chosen axes while enabled, for time seconds (time &lt;= 0: until
/// disabled). The position is taken on the first Update and put back when it stops.
/// </summary>
public class GOEffectShake : MonoBehaviour {
	[Tooltip("秒数 0以下は止めるまで")]
	public float time = 0.5f;
	[Tooltip("揺れの速さ（60fpsの1フレームあたりのラジアン）")]
	public float speed = 0.5f;
	[Tooltip("揺れ幅")]
	public float range = 0.1f;
	public bool x = true;
	public bool y = true;

	private Vector3 basePos;
	private bool started = false;
	private float timeC;
	private float phase;

	void OnEnable() {
		started = false;
	}

	void Update() {
		// 呼び出し側が位置を直した後で取る
		if (!started) {
			basePos = transform.localPosition;
			started = true;
			timeC = 0f;
			phase = 0f;
		}
		timeC += Time.deltaTime;
		if (time > 0f && timeC >= time) {
			enabled = false;
			return;
		}
		phase += speed * 60f * Time.deltaTime;
		Vector3 p = basePos;
		if (x) {
			p.x += Mathf.Sin(phase) * range;
		}
		if (y) {
			p.y += Mathf.Sin(phase * 1.3f + 1f) * range;
		}
		transform.localPosition = p;
	}

	void OnDisable() {
		if (started) {
			transform.localPosition = basePos;
			started = false;
		}
	}
}
