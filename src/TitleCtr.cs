/*
 * Title screen that logs in, asks for a player name when none is stored, and waits for a tap to
 * fade to Home. changeScene only records nextScene. Each frame, taskScene does the current scene's
 * work, and initScene then switches the scene and runs its one-time entry step.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitleCtr : MonoBehaviour {
	public GameObject nameinput;
	public Text version;
	public InputField input_name;
	MyWork w;
	GameData gd;
	CGIctr cgi;
	Scene scene;
	Scene nextScene;
	enum Scene{
		NONE,
		LOGIN,
		NAMEENTRY,
		NAMEWAIT,
		WAIT,
	}
	int debugClick_count;

	// Use this for initialization
	void Start () {
		w = gameObject.AddComponent<MyWork>();
		gd = GameObject.Find("GameData").GetComponent<GameData>();
		cgi = new CGIctr();
		cgi.init(gd);
		changeScene(Scene.LOGIN);
		version.text = "ver" + GameData.APPVERSION;
	}

	// Update is called once per frame
	void Update () {
		taskScene();
		initScene();
	}
	void changeScene(Scene s){
		nextScene = s;
	}
	void initScene(){
		if(scene == nextScene){
			return;
		}
		scene = nextScene;

		switch(scene){
		case Scene.NONE:
			break;
		case Scene.LOGIN:
			// If already logged in, this skips straight to the waiting screen; otherwise taskScene
			// keeps calling the login loop.
			if(!CGIctr.loginOK){
				
			}else{
				changeScene(Scene.WAIT);
			}
			break;
		case Scene.NAMEENTRY:
			// Without a login the name step is skipped and the title goes on with no name.
			if(CGIctr.loginOK){
				if(GameData.playerName.Length <= 0){
					nameinput.SetActive(true);
				}else{
					changeScene(Scene.WAIT);
				}
			}else{
				changeScene(Scene.WAIT);
			}
			break;
		case Scene.NAMEWAIT:
			break;
		case Scene.WAIT:
			nameinput.SetActive(false);
			break;
		default:
			break;
		}
	}
	void taskScene(){
		switch(scene){
		case Scene.LOGIN:
			cgi.loginAndNewLoop();
			if(cgi.isEndLoginAndNew()){
				changeScene(Scene.NAMEENTRY);
			}
			break;
		case Scene.NAMEENTRY:
			break;
		case Scene.NAMEWAIT:
			CGIctr.Result result = cgi.checkEnd();
			if(result != CGIctr.Result.NONE){
				if(result == CGIctr.Result.OK){
					Json js = cgi.getDownData();
					// A same value of 0 means the name is free; the name is stored and saved only
					// then.
					if(js.getInt("same") == 0){//同じ名前は登録できません
						GameData.playerName = input_name.text;
						gd.save();
						nameinput.SetActive(false);
						changeScene(Scene.WAIT);
					}else{
						gd.makeWindowOK("この名前は他のプレーヤーが使っています。他の名前を入力してください。", "Other player using this name. Therefore please input name again.");
						changeScene(Scene.NAMEENTRY);
					}
				}else{
					gd.makeWindowOK("エラー！！", "Error!!");
					// On error, login is marked as failed and the title still goes on to WAIT.
					CGIctr.loginOK = false;
					changeScene(Scene.WAIT);
				}
			}
			break;
		case Scene.WAIT:
			break;
		default:
			break;
		}
	}

	public void clickNameOK(){
		// An empty name is rejected before the scene check: it plays se(2) and sends nothing.
		if(input_name.text.Length <= 0){
			gd.se(2);
			return;
		}
		if(scene != Scene.NAMEENTRY){return;}
		gd.se(1);
		string name = input_name.text;
		// Names longer than 20 by w.lengthB are cut with w.strCut, and the cut name is shown back
		// in the field.
		if(w.lengthB(name) > 20){
			name =  w.strCut(name, 20);
		}
		input_name.text = name;
		cgi.nameEntry(name);
		changeScene(Scene.NAMEWAIT);
	}

	public void titleClick(){
		if(scene != Scene.WAIT){return;}
		gd.se(1);
		MyFade.start("Home");
	}

	//デバッグ用　名前入力初期化
	public void debugClick(){
		debugClick_count++;
		// Only the 20th tap deletes the saved files; further taps do nothing.
		if(debugClick_count == 20){//連打が良いね
			w.deleteDFile(w.getDPathCache(cgi.securityUserPath));//今のdメニュー
			w.deletePref(gd.savePath);//昔のPREFESYS的な。
			gd.makeWindowOK("オニギリころころ…","Rice ball!");
		}
	}
}
