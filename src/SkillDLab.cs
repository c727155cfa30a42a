/*
 * Loads the skill table through MyDataLib.loadT and provides the enums and lookups used to read
 * it: Para gives column indices (SCRIPT is column 20), while static helpers turn elements into
 * display names, give the element damage multiplier and tell which bad states stop a unit acting.
 */
using UnityEngine;

public class SkillDLab :MyDataLib {
    public enum Target{
        ENEMY,//敵単体
        ALLENEMY,//敵全体
        ALLENEMYRANDOM,//敵全体(順番毎にﾗﾝﾀﾞﾑ)
        PARTY,//味方単体
        ALLPARTY,//味方全体
        ALLPARTYRANDOM,//味方全体(順番毎にﾗﾝﾀﾞﾑ)
        ALL,//自分以外の全員
        MYSELF,//自分自身
        NONE,//指定なし
        NEXTORDER,//順番指定ﾀｰｹﾞｯﾄ
        NOWORDER,//自動的に自分
    }
    public enum Para{
        ID, NAME, DESCRIPTION, NAMEEN, DESCRIPTIONEN, REMARKS,ICON, TARGET, TARGETDEAD,
        SP,HP,
	    TURN,SPELL, SPECIAL, ITEMSKILL, ITEMNUM, ITEMHUNGRY,FAST,EFFECTLIGHT,EFFECT,SCRIPT, GUARD, STARTLV, SKILLLVMEMO,AIGROUP,AIPRIORITY
	}
    public enum SkillType{
        PHYSICS,//物理攻撃
		MAGIC ,//魔法攻撃
		NATURE ,//特殊攻撃
		NONE//分からない
    }

    public enum BadState{
        NONE=0,POISON,SUPERPOISON,ANGRY,SLEEP,PENZO,MOGE,SUPERSLEEP,NOACTION,BANANA,SEALSPECIAL,SKILLTRAP
        ,ALLSLEEP=98,RANDOM=99
    }
    public enum Element{//★名前の順番を動かさないこと
        NONE=0,FIRE=1,WATER=2,WIND=3,LIGHT=4,DARK=5
    }

    public SkillDLab(string filename){
        loadT(filename);
    }

    /// <summary>
    /// Both name arrays are indexed by the Element value, so index 0 (NONE) is empty and a value
    /// outside 0 to 5 throws IndexOutOfRangeException.
    /// </summary>
    public static string GetElementName(Element el){
        return ELEMENT[(int)el];
    }
    public static string GetElementNameEn(Element el){
        return ELEMENTEN[(int)el];
    }

    public static int VALUEBIG=1000;
    public static int VALUESUPER=10000;

    public static string[] ELEMENT={string.Empty,"火","水","風","光","闇"};
    public static string[] ELEMENTEN={string.Empty,"Fire","Water","Wind","Light","Dark"};
    /// <summary>
    /// These lists have one entry per BadState from NONE (0) through SKILLTRAP (11); ALLSLEEP (98)
    /// and RANDOM (99) have none.
    /// </summary>
    public static string[] badState={string.Empty,"毒","大毒","怒り","眠り","ペンゾ歩き","モゲモゲ","深い眠り","行動不能","バナナの皮","特能封印","スキルトラップ"};
    public static string[] badStateEn={string.Empty,"Poison","Super poison","Angry","Sleep","Peguin walk","Moge moge","Super sleep","Not action","Banana","Seal","Skill trap"};



    /// <summary>
    /// Returns 2.0 when the attacker's element beats the guard's, 0.5 when it loses, else 1.0: FIRE
    /// on WIND gives 2.0 and WIND on FIRE gives 0.5, while LIGHT and DARK each give 2.0 against the
    /// other and never 0.5. NONE on either side gives 1.0.
    /// </summary>
    public static float getElementAttack(Element attack,Element guard){
        //補正値を取る。火>風>水>火が有効。光<>闇
        switch(attack){
        case Element.NONE :
            return 1.0f;
        case Element.FIRE :
            switch(guard){
            case Element.WATER :
                return 0.5f;
            case Element.WIND :
                return 2.0f;
            }
            return 1.0f;
        case Element.WATER :
            switch(guard){
            case Element.WIND :
                return 0.5f;
            case Element.FIRE :
                return 2.0f;
            }
            return 1.0f;
        case Element.WIND :
            switch(guard){
            case Element.FIRE :
                return 0.5f;
            case Element.WATER :
                return 2.0f;
            }
            return 1.0f;
        case Element.LIGHT :
            if(guard==Element.DARK){
                return 2.0f;
            }
            return 1.0f;
        case Element.DARK :
            if(guard==Element.LIGHT){
                return 2.0f;
            }
            return 1.0f;
        }
        return 1.0f;
    }

    /// <summary>
    /// Only the six listed states return true; poison, anger, sealing, skill trap, ALLSLEEP and
    /// RANDOM return false.
    /// </summary>
    public static bool isCanNotActionBadState(BadState bs){
        switch(bs){
            case BadState.SLEEP:
            case BadState.PENZO:
            case BadState.MOGE:
            case BadState.SUPERSLEEP:
            case BadState.NOACTION:
            case BadState.BANANA:
            return true;
        }
        return false;
    }
}
