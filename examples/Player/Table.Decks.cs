// The host's part: deck editing (DeckCustom, DeckDetail) and the deck list parts that the battle
// menus share (DeckSelect, Parts/Deckbar).
using UnityEngine;
using UnityEngine.UI;

public static partial class Table
{
	static void RegisterDecks()
	{
		// Each count matches a three-entry array built in this method.
		Size("DeckBar.face", 3);
		Size("DeckDetail.sprites", 3);
		Size("DeckDetail.text_para", 3);
		Size("DeckDetail.button_c", 3);

		Prefab("Prefabs/Home/Parts/Deckbar", () =>
		{
			// The bar's root holds its RectTransform and Image, and the whole bar is one Button;
			// the three faces sit at x -200, -70 and 60.
			var g = new GameObject("Deckbar", typeof(RectTransform), typeof(Image));
			((RectTransform)g.transform).sizeDelta = new Vector2(600, 150);
			var bar = g.AddComponent<DeckBar>();
			bar.button = g.AddComponent<Button>();
			bar.text_name = UI<Text>("text_name", g, -150, 50, 280, 40);
			bar.netearth = UI("netearth", g, 260, 50, 40, 40);
			// The earth icon's sprite comes from Resources under blank/netearth.
			bar.netearth.AddComponent<Image>().sprite = Resources.Load<Sprite>("blank/netearth");
			bar.face = new Image[3];
			for (int i = 0; i < 3; i++) bar.face[i] = UI<Image>("face" + i, g, -200 + 130 * i, -15, 110, 110);
			return g;
		});

		Prefab("Prefabs/Home/DeckCustom", () =>
		{
			var custom = Root<DeckCustom>("DeckCustom");
			custom.canvas = UI("canvas", custom.gameObject, 0, 0, 640, 960);
			// The deck list goes inside the full-screen canvas child, not onto the prefab root.
			custom.deckselect = DeckSelectPart(custom.canvas);
			custom.deckselectOb = custom.deckselect.gameObject;
			return custom.gameObject;
		});

		Prefab("Prefabs/Home/DeckDetail", () =>
		{
			var detail = Root<DeckDetail>("DeckDetail");
			var g = detail.gameObject;
			detail.input_deckname = UI<InputField>("input_deckname", g, -80, 400, 400, 60);
			detail.toggle_net = UI<Toggle>("toggle_net", g, 220, 400, 120, 60);
			detail.button_back = UI<Button>("button_back", g, 0, -420, 200, 80);
			detail.sprites = new SpriteRenderer[3];
			detail.text_para = new Text[3];
			detail.button_c = new Button[3];
			for (int i = 0; i < 3; i++)
			{
				// Three slots at y 230, 20 and -190, 210 apart; each slot is itself the Button,
				// with an Image added after it.
				var slot = UI("chara" + i, g, 0, 230 - 210 * i, 600, 200);
				detail.sprites[i] = UI<SpriteRenderer>("sprite", slot, -180, 0, 200, 200);
				detail.text_para[i] = UI<Text>("text_para", slot, 120, 0, 340, 200);
				detail.button_c[i] = slot.AddComponent<Button>();
				slot.AddComponent<Image>();
			}
			return g;
		});
	}

	/// <summary>The deck list: DeckSelect clones one Parts/Deckbar per deck into itself.</summary>
	static DeckSelect DeckSelectPart(GameObject parent)
	{
		// A full-screen list with a back button 420 below centre; no deck bars are made here.
		var select = UI<DeckSelect>("deckselect", parent, 0, 0, 640, 960);
		select.button_back = UI<Button>("button_back", select.gameObject, 0, -420, 200, 80);
		return select;
	}
}
