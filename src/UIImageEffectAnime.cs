/*
 * Plays a Resources sprite sheet as a looping animation on a UI Image: init loads the frames and
 * shows the first, then Update steps one frame every frameWait updates and wraps back to the
 * start.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loops the frames of a sliced sprite sheet on a UI Image.
/// </summary>
public class UIImageEffectAnime : MonoBehaviour {
	[Tooltip("無ければ自分のImage")]
	public Image image;
	[Tooltip("1コマのフレーム数")]
	public int frameWait = 5;

	private Sprite[] sprites;
	private int index;
	private int count;

	public void init(string spriteSheetPath) {
		if (image == null) {
			image = GetComponent<Image>();
		}
		sprites = Resources.LoadAll<Sprite>(spriteSheetPath);
		index = 0;
		count = 0;
		setSprite();
	}

	void Update() {
		if (sprites == null || sprites.Length == 0) {
			return;
		}
		// With frameWait 5, updates one to four return early and the fifth advances, so each frame
		// shows for five updates; frameWait of 1 or less advances every update.
		count++;
		if (count < frameWait) {
			return;
		}
		count = 0;
		index = (index + 1) % sprites.Length;
		setSprite();
	}

	private void setSprite() {
		if (image != null && sprites != null && sprites.Length > 0) {
			image.sprite = sprites[index];
		}
	}
}
