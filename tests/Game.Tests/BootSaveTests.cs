/*
 * Boots the game through Harness into new data folders and checks the start path. It covers
 * reaching the title offline, writing a default save on first start, and reading an encrypted save
 * back on a second boot of the same folder. It also checks id lookups in the card and skill
 * tables. TitleState reads TitleCtr's private scene field by reflection and gives "" until a
 * TitleCtr exists, so Until keeps polling through the boot fade.
 */
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

public class BootSaveTests
{
	static string TitleState()
	{
		var t = Object.FindObjectsOfType<TitleCtr>().FirstOrDefault();
		return t == null ? "" : typeof(TitleCtr).GetField("scene", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(t).ToString();
	}

	[Fact]
	public void BootFadesToTitleAndWaitsOffline()
	{
		Harness.Boot(Harness.NewDir());
		Assert.True(Harness.Until(() => TitleState() == "WAIT"));
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.Contains("Canvas/version = ver1.0.7", Harness.Show());
		Assert.False(CGIctr.loginOK);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FirstStartWritesDefaultSave()
	{
		Harness.Boot(Harness.NewDir());
		Harness.Frames(2);
		var gd = Harness.Gd;
		Assert.True(PlayerPrefs.HasKey(gd.savePath));
		// The stored value goes through the game's own loadPrefAngo and trimSuper before
		// JsonMapper parses it, so the test reads the save the way the game does.
		var sd = JsonMapper.ToObject<SaveData>(gd.w.trimSuper(gd.w.loadPrefAngo(gd.savePath)));
		Assert.Equal(0, sd.gp);
		Assert.Empty(sd.decks);
		Assert.Equal(new[] { true, false, false }, sd.battleBackComp);
	}

	[Fact]
	public void SaveIsEncryptedAndComesBackOnNextStart()
	{
		var dir = Harness.NewDir();
		Harness.Boot(dir);
		Harness.Frames(2);
		var gd = Harness.Gd;
		gd.gp = 123;
		gd.medal = 4;
		foreach (var id in new[] { 122, 121, 120, 122 }) gd.box.addCard(id);
		gd.sd.firstHelpSumi = true;
		gd.save();
		var stored = PlayerPrefs.GetString(gd.savePath);
		// No plain "gp" key in the stored string, yet hukugo with the game's key and IV gives
		// "gp":123 back.
		Assert.DoesNotContain("\"gp\"", stored);
		Assert.Contains("\"gp\":123", gd.w.hukugo(stored, gd.w.getSetAngoKey(), gd.w.getSetAngoIV()));

		// A second Boot on the same folder finds the prefs.json written above, so these values
		// come from disk.
		Harness.Boot(dir);
		Harness.Frames(2);
		gd = Harness.Gd;
		Assert.Equal(123, gd.gp);
		Assert.Equal(4, gd.medal);
		// Four adds with 122 twice give three box entries, not four.
		Assert.Equal(3, gd.box.box.Count);
		Assert.Equal(1, gd.box.getCardInBox(122).num);
		Assert.Equal(2, gd.box.getCardInBox(122).allNum);
		Assert.Equal(new[] { "Deck1", "Deck2", "Deck3", "Deck4" }, gd.decks.Select(d => d.deckName));
		Assert.True(gd.sd.firstHelpSumi);
	}

	[Fact]
	public void DataTablesAreLookedUpById()
	{
		Harness.Boot(Harness.NewDir());
		Harness.Frames(1);
		var c = Harness.Gd.lib_c;
		Assert.Equal(33, c.data.GetLength(0));
		Assert.Equal(3, c.get(122, (int)CharaDLab.Para.RARE));
		Assert.Equal(1, c.get(120, (int)CharaDLab.Para.RARE));
		Assert.Equal(1, c.get(70, (int)CharaDLab.Para.EXP));
		// An unknown id such as 999 gives null text and 0 for a number rather than an exception.
		Assert.Null(c.getS(999, (int)CharaDLab.Para.NAME));
		Assert.Equal(0, c.get(999, (int)CharaDLab.Para.RARE));
		Assert.NotNull(Harness.Gd.lib_skill.getS(2, (int)SkillDLab.Para.SCRIPT));
	}
}
