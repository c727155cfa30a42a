/*
 * Wraps a character for one battle and tracks the temporary effects that skills put on it: stat
 * raises and drops, shields, bad states, power-ups, charged skills, revival and similar effects.
 * Most timed effects follow one pattern. A set method turns on a flag and stores a turn count, and
 * an is or get method reads it. An up method counts one turn down and returns true on the turn the
 * effect ends, and a clear method removes it. The constructor chains the up methods into upAllTask
 * and the clear methods into clearAllTask, so a caller can advance or wipe them in one call.
 * Effective stats come from getPara(Para), which adds updownFixed and updown onto the base value
 * held in c.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleCharacter
{

	public enum Group{PLAYER,ENEMY};

	public enum Para{HPMAX,SPMAX,POWER,GUARD,SPEED,MAGIC,INT,LUCK};

	/// <summary>
	/// Size of every per-Para array (updown, updownFixed, updownReserv). It is 8 only while LUCK
	/// stays the last member of Para.
	/// </summary>
	public static int updownNum = (int)Para.LUCK+1;	// Para要素数

	public Character c;
	public Group group;
	public GameData gd;

	private SkillDLab lib_skill;
	private CharaDLab lib_c;
	private SpecialDLab lib_spe;

	// 選択したスキルやなんか
	public int activeSkillID;
	public int activeSkillSp;	// アクティブスキルに必要なSP(DownSkillPara計算済み)
	public bool activeSkillUsed;	// スキルセレクトを被って使わないように
	public int activeSpecialID;

	// プレイヤー側のターゲット
	public int targetsG = -1;	// 0:味方 1:敵
	public bool[] targets;		// 0~:味方OR敵
	/// <summary>
	/// Each entry pairs a target index with a dead flag. setSkillCache and applySkillCache copy
	/// these entries one by one, and applySkillCache can leave this field null.
	/// </summary>
	public List<Target > targets2 = new List<Target >();

	// スペル使用時のターゲット 
	public List<Target> targetsSp = new List<Target>();

	// 選択スキルキャッシュ
	public SkillCache skillCache;
	public bool stolen;


	// 空腹値
	public int hungry = 90;

	// コマンド時間かかるスキルを使用時
	public int skillNeedTurn;
	public bool skillNeedTurnSpell;
	public int waitSkill;


	/// <summary>
	/// Snapshot of a chosen skill and its targets, written by setSkillCache and restored once by
	/// applySkillCache.
	/// </summary>
	public class SkillCache
	{
		public int skillID;
		public List<Target> targets;
		public bool[] targetsB;
		public int targetG = -1;
	}

	public class Target
	{
		public bool dead;
		public int targetIndex = -1;

		public Target(int t,bool b)
		{
			targetIndex = t;
			dead = b;
		}
	}


	// かばう
	public bool guard;

	// かばったx%のダメージ受ける
	public float guardPer = 1f;

	// ステータスアップダウン値
	public int[] updown = new int[updownNum];

	// 戦闘開始時値
	public int[] updownFixed = new int[updownNum];


	// 予約アップダウン
	public int updownStartTurn;
	/// <summary>
	/// Duration that replaces updownTurn when the reserved raises land in upParaUpDownReserv.
	/// </summary>
	public int updownReservTurn;
	public int[] updownReserv = new int[updownNum];
	/// <summary>
	/// One shared countdown for all eight updown entries, so every temporary raise or drop expires
	/// on the same turn. Each setParaUpDown call overwrites it.
	/// </summary>
	public int updownTurn;


	// シールド
	public bool physicalShield;
	public int physicalShieldTurn;

	public bool physicalShieldParfect;
	public int physicalShieldParfectTurn;
	public bool allShield;
	public int allShieldTurn;
	public bool allShield2;
	public int allShield2Turn;
	public bool allShieldParfect; // 完全被ダメ吸収
	public int allShieldParfectTurn;
	/// <summary>
	/// Fraction from setAllShield; per 40 gives 0.4. It is reset to 0 when the shield ends through
	/// upAllShield or clearAllShield.
	/// </summary>
	public float allShieldPer;
	

	public bool magicShield;
	public int magicShieldTurn;


	// 攻撃魔
	public bool magicUpOn;
	public MagicUp magicUp;
	public bool attackUpOn;
	public MagicUp attackUp;
	public bool SkillUpOn;
	public MagicUp skillUp;
	public bool SkillUpToMeOn;
	public MagicUp skillUpToMe;
	public bool itemSkillUpOn;
	public MagicUp itemSkillUp;
	public bool itemSkillUpToMeOn;
	public MagicUp itemSkillUpToMe;

	/// <summary>
	/// One power-up. It is either a flat amount in num (VALUEBIG or VALUESUPER) or a multiplier in
	/// per, and num stays 0 in the multiplier case. turnReserv is a delay in turns before the
	/// effect applies.
	/// </summary>
	public class MagicUp
	{
		public int num;
		public int turn;
		public int turnReserv;
		public float per = 1f;

		/// <summary>
		/// perr is a percent, so 150 gives per 1.5. If big and superr are both true, num ends as
		/// VALUESUPER because that assignment runs last.
		/// </summary>
		public MagicUp(int perr,bool big,bool superr,int turnn,int turnre)
		{
			per = perr / 100f;
			turnReserv = turnre;
			if(big)
			{
				num = SkillDLab.VALUEBIG;
			}
			if(superr)
			{
				num = SkillDLab.VALUESUPER;
			}
			turn = turnn;
		}
	}
	
	// チャージ詠唱技持続時間
	public int chantTurn;
	/// <summary>
	/// Remaining turns for the chantTurn modifier; chantTurn is zeroed when this reaches 0.
	/// </summary>
	public int chantTurnTurn;


	// 状態異常
	public SkillDLab.BadState badState;
	public int badStateTurn;

	
	// ガッツ
	public bool guts;
	public int gutsPer;
	public int gutsTurn;

	// 回避
	public bool avoidance;
	public int avoidancePer;
	public int avoidanceTurn;


	// 状態異常ガード
	public bool guardBadState;
	public bool guardBadStateAll;
	/// <summary>
	/// Three bad-state ids, compared in isGuardBadState by casting each one to SkillDLab.BadState.
	/// </summary>
	public int[] guardBadStateIDs = new int[3];
	public int guardBadStateTurn;


	// 使用SP減少
	public bool downUseSp;
	public float downUseSpPer;
	public int downUseSpTurn;


	// 使用不能スキル
	public List<NotUseSkill> notUseSkill = new List<NotUseSkill>();
	/// <summary>
	/// Blocks one skill id for a number of turns. The list may hold several entries for the same
	/// id, and each counts down on its own.
	/// </summary>
	public class NotUseSkill
	{
		public int skillID;
		public int turn;

		public NotUseSkill(int skillid,int turnn)
		{
			skillID = skillid;
			turn = turnn;
		}
	}


	// ターンレベルアップ
	public bool tapDeLvup;
	public bool tapDeLvUPOff;
	/// <summary>
	/// Levels added by tapTapTap, subtracted again in useTapDeLvUp.
	/// </summary>
	public int tapDeLvUpAddLv;


	// ダメージ
	public bool damageToPer;
	public int damageToPerTurn;
	public float damageToPerPer = 1f;
	/// <summary>
	/// Turns upDamageToPer waits before damageToPerTurn starts counting down.
	/// </summary>
	public int damageToPerReserv;


	// 属性ブースト
	public List<SkillDLab.Element> elements = new List<SkillDLab.Element>();
	public List<ElementBoost> elementsBoost = new List<ElementBoost>();
	/// <summary>
	/// Timed multiplier for one element. setElementBoost keeps at most one entry per element.
	/// </summary>
	public class ElementBoost
	{
		public SkillDLab.Element el;
		public int turn;
		public float power = 1f;

		public ElementBoost(SkillDLab.Element ell,float po, int turnn)
		{
			el = ell;
			power = po;
			turn = turnn;
		}
	}

	
	// 速攻
	public bool fastAction;
	public int fastActionTurn;


	// 自分復活
	public bool myResurrection;
	public int myResurrectionTurn;
	/// <summary>
	/// Percent of effective HPMAX restored on revival; myResurrectionSp is the same for SPMAX.
	/// </summary>
	public int myResurrectionHp;
	public int myResurrectionSp;


	// 生存数
	public int aliveTurn;
	
	// 合計最大ダメージ
	public int TotalFullDamage;

	/// <summary>
	/// All later HP, SP and LV changes go to the object returned by c.copy(), not to the argument.
	/// The up and clear chains are built here, so any new effect must be added to addUpAll or
	/// addClearAll to take part in them.
	/// </summary>
	public BattleCharacter(Character c,Group gg,GameData gdd)
	{
		this.c = c.copy();
		group = gg;
		this.gd = gdd;

		lib_c = gd.lib_c;
		lib_skill = gd.lib_skill;
		lib_spe = gd.lib_spe;

		// 上下値を初期化
		for(int a=0; a<updownNum; a++)
		{
			updown[a] = 0;
			updownFixed[a] = 0;
		}


		// updownする時にしていする変数を連結

		// アップするときチェックする//
		addUpAll();
		
		// クリアするとき連結//
		addClearAll();
	}

	private void addUpAll()
	{
		// Order of addition is order of execution when upAllTask is invoked.
		upAllTask += upAllShield;
		upAllTask += upAttackUp;
		upAllTask += upBadState;
		upAllTask += upChantTurn;
		upAllTask += upElementBoost;
		upAllTask += upMagicUp;
		upAllTask += upNotUseSkill;
		upAllTask += upParaUpDown;
		upAllTask += upParaUpDownReserv;
		upAllTask += upPhysicalShield;
		upAllTask += upPhysicalShieldParfect;
		upAllTask += upSkillNeedTurn;
		upAllTask += upGuts;
		upAllTask += upMagicShield;
		upAllTask += upAllShield2;
		upAllTask += upAllShieldParfect;
		upAllTask += upAvoidance;
		upAllTask += upGuardBadState;
		upAllTask += upSkillUp;
		upAllTask += upSkillUpToMe;
		upAllTask += upItemSkillUp;
		upAllTask += upItemSkillUpToMe;
		upAllTask += upDamageToPer;
		upAllTask += upDownUseSp;
		upAllTask += upFastAction;
		upAllTask += upMyResurrection;
		upAllTask += upAliveTurn;
		upAllTask += upTotalFullDamage;
	}

	/// <summary>
	/// For a multicast delegate with a return value, C# returns only the last method's result. The
	/// last one chained is upTotalFullDamage, which always returns false, so an effect's end signal
	/// is only seen by calling its up method directly.
	/// </summary>
	public delegate bool upAll();
	public upAll upAllTask;


	/// <summary>
	/// Fewer methods are chained here than in addUpAll. notUseSkill, fastAction, damageToPer,
	/// aliveTurn and TotalFullDamage have no entry, so clearAllTask leaves them in place.
	/// </summary>
	private void addClearAll()
	{
		clearAllTask += clearSkillNeedTurn;
		clearAllTask += clearChantTurn;
		clearAllTask += clearBadState;
		clearAllTask += clearPhysicalShield;
		clearAllTask += clearPhysicalShieldParfect;
		clearAllTask += clearMagicShield;
		clearAllTask += clearAllShield;
		clearAllTask += clearAllShield2;
		clearAllTask += clearAllShieldParfect;
		clearAllTask += clearMagicUp;
		clearAllTask += clearAttackUp;
		clearAllTask += clearSkillUp;
		clearAllTask += clearSkillUpToMe;
		clearAllTask += clearItemSkillUp;
		clearAllTask += clearItemSkillUpToMe;
		clearAllTask += clearParaUpDown;
		clearAllTask += clearParaUpDownReserv;
		clearAllTask += clearElementBoost;
		clearAllTask += clearGuts;
		clearAllTask += clearAvoidance;
		clearAllTask += clearGuardBadState;
		clearAllTask += clearDownUseSp;
		clearAllTask += clearMyResurrection;
	}

	public delegate void clearAll();
	public clearAll clearAllTask;


	// 名前
	public string getName()
	{
		return c.name;
	}
	public string getNameEnglish()
	{
		return c.nameEnglish;
	}


	// Paraをそのまま返す
	public int getPara(Character.Para cp)
	{
		return c.para[(int)cp];
	}

	// 選択したスキルを返す
	public int getActiveSkill()
	{
		return activeSkillID;
	}

	// 選択したスキルのLvを返す
	public int getActiveSkillLv()
	{
		// Linear search of the character's skill slots; returns level 0 when the active skill is
		// not owned.
		for(int a=0; a<c.skill.GetLength(0); a++)
		{
			if(c.skill[a] == activeSkillID)
			{
				return c.skillLv[a];
			}
		}
		return 0;
	}

	// 選択したSPを返す
	public int getActiveSpecial()
	{
		return activeSpecialID;
	}

	// 選択したSPのLvを返す
	public int getActiveSpecialLv()
	{
		// Same lookup over the special slots; 0 when not found.
		for(int a=0; a<c.special.GetLength(0); a++)
		{
			if(c.special[a] == activeSpecialID)
			{
				return c.specialLv[a];
			}
		}
		return 0;
	}
	
	// プレイヤー側が選択したターゲットを返す(テスト)
	public bool[] getTargets()
	{
		return targets;
	}
	
	// プレイヤー側が選択したターゲットを返す
	public bool getTarget(int index)
	{
		return targets[index];
	}
	
	// Paraと上下値を渡す
	public int getPara(Para p)
	{
		// Effective stat = base + battle-start bonus + temporary raise. Example: base POWER 50,
		// updownFixed 10, updown -5 gives 55. The inner call resolves to the Character.Para
		// overload, which reads c.para directly.
		return getPara(paraConvert(p)) + updownFixed[(int)p] + updown[(int)p];
	}

	// Paraをいつもの間違った数値にする
	public Character.Para paraConvert(Para p)
	{
		// Maps each Para member to the Character.Para member of the same name. Their integer
		// values can differ, so the enums must not be cast into each other.
		switch(p)
		{
		case Para.HPMAX: return Character.Para.HPMAX;
		case Para.SPMAX: return Character.Para.SPMAX;
		case Para.POWER: return Character.Para.POWER;
		case Para.GUARD: return Character.Para.GUARD;
		case Para.SPEED: return Character.Para.SPEED;
		case Para.MAGIC: return Character.Para.MAGIC;
		case Para.INT: return Character.Para.INT;
		case Para.LUCK: return Character.Para.LUCK;
		}
		return Character.Para.HPMAX;
	}

	// 死亡してるか？
	public bool isDead()
	{
		// Reads raw HP from c, so any HP value below 1, including 0, counts as dead.
		if(getPara(Character.Para.HP) < 1)return true;
		return false;
	}


	// プレイヤー側のターゲットキャッシュ
	public void setSkillCache()
	{
		// targets must be non-null here, because GetLength on a null array throws. The lists and
		// arrays are copied entry by entry, so later changes to the live targets do not alter the
		// cache.
		skillCache = new SkillCache();
		skillCache.skillID = getActiveSkill();
		skillCache.targets = new List<Target>();
		skillCache.targetsB = new bool[targets.GetLength(0)];
		skillCache.targetG = targetsG;
		
		if(targets2 == null)
		{
			skillCache.targets = null;
		}else{
			for(int a=0; a<targets2.Count; a++)
			{
				skillCache.targets.Add(new Target(targets2[a].targetIndex,targets2[a].dead));
			}
		}
		
		for(int a=0; a<targets.GetLength(0); a++)
		{
			skillCache.targetsB[a] = targets[a];
		}
	}

	// スキルキャッシュを適用
	public void applySkillCache()
	{
		// Does nothing without a cache, and the cache is dropped after one use. targets2 must be
		// non-null on entry because Clear runs before the null check. targetsB must be at least as
		// long as the current targets array.
		if(skillCache == null)return;
		
		// setActiveSkill also resets activeSkillUsed, so a restored skill counts as not yet used.
		setActiveSkill(skillCache.skillID);
		targetsG = skillCache.targetG;
		targets2.Clear();
		if(skillCache.targets == null)
		{
			targets2 = null;
		}else{
			for(int a=0; a<skillCache.targets.Count; a++)
			{
				targets2.Add(new Target(skillCache.targets[a].targetIndex,skillCache.targets[a].dead));
			}
		}
		for(int a=0; a<targets.GetLength(0); a++)
		{
			targets[a] = skillCache.targetsB[a];
		}
		skillCache = null;
	}


	// SP使用
	public void useSp(int x)
	{
		// SP never goes below 0; paying 30 with 20 left gives 0.
		c.para[(int)Character.Para.SP] -= x;
		if(c.para[(int)Character.Para.SP] <= 0)
		{
			c.para[(int)Character.Para.SP] = 0;
		}
	}


	// 使用SPを減らすを加味したSPを返す
	public int getUseSpDownApply(int skillidd)
	{
		// getDownUseSp returns 1f when no reduction is active, which selects the unchanged branch.
		// Otherwise the cost is reduced by cost*per and truncated: cost 40 with per 0.25 gives 30.
		// setDownUseSp(100) also yields 1f and therefore takes the unchanged branch.
		int a = lib_skill.get(skillidd,(int)SkillDLab.Para.SP);
		float b = getDownUseSp();
		if(b == 1f)
		{
			
		}else{
			a = (int)(a - a*b);
		}
		if(a < 0)a = 0;
		return a;
	}


	// 使用SPで足りているか
	public bool isUseSp(int x)
	{
		if(c.para[(int)Character.Para.SP] >= x)return true;
		return false;
	}


	// 使用SPで足りているか？(使用SPを減らす込み)
	public bool isUseSpDownApply(int x)
	{
		// Same reduction as getUseSpDownApply but without the clamp at 0; the result is compared
		// with current SP.
		float per = getDownUseSp();
		int xx = 0;
		if(per == 1f)
		{
			xx = x;
		}else{
			xx = (int)(x - x*per);
		}
		if(c.para[(int)Character.Para.SP] >= xx)return true;
		return false;
	}


	// 空腹値追加
	public void addHungry(int x)
	{
		// Keeps hunger within 0..100. Example: 90 + 20 gives 100, and 0 - 1 gives 0.
		hungry += x;
		if(hungry < 1)hungry = 0;
		else if(hungry > 100)hungry = 100;
	}

	// 空腹値
	public int getHungry()
	{
		return hungry;
	}



	// スティールされた
	public bool isStolen()
	{
		return stolen;
	}

	// スティールした
	public void setStolen()
	{
		stolen = true;
	}



	// 庇うセット
	public void setGuard(int per)
	{
		guard = true;
		// per is a percent; 50 stores 0.5. offGuard puts it back to 1.
		guardPer = per / 100f;
	}


	// 庇ってる最中か？
	public bool isGuard()
	{
		return guard;
	}

	// 庇う率を取得
	public float getGuardPer()
	{
		return guardPer;
	}


	// 庇いを消す
	public void offGuard()
	{
		guard = false;
		guardPer = 1f;
	}


	// 本体側
	public void setParaUpDown(int x, Para para, int turn)
	{
		// Raises add up and are clamped to ±999999. The turn argument replaces the shared
		// updownTurn, which shortens or lengthens every other active raise as well.
		updown[(int)para] += x;
		if(updown[(int)para] > 999999)
		{
			updown[(int)para] = 999999;
		}else if(updown[(int)para] < -999999)
		{
			updown[(int)para] = -999999;
		}
		updownTurn = turn;
	}

	// 限界値でないか
	public bool canParaUp(Para para)
	{
		// False once the raise sits at the cap; canParaDown mirrors this at the negative cap.
		if(updown[(int)para] >= 999999)return false;
		return true;
	}

	public bool canParaDown(Para para)
	{
		if(updown[(int)para] <= -999999)return false;
		return true;
	}

	public bool upParaUpDown()
	{
		// Zero means no timed raise is running. On the call that brings the counter to 0, every
		// updown entry is wiped, including the growth added by tapTapTap.
		if(updownTurn == 0)return false;
		
		updownTurn--;
		if(updownTurn == 0)
		{
			for(int a=0; a<updown.GetLength(0); a++)
			{
				updown[a] = 0;
			}
			return true;
		}
		return false;
	}
	
	public void clearParaUpDown()
	{
		updownTurn = 0;
		for(int a=0; a<updown.GetLength(0); a++)
		{
			updown[a] = 0;
		}
	}

	// 予約
	public void setParaUpDownReserv(int x, Para para, int turn,int startturn)
	{
		// Accumulates just like setParaUpDown, but into updownReserv. Both the duration and the
		// start delay are overwritten by the latest call.
		updownReserv[(int)para] += x;
		if(updownReserv[(int)para] > 999999)
		{
			updownReserv[(int)para] = 999999;
		}else if(updownReserv[(int)para] < -999999)
		{
			updownReserv[(int)para] = -999999;
		}
		updownReservTurn = turn;
		updownStartTurn = startturn;
	}
	
	/// <summary>
	/// The reserved raises and drops land only on the turn the start countdown reaches 0. They are
	/// then added on top of the current updown, with the same plus or minus 999999 clamp, and
	/// updownTurn is replaced by the reserved duration; the reservation is then emptied.
	/// </summary>
	public bool upParaUpDownReserv()
	{
		// Example: startturn 2 means the first call only counts down to 1, and the second call
		// applies the reservation and returns true.
		if(updownStartTurn == 0)return false;
		
		updownStartTurn--;
		if(updownStartTurn == 0)
		{
			updownTurn = updownReservTurn;			
			updownReservTurn = 0;
			for(int a=0; a<updown.GetLength(0); a++)
			{
				updown[a] += updownReserv[a];
				updownReserv[a] = 0;
				if(updown[a] > 999999)
				{
					updown[a] = 999999;
				}else if(updown[a] < -999999)
				{
					updown[a] = -999999;
				}
			}
			return true;
		}
		return false;
	}

	public void clearParaUpDownReserv()
	{
		// Drops a pending reservation without touching the raises already in updown.
		updownStartTurn = 0;
		updownReservTurn = 0;
		for(int a=0; a<updownReserv.GetLength(0); a++)
		{
			updownReserv[a] = 0;
		}
	}
	
	// 平均ステータス値取得
	public int getBasePAverage()
	{
		return getBasePAverage(true,true,true,true,true,true);
	}
	/// <summary>
	/// Integer average of the selected effective stats. At least one flag must be true, because b =
	/// 0 throws DivideByZeroException at the division.
	/// </summary>
	public int getBasePAverage(bool powerr,bool guardd,bool speedd,bool magicc,bool intt,bool luckk)
	{
		int a = 0;
		int b = 0;
		if(powerr)
		{
			a+=getPara(Para.POWER);
			b++;
		}
		if(guardd)
		{
			a+=getPara(Para.GUARD);
			b++;
		}
		if(speedd)
		{
			a+=getPara(Para.SPEED);
			b++;
		}
		if(magicc)
		{
			a+=getPara(Para.MAGIC);
			b++;
		}
		if(intt)
		{
			a+=getPara(Para.INT);
			b++;
		}
		if(luckk)
		{
			a+=getPara(Para.LUCK);
			b++;
		}
		a /= b;
		return a;
	}


	// 戦闘開始時の上下値
	public void setFixParaUpDown(int all,int hp,int sp,int pow,int guar,int speed,int magic,int inte,int luck,int big,int super)
	{
		// ps maps the Para order used by updownFixed to Character.Para indices in c.para. Bonuses
		// are percents of the base value, and the all loop and the per-stat loop both add.
		// Example: all 10 and pow 20 on base POWER 200 give 20 + 40 = 60. With big == 1, every
		// selected entry instead gets VALUEBIG, and big is checked before super.
		int a = 0;
		int[] ps = new int[]{
			(int)Character.Para.HPMAX,
			(int)Character.Para.SPMAX,
			(int)Character.Para.POWER,
			(int)Character.Para.GUARD,
			(int)Character.Para.SPEED,
			(int)Character.Para.MAGIC,
			(int)Character.Para.INT,
			(int)Character.Para.LUCK};

		if(all > 0)// 全上げ分
		{
			for(int d=0; d<updownNum; d++)
			{
				if(big == 1)
				{
					a = SkillDLab.VALUEBIG;
				}else if(super == 1)
				{
					a = SkillDLab.VALUESUPER;
				}else{

					a = c.para[ps[d]]*all/100;
				}
				updownFixed[d] += a;
			}
		}

		int[] fix = new int[]{hp,sp,pow,guar,speed,magic,inte,luck};

		for(int b=0; b<updownNum; b++)
		{
			if(fix[b] > 0)
			{
				if(big == 1)
				{
					a = SkillDLab.VALUEBIG;
				}else if(super == 1)
				{
					a = SkillDLab.VALUESUPER;
				}else{
					a = c.para[ps[b]]*fix[b]/100;
				}
				updownFixed[b]+= a;
			}
		}
	}
	
	// ダメージ
	public void damage(int x)
	{
		// HP is clamped at 0, and every damage call also lowers hunger by 1.
		c.para[(int)Character.Para.HP]-=x;
		if(c.para[(int)Character.Para.HP] < 0)
		{
			c.para[(int)Character.Para.HP] = 0;
		}
		addHungry(-1);
	}
	
	// spダメージ
	public void spDamage(int x)
	{
		c.para[(int)Character.Para.SP]-=x;
		if(c.para[(int)Character.Para.SP] < 0)
		{
			c.para[(int)Character.Para.SP] = 0;
		}
	}
	
	// 減ったHPを回復したい時
	public void recover(int x)
	{
		c.para[(int)Character.Para.HP]+=x;
		// The cap is effective HPMAX, so it includes updownFixed and updown.
		if(c.para[(int)Character.Para.HP] > getPara(Para.HPMAX))
		{
			c.para[(int)Character.Para.HP] = getPara(Para.HPMAX);
		}
	}
	public void recoverSp(int x)
	{
		c.para[(int)Character.Para.SP]+=x;
		if(c.para[(int)Character.Para.SP] > getPara(Para.SPMAX))
		{
			c.para[(int)Character.Para.SP] = getPara(Para.SPMAX);
		}
	}

	// 状態異常を回復
	public bool clear(SkillDLab.BadState state)
	{
		// Only removes the given state; returns false and leaves any other state in place.
		if(badState == state)
		{
			badState = SkillDLab.BadState.NONE;
			badStateTurn = 0;
			return true;
		}
		return false;
	}

	// 状態異常を完全回復
	public void allClear()
	{
		badState = SkillDLab.BadState.NONE;
		badStateTurn = 0;
	}

	// 状態異常をセット
	public void setBadState(SkillDLab.BadState statee,int turn)
	{
		badState = statee;
		badStateTurn = turn;
	}


	// 状態異常を進める
	public bool upBadState()
	{
		// Counts down while a state is set and clears it once the count reaches 0 or less.
		if(badState == SkillDLab.BadState.NONE)return false;

		badStateTurn--;
		if(badStateTurn <= 0)
		{
			clearBadState();
			return true;
		}
		return false;
	}


	// 状態異常をクリア
	public void clearBadState()
	{
		badState = SkillDLab.BadState.NONE;
		badStateTurn = 0;
	}
	
	// SP使用SKILLの使用不可セット
	public void setNotUseSkill(int skillid,int turn)
	{
		// Appends without checking for an existing entry with the same skill id.
		notUseSkill.Add(new NotUseSkill(skillid,turn));
	}
	
	// 使用不可になっているか
	public bool isNotUseSkill(int skillid)
	{
		if(notUseSkill.Count == 0)return false;
		
		foreach(NotUseSkill ns in notUseSkill)
		{
			if(skillid == ns.skillID)return true;
		}
		return false;
	}
	
	// SP使用SKILLの使用不可ターンを進める
	public bool upNotUseSkill()
	{
		// Every entry loses one turn, then entries at exactly 0 are removed. Setting a = -1
		// restarts the scan at index 0 after each RemoveAt, so no shifted element is skipped.
		if(notUseSkill.Count == 0)return false;
		
		foreach(NotUseSkill ns in notUseSkill)
		{
			ns.turn--;
		}
		
		bool ret = false;
		for(int a=0; a<notUseSkill.Count; a++)
		{
			if(notUseSkill[a].turn == 0)
			{
				ret = true;
				notUseSkill.RemoveAt(a);
				a = -1;
			}
		}
		return ret;
	}
	
	
	// コマンド時間かかるスキルのターン数をセット
	public int makeSkillNeedTurn(int baseTurn,bool spell,int skillid)
	{
		// Returns -1 and changes nothing when baseTurn is 0 or less. For spells, getChantTurn is
		// added. Example: baseTurn 3 with chantTurn 1 active gives 3 + (-1) = 2, and the result
		// never goes below 0.
		if(baseTurn <= 0)return -1;
		skillNeedTurn = baseTurn;
		waitSkill = skillid;
		
		if(spell)
		{
			skillNeedTurn+=getChantTurn();
		}
		skillNeedTurnSpell = spell;
		
		if(skillNeedTurn <0)skillNeedTurn = 0;
		
		return skillNeedTurn;
	}
	
	// こまんどターンかかるスキルIDを返す(待機中スキル)
	public int getWaitSkill()
	{
		return waitSkill;
	}
	
	// 待機中スキル在り？
	public bool isWaitSkill()
	{
		// Skill ids above 0 count as waiting; clearSkillNeedTurn sets 0 for none.
		if(waitSkill > 0)return true;
		return false;
	}
	
	// 待機中スキルが使用可能になったか？
	public bool isWaitSkillInvokeOk()
	{
		if(skillNeedTurn <= 0)return true;
		return false;
	}
	
	// スペルのほう？
	public bool isWaitSkillIsSpell()
	{
		return skillNeedTurnSpell;
	}
	
	// 待機スキル発動
	public void useWaitSkill()
	{
		clearSkillNeedTurn();
	}
	
	// 待機ターンを進める
	public bool upSkillNeedTurn()
	{
		// Returns true only on the call that takes the wait from 1 to 0; after that, calls return
		// false.
		if(skillNeedTurn == 0)
		{
			return false;
		}
		skillNeedTurn--;
		if(skillNeedTurn==0)
		{
			return true;
		}
		return false;
	}
	
	// 待機スキルを破棄
	public void clearSkillNeedTurn()
	{
		skillNeedTurn = 0;
		waitSkill = 0;
	}
	
	
	// 詠唱技のターンを加算
	public void addChantTurn(int x,int turn)
	{
		// Amounts accumulate, while the duration is replaced by the latest call.
		chantTurn+=x;
		chantTurnTurn = turn;
	}
	
	// 詠唱技のターンを得る(足して+-が逆)
	public int getChantTurn()
	{
		// Sign is flipped so that a positive chantTurn shortens the wait in makeSkillNeedTurn.
		if(chantTurnTurn > 0)
		{
			return -chantTurn;
		}
		return 0;
	}
	
	// 詠唱技ターンを進める
	public bool upChantTurn()
	{
		if(chantTurnTurn == 0)return false;
		
		chantTurnTurn--;
		if(chantTurnTurn == 0)
		{
			chantTurn = 0;
			return true;
		}
		return false;
	}
	
	// 詠唱技ターンを終了
	public void clearChantTurn()
	{
		chantTurn = 0;
		chantTurnTurn = 0;
	}
	
	// ターンレベルアップを使用
	public void setTapDeLvup()
	{
		// Blocked after one use: useTapDeLvUp sets tapDeLvUPOff, and nothing in this class resets
		// it.
		if(tapDeLvUPOff)return;
		
		tapDeLvup = true;
		tapDeLvUpAddLv = 0;
	}
	
	// TapDeLv使用中か
	public bool isTapDeLvUp()
	{
		return tapDeLvup;
	}
	
	// TapDeLvの加算レベルが負か
	public bool isTapNow()
	{
		if(tapDeLvUpAddLv < 0)
		{
			return true;
		}
		return false;
	}
	
	// TapDeLv
	public bool tapTapTap()
	{
		// Each tap adds one level up to 99 and adds per-level growth from lib_c into updown for
		// POWER through LUCK. The lib_c column is UPHP offset by the Para index. Because the
		// growth lives in updown, expiry in upParaUpDown or clearParaUpDown also removes it.
		if(tapDeLvup && getPara(Character.Para.LV) < 99)
		{
			c.para[(int)Character.Para.LV] ++;
			tapDeLvUpAddLv ++;
			
			for(int a=(int)Para.POWER; a<updownNum; a++)
			{
				updown[a] += lib_c.get(c.id,(int)CharaDLab.Para.UPHP+a);
			}
			return true;
		}
		return false;
	}
	
	// TapDeLvの終了
	public void useTapDeLvUp()
	{
		tapDeLvup = false;
		tapDeLvUPOff = true;
		
		// Rolls back the added levels and zeroes updown for POWER through LUCK, including raises
		// that came from other skills. The HPMAX and SPMAX entries are left as they are.
		c.para[(int)Character.Para.LV] -= tapDeLvUpAddLv;
		tapDeLvUpAddLv = 0;
		
		for(int a=(int)Para.POWER; a<updownNum; a++)
		{
			updown[a] = 0;
		}
	}
	
	// ダメージを持続的に与える
	public void setDamageToPer(int per,int turn,int res)
	{
		damageToPer = true;
		damageToPerTurn = turn;
		// per is a percent; 25 stores 0.25.
		damageToPerPer = per/100f;
		damageToPerReserv = res;
	}
	
	// 持続ダメージ実行中か？
	public bool isDamageToPer()
	{
		return damageToPer;
	}
	
	// 持続ダメージの率を返す
	public float getDamageToPer()
	{
		if(damageToPer)
		{
			return damageToPerPer;
		}
		return 0f;
	}
	
	// 持続ダメージ進行
	public bool upDamageToPer()
	{
		if(damageToPer==false)return false;
		
		// Reserve turns are used up first without touching damageToPerTurn. Example: res 1 and
		// turn 2 give false, false, then true on the third call.
		if(damageToPerReserv > 0)
		{
			damageToPerReserv--;
			return false;
		}
		
		damageToPerTurn--;
		if(damageToPerTurn <= 0)
		{
			damageToPer = false;
			return true;
		}
		return false;
	}
	
	// 速攻開始
	public void setFastAction(int turn)
	{
		fastAction = true;
		fastActionTurn = turn;
	}
	
	// 速攻中か
	public bool isFastAction()
	{
		return fastAction;
	}
	
	// 速攻ターン進行
	public bool upFastAction()
	{
		// Clears the flag once the count reaches 0 or less; clearFastAction is not in
		// clearAllTask.
		if(fastAction == false)return false;

		fastActionTurn--;
		if(fastActionTurn <= 0)
		{
			fastAction = false;
			return true;
		}
		return false;
	}
	
	// 速攻終了
	public void clearFastAction()
	{
		fastAction = false;
		fastActionTurn = 0;
	}
	
	// 自動復活セット
	public void setMyResurrection(int hp,int sp,int turn)
	{
		myResurrection = true;
		myResurrectionHp = hp;
		myResurrectionSp = sp;
		myResurrectionTurn = turn;
	}

	public bool isMyResurrection()
	{
		return myResurrection;
	}
	
	public int getMyResurrectionHp()
	{
		// Percent of effective HPMAX, truncated: HPMAX 300 with 50 gives 150.
		return (getPara(Para.HPMAX) * myResurrectionHp / 100);
	}
	public int getMyResurrectionSp()
	{
		return (getPara(Para.SPMAX) * myResurrectionSp / 100);
	}
	
	// 復活
	public void useMyResurrection()
	{
		// Only a turn value of -1 ends the effect on use; any other value keeps it armed until
		// upMyResurrection runs it out.
		if(myResurrectionTurn == -1)
		{
			clearMyResurrection();
		}
	}
	
	// 自動復活進行
	public bool upMyResurrection()
	{
		if(myResurrection == false)return false;
		
		myResurrectionTurn--;
		if(myResurrectionTurn <= 0)
		{
			myResurrection = false;
			return true;
		}
		return false;
	}
	
	// 復活終了
	public void clearMyResurrection()
	{
		myResurrection = false;
		myResurrectionTurn = 0;
	}
	
	// 生存バトルターン
	public bool upAliveTurn()
	{
		// Counts consecutive turns with HP above 0 and restarts from 0 whenever HP is 0. Always
		// returns false.
		if(c.para[(int)Character.Para.HP] > 0)
		{
			aliveTurn++;
		}else{
			aliveTurn = 0;
		}
		return false;
	}
	
	// 生存バトルターンを得る
	public int getAliveTurn()
	{
		return aliveTurn;
	}
	
	// 合計最大ダメージを加算
	public void addTotalFullDamage(int x)
	{
		TotalFullDamage += x;
	}
	public int getTotalFullDamage()
	{
		return TotalFullDamage;
	}
	
	// 合計最大ダメージの終了判定
	public bool upTotalFullDamage()
	{
		// The running total is discarded whenever HP drops below 1. Always returns false.
		if(c.para[(int)Character.Para.HP] < 1)
		{
			TotalFullDamage = 0;
		}
		return false;
	}


	// 状態異常ガードセット
	public void setGuardBadState(int turn,int all,int id1,int id2,int id3)
	{
		guardBadState = true;
		// Only all == 1 guards every state; any other value falls back to the three ids.
		guardBadStateAll = all == 1? true:false;
		guardBadStateTurn = turn;
		guardBadStateIDs[0] = id1;
		guardBadStateIDs[1] = id2;
		guardBadStateIDs[2] = id3;
	}

	// 状態異常のガード可能か？
	public bool isGuardBadState(SkillDLab.BadState bs)
	{
		// With guardBadStateAll set, every state is blocked; otherwise the state must equal one of
		// the three stored ids.
		if(guardBadState)
		{
			if(guardBadStateAll)
			{
				return true;
			}else{
				for(int a=0; a<guardBadStateIDs.GetLength(0); a++)
				{
					if(bs == (SkillDLab.BadState)guardBadStateIDs[a])
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	// 状態異常ガードのターンを進める
	public bool upGuardBadState()
	{
		if(!guardBadState)return false;
		
		guardBadStateTurn--;
		if(guardBadStateTurn <= 0)
		{
			guardBadState = false;
			return true;
		}
		return false;
	}

	// GuardBadStateUP消
	public void clearGuardBadState()
	{
		guardBadState = false;
		guardBadStateTurn = 0;
	}

	// 使用SPが減る
	public void setDownUseSp(int per,int turn)
	{
		downUseSp = true;
		downUseSpPer = per/100f;
		downUseSpTurn = turn;
	}

	// 使用SPダウンの率を返す
	public float getDownUseSp()
	{
		if(downUseSp)
		{
			return downUseSpPer;
		}
		return 1f;
	}

	// 使用SPのダウンターン進める
	public bool upDownUseSp()
	{
		if(!downUseSp)return false;

		downUseSpTurn--;
		if(downUseSpTurn <= 0)
		{
			downUseSp = false;
			return true;
		}
		return false;
	}

	// 使用SPダウン効果消す
	public void clearDownUseSp()
	{
		downUseSp = false;
		downUseSpTurn = 0;
	}


	// 属性攻撃力セット
	public void setElementBoost(SkillDLab.Element el,int pow,int turnn)
	{
		// An existing boost for the element has its power and turn replaced rather than stacked.
		// pow 150 gives 1.5.
		for(int a=0; a<elementsBoost.Count; a++)
		{
			if(elementsBoost[a].el == el)
			{
				elementsBoost[a].power = pow/100f;
				elementsBoost[a].turn = turnn;
				return;
			}
		}

		elementsBoost.Add(new ElementBoost(el,pow/100f,turnn));
	}

	// ターンを進める
	public bool upElementBoost()
	{
		if(elementsBoost.Count == 0)return false;
		
		// The first pass marks expired entries with -999. The second pass removes them and
		// restarts at index 0 after each removal, so the first pass never has to change the list
		// while walking it.
		for(int a=0; a<elementsBoost.Count; a++)
		{
			elementsBoost[a].turn--;
			if(elementsBoost[a].turn <= 0)
			{
				elementsBoost[a].turn = -999;
			}
		}

		bool ret = false;
		for(int a=0; a<elementsBoost.Count; a++)
		{
			if(elementsBoost[a].turn == -999)
			{
				elementsBoost.RemoveAt(a);
				ret = true;
				a = -1;
			}
		}
		return ret;
	}

	// リセット
	public void clearElementBoost()
	{
		// Clears only the boosts; the elements list is left as it is.
		elementsBoost.Clear();
	}


	// ガッツ
	public void setGuts(int turnn,int per)
	{
		guts = true;
		gutsTurn = turnn;
		gutsPer = per;
	}

	public bool isGuts()
	{
		return guts;
	}

	public bool upGuts()
	{
		if(!guts)return false;
		
		gutsTurn--;
		if(gutsTurn <= 0)
		{
			guts = false;
			return true;
		}
		return false;
	}

	public void clearGuts()
	{
		guts = false;
		gutsTurn = 0;
	}


	// 回避
	public void setAvoidance(int per,int turn)
	{
		avoidance = true;
		avoidancePer = per;
		avoidanceTurn = turn;
	}

	public bool isAvoidance()
	{
		return avoidance;
	}

	public int getAvoidancePer()
	{
		return avoidancePer;
	}

	public bool upAvoidance()
	{
		if(!avoidance)return false;

		avoidanceTurn--;
		if(avoidanceTurn <= 0)
		{
			avoidance = false;
			return true;
		}
		return false;
	}

	public void clearAvoidance()
	{
		avoidance = false;
		avoidanceTurn = 0;
	}


	// 魔法を使用
	public void setMagicUp(int per,bool big,bool superr,int turn,int turnRe)
	{
		magicUpOn = true;
		magicUp = new MagicUp(per,big,superr,turn,turnRe);
	}

	public int getMagicUpValue(int baseP)
	{
		// Returns 0 while inactive or delayed. A flat amount is added to baseP; otherwise baseP is
		// scaled and truncated, so baseP 80 with per 1.5 gives 120. getAttackUpValue works the
		// same way.
		if(magicUpOn && magicUp.turnReserv == 0)
		{
			if(magicUp.num > 0)
			{
				return magicUp.num + baseP;
			}else{
				return (int)(baseP * magicUp.per);
			}
		}
		return 0;
	}

	public bool upMagicUp()
	{
		if(!magicUpOn)return false;

		// Delay turns are used up before duration turns. An effect created with turn 0 skips the
		// countdown and stays on until clearMagicUp.
		if(magicUp.turnReserv > 0)
		{
			magicUp.turnReserv--;
			return false;
		}

		if(magicUp.turn > 0)
		{
			magicUp.turn--;
			if(magicUp.turn == 0)
			{
				magicUpOn = false;
				magicUp = null;
				return true;
			}
		}
		return false;
	}

	public void clearMagicUp()
	{
		magicUp = null;
		magicUpOn = false;
	}



	// 攻撃力UP
	public void setAttackUp(int per,bool big,bool superr,int turn,int turnRe)
	{
		attackUpOn = true;
		attackUp = new MagicUp(per,big,superr,turn,turnRe);
	}

	public int getAttackUpValue(int baseP)
	{
		if(attackUpOn && attackUp.turnReserv == 0)
		{
			if(attackUp.num > 0)
			{
				return attackUp.num + baseP;
			}else{
				return (int)(baseP * attackUp.per);
			}
		}
		return 0;
	}

	public bool upAttackUp()
	{
		if(!attackUpOn)return false;
		
		if(attackUp.turnReserv > 0)
		{
			attackUp.turnReserv--;
			return false;
		}
		
		if(attackUp.turn > 0)
		{
			attackUp.turn--;
			if(attackUp.turn == 0)
			{
				attackUpOn = false;
				attackUp = null;
				return true;
			}
		}
		return false;
	}

	public void clearAttackUp()
	{
		attackUpOn = false;
		attackUp = null;
	}

	
	// スキル威力UP
	public void setSkillUp(int per,bool big,bool superr,int turn,int turnRe)
	{
		// Uses the shared helpers below, passing the flag and the MagicUp by ref so they act on
		// this pair of fields.
		setPowerUps(ref SkillUpOn,ref skillUp,per,big,superr,turn,turnRe);
	}
	
	public int getSkillUpValue(int baseP)
	{
		return getPowerUpsValue(SkillUpOn,skillUp,baseP);
	}
	
	public bool upSkillUp()
	{
		return upPowerUps(ref SkillUpOn,ref skillUp);
	}
	
	public void clearSkillUp()
	{
		clearPowerUps(ref SkillUpOn,ref skillUp);
	}

	// スキル威力相手に与える
	public void setSkillUpToMe(int per,bool big,bool superr,int turn,int turnRe)
	{
		setPowerUps(ref SkillUpToMeOn,ref skillUpToMe,per,big,superr,turn,turnRe);
	}
	
	public int getSkillUpToMeValue(int baseP)
	{
		return getPowerUpsValue(SkillUpToMeOn,skillUpToMe,baseP);
	}
	
	public bool upSkillUpToMe()
	{
		return upPowerUps(ref SkillUpToMeOn,ref skillUpToMe);
	}
	
	public void clearSkillUpToMe()
	{
		clearPowerUps(ref SkillUpToMeOn,ref skillUpToMe);
	}
	
	// アイテムスキル威力UP
	public void setItemSkillUp(int per,bool big,bool superr,int turn,int turnRe)
	{
		setPowerUps(ref itemSkillUpOn,ref itemSkillUp,per,big,superr,turn,turnRe);
	}
	
	public int getItemSkillUpValue(int baseP)
	{
		return getPowerUpsValue(itemSkillUpOn,itemSkillUp,baseP);
	}
	
	public bool upItemSkillUp()
	{
		return upPowerUps(ref itemSkillUpOn,ref itemSkillUp);
	}
	
	public void clearItemSkillUp()
	{
		clearPowerUps(ref itemSkillUpOn,ref itemSkillUp);
	}

	// アイテムスキル威力相手に与える
	public void setItemSkillUpToMe(int per,bool big,bool superr,int turn,int turnRe)
	{
		setPowerUps(ref itemSkillUpToMeOn,ref itemSkillUpToMe,per,big,superr,turn,turnRe);
	}
	
	public int getItemSkillUpToMeValue(int baseP)
	{
		return getPowerUpsValue(itemSkillUpToMeOn,itemSkillUpToMe,baseP);
	}
	
	public bool upItemSkillUpToMe()
	{
		return upPowerUps(ref itemSkillUpToMeOn,ref itemSkillUpToMe);
	}
	
	public void clearItemSkillUpToMe()
	{
		clearPowerUps(ref itemSkillUpToMeOn,ref itemSkillUpToMe);
	}

	// 攻撃魔UPをまとめたもの
	public void setPowerUps(ref bool onn,ref MagicUp mup,int per,bool big,bool superr,int turn,int turnRe)
	{
		onn = true;
		mup = new MagicUp(per,big,superr,turn,turnRe);
	}

	public int getPowerUpsValue(bool onn,MagicUp mup,int baseP)
	{
		// Unlike getMagicUpValue, returns baseP unchanged while inactive or delayed, so callers
		// can always use the result as the final power.
		if(onn && mup.turnReserv <= 0)
		{
			if(mup.num > 0)
			{
				return mup.num + baseP;
			}else{
				return (int)(baseP * mup.per);
			}
		}
		return baseP;
	}

	/// <summary>
	/// ref lets the helper switch the caller's own flag off and null its MagicUp when the effect
	/// expires.
	/// </summary>
	public bool upPowerUps(ref bool onn,ref MagicUp mup)
	{
		if(onn == false)return false;

		if(mup.turnReserv > 0)
		{
			mup.turnReserv--;
			return false;
		}
		
		if(mup.turn > 0)
		{
			mup.turn--;
			if(mup.turn <= 0)
			{
				onn = false;
				mup = null;
				return true;
			}
		}
		return false;
	}

	public void clearPowerUps(ref bool onn,ref MagicUp mup)
	{
		onn = false;
		mup = null;
	}

	
	// スペルシールド(物理・魔法)

	public void setPhysicalShield(int turn)
	{
		physicalShield = true;
		physicalShieldTurn = turn;
	}
	public bool isPhysicalShield()
	{
		// A turn value of -1 marks a one-shot shield. The query itself calls upPhysicalShield,
		// which takes the turn to -2 and switches the shield off, yet still reports true for this
		// hit. The other shields use the same rule.
		if(physicalShield)
		{
			if(physicalShieldTurn == -1)
			{
				upPhysicalShield();
				return true;
			}
			return true;
		}
		return false;
	}
	
	public bool upPhysicalShield()
	{
		if(!physicalShield)return false;
		
		physicalShieldTurn--;
		if(physicalShieldTurn <= 0)
		{
			physicalShield = false;
			return true;
		}
		return false;
	}
	
	public void clearPhysicalShield()
	{
		physicalShield = false;
		physicalShieldTurn = 0;
	}
	
	
	// 完全被ダメシールド
	public void setPhysicalShieldParfect(int turn)
	{
		physicalShieldParfect = true;
		physicalShieldParfectTurn = turn;
	}
	public bool isPhysicalShieldParfect()
	{
		if(physicalShieldParfect)
		{
			if(physicalShieldParfectTurn == -1)
			{
				upPhysicalShieldParfect();
				return true;
			}
			return true;
		}
		return false;
	}
	
	public bool upPhysicalShieldParfect()
	{
		if(!physicalShieldParfect)return false;
		
		physicalShieldParfectTurn --;
		if(physicalShieldParfectTurn <= 0)
		{
			physicalShieldParfect = false;
			return true;
		}
		return false;
	}
	
	public void clearPhysicalShieldParfect()
	{
		physicalShieldParfect = false;
		physicalShieldParfectTurn = 0;
	}
	

	// マジックシールド
	public void setMagicShield(int turn)
	{
		magicShield = true;
		magicShieldTurn = turn;
	}
	
	public bool isMagicShield()
	{
		if(magicShield)
		{
			if(magicShieldTurn == -1)
			{
				upMagicShield();
				return true;
			}
			return true;
		}
		return false;
	}
	
	public bool upMagicShield()
	{
		if(!magicShield)return false;
		
		magicShieldTurn--;
		if(magicShieldTurn <= 0)
		{
			magicShield = false;
			return true;
		}
		return false;
	}
	
	public void clearMagicShield()
	{
		magicShield = false;
		magicShieldTurn = 0;
	}


	// オールシールド
	public void setAllShield(int turn,int per)
	{
		allShield = true;
		allShieldTurn = turn;
		allShieldPer = per/100f;
	}
	public bool isAllShield()
	{
		if(allShield)
		{
			// For the -1 one-shot case, this switches the flag off directly instead of calling
			// upAllShield, so allShieldPer keeps its value.
			if(allShieldTurn == -1)
			{
				allShield = false;
				return true;
			}
			return true;
		}
		return false;
	}
	
	public bool upAllShield()
	{
		if(!allShield)return false;
		
		allShieldTurn--;
		if(allShieldTurn <= 0)
		{
			allShield = false;
			allShieldPer = 0f;
			return true;
		}
		return false;
	}
	
	public void clearAllShield()
	{
		allShield = false;
		allShieldPer = 0f;
		allShieldTurn = 0;
	}


	// オールシールド2
	public void setAllShield2(int turn)
	{
		allShield2 = true;
		allShield2Turn = turn;
	}
	
	public bool isAllShield2()
	{
		if(allShield2)
		{
			if(allShield2Turn == -1)
			{
				upAllShield2();
				return true;
			}
			return true;
		}
		return false;
	}
	
	public bool upAllShield2()
	{
		if(!allShield2)return false;
		
		allShield2Turn--;
		if(allShield2Turn <= 0)
		{
			allShield2 = false;
			return true;
		}
		return false;
	}
	
	public void clearAllShield2()
	{
		allShield2 = false;
		allShield2Turn = 0;
	}


	// 完全被ダメシールド
	public void setAllShieldParfect(int turn)
	{
		allShieldParfect = true;
		allShieldParfectTurn = turn;
	}
	
	public bool isAllShieldParfect()
	{
		if(allShieldParfect)
		{
			if(allShieldParfectTurn == -1)
			{
				upAllShieldParfect();
				return true;
			}
			return true;
		}
		return false;
	}
	
	public bool upAllShieldParfect()
	{
		if(!allShieldParfect)return false;
		
		allShieldParfectTurn--;
		if(allShieldParfectTurn <= 0)
		{
			allShieldParfect = false;
			return true;
		}
		return false;
	}
	
	public void clearAllShieldParfect()
	{
		allShieldParfect = false;
		allShieldParfectTurn = 0;
	}


	// 使用するスキルセット
	public void setActiveSkill(int id)
	{
		// A new selection always starts as not yet used.
		activeSkillID = id;
		resetUseActiveSkill();
	}

	// 使用するスキルのSPも計算
	public void setActiveSkillSp(int skillidd)
	{
		// Stores the reduced cost now, so later changes to downUseSp do not alter the price of
		// this selection.
		activeSkillSp = getUseSpDownApply(skillidd);
	}

	// スキル消費フラグ設定
	public void useActiveSkill()
	{
		activeSkillUsed = true;
	}
	public void resetUseActiveSkill()
	{
		activeSkillUsed = false;
	}
	public bool isUsedActiveSkill()
	{
		return activeSkillUsed;
	}
	public int getActiveSkillSp()
	{
		return activeSkillSp;
	}

	public void useActiveSkillSp()
	{
		// Pays the stored cost and zeroes it, so a second call costs nothing.
		useSp(activeSkillSp);
		activeSkillSp = 0;
	}

	
	// 使用するスペルセット
	public void setActiveSpecial(int id)
	{
		activeSpecialID = id;
	}
	
	
	// プレイヤー側敵のターゲットセット
	public void setTarget(bool[] b,int targetGroupp)
	{
		// Copies the array, so later changes to the caller's array do not reach targets.
		targets = new bool[b.GetLength(0)];
		for(int a=0; a<b.GetLength(0); a++)
		{
			targets[a] = b[a];
		}
		targetsG = targetGroupp;
	}

	// mySkillのIndex
	public int searchMySkillIndex(int id)
	{
		// Returns the slot index of the skill, or -1 when it is not owned; searchMySpecialIndex
		// does the same for specials.
		for(int a=0; a<c.skill.GetLength(0); a++)
		{
			if(id == c.skill[a])
			{
				return a;
			}
		}
		return -1;
	}

	public int searchMySpecialIndex(int id)
	{
		for(int a=0; a<c.special.GetLength(0); a++)
		{
			if(id == c.special[a])
			{
				return a;
			}
		}
		return -1;
	}

	// アイテムスキル追加
	public bool addItemSkill(int skillid,int num)
	{
		// Walks the slots in order. A slot holding the skill gets num added to its item count;
		// otherwise the first empty slot (id 0) receives the skill at Lv 1. Returns false when
		// neither kind of slot exists.
		for(int a=0; a<c.skill.GetLength(0); a++)
		{
			if(c.skill[a] == skillid)
			{
				c.skillItemNum[a] += num;
				return true;
			}else if(c.skill[a] == 0)
			{
				c.skill[a] = skillid;
				c.skillItemNum[a] += num;
				c.skillLv[a] = 1;
				return true;
			}
		}
		return false;
	}

}
