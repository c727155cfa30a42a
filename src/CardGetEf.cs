/*
 * Plays a timed card-reveal animation. init must run first: it picks the box look, tints the card
 * and particles by rarity, loads the character sprite at zero alpha and starts the shake stage.
 * Update then runs scenechange, which steps through SHAKE, LOST, APPEAR and CARD half a second
 * apart, and then fades in the sprite. A left click at any time, or the end of CARD, destroys the
 * object, and GachaCtr waits for that.
 */
using UnityEngine;

public class CardGetEf : MonoBehaviour {
	private MyWork w;
	private GameData gd;

	public GameObject boxbase;
	public GameObject box_normal;
	public GameObject box_rare;

	public GOEffectShake ef_shake;
	public GOEffectRotate ef_rotate;
	public GOEffectSmallLost ef_lost;

	public GameObject card;
	public ParticleSystem particle;
	public SpriteRenderer spriteren;
	public float spritea = 0f;
	public bool spriteaOn = false;

	private int cardid = 0;
	private int rare = 0;

	private enum Scene {NONE, SHAKE, LOST, APPEAR, CARD};
	private Scene scene = Scene.NONE;

	private float sTime = 0f;

	private bool end = false;

	// Use this for initialization
	void Start () {
	
	}

	public void init(int cardid, int rare, int box) {
		if (w == null) {
			w = gameObject.AddComponent<MyWork> ();
		}
		if (gd == null) {
			gd = GameObject.Find ("GameData").GetComponent<GameData> ();
		}

		this.cardid = cardid;
		this.rare = rare;

		if (box == 0) {
			box_normal.SetActive (true);
			box_rare.SetActive (false);
		} else {
			box_normal.SetActive (false);
			box_rare.SetActive (true);
		}

		// Each rarity has six values: the first three tint the card and the next three tint the
		// particles. rare runs 1 to 6, so rare 3 reads indices 12 to 14 and 15 to 17.
		int[] color = new int[36] {163, 145, 126,
			197, 175, 151, 
			129, 255, 130,
			171, 255, 156,
			234, 134, 134,
			255, 122, 122,
			188, 188, 188,
			255, 255, 255,
			255, 224, 158,
			255, 228, 171,
			148, 198, 255,
			236, 247, 255
		};
		card.GetComponent<Renderer> ().material.color = new Color (color [(rare - 1) * 6] / 255f, color [(rare - 1) * 6 + 1] / 255f, color [(rare - 1) * 6 + 2] / 255f);
		particle.startColor = new Color (color [(rare - 1) * 6 + 3] / 255f, color [(rare - 1) * 6 + 1 + 3] / 255f, color [(rare - 1) * 6 + 2 + 3] / 255f);
		spriteren.sprite = w.loadRSprite("img/chara/c" + gd.lib_c.get(cardid, (int)CharaDLab.Para.IMAGEID));
		spriteren.color = new Color (1f, 1f, 1f, 0f);

		card.SetActive (false);

		scene = Scene.SHAKE;
		ef_shake.enabled = true;
		sTime = 0.5f;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			end = true;
		}
		scenechange ();
		if (spriteaOn) {
			// Alpha rises by 0.1 per frame, not per second, so full opacity takes about ten
			// frames.
			spritea += 0.1f;
			if (spritea >= 1f) {
				spritea = 1f;
				spriteaOn = false;
			}
			spriteren.color = new Color (1f, 1f, 1f, spritea);
		}

		if (end) {
			Destroy (gameObject);
		}
	}

	private void scenechange() {
		// A stage advances only when its time runs out, and the next stage then sets its own 0.5
		// s.
		sTime -= Time.deltaTime;
		if (sTime > 0) {
			return;
		}
		sTime = 0;

		switch (scene) {
		case Scene.SHAKE:
			ef_shake.enabled = false;
			ef_rotate.enabled = true;
			ef_lost.enabled = true;
			sTime = 0.5f;

			scene = Scene.LOST;
			break;
		case Scene.LOST:
			card.SetActive (true);
			sTime = 0.5f;

			scene = Scene.APPEAR;
			break;
		case Scene.APPEAR:
			card.GetComponent<GOEffectRotate> ().stop ();
			sTime = 0.5f;

			spriteaOn = true;

			scene = Scene.CARD;
			break;
		case Scene.CARD:
			end = true;
			break;
		default:
			break;
		}
	}
}
