/*
 * Keeps a party member's face panel in step with its BattleCharacter. setInit fills the HP and SP
 * gauges, the name and the face sprite. Update then polls level, HP, SP, bad state and stat
 * changes one frame in three. Level counts toward the real value one step at a time. HP changes
 * shake the panel and grey or restore the face. onWhite and offWhite toggle a highlight overlay
 * for other code to use.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerFaceCtr : MonoBehaviour
{
	private MyWork w;
	public GOEffectVibration faceSet;
	public GameObject faceSetWhite;
	public MyUIImageNum lv;
	public HPNumAndGauge hp;
	public HPNumAndGauge sp;
	public GameObject upObject;
	public GameObject downObject;
	private int lvnow = -1;
	private int hpnow = -1;
	private int spnow = -1;
	public GameObject badStateObject;
	public UIImageEffectAnime badStateAnime;

	private int framecut;

	private BattleCharacter bc;
	private SkillDLab.BadState badstate;

	private int upUpDown_c;
	private int upUpDown_now;

	public Text nameText;
	public Image faceImg;

	void Start ()
	{
	}

	void Update ()
	{
		framecut++;
		// Continues only when framecut % 3 equals 2.
		if (framecut % 3 <= 1)
			return;
		if (bc != null && lvnow != bc.getPara (Character.Para.LV)) {
			if (lvnow < bc.getPara (Character.Para.LV)) {
				lvnow++;
			} else if (lvnow > bc.getPara (Character.Para.LV)) {
				lvnow--;
			}
			lv.setNum (lvnow);
		}
		if (bc != null && hpnow != bc.getPara (Character.Para.HP)) {
			// The face tint is decided only when HP changes. On a drop, the panel shakes and the
			// face is greyed if the character is now dead. On a rise, the face is turned white
			// again if the character is alive and the red channel shows it was greyed.
			if (bc.getPara (Character.Para.HP) < hpnow) {
				vibration ();
				if (bc.isDead ()) {
					faceImg.color = new Color (0.35f, 0.35f, 0.35f);
				}
			} else {
				if (!bc.isDead ()) {
					if (faceImg.color.r < 1f) {
						faceImg.color = new Color (1f, 1f, 1f);
					}
				}
			}
			hpnow = bc.getPara (Character.Para.HP);
			hp.up (hpnow);
		}
		// SP is copied straight to its gauge, with no effect.
		if (bc != null && spnow != bc.getPara (Character.Para.SP)) {
			spnow = bc.getPara (Character.Para.SP);
			sp.up (spnow);
		}
		if (bc != null) {
			if (bc.getPara (Character.Para.HP) < 1 && badstate != SkillDLab.BadState.NONE) {
				badstateEnd ();
			} else if (badstate != bc.badState) {
				if (bc.badState == SkillDLab.BadState.NONE) {
					badstateEnd ();
				} else {
					badstateStart (bc.badState);
				}
			}
		}
		upUpDown ();
	}

	public void setInit (BattleCharacter bcc)
	{
		// MyWork is added once and is needed by the loadRSprite call at the end.
		if (w == null) {
			w = gameObject.AddComponent<MyWork> ();
		}
		bc = bcc;
		hp.init (bc.getPara (BattleCharacter.Para.HPMAX), bc.getPara (Character.Para.HP));
		sp.init (bc.getPara (BattleCharacter.Para.SPMAX), bc.getPara (Character.Para.SP));
		hpnow = bc.getPara (Character.Para.HP);
		spnow = bc.getPara (Character.Para.SP);
		if (!GameData.english) {
			// The name is cut to its first 5 characters, so a 7-character name shows only 5.
			// English names are allowed 10.
			if (bc.getName ().Length > 5) {
				nameText.text = bc.getName ().Substring (0, 5);
			} else {
				nameText.text = bc.getName ();
			}
		} else {
			if (bc.getNameEnglish ().Length > 10) {
				nameText.text = bc.getNameEnglish ().Substring (0, 10);
			} else {
				nameText.text = bc.getNameEnglish ();
			}
		}
		// Face sprites use "img/chara/face" plus the id, next to EnemyCtr's "img/chara/c" plus the
		// id.
		faceImg.sprite = w.loadRSprite ("img/chara/face" + bcc.c.id);
	}

	public void onWhite ()
	{
		faceSetWhite.SetActive (true);
	}

	public void offWhite ()
	{
		faceSetWhite.SetActive (false);
	}

	public void vibration ()
	{
		faceSet.enabled = true;
	}

	public void badstateStart (SkillDLab.BadState bs)
	{
		badstate = bs;
		badStateObject.SetActive (true);
		badStateAnime.init ("img/badstate" + (int)bs);
	}

	public void badstateEnd ()
	{
		badstate = SkillDLab.BadState.NONE;
		badStateObject.SetActive (false);
	}

	public void upUpDown ()
	{
		if (bc == null)
			return;
		upUpDown_c++;
		// Along with the gate in Update, this runs once every 30 frames.
		if (upUpDown_c == 10)
			upUpDown_c = 0;
		else
			return;
		int tmp = 0;
		// Only negative HP forces state 0 here. At exactly 0 HP the updown scan still runs, which
		// differs from the enemy panel's HP < 1 test.
		if (bc.getPara (Character.Para.HP) < 0) {
			tmp = 0;
		} else
			for (int i = 2; i < 6; i++) {
				if (bc.updown [i] > 0) {
					tmp = 1;
					break;
				} else if (bc.updown [i] < 0) {
					tmp = 2;
					break;
				}
			}
		if (tmp == upUpDown_now)
			return;
		upUpDown_now = tmp;
		if (tmp == 1) {
			upObject.SetActive (true);
			downObject.SetActive (false);
		} else if (tmp == 2) {
			upObject.SetActive (false);
			downObject.SetActive (true);
		} else {
			upObject.SetActive (false);
			downObject.SetActive (false);
		}
	}
}
