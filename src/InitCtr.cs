using UnityEngine;

//初回起動のシーン
//これが無いとサウンドが流れなくなる
public class InitCtr : MonoBehaviour {
	bool senni;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Guards against starting the fade again on later frames.
		if(senni){return;}//千日手抜け用
		MyFade.start("Title");
		senni = true;
	}
}
