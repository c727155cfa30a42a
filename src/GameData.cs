/*
 * Game state object kept across scene loads and looked up by name from each screen. Start loads
 * the card, skill and special libraries, sets up sound and the card box, then calls load and
 * applies volumes and lite mode afterwards. save writes sd as JSON through MyWork's pref storage
 * under savePath; load reads it back, or reads a local file in DEBUG mode. It also clamps currency
 * changes, answers unlock checks and builds OK dialogs on the banner canvas.
 */
using UnityEngine;
using System.Collections.Generic;
using static Json;
using UnityEngine.UI;

public class GameData : MonoBehaviour
{
	/// <summary>
	/// When true, load reads usersave/usersave.dat and save does nothing.
	/// </summary>
	public static bool DEBUG = false;  //ローカルファイルから読み込み
	public static bool DEBUG_DECK = false;  //debugファイルからデッキを読み込む

	public static string APPVERSION = "1.0.7";

	[HideInInspector] public MyTouch t;
	[HideInInspector] public MySound s;
	public MyWork w;
	public SkillDLab lib_skill;
	public CharaDLab lib_c;
	public SpecialDLab lib_spe;
	public static int CARDMAX = 33;  //カードの枚数

	//--------------------------------------
	public static int TODAY_NETBATTLE_NUM_MAX = 20;//最大の腕試し回数	
	//--------------------------------------
	public bool enemyMyMatch;  //生成したデッキで対戦するかどうか
	public bool newyearBattleMode;
	public string enemyDeckDataStr = string.Empty;  //必ずここから敵作成
	public static string enemyName = string.Empty;  //あいての名前
	/// <summary>
	/// Set in Start to the number of card-library rows.
	/// </summary>
	public static int BOOKCOMPNUM = 0;  //カードを埋めるのいくつ必要か
	public static string playerName = string.Empty;  //あなたの名前
	public static string RANKING_DATA_PATH = "newgacha/ranking.dat";
	public static int RANKING_TOX = 50;
	public static string INFO_PATH = "newgacha/info.dat";

	//--------------------------------------
	//メインを書き換えた場合はアンドロイドに対応させる
	public static bool english = false;
	public string[] medalShop_iphone_ids = new string[]{ "newgacha_5", "newgacha_20", "newgacha_40", "newgacha_65", "newgacha_100" };
	/// <summary>
	/// Both arrays hold six entries, as does the ango flag array.
	/// </summary>
	public static string[] angoJp = new string[]{"トアルロープレ", "サルダウキキ", "シロセイサクチユウ", "ホンネンモヨロシク", "ライネンモヨロシク", "ハツガチャニ" };
	public static string[] angoEn = new string[]{"somerpg", "monkeyyack", "makeshironow", "ahappysheep", "nextzodiacismonkey", "newgachatwo" };

	public bool liteMode;
	public int gp;
	public int medal;
	public int loginDays;//連続ログインできた日数
	public int cardGetNo;
	public CardBox box;
	public BoxListCtr.Sort box_sort;

	public bool networkBan;
	public SaveData sd = new SaveData();
	public string savePath = "yasaiandyasai";
	public float volumeBgm = 1f;
	public float volumeSe = 1f;
	public bool[] ango = new bool[6];

	private static int UNLOCKCARDMAX = 4;
	/// <summary>
	/// Indexed by a card's UNLOCK library value, so that value must be 0 to 3.
	/// </summary>
	public bool[] unlockCard = new bool[UNLOCKCARDMAX];

	public int bookCompNum;

	public int selectDeckIndex = -1;
	public int enemyMatchmode = -999;//-1から強いデッキ
	public List<Deck> decks = new List<Deck>();//ネット 一人

	public bool[] battleBackComp = new bool[]{true,false,false};//街
	public bool[] newBattleWinComp = new bool[3];//新対戦に　勝ったら &カードが1000全部ロック

	public int todayNetBattleNum = TODAY_NETBATTLE_NUM_MAX;//残り回数
	public string todayNetBattleTime = string.Empty;//最終更新日
	public string userID = string.Empty;
	public string userPass = string.Empty;
	public string passCode = string.Empty;//引継ぎコード
	public int bugreportListVer = -1;
	public int infoListVer = -1;
	public string limitTimeRankingNet = string.Empty;//総合ランク保存 YYYY-MM-DD-mm-hh


	// Use this for initialization
	void Start ()
	{
		// Kept across scene loads; other screens find it with GameObject.Find("GameData").
		DontDestroyOnLoad(this.gameObject);
		w = this.gameObject.AddComponent<MyWork>();
		// Sets the two values MyWork uses in savePrefAngo and loadPrefAngo, and this must happen
		// before load.
		w.setAngo32("PLACEHOLDER_SAVE_KEY_00000000000"
					,"PLACEHOLDER_SAVE_IV_000000000000");
		english = !w.japanese();

		t = new MyTouch();
		s = this.gameObject.AddComponent<MySound>();
		s.init();

		lib_skill = new SkillDLab("data/skill");
		lib_c = new CharaDLab("data/card");
		lib_spe = new SpecialDLab("data/special");
		BOOKCOMPNUM = lib_c.data.GetLength(0);

		box = new CardBox(this);
		// Only unlock group 0 starts open, before load runs.
		unlockCard[0] = true;
		unlockCard[1] = false;
		unlockCard[2] = false;
		unlockCard[3] = false;

		w.changeFramerate(60);

		string[] ses = new string[]{"select","ok","cancel","lvup"};
		s.seLoad2(ses);

		AdBanner ad_b = new AdBanner();
		ad_b.setBanner();

		// Runs after box exists and before volumes and liteMode are read, so those reads see
		// whatever load set.
		load();		
		box.setGameData(this);
		s.setVolumeBgm(volumeBgm);
		s.setVolumeSe(volumeSe);

		if(liteMode)
		{
			w.changeFramerate(30);
		}
	}

	void Update()
	{
		// Escape quits on Android, but not while a save is in progress.
		if(!saveNow)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
			    if(Input.GetKey(KeyCode.Escape))
			    {
					Application.Quit();
				}
			}
		}
	}

	public void addGp(int x)
	{
		gp += x;
		// Capped at 99999999, so adding 5 to 99999998 gives 99999999.
		if(gp>99999999)
		{
			gp = 99999999;
		}
	}

	public void addMedal(int x)
	{
		medal += x;
		if(medal>99999999)
		{
			medal = 99999999;
		}

	}

	public void useGp(int x)
	{
		gp -= x;
		// Floors at zero rather than going negative, so using 50 from 30 leaves 0.
		if(gp < 0)
		{
			gp = 0;
		}
	}

	public void useMedal(int x)
	{
		medal -= x;
		if(medal < 0)
		{
			medal = 0;
		}

	}

	public bool isUnlockCard(int id)
	{
		// Reads the card's UNLOCK column and returns that group's flag.
		return unlockCard[lib_c.get(id,(int)CharaDLab.Para.UNLOCK)];
	}

	public void se(int idd)
	{
		s.se(idd);
	}

	public void se(string path)
	{
		s.se("sound/se/"+path);
	}

	/// <summary>
	/// True only while save runs; both Update methods check it before quitting on Escape.
	/// </summary>
	public static bool saveNow = false;
	public void save()
	{
		// In DEBUG mode nothing is written.
		if(DEBUG){return;}

		saveNow = true;
		sd.setGameData(this);
		// Fills sd from this object, converts it to JSON and writes it under savePath.
		w.savePrefAngo(savePath,JsonMapper.ToJson(sd));

		saveNow = false;
	}

	public void load()
	{
		if(DEBUG)//デバック時 ローカル
		{
			string datastr = w.loadText("usersave/usersave.dat");
			datastr = w.trimSuper(datastr);//必ず使う！
			SaveData loadSd = JsonMapper.ToObject<SaveData>(datastr);

			if(DEBUG_DECK)//debugファイルからデッキデータだけ読み込む
			{
				// DEBUG_DECK keeps the normal save but takes box and decks from the local file,
				// then turns DEBUG off so later saves are written.
				SaveData normalSd = JsonMapper.ToObject<SaveData>(w.trimSuper(w.loadPrefAngo(savePath)));
				normalSd.box = loadSd.box;
				normalSd.decks = loadSd.decks;
				sd = normalSd;
				sd.toGameData(this);
				DEBUG = false;
			}else
			{
				sd = loadSd;
				sd.toGameData(this);
			}
		}else
		{ 
			if(w.isSaveData(savePath))//あるとき読み込み
			{
				SaveData normalSd = JsonMapper.ToObject<SaveData>(w.trimSuper(w.loadPrefAngo(savePath)));
				sd = normalSd;
				sd.toGameData(this);
			}else
			{//ないときはデフォで初期化
				// First run: nothing is stored yet, so the current default fields are saved.
				save();
			}
		}
	}

	public string getSaveDataStr()
	{
		return w.loadPrefAngo(savePath);
	}

	public void passwordShop(int itemID)//分にカードが発生する時 itemIDがカードIDの時 
	{
		// Item ids 1000 to 1002 grant 1 medal, 10 gp or 5 gp, and any other id is added to the box
		// as a card; each call saves.
		switch(itemID)
		{
			case 1000:
				addMedal(1);
				break;
			case 1001:
				addGp(10);
				break;
			case 1002:
				addGp(5);
				break;
			default:
				box.addCard(itemID);
				break;
		}
		save();
	}

	public void passwordShopEnd(GameObject go)
	{
		Instantiate(w.loadR("Prefabs/Home/Home"));
		Destroy(go);
	}

	public void makeWindowOK(string comment,string commentEn)
	{
		makeWindowOK(string.Empty,comment,string.Empty,commentEn,null);
	}

	public void makeWindowOK(string comment,string commentEn,MyWork.ClickMethod method)
	{
		makeWindowOK(string.Empty,comment,string.Empty,commentEn,method);
	}

	/// <summary>
	/// Puts the dialog on BannerCanvas and points only that canvas at the camera; the dialog's
	/// callback undoes that, plays sound 1 and then runs method when one is given.
	/// </summary>
	public void makeWindowOK(string title,string comment,string titleEn,string commentEn,MyWork.ClickMethod method)
	{
		GameObject go = (GameObject)Instantiate(w.loadR("Prefabs/My/MyWindow"));
		GameObject bc = GameObject.Find("BannerCanvas");
		UICanvasSetCamera.only(bc.GetComponent<Canvas>());//バナーキャンバスだけカメラ指した
		go.transform.parent = bc.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		MyWindowCtr window = go.GetComponent<MyWindowCtr>();

		if(method == null)
		{
			window.init(title,comment,titleEn,commentEn,GameData.english,
			delegate{
					UICanvasSetCamera.onlyOff();
					se(1);
				});
		}else
		{
			window.init(title,comment,titleEn,commentEn,GameData.english,
			delegate{
					UICanvasSetCamera.onlyOff();
					se(1);
					method();
				});
		}
	}
}
