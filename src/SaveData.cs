/*
 * Holds a serializable snapshot of player progress, settings and network bookkeeping that mirrors
 * GameData. setGameData copies GameData's values into this object before it is stored, and
 * toGameData copies them back after loading, field by field in the same order. Four members
 * (playerName, english, angoJp, angoEn) are static on both classes, so those transfers move
 * class-wide state rather than anything tied to one instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SaveData {
    public static string playerName=string.Empty;

    public static bool english = false;//表示が英語かどうか

    public float volumeBgm = 1.0f;
    public float volumeSe = 1.0f;

    public bool liteMode;//軽量モード
    public int gp;
    public int medal;
    public int loginDays; //ログイン日数

    /// <summary>
    /// angoJp and angoEn both hold six phrases, the same count as the ango flag array below.
    /// </summary>
    public static string[] angoJp=
    {"トアルロープレ","サルダウキキ","シロセイサクチユウ","ホンネンモヨロシク","ライネンモヨロシク","ハツガチャニ"};
    public static string[] angoEn=
    {"somerpg","monkeyyack","makeshironow","ahappysheep","nextzodiacismonkey","newgachatwo"};
    public bool[] ango = new bool[6]; //暗号フラグ

    /// <summary>
    /// Static initialisation runs before instance field initialisers, so unlockCard is always
    /// created with 4 slots.
    /// </summary>
    private static int UNLOCKCARDMAX=4;
    public bool[] unlockCard = new bool[UNLOCKCARDMAX];

    public int cardGetNo; //カードを手に入れた順
    public CardBox box;
    public BoxListCtr.Sort box_sort;

    public List<Deck> decks=new List<Deck>();

    public int bookCompNum;//図鑑完成数
    /// <summary>
    /// The first of the three fields starts as completed.
    /// </summary>
    public bool[] battleBackComp=new bool[]{true,false,false};//フィールド完了フラグ
    public bool[] newBattleWinComp=new bool[3];//フィールド最初に勝った

    public bool networkBan;
    /// <summary>
    /// A fresh save starts with the full daily net-battle allowance from GameData.
    /// </summary>
    public int todayNetBattleNum=GameData.TODAY_NETBATTLE_NUM_MAX;
    public string todayNetBattleTime=string.Empty;
    public int netBattleWinNum;

    public string userID=string.Empty;
    public string userPass=string.Empty;

    public int bugreportListVer=-1;
    public int infoListVer=-1;
    public string limitTimeRankingNet=string.Empty;
    public string loginBonusTime=string.Empty;

    /// <summary>
    /// Like netBattleWinNum, the fields from here on are not copied by setGameData or toGameData,
    /// so they keep whatever this instance already held.
    /// </summary>
    public int netDeckIndex=-1;

    public bool bookCompShowFlag;
    public bool firstHelpSumi;

    public string infoLimitTime=string.Empty;
    public bool infoIcon_new;
    public string bugReportLimitTime=string.Empty;
    public bool bugReport_reportBan;
    public int bugReport_report_userReportID_count;
    public List<int> bugReport_hokokuzumi=new List<int>();
    public List<int> bugReport_newReport=new List<int>();


    public bool hotin_1;




    public void setGameData(GameData gd){
        SaveData.playerName=GameData.playerName;
        SaveData.english = GameData.english;
        volumeBgm=gd.volumeBgm;
        volumeSe=gd.volumeSe;
        liteMode=gd.liteMode;
        gp = gd.gp;
        medal = gd.medal;
        loginDays=gd.loginDays;
        // Arrays and the deck list are assigned by reference, so after this call SaveData and
        // GameData share the same ango, unlockCard, completion-flag arrays and decks, and later
        // edits on either side show on both.
        ango = gd.ango;
        SaveData.angoJp=GameData.angoJp;
        SaveData.angoEn=GameData.angoEn;
        unlockCard = gd.unlockCard;
        cardGetNo=gd.cardGetNo;
        box=gd.box;
        box_sort=gd.box_sort;
        decks=gd.decks;
        bookCompNum=gd.bookCompNum;
        battleBackComp=gd.battleBackComp;
        newBattleWinComp=gd.newBattleWinComp;
        todayNetBattleNum=gd.todayNetBattleNum;
        todayNetBattleTime=gd.todayNetBattleTime;
        networkBan=gd.networkBan;
        userID=gd.userID;
        userPass=gd.userPass;
        bugreportListVer=gd.bugreportListVer;
        infoListVer=gd.infoListVer;
        limitTimeRankingNet=gd.limitTimeRankingNet;
    }
    public void toGameData(GameData gd){
        // Every field setGameData writes is read back here, again sharing array and list
        // references rather than copying their contents.
        GameData.playerName=SaveData.playerName;
        GameData.english=SaveData.english;
        gd.volumeBgm=volumeBgm;
        gd.volumeSe=volumeSe;
        gd.liteMode=liteMode;
        gd.gp = gp;
        gd.medal = medal;
        gd.loginDays = loginDays;
        gd.ango=ango;
        GameData.angoJp=SaveData.angoJp;
        GameData.angoEn=SaveData.angoEn;
        gd.unlockCard = unlockCard;
        gd.cardGetNo = cardGetNo;
        gd.box=box;
        gd.box_sort=box_sort;
        gd.decks=decks;
        gd.bookCompNum=bookCompNum;
        gd.battleBackComp=battleBackComp;
        gd.newBattleWinComp=newBattleWinComp;
        gd.todayNetBattleNum=todayNetBattleNum;
        gd.todayNetBattleTime=todayNetBattleTime;
        gd.networkBan=networkBan;
        gd.userID=userID;
        gd.userPass=userPass;
        gd.bugreportListVer=bugreportListVer;
        gd.infoListVer=infoListVer;
        gd.limitTimeRankingNet=limitTimeRankingNet;
    }
}
