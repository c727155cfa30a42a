using UnityEngine;

/// <summary>
/// Shrinks the object by speed per second; when localScale.x reaches endScale the GameObject is
/// destroyed (callers wait for it to become null). Runs from AddComponent or from enabled = true.
/// </summary>
public class GOEffectSmallLost : MonoBehaviour {
	[Tooltip("1秒に縮む量")]
	public float speed = 1f;
	[Tooltip("この大きさ以下で消える")]
	public float endScale = 0.1f;

	private bool lost = false;

	public void init(float speed, float endScale) {
		this.speed = speed;
		this.endScale = endScale;
	}

	void Update() {
		if (lost) {
			return;
		}
		float d = speed * Time.deltaTime;
		Vector3 s = transform.localScale;
		s = new Vector3(s.x - d, s.y - d, s.z - d);
		if (s.x <= endScale) {
			lost = true;
			Destroy(gameObject);
			return;
		}
		transform.localScale = s;
	}
}
