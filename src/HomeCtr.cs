/*
 * Runs the home menu. Start refills the daily net battle count when the stored date string
 * differs. It then picks the first step of a startup chain that Update advances: info download,
 * login bonus, encyclopedia reward, a one-time medal gift, first help, then WAIT. Each task acts
 * only on its own scene values. A step that shows a dialog parks in its WAIT scene until the
 * dialog callback sets the next step. Menu clicks count only in WAIT, and most of them replace
 * this object with another screen prefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeCtr : MonoBehaviour {
	private MyWork w;
	private GameData gd;

	public Text text_netBattleNokoriNum;
	public GameObject canvas;
	public GameObject infoIcon;

	private enum Scene{NONE, INFOINIT, INFOWAIT, WAIT, LOGINBONUS, LOGINBONUSWAIT, BOOKCOMP, BOOKCOMPWAIT, FIRSTHELP, FIRSTHELPWAIT, HOTIN, HOTINWAIT, 
		MEDALSHOP}
	private Scene scene = Scene.NONE;

	private CGIctr cgi;

	// Use this for initialization
	void Start () {
		w = gameObject.AddComponent<MyWork> ();
		gd = GameObject.Find ("GameData").GetComponent<GameData> ();

		//本日のネットバトル残り回数の処理
		string todayTimeStr = w.getDateTimeStr (System.DateTime.Now);
		// Compares today's formatted date with the stored one. On a new day the remaining count
		// goes back to the maximum.
		if (!todayTimeStr.Equals (gd.todayNetBattleTime)) {
			gd.todayNetBattleTime = todayTimeStr;
			gd.todayNetBattleNum = GameData.TODAY_NETBATTLE_NUM_MAX;
		}
		if (!GameData.english) {
			text_netBattleNokoriNum.text = "残り" + gd.todayNetBattleNum + "回";
		} else {
			text_netBattleNokoriNum.text = "" + gd.todayNetBattleNum + " battle";
		}

		// Info is fetched only with a network and when isOverTime returns true for infoLimitTime
		// with 1. Otherwise startup goes straight to the login bonus.
		if (w.isNet ()) {
			if (w.isOverTime(ref gd.sd.infoLimitTime, 1)) {
				scene = Scene.INFOINIT;
			} else {
				scene = Scene.LOGINBONUS;
			}
		} else {
			scene = Scene.LOGINBONUS;
		}

		// The saved flag keeps the new marker lit across launches until the info window is opened.
		if (gd.sd.infoIcon_new) {
			infoIcon.SetActive (true);
		}
	}

	// Update is called once per frame
	void Update () {
		taskInfo ();
		taskLoginBonus ();
		taskBookComp ();
		taskFirstHelp ();
		taskHotin ();
		taskMedlShop ();
	}

	public void titleClick(GameObject go) {
		GOEffectSmallLost set = go.AddComponent<GOEffectSmallLost> ();
		set.init (5f, 0.1f);
	}

	/// <summary>
	/// x selects the action. Because only WAIT accepts clicks, startup dialogs and a running medal
	/// shop cannot be interrupted.
	/// </summary>
	public void menuClick(int x) {
		if (scene != Scene.WAIT) {
			return;
		}
		gd.se (1);
		switch (x) {
		case 30:
			Instantiate (w.loadR ("Prefabs/Home/Gacha"));
			Destroy (gameObject);
			break;
		case 31:
			if (!untilCard3())
				return;
			Instantiate (w.loadR ("Prefabs/Home/Battle"));
			Destroy (gameObject);
			break;
		case 32:
			if (!untilCard3())
				return;
			// Checked in order: remaining daily count, then login, then network, so a player with
			// no battles left sees the count message first.
			if (gd.todayNetBattleNum < 1) {
				gd.makeWindowOK ("ネットバトルは一日に" + GameData.TODAY_NETBATTLE_NUM_MAX + "回までプレイできます！"
					, "You can play " + GameData.TODAY_NETBATTLE_NUM_MAX + " times!");
			} else if (CGIctr.loginOK && w.isNet ()) {
				Instantiate (w.loadR ("Prefabs/Home/NetBattle"));
				Destroy (gameObject);
			} else {
				gd.makeWindowOK ("ログインに失敗しているか、ネットに接続していないため遊ぶことができません！"
					, "Network Error!");
			}
			break;
		case 1:
			if (!untilCard3())
				return;
			Instantiate (w.loadR ("Prefabs/Home/CardUp"));
			Destroy (gameObject);
			break;
		case 2:
			if (!untilCard3())
				return;
			Instantiate (w.loadR ("Prefabs/Home/DeckCustom"));
			Destroy (gameObject);
			break;
		case 3:
			if (!untilCard3())
				return;
			if (CGIctr.loginOK && w.isNet()) {
				Instantiate (w.loadR ("Prefabs/Home/Ranking"));
				Destroy (gameObject);
			} else {
				gd.makeWindowOK ("ログインに失敗しているか、ネットに接続していないため遊ぶことができません！"
					, "Network Error!");
			}
			break;
		case 4:
			if (!untilCard3())
				return;
			Instantiate (w.loadR ("Prefabs/Home/Book"));
			Destroy (gameObject);
			break;
		case 5:
			if (!untilCard3())
				return;
			// The medal shop runs only on iPhone. MEDALSHOP then blocks menu clicks until
			// taskMedlShop gets a nonzero result.
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				if (!w.isNet ()) {
					gd.makeWindowOK ("ネットにつながっていません！"
						, "No network!");
				} else {
					scene = Scene.MEDALSHOP;
					iPhone.MedalShop(GameData.english, gd.medalShop_iphone_ids);
				}
			} else if (Application.platform == RuntimePlatform.Android) {
				gd.makeWindowOK ("Androidではメダル屋を利用できません！"
					, "You can not use medal shop at android!");
			} else {
				gd.makeWindowOK ("PCではメダル屋を利用できません！"
					, "You can not use medal shop at pc!");
			}
			break;
		case 6:
			if (!untilCard3())
				return;
			Instantiate (w.loadR ("Prefabs/Home/PasswordShop"));
			Destroy (gameObject);
			break;
		case 7:
			Instantiate (w.loadR ("Prefabs/Home/Config"));
			Destroy (gameObject);
			break;
		case 8:
			help ();
			break;
		case 20:
			// Info opens only if the downloaded file exists, and opening it clears and saves the
			// new marker.
			if (w.isDFileMobile (GameData.INFO_PATH)) {
				infoIcon.SetActive (false);
				gd.sd.infoIcon_new = false;
				gd.save ();
				GameObject ob = (GameObject)GameObject.Instantiate (w.loadR ("Prefabs/Home/Info"));
				ob.transform.parent = canvas.transform;
				RectTransform rt = ob.GetComponent<RectTransform> ();
				rt.localScale = Vector3.one;
				rt.localPosition = Vector3.zero;
			} else {
				gd.makeWindowOK ("お知らせはありません。", "No info now.");
			}
			break;
		case 21:
			GameObject go = (GameObject)GameObject.Instantiate (w.loadR ("Prefabs/My/BugReport"));
			BugReport bg = go.GetComponent<BugReport> ();
			// The bug report gets a callback that rebuilds the home screen, because this object is
			// destroyed right after.
			bg.init (()=> {
				Instantiate (w.loadR ("Prefabs/Home/Home"));
			});
			Destroy (gameObject);
			break;
		case 22:
			w.browser ("http://homepage.example/ao/m/index.html");
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Most menu entries need at least three cards in the box. Otherwise a prompt is shown and
	/// false is returned.
	/// </summary>
	private bool untilCard3() {
		if (gd.box.box.Count >= 3) {
			return true;
		} else {
			gd.makeWindowOK ("まずは初ガチャをやってね！", "Let's gacha!!");
			return false;
		}
	}

	private void help() {
		GameObject go = (GameObject)GameObject.Instantiate (w.loadR ("Prefabs/Home/Help"));
		go.transform.parent = canvas.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// INFOINIT creates CGIctr once, starts one request and moves to INFOWAIT in the same frame.
	/// From then on checkEnd is polled each frame until it stops returning NONE.
	/// </summary>
	private void taskInfo() {
		if (scene != Scene.INFOINIT && scene != Scene.INFOWAIT) {
			return;
		}
		if (scene == Scene.INFOINIT) {
			if (cgi == null) {
				cgi = new CGIctr ();
				cgi.init (gd);
			}
			cgi.infoCheck ();
			scene = Scene.INFOWAIT;
		}
		if (scene == Scene.INFOWAIT) {
			CGIctr.Result r = cgi.checkEnd ();
			if (r != CGIctr.Result.NONE) {
				if (r == CGIctr.Result.OK) {
					Json j = cgi.getDownData ();
					// Only a changed infoid stores the version, lights and saves the marker and
					// writes the info text to INFO_PATH. Any result other than OK skips straight
					// to the login bonus.
					if (j.getInt ("infoid") != gd.infoListVer) {
						gd.infoListVer = j.getInt ("infoid");
						//new表示
						infoIcon.SetActive(true);
						gd.sd.infoIcon_new = true;
						gd.save ();
						w.saveDmobile (GameData.INFO_PATH, j.getStr ("data"));
					}
				} else {
				}
				scene = Scene.LOGINBONUS;
				return;
			}
		}
	}

	private void taskLoginBonus() {
		if (scene == Scene.LOGINBONUS) {
			// When isOverTimeDay returns true for loginBonusTime, loginDays is counted up before
			// the rewards are worked out. Otherwise the chain moves on without a bonus.
			if (w.isOverTimeDay (ref gd.sd.loginBonusTime)) {
				gd.loginDays++;

				string s = string.Empty;
				string es = string.Empty;

				int gp = 0;
				int medal = 0;

				// Rewards add up: 15 GP every day, 20 more GP on every 5th day, 1 medal on every
				// 10th day, plus extra at exact totals of 10, 30, 60 and 100. Day 10 gives
				// 15+20+20 = 55 GP and 1 medal. Day 30 gives 15+20+50 = 85 GP and 2 medals.
				bool b_5 = gd.loginDays % 5 == 0 ? true : false;
				bool b_10 = gd.loginDays % 10 == 0 ? true : false;
				bool b10 = gd.loginDays == 10 ? true : false;
				bool b30 = gd.loginDays == 30 ? true : false;
				bool b60 = gd.loginDays == 60 ? true : false;
				bool b100 = gd.loginDays == 100 ? true : false;

				// Only the text for the current language is built. The other string stays empty,
				// and both strings go to makeWindowOK.
				if (!GameData.english) {
					s += "■ﾛｸﾞｲﾝﾎﾞｰﾅｽ■\n";
				} else {
					es += "*Login bonus*\n";
				}
				if (!GameData.english) {
					s += "毎日ﾎﾞｰﾅｽ!\n";
				} else {
					es += "Everyday bonus!\n";
				}
				gp += 15;
				if (b_5) {
					if (!GameData.english) {
						s += "5日毎ﾎﾞｰﾅｽ!\n";
					} else {
						es += "Every 5 days bonus!\n";
					}
					gp += 20;
				}
				if (b_10) {
					if (!GameData.english) {
						s += "10日毎ﾎﾞｰﾅｽ!\n";
					} else {
						es += "Every 10 days bonus!\n";
					}
					medal += 1;
				}
				if (b10) {
					if (!GameData.english) {
						s += "累計10日ﾎﾞｰﾅｽ!\n";
					} else {
						es += "10 days bonus!\n";
					}
					gp += 20;
				}
				if (b30) {
					if (!GameData.english) {
						s += "累計30日ﾎﾞｰﾅｽ!\n";
					} else {
						es += "30 days bonus!\n";
					}
					gp += 50;
					medal += 1;
				}
				if (b60) {
					if (!GameData.english) {
						s += "累計60日ﾎﾞｰﾅｽ!\n";
					} else {
						es += "60 days bonus!\n";
					}
					gp += 100;
					medal += 2;
				}
				if (b100) {
					if (!GameData.english) {
						s += "累計100日ﾎﾞｰﾅｽ!\n";
					} else {
						es += "100 days bonus!\n";
					}
					gp += 200;
					medal += 3;
				}
				gd.addGp (gp);
				if (!GameData.english) {
					s += string.Empty + gp + "GPゲット！\n";
				} else {
					es += "Get " + gp + " GP!\n";
				}
				if (medal > 0) {
					gd.addMedal (medal);
					if (!GameData.english) {
						s += "メダルを" + medal + "枚ゲット！\n";
					} else {
						es += "Get " + medal + " medal!\n";
					}
				}
				// The rewards are saved before the dialog appears, so they are kept even if the
				// dialog is never closed.
				gd.save ();

				gd.makeWindowOK (s, es
					, ()=> {
						scene = Scene.BOOKCOMP;
					});
				// LOGINBONUSWAIT does nothing, and the dialog callback moves the chain on to
				// BOOKCOMP.
				scene = Scene.LOGINBONUSWAIT;
			} else {
				scene = Scene.BOOKCOMP;
			}
		}else if (scene == Scene.LOGINBONUSWAIT) {
		}
	}
	private void taskBookComp() {
		if (scene == Scene.BOOKCOMP) {
			// The flag is cleared and saved along with the 5 medals and password slot 5 before the
			// dialog, so the reward is given once.
			if (gd.sd.bookCompShowFlag) {
				gd.sd.bookCompShowFlag = false;
				gd.addMedal (5);
				gd.ango [5] = true;
				gd.save ();

				string s = "図鑑コンプリート！！\nメダルを5枚ｹﾞｯﾄ!\n暗号[" + GameData.angoJp[5] + "]ｹﾞｯﾄ!";
				string es = "Encyclopedia complete!!\nGet 5 medal!\nGet password[" + GameData.angoEn[5] + "]";
				gd.makeWindowOK (s, es
					, ()=> {
						scene = Scene.HOTIN;
					});
				scene = Scene.BOOKCOMPWAIT;
			} else {
				scene = Scene.HOTIN;
			}
		} else if (scene == Scene.BOOKCOMPWAIT) {
		}
	}
	private void taskHotin() {
		if (scene == Scene.HOTIN) {
			// hotin_1 is set and saved on the first pass either way, so a player with no cards at
			// that moment never gets the 3 medals.
			if (!gd.sd.hotin_1) {
				if (gd.box.box.Count < 1) {
					scene = Scene.FIRSTHELP;
				} else {
					gd.addMedal (3);

					string s = "メダルを3枚入手。\n(ﾈｯﾄﾊﾞﾄﾙ中に動作不能になる不具合のお詫び)";
					string es = "Get 3 medals.\n(It is present for bug fix. This bug is stop network battle sometimes.)";
					gd.makeWindowOK (s, es
						, () => {
							scene = Scene.FIRSTHELP;
						});
					scene = Scene.HOTINWAIT;
				}

				gd.sd.hotin_1 = true;
				gd.save ();
			} else {
				scene = Scene.FIRSTHELP;
			}
		} else if (scene == Scene.HOTINWAIT) {
		}
	}

	/// <summary>
	/// Help opens automatically only the first time, and both branches end the chain in WAIT.
	/// </summary>
	private void taskFirstHelp() {
		if (scene == Scene.FIRSTHELP) {
			if (gd.sd.firstHelpSumi) {
			} else {
				gd.sd.firstHelpSumi = true;
				gd.save ();
				help ();
			}
			scene = Scene.WAIT;
		} else if (scene == Scene.FIRSTHELPWAIT) {
		}
	}

	private void taskMedlShop() {
		if (scene != Scene.MEDALSHOP) {
			return;
		}

		// Polled each frame: 0 keeps waiting, a positive value is added as medals and saved, and
		// any nonzero value returns to WAIT.
		int res = iPhone.MedalShopIsEnd ();
		if (res != 0) {
			if (res > 0) {
				gd.addMedal(res);
				gd.save();
			} else {
			}
			scene = Scene.WAIT;
		}
	}
}
