/*
 * Shows one deck as a selectable bar with its name, an online-deck marker and one face image per
 * card. init wires the button to report the bar's position index, places the bar, and calls upBar.
 * upBar can be called again later and reloads a face image only when that slot's card ID has
 * changed.
 */
using UnityEngine;
using UnityEngine.UI;

#region Class DeckBar.cs
public class DeckBar : MonoBehaviour
{
    #region Variable
    private MyWork w;
    private GameData gd;
    public Image[] face;        //スプライト。[キャラ数]
    private int[] faceID;
    public Text text_name;          //デッキ名。
    public GameObject netearth;     //ネットアプリ利用。
    public Button button;           //選択ボタン。

    private int index;              //このバーのインデックス番号(0〜2)。

    [HideInInspector]
    public Deck deck;               //デッキ。

    #endregion

    #region Method
    void Start()
    {
    }
    void Update()
    {
    }

    /// <summary>
    /// 初期化。
    /// </summary>
    /// <param name="gd"></param>
    /// <param name="deck"></param>
    /// <param name="posIndex">0〜2。</param>
    public void init(GameData gd, Deck deck, int posIndex, MyWork.ClickMethodInt click)
    {
        if (w == null)
            w = this.gameObject.AddComponent<MyWork>();
        this.gd = gd;
        this.deck = deck;
        // index sets the bar's height: y = 280 - 160 × index, so 0 gives 280, 1 gives 120 and 2
        // gives -40.
        index = posIndex;

        button.enabled = true;
        button.onClick.AddListener(()=>{click(posIndex);});
        // Cache of the card IDs whose faces are loaded. It starts at all zeros, so a slot holding
        // ID 0 is never loaded.
        faceID = new int[deck.cardIDs.GetLength(0)];

        upBar();
        //座標を設定。
        transform.localPosition = new Vector3(0, 280 - 160 * index, 0);

    }

    /// <summary>
    /// データを更新。
    /// </summary>
    public void upBar()
    {
        text_name.text = deck.deckName;
        if (deck.netdeck)
            netearth.SetActive(true);
        else
            netearth.SetActive(false);

        for(int i =0; i < deck.cardIDs.GetLength(0); i++)
        {
            if(faceID[i] != deck.cardIDs[i])
            {
                face[i].sprite = w.loadRSprite("img/chara/face" + deck.cardIDs[i]);
                faceID[i] = deck.cardIDs[i];
            }
        }
    }

    #endregion
}
#endregion
