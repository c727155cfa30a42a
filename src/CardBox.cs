/*
 * Keeps the owned cards as Card entries, each wrapping a Character with acquisition counters.
 * addCard either creates a new entry, numbered from gd.cardGetNo and counted toward the
 * collection, or increments the counters of the existing one. The deck helpers read gd.decks and
 * look up each slot's card in gd.box, so every ID in a deck needs an entry there. When the
 * GameData instance is replaced, setGameData must be called so the box and each card point at the
 * new one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// カードボックス
/// </summary>
public class CardBox
{
	public List<Card> box = new List<Card>();
	
	
	private GameData gd = null;
	private CharaDLab lib_c = null;
	
	/// <summary>
	/// デフォルトコンストラクタ
	/// 通常はでっどコンストラクタを使う
	/// </summary>
	public CardBox()
	{
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="gdd">gd</param>
	public CardBox( GameData gdd )
	{
		gd = gdd;
		lib_c = gd.lib_c;
	}
	
	/// <summary>
	/// GameDataのインスタンスを変更した時に参照先を変える必要がある
	/// </summary>
	/// <param name="gd">Gd</param>
	public void setGameData( GameData gd )
	{
		this.gd = gd;
		lib_c = gd.lib_c;
		
		foreach( Card card in box )
		{
			card.c.setGameData( this.gd );
		}
	}

	
	/// <summary>
	/// カード追加
	/// </summary>
	/// <returns>The card.</returns>
	/// <param name="idd">Identifier.</param>
	public int addCard( int idd )
	{
		// Returns 0 for a new card, otherwise num after incrementing. For example, when the EXP
		// column is 0, a third copy gives num 2 and allNum 3.
		Card card = getCardInBox( idd );
		
		//NewCardの時
		if( card == null )
		{
			gd.cardGetNo ++;
			card = new Card( idd , gd.cardGetNo , gd );
			
			// A positive EXP column starts num at 1 instead of 0, so the first copy already
			// counts.
			if( lib_c.get(idd,(int)CharaDLab.Para.EXP)>0 ) card.num++;
			
			box.Add( card );
			
			//図鑑コンプリート用
			gd.bookCompNum ++;
			
			//図鑑を全てコンプしたとき
			if( gd.bookCompNum == GameData.CARDMAX )
			{
				gd.sd.bookCompShowFlag = true;
			}
			
			//はじめて３図鑑取得した時
			if( gd.bookCompNum == 3 )
				makeFirstAutoDeck();
			
			return 0;
		}
		
		card.num ++;
		card.allNum ++;

		return card.num;
	}
	/// <summary>
	///  カードボックスにあるカードを取得
	/// </summary>
	/// <returns>The card in box.</returns>
	/// <param name="idd">Identifier.</param>
	public Card getCardInBox( int idd )
	{
		for( int i=0; i<box.Count; i++)
		{
			// Linear search by character ID; returns the first match, or null.
			if( box[i].c.id == idd ) return box[i];
		}
		
		return null;
	}
	
	
	/// <summary>
	/// カードリストを取得
	/// </summary>
	/// <returns>The box list.</returns>
	public BoxListCtr.CardInfo[] getBoxList()
	{
		List<BoxListCtr.CardInfo> infolist = new List< BoxListCtr.CardInfo >();
		
		for( int i=0; i<box.Count; i++)
		{
			BoxListCtr.CardInfo info = new BoxListCtr.CardInfo( box[i].c.id );
			info.lv  = box[i].c.para[ (int)Character.Para.LV ];
			info.num = box[i].num;

			infolist.Add( info );
		}
		return infolist.ToArray();
	}
	
	
	/// <summary>
	/// デッキ自動生成
	/// </summary>
	private void makeFirstAutoDeck()
	{
		// Runs only when no deck exists, and builds four identical decks named Deck1 to Deck4 from
		// the first three cards in box order.
		if( gd.decks.Count>0 ) return;
		
		BoxListCtr.CardInfo[] info = getBoxList();
		int[] cardIDs = new int[3];
		for( int i=0; i<3; i++ )
		{
			cardIDs[i]= info[i].id;
		}
		
		for( int i=0; i<4; i++ )
		{
			Deck deck = new Deck();
			for( int j=0; j<deck.cardIDs.GetLength(0); j++ )
			{
				deck.cardIDs[j] = cardIDs[j];
			}
			deck.netdeck = false;
			deck.deckName = "Deck"+(i+1);
			gd.decks.Add( deck );
		}
	}
	
	/// <summary>
	/// デッキ作成（ネットワーク用）
	/// </summary>
	/// <returns>The net deck.</returns>
	public string makeNetDeckStr( int deckIndex)
	{
		string str = string.Empty;
		
		// Each card is written as id,lv, then every skill and level pair, then every special and
		// level pair, ending with a semicolon. With 20 skill slots and 10 special slots, that is
		// 62 numbers per card, empty slots included.
		for( int i=0; i<gd.decks[deckIndex].cardIDs.GetLength(0); i++ )
		{
			Deck deck = gd.decks[deckIndex];
			Character c = gd.box.getCardInBox(  deck.cardIDs[i]   ).c;
			str += string.Empty+c.id + "," + c.para[ (int)Character.Para.LV ];
			
			for( int j=0; j<c.skill.GetLength(0); j++ )
			{
				str += "," + c.skill[ j ] + "," + c.skillLv[ j ];
			}
			
			for( int j=0; j<c.special.GetLength(0); j++ )
			{
				str += "," + c.special[ j ] + "," + c.specialLv[ j ];
			}
			
			str+= ";";
		}
		
		return str;
	}
	
	/// <summary>
	///  デッキの戦闘力を取得。
	/// </summary>
	/// <returns>The deck tuyosa.</returns>
	public int getDeckTuyosa( int deckIndex)
	{
		// Sums Character.getTuyosa over every slot of the deck.
		int sum = 0;
		
		for( int i=0; i<gd.decks[deckIndex].cardIDs.GetLength(0); i++ )
		{
			Deck deck = gd.decks[deckIndex];
			Character c = gd.box.getCardInBox(  deck.cardIDs[i]   ).c;

			sum += c.getTuyosa();
		}
		
		return sum;
	}
	
		
	/// <summary>
	/// カードデータ
	/// </summary>
	public class Card
	{
		public Character c;
		/// <summary>
		/// getNo is the acquisition order from gd.cardGetNo, and allNum counts every copy. addCard
		/// keeps num at allNum minus one, plus one when the EXP column is positive.
		/// </summary>
		public int getNo;
		public int num;
		public int allNum;
		
		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public Card()
		{
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="cid">Cid.</param>
		/// <param name="getno">Getno.</param>
		public Card( int cid, int getno, GameData gdd )
		{
			c = new Character( cid ,gdd);
			getNo = getno;
			num = 0;
			allNum = 1;
		}
	}
	
	
	
}
