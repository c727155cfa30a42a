using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Blinks an Image between its colour and rgba, then restores the colour and turns itself off
/// after stopTime seconds. The base colour is read in Start, after the caller has set it.
/// </summary>
public class UIImageEffectBlinkColor : MonoBehaviour {
	[Tooltip("点滅色 0-255 RGBA")]
	public int[] rgba = new int[] { 255, 255, 255, 255 };
	[Tooltip("止まるまでの秒数")]
	public float stopTime = 1f;
	[Tooltip("1秒の点滅回数")]
	public float speed = 4f;

	private Image image;
	private Color baseColor;
	private float timeC;
	private bool started = false;

	void Start() {
		image = GetComponent<Image>();
		if (image == null) {
			enabled = false;
			return;
		}
		baseColor = image.color;
		timeC = 0f;
		started = true;
	}

	void Update() {
		if (!started) {
			return;
		}
		timeC += Time.deltaTime;
		if (timeC >= stopTime) {
			enabled = false;
			return;
		}
		float f = Mathf.PingPong(timeC * speed * 2f, 1f);
		image.color = Color.Lerp(baseColor, getBlinkColor(), f);
	}

	void OnDisable() {
		// 元の色に戻す
		if (started && image != null) {
			image.color = baseColor;
		}
	}

	private Color getBlinkColor() {
		if (rgba == null || rgba.Length < 4) {
			return Color.white;
		}
		return new Color(rgba[0] / 255f, rgba[1] / 255f, rgba[2] / 255f, rgba[3] / 255f);
	}
}
