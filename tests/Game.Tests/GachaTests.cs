/*
 * Checks the draw screen (Home menu 30) and provides Menu, the boot-to-menu helper that other test
 * classes share. Menu boots a folder and waits until the title's scene is WAIT with no fade
 * running. It then marks the first help as done and runs the setup callback on the loaded
 * GameData. After that it leaves Title, dismisses every MyWindowCtr and opens menu n. Setup runs
 * before titleClick, so its card and date changes are already in place when Home starts its
 * checks.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GachaTests
{
	/// <summary>
	/// Reflection handle for TitleCtr's private scene field, looked up once and reused by every
	/// wait in Menu.
	/// </summary>
	static readonly FieldInfo titleScene = typeof(TitleCtr).GetField("scene", BindingFlags.NonPublic | BindingFlags.Instance);

	/// <summary>Boots, lets setup change the loaded data, goes Home, closes its windows and opens menu n.</summary>
	internal static void Menu(string dir, int n, Action<GameData> setup = null)
	{
		Harness.Boot(dir);
		// Allows up to 20000 frames, well above the 3000 that Until uses by default.
		Assert.True(Harness.Until(() => !MyFade.isActive() && UnityEngine.Object.FindObjectsOfType<TitleCtr>().Any(t => titleScene.GetValue(t).ToString() == "WAIT"), 20000));
		// Marking the first help as done before Home opens keeps the help overlay from appearing.
		Harness.Gd.sd.firstHelpSumi = true;
		setup?.Invoke(Harness.Gd);
		Harness.Cmd("click TitleCtr.titleClick");
		Assert.True(Harness.Until(() => UnityEngine.Object.FindObjectsOfType<HomeCtr>().Any()));
		// A few frames let Home open its start windows before the loop closes all of them.
		Harness.Frames(5);
		while (UnityEngine.Object.FindObjectsOfType<MyWindowCtr>().Any()) Harness.Cmd("click MyWindowCtr.clickOK");
		Harness.Cmd("click HomeCtr.menuClick " + n);
	}

	[Fact]
	public void FirstThreeDrawsGiveFixedCardsAndStarterDecksThatSurviveRestart()
	{
		var dir = Harness.NewDir();
		Menu(dir, 30);
		int gp = Harness.Gd.gp;
		foreach (var id in new[] { 122, 121, 120 })
		{
			Harness.Cmd("click GachaCtr.gachaClick");
			Assert.NotNull(UnityEngine.Object.FindObjectsOfType<CardGetEf>().SingleOrDefault());
			Harness.Cmd("tap 320 480");
			var shown = Harness.Show();
			Assert.Contains("Gacha(Clone)/getCard = img/chara/c" + id, shown);
			Assert.Contains("new(Clone) = blank/new", shown);
			// The number of star lines shown must equal the card's rarity as read from lib_c.
			Assert.Equal(Harness.Gd.lib_c.get(id, (int)CharaDLab.Para.RARE), Harness.Show().Split('\n').Count(l => l.StartsWith("stars(Clone)/star(Clone)")));
			// The stars stand in a row.
			var stars = Harness.Newest<Star>().transform.Cast<Transform>().Where(t => t.gameObject.activeSelf);
			// Each active star must have its own x position, so no two stars sit on top of each
			// other.
			Assert.Equal(Harness.Gd.lib_c.get(id, (int)CharaDLab.Para.RARE), stars.Select(t => t.localPosition.x).Distinct().Count());
			Harness.Cmd("click GachaCtr.getCardOK");
		}
		// Each of the three draws takes one GP here.
		Assert.Equal(gp - 3, Harness.Gd.gp);
		Assert.Empty(Engine.Errors);

		Harness.Boot(dir);
		Harness.Frames(2);
		// After a reboot, the box holds the three drawn cards in order, and all four decks were
		// created with them.
		Assert.Equal(new[] { 122, 121, 120 }, Harness.Gd.box.box.Select(c => c.c.id));
		Assert.Equal(new[] { "Deck1", "Deck2", "Deck3", "Deck4" }, Harness.Gd.decks.Select(d => d.deckName));
		Assert.All(Harness.Gd.decks, d => Assert.Equal(new[] { 122, 121, 120 }, d.cardIDs));
	}

	[Fact]
	public void MedalDrawIsRarityFourUpWithoutExpCardsWhilePointDrawIsNot()
	{
		Menu(Harness.NewDir(), 30, gd => { foreach (var id in new[] { 122, 121, 120 }) gd.box.addCard(id); });
		var gd = Harness.Gd;
		// card 23 (rarity 4) marked as an EXP card: only the medal draw leaves it out
		for (int r = 0; r < gd.lib_c.data.GetLength(0); r++)
			if (gd.lib_c.data[r, 0] == "23") gd.lib_c.data[r, (int)CharaDLab.Para.EXP] = "1";
		var gacha = Harness.Newest<GachaCtr>();
		// gacha(1) is called directly 400 times, so this rests on the random results: every one
		// must be rarity 4 or more, unlocked and not 23, and at least one must be rarity 6.
		var medal = Enumerable.Range(0, 400).Select(_ => gacha.gacha(1)).ToList();
		Assert.All(medal, id => Assert.True(gd.lib_c.get(id, (int)CharaDLab.Para.RARE) >= 4 && gd.isUnlockCard(id) && id != 23, "card " + id));
		Assert.Contains(medal, id => gd.lib_c.get(id, (int)CharaDLab.Para.RARE) == 6);
		// The 400 point draws must include card 23 even with its EXP mark, cards 70 and 30, and at
		// least one other card below rarity 4.
		var point = Enumerable.Range(0, 400).Select(_ => gacha.gacha(0)).ToList();
		Assert.Contains(23, point);
		Assert.Contains(70, point);
		Assert.Contains(30, point);
		Assert.Contains(point, id => gd.lib_c.get(id, (int)CharaDLab.Para.RARE) < 4 && id != 70 && id != 30);
		Assert.All(point, id => Assert.True(gd.isUnlockCard(id), "card " + id));
	}

	[Fact]
	public void DrawWithoutPointsOrMedalsIsRefusedAndTakesNothing()
	{
		// With the login bonus time set to now, no bonus GP is paid, so gp stays 0 for the refusal
		// checks.
		Menu(Harness.NewDir(), 30, gd => gd.sd.loginBonusTime = DateTime.Now.ToString("o"));
		Assert.Equal(0, Harness.Gd.gp);
		Harness.Cmd("click GachaCtr.rgachaClick");
		Assert.Contains("メダルがありません！", Harness.Show());
		Harness.Cmd("click MyWindowCtr.clickOK");
		Harness.Cmd("click GachaCtr.gachaClick");
		Assert.Contains("GPがありません！", Harness.Show());
		// Neither refused draw added a card, ran the draw effect or changed the medals.
		Assert.Empty(Harness.Gd.box.box);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<CardGetEf>());
		Assert.Equal(0, Harness.Gd.medal);
	}
}
