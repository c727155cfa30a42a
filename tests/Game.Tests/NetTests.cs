// The net battle and the ranking, against the server stand-in.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Harness;

public class NetTests
{
	static bool Has<T>() where T : Object => Object.FindObjectsOfType<T>().Length > 0;

	/// <summary>Plays the battle as a player would: attack with each member, tap targets, tap through the texts.</summary>
	static List<string> Fight()
	{
		var texts = new List<string>();
		for (int k = 0, i = 0; i < 2000 && !Has<HomeCtr>(); i++)
		{
			texts.AddRange(Show().Split('\n').Where(l => l.StartsWith("Canvas/text/line")).Except(texts));
			if (GameObject.Find("skillbutton.2") == null) { Cmd("tap 320 300"); continue; }
			Cmd("click skillbutton.2/SkillButton.click");        // select, then decide (a bar shown again
			if (GameObject.Find("skillbutton.2") != null)         // after a cancel keeps its selection)
				Cmd("click skillbutton.2/SkillButton.click");
			var x = new[] { 320, 100, 540 }[k++ % 3];
			Cmd($"tap {x} 485");                                  // marks a living enemy; a dead one
			if (GameObject.Find("skillbutton.2") == null)         // cancels back to the bar
				Cmd($"tap {x} 485");
		}
		return texts;
	}

	[Fact]
	public void NetBattleWinIsSentAndTheRankingPaysOnce()
	{
		Online.Login();
		foreach (var id in new[] { 122, 121, 120 }) Gd.box.addCard(id);
		foreach (var card in Gd.box.box) card.c.lvup(60);
		Gd.sd.netBattleWinNum = 2;
		int gp = Gd.gp;
		Cmd("click HomeCtr.menuClick 32");
		Cmd("press Deckbar(Clone) 1");
		Cmd("click NetBattle.clickMatch 999");
		Assert.True(Until(Has<BattleCtr>));
		Assert.Equal(19, Gd.todayNetBattleNum);
		var texts = Fight();
		Assert.Contains(texts, t => t.EndsWith("に挑戦！！"));
		Assert.Contains(texts, t => t.EndsWith("ｱﾝﾛｯｸ！"));                  // the end texts show before Home
		Assert.Equal(3, Gd.sd.netBattleWinNum);                              // a win
		Assert.True(Gd.unlockCard[1]);                                        // the third win
		Assert.False(Gd.unlockCard[2]);
		Assert.Equal(gp + 10, Gd.gp);                                         // random match: 10 GP
		var me = Online.Admin("/admin/state").GetProperty("users").EnumerateArray().Single(u => u.GetProperty("userid").GetString() == Gd.userID);
		int score = me.GetProperty("score").GetInt32();
		Assert.True(score > 0);
		Assert.Equal(19, me.GetProperty("battlesLeftToday").GetInt32());

		Cmd("click HomeCtr.menuClick 3");
		Assert.True(Until(() => GameObject.Find("MyWindow(Clone)") != null));
		var line = Object.FindObjectsOfType<RankingLineCtr>().Single(l => l.text_name.text == GameData.playerName);
		Assert.Equal(score.ToString(), line.text_rp.text);
		Assert.NotEqual(Color.white, line.text_name.color);                 // your row in blue
		Assert.Contains("ﾗﾝｷﾝｸﾞﾎﾟｲﾝﾄ" + score, Show());
		Assert.True(File.Exists(Application.persistentDataPath + "/" + GameData.RANKING_DATA_PATH));
		gp = Gd.gp;
		Cmd("click MyWindowCtr.clickOK");
		Cmd("click Ranking.clickBack");
		Cmd("click HomeCtr.menuClick 3");
		Assert.True(Until(() => GameObject.Find("line(Clone)") != null));
		Frames(60);
		Assert.Null(GameObject.Find("MyWindow(Clone)"));                      // paid once a day
		Assert.Equal(gp, Gd.gp);
	}

	[Theory]
	[InlineData(100000, 400000, 0, 917)] // 393 + 524, each rounded down
	[InlineData(900, 600, 0, 1)]         // no gap part for a weaker enemy; the enemy part is at least 1
	[InlineData(0, 762951, 1, 0)]        // a loss gives nothing
	public void RankingPointsFromTheStrengthGap(int mine, int enemy, int winn, int rp)
	{
		var calc = typeof(BattleCtr).GetMethod("calcRPoint", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.Equal(rp, calc.Invoke(new GameObject().AddComponent<BattleCtr>(), new object[] { mine, enemy, winn }));
	}
}
