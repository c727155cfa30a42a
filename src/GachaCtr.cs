/*
 * Runs the card draw screen. A draw click spends one GP or one medal, picks a card ID with gacha,
 * stores and saves it, then spawns CardGetEf and queues EFFECT. changeScene only records the next
 * scene, and initScene applies it at the end of an Update, so each scene's setup runs once. When
 * the effect object is gone, taskScene moves to GETWAIT. GETWAIT shows the card, a new marker and
 * rarity stars until getCardOK returns to START.
 */
using UnityEngine;
using System.Collections;

public class GachaCtr : MonoBehaviour {
	private MyWork w;
	private GameData gd;

	public GameObject ButtonSet_gacha;
	public GameObject Box_base;
	private GameObject gachaef;
	public GameObject getCard;
	private GameObject getCard_new;
	private GameObject getCard_star;
	public GameObject getCard_OK;

	private enum Scene{NONE, START, EFFECT, GETWAIT};
	private Scene scene = Scene.NONE;
	private Scene nextScene = Scene.NONE;

	private int cardID;
	private bool newcard = false;

	// Use this for initialization
	void Start () {
		w = gameObject.AddComponent<MyWork> ();
		gd = GameObject.Find ("GameData").GetComponent<GameData> ();

		changeScene (Scene.START);
	}
	
	// Update is called once per frame
	void Update () {
		taskScene ();
		initScene ();
	}

	/// <summary>
	/// Leaving works only on the idle START screen, so a click during the effect or the result does
	/// nothing.
	/// </summary>
	public void returnClick() {
		if (scene != Scene.START) {
			return;
		}
		gd.se (2);
		Instantiate (w.loadR ("Prefabs/Home/Home"));
		Destroy (gameObject);
	}

	public void gachaClick() {
		if (gd.gp < 1) {
			gd.makeWindowOK ("GPがありません！\nGPは毎日もらえます。ネットバトルでも入手できます。"
				, "You do not have GP!\nYou can get GP by log in everyday. You play network battle too.");
			return;
		}
		gd.se (1);
		gd.useGp (1);
		cardID = gacha (0);
		// A 0 from addCard marks the card as new, which shows the new marker in GETWAIT.
		if (gd.box.addCard (cardID) == 0){
			newcard = true;
		} else {
			newcard = false;
		}
		gd.save ();
		cardEfPlay (cardID, gd.lib_c.get(cardID, (int)CharaDLab.Para.RARE), 0);
	}

	public void rgachaClick() {
		if (gd.medal < 1) {
			gd.makeWindowOK ("メダルがありません！\nメダルはゲームを進めることで少量入手することができます。メダル屋で購入することもできます。"
				, "You do not have Medal!\nYou can get Medal by play this game or Medal shop.");
			return;
		}
		gd.se (1);
		gd.useMedal (1);
		cardID = gacha (1);
		if (gd.box.addCard (cardID) == 0){
			newcard = true;
		} else {
			newcard = false;
		}
		gd.save ();
		cardEfPlay (cardID, gd.lib_c.get(cardID, (int)CharaDLab.Para.RARE), 1);
	}
	public void cardEfPlay (int cardid, int raree, int boxx) {
		changeScene (Scene.EFFECT);
		gachaef = (GameObject)GameObject.Instantiate (w.loadR ("Prefabs/Home/parts/GachaEf"));
		gachaef.transform.position = Vector3.zero;
		gachaef.transform.localScale = Vector3.one;
		CardGetEf ce = gachaef.GetComponent<CardGetEf> ();
		ce.init (cardid, raree, boxx);
	}

	private void changeScene (Scene s) {
		nextScene = s;
	}
	private void initScene() {
		// Returns unless the scene changed, so the setup below runs once per switch.
		if (nextScene == scene) {
			return;
		}
		scene = nextScene;

		if (scene == Scene.START) {
			ButtonSet_gacha.SetActive (true);
			Box_base.SetActive (true);
		} else if (scene == Scene.EFFECT) {
			ButtonSet_gacha.SetActive (false);
			Box_base.SetActive (false);
		} else if (scene == Scene.GETWAIT) {
			// The rarity picks the sound file, so rarity 4 plays sound/se/rare4.
			int raree = gd.lib_c.get (cardID, (int)CharaDLab.Para.RARE);
			gd.s.se ("sound/se/rare"+raree);

			SpriteRenderer sr = getCard.GetComponent<SpriteRenderer> ();
			sr.sprite = w.loadRSprite ("img/chara/c" + cardID);
			getCard.SetActive (true);

			if (newcard) {
				getCard_new = (GameObject)GameObject.Instantiate (w.loadR ("Prefabs/Home/parts/new"));
			}

			GameObject go = (GameObject)GameObject.Instantiate (w.loadR ("Prefabs/Home/parts/stars"));
			Star star = go.GetComponent<Star> ();
			getCard_star = go;
			star.init (raree);

			getCard_OK.SetActive (true);
		}
	}
	private void taskScene() {
		if (scene == Scene.START) {
		} else if (scene == Scene.EFFECT) {
			// A destroyed Unity object compares equal to null, so this fires once CardGetEf has
			// destroyed itself.
			if (gachaef == null) {
				changeScene (Scene.GETWAIT);
			}
		} else if (scene == Scene.GETWAIT) {
		}
	}

	public void getCardOK() {
		gd.se (1);
		getCard_OK.SetActive (false);
		getCard.SetActive (false);
		Destroy (getCard_new);
		Destroy (getCard_star);
		changeScene (Scene.START);
	}

	public int gacha(int mode) {
		if (gd.box.box.Count < 3) { //1枚目~3枚目は強制的に被らずに★3~1
			// The index is the current box size, 0 to 2, so each of the first three draws returns
			// the next fixed ID without any roll.
			int[] c = new int[3] {122, 121, 120};
			return c [gd.box.box.Count];
		}

		int getcard = 0;
		// Each entry is the value passed to kakuritu for that rarity index. Index 5 is tried
		// first, then downward.
		int[] kakr = new int[6] {40, 40, 35, 30, 20, 2};
		int gachar = 0;
		// Medal mode changes the values and sets the fallback index to 3, meaning rarity 4 when no
		// roll passes.
		if (mode == 1) {
			kakr [0] = 0;
			kakr [1] = 0;
			kakr [2] = 0;
			kakr [3] = 40;
			kakr [4] = 35;
			kakr [5] = 4;
			gachar = 3;
		}
		// The first index whose kakuritu call returns true wins. If none does, gachar keeps its
		// default: 0 in normal mode, 3 in medal mode.
		for (int i = kakr.GetLength(0) - 1; i >= 0; i--) {
			if (w.kakuritu(kakr [i])) {
				gachar = i;
				break;
			}
		}

		//rareが一致するキャラを全部格納
		ArrayList ar = new ArrayList();
		for (int i = 0; i < gd.lib_c.data.GetLength(0); i++) {
			// gachar is 0-based, hence the +1 to match the RARE column. The card's UNLOCK column
			// must also index a true entry in unlockCard.
			if (System.Int32.Parse (gd.lib_c.data [i, (int)CharaDLab.Para.RARE]) == gachar + 1 && gd.unlockCard[System.Int32.Parse(gd.lib_c.data[i, (int)CharaDLab.Para.UNLOCK])]) {
				// The medal draw leaves out cards whose EXP column is 1 or more.
				if (mode == 1 && System.Int32.Parse (gd.lib_c.data [i, (int)CharaDLab.Para.EXP]) >= 1) {
					continue;
				}
				ar.Add(gd.lib_c.data[i, (int)CharaDLab.Para.ID]);
			}
		}

		// In normal mode, after the first three cards, a passing kakuritu(20) returns fixed ID 70,
		// or 30 if kakuritu(10) also passes. The pool built above is then unused.
		if (mode == 0 && gd.box.box.Count >= 3 && w.kakuritu(20)) {
			getcard = 70;
			if (w.kakuritu (10)) {
				getcard = 30;
			}
			return getcard;
		}

		//格納した配列から一個取ってカードを決定して提供
		while (true) {
			// Random pool entries are tried until kakuritu returns true for that card's RAREPER
			// value, and that card is returned.
			int rd = w.random (ar.Count);
			int card = System.Int32.Parse ((string)ar [rd]);
			if (gd.box.box.Count < 3) {
				bool jg = false;
				foreach (CardBox.Card cd in gd.box.box) {
					if (cd.c.id == card) {
						jg = true;
						break;
					}
				}
				if (jg) {
					continue;
				}
			}
			if (w.kakuritu (gd.lib_c.get (card, (int)CharaDLab.Para.RAREPER))) {
				getcard = card;
				break;
			}
		}

		return getcard;
	}

	/// <summary>
	/// Draws num cards in the given mode and logs the count for each ID from 0 to 149 that has an
	/// ID entry in lib_c. The box is not changed, so the first-three rule depends on the current
	/// box size.
	/// </summary>
	public void gachaCheck(int num, int gachamode) {
		int[] getnum = new int[150];
		for (int i = num; i > 0; i--) {
			getnum [gacha (gachamode)]++;
		}
		string str = string.Empty;
		for (int i = 0; i < getnum.GetLength (0); i++) {
			if (gd.lib_c.getS (i, (int)CharaDLab.Para.ID) != null) {
				str += "[" + i + "=" + getnum [i] + "]";
			}
		}
		Debug.Log (str);
	}
}
