/*
 * Shows the ranking screen: Start sends a ranking request, and taskNet polls for the reply each
 * frame. On success, setData fills in the player's rank, the entry count and the top list, the raw
 * reply is saved to rankingDataPath, and calcResult grants GP and medals. It reports them,
 * together with the network waiting deck's record, in one OK window. The back button is refused
 * while the request is pending.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ranking : MonoBehaviour {
	MyWork w;
	GameData gd;
	public string rankingDataPath = "";
	public Text text_entryNum;
	public Text text_name;
	public Text text_rank;
	public Text text_rp;
	public GameObject line;
	public RankingLineCtr lineCtr;
	RectTransform lineRect;
	public RectTransform scrollRectBase;
	Scene scene;
	enum Scene{
		NONE,
		NETWAIT,
	}
	CGIctr cgi;

	// Use this for initialization
	void Start () {
		w = gameObject.AddComponent<MyWork>();
		gd = GameObject.Find("GameData").GetComponent<GameData>();
		lineRect = line.GetComponent<RectTransform>();
		rankingDataPath = GameData.RANKING_DATA_PATH;
		//前回取得してから1時間以上経っていたら通信する。
		bool netok = false;
		if(gd.limitTimeRankingNet.Length < 1){
			netok = true;
		}else{
			// The stored time is written with DateTime.Now.ToString() below and read back with
			// DateTime.Parse; an empty value means there was no earlier fetch.
			System.DateTime y = System.DateTime.Parse(gd.limitTimeRankingNet);//前回時刻
			System.DateTime y2 = y.AddHours(1);//次回時刻
			if(y2 <= System.DateTime.Now){//次回時刻を超えていれば
				netok = true;
			}
		}
		//念のため
		netok = true;
		if(netok){
			// Recorded when the request starts, not when it succeeds.
			gd.limitTimeRankingNet = System.DateTime.Now.ToString();
			cgi = new CGIctr();
			cgi.init(gd);
			cgi.rankingInfoGet(GameData.RANKING_TOX);
			scene = Scene.NETWAIT;
		}else{
			Json js = new Json(w.loadDmobile(rankingDataPath));
			setData(js);
		}
	}
	
	// Update is called once per frame
	void Update () {
		taskNet();
	}

	void taskNet(){
		if(scene != Scene.NETWAIT){return;}
		CGIctr.Result result = cgi.checkEnd();
		if(result != CGIctr.Result.NONE){
			if(result == CGIctr.Result.OK){
				Json js = cgi.getDownData();
				// The screen is filled before the reward step, and the reward runs only when
				// result is 0 and the rank is not negative.
				setData(js);
				w.saveDmobile(rankingDataPath,cgi.getDownDataText());
				if(js.getInt("result") == 0 && js.getInt("rank") >= 0){
					calcResult(js.getInt("rank"),js.getInt("num"),js);
				}
				scene = Scene.NONE;
			}else{
				scene = Scene.NONE;
				gd.makeWindowOK("通信エラー！！", "Error!!");
			}
		}
	}

	void setData(Json js){
		// A rank of -1 leaves the name, rank and point texts as they were.
		if(js.getInt("rank")==-1){
		}else{
			text_name.text = GameData.playerName;
			if(!GameData.english){
			text_rank.text = "" + js.getInt("rank") + "位";
			text_rp.text = "ﾗﾝｷﾝｸﾞﾎﾟｲﾝﾄ" + js.getInt("score");
			}else{
			text_rank.text = "" + js.getInt("rank") + "th";
			text_rp.text = "RankingPoint" + js.getInt("score");
			}
		}

		text_entryNum.text = "" + js.getInt("num");

		string[] items = js.getStr("top").Split('\n');
		int heightmax = 0;
		// The scroll base grows only beyond 15 lines: e.g. 20 lines add 40*5 + 150 = 350 to its
		// height.
		if(items.GetLength(0) > 15){
			heightmax = 40*(items.GetLength(0)-15) + 150;
			scrollRectBase.sizeDelta = 
			new Vector2(scrollRectBase.sizeDelta.x,scrollRectBase.sizeDelta.y + heightmax);
		}

		for(int i=0;i<items.GetLength(0);i++){
			// Lines shorter than 5 characters are skipped, but the row position still uses i,
			// which leaves a gap; each kept line needs a name and an integer score separated by a
			// tab.
			if(items[i].Length < 5){continue;}
			string[] b = items[i].Split('\t');
			bool myself = false;
			// Line i is treated as rank i+1 and is highlighted when that equals the player's rank.
			if(i+1 == js.getInt("rank")){myself = true;}
			lineCtr.init(i+1, b[0], int.Parse(b[1]), myself);
			GameObject o = Instantiate(line);
			o.transform.parent = line.transform.parent;
			RectTransform r = o.GetComponent<RectTransform>();
			r.localPosition = new Vector3(0f,lineRect.localPosition.y - 40*i,0f);
			r.localScale = Vector3.one;
			o.SetActive(true);
		}
	}

	void calcResult(int myrank, int entrynum, Json js){
		//勝利時の順位、エントリ数で変わる報酬を計算して配つ。
		//ランキング報酬は、1位の場合500G。1000位だと1Gになるように調整する。
		//交流用
		int maxpoint = 20;//単純にすれば600位で1Gってコトになるね。
		int maxRankEntry = 600;//仮で600に固定。
		int usefulEntry = entrynum;
		if(usefulEntry > maxRankEntry){usefulEntry = maxRankEntry;}
		// usefulEntry/maxRankEntry is integer division, so the factor is 1 only when entries reach
		// 600 and 0 below that; e.g. rank 30 with 600 or more entries gives 20/600*570 = 19.
		int point = (int)(maxpoint/1f/maxRankEntry*(maxRankEntry-myrank)*(usefulEntry/maxRankEntry));

		int medal = 0;
		bool medalget_120 = false;//1.20以降でメダルゲット
		// Ranks 4 to 10 get a fixed scale once entries reach 300: with 300 to 599 entries, rank 10
		// gives 25 and rank 4 gives (int)(25 + 0.714*6) = 29.
		if(myrank <= 10 && myrank >= 4 ){
			if(entrynum >= maxRankEntry/2 && entrynum < maxRankEntry){
				point = (int)(25 + 0.71428573f*(7-(myrank-3)));//25～30
			}else if(entrynum >= maxRankEntry){
				point = (int)(28 + 0.71428573f*(7-(myrank-3)));//28～30
			}
		}else if(myrank <= 3){
			if(entrynum >= maxRankEntry/2 && entrynum < maxRankEntry){
				int[] points = {39,36,33};
				point = points[myrank-1];
				if(myrank == 1){
					medal = 1;
					medalget_120 = true;
				}
			}else if(entrynum >= maxRankEntry){
				int[] points = {45,39,35};
				point = points[myrank-1];
				if(myrank <= 2){
					medal = 1;
					medalget_120 = true;
				}
			}
		}
		if(point < 1){point = 1;}
		
		//ラッキーボーナス
		bool medalget_lucky = false;
		if(entrynum >= maxRankEntry/2 && myrank <= 1000){
			// Worked values: rank 1 gives (int)2.997 = 2, and rank 700 gives 0, which is raised to
			// 1.
			int odds = (int)(0.003f * (1000-myrank));
			if(odds < 1){odds = 1;}
			if(w.kakuritu(odds)){
				medal += 1;
				medalget_lucky = true;
			}
		}

		//報酬GET
		gd.addGp(point);
		if(medal > 0){
			gd.addMedal(medal);
		}

		string writing_jp = "■順位報酬ゲット！■\nGPを" + point + "獲得！\n";
		string writing_en = "++Get Ranking reward!++\nGet " + point + "GP!!\n";
		if(medalget_120){
			writing_jp += "メダルを１枚獲得！\n";
			writing_en += "Get 1 medal!!\n";
		}
		if(medalget_lucky){
			writing_jp += "ﾗｯｷｰﾎﾞｰﾅｽでﾒﾀﾞﾙ1枚ｹﾞｯﾄ!";
			writing_en += "Lucky happened!\nGet 1 medal!!";
		}


		writing_jp += "\n\n■ﾈｯﾄ待機ﾃﾞｯｷの勝敗■\n";
		writing_en += "\n\n*Result from network deck*\n";
		// The netbw_*2 values are counts since the last report and the others are running totals,
		// as the labels show; each one is cast to int from js.data.
		writing_jp +=  "前回から:" + (int)js.data["waitdeckwin"]["netbw_win2"] + "勝" + (int)js.data["waitdeckwin"]["netbw_lose2"] + "負" + (int)js.data["waitdeckwin"]["netbw_nobattlewin2"] + "不戦勝\n";
		writing_en +=  (int)js.data["waitdeckwin"]["netbw_win2"] + "win" + (int)js.data["waitdeckwin"]["netbw_lose2"] + "lose" + (int)js.data["waitdeckwin"]["netbw_nobattlewin2"] + "bye\n";
		writing_jp +=  "累計:" + (int)js.data["waitdeckwin"]["netbw_win"] + "勝" + (int)js.data["waitdeckwin"]["netbw_lose"] + "負" + (int)js.data["waitdeckwin"]["netbw_nobattlewin"] + "不戦勝\n";
		writing_en +=  "Total:" + (int)js.data["waitdeckwin"]["netbw_win"] + "win" + (int)js.data["waitdeckwin"]["netbw_lose"] + "lose" + (int)js.data["waitdeckwin"]["netbw_nobattlewin"] + "bye\n";

		//ネット待機デッキの特殊処理（待機デッキで勝てた時のみ）
		if((int)js.data["waitdeckwin"]["netbw_win2"] > 0){
			int a = (int)js.data["waitdeckwin"]["netbw_win"];
			if(a > 0 && a%5 == 0){//ネット待機デッキ勝ちｘ回数でGP
				gd.addGp(5);
				writing_jp += "GPを5獲得！\n";
				writing_en += "Get 5 GP!\n";
			}
			if(a > 0 && a%50 == 0){//ネット待機デッキ勝ちｘ回数でメダル
				gd.addMedal(1);
				writing_jp += "メダルを１枚獲得！\n";
				writing_en += "Get 1 medal!\n";
			}
		}
		// Byes follow the same pattern: a total divisible by 10 gives 2 GP, and a total divisible
		// by 100 also gives a medal.
		if((int)js.data["waitdeckwin"]["netbw_nobattlewin2"] > 0){
			int b = (int)js.data["waitdeckwin"]["netbw_nobattlewin"];
			if(b > 0 && b%10 == 0){//ネット待機デッキ不戦勝ちｘ回数でGP
				gd.addGp(2);
				writing_jp += "GPを2獲得！\n";
				writing_en += "Get 2 GP!\n";
			}
			if(b > 0 && b%100 == 0){//ネット待機デッキ不戦勝ちｘ回数でメダル
				gd.addMedal(1);
				writing_jp += "メダルを１枚獲得！\n";
				writing_en += "Get 1 medal!\n";
			}

		}
		gd.save();
		gd.makeWindowOK(writing_jp, writing_en);
	}

	public void clickBack(){
		if(scene != Scene.NONE){return;}
		gd.se(2);
		end();
	}

	void end(){
		Instantiate(w.loadR("Prefabs/Home/Home"));
		Destroy(gameObject);
	}
}
