// The host's part: the bug report board, the news window, the net battle and the ranking prefabs.
// The net battle's deck bars are Prefabs/Home/Parts/Deckbar (the deck screens' part).
using UnityEngine;
using UnityEngine.UI;

public static partial class Table
{
	static void RegisterNet()
	{
		Prefab("Prefabs/My/BugReport", () =>
		{
			var b = Root<BugReport>("BugReport");
			b.ob_base = UI("ob_base", b.gameObject, 0, 0, 640, 960);
			// Two nested objects of the same size: the outer scroll_bug at y 180 and the inner
			// rect_bug, whose RectTransform is kept as the list area.
			b.rect_bug = (RectTransform)UI("rect_bug", UI("scroll_bug", b.ob_base, 0, 180, 600, 420), 0, 0, 600, 420).transform;
			// The row at y 175 has its 60-tall top 5 below the 420-tall area's top edge; it starts
			// hidden, and its object, RectTransform and BugReportLineBug are all stored.
			var lineBug = UI("line_bug", b.rect_bug.gameObject, 0, 175, 580, 60);
			var lb = lineBug.AddComponent<BugReportLineBug>();
			lb.button_base = lineBug.AddComponent<Button>();
			lb.text_title = UI<Text>("text_title", lineBug, -70, 0, 420, 60);
			lb.button_hokoku = UI<Button>("button_hokoku", lineBug, 220, 0, 120, 60);
			lb.text_button = UI<Text>("text_button", lb.button_hokoku.gameObject, 0, 0, 120, 60);
			lineBug.SetActive(false);
			b.line_bug = lineBug;
			b.line_bugRect = (RectTransform)lineBug.transform;
			b.line_bugCtr = lb;

			// The report list is built the same way, 380 tall at y -260, with its row at y 155.
			b.rect_report = (RectTransform)UI("rect_report", UI("scroll_report", b.ob_base, 0, -260, 600, 380), 0, 0, 600, 380).transform;
			var lineReport = UI("line_report", b.rect_report.gameObject, 0, 155, 580, 60);
			var lr = lineReport.AddComponent<BugReportLineReport>();
			lr.button = lineReport.AddComponent<Button>();
			lr.text_title = UI<Text>("text_title", lineReport, -30, 0, 500, 60);
			lr.ob_new = UI<Text>("ob_new", lineReport, 260, 0, 50, 40).gameObject;
			// The row's marker text is fixed to NEW when the prefab is built.
			lr.ob_new.GetComponent<Text>().text = "NEW";
			lineReport.SetActive(false);
			b.line_report = lineReport;
			b.line_reportRect = (RectTransform)lineReport.transform;
			b.line_reportCtr = lr;
			var back = UI<Button>("button_back", b.ob_base, -240, -440, 140, 60);

			// The report form fills the same full screen as ob_base and starts hidden.
			b.ob_report = UI("ob_report", b.gameObject, 0, 0, 640, 960);
			b.input_report_subject = UI<InputField>("input_report_subject", b.ob_report, 0, 360, 560, 60);
			b.input_report = UI<InputField>("input_report", b.ob_report, 0, 200, 560, 200);
			b.text_report = UI<Text>("text_report", b.ob_report, 0, -150, 560, 440);
			b.button_sumbit = UI<Button>("button_sumbit", b.ob_report, 200, -420, 160, 60);
			var backReport = UI<Button>("button_back", b.ob_report, -200, -420, 160, 60);
			b.ob_report.SetActive(false);
			// Listeners are added once both panels exist; the list's and the form's back buttons
			// call the same clickBack.
			Listen(back, b, "clickBack");
			Listen(backReport, b, "clickBack");
			Listen(b.button_sumbit, b, "clickReportSubmit");
			return b.gameObject;
		});

		Prefab("Prefabs/Home/Info", () =>
		{
			var info = Root<InfoCtr>("Info");
			info.window = UI("window", info.gameObject, 0, 0, 600, 900);
			// Same nesting as the bug lists, 560 by 800, with the text and button rows placed
			// inside rect_base.
			info.rect_base = (RectTransform)UI("rect_base", UI("scroll", info.window, 0, 0, 560, 800), 0, 0, 560, 800).transform;
			info.base_text = UI("base_text", info.rect_base.gameObject, 0, 235, 540, 330);
			info.base_textInfo = info.base_text.AddComponent<InfoCtrText>();
			info.base_textInfo.text_title = UI<Text>("text_title", info.base_text, 0, 0, 540, 330);
			info.base_textRect = (RectTransform)info.base_text.transform;
			info.base_button = UI("base_button", info.rect_base.gameObject, 0, 20, 400, 100);
			// This Button gets no Listen.
			info.base_button.AddComponent<Button>();
			info.base_buttonInfo = info.base_button.AddComponent<InfoCtrButton>();
			info.base_buttonInfo.img_icon = UI<Image>("img_icon", info.base_button, -150, 0, 80, 80);
			info.base_buttonInfo.text_title = UI<Text>("text_title", info.base_button, 50, 0, 300, 80);
			info.base_buttonRect = (RectTransform)info.base_button.transform;
			return info.gameObject;
		});
		Size("InfoCtrButton.icons", 2);

		Prefab("Prefabs/Home/NetBattle", () =>
		{
			var n = Root<NetBattle>("NetBattle");
			n.text_netBattleNokoriNum = UI<Text>("text_netBattleNokoriNum", n.gameObject, 200, 430, 200, 50);
			n.deckList = UI("deckList", n.gameObject, 0, -40, 640, 860);
			// The deck list's back button is stored on DeckSelect without a Listen, while the
			// match panel's own back button below calls clickBackMatch.
			n.deckSelect = UI<DeckSelect>("deckSelect", n.deckList, 0, 0, 640, 860);
			n.deckSelect.button_back = UI<Button>("button_back", n.deckSelect.gameObject, -240, -400, 140, 60);
			// The match panel takes the same rectangle as deckList and starts hidden.
			n.match = UI("match", n.gameObject, 0, -40, 640, 860);
			var back = UI<Button>("button_back", n.match, -240, -400, 140, 60);
			n.match.SetActive(false);
			Listen(back, n, "clickBackMatch");
			return n.gameObject;
		});

		Prefab("Prefabs/Home/Ranking", () =>
		{
			var r = Root<Ranking>("Ranking");
			r.text_name = UI<Text>("text_name", r.gameObject, -150, 400, 300, 50);
			r.text_rank = UI<Text>("text_rank", r.gameObject, 50, 400, 120, 50);
			r.text_rp = UI<Text>("text_rp", r.gameObject, 200, 400, 240, 50);
			r.text_entryNum = UI<Text>("text_entryNum", r.gameObject, 200, 340, 200, 50);
			// Rows go into scrollRectBase; the hidden row at y 360 has its top at the top of the
			// 760-tall area.
			r.scrollRectBase = (RectTransform)UI("scrollRectBase", UI("scroll", r.gameObject, 0, -60, 600, 760), 0, 0, 600, 760).transform;
			r.line = UI("line", r.scrollRectBase.gameObject, 0, 360, 580, 40);
			r.lineCtr = r.line.AddComponent<RankingLineCtr>();
			r.lineCtr.img_icon = UI<Image>("img_icon", r.line, -260, 0, 40, 40);
			r.lineCtr.text_rank = UI<Text>("text_rank", r.line, -180, 0, 100, 40);
			r.lineCtr.text_name = UI<Text>("text_name", r.line, 0, 0, 240, 40);
			r.lineCtr.text_rp = UI<Text>("text_rp", r.line, 200, 0, 140, 40);
			r.line.SetActive(false);
			Listen(UI<Button>("button_back", r.gameObject, -240, -440, 140, 60), r, "clickBack");
			return r.gameObject;
		});
		Size("RankingLineCtr.icon", 4);
	}
}
