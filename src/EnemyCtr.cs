/*
 * Gives an enemy its sprite, loaded by character id in init, and tints it grey while the
 * BattleCharacter is dead and white while it is alive. init must run before Update, because Update
 * reads bc.
 */
using UnityEngine;

public class EnemyCtr : MonoBehaviour
{
	private MyWork w;
	public SpriteRenderer spriter;
	public BattleCharacter bc;
	private int frameC = 0;

	void Start ()
	{
		
	}

	void Update ()
	{
		frameC++;
		// Only frames where frameC % 10 equals 9 get past this check, so the tint is checked once
		// every ten frames.
		if (frameC % 10 <= 8)
			return;
		if (bc.isDead ()) {
			if (spriter.color.r >= 1f) {
				spriter.color = new Color (0.35f, 0.35f, 0.35f);
			}
		} else {
			if (!bc.isDead ()) {
				if (spriter.color.r < 1f) {
					spriter.color = new Color (1f, 1f, 1f);
				}
			}
		}
	}

	public void init (BattleCharacter bcc)
	{
		if (w == null) {
			w = gameObject.AddComponent<MyWork> ();
		}
		bc = bcc;
		spriter.sprite = w.loadRSprite ("img/chara/c" + bc.c.id);
	}
}
