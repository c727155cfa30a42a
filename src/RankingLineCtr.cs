/*
 * Fills one ranking row: ranks 1 to 3 show icon[rank-1], the player's own row otherwise shows
 * icon[3], and other rows hide the icon. The player's row is tinted light blue instead of white.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingLineCtr : MonoBehaviour {
	public Image img_icon;
	public Sprite[] icon;
	public Text text_rank;
	public Text text_name;
	public Text text_rp;

	public void init(int rank,string name,int rpoint,bool myself){
		// Re-enabled on every call, because the same component may be initialized again after an
		// earlier call hid the icon.
		img_icon.enabled = true;
		if(rank <= 3){
			img_icon.sprite = icon[rank-1];
		}else if(myself){
			img_icon.sprite = icon[3];
		}else{

			img_icon.enabled = false;
		}
		text_name.text = name;
		text_rp.text = "" + rpoint;
		if(!GameData.english){
		text_rank.text = "" + rank + "位";
		}else{
		text_rank.text = "" + rank + ".";
		}

		Color c;
		if(myself){
			c = new Color( 0.51111114f , 0.6666667f , 1f );
		}else{
			c = Color.white;
		}
		text_rank.color = c;
		text_name.color = c;
		text_rp.color = c;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
