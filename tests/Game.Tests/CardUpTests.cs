/*
 * Drives the card album and card level-up screens through Harness commands, then checks both the
 * shown object tree and the GameData box behind it. Each test boots a fresh save folder through
 * GachaTests.Menu, whose setup callback adds cards before Title is left, and then opens Home menu
 * 4 or 1. Lv, Num and Tile read the live GameData and BoxListBaseCard tiles, so they only work
 * after a boot. Two tests boot the same folder again to show that the changes were saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CardUpTests
{
	/// <summary>
	/// Adding an id that is already in the box counts a spare copy: in the second test, 121 added
	/// twice gives a card that levels once and then has num 0.
	/// </summary>
	static void Add(GameData gd, params int[] ids) { foreach (var id in ids) gd.box.addCard(id); }
	/// <summary>
	/// Reads from the box's own card, so it sees changes made through the windows without reopening
	/// them.
	/// </summary>
	static int Lv(int id) => Harness.Gd.box.getCardInBox(id).c.para[(int)Character.Para.LV];
	static int Num(int id) => Harness.Gd.box.getCardInBox(id).num;
	/// <summary>
	/// Single throws unless exactly one tile has this card id, so a missing or duplicated tile
	/// fails the test.
	/// </summary>
	static BoxListBaseCard Tile(int id) => Object.FindObjectsOfType<BoxListBaseCard>().Single(t => t.cardID == id);

	[Fact]
	public void AlbumCountsOwnedCardsAndOpensOnlyTheirWindow()
	{
		// Three owned cards: the album shows 3 of 33 and builds a tile for each of the 33 cards,
		// owned or not.
		GachaTests.Menu(Harness.NewDir(), 4, gd => Add(gd, 122, 121, 120));
		Assert.Contains("Book(Clone)/text_cardcomp = 3/33", Harness.Show());
		Assert.Equal(33, Object.FindObjectsOfType<BoxListBaseCard>().Length);
		// This tap must open no CardWindow, while the taps at 432,230 and 357,230 open the windows
		// for cards 122 and 121.
		Harness.Cmd("tap 207 860");
		Assert.Empty(Object.FindObjectsOfType<CardWindow>());
		Harness.Cmd("tap 432 230");
		var shown = Harness.Show();
		Assert.Contains("CardWindow(Clone)/window/chara = img/chara/c122", shown);
		Assert.Contains("window/text_num = x1", shown);
		// The test relies on two clickAll clicks being needed before no CardWindow is left.
		Harness.Cmd("click CardWindow.clickAll");
		Harness.Cmd("click CardWindow.clickAll");
		Assert.Empty(Object.FindObjectsOfType<CardWindow>());
		Harness.Cmd("tap 357 230");
		Assert.Contains("CardWindow(Clone)/window/chara = img/chara/c121", Harness.Show());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LevelUpByCopyShowsInWindowAndListAndStaysAfterRestart()
	{
		var dir = Harness.NewDir();
		GachaTests.Menu(dir, 1, gd => Add(gd, 122, 121, 120, 121));
		Harness.Cmd("tap 282 860");
		var w = Harness.Newest<CardWindow>();
		Assert.Equal("見習い魔法使い Lv1", w.text_name.text);
		var para = w.text_para.text;
		// The spare copy of 121 is spent: the name goes from Lv1 to Lv2, the stat text changes and
		// the count drops to x0.
		Harness.Cmd("click CardWindow.clickLvup");
		Assert.Equal("見習い魔法使い Lv2", w.text_name.text);
		Assert.NotEqual(para, w.text_para.text);
		Assert.Equal("x0", w.text_num.text);
		Harness.Cmd("click CardWindow.clickAll");
		Harness.Cmd("click CardWindow.clickAll");
		// In the list, the tile shows level 2 and hides its count badge because no spare copy is
		// left.
		Assert.Equal("2", Tile(121).lv.text);
		Assert.False(Tile(121).numObject.activeSelf);
		// sort: GET, then RARE, then LEVEL puts the Lv2 card first
		Harness.Cmd("click BoxListCtr.sortClick");
		Harness.Cmd("click BoxListCtr.sortClick");
		Harness.Cmd("tap 207 860");
		Assert.Contains("window/text_name = 見習い魔法使い Lv2", Harness.Show());
		Harness.Cmd("click CardWindow.clickAll");
		Harness.Cmd("click CardWindow.clickAll");
		Assert.Empty(Engine.Errors);

		// Booting the same folder reloads the save, so Lv 2 and num 0 here prove that the level-up
		// was written.
		Harness.Boot(dir);
		Harness.Frames(2);
		Assert.Equal(2, Lv(121));
		Assert.Equal(0, Num(121));
	}

	[Fact]
	public void MaterialCardsLevelByRarityAndLevel99IsRefused()
	{
		GachaTests.Menu(Harness.NewDir(), 1, gd => Add(gd, 122, 121, 120, 120, 70, 70, 70, 30, 30));
		// rarity 3: card 70 +5, card 30 +9; rarity 1: +12, +20
		foreach (var (id, pen, ao) in new[] { (122, 5, 9), (120, 12, 20) })
		{
			// The counts are read fresh each round, because every level-up spends one material
			// card.
			int n70 = Num(70), n30 = Num(30);
			Harness.Cmd("click CardUpCtr.cardClick " + id);
			Harness.Cmd("click CardWindow.clickPenzo");
			// Worked: card 122 (rarity 3) goes 1+5=6 with card 70, then 6+9=15 with card 30; card
			// 120 (rarity 1) goes 1+12=13, then 13+20=33.
			Assert.Equal(1 + pen, Lv(id));
			Assert.Equal(n70 - 1, Num(70));
			while (Object.FindObjectsOfType<MyWindowCtr>().Any()) Harness.Cmd("click MyWindowCtr.clickOK");
			Harness.Cmd("click CardWindow.clickAo");
			Assert.Equal(1 + pen + ao, Lv(id));
			Assert.Equal(n30 - 1, Num(30));
			// In this test, only the rarity-1 card's second level-up shows the 習得！ text.
			if (id == 120) Assert.Contains("習得！", Harness.Show());
			while (Object.FindObjectsOfType<MyWindowCtr>().Any()) Harness.Cmd("click MyWindowCtr.clickOK");
			Harness.Cmd("click CardWindow.clickAll");
			Harness.Cmd("click CardWindow.clickAll");
		}
		// The level is forced to 99 in the box data itself; menu 1 is still open, so the click
		// below opens the card at Lv 99.
		Harness.Gd.box.getCardInBox(120).c.para[(int)Character.Para.LV] = 99;
		Harness.Cmd("click CardUpCtr.cardClick 120");
		Harness.Cmd("click CardWindow.clickLvup");
		Assert.Contains("レベルはこれ以上上がらない！", Harness.Show());
		Harness.Cmd("click MyWindowCtr.clickOK");
		Harness.Cmd("click CardWindow.clickPenzo");
		Assert.Equal(99, Lv(120));
		// Neither refused level-up spent anything: 120 keeps its spare copy, and card 70 keeps one
		// copy (three added, two used above).
		Assert.Equal(1, Num(120));
		Assert.Equal(1, Num(70));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SkillLevelUpSpendsTheCardBeforeTheRollAndStopsAt5()
	{
		var dir = Harness.NewDir();
		GachaTests.Menu(dir, 1, gd =>
		{
			Add(gd, 122, 121, 120);
			// 41 copies give enough spare copies for repeated rolls at a 15% chance.
			for (int i = 0; i < 41; i++) gd.box.addCard(1);
			// Skill 0 starts at 4, so a single successful roll reaches the cap of 5.
			gd.box.getCardInBox(1).c.skillLv[0] = 4;
		});
		var c = Harness.Gd.box.getCardInBox(1);
		Harness.Cmd("click CardUpCtr.cardClick 1");
		Harness.Cmd("click CardWindow.clickAll");
		Harness.Cmd("press skill0");
		Harness.Cmd("press skill0");
		var s = Harness.Newest<SkillLvUpWindow>();
		Assert.Equal("15%", s.button_per[0].text);
		int fails = 0;
		// Each click spends one copy whether the roll succeeds or not; a click that leaves the
		// level at 4 must show the failure text.
		while (c.c.skillLv[0] < 5)
		{
			int num = c.num;
			Harness.Cmd("click SkillLvUpWindow.click 0");
			Assert.Equal(num - 1, c.num);
			if (c.c.skillLv[0] == 4) { fails++; Assert.Equal("レベルが上がらなかった…！", s.text_result.text); }
		}
		Assert.True(fails > 0);
		int left = c.num;
		// At level 5 the click is refused and no copy is spent.
		Harness.Cmd("click SkillLvUpWindow.click 0");
		Assert.Contains("レベルはこれ以上上がらない！", Harness.Show());
		Assert.Equal(left, c.num);
		Harness.Cmd("click MyWindowCtr.clickOK");
		Harness.Cmd("click SkillLvUpWindow.clickClose");
		// After the close, one press of skill0 opens no SkillLvUpWindow, where two presses opened
		// one earlier.
		Harness.Cmd("press skill0");
		Assert.Empty(Object.FindObjectsOfType<SkillLvUpWindow>());
		Assert.Empty(Engine.Errors);

		// The reboot shows that the skill level and the remaining copies were saved.
		Harness.Boot(dir);
		Harness.Frames(2);
		Assert.Equal(5, Harness.Gd.box.getCardInBox(1).c.skillLv[0]);
		Assert.Equal(left, Num(1));
	}
}
