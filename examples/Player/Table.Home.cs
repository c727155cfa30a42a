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
			home.infoIcon.SetActive(false);
			return home.gameObject;
		});
	}
}
