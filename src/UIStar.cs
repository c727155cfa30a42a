using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rarity stars on UI: the first num Images of stars are shown. UI twin of Star.
/// </summary>
public class UIStar : MonoBehaviour {
	[Tooltip("星のImage 左から")]
	public Image[] stars = new Image[0];
	public int num = 1;

	public void init(int num) {
		this.num = num;
		if (stars == null) {
			return;
		}
		for (int i = 0; i < stars.Length; i++) {
			if (stars[i] != null) {
				stars[i].enabled = i < num;
			}
		}
	}
}
