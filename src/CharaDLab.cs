/// <summary>
/// キャラライブラリーExcelシート
/// </summary>
public class CharaDLab : MyDataLib
{
	public CharaDLab( string filename )
	{
		loadT( filename );
	}
	
	//スキルレベルの習得を取得する
	public int learnSkill( int charaID, int lvv )
	{
		// Scans the ten skill pairs (ID, learn level) from the SKILL column and returns the ID of
		// the first pair whose level equals lvv, or 0 if none does.
		for( int i=0; i<10; i++ )
		{
			if( lvv == get( charaID, (int)Para.SKILL+2*i+1 ) )
			{
				return get( charaID, (int)Para.SKILL+2*i+0 );
			}
		}
		return 0;
	}
	
	/// <summary>
	/// キャラタイプ
	/// </summary>
	public enum CharaType
	{
		NONE,
		DRAGON,
		ZODIAC,
	}
	
	/// <summary>
	/// パラメータ
	/// </summary>
	public enum Para
	{
		ID=0,
		NAME,
		DESCRIPTION,
		NAMEEN,
		DESCRIPTIONEN,
		
		REMARKS,
		UNLOCK,
		IMAGEID,
		RARE,
		RAREPER,
		
		EXP,
		HP,
		SP,
		POWER,
		GUARD,
			
		SPEED,
		MAGIC,
		INT,
		LUCK,
		UPHP,
			
		UPSP,
		UPPOWER,
		UPGUARD,
		UPSPEED,
		UPMAGIC,
			
		UPINT,
		UPLUCK,
	
		/// <summary>
		/// SKILL is column 27; with ten ID and level pairs each, SPECIAL is 47 and TYPE is 67.
		/// </summary>
		SKILL,
		SPECIAL=SKILL+10*2,
		
		TYPE=SPECIAL+10*2,
		ELEMENT,
		
		STEELITEM,
		STEELITEMPER,
		TRADE,
	}
	
}
