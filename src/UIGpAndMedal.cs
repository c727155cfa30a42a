/*
 * Shows GameData's gp and medal counts, redrawing a number only when its value changed.
 */
using UnityEngine;

public class UIGpAndMedal : MonoBehaviour {
    public MyUIImageNum gp;
    public MyUIImageNum medal;
    GameData gd;
    int nowgp;
    int nowmedal;
    int framecut;
	void Start () {
        gd=GameObject.Find("GameData").GetComponent<GameData>();
	}
	
	void Update () {
        framecut++;
        // Proceeds on one frame in ten, when framecut%10 is 9.
        if(framecut%10<=8){
            return;
        }
        if(gd.gp!=nowgp){
            nowgp=gd.gp;
            gp.setNum(nowgp);
        }
        if(gd.medal!=nowmedal){
            nowmedal=gd.medal;
            medal.setNum(nowmedal);
        }
	}
}
