using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modal OK window (Prefabs/My/MyWindow). Shows the JP or EN texts; the OK button calls clickOK.
/// </summary>
public class MyWindowCtr : MonoBehaviour {
	public Text text_title;
	public Text text_coment;

	private MyWork.ClickMethod onOk;
	private bool closed = false;

	public void init(string title, string comment, string titleEn, string commentEn, bool english, MyWork.ClickMethod onOk) {
		this.onOk = onOk;
		if (text_title != null) {
			text_title.text = english ? titleEn : title;
		}
		if (text_coment != null) {
			text_coment.text = english ? commentEn : comment;
		}
	}

	// OKボタン
	public void clickOK() {
		// 二度押し対策
		if (closed) {
			return;
		}
		closed = true;
		MyWork.ClickMethod m = onOk;
		onOk = null;
		// 先に消す（コールバックで次の窓を出してもよい）
		Destroy(gameObject);
		if (m != null) {
			m();
		}
	}
}
