// The host's part: the Home menu's own screens (Help, Config, PasswordShop) and the Nend ad prefab.
using UnityEngine;
using UnityEngine.UI;

public static partial class Table
{
	/// <summary>
	/// Runs once, from Table's static constructor, which invokes every static non-public Table
	/// method whose name starts with Register. Each Prefab call here only stores a builder under
	/// its lower-cased path; Table.Prefab runs it on request, and Fill then supplies blank objects
	/// for unset references.
	/// </summary>
	static void RegisterScreens()
	{
		// Placed by HomeCtr.help under Home's canvas; Help.Start shows one page.
		Prefab("Prefabs/Home/Help", () =>
		{
			// Help's root is a plain 600x900 RectTransform rather than a Root canvas, so its place
			// comes from whatever canvas it is parented under.
			var g = new GameObject("Help", typeof(RectTransform));
			((RectTransform)g.transform).sizeDelta = new Vector2(600, 900);
			var help = g.AddComponent<Help>();
			// Both language pages share one centre and size, so they overlap and only the active
			// one is seen.
			help.ob_jap = UI<Text>("ob_jap", g, 0, 0, 600, 900).gameObject;
			help.ob_jap.GetComponent<Text>().text = "ヘルプ";
			help.ob_en = UI<Text>("ob_en", g, 0, 0, 600, 900).gameObject;
			help.ob_en.GetComponent<Text>().text = "Help";
			help.ob_jap.SetActive(false);
			help.ob_en.SetActive(false);
			return g;
		});

		Prefab("Prefabs/Home/Config", () =>
		{
			var c = Root<Config>("Config");
			var g = c.gameObject;
			// Each label is a 400x40 Text at x 0 carrying both strings. The array runs top to
			// bottom, from the title at y 400 to Back at -400.
			c.jpen = new[] {
				Label(g, "text_title", 400, "設定", "Config"),
				Label(g, "text_language", 300, "言語", "Language"),
				Label(g, "text_bgm", 150, "BGM音量", "BGM volume"),
				Label(g, "text_se", 50, "効果音音量", "SE volume"),
				Label(g, "text_lite", -50, "軽量モード", "Lite mode"),
				Label(g, "text_passtitle", -150, "入手した暗号", "Passwords"),
				Label(g, "text_back", -400, "戻る", "Back"),
			};
			// The fields keep the Image that Clickable adds to each button, not the Button; the
			// click goes to the named Config method.
			c.button_jap_color = Clickable<Image>(g, "button_jap", -120, 250, c, "click_jap");
			c.button_eng_color = Clickable<Image>(g, "button_eng", 120, 250, c, "click_eng");
			c.slider_bgm = UI<Slider>("slider_bgm", g, 0, 110, 400, 30);
			Listen(c.slider_bgm, c, "changeBgm");
			c.slider_se = UI<Slider>("slider_se", g, 0, 10, 400, 30);
			Listen(c.slider_se, c, "changeSe");
			c.button_lite_color = Clickable<Image>(g, "button_lite", 0, -90, c, "click_lite");
			c.text_pass = UI<Text>("text_pass", g, 0, -250, 600, 160);
			Clickable<Image>(g, "button_back", 0, -400, c, "backButton");
			return g;
		});

		Prefab("Prefabs/Home/PasswordShop", () =>
		{
			var p = Root<PasswordShop>("PasswordShop");
			var g = p.gameObject;
			p.text_mes = UI<Text>("text_mes", g, 0, 250, 560, 120);
			p.input_pass = UI<InputField>("input_pass", g, 0, 0, 500, 70);
			Clickable<Image>(g, "button_ok", 0, -120, p, "buttonOK");
			Clickable<Image>(g, "button_back", 0, -400, p, "backButton");
			return g;
		});

		// The ad network's banner prefab (AdBanner instantiates it on Japanese iPhones); blank here.
		Prefab("Nend", () => new GameObject("Nend"));
	}

	static UITextJpOrEn Label(GameObject parent, string name, float y, string japanese, string english)
	{
		var t = UI<Text>(name, parent, 0, y, 400, 40).gameObject.AddComponent<UITextJpOrEn>();
		t.japanese = japanese;
		t.english = english;
		return t;
	}

	/// <summary>A button whose OnClick calls the script's method, with the graphic T on it.</summary>
	static T Clickable<T>(GameObject parent, string name, float x, float y, Component target, string method) where T : Graphic
	{
		// Every button is 200x60; only the position differs.
		var b = UI<Button>(name, parent, x, y, 200, 60);
		Listen(b, target, method);
		return b.gameObject.AddComponent<T>();
	}
}
