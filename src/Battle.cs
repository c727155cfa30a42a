/*
 * Deck-choice screen. It passes the saved decks and two callbacks to the deck selector. Back
 * rebuilds Home and destroys this screen, while choosing a deck records it in GameData and fades
 * to Battle.
 */
using UnityEngine;

public class Battle : MonoBehaviour
{
	private MyWork w;
	private GameData gd;

	public DeckSelect deckselect;//デッキ選択

	// Use this for initialization
	void Start ()
	{
		w = this.gameObject.AddComponent<MyWork>();
		gd = GameObject.Find("GameData").GetComponent<GameData>();
		init();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	//--------------------------

	public void init()
	{
		deckselect.init(gd,gd.decks.ToArray(),clickBack,clickDeck);
	}
		
	public void clickBack()
	{
		gd.se(2);
		Instantiate(w.loadR("Prefabs/Home/Home"));
		Destroy(this.gameObject);
	}

	public void clickDeck(int index)
	{
		gd.se(1);
		gd.selectDeckIndex = index;
		gd.newyearBattleMode = true;
		MyFade.start("Battle");
	}
}
