/*
 * Sets a download button's caption and icon for the running platform: iPhone uses the iPhone title
 * and icons[0], while Android and every other platform use the Android title and icons[1].
 */
using UnityEngine;

public class InfoCtrButton : MonoBehaviour {
	public UnityEngine.UI.Text text_title;
	public UnityEngine.UI.Image img_icon;
	public Sprite[] icons;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void init(InfoCtr.downbottun dbutton){
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			text_title.text = dbutton.title_iphone;
			img_icon.sprite = icons[0];
		}else if(Application.platform == RuntimePlatform.Android){
			text_title.text = dbutton.title_android;
			img_icon.sprite = icons[1];
		}else{
			text_title.text = dbutton.title_android;
			img_icon.sprite = icons[1];
		}
	}
}
