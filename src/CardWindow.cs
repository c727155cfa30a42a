/*
 * Shows one character card's details in a two-stage panel and lets the player spend cards to raise
 * the character's level, or open a window to raise a skill or ability level. init caches the
 * GameData libraries and the box entry for cardID, then fills the parameter area and the skill and
 * ability buttons. Clicks move the scene from PARA to SKILL, and a repeated click on one skill
 * button moves it to SKILLUP. Update watches the child windows and either destroys this object or
 * refreshes the buttons once a child window is gone. Each successful level-up saves GameData and
 * redraws the parameters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#region Class CardWindow.cs
public class CardWindow : MonoBehaviour
{
    #region Variable
    /// <summary>
    /// Helper component added by init on its first call only. It loads sprites and prefabs and
    /// sorts the skill lists.
    /// </summary>
    private MyWork w;

    public GameObject window;

    public UIStar star;
    public Image chara;
    public GameObject para;
    public Text text_name;
    public Text text_num;
    public Text text_description;
    public Text text_para;
    public GameObject button_card;
    public Text button_card_lv;
    public Text button_card_num;
    public GameObject button_pen;
    public Text button_pen_lv;
    public Text button_pen_num;
    public GameObject button_ao;
    public Text button_ao_lv;
    public Text button_ao_num;

    #region SKILLandSPE
    /// <summary>
    /// Id of the skill whose description is showing; -1 means none. A click on a different id only
    /// shows that skill's description, and a click on the same id opens the level-up window.
    /// clickSpe_select tracks abilities the same way.
    /// </summary>
    private int clickSkill_select = -1;
    private int clickSpe_select = -1;
    public GameObject skillAndSpe;
    public CardWindowSkillButton[] skillButton;
    public CardWindowSkillButton[] speButton;
    public Text skillAndSpeDescription;
    public EfLvUp eflvup;
    #endregion

    /// <summary>
    /// CARD and DECK modes show the owned character's current values, and other modes show library
    /// base values. Only CARD shows the level-up buttons, and BOOK blocks skill level-up.
    /// </summary>
    private BoxListCtr.Mode mode;
    private GameData gd;
    private CharaDLab lib_c;
    private SkillDLab lib_skill;
    private SpecialDLab lib_spe;
    private int cardID;
    private CardBox.Card card;

    private bool english;

    /// <summary>
    /// Reset to 0 by init. It is set to cardID by lvup and by Update when the skill window reports
    /// a used card, then read through getLvUpCharaID.
    /// </summary>
    private static int lvupID = 0;          //レベルが上がったキャラID。

    /// <summary>
    /// Non-null while a skill level-up window exists. makeSkillLvUpWindow refuses to open a second
    /// one, and Update treats Unity's destroyed-object null check as the window having closed.
    /// </summary>
    private GameObject skillLvUpWindow;
    #endregion

    #region Scene
    /// <summary>
    /// PARA shows parameters, SKILL shows the skill and ability panel, and SKILLUP waits for the
    /// level-up window to close.
    /// </summary>
    public enum Scene
    {
        PARA,
        SKILL,
        SKILLUP
    }
    private Scene scene;
    #endregion

    #region Method
    /// <summary>
    /// Must run before any click handler, because the handlers read the cached libraries and card.
    /// The libraries and the box card are stored before upParaArea and upSkillSpeArea run, since
    /// both of those read them.
    /// </summary>
    public void init(BoxListCtr.Mode mode, GameData gd,int cardID,bool english)
    {
        if (w == null)
            w = this.gameObject.AddComponent<MyWork>();
        // Reset so that getLvUpCharaID reports 0 unless something changes during this window's
        // life.
        lvupID = 0;
        this.english = english;
        this.mode = mode;
        this.gd = gd;
        this.lib_c = gd.lib_c;
        this.lib_skill = gd.lib_skill;
        this.lib_spe = gd.lib_spe;
        this.cardID = cardID;
        this.card = gd.box.getCardInBox(cardID);

        //レア度表示。
        int cardRare = lib_c.get(cardID, (int)CharaDLab.Para.RARE);
        star.init(cardRare);

        //キャラアイコン。
        chara.sprite = w.loadRSprite("img/chara/c" + lib_c.get(cardID, (int)CharaDLab.Para.IMAGEID));
        chara.SetNativeSize();

        //説明。
        if (!english)
            text_description.text = lib_c.getS(cardID, (int)CharaDLab.Para.DESCRIPTION);
        else
            text_description.text = lib_c.getS(cardID, (int)CharaDLab.Para.DESCRIPTIONEN);

        upParaArea();
        // Clears any text left from an earlier selection. No skill is selected until the player
        // clicks one.
        skillAndSpeDescription.text = String.Empty;
        upSkillSpeArea();
    }


    /// <summary>
    /// パラメータエリアを更新。
    /// </summary>
    private void upParaArea()
    {
        // Reads the owned character's para array through getPara indices. HP and SP use the max
        // values.
        if (mode == BoxListCtr.Mode.CARD || mode == BoxListCtr.Mode.DECK)
        {
            text_para.text = "Hp" + card.c.para[card.c.getPara(Character.Para.HPMAX)];
            text_para.text += " Sp" + card.c.para[card.c.getPara(Character.Para.SPMAX)];
            if (!english)
            {
                text_name.text = card.c.name + " Lv" + card.c.para[card.c.getPara(Character.Para.LV)];
                String[] paraname = new String[] { "力", "守", "早", "魔", "知", "運" };
                // The six stats are read at POWER + 0 through POWER + 5. This relies on them
                // sitting next to each other after POWER, and the label order follows that layout.
                for (int i = 0; i < paraname.GetLength(0); i++)
                    text_para.text += " " + paraname[i] + card.c.para[card.c.getPara(Character.Para.POWER) + i];
            }
            else
            {
                text_name.text = card.c.nameEnglish + " Lv" + card.c.para[card.c.getPara(Character.Para.LV)];
                String[] paraname = new String[] { "At", "Gu", "Spe", "Ma", "Int", "Lu" };
                for (int i = 0; i < paraname.GetLength(0); i++)
                    text_para.text += " " + paraname[i] + card.c.para[card.c.getPara(Character.Para.POWER) + i];
            }
            // num is the count of this card held right now, which clickLvup spends.
            text_num.text = "x" + card.num;
        }
        else
        {
            // Other modes show the library's base HP, SP and stats for cardID, with the card's
            // allNum as the count.
            text_para.text = "Hp" + lib_c.get(cardID, (int)CharaDLab.Para.HP);
            text_para.text += " Sp" + lib_c.get(cardID, (int)CharaDLab.Para.SP);
            if (!english)
            {
                text_name.text = card.c.name;
                String[] paraname = new String[] { "力", "守", "早", "魔", "知", "運" };
                for (int i = 0; i < paraname.GetLength(0); i++)
                    text_para.text += " " + paraname[i] + lib_c.get(cardID, (int)CharaDLab.Para.POWER + i);
            }
            else
            {
                text_name.text = card.c.nameEnglish;
                String[] paraname = new String[] { "At", "Gu", "Spe", "Ma", "Int", "Lu" };
                for (int i = 0; i < paraname.GetLength(0); i++)
                    text_para.text += " " + paraname[i] + lib_c.get(cardID, (int)CharaDLab.Para.POWER + i);
            }
            text_num.text = "x" + card.allNum;
        }

        //レベルアップボタン。
        if (mode == BoxListCtr.Mode.CARD)
        {
            // The self-card button always gives one level.
            button_card_lv.text = "Lv+1";
            button_card_num.text = "x" + card.num;

            // The box entry with card ID 70 backs the getLvPenzo button. The button is hidden when
            // that entry is missing or its count is zero. For example, rarity 3 shows "Lv+5".
            CardBox.Card cardpenzo = gd.box.getCardInBox(70);
            if (cardpenzo != null)
            {
                if (cardpenzo.num > 0)
                {
                    button_pen_lv.text = "Lv+" + getLvPenzo(lib_c.get(cardID, (int)CharaDLab.Para.RARE));
                    button_pen_num.text = "x" + cardpenzo.num;
                }
                else
                    button_pen.SetActive(false);
            }
            else
                button_pen.SetActive(false);


            // The box entry with card ID 30 backs the getLvAo button under the same rules. Rarity
            // 3 shows "Lv+9".
            CardBox.Card cardao = gd.box.getCardInBox(30);
            if (cardao != null)
            {
                if (cardao.num > 0)
                {
                    button_ao_lv.text = "Lv+" + getLvAo(lib_c.get(cardID, (int)CharaDLab.Para.RARE));
                    button_ao_num.text = "x" + cardao.num;
                }
                else
                    button_ao.SetActive(false);
            }
            else
                button_ao.SetActive(false);
        }
        else
        {
            // Outside CARD mode no card can be spent, so all three buttons are hidden.
            button_ao.SetActive(false);
            button_card.SetActive(false);
            button_pen.SetActive(false);
        }
    }


    /// <summary>
    /// SKILLSPEパネルを更新。
    /// </summary>
    private void upSkillSpeArea()
    {
        bool english = this.english;

        #region SKILL
        List<int> skilllvs = new List<int>();
        List<int> skills = new List<int>();
        // The library holds up to ten (id, level) pairs starting at SKILL. Pair j sits at SKILL +
        // 2j for the id and SKILL + 2j + 1 for the level, and an id of 0 or below marks an empty
        // slot.
        for(int j = 0; j < 10; j++)
        {
            int skillid = lib_c.get(cardID, (int)CharaDLab.Para.SKILL + j * 2);
            int skilllv = lib_c.get(cardID, (int)CharaDLab.Para.SKILL + j * 2 + 1);
            if (skillid > 0)
            {
                skilllvs.Add(skilllv);
                skills.Add(skillid);
            }
        }
        // sortSmall receives the ids together with their levels, and the id array it returns
        // decides the button order.
        int[] sortSkill = w.sortSmall(skills.ToArray(), skilllvs.ToArray());

        // Ten buttons are filled every time. Slots beyond the sorted ids get initNone, so no stale
        // entry remains from a previous refresh.
        for (int i = 0;i<10; i++)
        {
            if(i >= sortSkill.GetLength(0))
            {
                skillButton[i].initNone();
                continue;
            }
            //※skillidは1から始まっている。
            int skillid = sortSkill[i];

            //データ内にあるスキルインデックス取得。
            int index = card.c.getSkillIndex(skillid);
            // A non-negative index means the character has learned the skill, so the button shows
            // its current level from skillLv. Otherwise the button is grayed and shows the level
            // at which the skill is learned.
            if (index >= 0)
            {
                if (!english)
                    skillButton[i].init(lib_skill.getS(skillid, (int)SkillDLab.Para.NAME),"Lv" + card.c.skillLv[index], skillid, clickSkill,mode);
                else
                    skillButton[i].init(lib_skill.getS(skillid, (int)SkillDLab.Para.NAMEEN), "Lv" + card.c.skillLv[index], skillid, clickSkill,mode);
            }
            else
            {
                if (!english)
                    skillButton[i].initUnlearned("Lv"+card.c.getSkillLearnLv(skillid) + "で習得");
                else
                    skillButton[i].initUnlearned("Get at Lv " + card.c.getSkillLearnLv(skillid));
            }
        }
        #endregion
        #region SPE
        // The lists are reused for special abilities, read with the same pair layout starting at
        // SPECIAL.
        skilllvs.Clear();
        skills.Clear();
        for (int j = 0; j < 10; j++)
        {
            int speid = lib_c.get(cardID, (int)CharaDLab.Para.SPECIAL + j * 2);
            int spelv = lib_c.get(cardID, (int)CharaDLab.Para.SPECIAL + j * 2 + 1);
            if (speid > 0)
            {
                skilllvs.Add(spelv);
                skills.Add(speid);
            }
        }
        sortSkill = w.sortSmall(skills.ToArray(), skilllvs.ToArray());

        for (int i = 0; i < 10; i++)
        {
            if (i >= sortSkill.GetLength(0))
            {
                speButton[i].initNone();
                continue;
            }
            //※skillidは1から始まっている。
            int skillid = sortSkill[i];

            //データ内にあるスキルインデックス取得。
            int index = card.c.getSpeIndex(skillid);
            // Same rule as for skills, using getSpeIndex and specialLv.
            if (index >= 0)
            {
                if (!english)
                    speButton[i].init(lib_spe.getS(skillid, (int)SpecialDLab.Para.NAME), "Lv" + card.c.specialLv[index], skillid, clickSpe,mode);
                else
                    speButton[i].init(lib_spe.getS(skillid, (int)SpecialDLab.Para.NAMEEN), "Lv" + card.c.specialLv[index], skillid, clickSpe,mode);
            }
            else
            {
                if (!english)
                    speButton[i].initUnlearned("Lv" + card.c.getSpeLearnLv(skillid) + "で習得");
                else
                    speButton[i].initUnlearned("Get at Lv " + card.c.getSpeLearnLv(skillid));
            }
        }
        #endregion
    }


    /// <summary>
    /// ペンゾLvアップ率。
    /// </summary>
    /// <param name="rare"></param>
    /// <returns></returns>
    public int getLvPenzo(int rare)
    {
        return getLvExpCard(rare, 0);
    }
    /// <summary>
    /// 青い小石Lvアップ率。
    /// </summary>
    /// <param name="rare"></param>
    /// <returns></returns>
    public int getLvAo(int rare)
    {
        return getLvExpCard(rare, 1);
    }
    /// <summary>
    /// 使用カードLvアップ取得。
    /// </summary>
    /// <param name="rare">レア度。</param>
    /// <param name="mode">カードモード。0:ペンゾ。1:青い小石。</param>
    /// <returns></returns>
    public int getLvExpCard(int rare, int mode)
    {
        // rare is expected to be 1 to 6 and indexes at rare - 1. For example, rarity 2 gives 8
        // levels with mode 0 and 15 with any other mode. Higher rarity gives fewer levels.
        int[] ex = { 12, 8, 5, 3, 2, 1 };
        int[] ao = { 20, 15, 9, 6, 4, 2 };
        if (mode == 0)
            return ex[rare - 1];
        else
            return ao[rare - 1];
    }
    public static int getSkillUpPer(int lv)
    {
        return getSkillUpPer(lv, 2);
    }
    public static int getSkillUpPerPenzo(int lv)
    {
        return getSkillUpPer(lv, 0);
    }
    public static int getSkillUpPerAo(int lv)
    {
        return getSkillUpPer(lv, 1);
    }
    /// <summary>
    /// スキルLvアップ確率を取得。
    /// </summary>
    /// <param name="lv">現在のスキルLv</param>
    /// <param name="mode">カードモード。0:ペンゾ。1:青い小石。2:経験値カード。</param>
    /// <returns></returns>
    public static int getSkillUpPer(int lv, int mode)
    {
        // lv is expected to be 1 to 4 and indexes at lv - 1. For example, lv 3 gives 50 with mode
        // 0, 80 with mode 1, and 35 otherwise. Level 1 always gives 100. The one-argument overload
        // uses mode 2.
        int[] sn = { 100, 70, 35, 15 };
        int[] sp = { 100, 80, 50, 30 };
        int[] st = { 100, 100, 80, 60 };
        if (mode == 0)
            return sp[lv - 1];
        else if (mode == 1)
            return st[lv - 1];
        else
            return sn[lv - 1];
    }

    void Start()
    {
    }

    /// <summary>
    /// 更新。
    /// </summary>
    void Update()
    {
        // In SKILL scene, once the shrink effect started by clickAll leaves window null, this
        // whole card window is destroyed.
        if(scene == Scene.SKILL)
        {
            if(window == null)
            {
                Destroy(this.gameObject);
            }
        }
        else if(scene == Scene.SKILLUP)
        {
            // The skill window's static flags are read only after that window is gone. The scene
            // then returns to SKILL so that these checks run once.
            if(skillLvUpWindow == null)
            {
                //スキルレベルアップできたか？
                if (SkillLvUpWindow.isLvupFlag())
                {
                    upSkillSpeArea();
                }
                // A used card marks this character as changed even if the level did not rise.
                if (SkillLvUpWindow.isNumUseFlag())
                {
                    lvupID = cardID;
                }
                scene = Scene.SKILL;
            }
        }
    }
    /// <summary>
    /// 全選択肢クリックで戻るの処理。
    /// </summary>
    public void clickAll()
    {
        // The first click leaves the parameter view for the skill panel. A later click plays the
        // closing effect, and Update finishes the close. In SKILLUP scene the click does nothing.
        if(scene == Scene.PARA)
        {
            gd.se(1);
            scene = Scene.SKILL;
            para.SetActive(false);
            skillAndSpe.SetActive(true);
        }
        else if(scene == Scene.SKILL)
        {
            gd.se(2);
            GOEffectSmallLost e = window.AddComponent<GOEffectSmallLost>();
            e.init(e.speed * 5, 0.2f);
        }
    }

    /// <summary>
    /// レベルアップクリック。
    /// </summary>
    public void clickLvup()
    {
        // lvup runs before the count is decremented, so no card is spent when lvup returns false
        // at the cap.
        if (card.num <= 0)
        {
            gd.se(1);
            gd.makeWindowOK("カードがありません！", "You do not have a card!");
            return;
        }
        if (lvup(1))
        {
            card.num--;
            gd.save();
            upParaArea();
        }
    }
    /// <summary>
    /// ペンゾクリック。
    /// </summary>
    public void clickPenzo()
    {
        // Same flow as clickLvup. The gain is looked up from this character's rarity, and the card
        // with ID 70 is spent.
        CardBox.Card cardpenzo = gd.box.getCardInBox(70);
        if (cardpenzo.num <= 0)
        {
            gd.se(1);
            gd.makeWindowOK("カードがありません！", "You do not have a card!");
            return;
        }
        else
        {
            if (lvup(getLvPenzo(lib_c.get(cardID, (int)CharaDLab.Para.RARE))))
            {
                cardpenzo.num--;
                gd.save();
                upParaArea();
            }
        }
    }
    /// <summary>
    /// 青い小石クリック。
    /// </summary>
    public void clickAo()
    {
        // Same flow as clickLvup, spending the card with ID 30.
        CardBox.Card cardao = gd.box.getCardInBox(30);
        if (cardao.num <= 0)
        {
            gd.se(1);
            gd.makeWindowOK("カードがありません！", "You do not have a card!");
            return;
        }
        else
        {
            if (lvup(getLvAo(lib_c.get(cardID, (int)CharaDLab.Para.RARE))))
            {
                cardao.num--;
                gd.save();
                upParaArea();
            }
        }
    }

    /// <summary>
    /// Levels up by num and reports any skills or abilities newly learned. It returns false
    /// only at the level cap, so the caller knows whether to spend a card.
    /// </summary>
    private bool lvup(int num)
    {
        if (card.c.para[card.c.getPara(Character.Para.LV)] == 99)
        {
            gd.makeWindowOK("レベルはこれ以上上がらない！", "Level is 99!");
            return false;
        }
        gd.se("lvup");
        // Set before the level changes, so the caller sees this character as updated.
        lvupID = cardID;
        card.c.lvup(num);
        eflvup.play();

        //スキル、特能習得のチェック。
        string mes = string.Empty;
        string mesEn = string.Empty;
        int[] learned;
        learned = card.c.getLearnSkills();
        if(learned.GetLength(0) > 0)
        {
            for(int i = 0; i < learned.GetLength(0); i++)
            {
                if (english)
                    mesEn += "Skill:" + lib_skill.getS(learned[i], (int)SkillDLab.Para.NAMEEN) + " learned!\n";
                else
                    mes += "ｽｷﾙ:" + lib_skill.getS(learned[i], (int)SkillDLab.Para.NAME) + "習得！\n";
            }
        }
        learned = card.c.getLearnSpecials();
        if (learned.GetLength(0) > 0)
        {
            for (int i = 0; i < learned.GetLength(0); i++)
            {
                if (english)
                    mesEn += "Ability:" + lib_spe.getS(learned[i], (int)SpecialDLab.Para.NAMEEN) + " learned!\n";
                else
                    mes += "特能:" + lib_spe.getS(learned[i], (int)SpecialDLab.Para.NAME) + "習得！\n";
            }
        }
        if (mes.Length > 0 || mesEn.Length > 0)
        {
            gd.makeWindowOK(mes, mesEn);
            upSkillSpeArea();
        }
        return true;
    }

    /// <summary>
    /// スキルクリック。
    /// </summary>
    /// <param name="id"></param>
    public void clickSkill(int id)
    {
        // A first click on a skill shows its description. A second click on the same id tries to
        // open the level-up window.
        if(clickSkill_select != id)
        {
            gd.se(0);
            //スキル説明
            if (!english)  //※日本語
                skillAndSpeDescription.text = lib_skill.getS(id, (int)SkillDLab.Para.DESCRIPTION);
            else
                skillAndSpeDescription.text = lib_skill.getS(id, (int)SkillDLab.Para.DESCRIPTIONEN);

            clickSkill_select = id;
        }
        else
        {
            gd.se(1);
            // BOOK mode only shows descriptions.
            if (mode == BoxListCtr.Mode.BOOK)
                return;
            // Skill level 5 is the cap, so level-up is refused from 5 upward.
            if(card.c.skillLv[card.c.getSkillIndex(id)] >= 5)
            {
                gd.makeWindowOK("レベルはこれ以上上がらない！", "Level is 5!");
                return;
            }

            // The scene changes only after the window is created, so Update starts waiting on it.
            makeSkillLvUpWindow(SkillLvUpWindow.Mode.SKILL, id);
            scene = Scene.SKILLUP;
        }
    }

    /// <summary>
    /// 特能クリック。
    /// </summary>
    /// <param name="id"></param>
    public void clickSpe(int id)
    {
        if(clickSpe_select != id)
        {
            gd.se(0);
            //特能説明
            if (!english)  //※日本語
                skillAndSpeDescription.text = lib_spe.getS(id, (int)SpecialDLab.Para.DESCRIPTION);
            else
                skillAndSpeDescription.text = lib_spe.getS(id, (int)SpecialDLab.Para.DESCRIPTIONEN);
            clickSpe_select = id;
        }
        else
        {
            gd.se(1);
            if (mode == BoxListCtr.Mode.BOOK)
                return;
            if (card.c.specialLv[card.c.getSpeIndex(id)] >= 5)
            {
                gd.makeWindowOK("レベルはこれ以上上がらない！", "Level is 5!");
                return;
            }
            makeSkillLvUpWindow(SkillLvUpWindow.Mode.SPECIAL, id);
            scene = Scene.SKILLUP;
        }
    }

    /// <summary>
    /// スキルレベルアップウィンドウ作成。
    /// </summary>
    /// <param name="mode"></param>
    private void makeSkillLvUpWindow(SkillLvUpWindow.Mode mode, int skillid)
    {
        // A second window is not opened while one still exists.
        if (skillLvUpWindow != null)
            return;
        skillLvUpWindow = (GameObject)Instantiate(w.loadR("Prefabs/home/SkillLvUpWindow"));
        SkillLvUpWindow lvup = skillLvUpWindow.GetComponent<SkillLvUpWindow>();
        lvup.init(gd, cardID, mode, skillid);
        // The window shares this window's parent, with scale and position reset so that it sits at
        // the parent's origin.
        skillLvUpWindow.transform.parent = transform.parent;
        skillLvUpWindow.transform.localScale = Vector3.one;
        skillLvUpWindow.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// レベルアップしたキャラIDを取得。
    /// </summary>
    /// <returns></returns>
    public static int getLvUpCharaID()
    {
        // Static, so other screens can read it after this window is destroyed.
        return lvupID;
    }

    #endregion
}
#endregion
