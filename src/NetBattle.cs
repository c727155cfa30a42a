/*
 * Runs the network battle entry screen: the player picks a deck, then a match style, which sends a
 * matching request that Update polls each frame. A successful reply stores the opponent and the
 * match settings in GameData and fades to the Battle scene. A daily-limit reply or an error
 * returns to NONE, so another match style can be chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetBattle : MonoBehaviour {
	MyWork w;
	GameData gd;
	public GameObject deckList;//デッキ選択
	public DeckSelect deckSelect;
	public GameObject match;//対戦スタイル選択
	public Text text_netBattleNokoriNum;
	Scene scene;
	enum Scene{
		NONE,
		MATCHWAIT,
		MATCHNEXT,//マッチ終了。次のシーンへ
	}

	int selectDeckIndex = -1;
	CGIctr cgi;
	/// <summary>
	/// Kept until the reply arrives, because it is copied into GameData only on success.
	/// </summary>
	int matchmode = -999;

	// Use this for initialization
	void Start () {
		w = gameObject.AddComponent<MyWork>();
		gd = GameObject.Find("GameData").GetComponent<GameData>();
		deckSelect.init(gd, gd.decks.ToArray(),clickDeckBack, clickDeck);
		if(!GameData.english){
			text_netBattleNokoriNum.text = "残り" + gd.todayNetBattleNum + "回";
		}else{
			text_netBattleNokoriNum.text = "" + gd.todayNetBattleNum + " battle";
		}
	}
	
	// Update is called once per frame
	void Update () {
		matchWait();
	}

	public void clickDeckBack(){
		gd.se(2);
		Instantiate(w.loadR("Prefabs/Home/Home"));
		Destroy(gameObject);
	}
	public void clickDeck(int x){
		gd.se(1);
		selectDeckIndex = x;
		deckList.SetActive(false);
		match.SetActive(true);
	}

	//対戦スタイル選択
	public void clickBackMatch(){//デッキ選択へ戻る
		// Both match screen buttons are ignored while a request is pending or after a match has
		// been found.
		if(scene != Scene.NONE){return;}
		gd.se(2);
		match.SetActive(false);
		deckList.SetActive(true);
	}

	public void clickMatch(int x){
		if(scene != Scene.NONE){return;}
		gd.se(1);
		// Created on first use and reused for later attempts.
		if(cgi == null){
			cgi = new CGIctr();
			cgi.init(gd);
		}
		matchmode = x;
		cgi.netbattleMatching(x, gd.box.getDeckTuyosa(selectDeckIndex));
		scene = Scene.MATCHWAIT;
	}

	void matchWait(){
		if(scene != Scene.MATCHWAIT){return;}
		CGIctr.Result result = cgi.checkEnd();
		if(result != CGIctr.Result.NONE){
			if(result == CGIctr.Result.OK){
				Json js = cgi.getDownData();
				//0:待機デッキに登録。ヨシ
				//1:マイデッキ登録。ヨシ
				//99:パラメータ不正。ないだろ…
				if(js.getInt("id") == 3){//もう野試合はしてはいけないよ
					scene = Scene.NONE;
					gd.makeWindowOK("今日はこれ以上ﾈｯﾄﾊﾞﾄﾙはできません！０時に回数が回復します。", "You can not play network battle today! ");
				}else{
					gd.todayNetBattleNum = js.getInt("nokori");
					GameData.enemyName = js.getStr("name");
					gd.enemyDeckDataStr = js.getStr("deck");
					int searchok = js.getInt("searchok");
					// A searchok of 0 marks the opponent as found by this match; any other value
					// sets enemyMyMatch to false and replaces the match mode with 999.
					if(searchok == 0){
						gd.enemyMyMatch = true;
					}else{
						gd.enemyMyMatch = false;
					}
					gd.enemyMatchmode = matchmode;
					if(searchok != 0){
						gd.enemyMatchmode = 999;
					}
					gd.selectDeckIndex = selectDeckIndex;
					gd.newyearBattleMode = false;
					scene = Scene.MATCHNEXT;

					//対戦画面へ
					MyFade.start("Battle");
				}
			}else{
				gd.makeWindowOK("エラー！！", "Error!!");
				scene = Scene.NONE;
			}
		}
	}
}
