/*
 * Tests the title screen's account flow against the in-process game server: name entry on first
 * start, login with a stored account, name rules, offline start, the debug reset and the CgiTest
 * scene. State reads a screen's private scene enum by reflection and returns "" when that screen
 * isn't loaded, so Until predicates can poll it before the scene appears. Window returns the text
 * of the first popup found, or null. EnterName waits until name entry shows its input, types and
 * confirms the name, then waits until the title leaves NAMEWAIT.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class TitleTests
{
	internal static T One<T>() where T : Object => Object.FindObjectsOfType<T>().FirstOrDefault();

	/// <summary>A private "scene" enum of a screen script, as text.</summary>
	internal static string State<T>() where T : Component
	{
		var c = One<T>();
		return c == null ? "" : typeof(T).GetField("scene", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c).ToString();
	}

	internal static string Window() => One<MyWindowCtr>()?.text_coment.text;

	/// <summary>
	/// The account cache file in the temporary cache path, which brings the account back when the
	/// save pref is gone.
	/// </summary>
	static string CachePath() => Path.Combine(Application.temporaryCachePath, "temp12576.dat");

	static void EnterName(string name)
	{
		Assert.True(Harness.Until(() => State<TitleCtr>() == "NAMEENTRY" && Harness.Newest<TitleCtr>().nameinput.activeSelf));
		Harness.Cmd("set TitleCtr.input_name " + name);
		Harness.Cmd("click TitleCtr.clickNameOK");
		Assert.True(Harness.Until(() => State<TitleCtr>() != "NAMEWAIT"));
	}

	/// <summary>
	/// Random names keep separate runs from colliding on the server's taken-name check.
	/// </summary>
	static string NewName() => "P" + Guid.NewGuid().ToString("N").Substring(0, 8);

	[Fact]
	public void FirstStartMakesAccountTakesNameAndCacheBringsItBack()
	{
		var dir = Harness.NewDir();
		Harness.Boot(dir, withServer: true);
		var name = NewName();
		EnterName(name);
		Assert.True(CGIctr.loginOK);
		Assert.Equal("WAIT", State<TitleCtr>());
		Assert.Equal(name, GameData.playerName);
		var id = Harness.Gd.userID;
		Assert.True(id.Length > 1 && Harness.Gd.passCode.Length > 0 && File.Exists(CachePath()));
		// The cache file must not contain the user id as plain text.
		Assert.DoesNotContain(id, File.ReadAllText(CachePath()));

		// A later start logs in with the stored account and asks no name.
		Harness.Boot(dir, withServer: true);
		Assert.True(Harness.Until(() => State<TitleCtr>() == "WAIT"));
		Assert.True(CGIctr.loginOK);
		Assert.Equal(id, Harness.Gd.userID);

		// With the save pref wiped, the cache file gives the same account back.
		PlayerPrefs.DeleteKey(Harness.Gd.savePath);
		Harness.Boot(dir, withServer: true);
		Assert.True(Harness.Until(() => CGIctr.loginOK));
		Assert.Equal(id, Harness.Gd.userID);
	}

	[Fact]
	public void TakenEmptyAndLongNames()
	{
		var name = NewName();
		Harness.Boot(Harness.NewDir(), withServer: true);
		EnterName(name);
		// A second new folder asks for a name that is already taken: the state stays NAMEENTRY, a
		// popup explains why and no player name is set.
		Harness.Boot(Harness.NewDir(), withServer: true);
		EnterName(name);
		Assert.Equal("NAMEENTRY", State<TitleCtr>());
		Assert.StartsWith("この名前は他のプレーヤーが使っています", Window());
		Assert.Equal("", GameData.playerName);
		Harness.Cmd("click MyWindowCtr.clickOK");

		// set with no value empties the input; confirming it stays in NAMEENTRY and plays the
		// cancel sound on the second AudioSource.
		Harness.Cmd("set TitleCtr.input_name");
		Harness.Cmd("click TitleCtr.clickNameOK");
		Assert.Equal("NAMEENTRY", State<TitleCtr>());
		Assert.Equal("sound/se/cancel", Harness.Gd.gameObject.GetComponents<AudioSource>()[1].lastOneShot?.name);

		// 12 full-width letters are 24 bytes: cut to 10 (20 bytes).
		EnterName("あいうえおかきくけこさし");
		Assert.Equal("あいうえおかきくけこ", GameData.playerName);
	}

	[Fact]
	public void OfflineTitleWaitsAndHomeOpens()
	{
		Harness.Boot(Harness.NewDir());
		Assert.True(Harness.Until(() => State<TitleCtr>() == "WAIT" && !MyFade.isActive()));
		// Offline, the name input stays hidden and a click on the title loads the Home scene.
		Assert.False(Harness.Newest<TitleCtr>().nameinput.activeSelf);
		Harness.Cmd("click TitleCtr.titleClick");
		Assert.True(Harness.Until(() => One<HomeCtr>() != null));
		Assert.Equal("Home", Application.loadedLevelName);
	}

	[Fact]
	public void TwentiethDebugClickDeletesCacheAndSave()
	{
		var dir = Harness.NewDir();
		Harness.Boot(dir, withServer: true);
		Assert.True(Harness.Until(() => File.Exists(CachePath()) && State<TitleCtr>() == "NAMEENTRY"));
		var t = Harness.Newest<TitleCtr>();
		// Nineteen debug clicks leave the cache in place; the twentieth deletes the cache file and
		// the save pref and shows a popup.
		for (int i = 0; i < 19; i++) t.debugClick();
		Assert.True(File.Exists(CachePath()));
		t.debugClick();
		Assert.False(File.Exists(CachePath()) || PlayerPrefs.HasKey(Harness.Gd.savePath));
		Assert.Equal("オニギリころころ…", Window());
	}

	[Fact]
	public void CgiTestLogsInOnMousePress()
	{
		Harness.Boot(Harness.NewDir(), withServer: true, scene: "CgiTest");
		// In the CgiTest scene, a mouse press starts the login, which must log completion with the
		// user id.
		Harness.Cmd("tap 320 480");
		Assert.True(Harness.Until(() => Engine.Logs.Contains("ログイン完了！！" + Harness.Gd.userID) && CGIctr.loginOK));
	}
}
