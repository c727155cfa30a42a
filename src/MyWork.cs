/*
 * Holds general helpers: resource loading, random numbers, one polled WWW request, local files,
 * PlayerPrefs stored as AES ciphertext in Base64, display-width string measuring and cutting,
 * stable index sorting, timestamp checks and UI hit tests. Most methods use only their arguments.
 * The WWW object belongs to the instance: www() replaces it and the wwwIs* methods poll it. The
 * key and IV are static, so savePrefAngo and loadPrefAngo on any instance use whatever setAngo32
 * stored last.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Grab-bag of helpers: resources, random, HTTP, files, PlayerPrefs with encryption, strings,
/// sorting, time and input. Also created with new MyWork(), so most members avoid gameObject.
/// </summary>
public class MyWork : MonoBehaviour {

	/// <summary>
	/// These delegate types are what the setButtonClick overloads and MyWindowCtr.init take as
	/// callbacks.
	/// </summary>
	public delegate void ClickMethod();
	public delegate void ClickMethodInt(int x);
	public delegate void ClickMethodString(string s);

	// 暗号キー（GameDataがセットし、他のインスタンスも使う）
	private static string angoKey = string.Empty;
	/// <summary>
	/// Static, so instances made with new MyWork() share the key and IV set on another instance.
	/// </summary>
	private static string angoIV = string.Empty;

	/// <summary>
	/// Only one request per instance: calling www again drops the old one, and the status methods
	/// then report on the new one.
	/// </summary>
	private WWW wwwObj;

	//------------------------
	// リソース
	//------------------------
	public Object loadR(string path) {
		return Resources.Load(path);
	}

	public Sprite loadRSprite(string path) {
		return Resources.Load<Sprite>(path);
	}

	// デバッグ用 ローカルのテキストファイル
	public string loadText(string path) {
		if (!File.Exists(path)) {
			Debug.Log("loadText: no file " + path);
			return string.Empty;
		}
		return File.ReadAllText(path, Encoding.UTF8);
	}

	//------------------------
	// 乱数
	//------------------------
	// 0 to n-1
	public int random(int n) {
		// Random.Range excludes the int maximum, so n 3 gives 0, 1 or 2; n 0 or less returns 0.
		if (n <= 0) {
			return 0;
		}
		return Random.Range(0, n);
	}

	// 確率 percent%
	public bool kakuritu(int percent) {
		// random(100) yields 0 to 99, so percent 30 is true for 30 of the 100 outcomes; 0 or less
		// is never true and 100 or more is always true.
		return random(100) < percent;
	}

	//------------------------
	// 通信（ポーリング）
	//------------------------
	public void www(string url, WWWForm form) {
		wwwObj = new WWW(url, form);
	}

	// 終了してエラーなし
	public bool wwwIsEnd() {
		// Both status checks stay false while there is no request or it is still running; once it
		// is done, exactly one of them is true.
		if (wwwObj == null) {
			return false;
		}
		return wwwObj.isDone && string.IsNullOrEmpty(wwwObj.error);
	}

	public bool wwwIsError() {
		if (wwwObj == null) {
			return false;
		}
		return wwwObj.isDone && !string.IsNullOrEmpty(wwwObj.error);
	}

	public string wwwGetText() {
		if (wwwObj == null || wwwObj.text == null) {
			return string.Empty;
		}
		return wwwObj.text;
	}

	public bool isNet() {
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public void browser(string url) {
		Application.OpenURL(url);
	}

	//------------------------
	// ボタン（リスナーは追加される）
	//------------------------
	public void setButtonClick(Button b, ClickMethod m) {
		if (b == null || m == null) {
			return;
		}
		// Each call adds another listener, so calling it twice on one button runs the method twice
		// per click.
		b.onClick.AddListener(() => m());
	}

	public void setButtonClick(Button b, ClickMethodInt m, int arg) {
		if (b == null || m == null) {
			return;
		}
		// arg is captured now; the listener passes this value on every click.
		b.onClick.AddListener(() => m(arg));
	}

	public void setButtonClick(Button b, ClickMethodString m, string arg) {
		if (b == null || m == null) {
			return;
		}
		b.onClick.AddListener(() => m(arg));
	}

	//------------------------
	// ファイル
	//------------------------
	private string mobilePath(string relPath) {
		// The load, save and exists calls join relPath onto persistentDataPath with "/"; a missing
		// file loads as an empty string through loadD.
		return Application.persistentDataPath + "/" + relPath;
	}

	public string loadDmobile(string relPath) {
		return loadD(mobilePath(relPath));
	}

	public void saveDmobile(string relPath, string text) {
		saveD(mobilePath(relPath), text);
	}

	public bool isDFileMobile(string relPath) {
		return isDFile(mobilePath(relPath));
	}

	// セーブを消しても残る場所
	public string getDPathCache(string fileName) {
		return Application.temporaryCachePath + "/" + fileName;
	}

	public bool isDFile(string fullPath) {
		return File.Exists(fullPath);
	}

	// ファイルが無い時は空文字
	public string loadD(string fullPath) {
		if (!File.Exists(fullPath)) {
			return string.Empty;
		}
		return File.ReadAllText(fullPath, Encoding.UTF8);
	}

	public void saveD(string fullPath, string text) {
		string dir = Path.GetDirectoryName(fullPath);
		// Missing parent folders are made first, so saving into a new subfolder works. Null text
		// writes an empty file, and UTF8Encoding(false) writes no BOM.
		if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir)) {
			Directory.CreateDirectory(dir);
		}
		File.WriteAllText(fullPath, text ?? string.Empty, new UTF8Encoding(false));
	}

	public void deleteDFile(string fullPath) {
		if (File.Exists(fullPath)) {
			File.Delete(fullPath);
		}
	}

	//------------------------
	// 暗号 AES-256 CBC ゼロパディング Base64
	//------------------------
	public void setAngo32(string key32, string iv32) {
		angoKey = key32;
		angoIV = iv32;
	}

	public string getSetAngoKey() {
		return angoKey;
	}

	public string getSetAngoIV() {
		return angoIV;
	}

	// 暗号化
	public string ango(string plain, string key, string iv) {
		// Null plain text encrypts as empty. Zeros padding fills to a 16-byte multiple, so 20
		// UTF-8 bytes become 32 cipher bytes and 44 Base64 characters.
		byte[] src = Encoding.UTF8.GetBytes(plain ?? string.Empty);
		using (Aes aes = makeAes(key, iv))
		using (ICryptoTransform enc = aes.CreateEncryptor()) {
			byte[] dst = enc.TransformFinalBlock(src, 0, src.Length);
			return System.Convert.ToBase64String(dst);
		}
	}

	// 復号 ゼロパディングのNULが残ることがある（trimSuperを通す）
	public string hukugo(string cipher, string key, string iv) {
		if (string.IsNullOrEmpty(cipher)) {
			return string.Empty;
		}
		// Surrounding whitespace is trimmed before decoding, and text that is not Base64 makes
		// Convert throw FormatException. The padding zeros decode as trailing NUL characters.
		byte[] src = System.Convert.FromBase64String(cipher.Trim());
		using (Aes aes = makeAes(key, iv))
		using (ICryptoTransform dec = aes.CreateDecryptor()) {
			byte[] dst = dec.TransformFinalBlock(src, 0, src.Length);
			return Encoding.UTF8.GetString(dst);
		}
	}

	private Aes makeAes(string key, string iv) {
		Aes aes = Aes.Create();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.Zeros;
		aes.KeySize = 256;
		// A 40-byte key keeps its first 32 bytes; a 10-byte key gets 22 zero bytes added. Each
		// Japanese character counts as 3 UTF-8 bytes here.
		aes.Key = fitBytes(key, 32);
		// AES block is 16 bytes: only the first 16 bytes of the 32-char IV are used.
		aes.IV = fitBytes(iv, 16);
		return aes;
	}

	// UTF-8 bytes cut or zero-filled to len
	private byte[] fitBytes(string s, int len) {
		byte[] b = Encoding.UTF8.GetBytes(s ?? string.Empty);
		byte[] r = new byte[len];
		System.Array.Copy(b, r, Mathf.Min(b.Length, len));
		return r;
	}

	//------------------------
	// PlayerPrefs
	//------------------------
	public void savePref(string key, string value) {
		PlayerPrefs.SetString(key, value);
		// Save is called on every write, so the value is on disk before the method returns.
		PlayerPrefs.Save();
	}

	public string loadPref(string key) {
		return PlayerPrefs.GetString(key);
	}

	public void savePrefAngo(string key, string value) {
		savePref(key, ango(value, angoKey, angoIV));
	}

	// 末尾のゼロパディングは落とす
	public string loadPrefAngo(string key) {
		// A missing key reads as "", which hukugo returns unchanged; for stored values, TrimEnd
		// removes the NULs left by zero padding.
		return hukugo(loadPref(key), angoKey, angoIV).TrimEnd('\0');
	}

	public bool isSaveData(string key) {
		return PlayerPrefs.HasKey(key);
	}

	public void deletePref(string key) {
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.Save();
	}

	//------------------------
	// 文字列
	//------------------------
	// 前後の空白・改行・NUL・BOMを取る
	public string trimSuper(string s) {
		if (s == null) {
			return string.Empty;
		}
		int st = 0;
		int ed = s.Length - 1;
		while (st <= ed && isTrimChar(s[st])) {
			st++;
		}
		while (ed >= st && isTrimChar(s[ed])) {
			ed--;
		}
		return s.Substring(st, ed - st + 1);
	}

	private bool isTrimChar(char c) {
		return char.IsWhiteSpace(c) || c == '\0' || c == '\uFEFF';
	}

	// 複数文字の区切りで分割 空の要素は捨てる
	public string[] split2(string s, string sep) {
		if (string.IsNullOrEmpty(s)) {
			return new string[0];
		}
		// Empty pieces are dropped: "a<>b<><>c" split on "<>" gives a, b, c.
		return s.Split(new string[] { sep }, System.StringSplitOptions.RemoveEmptyEntries);
	}

	// 全角2 半角1
	public int lengthB(string s) {
		if (s == null) {
			return 0;
		}
		int n = 0;
		for (int i = 0; i < s.Length; i++) {
			// charB can advance i past a low surrogate, so a surrogate pair counts once, as 2.
			n += charB(s, ref i);
		}
		return n;
	}

	// maxBを超えない所で切る
	public string strCut(string s, int maxB) {
		if (s == null) {
			return string.Empty;
		}
		int n = 0;
		for (int i = 0; i < s.Length; i++) {
			int st = i;
			int b = charB(s, ref i);
			// st is the character's first index, so a surrogate pair is never split. With maxB 3,
			// "ab" followed by a kanji gives "ab", because 2 + 2 exceeds 3.
			if (n + b > maxB) {
				return s.Substring(0, st);
			}
			n += b;
		}
		return s;
	}

	// 一文字の幅 サロゲートペアは一文字として読み進める
	private int charB(string s, ref int i) {
		char c = s[i];
		if (char.IsHighSurrogate(c) && i + 1 < s.Length && char.IsLowSurrogate(s[i + 1])) {
			i++;
			return 2;
		}
		// ASCII below 0x80 and the half-width katakana range U+FF61 to U+FF9F count 1; every other
		// character counts 2.
		if (c < 0x80 || (c >= '\uFF61' && c <= '\uFF9F')) {
			return 1;
		}
		return 2;
	}

	//------------------------
	// ソート（安定） keysはitemsと並行
	//------------------------
	public int[] sortSmall(int[] items, int[] keys) {
		return sortByKeys(items, keys, false);
	}

	public int[] sortBig(int[] items, int[] keys) {
		return sortByKeys(items, keys, true);
	}

	private int[] sortByKeys(int[] items, int[] keys, bool big) {
		// Indexes are sorted instead of items, so ties fall back to the original index, which
		// makes the sort stable; keys must be at least as long as items. Items {10,20,30} with
		// keys {5,1,5} give {20,10,30} from sortSmall and {10,30,20} from sortBig.
		int n = items.Length;
		int[] idx = new int[n];
		for (int i = 0; i < n; i++) {
			idx[i] = i;
		}
		System.Array.Sort(idx, (a, b) => {
			int c = keys[a].CompareTo(keys[b]);
			if (big) {
				c = -c;
			}
			// 同じ値は元の順
			return c != 0 ? c : a.CompareTo(b);
		});
		int[] r = new int[n];
		for (int i = 0; i < n; i++) {
			r[i] = items[idx[i]];
		}
		return r;
	}

	//------------------------
	// 時間
	//------------------------
	public string getDateTimeStr(System.DateTime t) {
		// The invariant culture keeps the digits and the Gregorian calendar whatever the device
		// locale.
		return t.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
	}

	// hours時間経っていたらtrue（空・読めない・未来の時刻もtrue）して今の時刻を入れる
	public bool isOverTime(ref string limitTime, int hours) {
		System.DateTime now = System.DateTime.Now;
		System.DateTime last;
		bool over = true;
		if (parseTime(limitTime, out last)) {
			System.TimeSpan span = now - last;
			// With hours 24, a last time 23 h ago gives false and leaves limitTime alone; 25 h ago
			// gives true. A last time in the future also counts as over.
			over = span.TotalHours >= hours || span.Ticks < 0;
		}
		if (over) {
			// The stored time changes only when the check passes, so the next period is counted
			// from that moment.
			limitTime = timeToStr(now);
		}
		return over;
	}

	// 日付が変わっていたら一日一回true
	public bool isOverTimeDay(ref string lastTime) {
		System.DateTime now = System.DateTime.Now;
		System.DateTime last;
		bool over = true;
		if (parseTime(lastTime, out last)) {
			// Only calendar dates are compared: 23:59 followed by 00:01 the next day is true.
			over = now.Date > last.Date;
		}
		if (over) {
			lastTime = timeToStr(now);
		}
		return over;
	}

	private string timeToStr(System.DateTime t) {
		// The "o" round-trip format is written here and read back by parseTime with RoundtripKind,
		// which keeps the DateTimeKind.
		return t.ToString("o", CultureInfo.InvariantCulture);
	}

	private bool parseTime(string s, out System.DateTime t) {
		if (string.IsNullOrEmpty(s)) {
			t = System.DateTime.MinValue;
			return false;
		}
		// A string that does not parse returns false, and both callers treat that as over.
		return System.DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out t);
	}

	//------------------------
	// その他
	//------------------------
	public bool japanese() {
		return Application.systemLanguage == SystemLanguage.Japanese;
	}

	public void changeFramerate(int fps) {
		Application.targetFrameRate = fps;
	}

	public Color newColor(int r, int g, int b) {
		return new Color(r / 255f, g / 255f, b / 255f);
	}

	// 左上原点
	public bool hitPointRect(Vector2 p, Rect r) {
		// The right and bottom edges are excluded, and y grows downward, as in
		// MyCamera.getMousePos.
		return r.x <= p.x && p.x < r.x + r.width
			&& r.y <= p.y && p.y < r.y + r.height;
	}

	// UIレイキャスト 手前から見てtagの付いた物（か、その親）を返す
	public GameObject hitRayUI(Vector2 screenPos, string tag) {
		if (EventSystem.current == null) {
			return null;
		}
		var ped = new PointerEventData(EventSystem.current) { position = screenPos };
		var results = new List<RaycastResult>();
		// Each hit is walked up through its parents, so a tagged parent of a front hit is returned
		// before a tagged object further back.
		EventSystem.current.RaycastAll(ped, results);
		foreach (RaycastResult rr in results) {
			if (rr.gameObject == null) {
				continue;
			}
			Transform t = rr.gameObject.transform;
			while (t != null) {
				if (t.gameObject.tag == tag) {
					return t.gameObject;
				}
				t = t.parent;
			}
		}
		return null;
	}
}
