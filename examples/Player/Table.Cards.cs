// The host's part: the card screens. Card draws (Gacha, GachaEf, stars, new), the album (Book),
// card level-up (CardUp, CardWindow, SkillLvUpWindow) and the card list they share (BoxList).
// Layout, screen pixels: the card list's tiles sit at x = 207.5 + 75 * column, y = 860 - 90 * row
// (four columns; the list is drawn at half size so that all 33 cards fit on the screen).
using UnityEngine;
using UnityEngine.UI;

public static partial class Table
{
	static void RegisterCards()
	{
		Size("BoxListBaseCard.cardM", 7);

		Prefab("Prefabs/Home/Gacha", () =>
		{
			var g = Root<GachaCtr>("Gacha");
			g.Box_base = UI<Image>("Box_base", g.gameObject, 0, 100, 300, 300).gameObject;
			g.ButtonSet_gacha = UI("ButtonSet_gacha", g.gameObject, 0, -300, 640, 200);
			// Three buttons in a row at x -200, 0 and 200, 300 below the centre, each calling its
			// named GachaCtr method.
			Listen(UI<Button>("gacha", g.ButtonSet_gacha, -200, 0, 180, 80), g, "gachaClick");
			Listen(UI<Button>("rgacha", g.ButtonSet_gacha, 0, 0, 180, 80), g, "rgachaClick");
			Listen(UI<Button>("return", g.ButtonSet_gacha, 200, 0, 180, 80), g, "returnClick");
			// The drawn card and its OK button start hidden; OK sits at y -350, just under the
			// button row.
			g.getCard = Child("getCard", g.gameObject);
			g.getCard.AddComponent<SpriteRenderer>();
			g.getCard.SetActive(false);
			var ok = UI<Button>("getCard_OK", g.gameObject, 0, -350, 200, 80);
			Listen(ok, g, "getCardOK");
			g.getCard_OK = ok.gameObject;
			g.getCard_OK.SetActive(false);
			// GP and medal counters at y 440, near the top of the 960-tall screen, 150 either side
			// of centre.
			var hud = UI<UIGpAndMedal>("hud", g.gameObject, 0, 440, 640, 60);
			hud.gp = Number("gp", hud.gameObject, -150);
			hud.medal = Number("medal", hud.gameObject, 150);
			return g.gameObject;
		});

		Prefab("Prefabs/Home/parts/GachaEf", () =>
		{
			var ef = new GameObject("GachaEf").AddComponent<CardGetEf>();
			// Both box sprites are children of boxbase, so the shake and shrink effects on boxbase
			// act on whichever box shows; all three effects are added disabled.
			ef.boxbase = Child("boxbase", ef.gameObject);
			ef.ef_shake = ef.boxbase.AddComponent<GOEffectShake>();
			ef.ef_shake.enabled = false;
			ef.ef_lost = ef.boxbase.AddComponent<GOEffectSmallLost>();
			ef.ef_lost.enabled = false;
			ef.box_normal = CardsSprite("box_normal", ef.boxbase).gameObject;
			ef.box_rare = CardsSprite("box_rare", ef.boxbase).gameObject;
			// The character sprite and the particles are children of the card, so they move with
			// it.
			ef.card = CardsSprite("card", ef.gameObject).gameObject;
			ef.ef_rotate = ef.card.AddComponent<GOEffectRotate>();
			ef.ef_rotate.enabled = false;
			ef.spriteren = Child("chara", ef.card).AddComponent<SpriteRenderer>();
			ef.particle = Child("particle", ef.card).AddComponent<ParticleSystem>();
			return ef.gameObject;
		});

		Prefab("Prefabs/Home/parts/stars", () =>
		{
			var s = new GameObject("stars").AddComponent<Star>();
			s.baseObject = CardsSprite("star", s.gameObject).gameObject;
			return s.gameObject;
		});

		// With a null parent CardsSprite makes a new root, so this prefab is the sprite object
		// itself.
		Prefab("Prefabs/Home/parts/new", () => CardsSprite("new", null).gameObject);

		Prefab("Prefabs/Home/BoxList", () => CardsBoxList(null).gameObject);

		Prefab("Prefabs/Home/Book", () =>
		{
			var book = Root<Book>("Book");
			// The prefab's own root serves as its canvas, and the card list is parented into it.
			book.canvas = book.gameObject;
			book.text_cardcomp = UI<Text>("text_cardcomp", book.gameObject, -200, 440, 200, 50);
			book.boxctr = CardsBoxList(book.gameObject);
			Listen(UI<Button>("back", book.gameObject, -240, -440, 140, 60), book, "backButton");
			return book.gameObject;
		});

		Prefab("Prefabs/Home/CardUp", () =>
		{
			var up = Root<CardUpCtr>("CardUp");
			up.canvas = up.gameObject;
			up.boxctr = CardsBoxList(up.gameObject);
			Listen(UI<Button>("back", up.gameObject, -240, -440, 140, 60), up, "backButton");
			return up.gameObject;
		});

		Prefab("Prefabs/Home/CardWindow", () =>
		{
			var cw = Root<CardWindow>("CardWindow");
			// The whole window is a Button, so a click anywhere on it calls clickAll.
			var win = cw.window = UI<Image>("window", cw.gameObject, 0, 0, 600, 900).gameObject;
			Listen(win.AddComponent<Button>(), cw, "clickAll");
			cw.star = UI<UIStar>("star", win, 0, 400, 300, 40);
			cw.star.stars = new Image[6];
			// Six stars 50 apart: x -125, -75, -25, 25, 75, 125.
			for (int i = 0; i < 6; i++) cw.star.stars[i] = UI<Image>("star" + i, cw.star.gameObject, -125 + 50 * i, 0, 40, 40);
			cw.chara = UI<Image>("chara", win, 0, 250, 240, 240);
			cw.text_name = UI<Text>("text_name", win, -50, 100, 400, 40);
			cw.text_num = UI<Text>("text_num", win, 220, 100, 100, 40);
			cw.para = UI("para", win, 0, -200, 600, 460);
			cw.text_description = UI<Text>("text_description", cw.para, 0, 160, 560, 100);
			cw.text_para = UI<Text>("text_para", cw.para, 0, 60, 560, 80);
			// The three level buttons sit at x -190, 0 and 190; their lv and num texts go straight
			// into the CardWindow fields through out.
			cw.button_card = CardsLvButton("button_card", cw.para, -190, cw, "clickLvup", out cw.button_card_lv, out cw.button_card_num);
			cw.button_pen = CardsLvButton("button_pen", cw.para, 0, cw, "clickPenzo", out cw.button_pen_lv, out cw.button_pen_num);
			cw.button_ao = CardsLvButton("button_ao", cw.para, 190, cw, "clickAo", out cw.button_ao_lv, out cw.button_ao_num);
			cw.skillAndSpe = UI("skillAndSpe", win, 0, -200, 600, 460);
			cw.skillButton = new CardWindowSkillButton[10];
			cw.speButton = new CardWindowSkillButton[10];
			// Ten rows per column from y 200 down to 200 - 36 * 9 = -124, skill rows at x -150 and
			// spe rows at x 150.
			for (int i = 0; i < 10; i++) cw.skillButton[i] = CardsSkillButton("skill" + i, cw.skillAndSpe, -150, 200 - 36 * i);
			for (int i = 0; i < 10; i++) cw.speButton[i] = CardsSkillButton("spe" + i, cw.skillAndSpe, 150, 200 - 36 * i);
			cw.skillAndSpeDescription = UI<Text>("skillAndSpeDescription", cw.skillAndSpe, 0, -190, 560, 60);
			// skillAndSpe takes the same rectangle as para and starts hidden, so only para shows
			// at first.
			cw.skillAndSpe.SetActive(false);
			cw.eflvup = CardsEfLvUp(win);
			return cw.gameObject;
		});

		Prefab("Prefabs/home/SkillLvUpWindow", () =>
		{
			var s = Root<SkillLvUpWindow>("SkillLvUpWindow");
			s.line = UI<Image>("line", s.gameObject, 0, 0, 560, 460).gameObject;
			s.title = UI("title", s.line, 0, 180, 500, 60);
			s.text_title = UI<Text>("text_title", s.title, 0, 0, 500, 60);
			s.result = UI("result", s.line, 0, 90, 500, 60);
			s.text_result = UI<Text>("text_result", s.result, 0, 0, 500, 60);
			s.button = new GameObject[3];
			s.button_per = new Text[3];
			s.button_num = new Text[3];
			for (int i = 0; i < 3; i++)
			{
				// Three boxes at x -180, 0 and 180, each with its per text 20 above and its num
				// text 20 below the centre.
				s.button[i] = UI<Image>("button" + i, s.line, -180 + 180 * i, -80, 160, 120).gameObject;
				s.button_per[i] = UI<Text>("per", s.button[i], 0, 20, 150, 40);
				s.button_num[i] = UI<Text>("num", s.button[i], 0, -20, 150, 40);
			}
			Listen(UI<Button>("close", s.line, 0, -190, 200, 60), s, "clickClose");
			s.eflvup = CardsEfLvUp(s.gameObject);
			return s.gameObject;
		});
	}

	/// <summary>The card list: a root at the world origin (DeckCustom puts it there) holding its own
	/// screen canvas, the sort button, the list area and the template tile.</summary>
	static BoxListCtr CardsBoxList(GameObject parent)
	{
		var root = new GameObject("BoxList");
		if (parent != null)
		{
			// SetParent with false keeps the local values, and the world position is then forced
			// to zero, so the list sits at the world origin wherever its parent is.
			root.transform.SetParent(parent.transform, false);
			root.transform.position = Vector3.zero;
		}
		var ctr = root.AddComponent<BoxListCtr>();
		var canvas = Canvas("canvas");
		canvas.transform.SetParent(root.transform, false);
		ctr.sortButtonOb = UI<Image>("sortButtonOb", canvas, 240, 440, 140, 50).gameObject;
		Listen(ctr.sortButtonOb.AddComponent<Button>(), ctr, "sortClick");
		ctr.sortButtonOb.tag = "BoxSortButton";
		ctr.sortButton = UI<Text>("sortButton", ctr.sortButtonOb, 0, 0, 140, 50);
		ctr.baseImg = UI<Image>("baseImg", canvas, 0, 380, 600, 180);
		// At half scale the first tile's x -225 in baseImg space is -112.5 on the canvas, screen x
		// 320 - 112.5 = 207.5, and baseImg's y 380 is screen y 480 + 380 = 860, the first column
		// and row.
		ctr.baseImg.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		var tile = ctr.baseCard = UI<Image>("baseCard", ctr.baseImg.gameObject, -225, 0, 140, 170).gameObject;
		tile.tag = "BoxCard";
		ctr.baseCardRect = (RectTransform)tile.transform;
		var bc = ctr.boxlistbcard = tile.AddComponent<BoxListBaseCard>();
		bc.cardbase = Child("cardbase", tile);
		bc.cardbase.AddComponent<SpriteRenderer>();
		bc.img = UI<Image>("img", tile, 0, 15, 120, 120);
		bc.lvObject = UI("lvObject", tile, -35, -65, 70, 30);
		bc.lv = UI<Text>("lv", bc.lvObject, 0, 0, 70, 30);
		bc.numObject = UI("numObject", tile, 35, -65, 70, 30);
		bc.cardnum = UI<Text>("cardnum", bc.numObject, 0, 0, 70, 30);
		return ctr;
	}

	static SpriteRenderer CardsSprite(string name, GameObject parent)
	{
		var g = parent == null ? new GameObject(name) : Child(name, parent);
		var sr = g.AddComponent<SpriteRenderer>();
		// The sprite is loaded from Resources under blank/ plus the object's name; Resources.Load
		// gives null when no such asset exists.
		sr.sprite = Resources.Load<Sprite>("blank/" + name);
		return sr;
	}

	static GameObject CardsLvButton(string name, GameObject parent, float x, Component target, string method, out Text lv, out Text num)
	{
		// Every level button sits 120 below its parent's centre, with lv 20 above and num 20 below
		// its middle.
		var button = UI<Button>(name, parent, x, -120, 170, 110);
		Listen(button, target, method);
		var b = button.gameObject;
		lv = UI<Text>("lv", b, 0, 20, 160, 40);
		num = UI<Text>("num", b, 0, -20, 160, 40);
		return b;
	}

	/// <summary>A skill or ability slot; the code adds the listener to its Button (press skill0).</summary>
	static CardWindowSkillButton CardsSkillButton(string name, GameObject parent, float x, float y)
	{
		var image = UI<Image>(name, parent, x, y, 280, 32);
		var sb = image.gameObject.AddComponent<CardWindowSkillButton>();
		sb.image = image;
		// This Button is added without Listen.
		sb.button = image.gameObject.AddComponent<Button>();
		sb.name = UI<Text>("name", image.gameObject, -40, 0, 200, 32);
		sb.lv = UI<Text>("lv", image.gameObject, 100, 0, 80, 32);
		return sb;
	}

	static EfLvUp CardsEfLvUp(GameObject parent)
	{
		var g = UI("eflvup", parent, 0, 0, 400, 400);
		// An Animator sits beside EfLvUp, and the effect object starts hidden.
		g.AddComponent<Animator>();
		var ef = g.AddComponent<EfLvUp>();
		g.SetActive(false);
		return ef;
	}
}
