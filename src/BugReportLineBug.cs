using UnityEngine;
using UnityEngine.UI;

public class BugReportLineBug : MonoBehaviour {
	
	private MyWork w;
	
	public Text text_title;
	public Text text_button;
	public Button button_base;
	public Button button_hokoku;

	
	private int bugID = -1;
	
	
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="bugid">バグID</param>
	/// <param name="title">バグタイトル</param>
	/// <param name="button">ボタンについてるテキスト</param>
	/// <param name="buttonOff">報告ボタンを押せなくする場合はTrue</param>
	/// <param name="clickButton">バグ行タッチ時コールバック</param>
	/// <param name="clickHokoku">報告ボタンコールバック</param>
	public void init(int bugid, string title, string button, bool buttonOff, MyWork.ClickMethodInt clickButton, MyWork.ClickMethodInt clickHokoku)
	{
		if (w == null) {
			w = gameObject.AddComponent<MyWork>();
		}
		
		bugID = bugid;
		
		text_title.text = title;
		text_button.text = button;
		
		button_base.interactable = true;
		button_hokoku.interactable = true;
		// A report that was already sent disables the button, and the next branch attaches no
		// handler.
		if (buttonOff) {
			button_hokoku.interactable = false;
		}
		
		w.setButtonClick(button_base, clickButton, bugID);
		if (!buttonOff) {
			w.setButtonClick(button_hokoku, clickHokoku, bugID);
			// A second handler disables the button after one press so the same bug cannot be
			// reported twice in a row.
			w.setButtonClick(button_hokoku, clickButtonEnd);
		}
		
	}
	
	//ボタンクリックしたら押せなくする
	private void clickButtonEnd()
	{
		//クリックしても消えない方法
		button_hokoku.interactable = false;
	}
	
	
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
}
