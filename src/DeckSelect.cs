/*
 * Builds one deck bar per deck under this object and wires the back button to the given callback.
 * init must run before up, which tells each bar to refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeckSelect : MonoBehaviour {
	private MyWork w;
	private GameData gd;

	private DeckBar[] deckbar;

	public Button button_back;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void init(GameData gd, Deck[] deck, MyWork.ClickMethod backbutton, MyWork.ClickMethodInt deckclick) {
		if (w == null) {
			w = gameObject.AddComponent<MyWork> ();
		}

		this.gd = gd;
		deckbar = new DeckBar[deck.GetLength(0)];
		for (int i = 0; i < deckbar.GetLength(0); i++) {
			// Each bar gets its deck, its index i and the shared click callback. The scale is
			// reset after reparenting so the bar stays at scale 1.
			GameObject ob = (GameObject)GameObject.Instantiate (w.loadR ("Prefabs/Home/Parts/Deckbar"));
			ob.transform.parent = transform;
			ob.transform.localScale = Vector3.one;

			deckbar [i] = ob.GetComponent<DeckBar> ();
			deckbar [i].init (gd, deck[i], i, deckclick);
		}

		button_back.onClick.AddListener(()=> {
			backbutton();
		});
	}
	public void up () {
		for (int i = 0; i < deckbar.GetLength (0); i++) {
			deckbar [i].upBar ();
		}
	}
}
