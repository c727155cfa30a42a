/*
 * Runs one battle as a per-frame state machine. Update first calls the handler for the current
 * Scene; when changeScene has set a different nextScene, it switches and runs that scene's init
 * method once. A turn goes through COMMAND (the player picks skills and targets),
 * BATTLE_ENEMYCOMMAND (enemy AI picks), BATTLE_ORDER (actionOrder is built), BATTLE_MAIN (each
 * actor's skill script runs command by command and pauses on battleMainTapWait), BATTLE_NEXT (win,
 * lose or next actor) and BATTLE_ENDTASK (poison scripts, TURNEND specials, upkeep), then returns
 * to COMMAND. BCharas holds the party at indices 0 to partyNum - 1 and the enemies after them, and
 * every target array, hit rect, icon and position array uses that same indexing. Skill and special
 * scripts share the skip and break flags, so only one script can be in progress at a time.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バトルシーン進行
/// </summary>
public class BattleCtr : MonoBehaviour
{
    //ゲームデータJson
    private GameData gd;

    //スキルDラボ
    private SkillDLab lib_skill;
    //キャラDラボ
    private CharaDLab lib_c;
    //スペシャルDラボ
    private SpecialDLab lib_spe;

    //バトルキャラリスト
    private List<BattleCharacter> BCharas = new List<BattleCharacter>();

    //ゲームオブジェクト：敵
    public GameObject[] GOenemy;
    //ゲームオブジェクト：敵パーティクル
    public GameObject[] GOenemyP;
    //ゲームオブジェクト：スキルボタンバー
    public GameObject GOskillBar;
    //ゲームオブジェクト：背景
    public GameObject[] GOBack;
    //パーティ画像のクラス
    public PlayerFaceCtr[] pFace;
    //敵攻撃用クラス
    private EnemyCtr[] eCtr;
    //敵パーティクルクラス
    public EnemyParaCtr[] epCtr;
    //テキスト
    public WindowTextCtr text;
    //スキルバー
    public SkillBar skillbar;

    //ターゲットのポジション
    public RectTransform[] TraTargetsPos;
    //ターゲットアイコン
    public GameObject GOcanvas;

    //パーティ数
    private int partyNum = 3;
    //パーティ数マックス
    public static int PARTYNUMMAX = 3;
    //敵数
    private int enemyNum = 1;
    //敵数マックス
    public static int ENEMYNUMMAX = 3;

    //ターゲット選択用配列
    private bool[] targets = new bool[PARTYNUMMAX + ENEMYNUMMAX];

    //ワークメソッド
    private MyWork w;

    //ターンカウンタ
    private int turnCount;

    //シーン
    private Scene scene;
    //次のシーン
    private Scene nextScene;
    //サブシーン
    private int scene2;

    //test用カウンタ
    private int test;
    //出現カウント
    private int appearC;

    //コマンドオーダー
    private int command_order;
    //コマンドで選択したスキル
    private int command_selectSkill;
    //コマンドシーン
    private ComS command_s;
    //コマンドターゲットセレクト当たり判定用
    private Rect[] commandTargetSelectRect;
    //コマンドトーセレのターゲットアイコン保管用
    private TargetIcon[] commandTargetSelectTargets;
    //コマンドターゲットセレクトのモード
    private int commandTargetSelect_mode;
    //コマンドターゲットセレクトの死人指定するかどうか
    private bool commandTargetSelect_mode_dead;

    //エネミー行動順用リスト
    private List<int> actionOrder = new List<int>();
    //エネミー行動順インデックス
    private int actionOrderIndex;
    //エネミー行動順（SkipStart時に使用）
    private int actionOrderNow;

    //メインスキルスクリプト
    private SkillScript skillScript;
    //メインスキルスクリプト、インデックス
    private int skillScriptIndex;
    //メインスキルスクリプト、相手に与えた数値（実体の数値とは違う場合があるので）
    private int skillScript_receiveDamage;
    //メインスキルスクリプト、行動キャラ
    private int skillScript_actionNowChara;
    //直前の攻撃キャラ
    private int skillScript_attackNowChara;
    //直前の攻撃属性
    private SkillDLab.SkillType skillScript_attackType = SkillDLab.SkillType.NONE;
    //直前の攻撃キャラのスキルレベル
    private int skillScript_nowSkillLv;
    //直前の攻撃キャラのスペシャルレベル
    private int skillScript_nowSpecialLv;
    //レスキルスクリプトのスキルレベル分岐スキップ
    private bool skillScript_skillLvSkip;
    //スクリプトを強制終了
    private bool skillScript_break;
    //メインスキルスクリプトのモード
    private SkillScript.Mode skillScript_nowMode;
    //メインスキルスクリプトのSKIPSTARTが出現後の実行を抑制するフラグ
    private bool battleMainCommandSkip;

    //メインスクリプトのテキストタップ待機
    private bool battleMainTapWait;
    //メインスクリプトの逃走スキルのevalスクリプト解決用フラグ
    private bool battleMainEscape;

    //勝利フラグ
    private bool flag_win;
    //敗北フラグ
    private bool flag_lose;

    //エンドタスクシーンのフェーズ管理
    private int battleEndTask_s;
    //エンドタスクのSkillScript用状態異常キャラリスト
    private List<int> battleEndSkillScript_chara = new List<int>();
    //エンドタスクのSkillScript用スキルキャラカウンタ
    private int battleEndSkillScript_nowchara;
    //エンドタスクのSkillScript用SkillScript
    private SkillScript battleEndSkillScript_script;
    //エンドタスクのSkillScript用インデックス
    private int battleEndSkillScript_scriptindex;

    //ネットバトル用CGI
    private CGIctr cgi;

    //ネットウェイト用シーン
    private int netWait_s;
    //ネットウェイト用勝利数
    private int netWait_win = -1;
    //ネットウェイト用ランキングポイント取得数
    private int netWait_rp;

    //_newyバトルモードのバトル数を数える用
    private int newybattlenum;
    //_newyバトルモードの隠しボス用フラグ
    private bool secretbossappear;

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        //ワークメソッド初期化
        w = this.gameObject.AddComponent<MyWork>();

        //ゲームデータ初期化
        gd = GameObject.Find("GameData").GetComponent<GameData>();

        //シーン初期化
        scene = Scene.NONE;

        //シーンの状態をNONEにして変更シーンの状況をINITにしてシーン変更
        scene = Scene.NONE;
        // scene stays NONE and only nextScene is set, so Start builds no battle state. initInit
        // runs on the first Update, after this method has also filled lib_skill, lib_c and
        // lib_spe, which initInit reaches through specialInvoke.
        nextScene = Scene.INIT;
        // changeScene only records nextScene. Update compares it with scene after the per-frame
        // handler has run, and then calls the matching init once.
        changeScene(Scene.INIT);
        //スキルDラボ
        lib_skill = gd.lib_skill;
        //キャラDラボ
        lib_c = gd.lib_c;
        //スペシャルDラボ
        lib_spe = gd.lib_spe;
    }

    /// <summary>
    /// 毎フレーム更新処理
    /// </summary>
    void Update()
    {
        test++;
        // The per-frame handlers run first. INIT, BATTLE_ENEMYCOMMAND, BATTLE_NEXT, FADEOUT, NONE
        // and CLOSE have no case here and fall to default, so those scenes either do all their
        // work in their init method or simply rest.
        switch (scene)
        {
            //フェードイン
            case Scene.FADEIN:
                // fadeIn polls every frame until MyFade reports it is inactive, then queues
                // NETNAME.
                fadeIn();
                break;
            //ネットバトル時の敵名前出力
            case Scene.NETNAME:
                netName();
                break;
            //エネミーキャラ出現
            case Scene.APPEAR:
                // appear() reveals one enemy each time text.appeared() is true, and waits for a
                // click once all enemies are shown.
                appear();
                break;
            //コマンドシーン
            case Scene.COMMAND:
                // command() dispatches on command_s, the sub-state of the player's command phase.
                command();
                break;
            //行動順を決めるシーン
            case Scene.BATTLE_ORDER:
                battleOrder();
                break;
            //バトル本題シーン
            case Scene.BATTLE_MAIN:
                // battleMain() does nothing until a tap clears battleMainTapWait, then resumes the
                // current actor's script.
                battleMain();
                break;
            case Scene.BATTLE_ENDTASK:
                // battleEndTask() steps through the poison scripts and then the closing TURNEND
                // phase; each waits for a tap when text is pending.
                battleEndTask();
                break;

            //逃走時終了シーン
            case Scene.END_ESCAPE:
                endEscape();
                break;
            //負けたときの終了シーン
            case Scene.END_LOSE:
                endLose();
                break;
            //勝ったときの終了シーン
            case Scene.END_WIN:
                endWin();
                break;
            //ネットバトル終了時への通信シーン
            case Scene.NETWAIT:
                // netWait() polls the CGIctr calls started by initNetWait and fades out when they
                // finish.
                netWait();
                break;
            //新年バトル時の雑煮もらえるよ
            case Scene.NEWY_TEXT:
                // newY() either ends the new-year run or loads the next stage's enemy after a tap.
                newY();
                break;
            default:
                break;
        }
        //シーンを切り替える
        if (scene != nextScene)
        {
            // scene is updated before the init call. An init that calls changeScene itself leaves
            // nextScene different again, so the next frame performs another switch. This is how
            // INIT, BATTLE_ENEMYCOMMAND and BATTLE_NEXT each hand on after a single frame.
            scene = nextScene;

            switch (scene)
            {
                case Scene.INIT:
                    // initInit builds both sides, the faces and the enemy sprites. FADEIN is
                    // queued here, not inside initInit.
                    initInit();
                    changeScene(Scene.FADEIN);
                    break;

                case Scene.NETNAME:
                    // In new-year mode initNetname queues APPEAR at once. Otherwise it posts the
                    // challenge line that netName waits on.
                    initNetname();
                    break;

                case Scene.APPEAR:
                    initAppear();
                    break;

                case Scene.COMMAND:
                    initCommand();
                    break;
                case Scene.BATTLE_ENEMYCOMMAND:
                    // This scene has no per-frame handler. initBattleEnemyCommand picks every
                    // enemy's skill in one call and queues BATTLE_ORDER.
                    initBattleEnemyCommand();
                    break;

                case Scene.BATTLE_ORDER:
                    // initBattleOrder builds actionOrder and fires TURNSTART specials. battleOrder
                    // then holds for a tap only if those specials produced text.
                    initBattleOrder();
                    break;
                case Scene.BATTLE_MAIN:
                    // initBattleMain runs once per actor, because initBattleNext queues
                    // BATTLE_MAIN again for each following living character.
                    initBattleMain();
                    break;
                case Scene.BATTLE_NEXT:
                    // initBattleNext checks for a wipe on either side. Otherwise it advances
                    // actionOrderIndex or ends the turn, and it always queues the next scene
                    // itself.
                    initBattleNext();
                    break;

                case Scene.BATTLE_ENDTASK:
                    // initBattleEndTask collects the poisoned characters and starts their scripts,
                    // or goes straight to the TURNEND phase when there are none.
                    initBattleEndTask();
                    break;

                case Scene.END_ESCAPE:
                    initEndEscape();
                    break;
                case Scene.END_LOSE:
                    initEndLose();
                    break;
                case Scene.END_WIN:
                    initEndWin();
                    break;
                case Scene.NETWAIT:
                    // Escape (outside new-year mode), loss and win all lead to NETWAIT, so the
                    // network report happens only after the result text is dismissed.
                    initNetWait();
                    break;
                case Scene.NEWY_TEXT:
                    initNewy();
                    break;
                case Scene.FADEOUT:
                    // FADEOUT has only this init. Afterwards scene rests at FADEOUT with no
                    // per-frame work while the fade started there runs.
                    initFadeOut();
                    break;
                default:
                    break;
            }
        }
    }
    //テキストを追加
    private void addText(string jp, string en)
    {
        // GameData.english is a static switch, so exactly one of the two strings reaches text.add.
        // Callers must pass both languages every time; some pass an empty English string.
        if (GameData.english)
        {
            text.add(en);
        }
        else
        {
            text.add(jp);
        }

    }
    //サブテキストもおｋ
    private void addText2(string jp, string en)
    {
        // Makes the same language choice as addText but sends the string to text.add2. The
        // scripts' Text command and the level-up plate message use this path.
        if (GameData.english)
        {
            text.add2(en);
        }
        else
        {
            text.add2(jp);
        }
    }

    //シーン切り替え
    private void changeScene(Scene sc)
    {
        // Only the last request in a frame takes effect, because Update reads nextScene once,
        // after the handler returns.
        nextScene = sc;
    }

    //ｷｬﾗｶｰﾄﾞの情報を使って初期化
    private void initInit()
    {
        //BGM再生
        if (!gd.newyearBattleMode)
        {
            int randomBgm;
            while (true)
            {
                // Draws indices from w.random with the length of battleBackComp until one hits a
                // true entry. The loop exits only on such an entry, so at least one must be true.
                // Index n plays "battle" + (n + 1), so index 0 gives "battle1".
                randomBgm = w.random(gd.battleBackComp.GetLength(0));
                if (gd.battleBackComp[randomBgm])
                {
                    gd.s.bgm2("battle" + (randomBgm + 1));
                    break;
                }
            }
        }
        else
        {
            // New-year battles always start with battle1 and GOBack[0]; newY switches both for
            // each stage.
            gd.s.bgm2("battle1");
        }
        //背景表示
        if (!gd.newyearBattleMode)
        {
            int randomBack;
            while (true)
            {
                // The background uses a separate draw under the same rule, so the music and
                // background can come from different entries. GOBack needs an object for every
                // index battleBackComp can yield.
                randomBack = w.random(gd.battleBackComp.GetLength(0));
                if (gd.battleBackComp[randomBack])
                {
                    GOBack[randomBack].SetActive(true);
                    break;
                }
            }
        }
        else
        {
            GOBack[0].SetActive(true);
        }

        //味方ｷｬﾗ作成
        for (int i = 0; i < gd.decks[gd.selectDeckIndex].cardIDs.GetLength(0); i++)
        {
            // Party members come first in BCharas: one PLAYER BattleCharacter per card ID of the
            // selected deck, taken from gd.box. Every later loop treats indices below partyNum as
            // party and the rest as enemies.
            BCharas.Add(new BattleCharacter(gd.box.getCardInBox(gd.decks[gd.selectDeckIndex].cardIDs[i]).c, BattleCharacter.Group.PLAYER, gd));
        }
        // partyNum is fixed at 3. The enemies appended next are addressed as i + partyNum, so they
        // sit at 3, 4 and 5 only when the deck holds exactly three cards.
        partyNum = 3;

        //敵ｷｬﾗ作成
        if (gd.newyearBattleMode)
        {
            enemyNum = 1;
            // New-year mode starts with one enemy built from character 75. newY later replaces
            // this last list entry with the next stage's enemy, and its stage table also begins
            // with 75.
            Character c = new Character(75, gd);
            BCharas.Add(new BattleCharacter(c, BattleCharacter.Group.ENEMY, gd));
        }
        else
        {
            // ';' separates enemies and ',' separates fields. [0] is the character id and [1] the
            // level, so lvup = level-1. Skill j's level is at 3+2j (3, 5, ...) and special j's
            // level at 43+2j.
            string[] decksAll = gd.enemyDeckDataStr.Split(new char[] { ';' });
            // Normal battles always build three enemies, so enemyDeckDataStr must hold at least
            // three ';'-separated records.
            enemyNum = 3;
            for (int i = 0; i < enemyNum; i++)
            {

                string[] decks = decksAll[i].Split(new char[] { ',' });
                Character c = new Character(int.Parse(decks[0]), gd);
                // A level-1 record gives lvup 0 and skips c.lvup. A record starting "12,5" builds
                // character 12 and raises it by 4.
                int lvup = int.Parse(decks[1]) - 1;
                if (lvup > 0)
                {
                    c.lvup(lvup);
                }
                for (int j = 0; j < c.skill.GetLength(0); j++)
                {
                    // 2 + j × 2 + 1 equals 3 + 2j, so skill 0 reads field 3 and skill 1 reads
                    // field 5. The even fields in between are not read here.
                    c.skillLv[j] = int.Parse(decks[2 + j * 2 + 1]);
                }
                for (int j = 0; j < c.special.GetLength(0); j++)
                {
                    // 40 + 2 + j × 2 + 1 equals 43 + 2j, so special 0 reads field 43 and special 1
                    // reads field 45. Each record must reach the last special's field.
                    c.specialLv[j] = int.Parse(decks[40 + 2 + j * 2 + 1]);
                }
                BCharas.Add(new BattleCharacter(c, BattleCharacter.Group.ENEMY, gd));
            }
        }
        //パーティ情報初期化
        for (int i = 0; i < PARTYNUMMAX; i++)
        {
            // Faces are set for PARTYNUMMAX slots, so BCharas[0] to BCharas[2] must exist.
            pFace[i].setInit(BCharas[i]);
        }
        //エネミー情報初期化
        int[] itizen = { 12, 13, 11 };
        // eCtr gets one slot per GOenemy object, but only the first enemyNum slots are filled.
        // newY later re-initialises slot 0 through this array.
        eCtr = new EnemyCtr[GOenemy.GetLength(0)];
        for (int i = 0; i < enemyNum; i++)
        {
            //敵ｽﾌﾟﾗｲﾄの描画順調整
            GOenemy[i].GetComponent<SpriteRenderer>().sortingOrder = itizen[i];
            // The particle object is switched on just long enough for epCtr.setInit to run, then
            // hidden. appear() shows it again together with the sprite.
            GOenemyP[i].SetActive(true);
            epCtr[i].setInit(BCharas[i + partyNum]);
            GOenemyP[i].SetActive(false);
            eCtr[i] = GOenemy[i].GetComponent<EnemyCtr>();
            // Enemy slot i on screen is BCharas[i + partyNum]; appear(), playParticle and the
            // target rects use the same offset.
            eCtr[i].init(BCharas[i + partyNum]);
        }

        //スペシャル発動タイミング
        specialInvoke(SpecialDLab.Invoke.INIT);

        //全キャラ体力回復
        for (int i = 0; i < (partyNum + enemyNum); i++)
        {
            // This refill runs after the INIT specials. Whatever HP or SP those scripts changed is
            // followed by recover and recoverSp with 9999999 for every character on both sides.
            BCharas[i].recover(9999999);
            BCharas[i].recoverSp(9999999);
        }
    }

    /// <summary>
    /// フェードIN
    /// </summary>
    void fadeIn()
    {
        if (!MyFade.isActive())
        {
            // NETNAME is queued even in new-year mode; initNetname then moves straight on.
            changeScene(Scene.NETNAME);
        }
    }
    /// <summary>
    /// ネット対戦時のみ
    /// </summary>
    void initNetname()
    {

        // New-year battles have no opposing player, so no challenge line is added and APPEAR is
        // queued at once.
        if (gd.newyearBattleMode)
        {
            changeScene(Scene.APPEAR);
        }
        else
        {

            string str = GameData.enemyName + "に挑戦！！";
            if (GameData.english)
            {
                // The English line replaces the Japanese one before a single text.add, the same
                // choice addText makes.
                str = "Challenge to " + GameData.enemyName + "!!";
            }
            text.add(str);
        }
    }
    /// <summary>
    /// ネット時の相手プレイヤー名出力
    /// </summary>
    void netName()
    {
        if (text.appeared())
        {
            // netName waits on text.appeared() for the challenge line before any enemy appears.
            changeScene(Scene.APPEAR);
        }
    }
    /// <summary>
    /// エネミーキャラ出現
    /// </summary>
    void initAppear()
    {
        // Queues one appearance line per enemy, in BCharas order from partyNum, so each
        // text.appeared() signal in appear() matches the next enemy slot.
        for (int i = 0; i < enemyNum; i++)
        {
            string str = BCharas[i + partyNum].getName() + "があらわれた！！";
            if (GameData.english)
            {
                str = "Appeared " + BCharas[i + partyNum].getNameEnglish() + "!!";
            }
            text.add(str);
        }
        // appearC is reset here because newY re-enters APPEAR for each new-year stage.
        appearC = 0;
    }

    /// <summary>
    /// エネミーキャラ出現制御
    /// </summary>
    void appear()
    {
        if (text.appeared())
        {
            // Reveals the sprite and the particle object for slot appearC, then advances the
            // counter.
            GOenemy[appearC].SetActive(true);
            GOenemyP[appearC].SetActive(true);
            appearC++;
        }

        // A click continues to the command phase only after every enemy has been revealed.
        if (appearC >= enemyNum && Input.GetMouseButtonDown(0))
        {
            gd.se(1);
            changeScene(Scene.COMMAND);
        }
    }
    /// <summary>
    /// コマンドシーン初期化
    /// </summary>
    void initCommand()
    {

        // Every turn starts the search at party index 0, so each member who can act is asked
        // again.
        command_order = 0;
        command_s = ComS.CHARASELECT;

        // text.notTouch and text.noTime are reversed by onTouch and onTime in commandCharaselect
        // once the player's choices are done.
        text.clear();
        text.notTouch();
        text.noTime();
    }

    /// <summary>
    /// コマンドシーン
    /// </summary>
    void command()
    {

        // CHARASELECT finds the next actor and builds the skill bar. SELECT waits for a skill,
        // which arrives through the public commandDecision, or for cancel and level-up taps.
        // TARGETSELECT handles taps on characters.
        if (command_s == ComS.CHARASELECT)
        {
            commandCharaselect();


        }
        else if (command_s == ComS.SELECT)
        {
            commandSelect();

        }
        else if (command_s == ComS.TARGETSELECT)
        {
            commandTargetSelect();
        }


    }
    /// <summary>
    /// コマンドシーン：キャラクタ選択
    /// </summary>
    void commandCharaselect()
    {
        // bcindex stays -1 when no party member from command_order onward can act.
        int bcindex = -1;

        // Scans forward from command_order, skipping the dead, characters in bad states 4 through
        // 9, and those still waiting on a multi-turn skill. The first remaining index becomes the
        // actor; for example, command_order 1 with member 1 dead and member 2 able gives bcindex
        // 2.
        for (int i = command_order; i < partyNum; i++)
        {
            BattleCharacter bc = BCharas[i];

            //死んでいたら行動できないので飛ばします
            if (bc.isDead())
            {
                continue;
            }

            //状態異常でも行動できないので飛ばします
            if ((int)bc.badState >= 4 && (int)bc.badState <= 9)
            {
                continue;
            }

            if (bc.isWaitSkill())
            {
                continue;
            }

            bcindex = i;
            break;

        }
        //キャラカーソルが仲間キャラ数を超えてるもしくは行動できるキャラが存在しないとき
        if (command_order >= partyNum || bcindex == -1)
        {
            // With no actor left, the text window gets touch and timing back, the skill bar is
            // hidden and the enemy command phase is queued. This happens both after the third
            // member decides and when all remaining members are unable to act.
            text.onTouch();
            text.onTime();
            GOskillBar.SetActive(false);
            changeScene(Scene.BATTLE_ENEMYCOMMAND);
        }
        //存在するとき
        else
        {
            // command_order jumps to the found actor, so the face highlight, cancel and
            // commandNextChara all work on this index.
            command_order = bcindex;
            command_s = ComS.SELECT;
            pFace[command_order].onWhite();

            // SKILLBUTTON specials fire for this actor only, before the list is built.
            // specialInvoke sets specialOn for each special it fires, so these can unlock the
            // SPECIAL-bound skills checked below.
            specialInvoke(SpecialDLab.Invoke.SKILLBUTTON, command_order);

            List<int> skillID = new List<int>();
            // Skill IDs 1, 2 and 3 are always offered first, each at level 5 with item count 0,
            // ahead of the character's own skills.
            skillID.Add(1);
            skillID.Add(2);
            skillID.Add(3);

            List<int> skillLevel = new List<int>();
            skillLevel.Add(5);
            skillLevel.Add(5);
            skillLevel.Add(5);

            List<int> skillitem = new List<int>();
            skillitem.Add(0);
            skillitem.Add(0);
            skillitem.Add(0);
            // An own skill is listed only if it passes every filter: a positive ID; stock left
            // when its ITEMNUM is positive; the specialOn flag set for the special its SPECIAL
            // names; not blocked by isNotUseSkill; and affordable per isUseSpDownApply for its SP
            // cost.
            for (int i = 0; i < (BCharas[command_order].c.skill.GetLength(0)); i++)
            {
                int id = BCharas[command_order].c.skill[i];
                // Empty skill slots hold 0 or less.
                if (id <= 0)
                {
                    continue;
                }
                //限定スキルの所持数
                if (lib_skill.get(id, (int)SkillDLab.Para.ITEMNUM) > 0 && BCharas[command_order].c.skillItemNum[i] <= 0)
                {
                    continue;
                }

                // SPECIAL holds a special ID. The character's own index of that special is looked
                // up, and its specialOn flag decides.
                int spcon = lib_skill.get(id, (int)SkillDLab.Para.SPECIAL);
                if (spcon > 0)
                {
                    if (!BCharas[command_order].c.specialOn[BCharas[command_order].searchMySpecialIndex(spcon)])
                    {
                        continue;
                    }
                }
                // An empty then-branch means the check passed; the else-branch skips the skill.
                if (!BCharas[command_order].isNotUseSkill(id))
                {
                }
                else
                {
                    continue;
                }
                if (BCharas[command_order].isUseSpDownApply(lib_skill.get(id, (int)SkillDLab.Para.SP)))
                {
                }
                else
                {
                    continue;
                }
                // The three lists grow together, so index k in skillIDs, skillLevels and
                // skillItems always describes the same button.
                skillID.Add(id);
                skillLevel.Add(BCharas[command_order].c.skillLv[i]);
                skillitem.Add(BCharas[command_order].c.skillItemNum[i]);
            }

            int[] skillIDs = skillID.ToArray();
            int[] skillLevels = skillLevel.ToArray();
            int[] skillItems = skillitem.ToArray();

            // getDownUseSp is passed with the arrays, so skillbar.make receives the current SP
            // reduction.
            skillbar.make(skillIDs, skillLevels, skillItems, BCharas[command_order].getDownUseSp(), gd);
            GOskillBar.SetActive(true);
            text.clear();
            // The prompt uses the Japanese and English names separately, so every party member
            // needs both.
            addText(BCharas[command_order].getName() + "のスキルを選んでください！", "Please select " + BCharas[command_order].getNameEnglish() + "'s skill!");

        }
    }
    /// <summary>
    /// コマンドセレクトの中身～ボタン判定など
    /// </summary>
    void commandSelect()
    {
        // Level-up plates are checked before cancel, and a hit returns at once, so one tap never
        // both levels up and steps back.
        if (Input.GetMouseButtonDown(0))
        {
            //レベルアッププレートの処理
            for (int i = 0; i < partyNum; i++)
            {
                // Only characters for which isTapDeLvUp is true have a live plate; the TapTapTap
                // script command enables it.
                if (BCharas[i].isTapDeLvUp())
                {

                    Rect r;
                    // Plate i is 200 × 230 at x = 10 + 210i and y 720, giving x 10, 220 and 430
                    // for the three members. These are the same columns as the target rects for
                    // indices 0-2, but 3 units higher.
                    r = new Rect((10 + 210 * i), 720, 200, 230);

                    if (w.hitPointRect(MyCamera.getMousePos(), r))
                    {

                        // tapTapTap returning false means no more levels are available; that
                        // message goes to the secondary line through addText2.
                        if (BCharas[i].tapTapTap())
                        {
                            gd.se(3);
                        }
                        else
                        {
                            addText2("これ以上" + BCharas[i].getName() + "のレベルは上がらない！！", "Level is maximum!!");
                        }
                        return;
                    }
                }
            }
        }
        //コマンドのキャンセル
        if (command_order > 0 && Input.GetMouseButtonDown(0))
        {

            // Cancel applies only after the first member, and only to taps inside the character
            // area (0, 0, 640, 585) or the skill bar area (0, 720, 640, 240).
            Rect rectcharas = new Rect(0, 0, 640, 585);
            Rect rectskillbar = new Rect(0, 720, 640, 240);
            Vector2 vec = MyCamera.getMousePos();
            if (w.hitPointRect(vec, rectcharas) || w.hitPointRect(vec, rectskillbar))
            {
                // Walks back to the nearest earlier living member; for example, with member 2
                // choosing and member 1 dead, it returns to member 0. With no living earlier
                // member, nothing changes. The earlier member's previous choice stays set until
                // commandDecisionSkill overwrites it.
                for (int i = (command_order - 1); 0 <= i; i--)
                {

                    if (!BCharas[i].isDead())
                    {
                        // The current face loses its highlight before command_order moves;
                        // CHARASELECT then highlights the new actor.
                        pFace[command_order].offWhite();
                        command_order = i;
                        command_s = ComS.CHARASELECT;

                        gd.se(2);
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// コマンドシーン＞スキルボタン押した後
    /// </summary>
    public void commandDecision(int skillid)
    {

        // Both arrays are replaced on every skill choice and sized PARTYNUMMAX + ENEMYNUMMAX = 6,
        // which covers every BCharas index.
        targets = new bool[PARTYNUMMAX + ENEMYNUMMAX];

        commandTargetSelectTargets = new TargetIcon[PARTYNUMMAX + ENEMYNUMMAX];

        //コマンドセレクトシーンを待ち状態にする
        command_s = ComS.TARGETSELECT;
        //コマンドボタンを隠す

        GOskillBar.SetActive(false);
        // The skill and its targeting rules are kept in fields because commandTargetSelect
        // confirms them on a later frame.
        command_selectSkill = skillid;

        // TARGET codes handled here: 1 and 2 preselect all enemies, 4 and 5 all party members, 6
        // everyone, 7 the actor, and 8 commits at once. Codes 0, 3 and any other value start with
        // nothing selected and wait for a tap.
        commandTargetSelect_mode = lib_skill.get(skillid, (int)SkillDLab.Para.TARGET);
        // TARGETDEAD 1 lets characters with HP below 1 be preselected and tapped.
        if (lib_skill.get(skillid, (int)SkillDLab.Para.TARGETDEAD) == 1)
        {
            commandTargetSelect_mode_dead = true;
        }
        else
        {
            commandTargetSelect_mode_dead = false;
        }
        switch (commandTargetSelect_mode)
        {
            case 1:
            case 2:
                //敵全員にターゲットを合わせる
                commandTargetSelectDelIcon();
                // Enemies with HP below 1 are skipped unless the skill may target the dead. For
                // example, with enemies 3 and 5 alive and 4 dead, icons appear on 3 and 5 only.
                for (int i = partyNum; i < partyNum + enemyNum; i++)
                {
                    if (!commandTargetSelect_mode_dead)
                    {
                        if (BCharas[i].getPara(Character.Para.HP) < 1)
                        {
                            continue;
                        }
                    }
                    commandTargetSelectMakeIcon(i);
                    targets[i] = true;
                }
                break;
            case 4:
            case 5:
                //味方全員
                commandTargetSelectDelIcon();
                // Applies the same rule to the party side, indices 0 to partyNum - 1.
                for (int i = 0; i < partyNum; i++)
                {
                    if (!commandTargetSelect_mode_dead)
                    {
                        if (BCharas[i].getPara(Character.Para.HP) < 1)
                        {
                            continue;
                        }
                    }
                    commandTargetSelectMakeIcon(i);
                    targets[i] = true;
                }
                break;
            case 6:
                //両方全員
                commandTargetSelectDelIcon();
                // Mode 6 marks every living character on both sides, or every character when
                // TARGETDEAD allows the dead.
                for (int i = 0; i < partyNum + enemyNum; i++)
                {
                    if (!commandTargetSelect_mode_dead)
                    {
                        if (BCharas[i].getPara(Character.Para.HP) < 1)
                        {
                            continue;
                        }
                    }
                    commandTargetSelectMakeIcon(i);
                    targets[i] = true;
                }
                break;
            case 7:
                //自分のみ
                commandTargetSelectDelIcon();
                // command_order is a party index and also the actor's BCharas index, so the self
                // icon lands on the actor's own plate.
                commandTargetSelectMakeIcon(command_order);
                targets[command_order] = true;
                break;
            case 8:
                //死んでいるキャラに対して使用する場合なので、自身にのみ作用
                commandDecisionSkill(command_order, command_selectSkill, targets);
                commandNextChara();
                break;
            default:
                break;
        }
        // The prompt appears only while a selection is pending.
        if (commandTargetSelect_mode != 8)
        {
            addText("対象を選択してください！", "Please select target!");
        }
    }
    /// <summary>
    /// コマンドセレクト、ターゲットセレクト用
    /// </summary>
    void commandTargetSelect()
    {
        if (Input.GetMouseButtonDown(0))
        {
            //ターゲットの当たり判定作成
            if (commandTargetSelectRect == null)
            {
                commandTargetSelectRect = new Rect[PARTYNUMMAX + ENEMYNUMMAX];
                commandTargetSelectRect[0] = new Rect(10, 723, 200, 230);
                commandTargetSelectRect[1] = new Rect(220, 723, 200, 230);
                commandTargetSelectRect[2] = new Rect(430, 723, 200, 230);


                // Enemy index 3 is the centre column (x 200-440), 4 the left column (0-200) and 5
                // the right column (440-640), all starting at y 230 with height 490.
                commandTargetSelectRect[4] = new Rect(0, 230, 200, 490);
                commandTargetSelectRect[3] = new Rect(200, 230, 240, 490);
                commandTargetSelectRect[5] = new Rect(440, 230, 200, 490);
            }

            // hit stays false for taps outside every tested rect, and is set back to false for
            // taps on characters that cannot be chosen. Both cases end in the cancel branch.
            bool hit = false;
            // Only the rects of existing characters are tested, so with a single enemy a tap on
            // column 4 or 5 counts as a miss.
            for (int i = 0; i < (partyNum + enemyNum); i++)
            {
                if (w.hitPointRect(MyCamera.getMousePos(), commandTargetSelectRect[i]))
                {
                    hit = true;
                    //already select
                    if (targets[i])
                    {
                        gd.se(1);
                        //ターゲットアイコン消去
                        foreach (TargetIcon ti in commandTargetSelectTargets)
                        {
                            if (ti != null)
                            {
                                ti.ok();
                            }
                        }
                        commandDecisionSkill(command_order, command_selectSkill, targets);
                        commandNextChara();
                        break;
                    }
                    else
                    {
                        //select target change
                        if (commandTargetSelect_mode == 0
                            || commandTargetSelect_mode == 3
                            )
                        {
                            // Equivalent to: the skill may target the dead, or the tapped
                            // character has HP above 0.
                            if (
                                commandTargetSelect_mode_dead
                                ||
                                (!commandTargetSelect_mode_dead && BCharas[i].getPara(Character.Para.HP) > 0)
                                )
                            {
                                commandTargetSelectDelIcon();

                                commandTargetSelectMakeIcon(i);
                                targets[i] = true;

                                gd.se(0);
                                break;
                            }
                        }
                        // Any other unmarked character, such as one outside the preselected group,
                        // is treated as a miss.
                        hit = false;
                        break;
                    }
                }
            }
            if (!hit)
            {
                // A miss cancels the icons, clears targets and returns to SELECT with the skill
                // bar shown again; the skill is not committed.
                gd.se(2);
                //ターゲットアイコン消去
                commandTargetSelectDelIcon();
                command_s = ComS.SELECT;
                GOskillBar.SetActive(true);
                text.clear();
            }
        }
    }

    /// <summary>
    /// ターゲット選択でターゲットを選択したらターゲットアイコンを作る
    /// </summary>
    void commandTargetSelectMakeIcon(int i)
    {
        // Instantiates what w.loadR returns for "Prefabs/TargetIcon", stores its TargetIcon at
        // index i, parents it to GOcanvas and places it at TraTargetsPos[i]. TraTargetsPos must
        // therefore follow the same 0-5 indexing as BCharas.
        GameObject targeticon = (GameObject)Instantiate(w.loadR("Prefabs/TargetIcon"));
        commandTargetSelectTargets[i] = targeticon.GetComponent<TargetIcon>();
        targeticon.transform.parent = GOcanvas.transform;
        RectTransform rectTra = targeticon.GetComponent<RectTransform>();
        rectTra.position = TraTargetsPos[i].position;
        // Setting transform.parent keeps the world scale, so localScale is set back to 1
        // afterwards.
        rectTra.localScale = new Vector3(1, 1, 1);
    }
    /// <summary>
    /// ターゲット選択でターゲットを選択したらターゲットアイコンを消す
    /// </summary>
    void commandTargetSelectDelIcon()
    {
        // Clears every targets flag and calls cancel() on each stored icon. The references stay in
        // the array until commandDecision replaces it.
        for (int i = 0; i < commandTargetSelectTargets.GetLength(0); i++)
        {
            //ターゲットアイコン消去
            if (commandTargetSelectTargets[i])
            {
                commandTargetSelectTargets[i].cancel();
            }
            targets[i] = false;
        }
    }

    /// <summary>
    /// コマンドシーン＞次のキャラクタ選択にすすめる
    /// </summary>
    void commandNextChara()
    {
        // Removes the actor's highlight, returns to CHARASELECT and moves command_order one past
        // the actor, so the next scan starts after the member who just decided.
        pFace[command_order].offWhite();
        command_s = ComS.CHARASELECT;
        command_order++;
    }

    /// <summary>
    /// コマンドシーン＞スキル選択時に確定され各種単発スキルの値を入力する
    /// </summary>
    void commandDecisionSkill(int charaindex, int skillid, bool[] targetss)
    {
        // All four calls use the chosen skillid. setTarget gets the skill's TARGET code along with
        // the array. makeSkillNeedTurn gets TURN and whether SPELL equals 1; these later drive the
        // isWaitSkill checks in CHARASELECT, the enemy phase and battleScript.
        BCharas[charaindex].setActiveSkill(skillid);
        BCharas[charaindex].setActiveSkillSp(skillid);
        BCharas[charaindex].setTarget(targetss, lib_skill.get(skillid, (int)SkillDLab.Para.TARGET));
        BCharas[charaindex].makeSkillNeedTurn(lib_skill.get(skillid, (int)SkillDLab.Para.TURN), lib_skill.get(skillid, (int)SkillDLab.Para.SPELL) == 1, skillid);
    }

    /// <summary>
    /// エネミーが使用するスキル、ターゲット選択を行う
    /// </summary>
    void initBattleEnemyCommand()
    {
        for (int i = 0; i < enemyNum; i++)
        {
            // Enemy i sits at index i + partyNum in BCharas.
            BattleCharacter bc = BCharas[i + partyNum];

            // An enemy still waiting on a multi-turn skill keeps its earlier choice and targets.
            if (bc.isWaitSkill())
            {
                continue;
            }

            List<int> skillID = new List<int>();
            // Enemy candidates always include 2 and 3 (skill 1 is offered only to the party),
            // followed by the enemy's own skills that pass the same filters as the skill bar.
            skillID.Add(2);
            skillID.Add(3);

            for (int j = 0; j < (bc.c.skill.GetLength(0)); j++)
            {
                int id = bc.c.skill[j];
                if (id <= 0)
                {
                    continue;
                }
                //限定スキルの所持数
                if (lib_skill.get(id, (int)SkillDLab.Para.ITEMNUM) > 0 && bc.c.skillItemNum[j] <= 0)
                {
                    continue;
                }
                int spcon = lib_skill.get(id, (int)SkillDLab.Para.SPECIAL);
                if (spcon > 0)
                {
                    if (!bc.c.specialOn[bc.searchMySpecialIndex(spcon)])
                    {
                        continue;
                    }
                }
                if (!bc.isNotUseSkill(id))
                {
                }
                else
                {
                    continue;
                }
                if (bc.isUseSpDownApply(lib_skill.get(id, (int)SkillDLab.Para.SP)))
                {
                }
                else
                {
                    continue;
                }
                skillID.Add(id);
            }
            // AIenemy returns the skill and has already called setTarget on bc; i + partyNum is
            // passed so side-relative targeting uses the enemy's real index. Enemies in states 4-9
            // still choose here, and initBattleOrder's setBadStateSkill replaces their choice
            // later.
            bc.setActiveSkill(AIenemy(skillID.ToArray(), bc, i + partyNum));

            int sid = bc.getActiveSkill();
            bc.setActiveSkillSp(sid);
            // The same preparation as commandDecisionSkill, except for setTarget.
            bc.makeSkillNeedTurn(lib_skill.get(sid, (int)SkillDLab.Para.TURN), lib_skill.get(sid, (int)SkillDLab.Para.SPELL) == 1, sid);
        }
        //バトルメインシーンにうつる
        changeScene(Scene.BATTLE_ORDER);
    }

    /// <summary>
    /// 敵AI関数
    /// </summary>
    int AIenemy(int[] ids, BattleCharacter bc, int index)
    {
        //スキル使用を抑制する確率
        int suppressProbability = (int)(bc.getPara(Character.Para.INT) / 9999f * 100);
        // suppressProbability is INT as a share of 9999, truncated: INT 4500 gives 45 and INT 9999
        // gives 100. Anything above 90 is capped at 90.
        if (suppressProbability > 90)
        {
            suppressProbability = 90;
        }

        int useSkill = -1;

        //ランダムスキル使用
        if (!w.kakuritu(suppressProbability))
        {
            // When w.kakuritu(suppressProbability) is false, any candidate may be used:
            // ids[w.random(ids.Length)], with targets from makeBoolTargets for its TARGET code.
            // For codes 0 and 3 that repeats draws until it reaches a living character.
            useSkill = ids[w.random(ids.Length)];
            SkillDLab.Target ta = (SkillDLab.Target)lib_skill.get(useSkill, (int)SkillDLab.Para.TARGET);

            bc.setTarget(makeBoolTargets(ta, index), (int)ta);

            return useSkill;
        }

        //同グループの単体ＨＰ回復スキル選択
        int[] kwaifukuSkills = AIenemy_getGroupSkills(ids, 0);
        if (kwaifukuSkills.Length > 0)
        {
            // The HP skill is picked before the target scan so that its TARGETDEAD value can
            // decide whether fallen allies count.
            useSkill = AIenemy_getPrioritySkill(kwaifukuSkills);

            int myParaIndex = -1;

            // Scans the enemy side for the lowest HP / HPMAX at or below 0.6. Allies at 0.5 and
            // 0.3 pick the 0.3 one; allies at 0.7 and 0.65 pick nobody, and the next group is
            // tried.
            for (int i = partyNum; i < partyNum + enemyNum; i++)
            {
                //死人には回復しない
                if (BCharas[i].isDead() && lib_skill.get(useSkill, (int)SkillDLab.Para.TARGETDEAD) == 0)
                {
                    continue;
                }
                //６０％切ってる場合回復対象に
                float p = BCharas[i].getPara(Character.Para.HP) / 1f / BCharas[i].getPara(Character.Para.HPMAX);
                if (p <= 0.6f)
                {
                    if (myParaIndex == -1)
                    {
                        myParaIndex = i;
                    }
                    else
                    {
                        if (p < BCharas[myParaIndex].getPara(Character.Para.HP) / 1f / BCharas[myParaIndex].getPara(Character.Para.HPMAX))
                        {
                            myParaIndex = i;
                        }
                    }
                }
            }
            if (myParaIndex != -1)
            {
                // AIenemy_taskEnd aims the chosen skill at myParaIndex when its TARGET is PARTY,
                // and otherwise uses group targets from makeBoolTargets.
                return AIenemy_taskEnd(useSkill, myParaIndex, bc, index);
            }
        }

        //同グループの単体ＳＰ回復スキル選択
        int[] kwaifukuSkills2 = AIenemy_getGroupSkills(ids, 8);
        if (kwaifukuSkills2.Length > 0)
        {
            int myParaIndex = -1;
            // The SP group uses a 0.4 threshold and never includes the dead. It chooses its skill
            // only after a target is found, through the array overload.
            for (int i = partyNum; i < partyNum + enemyNum; i++)
            {
                //死人には回復しない
                if (BCharas[i].isDead())
                {
                    continue;
                }
                //40％切ってる場合回復対象に
                float p = BCharas[i].getPara(Character.Para.SP) / 1f / BCharas[i].getPara(Character.Para.SPMAX);
                if (p <= 0.4f)
                {
                    if (myParaIndex == -1)
                    {
                        myParaIndex = i;
                    }
                    else
                    {
                        if (p < BCharas[myParaIndex].getPara(Character.Para.SP) / 1f / BCharas[myParaIndex].getPara(Character.Para.SPMAX))
                        {
                            myParaIndex = i;
                        }
                    }
                }
            }
            if (myParaIndex != -1)
            {
                return AIenemy_taskEnd(kwaifukuSkills2, myParaIndex, bc, index);
            }
        }

        //状態異常回復スキル
        int[] badstateSkill = AIenemy_getGroupSkills(ids, 9);
        if (badstateSkill.Length > 0)
        {
            int myParaIndex = -1;
            for (int i = partyNum; i < partyNum + enemyNum; i++)
            {
                if (BCharas[i].isDead())
                {
                    continue;
                }
                // Any nonzero badState qualifies. The first such ally is taken, and each later one
                // replaces it only when w.kakuritu(50) is true.
                if ((int)BCharas[i].badState != 0)
                {
                    if (myParaIndex == -1)
                    {
                        myParaIndex = i;
                    }
                    else
                    {
                        if (w.kakuritu(50))
                        {
                            myParaIndex = i;
                        }
                    }
                }
            }
            if (myParaIndex != -1)
            {
                return AIenemy_taskEnd(badstateSkill, myParaIndex, bc, index);
            }
        }
        //パラメータダウン回復スキル
        int[] paraDownSkill = AIenemy_getGroupSkills(ids, 10);
        if (paraDownSkill.Length > 0)
        {
            int myParaIndex = -1;
            for (int i = partyNum; i < partyNum + enemyNum; i++)
            {
                if (BCharas[i].isDead())
                {
                    continue;
                }
                bool pardown = false;
                // Checks updown entries 2 through 7, the same six entries ParaUpClear resets; any
                // negative entry counts as a lowered stat.
                for (int j = 0; j < 6; j++)
                {
                    if (BCharas[i].updown[j + 2] < 0)
                    {
                        pardown = true;
                        break;
                    }
                }
                if (pardown)
                {
                    if (myParaIndex == -1)
                    {
                        myParaIndex = i;
                    }
                    else
                    {
                        if (w.kakuritu(50))
                        {
                            myParaIndex = i;
                        }
                    }
                }
            }
            if (myParaIndex != -1)
            {
                return AIenemy_taskEnd(paraDownSkill, myParaIndex, bc, index);
            }
        }

        //単体攻撃
        int[] tanken = AIenemy_getGroupSkills(ids, 1);
        if (tanken.Length > 0)
        {
            // Groups 1, 2, 7, 3, 4 and 6 must each pass a w.kakuritu(50) gate before being used,
            // so a group with candidates can still be passed over.
            if (w.kakuritu(50))
            {
                // targetSingle here is a random enemy-side index. It matters only when the chosen
                // skill's TARGET is PARTY.
                return AIenemy_taskEnd(tanken, w.random(enemyNum) + partyNum, bc, index);
            }
        }

        //敵単体弱体化
        int[] eParaDownSkill = AIenemy_getGroupSkills(ids, 2);
        if (eParaDownSkill.Length > 0)
        {
            if (w.kakuritu(50))
            {
                // Group 2 passes a random party index instead.
                return AIenemy_taskEnd(eParaDownSkill, w.random(partyNum), bc, index);
            }
        }
        //遠隔単体弱体化
        int[] eParaDownSkillE = AIenemy_getGroupSkills(ids, 7);
        if (eParaDownSkillE.Length > 0)
        {
            if (w.kakuritu(50))
            {
                return AIenemy_taskEnd(eParaDownSkillE, w.random(enemyNum) + partyNum, bc, index);
            }
        }

        //味方単体ダメージ軽減スキル
        int[] gegenSkill = AIenemy_getGroupSkills(ids, 3);
        if (gegenSkill.Length > 0)
        {
            if (w.kakuritu(50))
            {
                return AIenemy_taskEnd(gegenSkill, w.random(enemyNum) + partyNum, bc, index);
            }
        }


        //敵全体バトルステート
        int[] strongBstate = AIenemy_getGroupSkills(ids, 4);
        if (strongBstate.Length > 0)
        {
            if (w.kakuritu(50))
            {
                return AIenemy_taskEnd(strongBstate, w.random(partyNum), bc, index);
            }
        }
        //遠隔敵全体バトルステート
        int[] rstrongBstate = AIenemy_getGroupSkills(ids, 6);
        if (rstrongBstate.Length > 0)
        {
            if (w.kakuritu(50))
            {
                // Group 6 bypasses AIenemy_taskEnd and always builds its targets from
                // makeBoolTargets for its skill's TARGET code.
                useSkill = AIenemy_getPrioritySkill(rstrongBstate);
                SkillDLab.Target ta = (SkillDLab.Target)lib_skill.get(useSkill, (int)SkillDLab.Para.TARGET);
                bc.setTarget(makeBoolTargets(ta, index), (int)ta);
                return useSkill;
            }
        }
        //敵全体攻撃
        int[] kougeki = AIenemy_getGroupSkills(ids, 5);
        if (kougeki.Length > 0)
        {
            // Group 5 has no w.kakuritu(50) gate: whenever it has candidates, it is used instead
            // of falling back to guarding.
            return AIenemy_taskEnd(kougeki, w.random(partyNum), bc, index);
        }



        //防御
        return 2;
    }

    /// <summary>
    /// Array overload: AIenemy_getPrioritySkill picks one ID, then the single-skill overload sets
    /// the targets.
    /// </summary>
    int AIenemy_taskEnd(int[] sid, int targetSingle, BattleCharacter bc, int bcIndex)
    {
        return AIenemy_taskEnd(AIenemy_getPrioritySkill(sid), targetSingle, bc, bcIndex);
    }



    /// <summary>
    /// Sets bc's targets and returns skillid. Only TARGET PARTY uses the single index targetSingle;
    /// any other code builds targets through AIenemy_setTargetAll, relative to bcIndex.
    /// </summary>
    int AIenemy_taskEnd(int skillid, int targetSingle, BattleCharacter bc, int bcIndex)
    {
        SkillDLab.Target ta = (SkillDLab.Target)lib_skill.get(skillid, (int)SkillDLab.Para.TARGET);
        if (ta == SkillDLab.Target.PARTY)
        {
            bc.setTarget(AIenemy_makeBoolTarget(targetSingle), (int)ta);
        }
        else
        {
            AIenemy_setTargetAll(bc, skillid, bcIndex);
        }
        return skillid;
    }

    /// <summary>
    /// Builds a one-hot array of size 6; bcindex must be within 0 to 5.
    /// </summary>
    bool[] AIenemy_makeBoolTarget(int bcindex)
    {

        bool[] t = new bool[PARTYNUMMAX + ENEMYNUMMAX];
        t[bcindex] = true;
        return t;
    }
    /// <summary>
    /// Rereads TARGET for skillid and passes makeBoolTargets' result, with that code, to setTarget.
    /// </summary>
    void AIenemy_setTargetAll(BattleCharacter bc, int skillid, int index)
    {

        SkillDLab.Target ta = (SkillDLab.Target)lib_skill.get(skillid, (int)SkillDLab.Para.TARGET);
        bc.setTarget(makeBoolTargets(ta, index), (int)ta);
    }
    /// <summary>
    /// Keeps the IDs whose AIGROUP equals group, in input order and with duplicates. An empty
    /// result makes the caller move on to the next group.
    /// </summary>
    int[] AIenemy_getGroupSkills(int[] ids, int group)
    {
        List<int> ret = new List<int>();
        foreach (int id in ids)
        {
            if (group == lib_skill.get(id, (int)SkillDLab.Para.AIGROUP))
            {
                ret.Add(id);
            }
        }
        return ret.ToArray();
    }
    /// <summary>
    /// When w.kakuritu(20) is true, the ID at index w.random(ids.Length) is returned. Otherwise the
    /// IDs go to w.sortBig with their AIPRIORITY values and the first element of the result is
    /// returned. ids must not be empty; every caller checks Length first.
    /// </summary>
    int AIenemy_getPrioritySkill(int[] ids)
    {
        //20%ガチャ
        if (w.kakuritu(20))
        {
            return ids[w.random(ids.Length)];
        }

        int[] priorityPara = new int[ids.Length];
        for (int i = 0; i < priorityPara.Length; i++)
        {
            priorityPara[i] = lib_skill.get(ids[i], (int)SkillDLab.Para.AIPRIORITY);
        }
        int[] sortarray = w.sortBig(ids, priorityPara);
        return sortarray[0];
    }

    void battleEnemyCommand()
    {

    }

    /// <summary>
    /// States 4 through 9 force skill badState + 6: state 4 uses skill 10 and state 9 uses skill
    /// 15. clearSkillNeedTurn is called as well, so the turn goes to that state's script. Other
    /// states leave the chosen skill alone.
    /// </summary>
    void setBadStateSkill(int bcharasIndex)
    {
        BattleCharacter bc = BCharas[bcharasIndex];
        if ((int)bc.badState >= 4 && (int)bc.badState <= 9)
        {
            int id = (int)bc.badState + 6;

            bc.setActiveSkill(id);
            bc.setActiveSkillSp(id);
            bc.clearSkillNeedTurn();
        }
    }

    /// <summary>
    /// バトル行動順決めシーン行動順を決める
    /// </summary>
    void initBattleOrder()
    {

        // BEFOREORDERMAKE specials run before the list is built, so any HP, bad state or
        // FastAction changes they make are already visible below.
        specialInvoke(SpecialDLab.Invoke.BEFOREORDERMAKE);

        // actionOrder is rebuilt from scratch every turn.
        actionOrder.Clear();
        List<int> ordergetID = new List<int>();
        for (int i = 0; i < partyNum + enemyNum; i++)
        {
            if (BCharas[i].isDead())
            {
                continue;
            }
            // Bad-state skills are assigned here, after both command phases, replacing whatever
            // was chosen.
            setBadStateSkill(i);
            ordergetID.Add(i);
        }
        //行動が最大で出るチャラを最初に行動リストにブチ込む
        int count = 0;
        // The first pass moves every character whose active skill has GUARD 1 to the front,
        // keeping their relative order. Setting count to -1 before count++ restarts the scan at
        // index 0 after each removal.
        while (true)
        {
            if (count >= ordergetID.Count)
            {
                break;
            }

            int skillID = BCharas[ordergetID[count]].getActiveSkill();
            if (lib_skill.get(skillID, (int)SkillDLab.Para.GUARD) == 1)
            {
                actionOrder.Add(ordergetID[count]);
                ordergetID.RemoveAt(count);
                count = -1;
            }
            count++;
        }
        count = 0;
        // The second pass does the same for characters where isFastAction is true, so they follow
        // the guarders.
        while (true)
        {
            if (count >= ordergetID.Count)
            {
                break;
            }

            if (BCharas[ordergetID[count]].isFastAction())
            {
                actionOrder.Add(ordergetID[count]);
                ordergetID.RemoveAt(count);
                count = -1;
            }
            count++;
        }
        // The remaining characters go through w.sortBig with their SPEED values. For example, a
        // guarder A, a fast actor B and others C and D give [A, B], followed by C and D in the
        // order sortBig returns.
        int[] ids = new int[ordergetID.Count];
        int[] paras = new int[ordergetID.Count];
        for (int i = 0; i < ordergetID.Count; i++)
        {
            ids[i] = ordergetID[i];
            paras[i] = BCharas[ordergetID[i]].getPara(BattleCharacter.Para.SPEED);
        }
        ids = w.sortBig(ids, paras);

        for (int i = 0; i < ids.GetLength(0); i++)
        {
            actionOrder.Add(ids[i]);
        }

        // The first actor is at index 0. ActionCancel and LateActionOrder later edit only the
        // entries after the current index.
        actionOrderIndex = 0;

        text.clear();
        // TURNSTART specials run after the order exists. If their scripts set battleMainTapWait,
        // battleOrder holds the first action until a tap.
        specialInvoke(SpecialDLab.Invoke.TURNSTART);
    }
    /// <summary>
    /// バトル行動順決めシーン
    /// </summary>
    void battleOrder()
    {

        if (battleMainTapWait)
        {
            // By operator precedence this reads as (tap and text fully shown) or (no text and
            // tap).
            if (Input.GetMouseButtonDown(0) && text.allAppeared() || !text.isExistText() && Input.GetMouseButtonDown(0))
            {
                battleMainTapWait = false;
                changeScene(Scene.BATTLE_MAIN);
                gd.se(1);
            }
        }
        else
        {
            // Without a pending tap, the first actor starts on the next frame.
            changeScene(Scene.BATTLE_MAIN);
        }
    }
    /// <summary>
    /// バトルメイン初期化
    /// </summary>
    void initBattleMain()
    {

        // Each actor starts in SKILL mode. specialInvoke switches to SPECIAL while a special runs
        // and sets SKILL again when it returns.
        skillScript_nowMode = SkillScript.Mode.SKILL;

        // The actor's active skill SCRIPT string is parsed into a new SkillScript. initBattleNext
        // has already pointed actionOrderIndex at the next living character.
        skillScript = new SkillScript(lib_skill.getS(BCharas[actionOrder[actionOrderIndex]].getActiveSkill(), (int)SkillDLab.Para.SCRIPT));
        // skillScript_nowSkillLv is taken from the actor before any command runs.
        skillScript_nowSkillLv = BCharas[actionOrder[actionOrderIndex]].getActiveSkillLv();

        skillScriptIndex = 0;

        // actionOrderNow pins the actor, because ActionCancel can shift actionOrderIndex
        // mid-script and re-finds the index from this value.
        actionOrderNow = actionOrder[actionOrderIndex];

        // Runs commands until the first tap wait or the end of the script.
        battleScriptTask();
    }
    /// <summary>
    /// バトルメイン
    /// </summary>
    void battleMain()
    {


        if (battleMainTapWait)
        {
            // A tap counts only once text.allAppeared is true. The script then resumes at the
            // command after the one that paused.
            if (Input.GetMouseButtonDown(0) && text.allAppeared())
            {
                gd.se(1);
                battleMainTapWait = false;
                battleScriptTask();
            }
        }

    }
    void battleScriptTask()
    {
        // Every path inside the loop sets skillScriptIndex to the current i, and the increment
        // after the loop turns that into the next command. So a break on a tap wait resumes one
        // command later.
        for (int i = skillScriptIndex; i < skillScript.list.Count; i++)
        {
            SkillScript.Com sc = skillScript.list[i];


            // After a failed Probability, commands are discarded up to and including the next
            // [ProbabilityFalse] marker, which clears the flag.
            if (battleMainCommandSkip)
            {
                if (sc.com.command.Equals("[ProbabilityFalse]"))
                {
                    battleMainCommandSkip = false;
                }
                skillScriptIndex = i;
                continue;
            }
            else if (sc.com.command.Equals("[ProbabilityFalse]"))
            {
                // When not skipping, the marker and the command after it are both passed over. For
                // example, [A, marker, B, C] with no failed roll runs A, steps over the marker and
                // B, then runs C.
                i++;
                skillScriptIndex = i;
                continue;
            }

            // A failed [SkillLv] range skips everything up to the next [SkillLvEnd]. An end marker
            // met while not skipping is simply passed.
            if (skillScript_skillLvSkip)
            {
                if (sc.com.command.Equals("[SkillLvEnd]"))
                {
                    skillScript_skillLvSkip = false;
                }
                skillScriptIndex = i;

                continue;
            }
            else if (sc.com.command.Equals("[SkillLvEnd]"))
            {
                skillScriptIndex = i;
                continue;
            }

            // Mode 0 applies the command's child modifiers before targets are built, so Target,
            // ActionNum, Miss and the probability and If conditions already shape this command.
            battleScriptTaskSub(sc, 0, actionOrderNow, -1);
            // Targets default to what the actor chose. A script targetG of 0 or 3 keeps that
            // choice; any other non-negative targetG rebuilds the targets from makeBoolTargets
            // around the actor.
            bool[] targets_temp = BCharas[actionOrderNow].targets;
            if (sc.para.targetG >= 0)
            {
                targets_temp = makeBoolTargets((SkillDLab.Target)sc.para.targetG, actionOrderNow);
            }
            if (sc.para.targetG >= 0)
            {
                if (sc.para.targetG == 0 || sc.para.targetG == 3)
                {
                    targets_temp = BCharas[actionOrderNow].targets;
                }
            }
            // makeTarget turns the bool array into Target entries, repeating each one actionNum
            // times, and fills targetG from the character when the script left it at -1. The list
            // is stored on the actor and passed to battleScript.
            BCharas[actionOrderNow].targets2 = makeTarget(actionOrderNow, sc, targets_temp);
            battleScript(sc, BCharas[actionOrderNow].targets2, actionOrderNow);
            // A command that has just set battleMainCommandSkip saves its index and the loop
            // continues, so skipped commands pass without waiting for a tap.
            if (battleMainCommandSkip)
            {
                skillScriptIndex = i;
            }
            else if (skillScript_skillLvSkip)
            {
                skillScriptIndex = i;
                continue;
            }
            else
            {
                // skillScript_break is set by End, by a character still waiting on its skill, by a
                // death from SKILLTRAP, or by an attacker stopped after BEFOREDAMAGE. The rest of
                // the script is abandoned by moving the index to the end.
                if (skillScript_break)
                {
                    skillScript_break = false;
                    skillScriptIndex = skillScript.list.Count;
                    break;
                }
                skillScriptIndex = i;
                // A command that set battleMainTapWait pauses here; battleMain resumes after the
                // next tap.
                if (battleMainTapWait)
                {
                    break;
                }
            }
        }
        skillScriptIndex++;
        // When the script is finished, both skip flags are cleared so they cannot carry over to
        // the next actor. Escape ends the battle; everything else goes to BATTLE_NEXT.
        if (skillScriptIndex >= skillScript.list.Count)
        {
            battleMainCommandSkip = false;
            skillScript_skillLvSkip = false;
            if (battleMainEscape)
            {
                changeScene(Scene.END_ESCAPE);
            }
            else
            {
                changeScene(Scene.BATTLE_NEXT);
            }
        }
    }

    /// <summary>
    /// Walks a command's child tree depth first. Mode 0 applies battleScriptModification; any other
    /// mode applies battleScriptModification2 with target tage. A node with children is applied
    /// once after each child's subtree, and nodes whose parent is null are only traversed.
    /// </summary>
    void battleScriptTaskSub(SkillScript.Com cc, int mode, int bc, int tage)
    {
        if (cc.pcom.Count > 0)
        {
            for (int i = 0; i < cc.pcom.Count; i++)
            {
                battleScriptTaskSub((SkillScript.Com)cc.pcom[i], mode, bc, tage);
                if (cc.parent != null)
                {
                    if (mode == 0)
                    {
                        battleScriptModification(cc, bc);
                    }
                    else
                    {
                        battleScriptModification2(cc, bc, tage);
                    }
                }
            }
        }
        else
        {
            if (cc.parent != null)
            {
                if (mode == 0)
                {
                    battleScriptModification(cc, bc);
                }
                else
                {
                    battleScriptModification2(cc, bc, tage);
                }
            }
        }
    }
    /// <summary>
    /// Luck-adjusted roll for the character at bcharaindex.
    /// </summary>
    bool kakuritu(int baseper, int bcharaindex)
    {
        return kakuritu(baseper, bcharaindex, false);
    }
    /// <summary>
    /// Reaches the same three-argument method with modedown true.
    /// </summary>
    bool kakurituDown(int baseper, int bcharaindex)
    {
        return kakuritu(baseper, bcharaindex, true);
    }

    /// <summary>
    /// 確率を百分率で算出する
    /// 運の値で確率が少し上がる
    /// </summary>
    bool kakuritu(int baseper, int bcharaindex, bool modedown)
    {


        // Luck is capped at 100000 and adds 0.0005 per point, truncated: luck 10000 adds 5, luck
        // 1999 adds 0, and the cap limits the bonus to 50. The sum is passed to w.kakuritu.
        int luck = BCharas[bcharaindex].getPara(BattleCharacter.Para.LUCK);
        if (luck > 100000)
        {
            luck = 100000;
        }
        int awaseper = (int)(0.0005f * luck);
        return w.kakuritu(baseper + awaseper);

    }

    /// <summary>
    /// SkillScriptの単体のSkillComを処理をする
    /// </summary>
    void battleScript(SkillScript.Com comm, List<BattleCharacter.Target> bctargets, int myBcharaIndex)
    {

        SkillScript.ComD cd = comm.com;
        SkillScript.ComPara cd_para = comm.para;

        // If a condition child has failed, enabled is false on this command and it does nothing at
        // all, including the SP and wait bookkeeping below.
        if (!comm.para.enabled)
        {
            return;
        }

        //パラメータをint配列にする
        int[] P = null;


        // Text parameters are free strings, so only other commands parse theirs into P. Every
        // parameter of a non-Text command must be an integer string, because int.Parse throws
        // otherwise.
        if (!cd.command.Equals("Text"))
        {

            if (cd.para != null)
            {
                P = new int[cd.para.GetLength(0)];
                for (int i = 0; i < P.GetLength(0); i++)
                {
                    P[i] = int.Parse(cd.para[i]);
                }
            }
        }

        // useskillLv is the skill level in SKILL mode and the special level in SPECIAL mode; every
        // getSkillLvValueUp bonus below uses it.
        int useskillid = BCharas[myBcharaIndex].getActiveSkill();
        int useskillLv = BCharas[myBcharaIndex].getActiveSkillLv();
        if (skillScript_nowMode == SkillScript.Mode.SPECIAL)
        {
            useskillLv = BCharas[myBcharaIndex].getActiveSpecialLv();
        }

        if (skillScript_nowMode == SkillScript.Mode.SKILL)
        {
            // Skills 20 and 21 are the ones initBattleEndTask assigns for POISON and SUPERPOISON,
            // so they skip the wait and cost bookkeeping.
            if (useskillid != 20 && useskillid != 21)
            {
                //使用スキルが詠唱スキルの場合
                if (BCharas[myBcharaIndex].isWaitSkill())
                {
                    //詠唱中ではない場合
                    if (!BCharas[myBcharaIndex].isWaitSkillInvokeOk())
                    {
                        // A character still waiting (isWaitSkill true, isWaitSkillInvokeOk false)
                        // only shows the casting or waiting line and stops its script.
                        // useWaitSkill is called once the wait is over.
                        if (BCharas[myBcharaIndex].isWaitSkillIsSpell())
                        {
                            addText(battleScriptTextEdit("[name]は詠唱している！", false), battleScriptTextEdit("[name] cast spell!!", true));
                        }
                        else
                        {
                            addText(battleScriptTextEdit("[name]は体勢を整えている！", false), battleScriptTextEdit("[name] is wait!", true));
                        }
                        skillScript_break = true;
                        return;
                    }
                    else
                    {
                        //詠唱ターンを終えている場合
                        BCharas[myBcharaIndex].useWaitSkill();
                    }
                }
            }
        }
        if (skillScript_nowMode == SkillScript.Mode.SKILL)
        {
            if (useskillid != 20 && useskillid != 21)
            {
                // SP, item stock and hunger are charged once per action. isUsedActiveSkill guards
                // them and useActiveSkill marks the action, so later commands of the same script
                // do not charge again. Specials never reach this block.
                if (!BCharas[myBcharaIndex].isUsedActiveSkill())
                {
                    //SP消費を使ってない場合
                    BCharas[myBcharaIndex].useActiveSkillSp();
                    //限定アイテム消費
                    int sindex = BCharas[myBcharaIndex].searchMySkillIndex(useskillid);
                    // A negative sindex skips the stock decrement, and a stock of 0 is never
                    // lowered further.
                    if (sindex >= 0)
                    {
                        if (BCharas[myBcharaIndex].c.skillItemNum[sindex] > 0)
                        {
                            BCharas[myBcharaIndex].c.skillItemNum[BCharas[myBcharaIndex].searchMySkillIndex(useskillid)]--;
                        }
                    }
                    // Each action calls addHungry(-5); IfHungry and IfManpuku read hunger later.
                    BCharas[myBcharaIndex].addHungry(-5);
                }
            }
            BCharas[myBcharaIndex].useActiveSkill();
        }


        // miss comes from a Miss child. When kakurituDown(miss) is true, the command is cancelled
        // with a Miss line and a tap wait.
        if (comm.para.miss > 0 && kakurituDown(comm.para.miss, myBcharaIndex))
        {
            addText("ミス！！！", "Miss!!!");
            battleMainTapWait = true;
            return;
        }

        //行動したキャラを特定
        skillScript_actionNowChara = myBcharaIndex;

        // SKILLTRAP clears all states as soon as its holder acts. If kakurituDown(40) is true, the
        // holder takes half its HPMAX (801 gives 400), and if that kills it the script stops.
        if (BCharas[myBcharaIndex].badState == SkillDLab.BadState.SKILLTRAP)
        {
            BCharas[myBcharaIndex].allClear();
            if (kakurituDown(40, myBcharaIndex))
            {
                addText("スキルトラップ発動！！大爆発が巻き起こる！！", "Skill trap!!");
                int dam = BCharas[myBcharaIndex].getPara(BattleCharacter.Para.HPMAX) / 2;
                addText(battleScriptTextEdit("[name]は" + dam + "のダメージ！！", false), battleScriptTextEdit("[name] received " + dam + " damage!!", true));
                BCharas[myBcharaIndex].damage(dam);
                battleMainTapWait = true;
            }
            if (BCharas[myBcharaIndex].isDead())
            {
                //行動中止して戻る
                skillScript_break = true;
                return;
            }
        }

        switch (cd.command)
        {
            //Textコマンド～行動キャラ・ターゲットキャラで展開する文を違くする
            case "Text":

                //ターゲット系のテキストで１体も表示できなかったらパスする
                bool hyouji = false;
                // The line is shown when the list is null or empty, or when at least one target
                // passes battleScriptTargetCommand. If every target fails, the line is dropped
                // without a tap wait.
                if (bctargets != null)
                {
                    if (bctargets.Count == 0)
                    {
                        hyouji = true;
                    }
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }
                        hyouji = true;
                        break;
                    }
                }
                else
                {
                    hyouji = true;
                }
                if (!hyouji)
                {
                    break;
                }

                // [name] and [skillname] use the actor and its active skill. targetchara is null,
                // so [targetname] stays as written.
                addText2(battleScriptTextEdit(cd.para[0], false, BCharas[myBcharaIndex], null, useskillid), battleScriptTextEdit(cd.para[1], true, BCharas[myBcharaIndex], null, useskillid));
                battleMainTapWait = true;
                break;
            //逃げるメソッド、何もしないよ
            case "Escape":
                // Only sets the flag; battleScriptTask checks it when this script ends and goes to
                // END_ESCAPE.
                battleMainEscape = true;
                break;
            //ダメージメソッド、基本的にターゲットキャラ
            case "Damage":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {

                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];

                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            // A target with HP below 1 is skipped unless the Target child allowed
                            // the dead.
                            if (BCharas[tage].getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        // battleScriptTargetCommand runs this command's target-dependent children
                        // for this target and checks the recorded conditions. A target that fails
                        // is skipped on its own.
                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        //物理攻撃なら行動したキャラを保存
                        SkillDLab.SkillType SkillType = (SkillDLab.SkillType)(int.Parse(cd.para[0]));
                        SkillDLab.Element SkillAttribute = (SkillDLab.Element)(int.Parse(cd.para[1]));
                        // Only skill-mode hits record the attacker and attack type, which
                        // IfAttackChara and the IfPhysical/IfMagicAttackReceive conditions read.
                        if (skillScript_nowMode == SkillScript.Mode.SKILL)
                        {
                            skillScript_attackType = SkillType;
                            skillScript_attackNowChara = myBcharaIndex;
                        }

                        // BEFOREDAMAGE specials fire for this target before each hit. If they
                        // leave the attacker dead or unable to act, the whole script stops.
                        specialInvoke(SpecialDLab.Invoke.BEFOREDAMAGE, tage);
                        if (my.isDead() || SkillDLab.isCanNotActionBadState(my.badState))
                        {
                            skillScript_break = true;
                            return;
                        }

                        //スキルの計算式
                        int bc = BCharas[myBcharaIndex].getPara(BattleCharacter.Para.POWER);
                        // Base power is POWER for physical, MAGIC for magic, and the integer
                        // average of both for NATURE or NONE; POWER 300 and MAGIC 100 give 200.
                        if (SkillType == SkillDLab.SkillType.MAGIC)
                        {
                            bc = BCharas[myBcharaIndex].getPara(BattleCharacter.Para.MAGIC);
                        }
                        else if (SkillType == SkillDLab.SkillType.NATURE || SkillType == SkillDLab.SkillType.NONE)
                        {
                            bc = (BCharas[myBcharaIndex].getPara(BattleCharacter.Para.POWER)
                                + BCharas[myBcharaIndex].getPara(BattleCharacter.Para.MAGIC)) / 2;
                        }

                        //＝スキル情報より、攻撃倍率／１００％［＝１００』］＝攻撃威力
                        int bairitu = int.Parse(cd.para[2]);
                        // An ANGRY attacker adds 30 to the boost chance, and a positive chance
                        // also gets the level bonus; for example, 10 + 30 + 5 = 45 before luck.
                        if (my.badState == SkillDLab.BadState.ANGRY)
                        {
                            bairitu = bairitu + 30;
                        }
                        if (bairitu > 0)
                        {
                            bairitu = bairitu + comm.para.getSkillLvValueUp(useskillLv);
                        }
                        if (kakuritu(bairitu, myBcharaIndex))
                        {
                            // A successful roll multiplies by 1.5, truncated, so 200 becomes 300.
                            bc = (int)(bc * 1.5f);
                        }

                        //＝特殊／レアリティ数値の差分スキル攻撃倍率を掛ける
                        bc = valueBigReflection(cd_para, bc, myBcharaIndex);

                        //特殊 もうひとつ
                        if (cd_para.valuePartyPower)
                        {
                            // PartyPowerToValue draws up to 100 same-side indices looking for one
                            // other than the actor; if no draw differs, the actor itself is used.
                            // That character's POWER replaces bc only when it is larger.
                            int bcharasindex = myBcharaIndex;
                            for (int j = 0; j < 100; j++)
                            {
                                int p = 0;
                                if (BCharas[myBcharaIndex].group == BattleCharacter.Group.PLAYER)
                                {
                                    p = w.random(partyNum);
                                }
                                else
                                {
                                    p = w.random(enemyNum) + partyNum;
                                }
                                if (p != myBcharaIndex)
                                {
                                    bcharasindex = p;
                                    break;
                                }
                            }
                            if (bc < BCharas[bcharasindex].getPara(BattleCharacter.Para.POWER))
                            {
                                bc = BCharas[bcharasindex].getPara(BattleCharacter.Para.POWER);
                            }
                        }
                        //特殊 味方パーティを代入
                        if (cd_para.valueAllPartyPower)
                        {
                            // PartyPowersToValue sums POWER over the actor's whole side, dead
                            // members included, and multiplies by valueAllPartyPowerPer. For
                            // example, 300 + 200 + 100 at 0.5 gives 300, which replaces bc only
                            // when larger.
                            int p = 0;
                            if (BCharas[myBcharaIndex].group == BattleCharacter.Group.PLAYER)
                            {
                                for (int j = 0; j < partyNum; j++)
                                {
                                    p += BCharas[j].getPara(BattleCharacter.Para.POWER);
                                }
                            }
                            else
                            {
                                for (int j = partyNum; j < partyNum + enemyNum; j++)
                                {
                                    p += BCharas[j].getPara(BattleCharacter.Para.POWER);
                                }
                            }
                            p = (int)(p * cd_para.valueAllPartyPowerPer);
                            if (bc < p)
                            {
                                bc = p;
                            }
                        }

                        //パーセント攻撃
                        int peru = 0;
                        bool perusec = true;
                        // para[3] above 0 makes a percent attack: para[3] plus the level bonus, as
                        // a percent of the target's HPMAX (10% of 5000 gives 500). perusec false
                        // then bypasses defence, elements, boosts, shields and avoidance.
                        peru = int.Parse(cd.para[3]);
                        if (peru > 0)
                        {
                            peru = peru + comm.para.getSkillLvValueUp(useskillLv);
                            bc = BCharas[tage].getPara(BattleCharacter.Para.HPMAX) * peru / 100;
                            perusec = false;
                        }
                        //＝ステートによるダメージ倍加
                        if (my.isDamageToPer())
                        {
                            // A DamageToPer state on the attacker replaces the damage with HPMAX
                            // times getDamageToPer, which also bypasses the rest.
                            bc = (int)(BCharas[tage].getPara(BattleCharacter.Para.HPMAX) * my.getDamageToPer());
                            perusec = false;
                        }
                        peru = int.Parse(cd.para[4]);
                        // para[4] equal to 1 deals HP - 1, leaving the target at exactly 1 before
                        // the guts and resurrection checks.
                        if (peru == 1)
                        {
                            bc = BCharas[tage].getPara(Character.Para.HP) - 1;
                            perusec = false;
                        }


                        //他のダメージは省く
                        if (perusec)
                        {
                            //＝攻撃を受けた対象の防御／２
                            int gurado = BCharas[tage].getPara(BattleCharacter.Para.GUARD);
                            // Defence is the target's GUARD against physical, its MAGIC against
                            // magic, and 0 against NATURE or NONE; para[5] equal to 1 forces
                            // GUARD.
                            if (SkillType == SkillDLab.SkillType.MAGIC)
                            {
                                gurado = BCharas[tage].getPara(BattleCharacter.Para.MAGIC);
                            }
                            else if (SkillType == SkillDLab.SkillType.NATURE || SkillType == SkillDLab.SkillType.NONE)
                            {
                                gurado = 0;
                            }
                            if (int.Parse(cd.para[5]) == 1)
                            {
                                gurado = BCharas[tage].getPara(Character.Para.GUARD);
                            }
                            //威力＝属性相性
                            if (int.Parse(cd.para[1]) > 0)
                            {
                                // The target's most resistant element wins: eleval starts at 5 and
                                // keeps the lowest getElementAttack result. elem stays NONE when
                                // the target has no elements.
                                SkillDLab.Element elem = SkillDLab.Element.NONE;
                                float eleval = 5;
                                //デフォルトインバリード
                                for (int j = 0; j < BCharas[tage].elements.Count; j++)
                                {
                                    float val = SkillDLab.getElementAttack((SkillDLab.Element)(int.Parse(cd.para[1])), BCharas[tage].elements[j]);
                                    if (val < eleval)
                                    {
                                        eleval = val;
                                        elem = BCharas[tage].elements[j];
                                    }
                                }
                                // eleval is then reused for the power of the attacker's first
                                // matching ElementBoost (1 if there is none), and bc becomes bc ×
                                // affinity × boost; for example, 400 × 1.5 × 1.2 = 720.
                                eleval = 1f;
                                for (int j = 0; j < BCharas[myBcharaIndex].elementsBoost.Count; j++)
                                {
                                    if (int.Parse(cd.para[1]) == (int)BCharas[myBcharaIndex].elementsBoost[j].el)
                                    {
                                        eleval = BCharas[myBcharaIndex].elementsBoost[j].power;
                                        break;
                                    }
                                }
                                bc = (int)(bc * SkillDLab.getElementAttack((SkillDLab.Element)(int.Parse(cd.para[1])), elem) * eleval);
                            }

                            //魔法宝石！
                            if (SkillType == SkillDLab.SkillType.MAGIC)
                            {
                                // The magic-up and attack-up values replace bc only when they are
                                // positive.
                                int magicUpValue = my.getMagicUpValue(bc);
                                if (magicUpValue > 0)
                                {
                                    bc = magicUpValue;
                                }
                            }

                            //攻撃威力アップ
                            int attackUpValue = my.getAttackUpValue(bc);
                            if (attackUpValue > 0)
                            {
                                bc = attackUpValue;
                            }

                            //スキル威力アップ
                            //ステートによる威力増加
                            bc = my.getSkillUpValue(bc);
                            //威力ステート
                            if (lib_skill.get(useskillid, (int)SkillDLab.Para.ITEMSKILL) == 1)
                            {
                                // Item skills also pass through getItemSkillUpValue.
                                bc = my.getItemSkillUpValue(bc);
                            }

                            // The total-damage counter gets the value before defence.
                            // skillScript_receiveDamage is overwritten just below with the
                            // post-defence value, which IfDamagePer compares.
                            skillScript_receiveDamage = bc;
                            my.addTotalFullDamage(bc);

                            //ステートによる防御力無力化
                            if (tt.badState == SkillDLab.BadState.ANGRY)
                            {
                                // Against an ANGRY target, a kakurituDown(40) roll using the
                                // attacker's luck can reduce defence to zero.
                                if (kakurituDown(40, myBcharaIndex))
                                {

                                    gurado = 0;
                                }
                            }

                            //＝攻撃を受けた対象の防御／２／２
                            bc -= gurado / 2;
                            bc = bc / 2;
                            if (bc <= 0)
                            {
                                bc = w.random(2);
                            }

                            skillScript_receiveDamage = bc;

                            // Shields apply in order and later ones win. Physical, magic and
                            // AllShield2 set w.random(11); the perfect shields set 0; AllShield
                            // finally caps the damage at HPMAX × allShieldPer, for example 8000 ×
                            // 0.1 = 800.
                            if (SkillType == SkillDLab.SkillType.PHYSICS && tt.isPhysicalShield())
                            {

                                bc = w.random(11);
                            }
                            if (SkillType == SkillDLab.SkillType.PHYSICS && tt.isPhysicalShieldParfect())
                            {

                                bc = 0;
                            }
                            if (SkillType == SkillDLab.SkillType.MAGIC && tt.isMagicShield())
                            {
                                bc = w.random(11);
                            }
                            if (tt.isAllShield2())
                            {
                                bc = w.random(11);
                            }
                            if (tt.isAllShieldParfect())
                            {
                                bc = 0;
                            }
                            if (tt.isAllShield())
                            {
                                int jougenti = (int)(tt.getPara(BattleCharacter.Para.HPMAX) * tt.allShieldPer);
                                if (bc > jougenti)
                                {
                                    bc = jougenti;
                                }
                            }
                        }

                        //＝特殊／当たらない！

                        bool avoid = false;
                        if (perusec)
                        {
                            // Avoidance applies only to normal hits and not while the target is in
                            // states 4-9. It rolls getAvoidancePer using the target's luck.
                            if (tt.isAvoidance())
                            {
                                //行動不能の状態異常中は回避できない
                                if (!((int)tt.badState >= 4 && (int)tt.badState <= 9))
                                {
                                    avoid = kakuritu(tt.getAvoidancePer(), tage);
                                    if (avoid)
                                    {
                                        if (!comm.para.textoff)
                                        {
                                            addText(BCharas[tage].getName() + "は回避した！！", BCharas[tage].getNameEnglish() + " avoid!!");
                                        }
                                    }
                                }
                            }

                        }

                        if (!comm.para.textoff && !avoid)
                        {
                            // The damage line prints even for 0 damage; only avoid or textoff
                            // suppress it.
                            addText(BCharas[tage].getName() + "は" + bc + "ダメージ！", BCharas[tage].getNameEnglish() + " received " + bc + " damage!!");
                        }
                        if (bc > 0 && !avoid)
                        {
                            BCharas[tage].damage(bc);
                        }
                        if (!avoid)
                        {
                            // DAMAGE specials fire for every processed target that did not avoid,
                            // whatever the amount.
                            specialInvoke(SpecialDLab.Invoke.DAMAGE, tage);
                        }
                        // At HP below 1, guts rolls gutsPer with the target's luck and calls
                        // recover(1). Otherwise MyResurrection recovers the target's stored HP and
                        // SP.
                        if (BCharas[tage].getPara(Character.Para.HP) < 1)
                        {
                            if (tt.guts && kakuritu(tt.gutsPer, tage))
                            {
                                BCharas[tage].recover(1);
                                if (!comm.para.textoff)
                                {
                                    addText(BCharas[tage].getName() + "はふんばった！！", BCharas[tage].getNameEnglish() + " endured!");
                                }
                            }
                            else if (tt.isMyResurrection())
                            {
                                BCharas[tage].recover(BCharas[tage].getMyResurrectionHp());
                                BCharas[tage].recoverSp(BCharas[tage].getMyResurrectionSp());
                                if (!comm.para.textoff)
                                {
                                    addText(BCharas[tage].getName() + "は復活した！！", BCharas[tage].getNameEnglish() + " revived!!");
                                }
                            }
                        }
                        // This is set per target, but the wait takes effect only after the loop,
                        // so a multi-target hit pauses once.
                        battleMainTapWait = true;


                    }
                    break;
                }


            //SPダメージメソッド、基本的にターゲットキャラ

            case "SpDamage":

                for (int i = 0; i < bctargets.Count; i++)
                {
                    int tage = bctargets[i].targetIndex;
                    bool tagedead = bctargets[i].dead;

                    //死亡してい敵にターゲットを合わせているなら無視
                    if (!tagedead)
                    {
                        if (BCharas[tage].getPara(Character.Para.HP) < 1)
                        {
                            continue;
                        }
                    }

                    if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                    {
                        continue;
                    }

                    SkillDLab.SkillType SkillType = (SkillDLab.SkillType)(int.Parse(cd.para[0]));

                    // Uses the same base power as Damage, then only valueBigReflection; no boost
                    // roll, defence, element or shield applies.
                    int dam = BCharas[myBcharaIndex].getPara(BattleCharacter.Para.POWER);
                    if (SkillType == SkillDLab.SkillType.MAGIC)
                    {
                        dam = BCharas[myBcharaIndex].getPara(BattleCharacter.Para.MAGIC);
                    }
                    else if (SkillType == SkillDLab.SkillType.NATURE || SkillType == SkillDLab.SkillType.NONE)
                    {
                        dam = (BCharas[myBcharaIndex].getPara(BattleCharacter.Para.POWER)
                            + BCharas[myBcharaIndex].getPara(BattleCharacter.Para.MAGIC)) / 2;
                    }

                    //スキルの計算式
                    dam = valueBigReflection(cd_para, dam, myBcharaIndex);
                    if (!comm.para.textoff)
                    {
                        addText(BCharas[tage].getName() + "はＳＰに" + dam + "ダメージ！", BCharas[tage].getNameEnglish() + " received " + dam + " Sp damage!!");
                    }
                    if (dam > 0)
                    {
                        BCharas[tage].spDamage(dam);
                    }


                    battleMainTapWait = true;
                }
                break;

            case "Kill":

                for (int i = 0; i < bctargets.Count; i++)
                {
                    int tage = bctargets[i].targetIndex;
                    bool tagedead = bctargets[i].dead;

                    //死亡してい敵にターゲットを合わせているなら無視
                    if (!tagedead)
                    {
                        if (BCharas[tage].getPara(Character.Para.HP) < 1)
                        {
                            continue;
                        }
                    }

                    if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                    {
                        continue;
                    }

                    // The chance is para[0] plus the level bonus, rolled with the actor's luck.
                    // Success writes 0 into entry 2 of the target's c.para.
                    if (kakuritu(int.Parse(cd.para[0]) + comm.para.getSkillLvValueUp(useskillLv), myBcharaIndex))
                    {
                        if (!comm.para.textoff)
                        {
                            addText(BCharas[tage].getName() + "はKill！！", "Killed " + BCharas[tage].getNameEnglish() + "!!");
                        }
                        BCharas[tage].c.para[2] = 0;
                    }
                    else
                    {
                        if (!comm.para.textoff)
                        {
                            addText(BCharas[tage].getName() + "にはミス！！", BCharas[tage].getNameEnglish() + " avoid!!");
                        }
                    }


                    battleMainTapWait = true;
                }
                break;
            //パラメータアップスキル

            case "ParaUp":
                for (int i = 0; i < bctargets.Count; i++)
                {
                    BattleCharacter my = BCharas[myBcharaIndex];
                    int tage = bctargets[i].targetIndex;
                    bool tagedead = bctargets[i].dead;
                    BattleCharacter tt = BCharas[tage];

                    //死亡してい敵にターゲットを合わせているなら無視
                    if (!tagedead)
                    {
                        if (BCharas[tage].getPara(Character.Para.HP) < 1)
                        {
                            continue;
                        }
                    }

                    if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                    {
                        continue;
                    }

                    // para[0] 1 lowers instead of raising. para[1] 1 (mujic) uses the actor's
                    // MAGIC and any MagicUp bonus; otherwise getBasePAverage is used. para[2] 1
                    // (servelyD) touches all six stats even where para[3 + j] is 0.
                    int plus = 1;
                    if (int.Parse(cd.para[0]) == 1)
                    {
                        plus = -1;
                    }

                    bool mujic = false;
                    if (int.Parse(cd.para[1]) == 1)
                    {
                        mujic = true;
                    }
                    bool servelyD = false;
                    if (int.Parse(cd.para[2]) == 1)
                    {
                        servelyD = true;
                    }
                    //呪文力は超過する
                    int magic = BCharas[myBcharaIndex].getPara(BattleCharacter.Para.MAGIC);
                    if (!mujic)
                    {
                        magic = BCharas[myBcharaIndex].getBasePAverage();
                    }
                    // The first six entries are Japanese stat names; j+6 gives the English one.
                    // upDownWords holds the up/down words, with English at Pnum+2.
                    string[] paraNames = { "力", "守", "早", "魔", "知", "運", "Power", "Guard", "Speed", "Magic", "Int", "Luck" };
                    string[] upDownWords = { "上がった", "下がった", "Up", "Down" };
                    bool updown = false;
                    // Stat j uses para[3 + j]. It is changed at BattleCharacter.Para 2 + j, and
                    // read for the percentage form at Character.Para 6 + j.
                    for (int j = 0; j < 6; j++)
                    {
                        if (int.Parse(cd.para[3 + j]) > 0 || servelyD)
                        {

                            int plusup = 0;

                            //スクリプトが1の場合直接計算して返す
                            if (int.Parse(cd.para[10]) == 1)
                            {
                                // para[10] 1 uses the raw value with its sign; para[10] 0 computes
                                // the amount from the target's stat below.
                                plusup = int.Parse(cd.para[3 + j]) * plus;
                            }

                            int bcmagic = 0;
                            float magicko = 0;
                            if (mujic && my.magicUpOn)
                            {
                                bcmagic = my.magicUp.num;
                                magicko = my.magicUp.per - 1;
                            }

                            //スクリプトが0の場合パラメータ参照演算
                            if (int.Parse(cd.para[10]) == 0)
                            {
                                // The amount is stat × (0.1 + magicko + 0.3 × magic / 99999),
                                // truncated, given the sign, plus bcmagic. Without MagicUp, stat
                                // 1000 and magic 33333 give 1000 × 0.2 = 200.
                                plusup = (int)(BCharas[tage].getPara((Character.Para)(6 + j)) * (0.1f + magicko + (0.3f * (magic / 99999f)))) * plus + bcmagic;
                            }
                            //補正の入力
                            plusup = my.getSkillUpValue(plusup);
                            // Only positive amounts pass through the receiver's ToMe modifiers, so
                            // buffs are scaled on both sides and debuffs only by the caster.
                            if (plusup > 0)
                            {
                                plusup = tt.getSkillUpToMeValue(plusup);
                            }
                            if (lib_skill.get(useskillid, (int)SkillDLab.Para.ITEMSKILL) == 1)
                            {
                                plusup = my.getItemSkillUpValue(plusup);
                                if (plusup > 0)
                                {
                                    plusup = tt.getItemSkillUpToMeValue(plusup);
                                }
                            }
                            // Positive amounts go through valueBigReflection directly. Negative
                            // ones are reflected on their magnitude and take the result if it is
                            // larger in size, so -50 whose reflection is 80 becomes -80.
                            if (plusup > 0)
                            {
                                plusup = valueBigReflection(cd_para, plusup, myBcharaIndex);
                            }
                            else if (plusup < 0)
                            {
                                int valuemin = valueBigReflection(cd_para, Mathf.Abs(plusup), myBcharaIndex) * (-1);
                                if (plusup > valuemin)
                                {
                                    plusup = valuemin;

                                }
                            }

                            //特殊999
                            if (int.Parse(cd.para[9]) == 1)
                            {
                                // para[9] 1 replaces the amount with ±999999.
                                plusup = 999999 * plus;
                            }

                            //Pup行使
                            if (int.Parse(cd.para[11]) == 0)
                            {
                                int Pnum = 0;
                                if (plusup < 0)
                                {
                                    Pnum = 1;
                                }

                                // The limit messages only change the text; setParaUpDown is still
                                // called right after.
                                if (Pnum == 0 && !BCharas[tage].canParaUp((BattleCharacter.Para)(2 + j)))
                                {
                                    addText(BCharas[tage].getName() + "の" + paraNames[j] + "はこれ以上上がらない！", "No effect to " + BCharas[tage].getNameEnglish() + "!!");
                                }
                                else if (Pnum == 1 && !BCharas[tage].canParaDown((BattleCharacter.Para)(2 + j)))
                                {
                                    addText(BCharas[tage].getName() + "の" + paraNames[j] + "はこれ以上下がらない！", "No effect to " + BCharas[tage].getNameEnglish() + "!!");
                                }
                                else
                                {
                                    // upDownWords[Pnum] is the Japanese word and Pnum + 2 the
                                    // English one; paraNames[j + 6] is the English stat name.
                                    addText(BCharas[tage].getName() + "の" + paraNames[j] + "が" + Mathf.Abs(plusup) + upDownWords[Pnum] + "！",
                                        upDownWords[Pnum + 2] + " " + Mathf.Abs(plusup) + " " + paraNames[j + 6] + " of " + BCharas[tage].getNameEnglish() + "!");
                                }
                                BCharas[tage].setParaUpDown(plusup, (BattleCharacter.Para)(2 + j), int.Parse(cd.para[12]));
                                battleMainTapWait = true;
                                if (Pnum == 0)
                                {
                                    playParticle("up", tage);
                                }
                                else
                                {
                                    playParticle("down", tage);
                                }
                            }
                            else
                            {

                                BCharas[tage].setParaUpDownReserv(plusup, (BattleCharacter.Para)(2 + j), int.Parse(cd.para[12]), int.Parse(cd.para[11]));
                                updown = true;
                            }
                        }
                    }
                    // Reserved changes produce one message per target, reading its
                    // updownStartTurn.
                    if (updown)
                    {
                        if (!comm.para.textoff)
                        {
                            addText(BCharas[tage].getName() + "は" + BCharas[tage].updownStartTurn + "ターン後にﾊﾟﾗﾒｰﾀがｱｯﾌﾟ！", "Up parameters of " + BCharas[tage].getNameEnglish() + " after " + BCharas[tage].updownStartTurn + " turn!");
                            battleMainTapWait = true;
                        }
                    }


                }
                break;
            //パラメータダウンリセット
            case "ParaUpClear":
                for (int i = 0; i < bctargets.Count; i++)
                {
                    int tage = bctargets[i].targetIndex;
                    bool tagedead = bctargets[i].dead;

                    //死亡してい敵にターゲットを合わせているなら無視
                    if (!tagedead)
                    {
                        if (BCharas[tage].getPara(Character.Para.HP) < 1)
                        {
                            continue;
                        }
                    }
                    if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                    {
                        continue;
                    }

                    // para[0] 1 clears negative updown entries, otherwise positive ones, across
                    // entries 2 to 7. Text and the tap wait appear only if something changed, and
                    // the particle plays only when negative entries were cleared.
                    int plus = 1;
                    if (int.Parse(cd.para[0]) == 1)
                    {
                        plus = -1;
                    }
                    bool clearApplied = false;
                    for (int j = 0; j < 6; j++)
                    {
                        if (plus == 1 && BCharas[tage].updown[2 + j] > 0)
                        {
                            BCharas[tage].updown[2 + j] = 0;
                            clearApplied = true;
                        }
                        else if (plus == -1 && BCharas[tage].updown[2 + j] < 0)
                        {
                            BCharas[tage].updown[2 + j] = 0;
                            clearApplied = true;
                        }
                    }
                    if (clearApplied)
                    {
                        if (plus == 1)
                        {
                            if (!comm.para.textoff)
                            {

                                addText(BCharas[tage].getName() + "のパラメータアップが解除された！", "Clear up parameters of " + BCharas[tage].getNameEnglish() + "!");
                            }
                        }
                        else
                        {
                            if (!comm.para.textoff)
                            {
                                addText(BCharas[tage].getName() + "のパラメータダウンが解除された！", "Clear down paramters of " + BCharas[tage].getNameEnglish() + "!");
                            }
                            playParticle("recover2", tage);
                        }
                        battleMainTapWait = true;
                    }
                }
                break;
            //HP回復
            case "HpRecover":
                for (int i = 0; i < bctargets.Count; i++)
                {
                    BattleCharacter my = BCharas[myBcharaIndex];
                    int tage = bctargets[i].targetIndex;
                    bool tagedead = bctargets[i].dead;
                    // mujic is true for SPELL skills. With magicUpOn, it changes magicko from 1 to
                    // magicUp.per - 1 and adds magicUp.num.
                    bool mujic = lib_skill.get(my.getActiveSkill(), (int)SkillDLab.Para.SPELL) == 1;
                    BattleCharacter tt = BCharas[tage];

                    //死亡してい敵にターゲットを合わせているなら無視
                    if (!tagedead)
                    {
                        if (BCharas[tage].getPara(Character.Para.HP) < 1)
                        {
                            continue;
                        }
                    }
                    if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                    {
                        continue;
                    }

                    int bcmagic = 0;
                    float magicko = 1;
                    if (mujic && my.magicUpOn)
                    {
                        bcmagic = my.magicUp.num;
                        magicko = my.magicUp.per - 1;
                    }
                    // HPMAX × (para[0] + level bonus) / 100 runs in integers before the float
                    // multiply: 5000 × 30 / 100 = 1500, × 1 = 1500.
                    int hp = (int)(BCharas[tage].getPara(BattleCharacter.Para.HPMAX)
                        * (int.Parse(cd.para[0]) + comm.para.getSkillLvValueUp(useskillLv)) / 100 * magicko) + bcmagic;

                    hp = my.getSkillUpValue(hp);
                    if (hp > 0)
                    {
                        hp = tt.getSkillUpToMeValue(hp);
                    }
                    if (lib_skill.get(useskillid, (int)SkillDLab.Para.ITEMSKILL) == 1)
                    {
                        hp = my.getItemSkillUpValue(hp);
                        if (hp > 0)
                        {
                            hp = tt.getItemSkillUpToMeValue(hp);
                        }
                    }
                    // valueBigReflection comes last, after both sides' boosts.
                    hp = valueBigReflection(cd_para, hp, myBcharaIndex);
                    if (!comm.para.textoff)
                    {
                        addText(BCharas[tage].getName() + "はHPが" + hp + "回復した！", "Recover Hp of " + BCharas[tage].getNameEnglish() + "!");
                    }
                    BCharas[tage].recover(hp);
                    battleMainTapWait = true;
                    playParticle("recover", tage);
                }
                break;
            //MP回復
            case "SpRecover":
                for (int i = 0; i < bctargets.Count; i++)
                {
                    BattleCharacter my = BCharas[myBcharaIndex];
                    int tage = bctargets[i].targetIndex;
                    bool tagedead = bctargets[i].dead;
                    bool mujic = lib_skill.get(my.getActiveSkill(), (int)SkillDLab.Para.SPELL) == 1;
                    BattleCharacter tt = BCharas[tage];

                    //死亡してい敵にターゲットを合わせているなら無視
                    if (!tagedead)
                    {
                        if (BCharas[tage].getPara(Character.Para.HP) < 1)
                        {
                            continue;
                        }
                    }
                    if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                    {
                        continue;
                    }

                    // Same shape as HpRecover, but in integers and without MagicUp terms: SPMAX
                    // 400 × 25 / 100 = 100.
                    int sp = BCharas[tage].getPara(BattleCharacter.Para.SPMAX)
                        * (int.Parse(cd.para[0]) + comm.para.getSkillLvValueUp(useskillLv)) / 100;

                    sp = my.getSkillUpValue(sp);
                    if (sp > 0)
                    {
                        sp = tt.getSkillUpToMeValue(sp);
                    }
                    if (lib_skill.get(useskillid, (int)SkillDLab.Para.ITEMSKILL) == 1)
                    {
                        sp = my.getItemSkillUpValue(sp);
                        if (sp > 0)
                        {
                            sp = tt.getItemSkillUpToMeValue(sp);
                        }
                    }

                    sp = valueBigReflection(cd_para, sp, myBcharaIndex);
                    if (!comm.para.textoff)
                    {
                        addText(BCharas[tage].getName() + "はSPが" + sp + "回復した！", "");
                    }
                    BCharas[tage].recoverSp(sp);
                    battleMainTapWait = true;
                    playParticle("recover2", tage);
                }
                break;
            //Resurrection
            case "Resurrection":
                for (int i = 0; i < bctargets.Count; i++)
                {
                    BattleCharacter my = BCharas[myBcharaIndex];
                    int tage = bctargets[i].targetIndex;
                    bool tagedead = bctargets[i].dead;
                    bool mujic = lib_skill.get(my.getActiveSkill(), (int)SkillDLab.Para.SPELL) == 1;
                    BattleCharacter tt = BCharas[tage];
                    // No HP check comes first: Resurrection processes living and dead targets
                    // alike.
                    if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                    {
                        continue;
                    }

                    int bcmagic = 0;
                    float magicko = 1;
                    if (mujic && my.magicUpOn)
                    {
                        bcmagic = my.magicUp.num;
                        magicko = my.magicUp.per - 1;
                    }
                    int hp = (int)(BCharas[tage].getPara(BattleCharacter.Para.HPMAX)
                        * (int.Parse(cd.para[0]) + comm.para.getSkillLvValueUp(useskillLv)) / 100 * magicko) + bcmagic;

                    // SP uses para[1] with the same level bonus and MagicUp terms as HP.
                    int sp = (int)(BCharas[tage].getPara(BattleCharacter.Para.SPMAX)
                        * (int.Parse(cd.para[1]) + comm.para.getSkillLvValueUp(useskillLv)) / 100 * magicko) + bcmagic;

                    hp = my.getSkillUpValue(hp);
                    if (hp > 0)
                    {
                        hp = tt.getSkillUpToMeValue(hp);
                    }
                    if (lib_skill.get(useskillid, (int)SkillDLab.Para.ITEMSKILL) == 1)
                    {
                        hp = my.getItemSkillUpValue(hp);
                        if (hp > 0)
                        {
                            hp = tt.getItemSkillUpToMeValue(hp);
                        }
                    }


                    sp = my.getSkillUpValue(sp);
                    if (sp > 0)
                    {
                        sp = tt.getSkillUpToMeValue(sp);
                    }

                    if (lib_skill.get(useskillid, (int)SkillDLab.Para.ITEMSKILL) == 1)
                    {
                        sp = my.getItemSkillUpValue(sp);
                        if (sp > 0)
                        {
                            sp = tt.getItemSkillUpToMeValue(sp);
                        }
                    }

                    // A dead target is revived with the computed hp. For a living target, recover
                    // is called with its full HPMAX instead. The SP line shows only when sp is
                    // positive.
                    if (BCharas[tage].isDead())
                    {
                        if (!comm.para.textoff)
                        {
                            addText(BCharas[tage].getName() + "は復活した！", BCharas[tage].getNameEnglish() + " revived!!");
                        }
                    }
                    else
                    {
                        hp = BCharas[tage].getPara(BattleCharacter.Para.HPMAX);
                        if (!comm.para.textoff)
                        {
                            addText(BCharas[tage].getName() + "はHPが" + hp + "回復した！", "Recover " + hp + " Hp of " + BCharas[tage].getNameEnglish() + "!");
                        }
                        if (sp > 0 && !comm.para.textoff)
                        {
                            addText(BCharas[tage].getName() + "はSPが" + sp + "回復した！", "Recover " + sp + " Sp of " + BCharas[tage].getNameEnglish() + "!");
                        }

                    }

                    BCharas[tage].recover(hp);
                    if (sp > 0)
                    {
                        BCharas[tage].recoverSp(sp);
                    }
                    battleMainTapWait = true;
                    playParticle("recover", tage);
                }
                break;
            //クリア＆解除
            case "Clear":
                for (int i = 0; i < bctargets.Count; i++)
                {

                    int tage = bctargets[i].targetIndex;
                    bool tagedead = bctargets[i].dead;

                    //死亡してい敵にターゲットを合わせているなら無視
                    if (!tagedead)
                    {
                        if (BCharas[tage].getPara(Character.Para.HP) < 1)
                        {
                            continue;
                        }
                    }
                    if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                    {
                        continue;
                    }

                    bool noEffect = false;

                    // para[0] 1 clears every bad state; otherwise only state para[1] is cleared
                    // (the loop runs once). Clearing one of states 4-9 also sets active skill 22,
                    // replacing the forced bad-state skill for the rest of this turn.
                    if (int.Parse(cd.para[0]) == 1)
                    {
                        //状態異常全回復
                        if ((int)BCharas[tage].badState != 0)
                        {
                            if ((int)BCharas[tage].badState >= 4 && (int)BCharas[tage].badState <= 9)
                            {
                                //動けるようにする
                                BCharas[tage].setActiveSkill(22);
                                BCharas[tage].setActiveSkillSp(22);
                            }
                            BCharas[tage].allClear();

                            if (!comm.para.textoff)
                            {

                                addText(BCharas[tage].getName() + "の状態異常が回復した！", "Recover abnormal state of " + BCharas[tage].getNameEnglish() + "!");
                            }

                            playParticle("recover2", tage);
                        }
                        else
                        {
                            noEffect = true;
                        }
                    }
                    else
                    {
                        bool kaifuku = false;
                        for (int j = 0; j < 1; j++)
                        {
                            int clearStateId = int.Parse(cd.para[1 + j]);
                            if (clearStateId > 0)
                            {
                                SkillDLab.BadState oldstate = BCharas[tage].badState;
                                // clear returns whether that state was removed. oldstate is read
                                // first because it decides whether the skill is swapped.
                                if (BCharas[tage].clear((SkillDLab.BadState)clearStateId))
                                {
                                    kaifuku = true;
                                }
                                if (kaifuku && (int)oldstate >= 4 && (int)oldstate <= 9)
                                {
                                    //動けるようにする
                                    BCharas[tage].setActiveSkill(22);
                                    BCharas[tage].setActiveSkillSp(22);
                                }
                            }

                        }
                        if (kaifuku)
                        {
                            if (!comm.para.textoff)
                            {
                                addText(BCharas[tage].getName() + "の状態異常が回復した！", "Recover abnormal state of " + BCharas[tage].getNameEnglish() + "!");
                            }
                            playParticle("recover2", tage);
                        }
                        else
                        {
                            noEffect = true;
                        }
                    }

                    if (noEffect)
                    {
                        if (!comm.para.textoff)
                        {

                            addText(BCharas[tage].getName() + "には効果がなかった！", "No effect to " + BCharas[tage].getNameEnglish() + "!");
                        }
                    }

                    battleMainTapWait = true;
                }

                break;
            //状態異常付与
            case "BadState":
                for (int i = 0; i < bctargets.Count; i++)
                {
                    int tage = bctargets[i].targetIndex;
                    bool tagedead = bctargets[i].dead;

                    //死亡してい敵にターゲットを合わせているなら無視
                    if (!tagedead)
                    {
                        if (BCharas[tage].getPara(Character.Para.HP) < 1)
                        {
                            continue;
                        }
                    }
                    if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                    {
                        continue;
                    }


                    if (!comm.para.enabled)
                    {
                        return;
                    }
                    // The chance is para[2] plus the level bonus, rolled with the actor's luck.
                    // para[0] is the state ID, and 99 is replaced by w.random(11) + 1.
                    if (kakuritu(int.Parse(cd.para[2]) + comm.para.getSkillLvValueUp(useskillLv), myBcharaIndex))
                    {
                        int cnum = int.Parse(cd.para[0]);
                        if (cnum == 99)
                        {
                            cnum = w.random(11) + 1;
                        }

                        //状態異常無効の場合は飛ばす
                        if (BCharas[tage].isGuardBadState((SkillDLab.BadState)cnum))
                        {
                            continue;
                        }

                        BCharas[tage].setBadState((SkillDLab.BadState)cnum, int.Parse(cd.para[1]));

                        //状態異常スキルを呼び出す
                        setBadStateSkill(tage);

                        if (!comm.para.textoff)
                        {

                            addText(BCharas[tage].getName() + "は" + SkillDLab.badState[cnum] + "になった！", BCharas[tage].getNameEnglish() + " became " + SkillDLab.badStateEn[cnum] + "!");
                        }
                    }
                    else
                    {
                        if (!comm.para.textoff)
                        {
                            addText(BCharas[tage].getName() + "にはミス！！", BCharas[tage].getNameEnglish() + " avoid!");
                        }
                    }
                    battleMainTapWait = true;
                }
                break;
            case "ActionCancel":
                for (int i = 0; i < bctargets.Count; i++)
                {
                    int tage = bctargets[i].targetIndex;
                    bool tagedead = bctargets[i].dead;

                    //死亡してい敵にターゲットを合わせているなら無視
                    if (!tagedead)
                    {
                        if (BCharas[tage].getPara(Character.Para.HP) < 1)
                        {
                            continue;
                        }
                    }
                    if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                    {
                        continue;
                    }
                    //自身の行動中であることを特定
                    //0から順に検索して行動してないキャラかつ行動しているキャラと同じキャラを行動リストから外す
                    for (int j = actionOrderIndex + 1; j < actionOrder.Count; j++)
                    {
                        if (actionOrder[j] == tage)
                        {
                            actionOrder.RemoveAt(j);

                            for (int k = 0; k < actionOrder.Count; k++)
                            {
                                if (actionOrderNow == actionOrder[k])
                                {
                                    actionOrderIndex = k;
                                    break;
                                }
                            }


                            if (!comm.para.textoff)
                            {

                                addText(BCharas[tage].getName() + "は行動キャンセル！！", BCharas[tage].getNameEnglish() + " became cannot action!");
                            }

                            battleMainTapWait = true;
                            break;
                        }
                    }


                }
                break;
            case "LateActionOrder":
                for (int i = 0; i < bctargets.Count; i++)
                {
                    int tage = bctargets[i].targetIndex;
                    bool tagedead = bctargets[i].dead;

                    //死亡してい敵にターゲットを合わせているなら無視
                    if (!tagedead)
                    {
                        if (BCharas[tage].getPara(Character.Para.HP) < 1)
                        {
                            continue;
                        }
                    }
                    if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                    {
                        continue;
                    }
                    //まだ行動していない対象キャラを一つ後ろと交換する
                    for (int j = actionOrderIndex + 1; j < actionOrder.Count; j++)
                    {
                        if (actionOrder[j] == tage)
                        {
                            if (j + 1 < actionOrder.Count)
                            {
                                //行動キャラとその一つ後ろを交換
                                int temp = actionOrder[j];
                                actionOrder[j] = actionOrder[j + 1];
                                actionOrder[j + 1] = temp;

                                if (!comm.para.textoff)
                                {

                                    addText(BCharas[tage].getName() + "は行動順が遅くなった！", BCharas[tage].getNameEnglish() + " became late!");
                                }

                                battleMainTapWait = true;
                                break;
                            }
                        }
                    }
                }
                break;
            case "PhysicalShield":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];

                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }
                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        // para[0] goes straight to setPhysicalShield; Damage later reads
                        // isPhysicalShield.
                        tt.setPhysicalShield(int.Parse(cd.para[0]));

                        if (!comm.para.textoff)
                        {

                            addText(tt.getName() + "に物理バリアが展開！！", "Deploy physical barrier to " + tt.getNameEnglish() + "!");
                        }

                        battleMainTapWait = true;
                    }
                    break;
                }
            case "ParfectPhysicalShield":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];

                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }
                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        // Damage sets physical hits to 0 while isPhysicalShieldParfect holds.
                        tt.setPhysicalShieldParfect(int.Parse(cd.para[0]));

                        if (!comm.para.textoff)
                        {

                            addText(tt.getName() + "に完全物理バリアが展開！！", "Deploy parfect physical barrier to " + tt.getNameEnglish() + "!");
                        }

                        battleMainTapWait = true;
                    }
                    break;
                }
            case "MagicShield":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];

                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }
                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        // Uses the already-parsed P[0]; Damage reads isMagicShield for magic hits.
                        tt.setMagicShield(P[0]);

                        if (!comm.para.textoff)
                        {

                            addText(tt.getName() + "に呪文バリアが展開！！", "Deploy magic barrier to " + tt.getNameEnglish() + "!");
                        }

                        battleMainTapWait = true;
                    }
                    break;
                }
            case "AllShield":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];

                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }
                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        // P[1] is passed first and P[0] plus the level bonus second. Damage caps
                        // hits at HPMAX × allShieldPer while isAllShield holds.
                        tt.setAllShield(P[1], P[0] + comm.para.getSkillLvValueUp(useskillLv));

                        if (!comm.para.textoff)
                        {

                            addText(tt.getName() + "に障壁が展開！！", "Deploy all shield to " + tt.getNameEnglish() + "!");
                        }

                        battleMainTapWait = true;
                    }
                    break;
                }
            case "AllShield2":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];

                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }
                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        // While isAllShield2 holds, Damage uses w.random(11) for any hit type.
                        tt.setAllShield2(P[0]);

                        if (!comm.para.textoff)
                        {

                            addText(tt.getName() + "に大障壁が展開！！", "Deploy large all shield to " + tt.getNameEnglish() + "!");
                        }

                        battleMainTapWait = true;
                    }
                    break;
                }
            case "ParfectAllShield":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];

                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }
                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        // While isAllShieldParfect holds, Damage sets every normal hit to 0.
                        tt.setAllShieldParfect(P[0]);
                        if (!comm.para.textoff)
                        {
                            addText(tt.getName() + "に完全障壁が展開！！", "Deploy parfect shield to " + tt.getNameEnglish() + "!");
                        }
                        battleMainTapWait = true;
                    }
                    break;
                }
            case "MagicUp":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];

                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }
                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        // Pnum[0] plus the level bonus is the amount. Pnum[1] or Pnum[2] pick the
                        // large or super wording (large wins if both are 1), and Pnum[3] is passed
                        // through. Pnum[4] 0 means immediate; any other value is reported as a
                        // delay in turns.
                        int[] Pnum = new int[cd.para.GetLength(0)];
                        for (int j = 0; j < Pnum.GetLength(0); j++)
                        {
                            Pnum[j] = int.Parse(cd.para[j]);

                        }
                        tt.setMagicUp(Pnum[0] + comm.para.getSkillLvValueUp(useskillLv), Pnum[1] == 1, Pnum[2] == 1, Pnum[3], Pnum[4]);
                        string[] upname = { "", "大", "超", "", "", "" };
                        int uplv = 0;
                        if (Pnum[1] == 1)
                        {
                            uplv = 1;
                        }
                        else if (Pnum[2] == 1)
                        {
                            uplv = 2;
                        }
                        if (Pnum[4] == 0)
                        {
                            if (!comm.para.textoff)
                            {
                                addText(tt.getName() + "の呪文威力" + upname[uplv] + "アップ！", "Up magic power of " + tt.getNameEnglish() + "!");
                            }
                        }
                        else
                        {
                            if (!comm.para.textoff)
                            {
                                addText(tt.getName() + "の呪文威力が" + Pnum[4] + "ターン後に" + upname[uplv] + "アップ！", "Up magic power of " + tt.getNameEnglish() + " after " + Pnum[4] + " turn!");
                            }
                        }

                        battleMainTapWait = true;
                    }
                    break;
                }
            case "AttackUp":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];

                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }
                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        int[] Pnum = new int[cd.para.GetLength(0)];
                        for (int j = 0; j < Pnum.GetLength(0); j++)
                        {
                            Pnum[j] = int.Parse(cd.para[j]);

                        }
                        // Same layout as MagicUp; Damage reads the result through getAttackUpValue
                        // for every hit type.
                        tt.setAttackUp(Pnum[0] + comm.para.getSkillLvValueUp(useskillLv), Pnum[1] == 1, Pnum[2] == 1, Pnum[3], Pnum[4]);
                        string[] upname = { "", "大", "超", "", "", "" };
                        int uplv = 0;
                        if (Pnum[1] == 1)
                        {
                            uplv = 1;
                        }
                        else if (Pnum[2] == 1)
                        {
                            uplv = 2;
                        }

                        if (Pnum[4] == 0)
                        {
                            if (!comm.para.textoff)
                            {
                                addText(tt.getName() + "の全攻撃威力" + upname[uplv] + "アップ！", "Up attack power of " + tt.getNameEnglish() + "!");
                            }
                        }
                        else
                        {
                            if (!comm.para.textoff)
                            {
                                addText(tt.getName() + "の全攻撃威力が" + Pnum[4] + "ターン後に" + upname[uplv] + "アップ！", "Up attack power of " + tt.getNameEnglish() + " after " + Pnum[4] + " turn!");
                            }
                        }

                        battleMainTapWait = true;
                    }
                    break;
                }
            case "Unavailable":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }
                        int num = int.Parse(cd.para[0]);
                        // Blocks the actor's own active skill, not the target's, passing num + 1
                        // while the message says num; para 2 passes 3. It is applied once per
                        // passing target.
                        my.setNotUseSkill(my.getActiveSkill(), num + 1);

                        if (!comm.para.textoff)
                        {
                            addText("反動でこのスキルは" + num + "ターンの間使えない！", "Cannot use this skill while " + num + " turn by recoil.");
                        }
                        battleMainTapWait = true;
                    }
                    break;
                }
            case "ChantTurn":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        // para[0] plus the level bonus and para[1] go to addChantTurn. The message
                        // shows para[0] negated, so -2 prints "+2" and 1 prints "-1".
                        tt.addChantTurn(int.Parse(cd.para[0]) + comm.para.getSkillLvValueUp(useskillLv), int.Parse(cd.para[1]));
                        string val = string.Empty;

                        if (int.Parse(cd.para[0]) < 0)
                        {
                            val = "+";
                        }

                        if (!comm.para.textoff)
                        {
                            addText(tt.getName() + "の詠唱ターン数" + val + (-int.Parse(cd.para[0])) + "ターン！", "Add " + (-int.Parse(cd.para[0])) + " turn of cast spell of " + tt.getNameEnglish() + "!");
                        }
                        battleMainTapWait = true;
                    }
                    break;
                }
            case "Steel":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }
                        int id = 0;
                        // If the target is already stolen from, or its character has STEELITEM 0,
                        // the message says it holds nothing. Otherwise STEELITEMPER + para[0] +
                        // level bonus goes to w.kakuritu without luck; a failed roll leaves id 0
                        // and prints a failure.
                        bool alreadyStolen = tt.isStolen();
                        if (lib_c.get(tt.c.id, (int)CharaDLab.Para.STEELITEM) == 0)
                        {
                            alreadyStolen = true;
                        }
                        if (!alreadyStolen && w.kakuritu(lib_c.get(tt.c.id, (int)CharaDLab.Para.STEELITEMPER) + int.Parse(cd.para[0]) + comm.para.getSkillLvValueUp(useskillLv)))
                        {
                            id = lib_c.get(tt.c.id, (int)CharaDLab.Para.STEELITEM);
                            tt.setStolen();

                            // Stealing item 1200 also sets gd.ango[1].
                            if (id == 1200)
                            {
                                gd.ango[1] = true;
                            }
                        }
                        if (alreadyStolen)
                        {
                            if (!comm.para.textoff)
                            {
                                addText(tt.getName() + "は何も持っていない！", tt.getNameEnglish() + " does not have anything!");
                            }
                        }
                        else
                        {

                            if (id == 0)
                            {
                                if (!comm.para.textoff)
                                {
                                    addText("失敗した！！", "");
                                }
                            }
                            else
                            {
                                if (!comm.para.textoff)
                                {
                                    addText(lib_skill.getS(id, (int)SkillDLab.Para.NAME) + "を盗んだ！！", "Stolen a " + lib_skill.getS(id, (int)SkillDLab.Para.NAMEEN) + "!!");
                                }
                                // addItemSkill returning false means the actor cannot hold more;
                                // setStolen has already been called on the target.
                                if (!my.addItemSkill(id, 1))
                                {
                                    if (!comm.para.textoff)
                                    {
                                        addText("しかしこれ以上持てなかった！！", "But can not have!");
                                    }
                                }
                            }
                        }
                        battleMainTapWait = true;
                    }
                    break;
                }
            case "Guard":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }
                        // Guard is set on the actor, not the target, once per passing target.
                        my.setGuard(int.Parse(cd.para[0]) + comm.para.getSkillLvValueUp(useskillLv));
                    }
                    break;
                }
            case "Alchemy":
                {
                    // Null targets default to the actor alone.
                    if (bctargets == null)
                    {
                        bctargets = new List<BattleCharacter.Target>();
                        bctargets.Add(new BattleCharacter.Target(myBcharaIndex, false));
                    }
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }
                        int id = 0;
                        // Tries up to five (id, chance) pairs at para[2k] and para[2k + 1] in
                        // order, each chance with the level bonus. The first success wins, so a
                        // later pair is reached only when the earlier rolls fail.
                        for (int k = 0; k < 5; k++)
                        {
                            if (w.kakuritu(int.Parse(cd.para[k * 2 + 1]) + comm.para.getSkillLvValueUp(useskillLv)))
                            {
                                id = int.Parse(cd.para[k * 2]);
                                break;
                            }
                        }

                        if (id == 0)
                        {
                            if (!comm.para.textoff)
                            {

                                addText("失敗した！！", "We're screwed!");
                            }
                        }
                        else
                        {
                            if (!comm.para.textoff)
                            {
                                addText(lib_skill.getS(id, (int)SkillDLab.Para.NAME) + "を錬金した！！", "Made a " + lib_skill.getS(id, (int)SkillDLab.Para.NAMEEN) + "!");
                            }
                            if (!my.addItemSkill(id, 1))
                            {
                                if (!comm.para.textoff)
                                {
                                    addText("しかしこれ以上持てなかった！！", "But can not have!");
                                }
                            }
                        }

                        battleMainTapWait = true;
                    }
                    break;
                }
            case "AngoOn":
                {
                    if (bctargets == null)
                    {
                        bctargets = new List<BattleCharacter.Target>();
                        bctargets.Add(new BattleCharacter.Target(myBcharaIndex, false));
                    }
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }
                        // P[0] indexes gd.ango, which the Steel command and the new-year rewards
                        // also set.
                        gd.ango[P[0]] = true;
                    }
                    break;
                }
            case "ElementBoost":
                for (int i = 0; i < bctargets.Count; i++)
                {
                    BattleCharacter my = BCharas[myBcharaIndex];
                    int tage = bctargets[i].targetIndex;
                    bool tagedead = bctargets[i].dead;
                    BattleCharacter tt = BCharas[tage];

                    //死亡してい敵にターゲットを合わせているなら無視
                    if (!tagedead)
                    {
                        if (BCharas[tage].getPara(Character.Para.HP) < 1)
                        {
                            continue;
                        }
                    }

                    if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                    {
                        continue;
                    }

                    // (P[1] + level bonus) / 100 is the multiplier, so 120 gives 1.2. Boosts are
                    // appended, and Damage uses the first entry matching its element.
                    tt.elementsBoost.Add(new BattleCharacter.ElementBoost((SkillDLab.Element)P[0], (((float)P[1]) + comm.para.getSkillLvValueUp(useskillLv)) / 100, P[2]));

					if (!comm.para.textoff)
					{
						addText(tt.getName() + "の" + SkillDLab.GetElementName((SkillDLab.Element)P[0]) + "属性攻撃の威力が上がった！！",
                       "Up " + SkillDLab.GetElementNameEn((SkillDLab.Element)P[0]) + " element power of " + tt.getNameEnglish() + "!");
					}


                    battleMainTapWait = true;
                }
                break;
            case "Guts":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        // P[0], and P[1] plus the level bonus, go to setGuts; Damage reads guts
                        // and gutsPer when a target drops below 1 HP.
                        tt.setGuts(P[0], P[1] + comm.para.getSkillLvValueUp(useskillLv));
                    }
                    break;
                }
            case "Avoidance":
                {
                    if (bctargets == null)
                    {
                        bctargets = new List<BattleCharacter.Target>();
                        bctargets.Add(new BattleCharacter.Target(myBcharaIndex, false));
                    }
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        // ValueRare adds 10 per rarity step. The total is capped at 99 before the
                        // level bonus, so the final value can exceed 99. P is rebuilt for each
                        // battleScript call but is changed in place across targets.
                        if (comm.para.valueRare)
                        {
                            P[0] += valueRarePerReflection(myBcharaIndex);
                        }
                        if (P[0] > 99)
                        {
                            P[0] = 99;
                        }

                        tt.setAvoidance(P[0] + comm.para.getSkillLvValueUp(useskillLv), P[1]);

                    }
                    break;
                }
            case "GuardBadState":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        // The five parameters are passed unchanged; the BadState command checks
                        // isGuardBadState against them.
                        tt.setGuardBadState(P[0], P[1], P[2], P[3], P[4]);
                    }
                    break;
                }
            case "StateUp":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        // Only positive entries among the first nine get the level bonus. All
                        // eleven are passed, so StateUp needs at least eleven parameters.
                        for (int j = 0; j < 9; j++)
                        {
                            if (P[j] > 0)
                            {
                                P[j] = P[j] + comm.para.getSkillLvValueUp(useskillLv);
                            }
                        }

                        tt.setFixParaUpDown(P[0], P[1], P[2], P[3], P[4], P[5], P[6], P[7], P[8], P[9], P[10]);
                    }
                    break;
                }
            case "DownUseSp":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        // The skill bar receives getDownUseSp, and the skill filters call
                        // isUseSpDownApply.
                        tt.setDownUseSp(P[0] + comm.para.getSkillLvValueUp(useskillLv), P[1]);
                    }
                    break;
                }
            case "SkillBoost":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        // The four boost commands share one argument layout: amount plus level
                        // bonus, two flags, and two pass-through values. Damage and the recovery
                        // commands read them through getSkillUpValue, getSkillUpToMeValue and the
                        // item variants.
                        tt.setSkillUp(P[0] + comm.para.getSkillLvValueUp(useskillLv), P[1] == 1, P[2] == 1, P[3], P[4]);
                    }
                    break;
                }
            case "SkillBoostToMe":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        tt.setSkillUpToMe(P[0] + comm.para.getSkillLvValueUp(useskillLv), P[1] == 1, P[2] == 1, P[3], P[4]);
                    }
                    break;
                }
            case "ItemSkillBoost":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        tt.setItemSkillUp(P[0] + comm.para.getSkillLvValueUp(useskillLv), P[1] == 1, P[2] == 1, P[3], P[4]);
                    }
                    break;
                }
            case "ItemSkillBoostToMe":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        tt.setItemSkillUpToMe(P[0] + comm.para.getSkillLvValueUp(useskillLv), P[1] == 1, P[2] == 1, P[3], P[4]);
                    }
                    break;
                }
            case "TapTapTap":
                {
                    // Null targets default to the actor.
                    if (bctargets == null)
                    {
                        bctargets = new List<BattleCharacter.Target>();
                        bctargets.Add(new BattleCharacter.Target(myBcharaIndex, false));
                    }
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }
                        // Enables the level-up plate checked in commandSelect; battleEndTaskEnd
                        // calls useTapDeLvUp for characters where isTapNow is true.
                        tt.setTapDeLvup();
                    }
                    break;
                }
            case "DamageToPer":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        // While this holds, Damage replaces the hit with HPMAX × getDamageToPer.
                        tt.setDamageToPer(P[0] + comm.para.getSkillLvValueUp(useskillLv), P[1], P[2]);
                    }

                    break;
                }
            case "FastAction":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        // initBattleOrder's second pass reads isFastAction when the next order is
                        // built.
                        tt.setFastAction(P[0]);
                    }
                    break;
                }
            case "MyResurrection":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        // The level bonus is added to the first two entries when they are
                        // positive. Damage uses isMyResurrection when guts does not save the
                        // target.
                        for (int j = 0; j < 2; j++)
                        {
                            if (P[j] > 0)
                            {
                                P[j] = P[j] + comm.para.getSkillLvValueUp(useskillLv);
                            }
                        }

                        tt.setMyResurrection(P[0], P[1], P[2]);
                    }
                    break;
                }
            case "Manpuku":
                {
                    for (int i = 0; i < bctargets.Count; i++)
                    {
                        BattleCharacter my = BCharas[myBcharaIndex];
                        int tage = bctargets[i].targetIndex;
                        bool tagedead = bctargets[i].dead;
                        BattleCharacter tt = BCharas[tage];
                        //死亡してい敵にターゲットを合わせているなら無視
                        if (!tagedead)
                        {
                            if (tt.getPara(Character.Para.HP) < 1)
                            {
                                continue;
                            }
                        }

                        if (!battleScriptTargetCommand(comm, myBcharaIndex, tage))
                        {
                            continue;
                        }

                        // P[0] may be positive or negative; IfManpuku tests for exactly 100.
                        tt.addHungry(P[0]);
                    }
                    break;
                }
            case "End":
                // End stops the rest of the script through skillScript_break.
                skillScript_break = true;
                break;
            case "[SkillLv]":
                // Inclusive range check on useskillLv. Outside the range, the caller skips to the
                // next [SkillLvEnd].
                if (useskillLv >= P[0] && useskillLv <= P[1])
                {
                }
                else
                {
                    skillScript_skillLvSkip = true;
                }
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Short form for the current action: the actor and skill come from
    /// actionOrder[actionOrderIndex].
    /// </summary>
    string battleScriptTextEdit(string text, bool english)
    {
        return battleScriptTextEdit(text, english, BCharas[actionOrder[actionOrderIndex]], null, BCharas[actionOrder[actionOrderIndex]].getActiveSkill());
    }
    /// <summary>
    /// [targetname] is replaced only when targetchara is given; [playername] and [enemyplayername]
    /// come from GameData statics in both languages.
    /// </summary>
    string battleScriptTextEdit(string text, bool english, BattleCharacter skillusechara, BattleCharacter targetchara, int useskillid)
    {
        if (!english)
        {
            text = text.Replace("[name]", skillusechara.getName());
            if (targetchara != null)
            {
                text = text.Replace("[targetname]", targetchara.getName());
            }
            text = text.Replace("[skillname]", lib_skill.getS(useskillid, (int)SkillDLab.Para.NAME));
        }
        else
        {
            text = text.Replace("[name]", skillusechara.getNameEnglish());
            if (targetchara != null)
            {
                text = text.Replace("[targetname]", targetchara.getNameEnglish());
            }
            text = text.Replace("[skillname]", lib_skill.getS(useskillid, (int)SkillDLab.Para.NAMEEN));
        }

        text = text.Replace("[playername]", GameData.playerName);
        text = text.Replace("[enemyplayername]", GameData.enemyName);
        return text;
    }

    /// <summary>
    /// scCommのターゲットを作る
    /// ターゲットとそのターゲットがDeadかどうか
    /// </summary>
    public List<BattleCharacter.Target> makeTarget(int bcharasindex, SkillScript.Com com, bool[] baseTargets)
    {
        List<BattleCharacter.Target> targets = new List<BattleCharacter.Target>();
        // -1 means no Target child set it. The character's targetsG is then written into com.para,
        // so it sticks for later runs of this parsed command.
        if (com.para.targetG == -1)
        {
            com.para.targetG = BCharas[bcharasindex].targetsG;
        }
        //指定済みのターゲットをそのまま使う
        if (com.para.targetG == 0 || com.para.targetG == 3 || com.para.targetG == 7
            || com.para.targetG == 1 || com.para.targetG == 4 || com.para.targetG == 6
            || com.para.targetG == 9 || com.para.targetG == 10)
        {
            // Each selected index is added actionNum times: targets {3, 5} with actionNum 2 give
            // 3, 3, 5, 5, and actionNum 0 gives an empty list.
            for (int i = 0; i < baseTargets.GetLength(0); i++)
            {
                if (baseTargets[i])
                {
                    for (int j = 0; j < com.para.actionNum; j++)
                    {
                        targets.Add(new BattleCharacter.Target(i, com.para.targetDead));
                    }
                }
            }
            return targets;
        }

        //相手側からランダムに選ぶ
        if (com.para.targetG == 2 || com.para.targetG == 5)
        {
            // Codes 2 and 5 draw actionNum random opponents, dead ones included, each with the
            // script's targetDead.
            for (int i = 0; i < com.para.actionNum; i++)
            {
                int tage = 0;
                if (BCharas[bcharasindex].group == BattleCharacter.Group.PLAYER)
                {
                    tage = w.random(enemyNum) + partyNum;
                }
                else
                {
                    tage = w.random(partyNum);
                }
                targets.Add(new BattleCharacter.Target(tage, com.para.targetDead));
            }
            return targets;
        }
        // Any other code, 8 among them, returns null; Text and the commands that default to the
        // actor accept that.
        return null;
    }
    /// <summary>
    /// スキルスクリプトの条件・修飾コマンドを親コマンドに反映する
    /// </summary>
    void battleScriptModification(SkillScript.Com comm, int bc)
    {
        // P defaults to a single 0, so parameterless children can still read P[0].
        int[] P = new int[1];
        if (comm.com.para != null)
        {
            P = new int[comm.com.para.GetLength(0)];
            for (int i = 0; i < P.GetLength(0); i++)
            {
                P[i] = int.Parse(comm.com.para[i]);
            }
        }
        SkillScript.ComPara cd_p = comm.para;
        SkillScript.ComPara cd_pp = comm.parent;

        if (!cd_p.enabled)
        {
            return;
        }
        int startchara = 0;
        int endchara = 0;
        switch (comm.com.command)
        {
            case "Probability":
                // A failed roll disables the parent and sets battleMainCommandSkip, so the caller
                // skips through the next [ProbabilityFalse].
                if (!w.kakuritu(P[0]))
                {
                    battleMainCommandSkip = true;
                    cd_pp.enabled = false;
                }
                break;
            case "ProbabilityRare":
                {
                    int r = lib_c.get(BCharas[bc].c.id, (int)CharaDLab.Para.RARE);
                    int range = getEnemyMaxRare(bc) - r;
                    if (range < 0)
                    {
                        range = 0;
                    }
                    // The chance is P[0] + P[1] + (P[2] - P[1]) / 5 × range, where range is how
                    // far the opposite side's top rarity exceeds the actor's, never below 0. P =
                    // 10, 0, 50 with range 2 gives 30.
                    if (!w.kakuritu(P[0] + (int)((P[2] - P[1]) / 5f * range) + P[1]))
                    {
                        battleMainCommandSkip = true;
                        cd_pp.enabled = false;
                    }
                }
                break;
            case "Target":
                // Target overrides the parent's target code and whether the dead may be hit.
                cd_pp.targetG = P[0];
                cd_pp.targetDead = (P[1] == 1);
                break;
            case "ActionNum":
                // The parent's action count becomes P[0] + P[1] + w.random(P[2] - P[1]).
                cd_pp.actionNum = (P[0] + P[1] + w.random(P[2] - P[1]));
                break;
            case "Miss":
                cd_pp.miss = P[0];
                break;
            // P[1] 0 searches the actor's own side, 1 the other side, and 2 everyone. The parent
            // is disabled unless character P[0] is found there.
            case "IsCharaInParty":
                bool charaisok = false;
                startchara = 0;
                endchara = partyNum;
                if (P[1] == 2)
                {
                    endchara = partyNum + enemyNum;
                }
                if (BCharas[bc].group == BattleCharacter.Group.PLAYER)
                {
                    if (P[1] == 0)
                    {
                    }
                    else if (P[1] == 1)
                    {
                        startchara = partyNum;
                        endchara = partyNum + enemyNum;
                    }
                }
                else
                {
                    if (P[1] == 0)
                    {
                        startchara = partyNum;
                        endchara = partyNum + enemyNum;
                    }
                    else if (P[1] == 1)
                    {
                    }
                }
                for (int j = startchara; j < endchara; j++)
                {

                    if (BCharas[j].c.id == P[0])
                    {
                        charaisok = true;
                        break;
                    }
                }
                if (!charaisok)
                {
                    cd_pp.enabled = false;
                }
                break;
            case "IsNotCharaInParty":
                bool charaisnot = true;
                // Enemy actors swap P[1] values 0 and 1, so 0 still means the actor's own side.
                // The parent is disabled if character P[0] is found.
                if (BCharas[bc].group == BattleCharacter.Group.ENEMY && P[1] < 2)
                {
                    if (P[1] == 0)
                    {
                        P[1] = 1;
                    }
                    else if (P[1] == 1)
                    {
                        P[1] = 0;
                    }
                }
                startchara = 0;
                endchara = partyNum;
                if (P[1] == 1)
                {
                    startchara = partyNum;
                    endchara = partyNum + enemyNum;
                }
                else if (P[1] == 2)
                {
                    endchara = partyNum + enemyNum;
                }
                for (int j = startchara; j < endchara; j++)
                {

                    if (BCharas[j].c.id == P[0])
                    {
                        charaisnot = false;
                        break;
                    }
                }
                if (!charaisnot)
                {
                    cd_pp.enabled = false;
                }
                break;
            case "IsUseNum":
                //自分のスキル使用回数を見る

                int skillnum = BCharas[bc].c.getUseSkillNum(BCharas[bc].getActiveSkill());
                // P[0] 0 needs at most P[1] uses of the active skill, 1 exactly P[1], and 2 at
                // least P[1].
                if (P[0] == 0 && skillnum <= P[1] || P[0] == 1 && skillnum == P[1] || P[0] == 2 && skillnum >= P[1])
                {

                }
                else
                {
                    cd_pp.enabled = false;
                }
                break;

            case "IsType":
                // These children only record conditions on the parent; isTargetOK applies them per
                // target.
                cd_pp.isTarget_type = P[0];
                break;
            case "IsChara":
                cd_pp.isTarget_chara = P[0];
                break;
            case "IsNotChara":
                cd_pp.isNotTarget_chara = P[0];
                break;
            case "IsParty":
                cd_pp.isTarget_inparty = true;
                break;
            case "IsEnemy":
                cd_pp.isTarget_inenemy = true;
                break;
            case "IsBadState":
                cd_pp.isTarget_inbadstate = P[0];
                break;
            case "IsNotBadState":
                cd_pp.isNotTarget_inbadstate = true;
                break;
            case "IfAliveTurn":
                // Failing also clears specialOn for the actor's active special, which locks the
                // SPECIAL-bound skills again.
                if (BCharas[bc].getAliveTurn() >= P[0])
                {

                }
                else
                {
                    cd_pp.enabled = false;
                    BCharas[bc].c.specialOn[BCharas[bc].searchMySpecialIndex(BCharas[bc].getActiveSpecial())] = false;
                }
                break;
            case "IfTotalDamage":
                // Compares against the pre-defence total that Damage adds to.
                if (BCharas[bc].getTotalFullDamage() >= P[0])
                {
                }
                else
                {
                    cd_pp.enabled = false;
                }
                break;
            case "IfPartyCharas":
                if (BCharas[bc].group == BattleCharacter.Group.PLAYER)
                {
                    // Every nonzero P[j] must be a character ID on the actor's side; the first 0
                    // ends the list.
                    for (int j = 0; j < P.GetLength(0); j++)
                    {
                        if (P[j] == 0)
                        {
                            break;
                        }
                        bool found = false;
                        for (int k = 0; k < partyNum; k++)
                        {
                            if (P[j] == BCharas[k].c.id)
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            cd_pp.enabled = false;
                            break;
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < P.GetLength(0); j++)
                    {
                        if (P[j] == 0)
                        {
                            break;
                        }
                        bool found = false;
                        for (int k = partyNum; k < partyNum + enemyNum; k++)
                        {
                            if (P[j] == BCharas[k].c.id)
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            cd_pp.enabled = false;
                            break;
                        }
                    }
                }
                break;
            case "IfPartyCharaType":
                if (BCharas[bc].group == BattleCharacter.Group.PLAYER)
                {
                    // Every member of the side must have type P[j]; P = {2} with types 2, 2, 3
                    // fails.
                    for (int j = 0; j < P.GetLength(0); j++)
                    {
                        if (P[j] == 0)
                        {
                            break;
                        }
                        bool allMatch = true;
                        for (int k = 0; k < partyNum; k++)
                        {
                            if (P[j] != lib_c.get(BCharas[k].c.id, (int)CharaDLab.Para.TYPE))
                            {
                                allMatch = false;
                                break;
                            }
                        }
                        if (!allMatch)
                        {
                            cd_pp.enabled = false;
                            break;
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < P.GetLength(0); j++)
                    {
                        if (P[j] == 0)
                        {
                            break;
                        }
                        bool allMatch = true;
                        for (int k = partyNum; k < partyNum + enemyNum; k++)
                        {
                            if (P[j] != lib_c.get(BCharas[k].c.id, (int)CharaDLab.Para.TYPE))
                            {
                                allMatch = false;
                                break;
                            }
                        }
                        if (!allMatch)
                        {
                            cd_pp.enabled = false;
                            break;
                        }
                    }
                }
                break;
            case "IfSomeTurn":
                // Needs turnCount above 0 and divisible by P[0]: with P[0] 3 it passes on turns 3,
                // 6 and so on. turnCount increases at the end of each turn, so the first turn
                // never passes.
                if (turnCount > 0 && (turnCount % P[0]) == 0)
                {
                }
                else
                {
                    cd_pp.enabled = false;
                }
                break;
            case "IfBadState":
                // Requires an exact match with the actor's bad state.
                if ((int)BCharas[bc].badState == P[0])
                {
                }
                else
                {
                    cd_pp.enabled = false;
                }
                break;
            case "IfPartyDead":
                // Every other member of the actor's side must have HP below 1, and the side must
                // have more than one member; a party of 3 with both others down passes.
                if (BCharas[bc].group == BattleCharacter.Group.PLAYER)
                {
                    int deadCount = 0;
                    for (int j = 0; j < partyNum; j++)
                    {
                        if (j == bc)
                        {
                            continue;
                        }
                        if (BCharas[j].getPara(Character.Para.HP) < 1)
                        {
                            deadCount++;
                        }
                    }
                    if (deadCount < (partyNum - 1) || partyNum <= 1)
                    {
                        cd_pp.enabled = false;
                    }
                }
                else
                {
                    int deadCount = 0;
                    for (int j = partyNum; j < partyNum + enemyNum; j++)
                    {
                        if (j == bc)
                        {
                            continue;
                        }
                        if (BCharas[j].getPara(Character.Para.HP) < 1)
                        {
                            deadCount++;
                        }
                    }
                    if (deadCount < (enemyNum - 1) || enemyNum <= 1)
                    {
                        cd_pp.enabled = false;
                    }
                }
                break;
            case "IfRandomTurn":


                // IfRandomTurn and InnerProbability only disable the parent and do not set
                // battleMainCommandSkip, unlike Probability.
                if (w.kakuritu(P[0]))
                {

                }
                else
                {
                    cd_pp.enabled = false;
                }
                break;

            case "InnerProbability":
                if (w.kakuritu(P[0]))
                {

                }
                else
                {
                    cd_pp.enabled = false;
                }
                break;
            case "InnerProbabilityRare":
                {
                    // Uses the same chance formula as ProbabilityRare, without the skip flag.
                    int r = lib_c.get(BCharas[bc].c.id, (int)CharaDLab.Para.RARE);
                    int range = getEnemyMaxRare(bc) - r;
                    if (range < 0)
                    {
                        range = 0;
                    }
                    if (!w.kakuritu(P[0] + (int)((P[2] - P[1]) / 5f * range) + P[1]))
                    {
                        cd_pp.enabled = false;
                    }
                }
                break;

            case "ValueRare":
                // ValueRare, TextOff and SkillLvValueUp set flags or values that Damage, the
                // recovery commands and getSkillLvValueUp read later.
                cd_pp.valueRare = true;
                break;

            case "TextOff":
                cd_pp.textoff = true;
                break;

            case "SkillLvValueUp":
                cd_pp.setSkillLvValueUp(P[0], P[1], P[2]);
                break;
            default:
                break;
        }

    }
    /// <summary>
    /// battleScriptで、ターゲットを決める時に使うやつ
    /// </summary>
    void battleScriptModification2(SkillScript.Com comm, int bc, int tage)
    {

        int[] P = new int[1];
        if (comm.com.para != null)
        {
            P = new int[comm.com.para.GetLength(0)];
            for (int i = 0; i < P.GetLength(0); i++)
            {
                P[i] = int.Parse(comm.com.para[i]);
            }
        }

        SkillScript.ComPara cd_p = comm.para;
        SkillScript.ComPara cd_pp = comm.parent;

        if (!cd_p.enabled)
        {
            return;
        }


        switch (comm.com.command)
        {

            case "ValueBig":
                // These children depend on the target. A tage outside the list, such as -1 from
                // mode-0 passes, leaves the parent unchanged.
                if (tage <= -1 || tage >= partyNum + enemyNum)
                {
                    return;
                }
                // The flag is set only when the conditions recorded on this child pass isTargetOK
                // for this target; valueBigReflection then raises the parent's amounts.
                if (isTargetOK(cd_p, bc, tage))
                {
                    cd_pp.valueBig = true;
                }
                break;
            case "ValueSuper":
                if (tage <= -1 || tage >= partyNum + enemyNum)
                {
                    return;
                }
                if (isTargetOK(cd_p, bc, tage))
                {
                    cd_pp.valueSuper = true;
                }
                break;
            case "PartyPowerToValue":
                if (tage <= -1 || tage >= partyNum + enemyNum)
                {
                    return;
                }
                if (isTargetOK(cd_p, bc, tage))
                {
                    cd_pp.valuePartyPower = true;
                }
                break;
            case "PartyPowersToValue":
                if (tage <= -1 || tage >= partyNum + enemyNum)
                {
                    return;
                }
                if (isTargetOK(cd_p, bc, tage))
                {
                    cd_pp.valueAllPartyPower = true;
                    // P[0] is a percentage, so 50 gives 0.5.
                    cd_pp.valueAllPartyPowerPer = (P[0]) / 100f;

                }
                break;
            case "IfAttackChara":
                // Compares with the attacker recorded by the last skill-mode Damage.
                if (BCharas[skillScript_attackNowChara].c.id == P[0])
                {
                }
                else
                {
                    cd_pp.enabled = false;
                }
                break;
            case "IfManpuku":
                if (tage <= -1 || tage >= partyNum + enemyNum)
                {
                    return;
                }
                if (BCharas[tage].getHungry() == 100)
                {

                }
                else
                {
                    cd_pp.enabled = false;
                }
                break;
            case "IfHungry":
                if (tage <= -1 || tage >= partyNum + enemyNum)
                {
                    return;
                }
                if (BCharas[tage].getHungry() <= P[0])
                {

                }
                else
                {
                    cd_pp.enabled = false;
                }
                break;
            case "IfDamagePer":
                if (tage <= -1 || tage >= partyNum + enemyNum)
                {
                    return;
                }
                // Integer math: HP 1000 with P[0] 30 needs a recorded post-defence damage of at
                // least 300.
                if (skillScript_receiveDamage >= BCharas[tage].getPara(Character.Para.HP) * P[0] / 100)
                {

                }
                else
                {
                    cd_pp.enabled = false;
                }
                break;


            case "IfPhysicalAttackReceive":
                // The attack type comes from the last skill-mode Damage.
                if (skillScript_attackType == SkillDLab.SkillType.PHYSICS)
                {
                    //成功
                }
                else
                {
                    cd_pp.enabled = false;
                }
                break;

            case "IfMagicAttackReceive":
                if (skillScript_attackType == SkillDLab.SkillType.MAGIC)
                {
                    //成功
                }
                else
                {
                    cd_pp.enabled = false;
                }
                break;

            default:
                break;
        }

    }

    /// <summary>
    /// Returns the highest RARE on the opposite side, dead included, or 0 when that side has no
    /// members.
    /// </summary>
    public int getEnemyMaxRare(int mybccharaindex)
    {
        int startc = partyNum;
        int endc = partyNum + enemyNum;
        if (BCharas[mybccharaindex].group == BattleCharacter.Group.ENEMY)
        {
            startc = 0;
            endc = partyNum;
        }
        int maxrare = 0;
        for (int i = startc; i < endc; i++)
        {
            int rare = lib_c.get(BCharas[i].c.id, (int)CharaDLab.Para.RARE);
            if (rare > maxrare)
            {
                maxrare = rare;
            }
        }
        return maxrare;
    }

    /// <summary>
    /// スキップ演算用ターゲット演算
    /// </summary>
    public bool isTargetOK(SkillScript.ComPara cp, int my, int tage)
    {
        // Each recorded condition can reject the target. per starts true, and only the bad-state
        // check sets it false without returning.
        bool per = true;
        if (cp.isTarget_type > 0)
        {
            if (lib_c.get(BCharas[tage].c.id, (int)CharaDLab.Para.TYPE) == cp.isTarget_type)
            {
                per = true;
            }
            else
            {

                return false;
            }
        }
        if (cp.isTarget_chara > 0)
        {
            if (BCharas[tage].c.id == cp.isTarget_chara)
            {
                per = true;
            }
            else
            {

                return false;
            }
        }
        if (cp.isNotTarget_chara > 0)
        {
            if (BCharas[tage].c.id != cp.isNotTarget_chara)
            {
                per = true;
            }
            else
            {

                return false;
            }
        }
        if (cp.isTarget_inparty)
        {
            if (BCharas[my].group == BCharas[tage].group)
            {
                per = true;
            }
            else
            {

                return false;
            }
        }
        if (cp.isTarget_inenemy)
        {
            if (BCharas[my].group != BCharas[tage].group)
            {
                per = true;
            }
            else
            {

                return false;
            }
        }
        if (cp.isTarget_inbadstate > 0)
        {
            if ((int)BCharas[tage].badState == cp.isTarget_inbadstate)
            {
                per = true;
            }
            else
            {
                per = false;
            }
            // Code 98 accepts SLEEP or SUPERSLEEP. The equality check above has set per false, and
            // this branch either sets it back to true or rejects.
            if (cp.isTarget_inbadstate == 98)
            {
                if (BCharas[tage].badState == SkillDLab.BadState.SLEEP
                    || BCharas[tage].badState == SkillDLab.BadState.SUPERSLEEP)
                {
                    per = true;
                }
                else
                {

                    return false;
                }
            }
        }
        if (cp.isNotTarget_inbadstate)
        {
            if ((int)BCharas[tage].badState == 0)
            {
                per = true;
            }
            else
            {

                return false;
            }
        }
        return per;
    }

    public bool battleScriptTargetCommand(SkillScript.Com comm, int my, int tage)
    {
        // The target-dependent children run first, so flags like ValueBig and the If conditions
        // use this target before the recorded conditions are checked.
        battleScriptTaskSub(comm, 1, my, tage);
        if (!isTargetOK(comm.para, my, tage))
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// バリュー系属性はここで制御
    /// </summary>
    public int valueBigReflection(SkillScript.ComPara cpara, int baseP, int mybcharaindex)
    {
        // ValueBig and ValueSuper raise baseP to a floor and never lower it. ValueRare then
        // doubles it per rarity step: range 2 gives × 4, so 150 becomes 600.
        if (cpara.valueBig && baseP < SkillDLab.VALUEBIG)
        {
            baseP = SkillDLab.VALUEBIG;
        }
        if (cpara.valueSuper && baseP < SkillDLab.VALUESUPER)
        {
            baseP = SkillDLab.VALUESUPER;
        }
        if (cpara.valueRare)
        {
            int r = lib_c.get(BCharas[mybcharaindex].c.id, (int)CharaDLab.Para.RARE);
            int range = getEnemyMaxRare(mybcharaindex) - r;
            if (range < 0)
            {
                range = 0;
            }
            baseP = (int)(baseP * (Mathf.Pow(2, range)));
        }
        return baseP;
    }

    /// <summary>
    /// Returns 10 for each step by which the opposite side's top rarity exceeds the actor's: range
    /// 3 gives 30.
    /// </summary>
    public int valueRarePerReflection(int mybcharaindex)
    {
        int r = lib_c.get(BCharas[mybcharaindex].c.id, (int)CharaDLab.Para.RARE);
        int range = getEnemyMaxRare(mybcharaindex) - r;
        if (range < 0)
        {
            range = 0;
        }
        //10％で1範囲
        return 10 * range;
    }

    void specialInvoke(SpecialDLab.Invoke invoke)
    {
        // -1 means every character.
        specialInvoke(invoke, -1);
    }

    /// <summary>
    /// For each character not under SEALSPECIAL (or only bcharasIndex), fires every special whose
    /// INVOKE matches, provided INVOKENUM is 0 or uses remain. Dead characters fire only when DEAD
    /// is nonzero. Scripts run synchronously and share the skip and break flags with any skill in
    /// progress.
    /// </summary>
    void specialInvoke(SpecialDLab.Invoke invoke, int bcharasIndex)
    {
        for (int i = 0; i < (partyNum + enemyNum); i++)
        {
            if (bcharasIndex != -1 && bcharasIndex != i)
            {
                continue;
            }
            if (BCharas[i].badState == SkillDLab.BadState.SEALSPECIAL)
            {
                //スペシャル封印中は発動しない
                continue;
            }
            for (int j = 0; j < Character.specialMax; j++)
            {

                int sc = BCharas[i].c.special[j];
                if (sc > 0)
                {
                    if (lib_spe.get(sc, (int)SpecialDLab.Para.INVOKE) == (int)invoke)
                    {
                        if (lib_spe.get(sc, (int)SpecialDLab.Para.INVOKENUM) == 0 || BCharas[i].c.specialNum[j] > 0)
                        {
                            if (BCharas[i].isDead() && lib_spe.get(sc, (int)SpecialDLab.Para.DEAD) == 0)
                            {
                                continue;
                            }

                            if (BCharas[i].c.specialNum[j] > 0)
                            {
                                // A positive specialNum counts down with each firing; at 0, a
                                // special with nonzero INVOKENUM stops firing.
                                BCharas[i].c.specialNum[j]--;
                            }

                            // specialOn stays true, which unlocks SPECIAL-bound skills;
                            // IfAliveTurn can clear it.
                            BCharas[i].c.specialOn[j] = true;

                            //Scのスペシャルをセットにいく
                            BCharas[i].setActiveSpecial(sc);
                            skillScript_nowSpecialLv = BCharas[i].getActiveSpecialLv();

                            skillScript_nowMode = SkillScript.Mode.SPECIAL;

                            battleScriptSpecialTask(new SkillScript(lib_spe.getS(sc, (int)SpecialDLab.Para.SCRIPT)), i);
                        }
                    }
                }
            }

        }

        // The mode returns to SKILL after all specials, including when this is called in the
        // middle of a skill.
        skillScript_nowMode = SkillScript.Mode.SKILL;
    }

    void battleScriptSpecialTask(SkillScript sScript, int bcharasIndex)
    {
        // Runs a special script to the end in one call. Tap waits are set but not waited on, so
        // several commands can add lines before any tap.
        for (int i = 0; i < sScript.list.Count; i++)
        {
            SkillScript.Com sc = sScript.list[i];


            if (battleMainCommandSkip)
            {
                if (sc.com.command.Equals("[ProbabilityFalse]"))
                {

                    battleMainCommandSkip = false;
                }

                continue;
            }
            else if (sc.com.command.Equals("[ProbabilityFalse]"))
            {
                i++;
                continue;
            }

            if (skillScript_skillLvSkip)
            {
                if (sc.com.command.Equals("[SkillLvEnd]"))
                {
                    skillScript_skillLvSkip = false;
                }
                continue;
            }
            else if (sc.com.command.Equals("[SkillLvEnd]"))
            {
                continue;
            }

            // Both modifier passes run first with the owner as the target, so target-dependent
            // conditions test the owner. Targets come from makeBoolTargets for the command's
            // targetG.
            battleScriptTaskSub(sc, 0, bcharasIndex, bcharasIndex);
            battleScriptTaskSub(sc, 1, bcharasIndex, bcharasIndex);
            BCharas[bcharasIndex].targetsSp = makeTarget(bcharasIndex, sc, makeBoolTargets((SkillDLab.Target)sc.para.targetG, bcharasIndex));

            battleScript(sc, BCharas[bcharasIndex].targetsSp, bcharasIndex);
            if (battleMainCommandSkip)
            {
                continue;
            }
            else if (skillScript_skillLvSkip)
            {
                continue;
            }
            // A break stops this special only and clears the flag, so the surrounding skill script
            // continues.
            if (skillScript_break)
            {
                skillScript_break = false;
                break;
            }
        }
    }

    /// <summary>
    /// Turns a TARGET code into a size-6 selection relative to the character's side: 1 and 2 the
    /// other side, 4 and 5 its own, 6 everyone, 7 itself, 8 nobody, 9 the next entry in actionOrder
    /// (none when last), and 10 the current actor. Codes 0 and 3 pick one random living character
    /// for enemies and nothing for the party.
    /// </summary>
    bool[] makeBoolTargets(SkillDLab.Target tar, int myBcharasIndex)
    {
        bool[] bs = new bool[PARTYNUMMAX + ENEMYNUMMAX];
        switch ((int)tar)
        {
            case 1:
            case 2:
                if (BCharas[myBcharasIndex].group == BattleCharacter.Group.PLAYER)
                {
                    for (int i = partyNum; i < partyNum + enemyNum; i++)
                    {
                        bs[i] = true;
                    }
                }
                else
                {
                    for (int i = 0; i < partyNum; i++)
                    {
                        bs[i] = true;
                    }
                }
                break;
            case 4:
            case 5:
                if (BCharas[myBcharasIndex].group == BattleCharacter.Group.PLAYER)
                {
                    for (int i = 0; i < partyNum; i++)
                    {
                        bs[i] = true;
                    }
                }
                else
                {
                    for (int i = partyNum; i < partyNum + enemyNum; i++)
                    {
                        bs[i] = true;
                    }
                }
                break;
            case 6:
                for (int i = 0; i < partyNum + enemyNum; i++)
                {
                    bs[i] = true;
                }
                break;
            case 7:
                bs[myBcharasIndex] = true;
                break;
            case 8:
                break;
            case 9:
                if (actionOrder.Count > 0)
                {
                    if (actionOrderIndex + 1 < actionOrder.Count)
                    {
                        bs[actionOrder[actionOrderIndex + 1]] = true;
                    }
                }
                break;
            case 10:
                if (actionOrder.Count > 0)
                {
                    bs[actionOrderNow] = true;
                }
                break;
            case 0:
                if (BCharas[myBcharasIndex].group == BattleCharacter.Group.ENEMY)
                {
                    // Repeats draws until the drawn party member is not dead, so at least one must
                    // be alive.
                    while (true)
                    {
                        int tage = w.random(partyNum);
                        if (!BCharas[tage].isDead())
                        {
                            bs[tage] = true;
                            break;
                        }
                    }
                }
                break;
            case 3:
                if (BCharas[myBcharasIndex].group == BattleCharacter.Group.ENEMY)
                {
                    while (true)
                    {
                        int tage = w.random(enemyNum) + partyNum;
                        if (!BCharas[tage].isDead())
                        {
                            bs[tage] = true;
                            break;
                        }
                    }
                }
                break;
            default:
                break;
        }
        return bs;
    }

    void playParticle(string particleName, int targetBcIndex)
    {
        // Instantiates what w.loadR returns for "Prefabs/Particle/Particle_" plus the name. Party
        // targets go to fixed x -2.35, 0 or 2.35 at y -3.2 with sorting order 2000; enemy targets
        // go to their sprite's position. plax has three entries, one per party slot.
        GameObject particle = (GameObject)Instantiate(w.loadR("Prefabs/Particle/Particle_" + particleName));
        particle.transform.localScale = Vector3.one;
        if (targetBcIndex < partyNum)
        {
            float[] plax = new float[] { -2.35f, 0, 2.35f };
            particle.transform.position = new Vector3(plax[targetBcIndex], -3.2f, 0);
            //ここでソーティング順を仲間側に持ってくる
            Priority pri = particle.GetComponent<Priority>();
            pri.setSortingOrder(2 * 1000);
        }
        else
        {
            particle.transform.position = GOenemy[targetBcIndex - partyNum].transform.position;
        }


    }
    /// <summary>
    /// バトルメインエンドシーン
    /// </summary>
    void initBattleNext()
    {
        // The flags are reset on each check; only NEWY_TEXT reads them.
        flag_lose = false;
        flag_win = false;
        //負けたか勝ったか更にバトル続けるか
        bool next = false;
        bool lose = false;
        bool win = false;

        //負けのチェック
        lose = true;
        // Loss is checked first, so if both sides are wiped out it counts as a loss.
        for (int i = 0; i < partyNum; i++)
        {
            if (!BCharas[i].isDead())
            {
                lose = false;
                break;
            }
        }
        if (lose)
        {
        }
        else
        {
            //勝ちのチェック
            win = true;
            for (int i = partyNum; i < partyNum + enemyNum; i++)
            {
                if (!BCharas[i].isDead())
                {
                    win = false;
                    break;
                }
            }
            if (win)
            {

            }
            else
            {
                //次に生存しているエネミー行動キャラ

                next = true;
                // Finds the next living character after the current index, refreshes its bad-state
                // skill so states applied earlier this turn take effect, and makes it the actor.
                // If none is left, the turn ends.
                for (int j = actionOrderIndex + 1; j < actionOrder.Count; j++)
                {
                    if (!BCharas[actionOrder[j]].isDead())
                    {
                        setBadStateSkill(actionOrder[j]);
                        //エネミーコマンドで位置がずれるので位置設定
                        actionOrderIndex = j;
                        next = false;
                        break;
                    }
                }
            }
        }



        if (!next && !lose && !win)
        {
            // A next actor leads to BATTLE_MAIN; a loss or win leads to END_LOSE or END_WIN, or to
            // NEWY_TEXT in new-year mode; the end of the turn leads to BATTLE_ENDTASK.
            changeScene(Scene.BATTLE_MAIN);
        }
        else if (lose)
        {
            if (!gd.newyearBattleMode)
            {
                changeScene(Scene.END_LOSE);
            }
            else
            {
                flag_lose = true;
                changeScene(Scene.NEWY_TEXT);
            }
        }
        else if (win)
        {
            if (!gd.newyearBattleMode)
            {
                changeScene(Scene.END_WIN);
            }
            else
            {
                flag_win = true;
                changeScene(Scene.NEWY_TEXT);
            }
        }
        else
        {
            changeScene(Scene.BATTLE_ENDTASK);
        }
    }
    void battleNext()
    {

    }
    /// <summary>
    /// バトル行動後の任意のターン終了後にあるテキスト処理等
    /// </summary>
    void initBattleEndTask()
    {
        battleEndTask_s = 0;


        //各状態異常付与スキルを展開してみよ
        battleEndSkillScript_chara.Clear();

        // Each living POISON or SUPERPOISON character has setSkillCache called and its skill
        // swapped to 20 or 21, with targets from that skill's TARGET code.
        for (int i = 0; i < partyNum + enemyNum; i++)
        {
            BattleCharacter my = BCharas[i];

            //動かないように
            if (my.isDead())
            {
                continue;
            }
            //毒だったら
            if (my.badState == SkillDLab.BadState.POISON)
            {
                battleEndSkillScript_chara.Add(i);
                my.setSkillCache();

                my.setActiveSkill(20);
                my.setTarget(makeBoolTargets((SkillDLab.Target)lib_skill.get(20, (int)SkillDLab.Para.TARGET), i), lib_skill.get(20, (int)SkillDLab.Para.TARGET));
            }
            //猛毒だったら
            else if (my.badState == SkillDLab.BadState.SUPERPOISON)
            {
                battleEndSkillScript_chara.Add(i);
                my.setSkillCache();

                my.setActiveSkill(21);
                my.setTarget(makeBoolTargets((SkillDLab.Target)lib_skill.get(21, (int)SkillDLab.Para.TARGET), i), lib_skill.get(21, (int)SkillDLab.Para.TARGET));
            }
        }

        //異常があるかないチェック
        if (battleEndSkillScript_chara.Count > 0)
        {
            // Phase 1 runs those scripts one character at a time; phase 2 waits for any TURNEND
            // text and then finishes the turn.
            battleEndSkillScript_nowchara = 0;
            battleEndSkillScript_script = null;
            battleEndTask_s = 1;
            battleEndSkillScriptTask();
        }

        //異常が無いので飛ばす
        else
        {
            battleEndTask_s = 2;
            // Without poison, TURNEND specials run at once; battleEndTask then waits only if they
            // set a tap wait.
            specialInvoke(SpecialDLab.Invoke.TURNEND);
        }
    }
    /// <summary>
    /// バトル行動後の任意のターン終了後にあるテキスト処理等の中身
    /// </summary>
    void battleEndTask()
    {
        // Each tap resumes the current poison script; battleEndSkillScriptTask moves to phase 2
        // after the last one.
        if (battleEndTask_s == 1)
        {
            if (battleMainTapWait)
            {
                if (Input.GetMouseButtonDown(0) && text.allAppeared())
                {
                    gd.se(1);
                    battleMainTapWait = false;
                    battleEndSkillScriptTask();
                }
            }
        }
        //以下、異常なしか異常の処理が終わったので、終了判定飛ばし。
        else if (battleEndTask_s == 2)
        {
            if (battleMainTapWait)
            {
                if (Input.GetMouseButtonDown(0) && text.allAppeared())
                {
                    gd.se(1);
                    battleMainTapWait = false;
                    battleEndTaskEnd();
                }
            }
            else
            {
                battleEndTaskEnd();
            }
        }
    }
    /// <summary>
    /// 終了処理　runupやらclearallやら
    /// </summary>
    void battleEndTaskEnd()
    {
        // Pending tap level-ups are used, living characters run upAllTask and dead ones
        // clearAllTask; then turnCount increases and a new command phase starts.
        battleEndTask_s = 0;
        //終了処理・ターンクリア

        for (int i = 0; i < partyNum + enemyNum; i++)
        {
            if (BCharas[i].isTapNow())
            {
                BCharas[i].useTapDeLvUp();
            }

            if (!BCharas[i].isDead())
            {
                BCharas[i].upAllTask.Invoke();
            }
            else
            {
                BCharas[i].clearAllTask.Invoke();
            }
        }

        turnCount++;
        changeScene(Scene.COMMAND);
    }

    /// <summary>
    /// 状態異常とかでスキルを発動する場合に使う
    /// </summary>
    void battleEndSkillScriptTask()
    {
        //Scriptを展開する。Targetは使えないので、myBcharasIndexの数値を取りこんでおもっくそ強引に展開する。
        if (battleEndSkillScript_script == null)
        {
            // A null script means a new character's poison skill is parsed and started from its
            // first command.
            battleEndSkillScript_scriptindex = 0;
            battleEndSkillScript_script = new SkillScript(lib_skill.getS(BCharas[battleEndSkillScript_chara[battleEndSkillScript_nowchara]].getActiveSkill(), (int)SkillDLab.Para.SCRIPT));
        }


        // Uses the same skip and resume rules as battleScriptTask, keeping its position in
        // battleEndSkillScript_scriptindex.
        for (int i = battleEndSkillScript_scriptindex; i < battleEndSkillScript_script.list.Count; i++)
        {
            SkillScript.Com sc = battleEndSkillScript_script.list[i];
            if (battleMainCommandSkip)
            {
                if (sc.com.command.Equals("[ProbabilityFalse]"))
                {

                    battleMainCommandSkip = false;
                }
                battleEndSkillScript_scriptindex = i;
                continue;
            }
            else if (sc.com.command.Equals("[ProbabilityFalse]"))
            {
                i++;
                battleEndSkillScript_scriptindex = i;
                continue;
            }
            if (skillScript_skillLvSkip)
            {
                if (sc.com.command.Equals("[SkillLvEnd]"))
                {

                    skillScript_skillLvSkip = false;
                }
                battleEndSkillScript_scriptindex = i;
                continue;
            }
            else if (sc.com.command.Equals("[SkillLvEnd]"))
            {
                battleEndSkillScript_scriptindex = i;
                continue;
            }

            int myBcharaIndex = battleEndSkillScript_chara[battleEndSkillScript_nowchara];

            battleScriptTaskSub(sc, 0, myBcharaIndex, -1);
            // The base targets always come from the poison skill's TARGET code.
            BCharas[myBcharaIndex].targets2 = makeTarget(myBcharaIndex, sc, makeBoolTargets((SkillDLab.Target)lib_skill.get(BCharas[myBcharaIndex].getActiveSkill(), (int)SkillDLab.Para.TARGET), myBcharaIndex));
            battleScript(sc, BCharas[myBcharaIndex].targets2, myBcharaIndex);
            if (battleMainCommandSkip)
            {
                battleEndSkillScript_scriptindex = i;
                continue;
            }
            else if (skillScript_skillLvSkip)
            {
                battleEndSkillScript_scriptindex = i;
                continue;
            }
            if (skillScript_break)
            {
                skillScript_break = false;
                battleEndSkillScript_scriptindex = battleEndSkillScript_script.list.Count;
                break;
            }
            battleEndSkillScript_scriptindex = i;

            if (battleMainTapWait)
            {
                break;
            }
        }
        battleEndSkillScript_scriptindex++;

        if (battleEndSkillScript_scriptindex >= battleEndSkillScript_script.list.Count)
        {
            // When a script is done, the next character's script starts at once. After the last
            // character, phase 2 begins, applySkillCache runs for every character, and TURNEND
            // specials fire.
            battleEndSkillScript_nowchara++;
            if (battleEndSkillScript_nowchara >= battleEndSkillScript_chara.Count)
            {
                battleEndTask_s++;

                for (int i = 0; i < partyNum + enemyNum; i++)
                {
                    BCharas[i].applySkillCache();
                }

                specialInvoke(SpecialDLab.Invoke.TURNEND);
            }
            else
            {
                //次のスキル展開
                battleEndSkillScript_script = null;
                battleEndSkillScriptTask();
            }

        }
    }

    /// <summary>
    /// バトルで逃げたとき
    /// </summary>
    void initEndEscape()
    {

        text.clear();
        addText(GameData.playerName + "は逃げ出した！", "You escaped!");
        // netWait_win is 3 for escape, 1 for loss and 0 for win, and is cast to CGIctr.WinInfo in
        // initNetWait; an escape gives no ranking points.
        netWait_win = 3;
        netWait_rp = 0;
    }
    /// <summary>
    /// バトルで逃げたとき
    /// </summary>
    void endEscape()
    {
        if (Input.GetMouseButtonDown(0) && text.allAppeared())
        {
            gd.se(1);
            // New-year escapes skip the network report and fade out.
            if (gd.newyearBattleMode)
            {
                changeScene(Scene.FADEOUT);
            }
            else
            {
                changeScene(Scene.NETWAIT);
            }

        }
    }


    /// <summary>
    /// バトルで負けたとき
    /// </summary>
    void initEndLose()
    {
        addText("バトルに敗北…", "You lose...");
        addText("１ＧＰ入手！", "Get 1 GP!");
        netWait_rp = 0;
        // A loss gives 1 GP and no ranking points.
        gd.addGp(1);
        netWait_win = 1;
    }
    /// <summary>
    /// バトルで負けたとき
    /// </summary>
    void endLose()
    {
        if (Input.GetMouseButtonDown(0) && text.allAppeared())
        {
            gd.se(1);
            changeScene(Scene.NETWAIT);
        }
    }
    /// <summary>
    /// バトルで勝ったとき
    /// </summary>
    void initEndWin()
    {
        addText("バトルに勝利した！！", "You win!!");
        matchResultText();
        // matchResultGp(0) and getRPoint(0) take the win branch; the GP is added and the win count
        // increases.
        int gp = matchResultGp(0);
        addText("" + gp + "ＧＰ入手！！", "Get " + gp + " GP!!");
        netWait_rp = getRPoint(0);
        addText("" + netWait_rp + "ﾗﾝｷﾝｸﾞﾎﾟｲﾝﾄ入手！！", "Get " + netWait_rp + " ranking point!!");
        gd.addGp(gp);
        gd.sd.netBattleWinNum++;

        // Win counts 3, 7 and 15 set entries 1, 2 and 3 of gd.unlockCard to true.
        switch (gd.sd.netBattleWinNum)
        {
            case 3:
                gd.unlockCard[1] = true;
                addText("ガチャのカードが一部ｱﾝﾛｯｸ！", "Unlock a few card!!");
                break;

            case 7:
                gd.unlockCard[2] = true;
                addText("ガチャのカードが一部ｱﾝﾛｯｸ！", "Unlock a few card!!");
                break;

            case 15:
                gd.unlockCard[3] = true;
                addText("ガチャのカードが全てｱﾝﾛｯｸ！", "Unlock All card!!");
                break;
            default:
                break;
        }

        netWait_win = 0;
    }
    /// <summary>
    /// バトルで勝ったとき
    /// </summary>
    void endWin()
    {
        if (Input.GetMouseButtonDown(0) && text.allAppeared())
        {
            gd.se(1);
            changeScene(Scene.NETWAIT);
        }
    }
    void matchResultText()
    {
        // enemyMatchmode 0 adds no line, 999 maps to the last entry, and any other value m uses
        // entry m + 2; for example, 1 gives entry 3.
        int miti = gd.enemyMatchmode;
        if (miti == 0)
        {
            return;
        }
        else
        {
            string[] text = {
						"ﾏｯﾁﾝｸﾞ【弱い】で報酬0.1倍！",
							"ﾏｯﾁﾝｸﾞ【少し弱い】で報酬0.5倍！",
				"ﾏｯﾁﾝｸﾞ【同じくらい】で報酬1倍！",
							"ﾏｯﾁﾝｸﾞ【少し強い】で報酬2倍！",
							"ﾏｯﾁﾝｸﾞ【強い】で報酬3倍！",
				"ﾏｯﾁﾝｸﾞ【かなり強い】で報酬4倍！",
							"ﾏｯﾁﾝｸﾞ【メチャ強い】で報酬7倍！",
				"ﾏｯﾁﾝｸﾞ【ランダム】で報酬2倍！",

						};
            string[] textEn = {
						"Reward x0.1! at weak",
							"Reward x0.5! at little weak",
				"Reward x1! at about same",
							"Reward x2! at little strong",
							"Reward x3! at strong",
				"Reward x4! at super strong",
							"Reward x7! at ultra strong",
				"Reward x2! at random",

						};
            if (miti == 999)
            {
                miti = text.GetLength(0) - 1;
            }
            else
            {
                miti += 2;
            }
            addText(text[miti], textEn[miti]);
        }

    }
    int matchResultGp(int winn)
    {
        // Uses the same index mapping: mode 2 gives gpp[4] = 15, and 999 gives 10. Any nonzero
        // winn returns 1, but only 0 is passed here.
        int[] gpp = {
						1,2,5,10,15,20,35,10
				};
        int miti = gd.enemyMatchmode;
        if (miti == 999)
        {
            miti = gpp.GetLength(0) - 1;
        }
        else
        {
            miti += 2;
        }
        if (winn == 0)
        {
            return gpp[miti];
        }

        return 1;
    }

    int getRPoint(int winn)
    {
        // Compares the strength of the player's own deck with the summed getTuyosa of the enemies.
        int mytuyosa = gd.box.getDeckTuyosa(gd.selectDeckIndex);
        int enetuyosa = 0;

        for (int i = 0; i < enemyNum; i++)
        {
            enetuyosa += BCharas[i + partyNum].c.getTuyosa();
        }



        return calcRPoint(mytuyosa, enetuyosa, winn);
    }
    int calcRPoint(int myTuyosa, int enemyTuyosa, int winn)
    {
        int Hkati = 2000;
        int Hmake = 2000;


        // The result is 2000 × gap / 1525902 plus max(1, 2000 × enemy / 1525902), with the gap
        // floored at 0; base1 is 1. Own 300000 against enemy 400000 gives 131 + 524 = 655. winn 1
        // returns 0.
        int gapMax = 1525902;
        float base1 = 1;

        int rpointGap = enemyTuyosa - myTuyosa;
        if (rpointGap < 0)
        {
            rpointGap = 0;
        }

        //HをベースにしたGap
        int rpointGapPoint = (int)((Hkati / base1) / gapMax * rpointGap);
        //BをベースにしたENEMY
        int rpointEnemyPoint = (int)((Hmake / base1) / gapMax * enemyTuyosa);
        if (rpointEnemyPoint < 1)
        {
            rpointEnemyPoint = 1;
        }
        if (winn == 1)
        {
            return 0;
        }

        return rpointGapPoint + rpointEnemyPoint;
    }

    /// <summary>
    /// ネット通信用初期化
    /// </summary>
    void initNetWait()
    {
        // CGIctr is created once and reused.
        if (cgi == null)
        {
            cgi = new CGIctr();
            cgi.init(gd);
        }
        cgi.netbattleEndCall((CGIctr.WinInfo)(netWait_win), netWait_rp);
        netWait_s = 1;

    }
    /// <summary>
    /// ネット通信用
    /// </summary>
    void netWait()
    {
        switch (netWait_s)
        {
            // State 1 polls checkEnd: OK leads to 2, any other result except NONE to 999. State 2
            // calls rankingScoreAdd; state 3 polls again and moves to 999 on any result; 999 fades
            // out.
            case 1:
                CGIctr.Result r = cgi.checkEnd();
                if (r != CGIctr.Result.NONE)
                {
                    if (r == CGIctr.Result.OK)
                    {
                        netWait_s = 2;
                    }
                    else
                    {
                        netWait_s = 999;
                    }
                }
                break;
            case 2:
                cgi.rankingScoreAdd();
                netWait_s++;
                break;
            case 3:
                r = cgi.checkEnd();
                if (r != CGIctr.Result.NONE)
                {
                    netWait_s = 999;
                }
                break;
            case 4:
                break;
            case 999:
                changeScene(Scene.FADEOUT);
                break;
        }
    }

    /// <summary>
    /// バトル新年での終了シーン
    /// </summary>
    void initNewy()
    {
        gd.s.bgmStop();
        // A win marks battleBackComp[newybattlenum], which initInit's random draws check in later
        // normal battles.
        if (flag_win)
        {
            addText("バトルに勝利した！！", "You win!!");
            gd.battleBackComp[newybattlenum] = true;
            if (newybattlenum == 0)
            {
                // First-clear rewards are given only once, guarded by newBattleWinComp.
                if (!gd.newBattleWinComp[0])
                {
                    addText("5GP入手！", "Get 5 GP!");
                    gd.addGp(5);
                    gd.newBattleWinComp[0] = true;
                }
                addText("小さな羊さんが何か呼んでます！", "Good!");
                addText("さぁ次はボス戦です！", "Next battle is boss enemy!");
                addText("はりきって行きましょう！", "Let's revved up!");
            }
            else if (newybattlenum == 1)
            {
                if (!gd.newBattleWinComp[1])
                {
                    addText("10GP入手！", "Get 10 GP!");
                    gd.addGp(10);
                    gd.newBattleWinComp[1] = true;
                }
                addText("暗号[ﾎﾝﾈﾝﾓﾖﾛｼｸ]入手！", "Get password [ahappysheep]!");
                gd.ango[3] = true;
                addText("羊さんもお雑煮を今朝食べたそうです！", "Wonderful!");
                // Clearing stage 1 within five turns sets secretbossappear, which newY requires
                // before loading stage 2.
                if (turnCount <= 5)
                {
                    secretbossappear = true;
                    addText("突然ですが…", "But is suddenly...");
                    addText("隠しボス出現条件を達成しています！", "You achieved conditions of secret boss!");
                    addText("ので隠しボス出現します！", "Because appear secret boss!!");

                }
                else
                {
                    addText("この調子で今年もがんばっていきましょう！", "Let's go at full speed this year!");
                    addText("本年もAORYUを宜しくお願いします！", "QUALARIA will do my best too!");
                    addText("ウキ！ウキキ！…？", "yack-yack... ...?");
                }
            }
            else
            {
                if (!gd.newBattleWinComp[2])
                {
                    addText("10GP入手！", "Get 10 GP!");
                    gd.addGp(10);
                    addText("メダルを１枚入手！", "Get 1 medal!");
                    gd.addMedal(1);
                    gd.newBattleWinComp[2] = true;
                }
                addText("暗号[ﾗｲﾈﾝﾓﾖﾛｼｸ]入手！", "Get password [nextzodiacismonkey]!");
                gd.ango[4] = true;
                addText("お猿さんはまだ眠そうでした。", "Wonderful!");
                addText("初バトルはこれにて終了です！", "New year battle is end!");
                addText("この後はｶﾞﾁｬをして強化したら", "Let's gacha and card customize!");
                addText("ﾈｯﾄﾊﾞﾄﾙを楽しんでみてくださいね！", "Let's play network battle!");
            }
        }
        else if (flag_lose)
        {
            addText("バトルに敗北…", "You lose...");

            if (newybattlenum == 0)
            {
                addText("残念…。", "You are plum class!");
                addText("また挑戦してください！", "Please retry!");
            }
            else if (newybattlenum == 1)
            {
                addText("惜しい…！", "You are bamboo class!");
                addText("カードを強化してまた挑戦してね！", "Please come again!");
            }
            else
            {
                addText("さすがに隠しボス…！", "You are pine class!");
                addText("がんばって倒してみてね！", "Please challenge again!");
            }
        }
    }
    void newY()
    {
        if (Input.GetMouseButtonDown(0) && text.allAppeared())
        {
            gd.se(1);

            // newybattlenum advances on every tap here. A loss fades out, a stage-1 win without
            // secretbossappear fades out, and any value of 3 or more fades out.
            newybattlenum++;
            if (flag_lose)
            {
                changeScene(Scene.FADEOUT);
            }
            else
            {
                if (newybattlenum == 2 && !secretbossappear)
                {
                    changeScene(Scene.FADEOUT);
                    return;
                }
                if (newybattlenum >= 3)
                {
                    changeScene(Scene.FADEOUT);
                    return;
                }

                // turnCount restarts so the next stage's five-turn check counts from 0.
                turnCount = 0;
                gd.s.bgm2("battle" + (newybattlenum + 1));
                foreach (GameObject go in GOBack)
                {
                    go.SetActive(false);
                }
                GOBack[newybattlenum].SetActive(true);
                enemyNum = 1;
                int[] stageEnemyIds = { 75, 36, 17 };

                Character c = new Character(stageEnemyIds[newybattlenum], gd);
                // Replaces the last BCharas entry, which is the single new-year enemy at partyNum,
                // with stageEnemyIds[newybattlenum].
                BCharas.RemoveAt(BCharas.Count - 1);
                BCharas.Add(new BattleCharacter(c, BattleCharacter.Group.ENEMY, gd));
                //エネミー情報初期化
                for (int i = 0; i < enemyNum; i++)
                {
                    // Only epCtr and eCtr are re-initialised; hiding GOenemyP lets APPEAR show it
                    // again with the new enemy.
                    GOenemyP[i].SetActive(false);
                    epCtr[i].setInit(BCharas[i + partyNum]);
                    eCtr[i].init(BCharas[i + partyNum]);
                }
                //全キャラ体力回復
                for (int i = 0; i < (partyNum + enemyNum); i++)
                {
                    // Every character is refilled and has its bad state cleared before the next
                    // stage.
                    BCharas[i].recover(9999999);
                    BCharas[i].recoverSp(9999999);
                    BCharas[i].clearBadState();
                }
                changeScene(Scene.APPEAR);

            }
        }
    }
    /// <summary>
    /// フェードアウト初期化
    /// </summary>
    void initFadeOut()
    {
        // The music stops and gd.save runs before MyFade.start("Home").
        gd.s.bgmStop();
        //データをセーブ
        gd.save();
        MyFade.start("Home");
    }

    //コマンドシーンの状態
    private enum ComS
    {
        NONE = 0,
        CHARASELECT = 1,
        SELECT = 2,
        TARGETSELECT = 3,
    }

    //バトルシーン
    private enum Scene
    {
        NONE = 0,
        INIT = 1,
        FADEIN = 2,
        NETNAME = 3,
        APPEAR = 4,
        COMMAND = 5,
        /// <summary>
        /// BATTLE_ENEMYCOMMAND and BATTLE_NEXT are handled only by their init methods, which queue
        /// the next scene at once.
        /// </summary>
        BATTLE_ENEMYCOMMAND = 6,
        BATTLE_ORDER = 7,
        BATTLE_MAIN = 8,
        BATTLE_NEXT = 9,
        BATTLE_ENDTASK = 10,
        END_ESCAPE = 11,
        END_WIN = 12,
        END_LOSE = 13,
        NETWAIT = 14,
        FADEOUT = 15,
        CLOSE = 16,
        NEWY_TEXT = 17,
    }
}
