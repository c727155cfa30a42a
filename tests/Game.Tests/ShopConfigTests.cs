/*
 * Covers the password shop (Home menu 6), the config screen (menu 7), the medal shop on each
 * platform, the iPhone ad choice, the Android back key and the script checker scene. Exchange
 * types a password, presses OK and returns the shop's reply text. Tests that change
 * Engine.Reachability or Engine.Language set them back in finally blocks, so later tests see the
 * defaults again.
 */
using UnityEngine;
using Xunit;
using static HomeTests;
using static TitleTests;

public class ShopConfigTests
{
	static string Exchange(string password)
	{
		Harness.Cmd("set PasswordShop.input_pass " + password);
		Harness.Cmd("press button_ok");
		return Harness.Newest<PasswordShop>().text_mes.text;
	}

	[Fact]
	public void PasswordRules()
	{
		var dir = Harness.NewDir();
		ToMenu(dir, 3);
		Harness.Cmd("click HomeCtr.menuClick 6");
		Assert.Equal("シロだよ暗号屋だよ。", Harness.Newest<PasswordShop>().text_mes.text);
		// Both a prefix of a password and an unknown word are refused; the full word is exchanged
		// once and then reported as already exchanged.
		Assert.Equal("残念。それは暗号じゃないよ。", Exchange("サルダ"));
		Assert.Equal("残念。それは暗号じゃないよ。", Exchange("monkeyyack"));
		Assert.Equal("やったー！\nメダル１枚と交換だよ！", Exchange("サルダウキキ"));
		Assert.Equal("その暗号は交換済みだよ。", Exchange("サルダウキキ"));
		// The card exchange adds a fourth card to the three from ToMenu, while the medal count
		// stays at 1.
		Assert.Equal("やったー！\n[ｶｰﾄﾞ]からっぽ甲冑と交換だよ！", Exchange("トアルロープレ"));
		Assert.Equal((1, 4), (Harness.Gd.medal, Harness.Gd.box.box.Count));
		Harness.Cmd("press button_back");

		// The exchanged list and the items last; English uses the English column.
		ToMenu(dir, 0);
		// Set after the boot, because Boot restores GameData's statics to their first loaded
		// values.
		GameData.english = true;
		Harness.Cmd("click HomeCtr.menuClick 6");
		// This entry was exchanged in its Japanese form in the first visit, so its English column
		// is reported as already exchanged.
		Assert.Equal("That password exchanged.", Exchange("monkeyyack"));
		Assert.Equal("Good!\nExchange 10GP!", Exchange("makeshironow"));
		// The 10 GP are new, while the medal and the four cards from the first visit survived the
		// reboot.
		Assert.Equal((1, 10, 4), (Harness.Gd.medal, Harness.Gd.gp, Harness.Gd.box.box.Count));
	}

	[Fact]
	public void ConfigLanguageVolumesLiteAndPasswordList()
	{
		var dir = Harness.NewDir();
		ToMenu(dir, 0);
		// Setting ango[1] directly makes the list show that entry and ????? for the entries not
		// exchanged.
		Harness.Gd.ango[1] = true;
		Harness.Cmd("click HomeCtr.menuClick 7");
		Assert.StartsWith("?????    サルダウキキ    ?????    ", Harness.Newest<Config>().text_pass.text);
		Harness.Cmd("click Config.click_eng");
		Assert.True(GameData.english);
		Assert.Contains("Config(Clone)/text_back = Back", Harness.Show());
		Assert.DoesNotContain("戻る", Harness.Show());
		Assert.StartsWith("?????    monkeyyack    ", Harness.Newest<Config>().text_pass.text);
		Harness.Cmd("set Config.slider_bgm 0.25");
		Harness.Cmd("set Config.slider_se 0.5");
		var sources = Harness.Gd.gameObject.GetComponents<AudioSource>();
		// BGM is the first AudioSource on the GameData object and SE is the second.
		Assert.Equal((0.25f, 0.5f), (sources[0].volume, sources[1].volume));
		// Lite mode sets the frame rate to 30; after three clicks it is on again, as the reboot
		// check below confirms.
		Harness.Cmd("click Config.click_lite");
		Assert.Equal(30, Application.targetFrameRate);
		Harness.Cmd("click Config.click_lite");
		Harness.Cmd("click Config.click_lite");
		Harness.Cmd("click Config.backButton");
		Assert.Equal("WAIT", State<HomeCtr>());

		Harness.Boot(dir);
		Harness.Frames(2);
		// The volumes, the language and lite mode all come back from the save after a reboot.
		Assert.Equal((0.25f, 0.5f, true, 30), (Harness.Gd.volumeBgm, Harness.Gd.volumeSe, GameData.english, Application.targetFrameRate));
	}

	[Fact]
	public void MedalShopOnIPhoneAndElsewhere()
	{
		ToMenu(Harness.NewDir(), 3, RuntimePlatform.IPhonePlayer);
		Harness.Cmd("click HomeCtr.menuClick 5");
		Assert.True(iPhone.MedalShopOpened);
		Assert.Equal((0, "WAIT"), (Harness.Gd.medal, State<HomeCtr>()));
		// After a purchase of 3 is queued, the next visit to menu 5 credits 3 medals.
		iPhone.SetPurchaseForTest(3);
		Harness.Cmd("click HomeCtr.menuClick 5");
		Assert.Equal(3, Harness.Gd.medal);
		// With no network, menu 5 shows its no-network popup instead of opening the shop.
		Engine.Reachability = NetworkReachability.NotReachable;
		try
		{
			Harness.Cmd("click HomeCtr.menuClick 5");
			Assert.Equal("ネットにつながっていません！", Window());
		}
		finally { Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork; }

		// Android refuses the medal shop with its own text.
		ToMenu(Harness.NewDir(), 3, RuntimePlatform.Android);
		Harness.Cmd("click HomeCtr.menuClick 5");
		Assert.Equal("Androidではメダル屋を利用できません！", Window());
	}

	[Fact]
	public void AdsAlternateOnJapaneseIPhone()
	{
		var dir = Harness.NewDir();
		// The first iPhone boot of a folder shows Nend and no AdMob unit; the next boot of the
		// same folder uses AdMob and stores ad as 1.
		Harness.Boot(dir, platform: RuntimePlatform.IPhonePlayer);
		Harness.Frames(1);
		Assert.NotNull(GameObject.Find("Nend(Clone)"));
		Assert.Null(iPhone.LastAdmobUnitId);
		Harness.Boot(dir, platform: RuntimePlatform.IPhonePlayer);
		Harness.Frames(1);
		Assert.Null(GameObject.Find("Nend(Clone)"));
		Assert.Equal(("YOUR_ADMOB_IPHONE_UNIT_ID", "1"), (iPhone.LastAdmobUnitId, PlayerPrefs.GetString("ad")));

		Engine.Language = SystemLanguage.English;
		try
		{
			// With an English system language, even the first boot of a new folder uses AdMob and
			// stores ad as 0.
			Harness.Boot(Harness.NewDir(), platform: RuntimePlatform.IPhonePlayer);
			Harness.Frames(1);
			Assert.Equal(("YOUR_ADMOB_IPHONE_UNIT_ID", "0"), (iPhone.LastAdmobUnitId, PlayerPrefs.GetString("ad")));
		}
		finally { Engine.Language = SystemLanguage.Japanese; }
	}

	[Fact]
	public void BackKeyQuitsOnAndroidUnlessSaving()
	{
		Harness.Boot(Harness.NewDir(), platform: RuntimePlatform.Android);
		Harness.Frames(2);
		// While saveNow is set, Escape must not quit; once it is cleared, Escape requests a quit.
		GameData.saveNow = true;
		Harness.Cmd("key Escape");
		Assert.False(Engine.QuitRequested);
		GameData.saveNow = false;
		Harness.Cmd("key Escape");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void ScriptCheckerReportsBadCommandsOnly()
	{
		Harness.Boot(Harness.NewDir(), scene: "ScriptChecker");
		Harness.Frames(1);
		var skills = Harness.Gd.lib_skill.data;
		// Skill 2's script gets one command with the wrong argument count and one misspelt
		// command; the checker must log only those, and also the special script's bad argument
		// count.
		skills[2, (int)SkillDLab.Para.SCRIPT] = "Text:a,b;Damage:0,0,5;Damgae:1;+Guard:50;";
		Harness.Gd.lib_spe.data[0, (int)SpecialDLab.Para.SCRIPT] = "++Escape:1";
		Harness.Frames(100);
		Assert.Equal(new[] { "[" + skills[2, (int)SkillDLab.Para.NAME] + "]Damage:パラメータ数違う;Damgae:ｺﾏﾝﾄﾞ名違う,;",
			"[" + Harness.Gd.lib_spe.data[0, (int)SpecialDLab.Para.NAME] + "]++Escape:パラメータ数違う;" }, Engine.Logs);
	}
}
