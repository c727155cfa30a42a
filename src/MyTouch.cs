/*
 * Turns mouse-button input into tap, hold and flick gestures. task must run once per frame: it
 * times the press, classifies the gesture on release and stores it in touchGroup. tap, hold, flick
 * and doubleTap return true only if the stored gesture matches and the press point lies in the
 * given rect, then clear it, so one gesture is consumed by one caller. The static scale, baseY,
 * moW and moH map base-layout units onto the screen.
 */
using UnityEngine;

public class MyTouch
{
    static int DOUBLETIME = (int)(27f * GameMain.FRAMESCALE);
    static int FLICKDISTANCE = 35;
    static int HOLDTIME = (int)(20f * GameMain.FRAMESCALE);
    static int TAPRESET = 999;	// 未タップを表す
    static int TAP = 0;			// タップ中
    static int TAPD = 1;			// ダブルタップ
    static int TAPF = 2;			// フリック
    static int HOLD = 3;			// ホールド
    public static int scWbase = 320;	// 基本横サイズ(dpi)scBaseSとほぼ同じ
    public static int scHbase = 480;	// 基本縦サイズ
    public static int scW = 0;			// 画面サイズ
    public static int scH = 0;			// 画面サイズ
    public static float moW = 0;		// モバイル実画面サイズとの比率
    public static float moH = 0;		// モバイル実画面サイズとの比率
    public static float baseY = 0;		// top位置オフセット
    public static float scale = 0;		// 拡大率

    /// <summary>
    /// Direction of the last flick: 0 down, 1 left, 2 up, 3 right, with y growing downward.
    /// </summary>
    int flickHoko;
    int doubleC;
    int doubleNum;
    int holdC;
    int screenW = Screen.width;
    int screenH = Screen.height;
    int touchGroup = TAPRESET;

    bool holdOut;
    Vector2 downPos;
    MyWork w = new MyWork();

    public MyTouch()
    {
        // Static initializers run only once, so these are recomputed to pick up
        // GameMain.FRAMESCALE as it is at construction.
        DOUBLETIME = (int)(27f * GameMain.FRAMESCALE);
        HOLDTIME = (int)(20f * GameMain.FRAMESCALE);
    }

    //------------------------------------------
    // タスク実行
    //------------------------------------------
    public void task()
    {
        if (Input.GetMouseButtonDown(0))
        {
            holdOut = false;
            downPos = getMousePosition();
            // holdC 1 starts the frame counter; the increment at the end of task raises it to 2 in
            // this same frame.
            holdC = 1;
        }
        else if (Input.GetMouseButtonUp(0))
        {

            // A hold that fired during the press and was not consumed is cleared at release.
            touchGroup = TAPRESET;

            // After a hold has fired, the release is not classified, so a long press does not also
            // yield a tap or flick.
            if (holdOut)
            {
                holdOut = false;
                return;
            }

            Vector2 p = getMousePosition();
            int x = (int)Mathf.Abs(downPos.x - p.x);
            int y = (int)Mathf.Abs(downPos.y - p.y);

            // Only the larger axis is tested: dx 50, dy 10 with moW 1 is a horizontal flick, left
            // if the pointer ended at a smaller x.
            if (x > y)
            {
                if (x >= FLICKDISTANCE * moW)
                {
                    if (downPos.x - p.x > 0) flickHoko = 1;
                    else flickHoko = 3;
                    touchGroup = TAPF;
                }
            }
            else
            {
                if (y >= FLICKDISTANCE * moH)
                {
                    if (downPos.y - p.y > 0) flickHoko = 2;
                    else flickHoko = 0;
                    touchGroup = TAPF;
                }
            }

            if (touchGroup != TAPF)
            {
                if (holdC <= HOLDTIME)
                {			// 短押し
                    touchGroup = TAP;
                }
                else
                {
                    touchGroup = HOLD;
                }
            }

            if (touchGroup != TAPRESET)
            {
                doubleC = 0;
                doubleNum = 0;
                holdC = 0;
            }

        }

        // With FRAMESCALE 1, HOLDTIME is 20: holdC passes 20 and fires HOLD about 19 frames after
        // the press frame, while the button is still down; holdC 0 then stops counting.
        if (holdC >= 1) holdC++;
        if (holdC > HOLDTIME)
        {
            touchGroup = HOLD;
            holdC = 0;
            holdOut = true;
        }

    }

    //----------------------------------
    // pressボタン
    // r ... 表示時のwidth,heightはscale倍、座標は後ろでかけてるので無くてよい。
    //----------------------------------
    public bool tap(Rect r)
    {
        if ((touchGroup == TAP) && hit(r))
        {
            touchGroup = TAPRESET;
            return true;
        }
        return false;
    }

    public bool tap()
    {
        if (touchGroup == TAP)
        {
            touchGroup = TAPRESET;
            return true;
        }
        return false;
    }

    //----------------------------------
    // hold
    // r ... 表示時のwidth,heightはscale倍、座標は後ろでかけてるので無くてよい。
    //----------------------------------
    public bool hold(Rect r)
    {
        if ((touchGroup == HOLD) && hit(r))
        {
            touchGroup = TAPRESET;
            return true;
        }
        return false;
    }

    //-------------------------------
    // ダブルタップ
    // r ... 表示時のwidth,heightはscale倍、座標は後ろでかけてるので無くてよい。
    //-------------------------------
    public bool doubleTap(Rect r)
    {
        if ((touchGroup == TAPD) && hit(r))
        {
            touchGroup = TAPRESET;
            return true;
        }
        return false;
    }

    //-------------------------------------------------
    // フリック
    // r ... 表示時のwidth,heightはscale倍、座標は後ろでかけてるので無くてよい。
    //-------------------------------------------------
    public bool flick(int hoko, Rect r)
    {
        if ((touchGroup == TAPF) && (hoko == flickHoko) && hit(r))
        {
            touchGroup = TAPRESET;
            return true;
        }
        return false;
    }

    public void reset()
    {
        touchGroup = TAPRESET;
    }

    bool hit(Rect r)
    {
        // Tests the press position, not the release position. Rect r is in base units: scale 2 and
        // baseY 40 turn (10, 20, 30, 30) into (20, 80, 60, 60) in pixels.
        Vector2 p = downPos;
        Rect r2 = new Rect();

        // scaleと基準点opointは事前に反映されてる
        r2.x = r.x*scale;
        r2.y = r.y*scale + baseY;
        r2.width = r.width*scale;
        r2.height = r.height*scale;
        if (w.hitPointRect(p, r2)) return true;
        return false;
    }

    public Vector2 getMousePosition()
    {
        Vector2 p = Input.mousePosition;
        p.y = screenH - p.y;
        return p;
    }

    /// <summary>
    /// Inverse of the mapping in hit: removes baseY and divides by scale to give base-layout units.
    /// </summary>
    public Vector2 getMousePos()
    {
        Vector2 p = getMousePosition();
        p.y = p.y - baseY;
        p.x = p.x / scale;
        p.y = p.y / scale;
        return p;
    }
}
