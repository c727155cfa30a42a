using UnityEngine;

/// <summary>
/// Old OnGUI text-draw helper. Only keeps the font size and colour that callers set.
/// </summary>
public class MyDraw {
	public int fontSize = 12;
	public Color color = Color.white;

	public MyDraw() {
	}

	public void setFontSize(int size) {
		fontSize = size;
	}

	// 0-255
	public void setColor(int r, int g, int b) {
		color = new Color(r / 255f, g / 255f, b / 255f);
	}
}
