/// <summary>
/// デッキ
/// </summary>
public class Deck
{
	public bool netdeck;
	public bool changeInDeckCustom;
	public bool changeNetInDeckCustom;
	/// <summary>
	/// Holds three card ids. Other code copies exactly three and relies on this length.
	/// </summary>
	public int[] cardIDs = new int[3];
	public string deckName = "Deck1";
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public Deck()
	{
	}
}
