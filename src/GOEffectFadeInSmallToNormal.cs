using UnityEngine;

/// <summary>
/// Grows the object (the caller sets a small scale first) to Vector3.one, then turns itself off.
/// </summary>
public class GOEffectFadeInSmallToNormal : MonoBehaviour {
	[Tooltip("1秒に大きくなる量")]
	public float speed = 1f;

	void Update() {
		float d = speed * Time.deltaTime;
		Vector3 s = transform.localScale;
		s = new Vector3(Mathf.MoveTowards(s.x, 1f, d), Mathf.MoveTowards(s.y, 1f, d), Mathf.MoveTowards(s.z, 1f, d));
		transform.localScale = s;
		if (s.x == 1f && s.y == 1f && s.z == 1f) {
			enabled = false;
		}
	}
}
