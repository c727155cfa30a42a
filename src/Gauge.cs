using UnityEngine;

/// <summary>
/// Bar gauge: bar's localScale.x is num/max (0 to 1). Fed by MyUIImageNum or HPNumAndGauge.
/// </summary>
public class Gauge : MonoBehaviour {
	[Tooltip("伸び縮みするバー 無ければ自分")]
	public RectTransform bar;
	public int max = 100;
	public int num = 0;

	public void setNum(int x) {
		num = x;
		float r = 0f;
		if (max > 0) {
			r = Mathf.Clamp01((float)x / max);
		}
		Transform t = bar != null ? bar : transform;
		Vector3 s = t.localScale;
		s.x = r;
		t.localScale = s;
	}
}
