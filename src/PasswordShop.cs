/*
 * Drives a password exchange screen: init loads the PasswordShopDLab table from "data/password",
 * the per-row used flags, a rotating greeting and placeholder input text. Update advances the
 * greeting every shiro_time seconds until a password is submitted. buttonOK looks the input up in
 * the column for the current language, refuses IDs already flagged in gotList, and otherwise names
 * the item, saves the flag and calls gd.passwordShop with the item ID.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PasswordShop : MonoBehaviour
{
	private MyWork w;
	
	private GameData gd;
	
	
	public InputField input_pass;
	public Text text_mes;
	
	private PasswordShopDLab lib;
	private bool english ;
	
	
	private bool test = false;
	
	/// <summary>
	/// shiro_s is the next greeting index and shiro_timec the seconds since the last change; a
	/// change happens when shiro_timec reaches shiro_time.
	/// </summary>
	private int shiro_s;
	private float shiro_timec;
	private float shiro_time = 5.0f;
	private bool shiroTaskOn;
	
	
	private System.String saveFileName = "ebihurai";
	private bool[] gotList;
	
	
	// Use this for initialization
	void Start () {
		
		w = gameObject.AddComponent<MyWork>();
		init ();
	}
	
	private void init()
	{
		gd = GameObject.Find("GameData").GetComponent<GameData>();
		lib = new PasswordShopDLab("data/password");
		english = GameData.english;
				
		load ();
		
		shiroStart ();
		
		input_pass.text = "ここに暗号を入力";
		if (english) {
			input_pass.text = "Input password";
		}
	}
	
	// Update is called once per frame
	void Update () {
		shiroTask();
	}
	
	private void shiroTask()
	{
		if (shiroTaskOn == false)
			return;
		if (shiro_timec >= shiro_time) {
			shiro_timec = 0;
			
			String[] jp_list = {
				"シロだよ暗号屋だよ。",
				"暗号を知ってたら入力してね！",
				"いいものと交換するよ。",
				"暗号はこのゲーム内でもゲットできるらしいよ。",
				"AORYUの他のゲームでもゲットできるよ。",
			};
			
			String[] en_list = {
				"I am Shiro. I am Password shop.",
				"Let's input password if you know it!",
				"Exchange password for a good item.",
				"You can get password in this game.",
				"In All Qualaria's game too.",
			};
			
			if (GameData.english == false) {
				text_mes.text = jp_list[shiro_s];
			} else {
				text_mes.text = en_list[shiro_s];
			}
			
			shiro_s++;
			// Both arrays have five lines, so one index serves either language and wraps to 0
			// after the fifth.
			if (shiro_s >= jp_list.GetLength(0)) {
				shiro_s = 0;
			}
		}
		shiro_timec += Time.deltaTime;
	}
	
	private void shiroStart()
	{
		shiroTaskOn = true;
		shiro_s = 0;
		// Starting at the full interval shows the first greeting on the first Update rather than
		// after five seconds.
		shiro_timec = shiro_time;
	}
	private void shiroStop()
	{
		shiroTaskOn = false;
	}
	
	
	
	public void buttonOK()
	{
		PasswordShopDLab.Result result = lib.checkPass (input_pass.text, GameData.english);
		// gotList has one slot per table row and password ID 1 uses slot 0, so IDs are expected to
		// run from 1 to the row count.
		if (result.ok) {
			//成功
			if (gotList[result.id-1]) {
				//使用済み
				gd.se (2);
				if (english == false) {
					text_mes.text = "その暗号は交換済みだよ。";
				} else {
					text_mes.text = "That password exchanged.";
				}
			} else {
				gd.se("correct");
				String itemName = string.Empty;
				if (english == false) {
					// IDs 1000, 1001 and 1002 have fixed names; any other itemID is looked up as a
					// card in gd.lib_c.
					if (result.itemID == 1000) {
						itemName = "メダル１枚";
					} else if (result.itemID == 1001) {
						itemName = "GP10";
					} else if (result.itemID == 1002) {
						itemName = "GP5";
					} else {
						itemName = "[ｶｰﾄﾞ]"+gd.lib_c.getS(result.itemID, (int)CharaDLab.Para.NAME);
					}
					
				} else {
					if (result.itemID == 1000) {
						itemName = "1medal";
					} else if (result.itemID == 1001) {
						itemName = "10GP";
					} else if (result.itemID == 1002) {
						itemName = "5GP";
					} else {
						itemName = "[Card]"+gd.lib_c.getS(result.itemID, (int)CharaDLab.Para.NAMEEN);
					}
				}
				if (english == false) {
					text_mes.text = "やったー！\n"+itemName+"と交換だよ！";
				} else {
					text_mes.text = "Good!\nExchange "+itemName+"!";
				}
				
				newGet(result.id);
				gd.passwordShop(result.itemID);
			}
		} else {
			//失敗
			gd.se("incorrect");
			
			if (english == false) {
				text_mes.text = "残念。それは暗号じゃないよ。";
			} else {
				text_mes.text = "That is not Password...";
			}
		}
		
		// Every submission stops the greeting so the reply stays on screen; nothing here restarts
		// it.
		shiroStop();
		
		
	}
	
	
	//新しく取得
	public void newGet(int id)
	{
		gotList[id-1] = true;
		save ();
	}
	
	
	public void load()
	{
		gotList = new bool[lib.data.GetLength(0)];
		if (w.isSaveData (saveFileName)) {
				
			String s = w.loadPrefAngo(saveFileName);
			// Reading stops at the first character that is not '0' or '1', so "10x1" sets slot 0
			// and leaves the rest false; the string is expected to be no longer than the table's
			// row count.
			for (int i = 0; i < s.Length; i++) {
				String hitoMoji = s.Substring(i, 1);
				if (hitoMoji.Equals ("0") || hitoMoji.Equals ("1")) {
					gotList[i] = int.Parse (hitoMoji) == 1;
				} else {
					break;
				}
			}
		}
	}
	
	public void save()
	{
		String s = string.Empty;
		// One character per slot: flags true, false, true are stored as "101".
		for (int i = 0; i < gotList.GetLength (0); i++) {
			if (gotList[i]) {
				s += "1";
			} else {
				s += "0";
			}
		}
		w.savePrefAngo(saveFileName, s);
	}
	
	
	
	
	public void backButton()
	{
		gd.se(2);
		gd.passwordShopEnd(gameObject);
	}
	
	
}
