/*
 * Window for raising one skill or special ability level of a card by spending cards. init reads
 * the current level and shows three material buttons, for the card itself and for cards 70 and 30,
 * each with its success rate and count. click consumes one material, rolls the rate, raises the
 * level on success, refreshes the display and saves. The static flags let other code see
 * afterwards whether any level rose or the card itself was used.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillLvUpWindow : MonoBehaviour{
	MyWork w;
	public GameObject title;
	public Text text_title;
	public GameObject line;
	public GameObject result;
	public Text text_result;
	public GameObject[] button;
	public Text[] button_per;
	public Text[] button_num;
	public EfLvUp eflvup;
	GameData gd;
	int cardID;
	int skillID;
	int skillLv;
	Mode mode;
	public enum Mode{
		SKILL,
		SPECIAL,
	}
	/// <summary>
	/// Static so they outlive the window; init resets both each time a window opens.
	/// </summary>
	static bool lvupFlag = false;
	static bool numUseFlag;
	bool nowupCancelOff;

	public static bool isLvupFlag(){return lvupFlag;}
	public static bool isNumUseFlag(){return numUseFlag;}

	public void init(GameData gd, int cardid, Mode mode, int skillid){
		if(w == null){
			w = gameObject.AddComponent<MyWork>();
		}
		lvupFlag = false;
		numUseFlag = false;
		this.gd = gd;
		this.cardID = cardid;
		this.mode = mode;
		this.skillID = skillid;
		skillLv = getSkillLv();
		upTitle();
		upButton();
		text_result.text = "";
	}

	void upTitle(){
		CardBox.Card c = gd.box.getCardInBox(cardID);
		if(mode == Mode.SKILL){
			if(!GameData.english){
			text_title.text = "[ｽｷﾙ]" + gd.lib_skill.getS(skillID,(int)SkillDLab.Para.NAME) + " Lv" +  c.c.skillLv[c.c.getSkillIndex(skillID)];
			}else{
			text_title.text = "[Skill]" + gd.lib_skill.getS(skillID,(int)SkillDLab.Para.NAMEEN) + " Lv" +  c.c.skillLv[c.c.getSkillIndex(skillID)];
			}
		}else{
			if(!GameData.english){
			text_title.text = "[特能]" + gd.lib_spe.getS(skillID,(int)SpecialDLab.Para.NAME) + " Lv" +  c.c.specialLv[c.c.getSpeIndex(skillID)];
			}else{
			text_title.text = "[Ability]" + gd.lib_spe.getS(skillID,(int)SpecialDLab.Para.NAMEEN) + " Lv" +  c.c.specialLv[c.c.getSpeIndex(skillID)];
			}
		}
	}

	void upButton(){
		int lv = skillLv;
		// Button i uses material cardids[i], so at most three buttons are filled; a material
		// missing from the box hides its button.
		int[] cardids = new int[]{cardID,70,30};
		for(int i=0;i<button.GetLength(0);i++){
			CardBox.Card card = gd.box.getCardInBox(cardids[i]);
			if(card == null){
				button[i].SetActive(false);
				continue;
			}
			button[i].SetActive(true);
			// Level 5 is the cap, so every shown button reads 0% at that level.
			if(lv >= 5){
				button_per[i].text = "0%";
			}else if(i == 0){
				button_per[i].text = "" + CardWindow.getSkillUpPer(lv) + "%";
			}else if(i == 1){
				button_per[i].text = "" + CardWindow.getSkillUpPerPenzo(lv) + "%";
			}else if(i == 2){
				button_per[i].text = "" + CardWindow.getSkillUpPerAo(lv) + "%";
			}
			button_num[i].text = "x" + card.num;
		}
	}

	int getSkillLv(){
		int lv = 1;
		if(mode == Mode.SKILL){
		CardBox.Card c = gd.box.getCardInBox(cardID);
			lv = c.c.skillLv[c.c.getSkillIndex(skillID)];
		}else{
		CardBox.Card c = gd.box.getCardInBox(cardID);
			lv = c.c.specialLv[c.c.getSpeIndex(skillID)];
		}
		return lv;
	}
	int getCardNum(int cardid){
		return gd.box.getCardInBox(cardid).num;
	}
	void useCard(int cardid){
		CardBox.Card c = gd.box.getCardInBox(cardid);
		c.num--;
		if(cardid == cardID){
			numUseFlag = true;
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void click(int buttonNo){
		nowupCancelOff = true;
		int[] cardid = new int[]{cardID,70,30};
		// Refused clicks clear nowupCancelOff again so the window can still be closed.
		if(getCardNum(cardid[buttonNo]) <= 0){
			gd.se(1);
			gd.makeWindowOK("カードがありません！","You do not have a card!");
			nowupCancelOff = false;
			return;
		}
		if(skillLv >= 5){
			gd.se(1);
			gd.makeWindowOK("レベルはこれ以上上がらない！","Level is 5!");
			nowupCancelOff = false;
			return;
		}

		int per = 0;
		if(buttonNo == 0){
			per = CardWindow.getSkillUpPer(skillLv);
		}else if(buttonNo == 1){
			per = CardWindow.getSkillUpPerPenzo(skillLv);
		}else if(buttonNo == 2){
			per = CardWindow.getSkillUpPerAo(skillLv);
		}
		// The card is spent before the roll, so a failed attempt still costs one card.
		useCard(cardid[buttonNo]);
		if(w.kakuritu(per)){
			gd.se("lvup_skill");
			lvupFlag = true;

			CardBox.Card c = gd.box.getCardInBox(cardID);
			if(mode == Mode.SKILL){
				// The level lives in the card's skillLv or specialLv array at the index of
				// skillID, and skillLv is re-read from there.
				c.c.skillLv[c.c.getSkillIndex(skillID)]++;
			}else if(mode == Mode.SPECIAL){
				c.c.specialLv[c.c.getSpeIndex(skillID)]++;
			}

			skillLv = getSkillLv();
			upButton();
			upTitle();
			//何か演出
			UIImageEffectBlinkColor blink = line.GetComponent<UIImageEffectBlinkColor>();
			if(blink != null){
				Destroy(blink);
			}
			blink = line.AddComponent<UIImageEffectBlinkColor>();
			blink.rgba = new int[4];
			blink.rgba[0] = 255;
			blink.rgba[1] = 255;
			blink.rgba[2] = 255;
			blink.rgba[3] = 255;
			blink.stopTime = 1f;

			line.GetComponent<UnityEngine.UI.Image>().color = new Color(0.08235294f,0.08235294f,0.08235294f,171/255f);//通常状態
			eflvup.play();
			if(!GameData.english){
				text_result.text = "レベルが上がった！！";
			}else{
				text_result.text = "Level up!!";
			}
		}else{
			gd.se("lvup_ng");
			upButton();
			GOEffectShake s = title.GetComponent<GOEffectShake>();
			if(s != null){
				Destroy(s);
			}
			s = title.AddComponent<GOEffectShake>();
			s.time = 0.5f;
			s.x = true;
			s.y = false;
			s.speed = 0.5f;
			s.range = 0.05f;
			// The title's x is set to 0 so the new shake starts from the centre, even if a removed
			// shake had moved it.
			title.transform.localPosition = new Vector3(0f,title.transform.localPosition.y,title.transform.localPosition.z);
			if(!GameData.english){
				text_result.text = "レベルが上がらなかった…！";
			}else{
				text_result.text = "Level did not up...!";
			}
		}
		nowupCancelOff = false;
		// Saved after both outcomes, since a card was spent either way.
		gd.save();
	}

	public void clickClose(){
		// Closing is ignored while click is marked as running.
		if(nowupCancelOff){return;}
		gd.se(2);
		Destroy(gameObject);
	}
}
