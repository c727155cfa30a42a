// The host's part: the debug scenes CgiTest and ScriptChecker, each with the GameData object.
using UnityEngine;

public static partial class Table
{
	static void RegisterDebug()
	{
		Scene("CgiTest", () =>
		{
			GameDataObject();
			new GameObject("cgitest").AddComponent<cgitest>();
		});

		Scene("ScriptChecker", () =>
		{
			var gd = GameDataObject();
			new GameObject("ScriptChecker").AddComponent<ScriptChecker>().gd = gd;
		});
	}

	static GameData GameDataObject()
	{
		var g = new GameObject("GameData");
		g.AddComponent<GameMain>();
		return g.AddComponent<GameData>();
	}
}
