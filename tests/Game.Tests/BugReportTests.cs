// The bug report board and the news, against the server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using UnityEngine;
using Xunit;
using static Harness;

/// <summary>Online start of a new player, and the server's admin endpoints.</summary>
static class Online
{
	static readonly HttpClient admin = new HttpClient(new HttpClientHandler { UseProxy = false });

	/// <summary>Boots online, enters a new name at the Title and goes Home past the login bonus.</summary>
	public static void Login()
	{
		Boot(NewDir(), withServer: true);
		Assert.True(Until(() => GameObject.Find("input_name") != null, 20000));
		Cmd("set TitleCtr.input_name P" + Guid.NewGuid().ToString("N").Substring(0, 10));
		Cmd("click TitleCtr.clickNameOK");
		Assert.True(Until(() => GameData.playerName.Length > 0));
		Gd.sd.firstHelpSumi = true;
		Cmd("click TitleCtr.titleClick");
		Assert.True(Until(() => GameObject.Find("MyWindow(Clone)") != null));
		Cmd("click MyWindowCtr.clickOK");
	}

	public static JsonElement Admin(string path, Dictionary<string, string> form = null)
	{
		var url = Server() + path;
		var res = form == null ? admin.GetAsync(url).Result : admin.PostAsync(url, new FormUrlEncodedContent(form)).Result;
		return JsonDocument.Parse(res.Content.ReadAsStringAsync().Result).RootElement;
	}

	public static JsonElement[] Reports()
		=> Admin("/admin/state").GetProperty("reports").EnumerateArray().Where(r => r.GetProperty("userid").GetString() == Gd.userID).ToArray();
}

public class BugReportTests
{
	static bool Listed() => GameObject.Find("bugline") != null && GameObject.Find("ob_base") != null;

	static void Send(string subject, string text)
	{
		Cmd("set BugReport.input_report_subject " + subject);
		Cmd("set BugReport.input_report " + text);
		Cmd("press button_sumbit");
		Assert.True(Until(Listed));
	}

	[Fact]
	public void BoardListsBugsSendsAReportAndMergesTheReply()
	{
		Online.Login();
		Cmd("click HomeCtr.menuClick 21");
		Assert.True(Until(Listed));
		var shown = Show();
		// Sorted by the report count (3, 5, 12), which the button shows.
		var titles = shown.Split('\n').Where(l => l.Contains("bugline/text_title")).ToArray();
		Assert.Equal(new[] { "英語表示で一部が日本語のまま", "ランキングの表示がずれる", "ガチャの演出が止まることがある" }, titles.Select(l => l.Split(" = ")[1]));
		Assert.Contains("bugline/button_hokoku/text_button = 報告数\\n12", shown);

		Cmd("press button_hokoku 1");
		Assert.True(Until(() => Gd.sd.bugReport_hokokuzumi.Contains(3)));
		Assert.False(GameObject.Find("button_hokoku").GetComponent<UnityEngine.UI.Button>().interactable);

		Cmd("press reportline");                       // the "new report" row
		Send("止まる", "バトル中に止まりました");
		Assert.Contains("reportline/text_title = 止まる", Show());
		var report = Online.Reports().Single();
		Assert.True(report.GetProperty("saveDataLength").GetInt32() > 0);   // a new report carries the save

		Online.Admin("/admin/reply", new Dictionary<string, string> {
			["reportid"] = report.GetProperty("reportid").ToString(), ["text"] = "セーブを送ってください", ["sendsaveon"] = "1" });
		Cmd("click BugReport.clickBack");
		Assert.NotNull(Newest<HomeCtr>());
		Gd.sd.bugReportLimitTime = "";                // an hour later: the list is fetched again
		Cmd("click HomeCtr.menuClick 21");
		Assert.True(Until(() => Show().Contains("reportline/ob_new = NEW")));

		Cmd("press reportline 1");
		Assert.Contains("[QUALARIA]セーブを送ってください", Show());
		Send("止まる", "送ります");
		report = Online.Reports().Single();
		Assert.Equal(3, report.GetProperty("log").GetArrayLength());
		Assert.Equal(0, report.GetProperty("sendsaveon").GetInt32());       // the reply carried the save
	}

	[Fact]
	public void ReportsNeedSubjectAndTextAndStopAtTheServersLimit()
	{
		Online.Login();
		Cmd("click HomeCtr.menuClick 21");
		Assert.True(Until(Listed));
		Cmd("press reportline");
		Cmd("set BugReport.input_report_subject a");
		Cmd("set BugReport.input_report 本文です");
		Cmd("press button_sumbit");
		Assert.NotNull(GameObject.Find("ob_report"));   // refused: still on the form, nothing sent
		Cmd("click BugReport.clickBack");
		for (int i = 0; i < 6; i++)
		{
			Cmd("press reportline");
			Send("件名" + i, "本文" + i);
		}
		// Five posts an hour: the sixth gets id 3 and no thread is kept for it.
		Assert.Equal(5, Online.Reports().Length);
		Assert.Equal(6, GameObject.Find("rect_report").transform.childCount - 1);
	}

	[Fact]
	public void NewsBadgeOnlyWhenTheInfoIdChanges()
	{
		Online.Login();
		var home = Newest<HomeCtr>();
		Assert.True(home.infoIcon.activeSelf);
		Assert.Equal(1, Gd.infoListVer);

		Cmd("click HomeCtr.menuClick 20");
		Assert.False(Gd.sd.infoIcon_new);
		var shown = Show();
		Assert.Contains("base_text(Clone)/text_title = 【お知らせ】", shown);
		Assert.DoesNotContain("[News]", shown);
		Cmd("press base_button(Clone)");
		Assert.Contains("OpenURL https://play.example/android", Engine.Logs);
		Cmd("click InfoCtr.clickAll");
		Assert.Null(GameObject.Find("Info(Clone)"));

		GameData.english = true;
		Cmd("click HomeCtr.menuClick 20");
		Assert.Contains("text_title = [News] The net battle server", Show());
		Cmd("click InfoCtr.clickAll");

		// Back Home an hour later: the same id gives no badge; an older stored id gives it again.
		foreach (var (stored, badge) in new[] { (1, false), (0, true) })
		{
			Gd.infoListVer = stored;
			Gd.sd.infoLimitTime = "";
			Cmd("click HomeCtr.menuClick 21");
			Assert.True(Until(Listed));
			Cmd("click BugReport.clickBack");
			Assert.True(Until(() => HomeScene() == "WAIT"));
			Assert.Equal(badge, Newest<HomeCtr>().infoIcon.activeSelf);
			Assert.Equal(1, Gd.infoListVer);
		}
	}

	static string HomeScene() => typeof(HomeCtr).GetField("scene", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
		.GetValue(Newest<HomeCtr>()).ToString();
}
