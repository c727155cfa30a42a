/*
 * Builds a scrolling information panel from a text file: make reads the file, keeps the blocks for
 * the current language, and clones a text template and a button template into the content, with
 * each button opening a link for the running platform. Start runs make and then grows the window
 * in from a tenth of its size. clickAll shrinks the window away and switches to FADEOUT, after
 * which Update destroys this object once window reads as null.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfoCtr : MonoBehaviour {
	MyWork w;
	GameData gd;
	public GameObject window;
	public RectTransform rect_base;
	public GameObject base_text;
	public RectTransform base_textRect;
	public InfoCtrText base_textInfo;

	public GameObject base_button;
	public RectTransform base_buttonRect;
	public InfoCtrButton base_buttonInfo;

	Scene scene;
	/// <summary>
	/// Only WAIT and FADEOUT are ever assigned here, and Update acts only on FADEOUT.
	/// </summary>
	enum Scene{
		NONE,
		FADEIN,
		WAIT,
		FADEOUT,
	}

	// Use this for initialization
	void Start () {
		w = gameObject.AddComponent<MyWork>();
		gd = GameObject.Find("GameData").GetComponent<GameData>();
		make();
		scene = Scene.WAIT;
		window.transform.localScale = new Vector3(0.1f,0.1f,0.1f);
		GOEffectFadeInSmallToNormal c = window.AddComponent<GOEffectFadeInSmallToNormal>();
		c.speed *= 5;
	}
	
	// Update is called once per frame
	void Update () {
		if(scene == Scene.FADEOUT){
			if(window == null){
				Destroy(gameObject);
			}
		}
	}

	public void clickAll(){
		gd.se(2);
		GOEffectSmallLost c = window.AddComponent<GOEffectSmallLost>();
		c.speed *= 8;
		scene = Scene.FADEOUT;
	}

	void make(){
		string data = w.loadDmobile(GameData.INFO_PATH);
		// Blocks are separated by two blank lines and alternate by language, so even indexes are
		// used for Japanese and odd indexes for English.
		string[] rows = w.split2(data,"\r\n\r\n\r\n");
		List<para> paras = new List<para>();
		int totalDButton = 0;
		for(int i=0;i<rows.GetLength(0);i++){
			if(!GameData.english){
				if(i%2==1){continue;}
			}else{
				if(i%2==0){continue;}
			}
			para pa = new para();
			// Text before the first <download> marker is the paragraph; each later piece must hold
			// at least four comma-separated fields: iPhone title, Android title, iPhone URL and
			// Android URL.
			string[] items = w.split2(rows[i],"<download>");
			pa.text = items[0];
			if(items.GetLength(0)>1){
				for(int j=1;j<items.GetLength(0);j++){
					string[] b = items[j].Split(',');
					pa.setButton(b[0],b[1],b[2],b[3]);
					totalDButton++;
				}
			}
			paras.Add(pa);
		}

		int heightmax = 330;//テキスト一行あたりの高さ
		int heightmax_b = 100;//ボタン一行あたりの高さ
		// Content height is fixed per item, not measured: e.g. two paragraphs with three buttons
		// give 2*330 + 3*100 = 960.
		rect_base.sizeDelta = new Vector2(rect_base.sizeDelta.x, paras.Count * heightmax + totalDButton * heightmax_b);

		int totalHeight = 0;//Content全体の高さ
		for(int i=0;i<paras.Count;i++){//テキストを表示
			// The template is filled before it is cloned, so each clone starts with this
			// paragraph's text.
			base_textInfo.init(paras[i].text);
			GameObject o = Instantiate(base_text);
			o.transform.parent = base_text.transform.parent;
			RectTransform oRect = o.GetComponent<RectTransform>();
			oRect.localScale = Vector3.one;
			oRect.localPosition = new Vector3(base_textRect.localPosition.x
			, base_textRect.localPosition.y - totalHeight, 0f);
			o.SetActive (true);
			totalHeight += heightmax;
			if(paras[i].buttons.Count>0){
				for(int j=0;j<paras[i].buttons.Count;j++){
					base_buttonInfo.init(paras[i].buttons[j]);
					GameObject oo = Instantiate(base_button);
					oo.transform.parent = base_button.transform.parent;
					RectTransform ooRect = oo.GetComponent<RectTransform>();
					ooRect.localScale = Vector3.one;
					// Buttons take the button template's x but the text template's y, offset by
					// the running height, so each button stacks directly under its paragraph.
					ooRect.localPosition = new Vector3(base_buttonRect.localPosition.x
					, base_textRect.localPosition.y - totalHeight, 0f);
					UnityEngine.UI.Button btn = oo.GetComponent<UnityEngine.UI.Button>();
					if(Application.platform == RuntimePlatform.IPhonePlayer){
						w.setButtonClick(btn, w.browser, paras[i].buttons[j].url_iphone);
					}else{
						w.setButtonClick(btn, w.browser, paras[i].buttons[j].url_android);
					}
					oo.SetActive (true);
					totalHeight += heightmax_b;
				}
			}
		}

		// The templates are hidden only after all clones are made, because each clone copies its
		// template's active state and is then activated above.
		base_text.SetActive(false);
		base_button.SetActive(false);
	}

	//一つのテキスト表示＋DLボタンセット
	public class para{
		public string text;
		public List<downbottun> buttons = new List<downbottun>();

		public void setButton(string title_iphone, string title_android, string url_iphone, string url_android){
			downbottun d = new downbottun();
			d.title_iphone = title_iphone;
			d.url_iphone = url_iphone;
			d.title_android = title_android;
			d.url_android = url_android;
			buttons.Add(d);
		}
	}
	public class downbottun{
		public string title_iphone;
		public string url_iphone;
		public string title_android;
		public string url_android;
	}
}
