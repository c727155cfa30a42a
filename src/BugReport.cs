/*
 * Runs the bug report screen: Start either requests the bug list through a shared CGIctr or draws
 * the list cached at BUGLIST_PATH, and Update then polls one of three network handlers chosen by
 * the scene field. Each handler waits until cgi.checkEnd stops returning NONE, applies an OK
 * result and returns the scene to WAIT. Two lists are rebuilt from scratch on each redraw: known
 * bugs, ordered by report count, and the user's own reports, kept as JSON at REPORT_PATH and
 * opened in the ob_report form for reading replies and posting. The callback given to init runs
 * when Back closes the screen.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;


public class BugReport : MonoBehaviour {


	private MyWork w;
	
	private GameData gd;
	
	public GameObject ob_base;
	public GameObject ob_report;
	
	//バグ表示用ListのRect
	public RectTransform rect_bug;
	//報告表示用ListのRect
	public RectTransform rect_report;
	
	//バグ表示用ライン
	public GameObject line_bug;
	public RectTransform line_bugRect;
	public BugReportLineBug line_bugCtr;
	//報告表示用ライン
	public GameObject line_report;
	public RectTransform line_reportRect;
	public BugReportLineReport line_reportCtr;
	
	//投稿画面用
	public InputField input_report;
	public InputField input_report_subject;
	public Button button_sumbit;
	public Text text_report;
	
	
	
	//バグリストファイルのパス
	private string BUGLIST_PATH = "newgacha/buglist.dat";
	//ユーザーの報告が保存されているファイルのパス
	private string REPORT_PATH = "newgacha/userreport.dat";
	
	
	
	/// <summary>
	/// Selects which Update handler acts: NETWAIT, HOKOKUWAIT and SENDWAIT each poll cgi.checkEnd,
	/// WAIT and REPORTWAIT are the list and form screens, and NONE holds until Start runs.
	/// </summary>
	private BugReport.Scene scene = BugReport.Scene.NONE;
	
	/// <summary>
	/// Bug ID of the pending report-button request, kept so netHokoku can record it when the reply
	/// is OK.
	/// </summary>
	private int clickHokoku_bugid = -1;
	
	//現在編集中のレポートID、新規は－１
	private int reportID = -1;
	//現在編集中のユーザーレポートID
	private int userReportID = -1;
	
	/// <summary>
	/// Set by init and called by clickBack just before the object is destroyed; when null it is
	/// skipped.
	/// </summary>
	private MyWork.ClickMethod endMethod;
	
	private CGIctr cgi;
	
	public void init(MyWork.ClickMethod  endMethod)
	{
		this.endMethod = endMethod;
	}
	
	
	// Use this for initialization
	void Start () {
		
		w = gameObject.AddComponent<MyWork>();
		
		gd = GameObject.Find("GameData").GetComponent<GameData>();
		
		cgi = new CGIctr();
		// The one CGIctr is read by netWait, netHokoku and netReportSend, each only while scene is
		// its own wait state.
		cgi.init(gd);
		
		//最終アクセスから制限時間以上経っていればバグリストのDL開始
		if (w.isOverTime(ref gd.sd.bugReportLimitTime, 1)) {
			//リストダウンロードの送信
			cgi.bugreportListGet();
			scene = BugReport.Scene.NETWAIT;
		} else {
			//時間経って無いので、今ある情報を使用して表示
			Json js = new Json(w.loadDmobile(BUGLIST_PATH));
			upBugListDisp(js);
			
			scene = BugReport.Scene.WAIT;
		}
		
		
		
	}
	
	
	
	
	// Update is called once per frame
	void Update () {
		// Every handler returns at once unless scene is its own state, and each leaves scene at
		// WAIT, so at most one acts per frame.
		netWait();
		netHokoku();
		netReportSend ();
	}
	
	//戻るボタン
	public void clickBack()
	{
		// Back acts only in WAIT, closing the screen, or REPORTWAIT, leaving the form without a
		// redraw; during NONE and the network waits it does nothing.
		if (scene == BugReport.Scene.WAIT) {
			gd.se(2);
			if (endMethod != null) {
				endMethod();
			}
			Destroy(gameObject);
		} else if (scene == BugReport.Scene.REPORTWAIT) {
			gd.se(2);
			changeReportDispToBugDispBack();
		}
	}
	
	
	private void netWait()
	{
		if (scene != BugReport.Scene.NETWAIT) {
			return;
		}
		
		CGIctr.Result result = cgi.checkEnd();
		// On a failed request the scene still returns to WAIT, and the cached list, if any, is
		// drawn.
		if (result != CGIctr.Result.NONE) {
			// On OK the raw reply is also written to BUGLIST_PATH, so later offline openings and
			// getBugData read this same text.
			if (result == CGIctr.Result.OK) {
				Json js = cgi.getDownData();
				//バグリストのバージョンを保存
				gd.bugreportListVer = js.getInt("ver");
				//報告禁止かどうか
				gd.sd.bugReport_reportBan = (js.getInt("ron") == 0) ? false : true;
				//保存
				gd.save();
				
				w.saveDmobile(BUGLIST_PATH, cgi.getDownDataText());
				
				// Replies are merged into the report file before drawing, so this redraw already
				// shows them and their new marks.
				upReportData(js);
				upBugListDisp(js);
			} else if (w.isDFileMobile(BUGLIST_PATH)) {
				upBugListDisp();
			} else {
				upReportList();
			}
			scene = BugReport.Scene.WAIT;
		}
	}
	
	
	
	//再度バグリストと報告リストを読み込みなおして表示する
	private void upBugListDisp()
	{
		upBugListDisp(new Json(w.loadDmobile(BUGLIST_PATH)));
	}
	//渡されたバグリストと報告リストを表示する
	private void upBugListDisp(Json js)
	{
		upBugList(js);
		upReportList();
	}
	//一つ一つのバグ表示
	private void upBugList(Json js)
	{
		//消す
		foreach (Transform obj in rect_bug.transform) {
			// Only clones renamed "bugline" are removed; Destroy takes effect at the end of the
			// frame, so the child loop is not disturbed.
			if (obj.name.Equals ("bugline")) {
				Destroy (obj.gameObject);
			}
		}
		
		// Rows are separated by CRLF, and each row holds tab-separated fields in the order BugData
		// reads.
		string[] line = w.split2 (js.getStr("list"), "\r\n");
		
		//報告数でソートして表示
		int[] reportMo = new int[line.Length];
		int[] sort = new int[reportMo.Length];
		// Each row needs nine tab-separated fields; index 8 is the count, the sort key and shown on
		// the button.
		string[,] data = new string[reportMo.Length, 9]; 
		// With fewer than nine fields, data[i,8] stays null and int.Parse throws; more than nine
		// overrun the second dimension of data.
		for (int i = 0; i < line.Length; i++) {
			sort[i] = i;
			string[] para = line[i].Split('\t');
			for (int k = 0; k < para.Length; k++) {
				data[i,k] = para[k];
			}
			reportMo[i] = int.Parse(data[i,8]);
		}
		sort = w.sortSmall(sort, reportMo);
		
		for (int i = 0; i < line.Length; i++) {
			int sortI = sort[i];
			string[] para = new string[data.GetLength(1)];
			for (int pi = 0; pi < para.Length; pi++) {
				para[pi] = data[sortI,pi];
			}
			string title = para[1];
			string button = "報告数\n"+para[8];
			if (GameData.english) {
				title = para[4];
				button = "MeToo\n"+para[8];
			}
			int bugid = int.Parse(para[0]);
			
			//バグ行
			GameObject obj = Instantiate (line_bug);
			BugReportLineBug ctr = obj.GetComponent<BugReportLineBug>();
			// A bug ID already in gd.sd.bugReport_hokokuzumi gets a disabled report button.
			ctr.init(bugid, title, button, isHokokuzumi(bugid), clickBugLine, clickHokoku);
			// Assigning transform.parent keeps the world transform, so scale and local position
			// are reset afterwards in the list's space.
			obj.transform.parent = line_bug.transform.parent;
			obj.name = "bugline";
			RectTransform objrect = obj.GetComponent<RectTransform>();
			objrect.localScale = Vector3.one;
			Vector3 localpos = line_bugRect.localPosition;
			// Rows stack 70 units apart below the template: the row at display index 2 sits 140
			// below line_bugRect.
			localpos.y -= 70*i;
			objrect.localPosition = localpos;
			obj.SetActive(true);
		}
	}
	//クリックされたバグ行
	private void clickBugLine(int bugid)
	{
		gd.se(1);
		
		BugReport.BugData bd = getBugData(bugid);
		
		string text = string.Empty;
		string textEn = string.Empty;
		
		string splitter = "---------------\n";
		
		text = "[タイトル]"+bd.title+"\n"+splitter;
		text += "[詳細]"+bd.text+"\n"+splitter;
		text += "[AORYUから]"+bd.comment+"\n";
		
		textEn = "[Title]"+bd.titleEn+"\n"+splitter;
		textEn += "[Detail]"+bd.textEn+"\n"+splitter;
		textEn += "[from QUALARIA]"+bd.commentEn+"\n";
		
		gd.makeWindowOK(text, textEn);
	}
	
	//バグリストのファイルから、指定したバグIDのデータを返す
	//無ければnull
	private BugReport.BugData getBugData(int id)
	{
		Json js = new Json(w.loadDmobile(BUGLIST_PATH));
		// Splits on '\n' alone; a leftover '\r' ends the count field, which int.Parse accepts as
		// trailing white space. The first row with a matching ID wins.
		string[] line = js.getStr("list").Split('\n');
		
		foreach (string s in line) {
			BugReport.BugData newData = new BugData(s);
			if (newData.ID == id) {
				return newData;
			}
		}
		
		return null;
	}
	
	//報告ボタンをクリック
	private void clickHokoku(int bugid)
	{
		gd.se(1);
		
		scene = BugReport.Scene.HOKOKUWAIT;
		clickHokoku_bugid = bugid;
		cgi.bugreportButton(bugid);
	}
	
	
	//報告ボタンの結果
	private void netHokoku()
	{
		if (scene != BugReport.Scene.HOKOKUWAIT) {
			return;
		}
		
		CGIctr.Result result = cgi.checkEnd();
		if (result != CGIctr.Result.NONE) {
			// Only OK records the bug; after a failure the ID is not saved, so the next upBugList
			// gives the row an enabled button again.
			if (result == CGIctr.Result.OK) {
				//保存
				gd.sd.bugReport_hokokuzumi.Add(clickHokoku_bugid);
				gd.save();
			}
			scene = BugReport.Scene.WAIT;
		}

	}
	
	
	//指定したバグIDは報告済みかを、保存されたものから確認
	private bool isHokokuzumi(int bugid)
	{
		foreach (int id in gd.sd.bugReport_hokokuzumi) {
			if (bugid == id) {
				return true;
			}
		}
		return false;
	}
	
	//報告データがBugreportListファイルのJSONにあった場合にユーザーセーブファイルの方に記録する
	private void upReportData(Json js)
	{
		//userreport.datがあったら開く
		if (w.isDFileMobile (REPORT_PATH)) {
			
			//JSONに記録がなかったら終わり
			if (js.data["re"] == null) {
				return;
			}
			
			// The second '_'-separated part of each key in the reply's "re" object is the user
			// report ID, so a key such as "r_12" yields 12.
			BugReport.ReportDataSet rds = JsonMapper.ToObject<ReportDataSet>(w.loadDmobile(REPORT_PATH));
			
			//JSONに記録されてる報告IDの中身を配列データにしてから調査
			string[] keys = new string[js.data["re"].Keys.Count];
			js.data["re"].Keys.CopyTo(keys, 0);
			for (int i = 0; i < keys.Length; i++) {
				//JSONに記録されてるユーザー報告IDが分かるので、それで検索
				int ureportid = int.Parse(keys[i].Split ('_')[1]);
				//ユーザーデータから該当する報告データを取ってくる
				BugReport.ReportData rd = rds.getReportData(ureportid);
				
				//報告量でループ
				for (int reportN = 0; reportN < js.data["re"][keys[i]]["report"].Count; reportN++) {
					// Each entry of the key's report array is appended to owner; entries already
					// stored stay.
					rd.owner.Add((string)js.data["re"][keys[i]]["report"][reportN]);
				}
				//送信用セーブデータ保存
				rd.sendsaveon = (int)js.data["re"][keys[i]]["sendsaveon"];
				//編集ロック
				rd.lockon = (int)js.data["re"][keys[i]]["lockon"];
				//リアル報告ID
				rd.reportid = int.Parse((string)js.data["re"][keys[i]]["reportid"]);
				
				//返信が増えた報告はリストの色を変えるので記録
				gd.sd.bugReport_newReport.Add(ureportid);
				
			}
			
			//保存
			saveReportDataSet(rds);
			
		}
		
	}
	
	//報告リストの表示
	private void upReportList()
	{
		foreach (Transform obj in rect_report.transform) {
			if (obj.name.Equals ("reportline")) {
				Destroy (obj.gameObject);
			}
		}
		
		//初期値
		int tMaisu = 0;
		
		//ユーザーの報告があったら
		if (w.isDFileMobile(REPORT_PATH)) {
			BugReport.ReportDataSet rds = loadReportDataSet();
			
			for (int i = 0; i < rds.data.Count; i++) {
				
				// Reading from the end draws the newest report, which ReportDataSet.add appends
				// last, at the top.
				BugReport.ReportData rd = rds.data[rds.data.Count-1-i];
				int ureportid = rd.ureportid;
				
				//報告行
				GameObject obj = Instantiate (line_report);
				BugReportLineReport ctr = obj.GetComponent<BugReportLineReport>();
				ctr.init(ureportid, rd.title, isNewReport(ureportid), clickReportLine, false);
				obj.transform.parent = line_report.transform.parent;
				obj.name = "reportline";
				RectTransform objrect = obj.GetComponent<RectTransform>();
				objrect.localScale = Vector3.one;
				Vector3 localpos = line_reportRect.localPosition;
				localpos.y -= 70*i;
				objrect.localPosition = localpos;
				obj.SetActive(true);
			}
			
			tMaisu = rds.data.Count;
			
		}
		
		//新規作成用報告ライン
		string title_new = "新しい不具合の報告・問い合わせをする";
		if (GameData.english) {
			title_new = "New bug report or contact QUALARIA";
		}
		//報告行
		GameObject obj0 = Instantiate (line_report);
		BugReportLineReport ctr0 = obj0.GetComponent<BugReportLineReport>();
		// ID -1 makes upReportDisp open an empty form; makenew true gives the title its own
		// colour.
		ctr0.init(-1, title_new, false, clickReportLine, true);
		obj0.transform.parent = line_report.transform.parent;
		obj0.name = "reportline";
		RectTransform objrect0 = obj0.GetComponent<RectTransform>();
		objrect0.localScale = Vector3.one;
		Vector3 localpos0 = line_reportRect.localPosition;
		// The new-report row goes one slot below the last report: with three reports it sits 210
		// below line_reportRect.
		localpos0.y -= 70*tMaisu;
		objrect0.localPosition = localpos0;
		obj0.SetActive(true);
		
		
		
		
	}
	
	//new Reportsに含まれるユーザー報告IDか調査
	private bool isNewReport(int ureportid)
	{
		foreach (int id in gd.sd.bugReport_newReport) {
			if (ureportid == id) {
				return true;
			}
		}
		
		return false;
	}
	
	//報告ラインをクリックした時
	private void clickReportLine(int ureportid)
	{
		
		gd.se(1);
		scene = BugReport.Scene.REPORTWAIT;
		//相手から返信があって赤で表示されている物を確認しました
		gd.sd.bugReport_newReport.Remove(ureportid);
		
		//切り替え
		ob_base.SetActive(false);
		upReportDisp(ureportid);
		ob_report.SetActive(true);
	}
	
	//報告書き込み画面の表示をセット
	//-1だったら新規
	private void upReportDisp(int ureportid)
	{
		// Every field and ID is reset first, so a form never keeps text or a server ID from the
		// previously opened report.
		reportID = -1;
		userReportID = ureportid;
		input_report.text = string.Empty;
		input_report_subject.text = string.Empty;
		text_report.text = string.Empty;
		button_sumbit.interactable = true;
		
		//新規
		if (ureportid < 0) {
			
			text_report.text = "件名は問い合わせの内容がすぐに分かる内容を入力してください。件名がない場合は送信できません。";
			if (GameData.english) {
				text_report.text = "You can not send report when no subject.";
			}
			
			//ここからは編集セットのみ
		} else {
			BugReport.ReportData  rd = loadReportDataSet().getReportData(ureportid);
			// The server ID is the one upReportData copied from a reply; until then it is -1.
			reportID = rd.reportid;
			input_report_subject.text = rd.title;
			
			//ここにチャットっぽく記入してある文字列を作る
			int c = 0;
			string s = string.Empty;
			// Builds the thread newest first by prefixing: with user [u0, u1] and owner [o0], s
			// reads u1, o0, u0 from the top, each reply above the message it follows.
			while (true) {
				if (c < rd.user.Count) {
					if (GameData.english == false) {
						s = "[あなた]"+rd.user[c]+"\n\n"+s;
					} else {
						s = "[You]"+rd.user[c]+"\n\n"+s;
					}
				}
				if (c < rd.owner.Count) {
					s = "<color=blue>[QUALARIA]"+rd.owner[c]+"</color>\n\n"+s;
				}
				c++;
				if (c >= rd.user.Count && c >= rd.owner.Count) { break;}
			}
			
			//オーナーからの返信が無かったら追加の送信を不可能に
			if (rd.user.Count == rd.owner.Count) {
				if (GameData.english == false) {
					s = "AORYUに返信が必要な場合は返信をお願いします。\n\n"+s;
				} else {
					s = "You can send report when QUALARIA want report.\n\n"+s;
				}
			} else {
				if (GameData.english == false) {
					s = "AORYUから返信があるまで、追加の送信はできません。返信がない場合もあります。\n\n"+s;
				} else {
					s = "You can not send report until QUALARIA reply.\n\n"+s;
				}
				button_sumbit.interactable = false;
			}
			text_report.text = s;
			
			//編集不可
			if (gd.sd.bugReport_reportBan || rd.lockon == 1) {
				button_sumbit.interactable = false;
			}
		}
	}
	
	//送信ボタン
	public void clickReportSubmit()
	{
		// Subject and body each need at least two non-space characters; otherwise only gd.se(2)
		// runs and scene stays as it was.
		if (input_report_subject.text.Trim().Length < 2 || input_report.text.Trim().Length < 2) {
			gd.se(2);
			return;
		}
		
		scene = BugReport.Scene.SENDWAIT;
		gd.se(1);
		//既存のユーザーレポートID
		if (userReportID > 0) {
			
			//セーブデータ送信が求められていたら、セーブデータを送信
			BugReport.ReportData rd = loadReportDataSet().getReportData(userReportID);
			string sendData = string.Empty;
			// sendsaveon 1, copied from the server by upReportData, attaches gd.getSaveDataStr()
			// to this reply.
			if (rd.sendsaveon == 1) {
				sendData = gd.getSaveDataStr();
			}
			
			cgi.bugreportReportSend(userReportID, rd.bugid, reportID, sendData, input_report_subject.text, input_report.text);
		} else {
			//サーバーに保存するレポートID
			gd.sd.bugReport_report_userReportID_count++;
			// The counter is incremented twice: from 4 it becomes 5, userReportID gets 5 and the
			// count ends at 6; from 0 the first ID is 1, which passes the > 0 test above.
			userReportID = gd.sd.bugReport_report_userReportID_count++;
			
			//新規のレポートの場合は、セーブデータも送信
			cgi.bugreportReportSend(userReportID, -1, -1, gd.getSaveDataStr(), input_report_subject.text, input_report.text);
		}
	}
	
	//ユーザーレポートID取得
	public int getUserReportID(int reportid)
	{
		
		BugReport.ReportDataSet rds = loadReportDataSet();
		return rds.getReportDataUserReportID(reportid);
	}
	
	//リアル報告IDからデータオブジェクト検索
	public BugReport.ReportData getReportJsonData(int reportid)
	{
		return loadReportDataSet().getReportDataByReportID(reportid);
	}
	
	
	private ReportDataSet loadReportDataSet()
	{
		return JsonMapper.ToObject<ReportDataSet>(w.loadDmobile(REPORT_PATH));
	}
	
	private void saveReportDataSet(ReportDataSet rds)
	{
		w.saveDmobile(REPORT_PATH, JsonMapper.ToJson(rds));
	}
	
	
	//送信待機
	private void netReportSend()
	{
		if (scene != BugReport.Scene.SENDWAIT) {
			return;
		}
		
		CGIctr.Result result = cgi.checkEnd();
		if (result != CGIctr.Result.NONE) {
			if (result == CGIctr.Result.OK) {
				Json js = cgi.getDownData();
				//制限中
				if (js.getInt("id") == 3) {
					//制限中なので何もしなーい
					
					//制限中ではないので、送信成功
				} else {
					//報告の記録を新規追加かユーザーレポを書き替える。
					if (reportID < 1) {
						// reportID below 1 appends a new ReportData with the subject, first
						// message and userReportID, creating the file when it does not exist yet.
						if (w.isDFileMobile(REPORT_PATH)) {
							BugReport.ReportDataSet rds = loadReportDataSet();
							BugReport.ReportData rd = new BugReport.ReportData(input_report_subject.text, input_report.text, userReportID);
							rds.add (rd);
							saveReportDataSet(rds);
						} else {
							BugReport.ReportDataSet rds = new BugReport.ReportDataSet();
							BugReport.ReportData rd = new BugReport.ReportData(input_report_subject.text, input_report.text, userReportID);
							rds.add (rd);
							w.saveDmobile(REPORT_PATH, JsonMapper.ToJson(rds));
						}
						
					} else {
						// For a report with a server ID the message is added to user and
						// sendsaveon is cleared, since any requested save data went with this
						// send.
						BugReport.ReportDataSet rds = JsonMapper.ToObject<ReportDataSet>(w.loadDmobile(REPORT_PATH));
						BugReport.ReportData rd = rds.getReportData(userReportID);
						rd.user.Add(input_report.text);
						rd.sendsaveon = 0;
						
						w.saveDmobile(REPORT_PATH, JsonMapper.ToJson(rds));
					}
					gd.save();
				}
			}
			//巻き戻し
			changeReportDispToBugDisp();
		}
	}
	
	
	//報告リスト表示に切り替え戻る
	private void changeReportDispToBugDisp()
	{
		scene = BugReport.Scene.WAIT;
		ob_report.SetActive(false);
		
		// Redraws both lists from the cached files so a newly saved report appears as a row.
		upBugListDisp();
		
		
		ob_base.SetActive(true);
	}
	
	//報告リスト表示に切り替え戻る。リストの再表示なし
	private void changeReportDispToBugDispBack()
	{
		scene = BugReport.Scene.WAIT;
		ob_report.SetActive(false);
		
		ob_base.SetActive(true);
	}
	
	//報告JSONセーブ用
	public class ReportDataSet{
		public System.Collections.Generic.List<BugReport.ReportData> data = new System.Collections.Generic.List<ReportData>();
		
		/// <summary>
		/// ReportDataSet and ReportData keep parameterless constructors and public fields so
		/// JsonMapper can build them from the REPORT_PATH text.
		/// </summary>
		public ReportDataSet(){}
		
		//指定したユーザー報告IDのデータを返す。なければnull
		public ReportData getReportData(int ureportid)
		{
			foreach (BugReport.ReportData data in this.data) {
				if (data.ureportid == ureportid) {
					return data;
				}
			}
			return null;
		}
		
		//登録されている要素から指定のrepord_idを持っているユーザーレポートIDを返す。なければ-1
		public int getReportDataUserReportID(int reportid)
		{
			foreach (BugReport.ReportData data in this.data) {
				if (data.reportid == reportid) {
					return data.ureportid;
				}
			}
			return -1;
		}
		
		
		//登録されている要素から指定のrepord_idを持っているレポートデータを返す。なければnull
		public ReportData getReportDataByReportID(int reportid)
		{
			foreach (BugReport.ReportData data in this.data) {
				if (data.reportid == reportid) {
					return data;
				}
			}
			return null;
		}
		
		//サーバーから取ってきた最新のアイテムデータに更新する
		public void setReportData(BugReport.ReportData rd)
		{
			ReportData data = getReportData(rd.ureportid);
			// Copies into the entry already in the list that has the same ureportid, leaving that
			// object in place.
			data.set (rd);
		}
		
		//新しいデータをList末尾に登録
		public void add(BugReport.ReportData rd)
		{
			data.Add (rd);
		}
		
	}
	//報告JSONセーブ用
	public class ReportData{
		public string title = string.Empty;
		
		//ユーザーのテキストたち
		public System.Collections.Generic.List<string> user = new System.Collections.Generic.List<string>();
		//開発者のテキストたち
		public System.Collections.Generic.List<string> owner = new System.Collections.Generic.List<string>();
		
		public int bugid = -1;
		public int reportid = -1;
		public int ureportid = -1;
		
		//保存用に必要
		public ReportData(){}
		//新規生成
		public ReportData(string title, string user, int ureportid)
		{
			this.title = title;
			this.user.Add (user);
			this.ureportid = ureportid;
		}
		
		//追加情報などを、データベースから最新ロードしておいたものから上書きする
		public void set(BugReport.ReportData rd)
		{
			title = rd.title;
			
			// Lists are copied item by item, so this entry shares no list with rd.
			user.Clear ();
			foreach (string s in rd.user) {
				user.Add(s);
			}
			owner.Clear ();
			foreach (string s in rd.owner) {
				owner.Add(s);
			}
			sendsaveon = rd.sendsaveon;
			lockon = rd.lockon;
			
			bugid = rd.bugid;
			reportid = rd.reportid;
			ureportid = rd.ureportid;
		}
		
		
		//最新の報告であるオーナーからの返信に、セーブデータを送る必要があるかどうか
		public int sendsaveon = 0;
		
		//返信不必要なので編集不可
		public int lockon = 0;
		
	}
	
	
	
	//シーン
	private enum Scene{
		NONE,
		NETWAIT,
		WAIT,
		HOKOKUWAIT,
		REPORTWAIT,
		SENDWAIT,
	}
	
	//バグのデータ
	private class BugData{
		public int ID = -1;
		public string title = string.Empty;
		public string text = string.Empty;
		public string comment = string.Empty;
		
		public string titleEn = string.Empty;
		public string textEn = string.Empty;
		public string commentEn = string.Empty;
		
		public BugReport.BugData.State state;
		public int hokokuNum;
		
		public BugData(string d)
		{
			init (d);
		}
		public BugData(string[] d)
		{
			init (d);
		}
		
		private void init(string d)
		{
			init (d.Split('\t'));
		}
		private void init(string[] d)
		{
			ID = int.Parse(d[0]);
			title = d[1];
			text = d[2];
			comment = d[3];
			
			titleEn = d[4];
			textEn = d[5];
			commentEn = d[6];
			
			state = (BugReport.BugData.State)(int.Parse(d[7]));
			hokokuNum = int.Parse(d[8]);
		}
		
		public enum State{
			START,//仕掛かり
			INFO,//情報
			REPAIR,//直る
			NEXTUP,//次回
			FIX,//直った
		}
	}
	
	
}
