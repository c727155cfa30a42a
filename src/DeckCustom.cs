/*
 * Deck editing screen. DeckSelect lists the decks. clickDeck opens DeckDetail for one deck,
 * detailClickChara opens a filtered BoxList for one slot, and boxClickCard writes the chosen card
 * back into that slot. detailClickBack commits the detail inputs and keeps at most one online
 * deck. clickBack may send the online deck to the server through CGIctr. In that case Update polls
 * taskNetDeckEntry until a result arrives, and only then does deckCustomEnd save and return Home.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

#region Class DeckCustom.cs
public class DeckCustom : MonoBehaviour {

    #region Variable
    private MyWork w;
    private GameData gd;
    private CharaDLab lib_c;
    private SkillDLab lib_skill;
    private SpecialDLab lib_spe;

    public GameObject canvas;
    public DeckSelect deckselect;     //デッキ選択。
    public GameObject deckselectOb;
    private GameObject deckdetailOb;
    private DeckDetail deckdetail;    //デッキ詳細画面。
    private GameObject boxlistOb;
    private BoxListCtr boxlist;

    /// <summary>
    /// Array taken from gd.decks in init. Every handler indexes it with clickDeck_index.
    /// </summary>
    private Deck[] decks;             //デッキ配列。[3]

    private int clickDeck_index = -1;
    private int detailClickChara_index = -1;

    private CGIctr cgi;
    private bool test = false;

    private Scene scene = Scene.NONE;
    private enum Scene
    {
        NONE,                   //なし。
        NETDECKENTRY            //ネットデッキのエントリーデータを送信する。
    }

    #endregion

    #region Method

    void Start () {
        w = this.gameObject.AddComponent<MyWork>();
        gd = GameObject.Find("GameData").GetComponent<GameData>();
        lib_c = gd.lib_c;
        lib_skill = gd.lib_skill;
        lib_spe = gd.lib_spe;

        //CGIクラスを作る。
        cgi = new CGIctr();
        cgi.init(gd);
        init();
    }
    void Update()
    {
        //ネットデッキエントリーの処理。
        taskNetDeckEntry();
    }


    /// <summary>
    /// 初期化。
    /// </summary>
    public void init()
    {
        // Called from Start after cgi is created. clickBack and clickDeck are handed to DeckSelect
        // as callbacks.
        decks = gd.decks.ToArray();
        deckselect.init(gd, decks, clickBack, clickDeck);
    }
    /// <summary>
    /// デッキクリック。
    /// </summary>
    /// <param name="index">0or1or2。</param>
    public void clickDeck(int index)
    {
        gd.se(1);
        clickDeck_index = index;
        deckselectOb.SetActive(false); //デッキ選択を非表示。
        //デッキ詳細を表示させる。
        deckdetailOb = (GameObject)Instantiate(w.loadR("Prefabs/Home/DeckDetail"));
        deckdetailOb.transform.position = Vector3.zero;
        deckdetailOb.transform.localScale = Vector3.one;
        deckdetail = deckdetailOb.GetComponent<DeckDetail>();
        deckdetail.init(gd, decks[index], detailClickBack, detailClickChara);
    }
    /// <summary>
    /// 戻るクリック。
    /// </summary>
    public void clickBack()
    {
        //ネットデッキに登録されているか確認。
        for (int i = 0; i < decks.GetLength(0); i++)
        {
            if (decks[i].netdeck)
            {
                // An online deck entry is sent when the online deck was edited or switched, or
                // when the stored online deck index is not this deck; only the first matching deck
                // is sent.
                if (decks[i].changeInDeckCustom || decks[i].changeNetInDeckCustom || gd.sd.netDeckIndex != i)
                {
                    gd.sd.netDeckIndex = i;
                    cgi.netbattleDeckEntry(gd.box.makeNetDeckStr(i), gd.box.getDeckTuyosa(i));
                    scene = Scene.NETDECKENTRY;
                    break;
                }
            }
        }
        // All change flags are cleared after the send check, whether or not anything was sent.
        for (int i = 0; i < decks.GetLength(0); i++)
        {
            decks[i].changeInDeckCustom = false;
            decks[i].changeNetInDeckCustom = false;
        }
        // With no request pending, the screen closes at once. Otherwise taskNetDeckEntry closes it
        // later.
        if (scene == Scene.NONE)
            deckCustomEnd();
    }

    /// <summary>
    /// ネットデッキエントリータスク。
    /// </summary>
    public void taskNetDeckEntry()
    {
        if (scene != Scene.NETDECKENTRY)
            return;
        CGIctr.Result r = cgi.checkEnd();
        // Any result other than NONE ends the wait and closes the screen.
        if(r == CGIctr.Result.NONE)
            return;
        scene = Scene.NONE;
        deckCustomEnd();
    }

    /// <summary>
    /// デッキ編成終了。
    /// </summary>
    private void deckCustomEnd()
    {
        gd.se(2);
        gd.save();      //セーブデータを保存。
        //ホームに戻る。
        Instantiate(w.loadR("Prefabs/Home/Home"));
        Destroy(this.gameObject);
    }

    /// <summary>
    /// デッキ詳細画面クリック。
    /// </summary>
    public void detailClickBack()
    {
        gd.se(2);
        // The name and toggle from the detail screen are written into the deck before the
        // online-deck rule below reads netdeck.
        deckdetail.enabledDeck();

        //ネットデッキに変更した場合ほかのデッキのネットデッキチェックをすべて外す。
        if (decks[clickDeck_index].netdeck)
        {
            // Every other deck loses its online flag. If one of them had it, the edited deck is
            // marked changeNetInDeckCustom, so that clickBack resends the entry.
            for (int i = 0; i < decks.GetLength(0); i++)
            {
                if (i == clickDeck_index)
                    continue;

                if (decks[i].netdeck)
                {
                    decks[clickDeck_index].changeNetInDeckCustom = true;
                }

                decks[i].netdeck = false;
            }
        }

        Destroy(deckdetailOb);          //デッキ詳細を削除。
        deckselect.up();                //デッキ所思を更新。
        deckselectOb.SetActive(true);   //デッキ選択を表示。
    }

    /// <summary>
    /// デッキ詳細の、キャラクリック。
    /// </summary>
    /// <param name="index">装備キャラインデックス。</param>
    public void detailClickChara(int index)
    {
        gd.se(1);
        detailClickChara_index = index;
        deckdetailOb.SetActive(false);
        //保有PCの一覧を表示させる。
        boxlistOb = (GameObject)Instantiate(w.loadR("Prefabs/Home/BoxList"));
        boxlistOb.transform.position = Vector3.zero;
        boxlistOb.transform.localScale = Vector3.one;
        boxlist = boxlistOb.GetComponent<BoxListCtr>();
        BoxListCtr.CardInfo[] cards = gd.box.getBoxList();

        // A box card is dropped when it already sits in another slot of this deck, while the card
        // in the clicked slot stays listed. For example, with deck [5, 8, 12] and slot 1 clicked,
        // 5 and 12 are dropped and 8 is kept.
        List<BoxListCtr.CardInfo> candidates = new List<BoxListCtr.CardInfo>();
        for (int i = 0; i < cards.GetLength(0); i++)
        {
            bool dupl = false;
            for (int ii = 0; ii < decks[clickDeck_index].cardIDs.GetLength(0); ii++)
            {
                 if(decks[clickDeck_index].cardIDs[detailClickChara_index] != cards[i].id && decks[clickDeck_index].cardIDs[ii] == cards[i].id)
                 {
                     dupl = true;
                     break;
                 }
            }
            if (dupl)
                continue;
            candidates.Add(cards[i]);
        }
        boxlist.init(gd, candidates.ToArray(), BoxListCtr.Mode.DECK, boxClickCard);
    }

    /// <summary>
    /// ボックスのカードをクリック。
    /// </summary>
    /// <param name="id">カードID。</param>
    public void boxClickCard(int id)
    {
        gd.se(1);
        Destroy(boxlistOb);
        // Marks the deck as edited, so clickBack sends it if it is the online deck.
        decks[clickDeck_index].cardIDs[detailClickChara_index] = id;
        decks[clickDeck_index].changeInDeckCustom = true;
        deckdetail.upDisp();
        deckdetailOb.SetActive(true);
    }
    #endregion
}
#endregion
