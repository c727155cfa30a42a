/*
 * Sets up one row of the report list: init shows the title, shows ob_new when isNew and hooks
 * offNew to hide it on click, colours the title with w.newColor(150, 221, 255) for the make-new
 * row or white otherwise, and passes ureportID to click.
 */
using UnityEngine;
using UnityEngine.UI;

public class BugReportLineReport : MonoBehaviour {

	private MyWork w;
	
	public Text text_title;
	public Button button;
	public GameObject ob_new;
	
	private int ureportID;
	
	
	
	
	public void init(int ureportid, string title, bool isNew, MyWork.ClickMethodInt click, bool makenew)
	{
		if (w == null) {
			w = gameObject.AddComponent<MyWork>();
		}
		
		ureportID = ureportid;
		
		text_title.text = title;
		
		if (isNew) {
			ob_new.SetActive(true);
			w.setButtonClick(button, offNew);
		} else {
			ob_new.SetActive(false);
		}
		
		//新規だったら色変える
		if (makenew) {
			text_title.color = w.newColor(150, 221, 255);
		} else {
			text_title.color = Color.white;
		}
		
		w.setButtonClick(button, click, ureportID);
	}
	
	//新着をオフにする
	public void offNew()
	{
		ob_new.SetActive(false);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
}
