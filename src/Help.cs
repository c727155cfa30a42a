/*
 * Shows the help page for the current language and destroys itself once that page is gone. click
 * plays a sound and adds GOEffectSmallLost at five times its speed to the page, and Update
 * destroys this object when ob_active becomes null.
 */
using UnityEngine;

public class Help : MonoBehaviour {

	public GameObject ob_jap;
	public GameObject ob_en;
	private GameObject ob_active;

	private GameData gd;

	// Use this for initialization
	void Start () {
		gd = GameObject.Find ("GameData").GetComponent<GameData> ();
		if (!GameData.english) {
			ob_jap.SetActive (true);
			ob_active = ob_jap;
		} else {
			ob_en.SetActive (true);
			ob_active = ob_en;
		}
	}

	// Update is called once per frame
	void Update () {
		if (ob_active == null) {
			Destroy (gameObject);
		}
	}

	public void init() {
	}
	public void click() {
		gd.se (1);
		GOEffectSmallLost set = ob_active.AddComponent<GOEffectSmallLost> ();
		set.speed *= 5f;
	}
}
