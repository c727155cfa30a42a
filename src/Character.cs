/*
 * Builds a character's stats from its lib_c row and grows them by level. makeLv1 copies the base
 * values and learns level-1 entries; each lvup adds the row's growth columns and learns what the
 * row assigns to the new level. Skills and specials sit in parallel slot arrays where ID 0 marks
 * an empty slot. learn fills the first empty slot, and lookups by ID return the first matching
 * index or -1. nowLearnSkills and nowLearnSpecials collect what was learned since lvup(int) last
 * cleared them. The library references must be refreshed through setGameData when the GameData
 * instance changes.
 */
using System.Collections.Generic;

/// <summary>
/// キャラクタークラス
/// </summary>
public class Character
{
	private GameData gd = null;
	
	private CharaDLab lib_c = null;
	private SkillDLab lib_skill = null;
	private SpecialDLab lib_spe = null;

	//このクラスが使う変数
	public int id;
	public string name = string.Empty;

	public string nameEnglish = string.Empty;
	/// <summary>
	/// para is indexed by Character.Para, values 0 to 11, within paraMax entries.
	/// </summary>
	public int[] para = new int[ paraMax ];
	/// <summary>
	/// Static fields are initialized before any instance exists, so para gets 50 entries even
	/// though paraMax is declared below it; the same holds for skillMax and specialMax.
	/// </summary>
	public static int paraMax = 50;
	
	public int[] skill = new int[ skillMax ];
	public int[] skillLv = new int[ skillMax ];
	public int[] skillItemNum = new int[ skillMax ];
	public int[] skillUseNum = new int[ skillMax ];
	public static int skillMax = 20;
	
	public int[] special = new int[ specialMax ];
	public int[] specialLv = new int[ specialMax ];
	public int[] specialNum = new int[ specialMax ];
	public bool[] specialOn = new bool[ specialMax ];
	public static int specialMax = 10;
	
	/// <summary>
	/// Labels indexed like Character.Para: an empty entry for NONE, then LV, HP, HPMAX, SP, SPMAX
	/// and the six stats.
	/// </summary>
	public static string[] PARA = new string[]{
		"",
		"Lv","Hp","Hp","Sp","Sp",
		"力","守","早","魔","知","運",
	};
	
	public static string[] PARAEN = new string[]{
		"",
		"Lv","Hp","Hp","Sp","Sp",
		"At","Gu","Spe","Ma","Int","Lu",
	};
	
	
	
	//このキャラがだした習得スキル
	List<int> nowLearnSkills = new List< int >();
	List<int> nowLearnSpecials = new List< int >();
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public Character()
	{
	}
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="idd">Identifier.</param>
	public Character( int idd, GameData gdd )
	{
		gd = gdd;
		
		lib_c     = gdd.lib_c;
		lib_skill = gd.lib_skill;
		lib_spe   = gd.lib_spe;
		
		// lib_c must be assigned before makeLv1, which reads the row.
		makeLv1( idd );
	}
	
	
	/// <summary>
	/// gdが変わることを想定
	/// </summary>
	/// <param name="gdd">Gdd.</param>
	public void setGameData( GameData gdd )
	{
		gd = gdd;

		lib_c     = gdd.lib_c;
		lib_skill = gd.lib_skill;
		lib_spe   = gd.lib_spe;
	}

	/// <summary>
	/// 1レベルのステータスを作る
	/// </summary>
	/// <param name="idd">Identifier.</param>
	public void makeLv1( int idd )
	{
		id = idd;
		
		name = lib_c.getS(idd,(int)CharaDLab.Para.NAME);
		
		nameEnglish = lib_c.getS(idd,(int)CharaDLab.Para.NAMEEN);
		
		// A new character starts at level 1 with HP and SP full.
		para[ (int)Para.LV ] = 1;
		para[ (int)Para.HP ] = lib_c.get(idd,(int)CharaDLab.Para.HP);
		para[ (int)Para.HPMAX ] = para[ (int)Para.HP ];
		
		para[ (int)Para.SP ] = lib_c.get(idd,(int)CharaDLab.Para.SP);
		para[ (int)Para.SPMAX ] = para[ (int)Para.SP ];
		
		// POWER through LUCK (6 to 11) map onto the library's POWER through LUCK columns (13 to
		// 18), because both enums list these stats in the same order.
		for( int i=0; i<6; i++ )
		{
			para[ (int)Para.POWER+i ] = lib_c.get(idd,(int)CharaDLab.Para.POWER+i);
		}
		
		// Level-1 entries are learned at once; they also land in nowLearnSkills and
		// nowLearnSpecials, since nothing clears them here.
		learnSkill(1);
		learnSpecial(1);
	}
	
	/// <summary>
	/// レベルを指定したレベル分をあげる
	/// </summary>
	public void lvup( int x )
	{
		// Clearing first makes getLearnSkills and getLearnSpecials report only what this batch
		// learned; a lone lvup() call appends without clearing.
		nowLearnSkills.Clear();
		nowLearnSpecials.Clear();
		for( int i=0; i<x; i++ ) lvup();
	}
	/// <summary>
	/// レベルを指定したレベル分をあげる
	/// </summary>
	public void lvup()
	{
		//レベル上限はここでは編集できない
		if( para[ (int)Para.LV ] >= 99 ) return;
		
		// Capped at 99: for example, a level 98 character given lvup(5) gains one level, and the
		// other four calls change nothing.
		para[ (int)Para.LV ] ++ ;
		
		para[ (int)Para.HPMAX ] += lib_c.get(id,(int)CharaDLab.Para.UPHP);
		// Current HP and SP are refilled to the new maximum on each level.
		para[ (int)Para.HP ] = para[ (int)Para.HPMAX ];
		
		para[ (int)Para.SPMAX ] += lib_c.get(id,(int)CharaDLab.Para.UPSP);
		para[ (int)Para.SP ] = para[ (int)Para.SPMAX ];
		
		for( int i=0; i<6; i++ )
		{
			// UPPOWER through UPLUCK (21 to 26) feed POWER through LUCK in the same order.
			para[ (int)Para.POWER+i ] += lib_c.get(id, (int)CharaDLab.Para.UPPOWER + i );
		}
		
		learnSkill(para[ (int)Para.LV ]);
		learnSpecial(para[ (int)Para.LV ]);
	}
	
	/// <summary>
	///レベルアップ時やアイテムやアビリティを使った時のスキルのレベルアップ処理
	/// </summary>
	/// <param name="idd">Identifier.</param>
	public void lvupSkill( int idd )
	{
		lvupSkillSpe( idd, 0 );
	}
	/// <summary>
	///レベルアップ時やアイテムやアビリティを使った時のスキルのレベルアップ処理
	/// </summary>
	/// <param name="idd">Identifier.</param>
	public void lvupSpecial( int idd )
	{
		lvupSkillSpe( idd, 1 );
	}
	/// <summary>
	/// スキルかアビリティのレベルアップ処理
	/// </summary>
	/// <param name="idd">Idd : スキルかアビリティのID</param>
	/// <param name="mode">Mode : 0=スキル、1=アビリティ</param>
	public void lvupSkillSpe( int idd, int mode)
	{
		// Raises by one the first slot holding idd whose level is below 5. An ID not held, one
		// already at 5, or a mode other than 0 or 1 changes nothing.
		if( mode == 0 )
		{
			for( int i=0; i<skill.GetLength(0); i++ )
			{
				if( skill[i] == idd && skillLv[i]<5 )
				{
					skillLv[i] ++;
					break;
				}
			}
		}
		else if( mode == 1 )
		{
			for( int i=0; i<special.GetLength(0); i++ )
			{
				
				if( special[i] == idd && specialLv[i]<5 )
				{
					specialLv[i] ++;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// 指定したレベルでスキルを習得可能かチェック
	/// </summary>
	/// <returns>The skill.</returns>
	/// <param name="lvv">Lvv.</param>
	public bool learnSkill( int lvv )
	{	
		return learn( lvv, 0 );
	}
	/// <summary>
	/// 指定したレベルでアビリティを習得可能かチェック
	/// </summary>
	/// <returns>The special.</returns>
	/// <param name="lvv">Lvv.</param>
	public bool learnSpecial( int lvv )
	{
		return learn( lvv, 1 );
	}
	/// <summary>
	/// の習得を処理する関数
	/// </summary>
	/// <returns>The skill.</returns>
	/// <param name="lvv">Lv</param>
	/// <param name="mode">Mode: 0=スキル、1=アビリティ</param>
	public bool learn( int lvv, int mode )
	{
		// Every library pair whose level column equals lvv is learned, so several entries at one
		// level all arrive together. An ID is skipped if a slot scanned before the first empty one
		// already holds it. Returns true if anything new was stored.
		bool learnf = false;
		
		//( int)Para.SKILL+2*x を参照してくる
		for( int i=0; i<10; i++ )
		{
			// Any mode other than 0 takes the special branch.
			if( mode == 0 && lib_c.get( id, (int)CharaDLab.Para.SKILL+i*2+1 ) == lvv )
			{
				int learnskill = lib_c.get( id, (int)CharaDLab.Para.SKILL+i*2+0 );
				for( int j=0; j<skill.GetLength(0); j++ )
				{
					//同じスキルをもっているならはじき
					if( skill[j] == learnskill )break;
					
					//1個あったら新しくすでに習得しているスキルと入れ替えます。
					if( skill[j] == 0 ) 
					{
						skill[j] = learnskill;
						// The start level and ITEMNUM come from the skill library row for the
						// learned ID.
						skillLv[j] = lib_skill.get( learnskill, (int)SkillDLab.Para.STARTLV );
						skillItemNum[j] = lib_skill.get( learnskill, (int)SkillDLab.Para.ITEMNUM );
						learnf = true;
						
						//今回学習したスキルにセットする
						nowLearnSkills.Add( learnskill );
						break;
					}
				}
			}
			else if( mode != 0 && lib_c.get( id, (int)CharaDLab.Para.SPECIAL+i*2+1 ) == lvv )
			{
				int learnskill = lib_c.get( id, (int)CharaDLab.Para.SPECIAL+i*2+0 );
				for( int j=0; j<special.GetLength(0); j++ )
				{
					if( special[j] == learnskill )break;
					
					//1個あったら新しくすでに習得しているスキルと入れ替えます。
					if( special[j] == 0 ) 
					{	
						special[j] = learnskill;
						specialLv[j] = lib_spe.get( learnskill, (int)SpecialDLab.Para.STARTLV );
						// specialNum is filled from the INVOKENUM column, just as skillItemNum is
						// for skills.
						specialNum[j] = lib_spe.get( learnskill, (int)SpecialDLab.Para.INVOKENUM );
						learnf = true;
						
						//今回学習したスキルにセットする
						nowLearnSpecials.Add( learnskill );
						break;
					}
				}
			}
		}
		
		return learnf;
	}
	
	/// <summary>
	/// スキルの習得スキルを返す。
	/// </summary>
	/// <returns>The learn skills.</returns>
	public int[] getLearnSkills()
	{
		return nowLearnSkills.ToArray();
	}
	/// <summary>
	/// 特殊技能の習得を返す。
	/// </summary>
	/// <returns>The learn specials.</returns>
	public int[] getLearnSpecials()
	{
		return nowLearnSpecials.ToArray();
	}
	
	/// <summary>
	///  インスタンスを複製する。
	/// </summary>
	/// <returns>The copy.</returns>
	public Character copy()
	{
		// A single loop up to paraMax also copies the skill and special arrays, with each guarded
		// by its own length; the new instance gets no library references.
		Character c = new Character();
		
		c.id = this.id;
		c.name = this.name;
		c.nameEnglish = this.nameEnglish;
		
		for( int i=0; i<Character.paraMax; i++ ) 
		{
			c.para[ i ] = this.para[ i ];
			
			if( i<Character.skillMax )
			{
				c.skill[ i ] = this.skill[ i ];
				c.skillLv[ i ] = this.skillLv[ i ];
				c.skillItemNum[ i ] = this.skillItemNum[ i ];
			}
			
			if( i<Character.specialMax )
			{
				c.special[ i ] = this.special[ i ];
				c.specialLv[ i ] = this.specialLv[ i ];
				c.specialNum[ i ] = this.specialNum[ i ];
			}
		}
		
		return c;
	}
	
	/// <summary>
	/// ステータスの配列を返す
	/// </summary>
	/// <returns>The para.</returns>
	/// <param name="p">P.</param>
	public int getPara( Para p )
	{
		return (int)p;
	}
	
	/// <summary>
	/// どのスキルがどれだけ使われたか記録（アイテムを使った時）
	/// </summary>
	/// <param name="skillid">Skillid.</param>
	public void useItemSkill( int skillid )
	{
		// skillid must be held; otherwise getSkillIndex returns -1 and the array access throws
		// IndexOutOfRangeException, as in useSkillCount and getUseSkillNum.
		skillItemNum[ getSkillIndex(skillid) ]++;
	}
	
	/// <summary>
	/// スキルの使用回数をカウントする。
	/// これはクエスト中並行で回数を減らしていくことに使う。
	/// </summary>
	/// <param name="skillid">Skillid.</param>
	public void useSkillCount( int skillid )
	{
		skillUseNum[ getSkillIndex(skillid) ]++;
	}
	
	/// <summary>
	/// 使ったスキル数を返す。
	/// </summary>
	/// <returns>The use skill number.</returns>
	/// <param name="skillid">Skillid.</param>
	public int getUseSkillNum( int skillid )
	{
		return  skillUseNum[ getSkillIndex(skillid) ];
	}
	
	/// <summary>
	///スキルの取得したインデックス番号を取得する（skillという配列で）
	/// </summary>
	/// <returns>The skill index.</returns>
	public int getSkillIndex( int skillid )
	{
		for( int i=0; i< skill.GetLength(0); i++ )
		{
			if( skill[i] == skillid )
			{
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Getspeindex the specified id.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public int getSpeIndex( int id )
	{
		for( int i=0; i<special.GetLength(0); i++ )
		{
			if( special[i] == id )
			{
				return i;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// キャラ戦闘力を計算
	/// </summary>
	/// <returns>The tuyosa.</returns>
	public int getTuyosa()
	{
		int sum = 0;
		// Sums HPMAX, SPMAX and the five stats POWER through INT. For example, HPMAX 30, SPMAX 10
		// and five stats of 5 give 65.
		sum += para[ (int)Para.HPMAX ];
		sum += para[ (int)Para.SPMAX ];
		for( int i=0; i<5; i++ ) sum += para[ (int)Para.POWER+i ];
		
		return sum;
	}
							   
	/// <summary>
	///スキルの習得が何Lvか
	/// </summary>
	/// <returns>The skill learn lv.</returns>
	public int getSkillLearnLv( int id )
	{
		// Reads the library row, not the learned slots: it returns the level column of the first
		// skill pair whose ID equals id, or 0.
		for( int i=0; i<10; i++ )
		{
			int sid = lib_c.get( this.id, (int)CharaDLab.Para.SKILL+i*2);
			if( sid == id )
			{
				return lib_c.get( this.id, (int)CharaDLab.Para.SKILL+i*2+1 );
			}
		}
		return 0;
	}
	/// <summary>
	/// アビリティの習得が何Lvか
	/// </summary>
	/// <returns>The skill learn lv.</returns>
	public int getSpeLearnLv( int id )
	{
		// Same lookup over the ten special pairs from the SPECIAL column.
		for( int i=0; i<10; i++ )
		{
			int sid = lib_c.get( this.id, (int)CharaDLab.Para.SPECIAL+i*2);
			if( sid == id )
			{
				return lib_c.get( this.id, (int)CharaDLab.Para.SPECIAL+i*2+1 );
			}
		}
		return 0;
	}
	
	
	/// <summary>
	/// ステータスのパラメータ列挙():parametersのindexを指定
	/// </summary>
	public enum Para
	{
		/// <summary>
		/// Values 0 to 11 index para, with NONE taking index 0.
		/// </summary>
		NONE, LV, HP, HPMAX, SP, SPMAX,
		POWER, GUARD, SPEED, MAGIC, INT, LUCK
	};
	
}
