using UnityEngine;

/// <summary>
/// Pointer position in the 640x960 portrait layout, top-left origin, used by the battle hit tests.
/// </summary>
public static class MyCamera {
	public const float BASE_W = 640f;
	public const float BASE_H = 960f;

	public static Vector2 getMousePos() {
		if (Screen.width <= 0 || Screen.height <= 0) {
			return Vector2.zero;
		}
		Vector3 m = Input.mousePosition;
		// 画面は左下原点なので上下を返す
		return new Vector2(m.x * BASE_W / Screen.width, (Screen.height - m.y) * BASE_H / Screen.height);
	}
}
