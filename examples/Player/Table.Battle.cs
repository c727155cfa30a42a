// The host's part: the Battle scene, the battle menu prefab, the target icon and the particles.
// Battle taps are read through MyCamera against fixed rectangles (640x960, origin top-left): party
// faces at x 10+210i, y 723..953; enemies in y 230..720 (slot 3 middle, 4 left, 5 right).
using UnityEngine;
using UnityEngine.UI;

public static partial class Table
{
	/// <summary>
	/// The Size counts match the arrays built below: three per enemy and party slot, and six target
	/// positions, 0 to 2 for the party and 3 to 5 for the enemies.
	/// </summary>
	static void RegisterBattle()
	{
		Size("BattleCtr.GOBack", 3);
		Size("BattleCtr.GOenemy", 3);
		Size("BattleCtr.GOenemyP", 3);
		Size("BattleCtr.pFace", 3);
		Size("BattleCtr.epCtr", 3);
		Size("BattleCtr.TraTargetsPos", 6);

		Scene("Battle", () =>
		{
			var canvas = Canvas("Canvas");
			var bc = canvas.AddComponent<BattleCtr>();
			bc.GOcanvas = canvas;
			bc.GOBack = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				// Three full-screen backgrounds, all hidden at start.
				bc.GOBack[i] = UI("back" + i, canvas, 0, 0, 640, 960);
				bc.GOBack[i].SetActive(false);
			}

			// Enemies: index 0 sits in the middle slot, 1 on the left, 2 on the right.
			float[] ex = { 320, 100, 540 };
			bc.GOenemy = new GameObject[3];
			bc.GOenemyP = new GameObject[3];
			bc.epCtr = new EnemyParaCtr[3];
			bc.TraTargetsPos = new RectTransform[6];
			for (int i = 0; i < 3; i++)
			{
				// Screen coordinates become canvas-centre ones: x 320, 100, 540 give 0, -220, 220,
				// and screen y 475 gives 480 - 475 = 5, so the 490-tall body spans screen y 230 to
				// 720, the enemy tap rectangle.
				var enemy = UI("enemy" + i, canvas, ex[i] - 320, 480 - 475, 200, 490);
				enemy.AddComponent<EnemyCtr>().spriter = enemy.AddComponent<SpriteRenderer>();
				enemy.SetActive(false);
				bc.GOenemy[i] = enemy;

				// Each enemy's level, HP and state panel sits at screen y 250, above its body, and
				// starts hidden like the body.
				var para = UI("enemyPara" + i, canvas, ex[i] - 320, 480 - 250, 200, 40);
				var ep = para.AddComponent<EnemyParaCtr>();
				ep.hp = BattleHp("hp", para, 0, 0);
				ep.lv = BattleNum("lv", para, -80, 0);
				ep.vib = para.AddComponent<GOEffectVibration>();
				ep.vib.enabled = false;
				ep.badStateObject = UI("badState", para, 80, 0, 40, 40);
				ep.badStateAnime = ep.badStateObject.AddComponent<UIImageEffectAnime>();
				ep.badStateAnime.image = ep.badStateObject.AddComponent<Image>();
				ep.badStateObject.SetActive(false);
				ep.upObject = UI("up", para, 60, 20, 20, 20);
				ep.upObject.SetActive(false);
				ep.downObject = UI("down", para, 60, -20, 20, 20);
				ep.downObject.SetActive(false);
				para.SetActive(false);
				bc.GOenemyP[i] = para;
				bc.epCtr[i] = ep;

				// Enemy target points share the body centres; entries 0 to 2 come from the party
				// loop, so the array is full only after both loops.
				bc.TraTargetsPos[3 + i] = (RectTransform)UI("targetPos" + (3 + i), canvas, ex[i] - 320, 480 - 475, 10, 10).transform;
			}

			// Party face plates along the bottom.
			bc.pFace = new PlayerFaceCtr[3];
			for (int i = 0; i < 3; i++)
			{
				// For i = 0, x = 110 - 320 = -210, so the 200-wide plate covers screen x 10 to
				// 210, and y = 480 - 838 = -358 puts the 230-tall plate at screen y 723 to 953;
				// each further plate is 210 to the right.
				float x = 110 + 210 * i - 320, y = 480 - 838;
				var face = UI("face" + i, canvas, x, y, 200, 230);
				var pf = face.AddComponent<PlayerFaceCtr>();
				pf.faceImg = UI<Image>("faceImg", face, 0, 30, 200, 170);
				pf.faceSet = face.AddComponent<GOEffectVibration>();
				pf.faceSet.enabled = false;
				pf.faceSetWhite = UI("white", face, 0, 0, 200, 230);
				pf.faceSetWhite.SetActive(false);
				pf.nameText = UI<Text>("name", face, 0, 95, 200, 30);
				pf.lv = BattleNum("lv", face, -60, 60);
				pf.hp = BattleHp("hp", face, 0, -70);
				pf.sp = BattleHp("sp", face, 0, -100);
				pf.badStateObject = UI("badState", face, 70, 60, 40, 40);
				pf.badStateAnime = pf.badStateObject.AddComponent<UIImageEffectAnime>();
				pf.badStateAnime.image = pf.badStateObject.AddComponent<Image>();
				pf.badStateObject.SetActive(false);
				pf.upObject = UI("up", face, 80, 0, 20, 20);
				pf.upObject.SetActive(false);
				pf.downObject = UI("down", face, 80, -20, 20, 20);
				pf.downObject.SetActive(false);
				bc.pFace[i] = pf;
				bc.TraTargetsPos[i] = (RectTransform)UI("targetPos" + i, canvas, x, y, 10, 10).transform;
			}

			// The message window (a tap advances) above the face plates.
			var window = UI("text", canvas, 0, 480 - 650, 640, 140);
			bc.text = window.AddComponent<WindowTextCtr>();
			bc.text.text = new Text[3];
			for (int i = 0; i < 3; i++) bc.text.text[i] = UI<Text>("line" + i, window, 0, 40 - 40 * i, 600, 36);
			bc.text.okuri = UI("okuri", window, 290, -50, 20, 20);

			// The skill bar over the face plates: SkillBar clones baseButton into the bar.
			var skillbarOb = UI("skillbar", canvas, 0, 480 - 840, 640, 240);
			var sb = skillbarOb.AddComponent<SkillBar>();
			sb.bc = bc;
			sb.skillBar = skillbarOb;
			// The bar's RectTransform and object are both handed to SkillBar; the hidden
			// baseButton starts at the bar's left, x -272.
			var bar = UI("bar", skillbarOb, 0, 30, 640, 120);
			sb.barimage = (RectTransform)bar.transform;
			sb.barForButtonDel = bar;
			var baseButton = UI("baseButton", bar, -272, 0, 90, 90);
			var button = baseButton.AddComponent<SkillButton>();
			button.image = baseButton.AddComponent<Image>();
			// Clicking the button calls SkillButton's click method through the added listener
			// component.
			Listen(baseButton.AddComponent<Button>(), button, "click");
			button.skillbar = sb;
			button.white = UI("white", baseButton, 0, 0, 90, 90);
			button.white.SetActive(false);
			baseButton.SetActive(false);
			sb.baseButton = baseButton;
			sb.baseButtonRectTrans = (RectTransform)baseButton.transform;
			sb.text = UI<Text>("text", skillbarOb, 0, -80, 600, 40);
			bc.skillbar = sb;
			bc.GOskillBar = skillbarOb;
			// The skill bar covers screen y 720 to 960, over the face plates, and starts hidden.
			skillbarOb.SetActive(false);

			Canvas("BannerCanvas");
		});

		Prefab("Prefabs/Home/Battle", () =>
		{
			var battle = Root<Battle>("Battle");
			// The battle menu reuses the deck list part under its own root.
			battle.deckselect = DeckSelectPart(battle.gameObject);
			return battle.gameObject;
		});

		Prefab("Prefabs/TargetIcon", () =>
		{
			// The icon's Image is on the root, 120 by 120; GOEffectBigLost is added disabled while
			// GOEffectBigSmall is left enabled.
			var g = new GameObject("TargetIcon", typeof(RectTransform), typeof(Image));
			((RectTransform)g.transform).sizeDelta = new Vector2(120, 120);
			var icon = g.AddComponent<TargetIcon>();
			icon.efbigsmall = g.AddComponent<GOEffectBigSmall>();
			icon.efbiglost = g.AddComponent<GOEffectBigLost>();
			icon.efbiglost.enabled = false;
			return g;
		});

		// foreach gives each pass its own name variable, so each of the four builders names its
		// object after its own entry.
		foreach (var name in new[] { "up", "down", "recover", "recover2" })
			Prefab("Prefabs/Particle/Particle_" + name, () =>
			{
				var g = new GameObject("Particle_" + name, typeof(Priority));
				// The ParticleSystem and its renderer sit on a child, not on the Priority root.
				Child("particle", g).AddComponent<ParticleSystem>().gameObject.AddComponent<ParticleSystemRenderer>();
				return g;
			});
	}

	static MyUIImageNum BattleNum(string name, GameObject parent, float x, float y)
	{
		var n = Number(name, parent, x);
		// Number places the number at (x, 0), so the local position is set again here to add y.
		n.transform.localPosition = new Vector3(x, y, 0);
		return n;
	}

	/// <summary>HP or SP: the number and a gauge bar.</summary>
	static HPNumAndGauge BattleHp(string name, GameObject parent, float x, float y)
	{
		// A 180 by 24 block: number at its centre, a 6-tall gauge 14 below, and the gauge's bar
		// the full 180 wide.
		var g = UI<HPNumAndGauge>(name, parent, x, y, 180, 24);
		g.num = BattleNum("num", g.gameObject, 0, 0);
		g.gauge = UI<Gauge>("gauge", g.gameObject, 0, -14, 180, 6);
		g.gauge.bar = (RectTransform)UI<Image>("bar", g.gauge.gameObject, 0, 0, 180, 6).transform;
		return g;
	}
}
