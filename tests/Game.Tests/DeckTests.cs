// Deck editing (Home menu 2) and the net deck sent to the server stand-in.
using System.Linq;
using UnityEngine;
using Xunit;
using static Harness;

public class DeckTests
{
	static bool AtHome() => Object.FindObjectsOfType<HomeCtr>().Any(h => typeof(HomeCtr).GetField("scene", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(h).ToString() == "WAIT");

	/// <summary>This player's row in the server stand-in's state.</summary>
	static System.Text.Json.JsonElement Me() => Online.Admin("/admin/state").GetProperty("users").EnumerateArray().Single(u => u.GetProperty("userid").GetString() == Gd.userID);

	static BoxListBaseCard[] Tiles() => Object.FindObjectsOfType<BoxListBaseCard>().Where(c => c.gameObject.activeSelf).ToArray();

	/// <summary>Taps slot 2 of the open deck, then the card's tile in the BoxList (DECK mode).</summary>
	static void Swap(int card, params int[] listed)
	{
		Cmd("press chara2");
		if (listed.Length > 0) Assert.Equal(listed, Tiles().Select(c => c.cardID).OrderBy(x => x));
		var p = Tiles().Single(c => c.cardID == card).transform.position;
		Cmd($"tap {p.x} {p.y}");
	}

	/// <summary>Opens deck i, renames it, sets the net toggle, optionally swaps slot 2, applies.</summary>
	static void Edit(int i, string name, bool net, int card = 0)
	{
		Cmd("click DeckCustom.clickDeck " + i);
		Cmd("set DeckDetail.input_deckname " + name);
		Cmd("set DeckDetail.toggle_net " + net);
		if (card > 0) Swap(card);
		Cmd("press button_back");
	}

	[Fact]
	public void Deck1RenamedAndSwappedIsKeptAfterRestart()
	{
		var dir = NewDir();
		BattleTests.ToHome(dir);
		Gd.box.addCard(2);
		Cmd("click HomeCtr.menuClick 2");
		// Slot 2 of 122/121/120: the list leaves out 122 and 121 (in the other slots).
		Cmd("click DeckCustom.clickDeck 0");
		Swap(2, 2, 120);
		Cmd("set DeckDetail.input_deckname Dragons");
		Cmd("press button_back");
		var shown = Show();
		Assert.Contains("DeckCustom(Clone)/canvas/deckselect/Deckbar(Clone)/text_name = Dragons", shown);
		Assert.Contains("Deckbar(Clone)/face2 = img/chara/face2", shown);
		Cmd("click DeckCustom.clickBack");
		Assert.True(Until(AtHome));

		Boot(dir);
		Frames(2);
		Assert.Equal("Dragons", Gd.decks[0].deckName);
		Assert.Equal(new[] { 122, 121, 2 }, Gd.decks[0].cardIDs);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void OneNetDeckWhoseStringAndPowerTheServerHolds()
	{
		Online.Login();
		var gd = Gd;
		foreach (var id in new[] { 122, 121, 120, 2 }) gd.box.addCard(id);
		while (Object.FindObjectsOfType<MyWindowCtr>().Any()) Cmd("click MyWindowCtr.clickOK");
		Cmd("click HomeCtr.menuClick 2");
		Edit(0, "Deck1", true);
		Cmd("click DeckCustom.clickBack");
		Assert.True(Until(AtHome));
		var me = Me();
		var deck = me.GetProperty("deck").GetString();
		// Per card: id, lv, 20 (skill, lv) pairs, 10 (ability, lv) pairs, then ';'.
		var parts = deck.Split(';');
		Assert.Equal(4, parts.Length);
		Assert.Equal("", parts[3]);
		Assert.All(parts.Take(3), p => Assert.Equal(62, p.Split(',').Length));
		Assert.StartsWith("122,1,128,1,0,0,", deck);
		Assert.Equal("8,1", string.Join(",", parts[0].Split(',').Skip(42).Take(2)));
		// Power: HPMAX + SPMAX + POWER..INT of each card at level 1.
		int power = new[] { 122, 121, 120 }.Sum(id => Enumerable.Range((int)CharaDLab.Para.HP, 7).Sum(c => gd.lib_c.get(id, c)));
		Assert.Equal(power, me.GetProperty("deckp").GetInt32());

		// The flag moved to Deck2 (edited too) leaves Deck1 without it; Deck2 is sent.
		Cmd("click HomeCtr.menuClick 2");
		Edit(1, "Deck2", true, 2);
		Assert.Equal(new[] { false, true, false, false }, gd.decks.Select(d => d.netdeck));
		var lines = Show().Split('\n').ToList();
		Assert.EndsWith("face122", lines[lines.FindIndex(l => l.EndsWith("text_name = Deck1")) + 1]);
		Assert.EndsWith("netearth", lines[lines.FindIndex(l => l.EndsWith("text_name = Deck2")) + 1]);
		Cmd("click DeckCustom.clickBack");
		Assert.True(Until(AtHome));
		me = Me();
		Assert.Equal(gd.box.makeNetDeckStr(1), me.GetProperty("deck").GetString());
		Assert.Contains(";2,1,", me.GetProperty("deck").GetString());
		Assert.Equal(1, gd.sd.netDeckIndex);

		// The flag taken off in one visit and put on Deck3 in a later one: Deck3 is sent.
		Cmd("click HomeCtr.menuClick 2");
		Edit(1, "Deck2", false);
		Cmd("click DeckCustom.clickBack");
		Assert.True(Until(AtHome));
		Cmd("click HomeCtr.menuClick 2");
		Edit(2, "Deck3", true);
		Cmd("click DeckCustom.clickBack");
		Assert.True(Until(AtHome));
		me = Me();
		Assert.Equal(gd.box.makeNetDeckStr(2), me.GetProperty("deck").GetString());
		Assert.Equal(2, gd.sd.netDeckIndex);
		Assert.Empty(Engine.Errors);
	}
}
