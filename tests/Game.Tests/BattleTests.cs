using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BattleTests
{
	const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
	static BattleCtr Bc => Harness.Newest<BattleCtr>();
	static object Get(object x, string f) => x.GetType().GetField(f, Any).GetValue(x);
	static object Call(string m, params object[] a) => typeof(BattleCtr).GetMethods(Any).First(x => x.Name == m && x.GetParameters().Length == a.Length).Invoke(Bc, a);
	static List<BattleCharacter> Bs => (List<BattleCharacter>)Get(Bc, "BCharas");
	static string Scene => Object.FindObjectsOfType<BattleCtr>().Any() ? Get(Bc, "scene").ToString() : "";
	static readonly HashSet<string> seen = new HashSet<string>();

	static void Cmd(string c)
	{
		Harness.Cmd(c);
		if (Scene != "") seen.UnionWith(Bc.text.text.Select(t => t.text));
	}

	static void ToTitle(string dir)
	{
		Harness.Boot(dir);
		Assert.True(Harness.Until(() => Object.FindObjectsOfType<TitleCtr>().Any(t => Get(t, "scene").ToString() == "WAIT") && !MyFade.isActive(), 20000));
	}

	/// <summary>Three cards in the box (the box makes Deck1..4 of them), then Home's menu.</summary>
	internal static void ToHome(string dir)
	{
		ToTitle(dir);
		foreach (var id in new[] { 122, 121, 120 }) Harness.Gd.box.addCard(id);
		Harness.Gd.sd.firstHelpSumi = true;
		Harness.Cmd("click TitleCtr.titleClick");
		Assert.True(Harness.Until(() => Object.FindObjectsOfType<MyWindowCtr>().Any()));
		// The login bonus and the apology gift each wait for OK.
		while (Get(Harness.Newest<HomeCtr>(), "scene").ToString() != "WAIT") Harness.Cmd("click MyWindowCtr.clickOK");
	}

	/// <summary>What Battle.clickDeck or NetBattle start: the Battle scene with deck 0, up to the command.</summary>
	static void StartBattle(string dir = null, bool net = false, System.Action<GameData> setup = null)
	{
		ToTitle(dir ?? Harness.NewDir());
		var gd = Harness.Gd;
		if (gd.box.box.Count == 0) foreach (var id in new[] { 122, 121, 120 }) gd.box.addCard(id);
		setup?.Invoke(gd);
		gd.selectDeckIndex = 0;
		gd.newyearBattleMode = !net;
		gd.enemyDeckDataStr = gd.box.makeNetDeckStr(0);
		MyFade.start("Battle");
		Assert.True(Harness.Until(() => Scene == "APPEAR" || Scene == "NETNAME"));
		while (Scene != "COMMAND") Cmd("tap 320 300");
	}

	/// <summary>Each party member picks the skill bar's button (a tap selects, a second confirms),
	/// then taps the middle enemy (once to mark, once to confirm) or, for a self skill, its face.</summary>
	static void Turn(int button, bool enemy, string stop = "COMMAND")
	{
		for (int c = 0; c < 3 && Get(Bc, "command_s").ToString() == "SELECT"; c++)
		{
			if (button > 0) Cmd("press skillbutton." + button);
			Cmd("press skillbutton." + button);
			if (enemy) { Cmd("tap 320 485"); Cmd("tap 320 485"); }
			else Cmd($"tap {110 + 210 * c} 120");
		}
		for (int k = 0; k < 40 && Scene.StartsWith("BATTLE_") && Scene != stop; k++) Cmd("tap 320 300");
	}

	[Fact]
	public void NewYearBattleFromHomePaysOnceAndEndsHome()
	{
		var dir = Harness.NewDir();
		ToHome(dir);
		var gd = Harness.Gd;
		int gp = gd.gp;
		Harness.Cmd("click HomeCtr.menuClick 31");
		Assert.Contains("Battle(Clone)/deckselect/Deckbar(Clone)/text_name = Deck4", Harness.Show());
		Harness.Cmd("click Battle.clickDeck 0");
		Assert.True(Harness.Until(() => Scene == "APPEAR"));
		Cmd("tap 320 300");
		seen.Clear();
		while (Scene == "COMMAND") Turn(2, true);
		// Attack is "Damage:0,0,5,0,0,0": (POWER - GUARD/2) / 2 with the table's level-1 stats.
		int dmg = (gd.lib_c.get(122, (int)CharaDLab.Para.POWER) - gd.lib_c.get(75, (int)CharaDLab.Para.GUARD) / 2) / 2;
		Assert.Contains("こひつじは" + dmg + "ダメージ！", seen);
		Assert.Contains(seen, s => s.StartsWith("ドラゴンパピーは") || s.StartsWith("見習い"));
		// Each actor's line shows, also one that comes while the full window scrolls.
		foreach (var b in Bs) Assert.Contains(seen, s => s.StartsWith(b.getName() + "の"));
		Assert.Equal("NEWY_TEXT", Scene);
		Assert.Equal(gp + 5, gd.gp);
		while (Scene != "COMMAND") Cmd("tap 320 300");
		// One tap a text: the end texts queued after the last battle line show before the next stage.
		Assert.Contains("はりきって行きましょう！", seen);
		Turn(0, false);
		Assert.Contains(GameData.playerName + "は逃げ出した！", seen);
		while (Application.loadedLevelName != "Home") Cmd("tap 320 300");
		Assert.Equal(gp + 5, gd.gp);

		// Next start: the first stage won again pays nothing more.
		StartBattle(dir);
		Assert.Equal(gp + 5, Harness.Gd.gp);
		Assert.True(Harness.Gd.newBattleWinComp[0]);
		Bs[3].damage(Bs[3].c.para[(int)Character.Para.HP] - 1);
		Turn(2, true);
		Assert.Equal("NEWY_TEXT", Scene);
		Assert.Equal(gp + 5, Harness.Gd.gp);
		while (Scene != "COMMAND") Cmd("tap 320 300");
		// A loss against the boss (the party left at 1 HP) returns Home too.
		for (int i = 0; i < 3; i++) Bs[i].damage(Bs[i].c.para[(int)Character.Para.HP] - 1);
		while (Scene == "COMMAND") Turn(1, false);
		Assert.Equal("NEWY_TEXT", Scene);
		Assert.True(Bs.Take(3).All(b => b.isDead()));
		while (Application.loadedLevelName != "Home") Cmd("tap 320 300");
		Assert.Contains("カードを強化してまた挑戦してね！", seen);
		Assert.Equal(gp + 5, Harness.Gd.gp);
		Assert.Empty(Engine.Errors);
	}

	static void Run(string script, int actor, int target)
	{
		foreach (var com in new SkillScript(script).list)
			Call("battleScript", com, new List<BattleCharacter.Target> { new BattleCharacter.Target(target, false) }, actor);
	}

	[Fact]
	public void NetEnemySpecialLevelsComeFromTheSpecialPart()
	{
		StartBattle(null, true, gd => gd.box.getCardInBox(122).c.specialLv[0] = 4);
		Assert.Equal(4, Bs[3].c.specialLv[0]);
	}

	[Fact]
	public void SpDamageHitsSpAndItemBoostToMeRaisesHeals()
	{
		StartBattle();
		var lamb = Bs[3];
		Run("SpDamage:0", 0, 3);
		Assert.Equal(lamb.getPara(BattleCharacter.Para.HPMAX), lamb.c.para[(int)Character.Para.HP]);
		Assert.Equal(0, lamb.c.para[(int)Character.Para.SP]);
		// Golden banana (an item skill) heals 60% of max HP; the target's item boost doubles it.
		var mage = Bs[1];
		int max = mage.getPara(BattleCharacter.Para.HPMAX);
		mage.damage(max - 1);
		mage.setItemSkillUpToMe(200, false, false, 3, 0);
		Bs[0].setActiveSkill(1200);
		Run("HpRecover:60", 0, 1);
		Assert.Contains(mage.getName() + "はHPが" + max * 60 / 100 * 2 + "回復した！", (List<string>)Get(Bc.text, "texts"));
		Assert.Equal(max, mage.c.para[(int)Character.Para.HP]);
	}

	[Fact]
	public void EndStopsOnlyTheAbilityScript()
	{
		StartBattle();
		int index = (int)Get(Bc, "skillScriptIndex");
		Call("battleScriptSpecialTask", new SkillScript("End;Damage:3,0,0,50,0,0;+Target:7,0"), 0);
		Assert.Equal(Bs[0].getPara(BattleCharacter.Para.HPMAX), Bs[0].c.para[(int)Character.Para.HP]);
		Assert.Equal(index, (int)Get(Bc, "skillScriptIndex"));
	}

	[Fact]
	public void PoisonTickTakesItsSkillsModeAndGuardTurnsEnd()
	{
		StartBattle();
		Bs[2].badState = SkillDLab.BadState.POISON;
		Turn(1, false, "BATTLE_ENDTASK");
		Assert.Equal("BATTLE_ENDTASK", Scene);
		Assert.Equal(Harness.Gd.lib_skill.get(20, (int)SkillDLab.Para.TARGET), Bs[2].targetsG);
		// A turn whose last actor guards ends (guard's shield text was off: no text came to tap).
		for (int i = 0; i < 3; i++) Turn(1, false);
		Assert.Equal("COMMAND", Scene);
	}

	[Fact]
	public void TapLevelUpAddsGrowthAndUseSpCutExpires()
	{
		ToTitle(Harness.NewDir());
		var gd = Harness.Gd;
		gd.box.addCard(122);
		var b = new BattleCharacter(gd.box.getCardInBox(122).c, BattleCharacter.Group.PLAYER, gd);
		b.tapDeLvup = true;
		Assert.True(b.tapTapTap());
		for (int a = 2; a < 8; a++) Assert.Equal(gd.lib_c.get(122, (int)CharaDLab.Para.UPPOWER + a - 2), b.updown[a]);
		b.setDownUseSp(50, 1);
		Assert.Equal(0.5f, b.getDownUseSp());
		b.upAllTask();
		Assert.Equal(1f, b.getDownUseSp());
		// A reserved raise lands at its start turn; the next reservation starts from nothing.
		b.setParaUpDownReserv(10, BattleCharacter.Para.POWER, 3, 1);
		b.upAllTask();
		int up = b.updown[(int)BattleCharacter.Para.POWER];
		b.setParaUpDownReserv(10, BattleCharacter.Para.POWER, 3, 1);
		b.upAllTask();
		Assert.Equal(up + 10, b.updown[(int)BattleCharacter.Para.POWER]);
	}

	[Fact]
	public void SkillBarScrolledPastItsEndStaysInItsRow()
	{
		StartBattle();
		var bar = Bc.skillbar.barimage;
		var pos = bar.localPosition;
		bar.localPosition = new Vector3(-5000, pos.y, pos.z);
		Harness.Frames(1);
		Assert.True(bar.localPosition.x > -5000);
		Assert.Equal((pos.y, pos.z), (bar.localPosition.y, bar.localPosition.z));
	}

	/// <summary>Each learned skill (cards at level 26), system skill and ability runs in battle; the
	/// enemies are net decks of the same cards.</summary>
	[Fact]
	public void EveryLearnedSkillAndAbilityRuns()
	{
		ToTitle(Harness.NewDir());
		var gd = Harness.Gd;
		var ids = Enumerable.Range(0, gd.lib_c.data.GetLength(0)).Select(r => int.Parse(gd.lib_c.data[r, 0])).ToList();
		foreach (var id in ids) { gd.box.addCard(id); gd.box.getCardInBox(id).c.lvup(25); }
		gd.decks.Clear();
		for (int k = 0; k < ids.Count; k += 3) gd.decks.Add(new Deck { cardIDs = new[] { ids[k], ids[k + 1], ids[k + 2] } });
		var sys = new[] { 2, 3, 10, 11, 12, 13, 14, 15, 20, 21, 22, 1200 };
		for (int d = 0; d < gd.decks.Count; d++)
		{
			gd.selectDeckIndex = d;
			gd.newyearBattleMode = false;
			gd.enemyDeckDataStr = gd.box.makeNetDeckStr((d + 1) % gd.decks.Count);
			MyFade.start("Battle");
			Assert.True(Harness.Until(() => Scene == "NETNAME"));
			while (Scene != "COMMAND") Cmd("tap 320 300");
			var todo = Enumerable.Range(0, 3).Select(i => Bs[i].c.skill.Where(s => s > 0).Concat(d == 0 ? sys : new int[0]).ToList()).ToArray();
			for (int turn = 0; turn < 30 && todo.Any(t => t.Count > 0); turn++)
			{
				foreach (var b in Bs) { b.recover(999999); b.recoverSp(999999); }
				for (int g = 0; g < 3 && Get(Bc, "command_s").ToString() == "SELECT"; g++)
				{
					int c = (int)Get(Bc, "command_order");
					int sk = todo[c].Count > 0 ? todo[c][0] : 2;
					todo[c].Remove(sk);
					Bc.commandDecision(sk);
					// Modes 0 and 3 mark the tapped target first; the others have marked theirs.
					int mode = gd.lib_skill.get(sk, (int)SkillDLab.Para.TARGET);
					string tap = mode <= 2 ? "tap 320 485" : $"tap {110 + 210 * c} 120";
					if (mode != 8) Cmd(tap);
					if (mode == 0 || mode == 3) Cmd(tap);
				}
				for (int k = 0; k < 60 && Scene != "COMMAND"; k++) Cmd("tap 320 300");
				foreach (var b in Bs) b.badState = SkillDLab.BadState.NONE;
			}
			Assert.All(todo, t => Assert.Empty(t));
		}
		Assert.Empty(Engine.Errors);
	}
}
