using LitJson;
using UnityEngine;

/************************************************************/
/// <summary>
/// CGIを呼び出したり結果を返すクラス
/// </summary>
public class CGIctr
{
	/// <summary>
	/// Base URL; each request appends a script name such as login.php or ranking.php.
	/// </summary>
	private string cgiUrl  = "http://cgi.example/unity/mobile/newgacha/";
	/// <summary>
	/// gameID and gamePass are sent as baseid and basep on every request.
	/// </summary>
	private string gameID  = "YOUR_GAME_ID";
	private string gamePass= "YOUR_GAME_PASSWORD";

	/// <summary>
	/// stockText and stockJson hold the last completed response, filled by getWWW when checkEnd
	/// sees completion.
	/// </summary>
	private string stockText = string.Empty;
	private Json stockJson = null;
	private MyWork w = null;
	private GameData gd = null;
	
	/// <summary>
	/// Cache file name, resolved through w.getDPathCache, where loginAndNewLoop stores the issued
	/// account as SecurityUser JSON passed through w.ango.
	/// </summary>
	public string securityUserPath = "temp12576.dat";
	
	//ログイン済みフラグ
	public static bool loginOK = false;
	
	/// <summary>
	/// GameDataをセットし、初期化する。
	/// </summary>
	/// <param name="gd">Game data.</param>
	public void init(GameData gd)
	{
		// A fresh w is created on every init, so a request pending on an earlier instance is no
		// longer polled by this class.
		w = new MyWork();
		this.gd = gd;
	}
	
	/// <summary>
	/// ネットワーク通信開始から終了まで呼び出す。
	/// </summary>
	/// <returns>
	/// 通信結果（NONE＝終了していない）
	/// </returns>
	public Result checkEnd()
	{
		return checkEnd( false );
	}
	
	/// <summary>
	/// ネットワーク通信開始から終了まで呼び出す。
	/// login時の対応
	/// </summary>
	/// <returns>
	/// 通信結果（NONE＝終了していない）
	/// </returns>
	public Result checkEnd( bool forLogin )
	{
		// A refusal recorded by the last request method comes first, so a request that never
		// started reports NOTNETWORK, BAN or NOTLOGIN instead of polling w.
		if( notinvoke!=Result.NONE ) return notinvoke;
	
		if( forLogin )
		{
			// The login variant skips the loginOK test, because loginNew and login run while
			// loginOK is still false.
			if( notNetworkAndEtcLogin()!=Result.NONE ) return notNetworkAndEtcLogin();
		}
		else
		{
			if( notNetworkAndEtc()!=Result.NONE ) return notNetworkAndEtc();
		}
		
		//終了してる時
		if( w.wwwIsEnd() )
		{
			// getWWW must run before the id check, since that check reads stockJson.
			getWWW();
			//BANされている時
			if( stockJson.getInt("id")==2 )
			{
				// A response whose id field is 2 sets gd.networkBan and saves it, so later gates
				// and polls return BAN before any network use.
				gd.networkBan = true;
				gd.save();
				
				return Result.BAN;
			}
			return Result.OK;
		}
		
		//終了してない時
		if( w.wwwIsError() ) return Result.ERROR;
			
		// Completion is tested before the error flag, so a finished request is OK regardless of
		// wwwIsError; reaching here means the caller keeps polling.
		return Result.NONE;
	}
	
	
	/// <summary>
	/// 成功した時にダウンロード内容を返す
	/// </summary>
	/// <returns>The down data.</returns>
	public Json getDownData()
	{
		return stockJson;
	}
	
	/// <summary>
	/// 成功した時にダウンロード内容をtextで返す
	/// </summary>
	/// <returns>The down data text.</returns>
	public string getDownDataText()
	{
		return stockText;
	}
	
	//ロードとログインを新しくする
	int loginAndNew_s=0;
	/// <summary>
	/// Meant to be called repeatedly. State 0 does one of four things: it finishes at once in
	/// DEBUG, keeps credentials already held, restores them from the cache file, or starts
	/// loginNew. State 1 polls the new-account request and stores the issued userid and userp.
	/// State 2 starts login, and state 3 polls it; on OK it keeps the returned code as gd.passCode
	/// and sets loginOK. Every finish sets loginAndNew_end and parks the state at 999, which no
	/// case matches.
	/// </summary>
	public void loginAndNewLoop()
	{
		switch( loginAndNew_s )
		{
		case 0:
			if( GameData.DEBUG )
			{
				loginAndNew_s = 999;
				loginAndNew_end = true;
				break;
			}
			// Credentials count as missing only when both userID and userPass are null or at most
			// one character long; if either is longer, the state jumps straight to login.
			if( ( gd.userID==null || gd.userID.Length<=1 ) && ( gd.userPass==null || gd.userPass.Length<=1 ) )
			{
			// If the cache file exists, the account is restored from it without requesting a new
			// one, and the state goes directly to 2.
			if( w.isDFile( w.getDPathCache(securityUserPath) ) )
			{
				//ここでログインする
				string loaddata = w.hukugo( w.loadD(w.getDPathCache(securityUserPath)), w.getSetAngoKey(), w.getSetAngoIV() );
				loaddata = w.trimSuper(loaddata);
				// The text returned by w.hukugo and w.trimSuper is parsed as SecurityUser JSON;
				// its userid and userp become gd's credentials and are saved.
				SecurityUser s = JsonMapper.ToObject< SecurityUser >( loaddata );
				gd.userID = s.userid;
				gd.userPass = s.userp;
				gd.save();
				loginAndNew_s = 2;
			}
			else
			{
				// With no cache file, the new-account request is started and state 1 polls it.
				loginNew();
				loginAndNew_s++;
			}
			}
			else loginAndNew_s = 2;
			break;
		case 1:
			// checkEnd(true) is used because loginOK is still false at this point.
			Result result = checkEnd( true );
			if( result!=Result.NONE )
			{
				if( result==Result.OK )
				{
					Json json = getDownData();
					gd.userID = json.getStr( "userid" );
					gd.userPass = json.getStr( "userp" );
					gd.save();
					
					SecurityUser s = new SecurityUser();
					s.userid = json.getStr( "userid" );
					s.userp  = json.getStr( "userp"  );
					string saveText = JsonMapper.ToJson( s );
					// The same credentials are mirrored to the cache file so a later run can
					// restore them in state 0.
					w.saveD( w.getDPathCache(securityUserPath), w.ango( saveText, w.getSetAngoKey(), w.getSetAngoIV() ) );
					loginAndNew_s++;
				}
				else
				{
					// Any outcome other than OK ends the sequence here; loginOK is not set.
					loginAndNew_s = 999;
					loginAndNew_end = true;
				}
			}
			break;
		
		case 2:
			login();
			loginAndNew_s++;
			break;
			
		case 3:
			result = checkEnd( true );
			if( result!=Result.NONE )
			{
				if( result==Result.OK )
				{
					Json json = getDownData();
					gd.passCode = json.getStr( "code" );
					loginOK = true;
				}
				// Reached on both success and failure; callers tell them apart through loginOK.
				loginAndNew_s = 999;
				loginAndNew_end = true;
			}
			break;
		}
	}
	
	bool loginAndNew_end = false;
	/// <summary>
	/// Returns true once per finished sequence, then clears the end flag and resets the state to 0
	/// so the next loginAndNewLoop call starts over.
	/// </summary>
	public bool isEndLoginAndNew()
	{
		if( loginAndNew_end )
		{
			loginAndNew_end = false;
			loginAndNew_s = 0;
			return true;
		}
		return false;
	}
			
	/********************************************/
	//以下共通
	
	/// <summary>
	/// ログインNew：非同期で通信開始
	/// </summary>
	public void loginNew()
	{
		// Only the base credentials and mode new are sent; the login gate applies because no user
		// is logged in yet.
		if( notInvokeLogin() ) return;
		initInvoke();
		
		WWWForm form = new WWWForm();
		form.AddField( "baseid",  gameID  );
		form.AddField( "basep",   gamePass );
		form.AddField( "mode",    "new" );
		
		w.www( cgiUrl+"login.php", form );
	}
	
	/// <summary>
	/// ログイン：非同期で通信開始
	/// </summary>
	public void login()
	{
		// The reply's code field is read in state 3 of loginAndNewLoop and becomes gd.passCode.
		if( notInvokeLogin() ) return;
		initInvoke();
		
		WWWForm form = new WWWForm();
		form.AddField( "baseid",  gameID  );
		form.AddField( "basep",   gamePass );
		form.AddField( "userid",  gd.userID  );
		form.AddField( "userp",   gd.userPass );
		form.AddField( "mode",    "login" );
		
		w.www( cgiUrl+"login.php", form );
	}
	
	
	/// <summary>
	///  名前設定：非同期で通信開始
	/// </summary>
	public void nameEntry( string name )
	{
		// From here on, requests need loginOK and send userid together with gd.passCode as code,
		// which login fills in.
		if( notInvoke() ) return;
		initInvoke();
		
		WWWForm form = new WWWForm();
		form.AddField( "baseid",  gameID  );
		form.AddField( "basep",   gamePass );
		form.AddField( "userid",  gd.userID  );
		form.AddField( "code",    gd.passCode );
		
		form.AddField( "mode",    "new" );
		
		form.AddField( "name",  name  );
		
		w.www( cgiUrl+"name.php", form );
	}
	
	/// <summary>
	/// 最強対戦：デッキ登録：非同期で通信開始
	/// </summary>
	public void netbattleDeckEntry( string deckdata , int deckPower)
	{
		if( notInvoke() ) return;
		initInvoke();
		
		WWWForm form = new WWWForm();
		form.AddField( "baseid",  gameID  );
		form.AddField( "basep",   gamePass );
		form.AddField( "userid",  gd.userID  );
		form.AddField( "code",    gd.passCode );
		
		form.AddField( "mode",    "add" );
		
		form.AddField( "deck",   deckdata );
		form.AddField( "deckp",  deckPower );
		
		w.www( cgiUrl+"netbattle.php", form );
	}
	
	/// <summary>
	/// 最強対戦：マッチング：非同期で通信開始
	/// </summary>
	/// <param name="matchType">Match type. : 0=同様の実力、1=指定した相手</param>
	public void netbattleMatching( int matchType, int deckPower )
	{
		if( notInvoke() ) return;
		initInvoke();
		
		WWWForm form = new WWWForm();
		form.AddField( "baseid",  gameID  );
		form.AddField( "basep",   gamePass );
		form.AddField( "userid",  gd.userID  );
		form.AddField( "code",    gd.passCode );
		
		form.AddField( "mode",    "match" );
		
		form.AddField( "type",    matchType );
		
		form.AddField( "deckp", deckPower );
		
		w.www( cgiUrl+"netbattle.php", form );
	}
	
	/// <summary>
	/// 最強対戦：戦闘終了：非同期で通信開始
	/// </summary>
	/// <param name="wininfo">Wininfo.</param>
	/// <param name="rankingpoint">Rankingpoint.</param>
	public void netbattleEndCall( WinInfo wininfo, int rankingpoint )
	{
		if( notInvoke() ) return;
		initInvoke();
		
		WWWForm form = new WWWForm();
		form.AddField( "baseid",  gameID  );
		form.AddField( "basep",   gamePass );
		form.AddField( "userid",  gd.userID  );
		form.AddField( "code",    gd.passCode );
		
		form.AddField( "mode",    "end" );
		// The enum is sent as its ordinal: WIN 0, LOSE 1, DRAW 2, ESCAPE 3.
		form.AddField( "win",  (int)wininfo  );
		form.AddField( "rp",  rankingpoint  );
		
		w.www( cgiUrl+"netbattle.php", form );
	}
	
	/// <summary>
	///  ランキング得点送信:非同期で通信開始
	/// </summary>
	public void rankingScoreAdd()
	{
		if( notInvoke() ) return;
		initInvoke();
		
		WWWForm form = new WWWForm();
		form.AddField( "baseid",  gameID  );
		form.AddField( "basep",   gamePass );
		form.AddField( "userid",  gd.userID  );
		form.AddField( "code",    gd.passCode );
		
		form.AddField( "mode",    "add" );
	
		w.www( cgiUrl+"ranking.php", form );
	}
	
	/// <summary>
	///  ランキング情報取得:非同期で通信開始
	/// </summary>
	/// <param name="topx">Topx.</param>
	public void rankingInfoGet( int topx )
	{
		if( notInvoke() ) return;
		initInvoke();
		
		WWWForm form = new WWWForm();
		form.AddField( "baseid",  gameID  );
		form.AddField( "basep",   gamePass );
		form.AddField( "userid",  gd.userID  );
		form.AddField( "code",    gd.passCode );
		
		form.AddField( "mode",    "ranking" );
		form.AddField( "topx",  topx  );
	
		w.www( cgiUrl+"ranking.php", form );
	}
	
	
	/// <summary>
	/// バグ報告リスト取得:非同期で通信開始
	/// </summary>
	public void bugreportListGet()
	{
		if( notInvoke() ) return;
		initInvoke();
		
		WWWForm form = new WWWForm();
		form.AddField( "baseid",  gameID  );
		form.AddField( "basep",   gamePass );
		form.AddField( "userid",  gd.userID  );
		form.AddField( "code",    gd.passCode );
		
		form.AddField( "mode",    "get" );
		form.AddField( "ver",  gd.bugreportListVer );
	
		w.www( cgiUrl+"bugreport.php", form );
	}
	
	/// <summary>
	///  バグ報告送信:非同期で通信開始
	/// </summary>
	/// <param name="bugID">Bug I.</param>
	/// <param name="reportID">Report I.</param>
	/// <param name="saveData">Save data.</param>
	/// <param name="title">Title.</param>
	/// <param name="text">Text.</param>
	public void bugreportReportSend( int userReportID, int bugID, int reportID, string saveData, string title, string text )
	{
		if( notInvoke() ) return;
		initInvoke();
		
		WWWForm form = new WWWForm();
		form.AddField( "baseid",  gameID  );
		form.AddField( "basep",   gamePass );
		form.AddField( "userid",  gd.userID  );
		form.AddField( "code",    gd.passCode );
		
		form.AddField( "mode",    "report" );
		
		form.AddField( "repoida", userReportID  );
		form.AddField( "bugid", bugID  );
		form.AddField( "repoid", reportID  );
		form.AddField( "data", saveData  );
		form.AddField( "title", title  );
		form.AddField( "text", text  );
	
		w.www( cgiUrl+"bugreport.php", form );
	}
	
	/// <summary>
	///   バグ報告押した数報告:非同期で通信開始
	/// </summary>
	/// <param name="bugID">Bug I.</param>
	public void bugreportButton( int bugID )
	{
		if( notInvoke() ) return;
		initInvoke();
		
		WWWForm form = new WWWForm();
		form.AddField( "baseid",  gameID  );
		form.AddField( "basep",   gamePass );
		form.AddField( "userid",  gd.userID  );
		form.AddField( "code",    gd.passCode );
		
		form.AddField( "mode",    "button" );
		form.AddField( "bugid", bugID  );
	
		w.www( cgiUrl+"bugreport.php", form );
	}
	
	/// <summary>
	///  お知らせ確認:非同期で通信開始
	/// </summary>
	public void infoCheck()
	{
		if( notInvoke() ) return;
		initInvoke();
		
		WWWForm form = new WWWForm();
		form.AddField( "baseid",  gameID  );
		form.AddField( "basep",   gamePass );
		form.AddField( "userid",  gd.userID  );
		form.AddField( "code",    gd.passCode );
		
		form.AddField( "mode",    "check" );
		form.AddField( "infoid",  gd.infoListVer );
	
		w.www( cgiUrl+"info.php", form );
	}

	
	/// <summary>
	/// 登録まだ
	/// </summary>
	public void temp()
	{
		if( notInvoke() ) return;
		initInvoke();
		
		WWWForm form = new WWWForm();
		form.AddField( "baseid",  gameID  );
		form.AddField( "basep",   gamePass );
		form.AddField( "userid",  gd.userID  );
		form.AddField( "code",    gd.passCode );
		
		form.AddField( "mode",    "new" );
		
		form.AddField( "",  ""  );
	
		w.www( cgiUrl, form );
	}
	
	/// <summary>
	/// 通信が始まる前に成功内容を初期化する
	/// </summary>
	private void initInvoke()
	{	
		// Clearing before the send means getDownData returns null and getDownDataText returns
		// empty until checkEnd sees completion.
		stockJson = null;
		stockText = string.Empty;
	}
		
	/// <summary>
	/// ログイン前：ネットワーク通信が始まっていいか
	/// これはログイン前の環境（ログインしていなしで実行していいか
	/// </summary>
	/// <returns>true:してはいけない</returns>
	private bool notInvokeLogin()
	{
		// Sets notinvoke on refusal, or resets it to NONE; checkEnd returns that value until the
		// next request method overwrites it.
		if( !w.isNet() ){ notinvoke = Result.NOTNETWORK; return true; }
		if( gd.networkBan ){ notinvoke = Result.BAN;   return true; }
		
		notinvoke = Result.NONE;
		return false;
	}
	
	/// <summary>
	/// ネットワーク通信が始まっていいか
	/// </summary>
	/// <returns>true:してはいけない</returns>
	private bool notInvoke()
	{
		if( !w.isNet()  ){ notinvoke = Result.NOTNETWORK;   return true; }
		if( gd.networkBan ){ notinvoke = Result.BAN;   return true; }
		// Adds the loginOK test, so every request other than loginNew and login is refused with
		// NOTLOGIN until the login sequence succeeds.
		if( !loginOK    ){ notinvoke = Result.NOTLOGIN; return true; }
		
		notinvoke = Result.NONE;
		return false;
	}
	
	//notInvokeした時の結果
	Result notinvoke = Result.NONE;
	
	/// <summary>
	/// ログイン時のみノーネットワーク or etcをチェック
	/// </summary>
	/// <returns>The network and etc login.</returns>
	private Result notNetworkAndEtcLogin()
	{	
		// These checks rerun on every poll, so a ban or a lost network ends polling with that
		// result even mid-request.
		if( gd.networkBan ) return Result.BAN;
		if( w.isNet()==false ) return Result.NOTNETWORK;
		
		return Result.NONE;
	}
	
	/// <summary>
	/// ネットワーク通信系開始から終了まで呼び出す。
	/// ノーネットワーク or etcをチェックし、ネットワーク開始したかをチェック。
	/// </summary>
	/// <returns>終了メッセージ</returns>
	private Result notNetworkAndEtc()
	{	
		if( gd.networkBan ) return Result.BAN;
		if( w.isNet()==false ) return Result.NOTNETWORK;
		if( loginOK==false ) return Result.NOTLOGIN;
		
		return Result.NONE;
	}
	
	/// <summary>
	/// www終了後の処理
	/// 通信内容をセーブしておく。
	/// </summary>
	private void getWWW()
	{
		stockText = w.wwwGetText();
		stockJson = new Json( stockText );
	}
	
	
	
	
														   
	/// <summary>
	/// Result：ネットワーク通信結果
	/// </summary>
	public enum Result
	{
		/// <summary>
		/// NONE also means "no refusal" in notinvoke and in the check helpers.
		/// </summary>
		NONE,		//終わってない
		OK,			//完了
		ERROR,		//エラー
		NOTNETWORK,	//ネットワークにつながってない
		NOTLOGIN,	//ログインしてない
		BAN,		//バンされている
	};	
	
	/// <summary>
	/// 戦闘結果送信の結果
	/// </summary>
	public enum WinInfo
	{
		WIN,		//勝ち
		LOSE,		//負け
		DRAW,		//引き分け
		ESCAPE,		//逃げ勝ち
	};
	
	/// <summary>
	/// Content of the cache file; the field names match the userid and userp form and response
	/// fields.
	/// </summary>
	public class SecurityUser{
		public string userid = string.Empty;
		public string userp = string.Empty;
	};
}
