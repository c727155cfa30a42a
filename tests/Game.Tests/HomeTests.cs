/*
 * Tests the Home screen's start sequence, login bonus, album reward and menu refusals, and
 * provides ToHome and ToMenu for the other classes. ToHome boots and waits for TitleCtr's scene to
 * be WAIT with no fade. It then runs the caller's change on GameData, clicks the title and waits
 * until HomeCtr's scene text ends in WAIT. ToMenu's change sets today's bonus time and both help
 * flags, so Home settles at plain WAIT, and it adds the first cards of 122, 121, 120.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TitleTests;

public class HomeTests
{
	/// <summary>Boots to the Title, lets the test change the GameData, then opens Home.</summary>
	internal static void ToHome(string dir, System.Action<GameData> before = null, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		Harness.Boot(dir, platform: platform);
		Assert.True(Harness.Until(() => State<TitleCtr>() == "WAIT" && !MyFade.isActive()));
		before?.Invoke(Harness.Gd);
		Harness.Cmd("click TitleCtr.titleClick");
		// EndsWith also accepts a state such as LOGINBONUSWAIT, so a bonus window may still be
		// open when ToHome returns.
		Assert.True(Harness.Until(() => State<HomeCtr>().EndsWith("WAIT")));
	}

	/// <summary>Home with the chain done: no bonus or help left, the cards given in the box.</summary>
	internal static void ToMenu(string dir, int cards, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		ToHome(dir, gd =>
		{
			gd.sd.loginBonusTime = System.DateTime.Now.ToString("o");
			gd.sd.firstHelpSumi = gd.sd.hotin_1 = true;
			// Take(cards) adds 0 to 3 starter cards; MenuRefusals uses 2 to get the first-draw
			// refusal and 3 to get past it.
			foreach (var id in new[] { 122, 121, 120 }.Take(cards)) gd.box.addCard(id);
		}, platform);
		Assert.Equal("WAIT", State<HomeCtr>());
	}

	[Fact]
	public void StartChainPaysBonusShowsHelpOnceADay()
	{
		var dir = Harness.NewDir();
		ToHome(dir);
		// First day: the bonus window pays 15 GP, and the net battle counter shows 20 left.
		Assert.StartsWith("■ﾛｸﾞｲﾝﾎﾞｰﾅｽ■\n毎日ﾎﾞｰﾅｽ!\n15GPゲット！", Window());
		Assert.Contains("text_netBattleNokoriNum = 残り20回", Harness.Show());
		Harness.Cmd("press button_ok");
		Assert.Null(Window());
		Assert.Contains("gp/base1 = img/num14x24_5", Harness.Show());
		Assert.Equal("WAIT", State<HomeCtr>());
		Assert.NotNull(One<Help>());
		Harness.Cmd("click Help.click");
		Assert.Null(One<Help>());

		// The same folder is booted again on the same day, so there is no bonus window and no
		// help, and gp stays at 15.
		ToHome(dir);
		Assert.Equal("WAIT", State<HomeCtr>());
		Assert.Null(Window());
		Assert.Null(One<Help>());
		Assert.Equal(15, Harness.Gd.gp);
	}

	[Fact]
	public void OnlineStartFetchesNewsOnce()
	{
		Harness.Boot(Harness.NewDir(), withServer: true);
		GameData.playerName = "News";
		Assert.True(Harness.Until(() => State<TitleCtr>() == "WAIT" && CGIctr.loginOK && !MyFade.isActive()));
		Harness.Cmd("click TitleCtr.titleClick");
		Assert.True(Harness.Until(() => State<HomeCtr>() == "LOGINBONUSWAIT"));
		Assert.True(Harness.Gd.sd.infoIcon_new && Harness.Newest<HomeCtr>().infoIcon.activeSelf);
		Assert.Equal(1, Harness.Gd.infoListVer);
		Assert.StartsWith("【お知らせ】", Harness.Gd.w.loadDmobile(GameData.INFO_PATH));
	}

	[Fact]
	public void AlbumRewardThenOneTimeGift()
	{
		ToHome(Harness.NewDir(), gd =>
		{
			gd.sd.loginBonusTime = System.DateTime.Now.ToString("o");
			gd.sd.bookCompShowFlag = true;
			gd.box.addCard(122);
		});
		// The album reward gives 5 medals and the gift that follows gives 3, so 8 medals in all;
		// the reward also sets ango[5] and clears bookCompShowFlag.
		Assert.StartsWith("図鑑コンプリート！！\nメダルを5枚ｹﾞｯﾄ!\n暗号[ハツガチャニ]", Window());
		Harness.Cmd("click MyWindowCtr.clickOK");
		Assert.StartsWith("メダルを3枚入手。", Window());
		Harness.Cmd("click MyWindowCtr.clickOK");
		Assert.Equal((8, true, "WAIT"), (Harness.Gd.medal, Harness.Gd.ango[5], State<HomeCtr>()));
		Assert.False(Harness.Gd.sd.bookCompShowFlag);
	}

	[Theory]
	[InlineData(4, 35, 0)]
	[InlineData(9, 55, 1)]
	[InlineData(29, 85, 2)]
	public void BonusStacksByDay(int daysBefore, int gp, int medals)
	{
		// loginDays is set before Home counts today's login, so it ends one higher. Worked: 4
		// earlier days give 35 GP and no medal, 9 give 55 GP and 1 medal, and 29 give 85 GP and 2
		// medals.
		ToHome(Harness.NewDir(), gd => gd.loginDays = daysBefore);
		Assert.Equal(daysBefore + 1, Harness.Gd.loginDays);
		Assert.Equal((gp, medals), (Harness.Gd.gp, Harness.Gd.medal));
	}

	/// <summary>
	/// Returns the popup text, or null if no window opened, and closes the popup so the next menu
	/// click starts clean.
	/// </summary>
	static string Menu(int code)
	{
		Harness.Cmd("click HomeCtr.menuClick " + code);
		var text = Window();
		if (text != null) Harness.Cmd("click MyWindowCtr.clickOK");
		return text;
	}

	[Fact]
	public void MenuRefusals()
	{
		ToMenu(Harness.NewDir(), 2);
		// With only two cards, every listed menu gives the same first-draw refusal.
		foreach (var code in new[] { 31, 32, 1, 2, 3, 4, 5, 6 })
			Assert.Equal("まずは初ガチャをやってね！", Menu(code));
		Assert.Equal("お知らせはありません。", Menu(20));

		ToMenu(Harness.NewDir(), 3);
		// Offline, menus 32 and 3 refuse for lack of a login, and the PC platform refuses the
		// medal shop.
		Assert.Equal("ログインに失敗しているか、ネットに接続していないため遊ぶことができません！", Menu(32));
		Assert.Equal("ログインに失敗しているか、ネットに接続していないため遊ぶことができません！", Menu(3));
		Assert.Equal("PCではメダル屋を利用できません！", Menu(5));
		// With no net battles left today, menu 32 gives the daily-limit text instead.
		Harness.Gd.todayNetBattleNum = 0;
		Assert.Equal("ネットバトルは一日に20回までプレイできます！", Menu(32));
		// Menu 22 opens no popup; it logs an OpenURL call instead.
		Assert.Null(Menu(22));
		Assert.Contains("OpenURL http://homepage.example/ao/m/index.html", Engine.Logs);
		Assert.Null(Menu(7));
		Harness.Cmd("press button_back");
		Assert.Equal("WAIT", State<HomeCtr>());
		Assert.Empty(Engine.Errors);
	}
}
