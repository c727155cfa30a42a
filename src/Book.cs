/*
 * Card album screen. It builds one entry per card-library row, reusing the owned-card entry when
 * its id matches and otherwise making a placeholder, then shows them in BOOK mode. Tapping an
 * owned card opens a card window and blocks list taps; Update restores the list once that window
 * is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Book : MonoBehaviour
{
	private MyWork w;
	private GameData gd;

	public BoxListCtr boxctr;
	public GameObject canvas;
	public Text text_cardcomp;
	public enum Scene{LIST,WINDOW}

	GameObject cardWindow;
	Scene scene;

	BoxListCtr.CardInfo[] cinfo2;
	bool test;
	
	// Use this for initialization
	void Start ()
	{
		w = this.gameObject.AddComponent<MyWork>();
		gd = GameObject.Find("GameData").GetComponent<GameData>();
		init();
	}

	public void init()
	{


		BoxListCtr.CardInfo[] cinfo = gd.box.getBoxList();


		cinfo2 = new BoxListCtr.CardInfo[gd.lib_c.data.GetLength(0)];
		for(int i=0;i<cinfo2.GetLength(0);i++)
		{
			int id = int.Parse(gd.lib_c.data[i, (int)CharaDLab.Para.ID]);
			bool done = false;
			for(int j=0;j<cinfo.GetLength(0);j++)
			{
				if(id == cinfo[j].id)
				{
					done = true;
					cinfo2[i] = cinfo[j];
					break;
				}
			}

			if(!done)
			{
				cinfo2[i] = new BoxListCtr.CardInfo(id);
				// A card whose unlock group is closed is marked locked, and one that is unlocked
				// but not owned is marked not-yet-obtained; cardClick ignores both kinds.
				if(!gd.isUnlockCard(id))//ロックされているカード
				{
					cinfo2[i].lockcard = true;
				}else
				{
					cinfo2[i].notgetcard = true;
				}
			}
			// Level and count are zeroed for every entry, owned or not, and BOOK mode hides both
			// on the tiles.
			cinfo2[i].num = 0;
			cinfo2[i].lv = 0;
		}

		// Progress reads as bookCompNum/total, where BOOKCOMPNUM is the card-library row count set
		// in GameData.
		text_cardcomp.text = "" + gd.bookCompNum + "/" + GameData.BOOKCOMPNUM;
		boxctr.init(gd,cinfo2,BoxListCtr.Mode.BOOK,cardClick);
	}

	void Update()
	{
		// Polled each frame: once the card window has destroyed itself, list taps and the canvas
		// camera are restored.
		if(scene == Scene.WINDOW && cardWindow == null)
		{
			boxctr.offTapOff();
			UICanvasSetCamera.onlyOff();
			scene = Scene.LIST;
		}
	}


	//--------------------------

	public void cardClick(int id)
	{
		gd.se(1);
		BoxListCtr.CardInfo ci = getCinfo2Index(id);

		if(ci.lockcard || ci.notgetcard)
		{
			return;
		}

		boxctr.setTapOff();
		scene = Scene.WINDOW;
		GameObject go = (GameObject)Instantiate(w.loadR("Prefabs/Home/CardWindow"));
		cardWindow = go;
		go.transform.parent = canvas.transform;
		go.transform.localScale=Vector3.one;
		go.transform.localPosition=Vector3.zero;
		CardWindow window = go.GetComponent<CardWindow>();
		window.init(BoxListCtr.Mode.BOOK,gd,id,GameData.english);//GD下で設定 END
		UICanvasSetCamera.only(canvas.GetComponent<Canvas>());
	}

	public void backButton()
	{
		gd.se(2);
		Instantiate(w.loadR("Prefabs/Home/Home"));
		Destroy(this.gameObject);
	}


	private BoxListCtr.CardInfo getCinfo2Index(int cardid)
	{
		for(int i=0;i<cinfo2.GetLength(0);i++)
		{
			if(cardid == cinfo2[i].id)
			{
				return cinfo2[i];
			}
		}
		return null;
	}
}
