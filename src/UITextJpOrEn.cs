/*
 * Sets the attached Text to the Japanese or English string according to GameData.english.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextJpOrEn : MonoBehaviour {
    private Text text;


    [Multiline]
    public string japanese = string.Empty;
    [Multiline]
    public string english = string.Empty;

    void Start () {
        if (text == null) {
            text = gameObject.GetComponent<Text>();
        }
        up();
    }

    /// <summary>
    /// Can be called again after GameData.english changes; it fetches Text itself if called before
    /// Start.
    /// </summary>
    public void up() {
        if (text == null) {
            text = gameObject.GetComponent<Text>();
        }

        if (GameData.english) {
            text.text = english;
        } else {
            text.text = japanese;
        }
    }

	void Update () {
	
	}
}
