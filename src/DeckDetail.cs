/*
 * Edits one deck: its name, its online-deck flag, and the character in each slot. init wires the
 * back and slot buttons to callbacks owned by the caller, fills the inputs, and draws the
 * characters and their stats. upDisp redraws after a slot changes. enabledDeck copies the inputs
 * back into the deck, and the caller invokes it before closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

#region Class DeckDetail.cs
public class DeckDetail : MonoBehaviour {

    #region Variable
    private MyWork w;
    private GameData gd;
    public InputField input_deckname;    //デッキ名入力フォーム。
    public Toggle toggle_net;            //ネットデッキ登録ボタン。
    public Button button_back;           //戻るボタン。
    public SpriteRenderer[] sprites;     //立ち絵画像表示スプライト。[3]
    public Text[] text_para;             //パラメータ表示UIテキスト。[3]
    public Button[] button_c;            //キャラクリック用ボタン。[3]
    private Deck deck;                   //デッキ情報。

    #endregion

    #region Method

    void Start () {
	
	}
	void Update () {
	
	}


    /// <summary>
    /// 初期化。
    /// </summary>
    /// <param name="gd"></param>
    /// <param name="deck"></param>
    public void init(GameData gd,Deck deck,MyWork.ClickMethod backbutton,MyWork.ClickMethodInt charabutton) {
        // w is created only when missing, while listeners are added again on every init call.
        if (w == null)
            w = this.gameObject.AddComponent<MyWork>();
        this.gd = gd;
        this.deck = deck;

        //戻るボタン。
        button_back.onClick.AddListener(()=>{backbutton();});

        //キャラクリックボタン。
        for (int i = 0; i < button_c.GetLength(0); i++)
            w.setButtonClick(button_c[i], charabutton, i);

        //以下、デッキ情報をセット。
        input_deckname.text = deck.deckName;            //デッキ名。
        toggle_net.isOn = deck.netdeck;                 //ネットデッキ登録ボタン。

        //キャラ表示を更新。
        upChara();

        //パラメータ欄を更新。
        upPara();
    }

    /// <summary>
    /// すべて更新。
    /// </summary>
    public void upDisp()
    {
        upChara();
        upPara();
    }

    /// <summary>
    /// キャラ画像を更新。
    /// </summary>
    public void upChara()
    {
        for(int i = 0; i < deck.cardIDs.GetLength(0); i++)
        {
            sprites[i].sprite = w.loadRSprite("img/chara/c" + deck.cardIDs[i]);
        }
    }
    /// <summary>
    /// パラメータを更新。
    /// </summary>
    public void upPara()
    {
        // Each slot's card is looked up in the box and drawn from its current para values, with
        // six stats starting at POWER. The labels come from Character.PARA or PARAEN at the same
        // offsets.
        for (int i = 0; i < deck.cardIDs.GetLength(0); i++)
        {
            string mes = String.Empty;
            CardBox.Card card = gd.box.getCardInBox(deck.cardIDs[i]);
            if (!GameData.english)
            {
                mes = card.c.name + "\nLv" + card.c.para[card.c.getPara(Character.Para.LV)] + "\n";
                mes += "Hp:" + card.c.para[card.c.getPara(Character.Para.HP)] + "\n";
                mes += "Sp:" + card.c.para[card.c.getPara(Character.Para.SP)] + "\n";
                for(int ii = 0; ii < 6; ii++)
                {
                    mes += Character.PARA[(int)Character.Para.POWER + ii] +":" +card.c.para[card.c.getPara(Character.Para.POWER) + ii]+"\n";
                }
            }
            else
            {
                // In English the name and level share a line, while in Japanese the level goes on
                // its own line.
                mes = card.c.nameEnglish+" Lv" + card.c.para[card.c.getPara(Character.Para.LV)] + "\n";
                mes += "Hp:" + card.c.para[card.c.getPara(Character.Para.HP)] + "\n";
                mes += "Sp:" + card.c.para[card.c.getPara(Character.Para.SP)] + "\n";
                for (int ii = 0; ii < 6; ii++)
                {
                    mes += Character.PARAEN[(int)Character.Para.POWER + ii] + ":" + card.c.para[card.c.getPara(Character.Para.POWER) + ii] + "\n";
                }
            }
            text_para[i].text = mes;
        }
    }

    /// <summary>
    /// An empty name is stored as "no name". The toggle state becomes the deck's online flag.
    /// </summary>
    public void enabledDeck()
    {
        deck.deckName = input_deckname.text;
        if (deck.deckName.Length < 1)
            deck.deckName = "no name";
        deck.netdeck = toggle_net.isOn;
    }
    #endregion
}
#endregion
