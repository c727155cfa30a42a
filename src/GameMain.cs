/*
 * Sets up work, drawing and touch helpers, counts frames and quits on Android Escape when no save
 * is running.
 */
using UnityEngine;

public class GameMain : MonoBehaviour
{
	private MyWork w;
	private MyDraw d;
	[HideInInspector] public MySound s;
	private MyTouch t;
	private int fc;

	public static int FRAMERATE = 60;
	public static float FRAMESCALE = 1f;//変更しないし
	private bool pc_start_pauseskip = false;
	private string test = string.Empty;

	void OnApplicationPause(bool pause)
	{
		if(pause) {
		}else
		{
			if(pc_start_pauseskip){pc_start_pauseskip = false;return;}
		}
	}
	
	void Start()
	{
		w = new MyWork();
		d = new MyDraw();
		t = new MyTouch();

		// Text drawn through d uses size 12 in white.
		d.setFontSize(12);
		d.setColor(255,255,255);
	}

	void Update()
	{
		//なぜか増えて100万になってしまうことが稀にあるので ０になると止まっている事がある
		fc++;
		// The frame counter wraps to 0 after passing 1000, so it stays between 0 and 1000.
		if(fc>1000){fc = 0;}

		if(!GameData.saveNow)
		{
			if(Application.platform == RuntimePlatform.Android)
			{
			    if(Input.GetKey(KeyCode.Escape))
			    {
					Application.Quit();
				}
			}
		}
	}

	void OnGUI()
	{
		if (Event.current.type == EventType.Repaint)
		{
		}
	}

	public void click(int x)
	{
		Debug.Log("メニューがクリックされた"+x);
	}
}
