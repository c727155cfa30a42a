/*
 * Keeps an enemy's status display in step with its BattleCharacter. Level, HP, bad-state icon and
 * up/down arrows are polled rather than pushed. setInit supplies the character and fills the HP
 * gauge. Until setInit runs, bc is null and Update only advances its counters.
 */
using UnityEngine;

public class EnemyParaCtr : MonoBehaviour
{
	public HPNumAndGauge hp;
	public GOEffectVibration vib;
	public MyUIImageNum lv;
	private int hpnow = -1;
	private int lvnow = -1;

	private BattleCharacter bc;
	public GameObject badStateObject;
	public UIImageEffectAnime badStateAnime;
	private SkillDLab.BadState badstate;
	public GameObject upObject;
	public GameObject downObject;

	private int framecut;
	private int upUpDown_c;
	private int upUpDown_now;

	void Start ()
	{
	}

	void Update ()
	{
		framecut++;
		// Continues only when framecut % 3 equals 2, so one frame in three.
		if (framecut % 3 <= 1)
			return;
		if (bc != null && lvnow != bc.getPara (Character.Para.LV)) {
			// The shown level steps by one per processed frame, so it counts up visibly. Going
			// from the initial -1 to level 5 takes 6 processed frames, which is 18 frames.
			if (lvnow < bc.getPara (Character.Para.LV)) {
				lvnow++;
			} else if (lvnow > bc.getPara (Character.Para.LV)) {
				lvnow--;
			}
			lv.setNum (lvnow);
		}
		if (bc != null && hpnow != bc.getPara (Character.Para.HP)) {
			// A drop in HP starts the shake effect. A rise updates the gauge only.
			if (bc.getPara (Character.Para.HP) < hpnow) {
				vibration ();
			}
			hpnow = bc.getPara (Character.Para.HP);
			hp.up (hpnow);
		}
		if (bc != null) {
			// At HP below 1, a shown bad-state icon is hidden. Otherwise the icon follows
			// bc.badState whenever that differs from the state last shown.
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
		bc = bcc;
		hp.init (bc.getPara (BattleCharacter.Para.HPMAX), bc.getPara (Character.Para.HP));
		hpnow = bc.getPara (Character.Para.HP);
	}

	public void vibration ()
	{
		vib.enabled = true;
	}
	public void badstateStart (SkillDLab.BadState bs)
	{
		badstate = bs;
		badStateObject.SetActive (true);
		// The animation path is "img/badstate" followed by the enum's integer value.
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
		// Together with the one-in-three gate in Update, this arrow check runs once every 30
		// frames.
		upUpDown_c++;
		if (upUpDown_c == 10)
			upUpDown_c = 0;
		else
			return;
		int tmp = 0;
		if (bc.getPara (Character.Para.HP) < 1) {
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
		// Objects are toggled only when the state changes. The state starts at 0, both arrows
		// hidden.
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
