using UnityEngine;

/// <summary>
/// Spins around Y while enabled; stop() faces it front again and turns it off.
/// </summary>
public class GOEffectRotate : MonoBehaviour {
	[Tooltip("1秒の回転角度")]
	public float speed = 720f;

	void Update() {
		transform.Rotate(new Vector3(0f, speed * Time.deltaTime, 0f));
	}

	public void stop() {
		transform.localRotation = Quaternion.identity;
		enabled = false;
	}
}
