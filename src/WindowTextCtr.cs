/*
 * Shows queued messages one at a time in a stack of Text lines. Messages advance by mouse click in
 * touch mode, or by timer otherwise. A new line fills the first empty Text and slides 5 units up
 * into place. When every Text is full, the window scrolls. The first line is cleared, the others
 * glide up one slot, their texts shift up, and the pending message fills the freed last line.
 * appeared and allAppeared are read-once flags that other code polls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WindowTextCtr : MonoBehaviour
{
	public float waitTime = 0.5f;
	private float time;
	private bool appear = false;
	private bool allappear = false;
	private bool notime = false;
	public GameObject okuri;
	private bool touch = true;

	public Text[] text;
	private List<string> texts = new List<string> ();
	private List<string> textP = new List<string> ();

	private Anime[] anime;
	private bool animeOn;

	private string full_str = "";
	private bool full_on = false;

	private GameData gd;

	void Start ()
	{
		// Requires a scene object named "GameData" for the sound effects.
		gd = GameObject.Find ("GameData").GetComponent<GameData> ();
		okuri.SetActive (false);
		anime = new Anime[text.GetLength (0)];
		for (int i = 0; i < text.GetLength (0); i++) {
			// Anime is a struct, so each base position is written into the array element itself.
			anime [i].basePos = text [i].rectTransform.localPosition;
		}
		clear ();
	}

	void Update ()
	{
		if (text == null)
			return;
		// When the first two lines are empty, the next message is shown at once, without waiting
		// for a click or the timer.
		if (text [0].text.Length == 0 && text [1].text.Length == 0 && texts.Count > 0) {
			setText ();
		}
		if (texts.Count > 0) {
			if (touch) {
				// Clicks are ignored while the scroll runs.
				if (!full_on && Input.GetMouseButtonDown (0)) {
					gd.se (1);
					setText ();
				}
			} else {
				time += Time.deltaTime;
				// With notime set, a message is shown every frame until the queue is empty.
				if (time >= waitTime || notime) {
					time = 0f;
					setText ();
				}
			}
		} else {
			if (okuri.activeSelf)
				okuri.SetActive (false);
		}

		animeTask ();
		animeFullTask ();
	}

	public void add (string str)
	{
		texts.Add (str);
		// A queued line has not appeared yet.
		appear = allappear = false;
	}

	public void add2 (string str)
	{
		// Shows the message right away instead of waiting for a click or the timer.
		add (str);
		setText ();
	}

	public bool appeared ()
	{
		// Returns true once per shown message, then resets.
		if (appear) {
			appear = false;
			return true;
		}
		return false;
	}

	public bool allAppeared ()
	{
		if (allappear) {
			allappear = false;
			return true;
		}
		return false;
	}

	public void notTouch ()
	{
		touch = false;
	}

	public void onTouch ()
	{
		touch = true;
	}

	public void noTime ()
	{
		notime = true;
	}

	public void onTime ()
	{
		notime = false;
	}

	public void clear ()
	{
		texts.Clear ();
		textP.Clear ();
		for (int i = 0; i < text.GetLength (0); i++) {
			text [i].text = "";
		}
	}

	public bool isExistText ()
	{
		if (texts.Count > 0) {
			return true;
		}
		return false;
	}

	private void setText ()
	{
		// The queue must not be empty here. A line waits while the full-window scroll runs.
		if (full_on)
			return;
		setTextAndAnime (texts [0]);
		texts.RemoveAt (0);
		// textP is only trimmed here and never filled.
		if (textP.Count == 4)
			textP.RemoveAt (0);
		okuri.SetActive (true);
		appear = true;
		// Set only when this message emptied the queue.
		if (texts.Count == 0)
			allappear = true;
	}

	private void setTextAndAnime (string str)
	{
		bool full = true;
		for (int i = 0; i < text.GetLength (0); i++) {
			// The first empty Text takes the string. If none is empty, the string waits in
			// full_str until the scroll finishes.
			if (text [i].text.Length == 0) {
				text [i].text = str;
				animeStart (i);
				full = false;
				break;
			}
		}
		if (full) {
			animeFullStart ();
			full_str = str;
		}
	}

	private void animeStart (int index)
	{
		animeOn = true;
		anime [index].on = true;
		// Starts 5 units low. animeTask raises it at 40 units per second, so it settles in 0.125
		// seconds.
		text [index].rectTransform.localPosition = new Vector3 (anime [index].basePos.x, anime [index].basePos.y - 5f, anime [index].basePos.z);
	}

	private void animeTask ()
	{
		if (animeOn == false)
			return;
		bool end = true;
		for (int i = 0; i < anime.GetLength (0); i++) {
			if (anime [i].on) {
				end = false;
				// MoveTowards stops exactly on basePos.y, so this check ends the slide for this
				// line.
				float tmp = Mathf.MoveTowards (text [i].rectTransform.localPosition.y, anime [i].basePos.y, 40 * Time.deltaTime);
				if (tmp >= anime [i].basePos.y) {
					tmp = anime [i].basePos.y;
					anime [i].on = false;
				}
				text [i].rectTransform.localPosition = new Vector3 (anime [i].basePos.x, tmp, anime [i].basePos.z);
			}
		}
		if (end) {
			animeOn = false;
		}
	}

	private void animeFullStart ()
	{
		full_on = true;
		// Clearing the top line frees one slot, and the scroll then moves the rest up into it.
		text [0].text = "";
	}

	private void animeFullTask ()
	{
		if (full_on == false)
			return;
		for (int i = 1; i < text.GetLength (0); i++) {
			float tmp = Mathf.MoveTowards (text [i].rectTransform.localPosition.y, anime [i - 1].basePos.y, 200 * Time.deltaTime);
			text [i].rectTransform.localPosition = new Vector3 (text [i].rectTransform.localPosition.x, tmp, text [i].rectTransform.localPosition.z);
			if (i == (text.GetLength (0) - 1)) {
				// The last line reaching its target ends the scroll.
				if (tmp >= anime [i - 1].basePos.y) {
					full_on = false;
					for (int j = 0; j < text.GetLength (0); j++) {
						if (j <= (text.GetLength (0) - 2)) {
							// Texts shift up one slot, and every line snaps back to its own base
							// position, so visually nothing jumps.
							text [j].text = text [j + 1].text;
						}
						text [j].rectTransform.localPosition = anime [j].basePos;
					}
					text [text.GetLength (0) - 1].text = "";
					// The last Text is now the first empty one, so the waiting message lands there
					// with the normal slide.
					setTextAndAnime (full_str);
				}
			}
		}
	}

	private struct Anime
	{
		public Vector3 basePos;
		public bool on;
	}
}
