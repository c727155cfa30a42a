/*
 * Drives the login flow: the first mouse press finds GameData, creates and initialises a CGIctr,
 * then the controller's loginAndNewLoop is called every frame until isEndLoginAndNew reports done,
 * when the user ID is logged and the controller dropped.
 */
using UnityEngine;

public class cgitest : MonoBehaviour {
    private MyWork w;
    private bool test;
    private CGIctr cgi;
    GameData gd;
    bool ok;
    string url1="http://game-server.example/test999/newgacha/login.php";
    string url2="http://game-server.example/test999/newgacha/name.php";
    string url3="http://game-server.example/test999/newgacha/netbattle.php";
    void Start () {
        w=gameObject.AddComponent<MyWork>();
    }
    
    void Update () {
        // test stays true once set, so only the first press starts a login.
        if(!test){
            if(Input.GetMouseButton(0)){
                test=true;
                gd=GameObject.Find("GameData").GetComponent<GameData>();
                cgi=new CGIctr();
                cgi.init(gd);
                cgi.loginAndNewLoop();
            }
        }


        if(cgi!=null){
            cgi.loginAndNewLoop();
            if(cgi.isEndLoginAndNew()){
                Debug.Log("ログイン完了！！"+gd.userID);
                // Clearing cgi stops further loop calls.
                cgi=null;
            }
        }

        if(ok){
            if(w.wwwIsEnd()){
                Json c=new Json(w.wwwGetText());
                Debug.Log("正常返り値："+c.getStr("id")+","+c.getStr("same"));
                ok=true;
            }else if(w.wwwIsError()){
                Debug.Log("エラー発生！！");
                ok=true;
            }
        }

	}
}
