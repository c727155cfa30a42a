// The host's part: the Init and Title scenes, the banner canvas and the OK window.
using UnityEngine;
using UnityEngine.UI;

public static partial class Table
{
	static void RegisterStart()
	{
		Scene("Init", () =>
		{
			var gd = new GameObject("GameData");
			gd.AddComponent<GameData>();
			gd.AddComponent<GameMain>();
			new GameObject("InitCtr").AddComponent<InitCtr>();
			Canvas("BannerCanvas");
		});

		Scene("Title", () =>
		{
			var canvas = Canvas("Canvas");
			var title = canvas.AddComponent<TitleCtr>();
			title.version = UI<Text>("version", canvas, 0, -400, 300, 40);
			title.nameinput = UI("nameinput", canvas, 0, 0, 600, 300);
			title.input_name = UI<InputField>("input_name", title.nameinput, 0, 0, 400, 60);
			title.nameinput.SetActive(false);
			Canvas("BannerCanvas");
		});

		Prefab("Prefabs/My/MyWindow", () =>
		{
			var w = Root<MyWindowCtr>("MyWindow");
			Fill(w.gameObject);
			return w.gameObject;
		});
	}
}
