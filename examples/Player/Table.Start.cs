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
			Listen(UI<Button>("button_nameok", title.nameinput, 0, -100, 200, 60), title, "clickNameOK");
			title.nameinput.SetActive(false);
			Canvas("BannerCanvas");
		});

		// A panel placed on BannerCanvas by GameData.makeWindowOK (a panel, not a canvas of its own:
		// UICanvasSetCamera.only runs before it is parented there).
		Prefab("Prefabs/My/MyWindow", () =>
		{
			var g = new GameObject("MyWindow", typeof(RectTransform));
			((RectTransform)g.transform).sizeDelta = new Vector2(560, 400);
			var w = g.AddComponent<MyWindowCtr>();
			g.AddComponent<Image>();
			w.text_title = UI<Text>("text_title", g, 0, 150, 500, 50);
			w.text_coment = UI<Text>("text_coment", g, 0, 20, 500, 200);
			Listen(UI<Button>("button_ok", g, 0, -140, 200, 70), w, "clickOK");
			return g;
		});
	}
}
