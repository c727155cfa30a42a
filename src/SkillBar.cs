/*
 * Builds a horizontal row of skill buttons by cloning baseButton, one clone per skill id. It uses
 * a two-tap flow. The first tap on a button selects and highlights it and shows its name, level,
 * SP cost and item count. A second tap on the selected button sends the skill id to
 * BattleCtr.commandDecision. make can be called again to rebuild the row. Update limits how far
 * left the bar image can scroll.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillBar : MonoBehaviour
{
	private MyWork w;
	public BattleCtr bc;

	public GameObject baseButton;
	public RectTransform baseButtonRectTrans; //なんかめんどくさくて作った　ほんとはこれでとる
	public GameObject barForButtonDel;
	public string skillIconSpriteName = "img/skillIcon";
	private SkillDLab skillData;

	private Vector3 skillbarBasePos;
	private Transform trans;
	private int[] skillItemNum;
	private float skillSpDownPer;
	private int[] skills;
	private int[] skillLv;
	private int skillMax;
	private bool[] skillSelect;
	private SkillButton[] skillB;

	public GameObject skillBar;
	public RectTransform barimage;
	public Text text;

	private Sprite[] sprites;

	public GameData gameData;

	void Start ()
	{
		// Saved once, so that each make call can reset the bar's scroll.
		skillbarBasePos = baseButton.transform.parent.transform.localPosition; //スキルバーの初期位置
	}

	void Update ()
	{
		// This is the leftmost allowed x. With 4 skills it is -320 - 3*95 = -605, and anything
		// further left is pulled back.
		if (barimage.localPosition.x <= -320 - ((skillMax - 1) * 95)) {
			barimage.localPosition = new Vector3 (-320 - ((skillMax - 1) * 95), barimage.localPosition.y, barimage.localPosition.z);
		}
	}

	public void make (int[] skillss, int[] skilllvv, int[] itemnum, float per, GameData gd)
	{
		gameData = gd;
		skillItemNum = itemnum;
		skillLv = skilllvv;
		skillSpDownPer = per;
		if (w == null) {
			w = gameObject.AddComponent<MyWork> ();
		}
		if (sprites == null) {
			sprites = Resources.LoadAll<Sprite> (skillIconSpriteName);
		}
		if (skillData == null) {
			skillData = gameData.lib_skill;
		}
		skills = skillss;
		// The arrays are sized to the full input length, but only the first skillMax entries get
		// buttons.
		skillSelect = new bool[skills.GetLength (0)];
		skillB = new SkillButton[skills.GetLength (0)];

		if (trans == null) {
			trans = transform;
		}

		// Clones from an earlier make are found by their "skillbutton" name prefix and removed
		// before rebuilding.
		foreach (Transform t in barForButtonDel.transform) {
			if (t.gameObject.name.IndexOf ("skillbutton") >= 0) {
				Destroy (t.gameObject);
			}
		}

		skillMax = 0;
		for (int i = 0; i < skills.GetLength (0); i++) {
			// The list ends at the first id of 0 or less, and later entries are ignored even if
			// they are positive.
			if (skills [i] <= 0)
				break;
			skillMax++;
			GameObject buttonChild = Instantiate (baseButton);
			SkillButton sb = buttonChild.GetComponent<SkillButton> ();
			skillB [i] = sb;
			// The icon is picked from the sprite sheet by the skill's ICON value in the skill
			// data.
			sb.init (i, sprites [skillData.get (skills [i], (int)SkillDLab.Para.ICON)]);

			// The clone is parented to the bar first, so the offsets below are local. Button i
			// sits 95*i to the right of the template, so button 2 is 190 units over.
			buttonChild.transform.parent = baseButton.transform.parent; //バーの子にした
			RectTransform childTrans = buttonChild.GetComponent<RectTransform> ();
			childTrans.localPosition = new Vector3 (
				baseButtonRectTrans.localPosition.x + (95) * i,
				baseButtonRectTrans.localPosition.y,
				baseButtonRectTrans.localPosition.z
			);
			childTrans.localScale = baseButtonRectTrans.localScale;
			buttonChild.SetActive (true);

			// SkillButton.click parses the number after the dot to get this index.
			buttonChild.name = "skillbutton." + i;
		}

		baseButton.transform.parent.transform.localPosition = skillbarBasePos;
		// Selects the first skill so its text shows right away.
		skillB [0].click ();
	}

	public void buttonClick (int idd, int index)
	{
		// A second tap on an already selected button commits the skill. Any other tap moves the
		// selection.
		if (skillSelect [idd]) {
			gameData.se (1);
			bc.commandDecision (skills [idd]);
		} else {
			gameData.se (0);
			for (int i = 0; i < skillMax; i++) {
				skillSelect [i] = false;
				skillB [i].offWhite ();
			}
			skillSelect [idd] = true;
			skillB [idd].onWhite ();
			changeSkillText (skills [idd], index);
		}
	}

	private void changeSkillText (int skillID, int index)
	{
		string texts = "";
		if (GameData.english) {
			texts = skillData.getS (skillID, (int)SkillDLab.Para.NAMEEN) + " Lv" + skillLv [index];
		} else {
			texts = skillData.getS (skillID, (int)SkillDLab.Para.NAME) + "Lv" + skillLv [index];
		}
		int sp = skillData.get (skillID, (int)SkillDLab.Para.SP);
		if (sp > 0) {
			int dsp;
			// per is a reduction fraction, but a value of exactly 1 is treated as no reduction.
			// For example, sp 30 with per 0.2 gives 24. sp 25 with per 0.3 gives 17.5, which
			// truncates to 17.
			if (skillSpDownPer == 1f) {
				dsp = sp;
			} else {
				dsp = (int)(sp - (sp * skillSpDownPer));
			}
			if (dsp < 0)
				dsp = 0;
			texts = texts + " sp" + dsp;
		}
		if (skillItemNum [index] > 0) {
			texts = texts + " " + skillItemNum [index] + "個";
		}
		text.text = texts;
	}
}
