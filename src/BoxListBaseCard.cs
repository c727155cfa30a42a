/*
 * One card tile in the box list: init shows the level and count text, the face sprite and a
 * rarity-based background, and stores the card id that tap handling reads back from the tile.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoxListBaseCard : MonoBehaviour {

	private MyWork w;
	public Text lv;//外
	public Text cardnum;
	public Image img;//外
	public GameObject cardbase;
	public int cardID;//カードのデータベースのID
	public GameObject lvObject;
	public GameObject numObject;
	public Material[] cardM;

	private BoxListCtr boxctr;


	// Use this for initialization
	public void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	//外でこれを呼び出す
	public void init(int lv, int cardnum, int cardimgid,int rare,int cardid,Sprite sprite,BoxListCtr.CardInfo info)
	{
		setLvNum(lv,cardnum);
		if(w == null)
		{
			w = this.gameObject.AddComponent<MyWork>();
		}

		img.sprite = sprite;
		float zannD = w.random(255)/255f;

		// Rarity 1 maps to cardM[0], while locked and not-obtained cards use cardM[6], so cardM
		// needs at least seven materials.
		int rarem = rare-1;
		if(info.lockcard || info.notgetcard)
		{
			rarem = 6;
		}
		//背景を変更
		cardbase.GetComponent<Renderer>().material = cardM[rarem];
		this.cardID = cardid;
	}

	public void setLvNum(int lv, int cardnum)
	{
		this.lv.text = string.Empty + lv;
		// Counts over 999 are capped for display, so 1500 shows as x999.
		if(cardnum > 999)
		{
			cardnum = 999;
		}
		this.cardnum.text = "x"+cardnum;
	}

	public void click()
	{
		boxctr.cardClick(cardID);
	}
}
