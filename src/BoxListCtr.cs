/*
 * Grid of card tiles used in CARD, DECK and BOOK modes. makeList clones one tile per card into
 * four columns, skipping cards whose TRADE value is 1 or more in CARD and DECK modes, then sorts.
 * cardClickTask runs every frame and turns a mouse release into a tile click unless the press
 * moved, passing the card id to the Click handlers. A sort reorders a cached array of cinfos
 * indexes, moves each tile's RectTransform to its new slot and saves the choice in
 * GameData.box_sort.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BoxListCtr : MonoBehaviour
{
	public enum Mode{NONE,CARD,DECK,BOOK}

	private MyWork w;
	private GameData gd;

	public GameObject baseCard;
	public RectTransform baseCardRect;
	private Vector3 baseCardRectPos;
	public BoxListBaseCard boxlistbcard;
	public Image baseImg;
	public GameObject sortButtonOb;

	public Mode mode;
	public CardInfo[] cinfos;
	/// <summary>
	/// While true, cardClickTask does nothing; the screens set it while a card window is open.
	/// </summary>
	private bool tapOff;
	/// <summary>
	/// Set when the pointer moves more than 5 pixels vertically during a press, so the release
	/// counts as a drag, not a tap.
	/// </summary>
	private bool cardClickTask_cardTapOff;
	private bool cardClickTask_mouseCheck;
	/// <summary>
	/// -100000 means no position has been recorded yet, and the drag check is skipped while it
	/// holds.
	/// </summary>
	private int cardClickTask_mouseY = -100000;//初期値
	public Click click;
	private bool cardClickOff;
	public Text sortButton;
	/// <summary>
	/// Sprites of the tiles made so far, with null for skipped cards; used only while makeList
	/// runs.
	/// </summary>
	List<Sprite> makeListSprite = new List<Sprite>();

	public enum Sort{GET,RARE,LEVEL,POWER}
	public Sort sort;
	private bool sortnow;
	private int[] sortIndex;

	// Use this for initialization
	void Start ()
	{
		baseCard.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		cardClickTask();
	}

	//---------------　外から色々呼ぶ
	//最初の初期化
	public void init(GameData gd, CardInfo[] cinfos, Mode mode, Click cc)
	{
		if(w == null)
		{
			w = this.gameObject.AddComponent<MyWork>();
		}
		this.gd = gd;
		baseCardRectPos = baseCardRect.position;
		if(mode == Mode.BOOK)
		{
			sortButtonOb.SetActive(false);
		}

		// This adds rather than replaces the handler, so each init call registers one more.
		addClick(cc);
		makeList(cinfos,mode);
	}

	void cardClickTask()
	{
		if(tapOff){return;}

		//送るの中か上か反対向きかキャンセル
		if(cardClickTask_mouseCheck)
		{
			int my  = (int)Input.mousePosition.y;
			if(cardClickTask_mouseY  != my )
			{
				if(cardClickTask_mouseY  == -100000)
				{
				}else if(Mathf.Abs(my  - cardClickTask_mouseY )>5)
				{
					// A move over 5 pixels, e.g. from y=400 to y=407, turns this press into a
					// drag; the flag clears on release.
					cardClickTask_cardTapOff = true;
				}
				cardClickTask_mouseY  = my ;
			}
		}

		if(Input.GetMouseButtonDown(0))
		{
			cardClickTask_mouseCheck = true;
			cardClickTask_mouseY = (int)Input.mousePosition.y;
		}

		if(!cardClickTask_cardTapOff && Input.GetMouseButtonUp(0))
		{
			//------------*ソートボタンタップ
			GameObject oji = w.hitRayUI((Vector2)Input.mousePosition,"BoxSortButton");
			if(oji)
			{
			}else
			{
				//------------------カードタップ
				GameObject hitcard = w.hitRayUI((Vector2)Input.mousePosition,"BoxCard");
				if(hitcard)
				{
					cardClick(hitcard.GetComponent<BoxListBaseCard>().cardID);
				}
			}
			cardClickTask_mouseCheck = false;
		}else if(cardClickTask_cardTapOff && Input.GetMouseButtonUp(0))
		{
			cardClickTask_cardTapOff = false;
			cardClickTask_mouseCheck = false;
		}
	}

	public void setTapOff()
	{
		tapOff = true;
	}

	public void offTapOff()
	{
		tapOff = false;
	}

	public void makeList(CardInfo[] cinfos, Mode mode)
	{
		this.mode = mode;
		this.cinfos = cinfos;
		// The backing image height is 180 per row of four plus two extra rows, so 10 cards give
		// 180*(2+2)=720.
		baseImg.rectTransform.sizeDelta = new Vector2(baseImg.rectTransform.sizeDelta.x,180*(cinfos.GetLength(0)/4+2));



		//カード作る		
		makeListSprite.Clear();
		int index = 0;

		for(int i=0;i<cinfos.GetLength(0);i++)
		{
			if(mode == Mode.CARD || mode == Mode.DECK)
			{
				//外部通信入ったら
				if(gd.lib_c.get(cinfos[i].id,(int)CharaDLab.Para.TRADE) >= 1)
				{
					// These entries get no tile and do not advance index, but a null keeps
					// makeListSprite one entry per cinfos item.
					makeListSprite.Add(null);
					continue;
				}
			}
			//-----------------SpritePathを同じものまで探して代入するのは時間ない IDも入力しない
			makeCard(cinfos[i],index,mode);
			index++;
		}
		makeListSprite.Clear();
			//デッキ作るときもすべて
		if(mode == Mode.CARD || mode == Mode.DECK)
		{
			//最後に一回だけ寄せる　ゲームドータに保存された数値
			if(gd.box_sort != Sort.GET)////もし入手順以外だったら
			{
				// Sorting by RARE first and then by the saved sort makes the saved sort start from
				// the RARE order, since each cardSort reorders the array the previous call left.
				Sort fsorg = gd.box_sort;
				//****順番に注意***デカフォね～デフォとなるとしれ
				changeSort(Sort.RARE);//最初はRAREでだす
				changeSort(fsorg);//次を入れる
			}else
			{
				changeSort(Sort.GET);//たまたま最初が入手だったら 
			}
		}else
		{
			Sort fsorg = gd.box_sort;
			changeSort(Sort.RARE);//入れとく そうじゃないと起動する前にsortのリストを正しく表示できない
			gd.box_sort = fsorg;// The album keeps the box's saved sort.
		}
	}

	/// <summary>
	/// Builds one tile: picks the face sprite, fills boxlistbcard with level, count and rarity,
	/// clones baseCard under baseImg and places the clone at grid slot pos.
	/// </summary>
	void makeCard(CardInfo cinfo,int pos,Mode mode)
	{
		Sprite sprite=null;

		//----------サムムネイルは一番以外 １個前のSpritePathを返す sprite
		if(pos >0)
		{
			// Reuses the sprite of an earlier card with the same id; a skipped card holds null in
			// makeListSprite, so its index lines up with cinfos.
			for(int i=0;i<pos;i++)
			{
				if(cinfos[i].id == cinfo.id)
				{
					sprite = makeListSprite[i];
					break;
				}
			}
		}

		//IDから必要な情報を探す

		int zono = 999;
		// Sprite choice is face999 for locked cards, face998 for not-obtained ones, and otherwise
		// face plus the library IMAGEID.
		if(cinfo.notgetcard)
		{
			zono = 998;//notcard
		}

		if(!cinfo.lockcard && !cinfo.notgetcard)
		{
			zono = gd.lib_c.get(cinfo.id,(int)CharaDLab.Para.IMAGEID);
		}

		if(sprite == null)
		{
			sprite = w.loadRSprite("img/chara/face"+zono);
		}

		makeListSprite.Add(sprite);


		int rare = -1;//レア度で下とか裏向きとかに変化
		rare = gd.lib_c.get(cinfo.id,(int)CharaDLab.Para.RARE);



		//作る
		boxlistbcard.init(cinfo.lv,cinfo.num,zono,rare,cinfo.id,sprite,cinfo);
		// Level shows outside BOOK mode; the count shows only in CARD mode and only when it is not
		// zero.
		if(mode == Mode.BOOK)
		{
			boxlistbcard.lvObject.SetActive(false);
		}else
		{
			boxlistbcard.lvObject.SetActive(true);
		}
		if(mode == Mode.CARD)
		{		
			if(cinfo.num == 0)
			{
				boxlistbcard.numObject.SetActive(false);
			}else
			{
				boxlistbcard.numObject.SetActive(true);
			}
		}else
		{
			boxlistbcard.numObject.SetActive(false);
		}

		GameObject go = GameObject.Instantiate(baseCard);
		go.transform.parent = baseImg.transform;
		RectTransform rect = go.GetComponent<RectTransform>();
		cinfo.rect = rect;//rectgoをcinfoに保存 intanceと代入の順番に注意！
		cinfo.basecard = go.GetComponent<BoxListBaseCard>();

		rect.transform.localPosition = makePos(pos);
		rect.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
		go.SetActive(true);
	}

	/// <summary>
	/// Four columns 150 apart and rows 180 down from the base tile, so index 5 gives x+150, y-180.
	/// </summary>
	public Vector3 makePos(int index)
	{
		Vector3 pos = baseCardRect.localPosition;
		pos.x += 150*(index%4);
		pos.y -= 180*(index/4);
		return pos;
	}



	//cardclickデリゲート
	public void addClick(Click cc)
	{
		click += cc;
	}

	public void cardClick(int id)
	{
		if(cardClickOff)
		{
			return;
		}
		click(id);
	}

	public void cardClickOffSet()
	{
		cardClickOff = true;
	}

	public void cardClickOffOff()
	{
		cardClickOff = false;
	}

	//入手したよの
	public void upCardLvNum(int id)
	{
		// Refreshes the first entry with this id from the box: re-reads level and count, updates
		// the tile text and hides the count when it is zero or less.
		for(int i=0;i<cinfos.GetLength(0);i++)
		{
			if(id == cinfos[i].id)
			{
				CardBox.Card card = gd.box.getCardInBox(cinfos[i].id);

				//Levelとnumを取得
				cinfos[i].lv = card.c.para[card.c.getPara(Character.Para.LV)];
				cinfos[i].num = card.num;

				//その基盤からsetLvNumh
				cinfos[i].basecard.setLvNum(cinfos[i].lv,cinfos[i].num);
				if(card.num <= 0)
				{
					cinfos[i].basecard.numObject.SetActive(false);
				}else
				{
					cinfos[i].basecard.numObject.SetActive(true);
				}
				break;
			}
		}
	}

	public void sortClick()
	{
		if(sortnow){return;}
		gd.se(1);
		changeSort();
	}

	public void changeSort()
	{
		int i = (int)sort;
		i++;
		if(i >3){i = 0;}
		changeSort((Sort)i);
	}

	public void changeSort(Sort sort)
	{
		this.sort = sort;
		gd.box_sort = sort;
		changeSortButtonText(sort);
		if(cinfos.GetLength(0) > 1)
		{
			cardSort(sort);
		}
	}

	public void changeSortButtonText(Sort sort)
	{
		
		string[] jp = new string[]{"入手","レア","ﾚﾍﾞﾙ","強さ"};
		string[] en = new string[]{"Get","Rare","Level","Power"};
		if(GameData.english)
		{
			sortButton.text = "Sort:"+en[(int)sort];
		}else
		{
			sortButton.text = "並び順:"+jp[(int)sort];
		}
	}

	//それぞれの値を返す
	public void cardSort(Sort sort)
	{
		sortnow = true;//連続タップ禁止

		List<int> indexList = new List<int>();
		List<int> sortValues = new List<int>();
		// The index list is built once, skipping TRADE cards in CARD and DECK modes; later calls
		// reuse the order the last sort left.
		if(sortIndex == null)
		{
			for(int i=0;i<cinfos.GetLength(0);i++)
			{
				if(mode == Mode.CARD || mode == Mode.DECK)
				{
					//外部通信入ったら
					if(gd.lib_c.get(cinfos[i].id,(int)CharaDLab.Para.TRADE) >= 1)
					{
						continue;
					}
				}
				//-----------------SpritePathを同じものまで探して代入するのは時間ない IDも入力しない
				indexList.Add(i);
			}
			sortIndex = indexList.ToArray();
		}

		//並び替えのリストを作る
		int k=0;
		// One value per index, in sortIndex order: GET uses the box getNo, RARE the card id, LEVEL
		// the entry level and POWER the box card's getTuyosa.
		for(int i=0;i<sortIndex.GetLength(0);i++)
		{
			k = sortIndex[i];

			if(sort == Sort.GET)//入手
			{
				CardBox.Card card = gd.box.getCardInBox(cinfos[k].id);
				sortValues.Add(card.getNo);
			}else if(sort == Sort.RARE)//レア度
			{
				sortValues.Add(cinfos[k].id);
			}else if(sort == Sort.LEVEL)//レベル
			{
				sortValues.Add(cinfos[k].lv);
			}else if(sort == Sort.POWER)
			{
				CardBox.Card card = gd.box.getCardInBox(cinfos[k].id);
				sortValues.Add(card.c.getTuyosa());
			}
		}

		if(sortIndex == null)
		{
			sortIndex = indexList.ToArray();
		}
		//※値は逆にして最大値から抜いていくやつは大きいほうが上だから
		if(sort == Sort.RARE)
		{
			// RARE puts smaller ids first, and the other sorts put larger values first.
			sortIndex = w.sortSmall(sortIndex,sortValues.ToArray());//IDだし ★デカフォ
		}else
		{
			sortIndex = w.sortBig(sortIndex,sortValues.ToArray());//IDだし 値はそのまま出て来る IDからルートに変更するべきでは？inbox IDだといまいち
		}



		//表示の位置を変更

		//indexList[i]の大きさが004ならcinfos[0]はrect.transform.localPosition = makePos(2);…のように変化したいということ　ならtempで入れ替え
		for(int i=0;i<sortIndex.GetLength(0);i++)
		{
			// Slot i goes to the i-th sorted entry: with sortIndex {2,0,1}, cinfos[2] moves to
			// makePos(0), the first slot.
			cinfos[sortIndex[i]].rect.localPosition = makePos(i);
		}

		sortnow = false;//タップ可能
	}

	public delegate void Click(int id);
	public class CardInfo
	{
		public int id;
		public int lv = 1;
		public int num;
		public RectTransform rect;//集まったカードの基盤
		public BoxListBaseCard basecard;
		public bool lockcard;
		public bool notgetcard;

		public CardInfo(int id)
		{
			init(id,1,0);
		}

		public CardInfo(int id,int lv)
		{
			init(id,lv,0);
		}

		public CardInfo(int id,int lv,int num)
		{
			init(id,lv,num);
		}

		void init(int id,int lv,int num)
		{
			this.id = id;
			this.lv = lv;
			this.num = num;
		}
	}
}
