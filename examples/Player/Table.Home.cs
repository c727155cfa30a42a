// The host's part: the Home scene and the Home screen prefab.
using UnityEngine;
using UnityEngine.UI;

public static partial class Table
{
	static void RegisterHome()
	{
		Scene("Home", () =>
		{
			Object.Instantiate(Resources.Load("Prefabs/Home/Home"));
			Canvas("BannerCanvas");
		});

		Prefab("Prefabs/Home/Home", () =>
		{
			var home = Root<HomeCtr>("Home");
			home.canvas = UI("canvas", home.gameObject, 0, 0, 640, 960);
			home.text_netBattleNokoriNum = UI<Text>("text_netBattleNokoriNum", home.canvas, 200, -100, 160, 40);
			home.infoIcon = UI("infoIcon", home.canvas, 250, 300, 40, 40);
			home.infoIcon.AddComponent<Image>().sprite = Resources.Load<Sprite>("blank/infoIcon");
			home.infoIcon.SetActive(false);
			// The title logo, which the title button passes to HomeCtr.titleClick to shrink away.
			UI<Image>("title", home.canvas, 0, 300, 400, 120).sprite = Resources.Load<Sprite>("blank/title");
			var hud = UI<UIGpAndMedal>("gpAndMedal", home.canvas, 0, 440, 640, 40);
			hud.gp = Number("gp", hud.gameObject, -150);
			hud.medal = Number("medal", hud.gameObject, 150);
			return home.gameObject;
		});
	}

	/// <summary>A number drawn with image digits cloned from its hidden child "base".</summary>
	static MyUIImageNum Number(string name, GameObject parent, float x)
	{
		var n = UI<MyUIImageNum>(name, parent, x, 0, 200, 40);
		n.num = 0;
		n.baseImageGO = UI("base", n.gameObject, -80, 0, 14, 24);
		n.baseImageGO.AddComponent<Image>();
		return n;
	}
}
