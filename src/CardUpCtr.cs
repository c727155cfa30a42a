/*
 * Owned-card list screen. It shows the box in CARD mode and opens a card window for each tap while
 * blocking list taps. Once that window is destroyed, it refreshes the tile of the card the window
 * leveled up.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardUpCtr : MonoBehaviour
{
	private MyWork w;
	private GameData gd;

	public BoxListCtr boxctr;
	public GameObject canvas;
	public enum Scene{LIST,WINDOW}

	GameObject cardWindow;
	Scene scene;
	int testt;
	
	// Use this for initialization
	void Start ()
	{
		w = this.gameObject.AddComponent<MyWork>();
		gd = GameObject.Find("GameData").GetComponent<GameData>();
		boxctr.init(gd,gd.box.getBoxList(),BoxListCtr.Mode.CARD,cardClick);
	}

	/// <summary>
	/// Fills the list with 33 random library cards with random level and count, then rebuilds the
	/// grid; Start does not call it.
	/// </summary>
	public void test()
	{
		BoxListCtr.CardInfo[] a = new BoxListCtr.CardInfo[33];

		for(int i=0;i<a.GetLength(0);i++)
		{
			a[i] = new BoxListCtr.CardInfo(int.Parse(gd.lib_c.data[w.random(gd.lib_c.data.GetLength(0)), (int)CharaDLab.Para.ID]),w.random(99)+1,w.random(10000));
		}

		boxctr.init(gd,a,BoxListCtr.Mode.CARD,cardClick);
	}

	void Update()
	{
		if(scene == Scene.WINDOW && cardWindow == null)
		{
			//カードの数変更
			int changeID = CardWindow.getLvUpCharaID();
			// An id of 0 or less means no card changed, so the list is left as it is.
			if(changeID > 0)
			{
				boxctr.upCardLvNum(changeID);
			}
			boxctr.offTapOff();
			scene = Scene.LIST;
		}
	}


	//--------------------------
	public void cardClick(int id)
	{
		gd.se(1);
		boxctr.setTapOff();
		scene = Scene.WINDOW;
		GameObject go = (GameObject)Instantiate(w.loadR("Prefabs/Home/CardWindow"));
		cardWindow = go;
		go.transform.parent = canvas.transform;
		go.transform.localScale=Vector3.one;
		go.transform.localPosition=Vector3.zero;
		CardWindow window = go.GetComponent<CardWindow>();
		window.init(BoxListCtr.Mode.CARD,gd,id,GameData.english);//geのstartで実行
	}

	public void backButton()
	{
		gd.se(2);
		gd.save();
		Instantiate(w.loadR("Prefabs/Home/Home"));
		Destroy(this.gameObject);
	}
}
