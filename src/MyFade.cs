using UnityEngine;

/// <summary>
/// Scene change with a fade: fade out, Application.LoadLevel, fade in. The state lives on a
/// DontDestroyOnLoad object made on first use, so isActive stays true through the new scene's fade in.
/// No overlay is drawn; alpha (0 clear, 1 covered) is kept for one.
/// </summary>
public class MyFade : MonoBehaviour {
	public static float FADETIME = 0.3f;

	private static MyFade instance;

	private enum State { NONE, OUT, IN }
	private State state = State.NONE;
	private string nextScene;
	private float timeC;
	private bool loadFrame;

	[Tooltip("0=透明 1=真っ黒")]
	public float alpha = 0f;

	//------------------------
	// static API
	//------------------------
	public static void start(string sceneName) {
		MyFade f = get();
		// フェード中は無視（連打対策）
		if (f.state != State.NONE) {
			return;
		}
		f.nextScene = sceneName;
		f.timeC = 0f;
		f.state = State.OUT;
	}

	public static bool isActive() {
		return instance != null && instance.state != State.NONE;
	}

	private static MyFade get() {
		if (instance == null) {
			GameObject go = new GameObject("MyFade");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<MyFade>();
		}
		return instance;
	}

	//------------------------
	// update
	//------------------------
	void Update() {
		switch (state) {
		case State.OUT:
			timeC += Time.deltaTime;
			alpha = Mathf.Clamp01(timeC / FADETIME);
			if (timeC >= FADETIME) {
				alpha = 1f;
				timeC = 0f;
				state = State.IN;
				loadFrame = true;
				Application.LoadLevel(nextScene);
			}
			break;
		case State.IN:
			// ロード直後のフレームは長いので数えない
			if (loadFrame) {
				loadFrame = false;
				break;
			}
			timeC += Time.deltaTime;
			alpha = 1f - Mathf.Clamp01(timeC / FADETIME);
			if (timeC >= FADETIME) {
				alpha = 0f;
				state = State.NONE;
			}
			break;
		default:
			break;
		}
	}
}
