/*
 * Shows a non-negative integer as a row of UI Image clones of baseImageGO, one per digit, using a
 * sprite sheet loaded from numSpriteName, and can pass the value on to a Gauge. init loads the
 * sprites, hides the template and computes the digit step; setNum then rebuilds the clones on each
 * call. Calling init before Start makes Start skip its own init.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyUIImageNum : MonoBehaviour
{
    public GameObject baseImageGO;
    public string numSpriteName = "img/num14x24";
    [Tooltip("初期表示数値")]
    public int num = 1;
    [Tooltip("桁数")]
    public int digit = 8;
    [Tooltip("先頭に０を表示する")]
    public bool zero = false;
    [Tooltip("文字間がくっつく場合のオフセット。1文字分の横幅の何割量シフトするか（1.0=100%）")]
    public float offset = 0.1f;
    [Tooltip("右寄せ")]
    public bool rightAlignment = false;
    [Tooltip("ゲージと連携する場合にセット")]
    public Gauge gauge;

    Transform trans;
    Sprite[] sprites;
    Image baseImage;
    RectTransform baseImageRectTrans;
    Vector3 basePos;
    float w = 1.0f;
    float h = 1.0f;
    bool initOK = false;

    //---------------------------
    // start
    void Start()
    {
        if (initOK) return;
        init(numSpriteName, num, digit, zero, rightAlignment);
    }//start

    //------------------------
    // update
    //------------------------
    void Update()
    {
    }//update

    //------------------------
    // init
    //------------------------
    public void init()
    {
        init(numSpriteName, num, digit, zero, rightAlignment);
    }

    public void init(string spritename, int numm, int ketaa, bool zeroo, bool rightt)
    {
        initOK = true;

        numSpriteName = spritename;
        num = numm;
        digit = ketaa;
        zero = zeroo;
        rightAlignment = rightt;

        sprites = Resources.LoadAll<Sprite>(numSpriteName);
        baseImage = baseImageGO.GetComponent<Image>();
        baseImageRectTrans = baseImageGO.GetComponent<RectTransform>();
        baseImageGO.SetActive(false);
        basePos = baseImageRectTrans.position;

        trans = transform;
        // Digit width is a tenth of the first sprite's width, widened by offset: a 1.4-unit sprite
        // with offset 0.1 gives 0.14 × 1.1 = 0.154.
        w = sprites[0].bounds.size.x/10f + offset*(sprites[0].bounds.size.x / 10f);
        h = sprites[0].bounds.size.y/10f;
        int t = num;
        num = -1;
        setNum(t);
    }

    //----------------------------
    // 数値のセット
    //----------------------------
    public void setNum(int x)
    {
        if (x < 0) x = 0;
        num = x;
        string s = "" + x;

        //digit制限
        if (s.Length > digit)
        {
            // Too many digits shows all nines and caps x: digit 3 and 12345 give "999" and x 999,
            // which the gauge receives, while num keeps 12345.
            s = string.Empty;
            for (int i = 0; i < digit; i++)
            {
                s += "9";
            }
            x = int.Parse(s);
        }

        //先頭に０の場合
        if (zero && s.Length < digit)
        {
            for (int i = s.Length; i < digit; i++)
            {
                s = "0" + s;
            }
        }

        // Clones are named "base0", "base1" and so on and are removed here; only this transform
        // and objects named exactly "base" stay.
        Transform[] ts = trans.GetComponentsInChildren<Transform>();
        for (int i = 0; i < ts.GetLength(0); i++)
        {
            if (ts[i] != trans && !ts[i].name.Equals("base"))
            {
                Destroy(ts[i].gameObject);
            }
        }

        float sideShift = 0;
        // The left side is padded with empty steps only when no zeros fill it: digit 8 and "42"
        // shift by six steps.
        if (!zero && rightAlignment)
        {
            sideShift += (digit - s.Length) * w * 1000 * baseImageRectTrans.localScale.x;
        }
        for (int i = 0; i < s.Length; i++)
        {
            int digitValue = int.Parse(s.Substring(i, 1));//i桁目の数値
            baseImage.sprite = sprites[digitValue];
            // The template is inactive, so each clone starts hidden and is enabled once placed and
            // scaled.
            GameObject go = Instantiate(baseImageGO);
            go.transform.parent = trans;
            //座標を引き継ぐ
            basePos = baseImageRectTrans.localPosition;
            // The per-digit step, and the shift with it, scale w by 1000 and the template's x scale.
            go.GetComponent<RectTransform>().localPosition = new Vector3(basePos.x + (sideShift+w * 1000 * baseImageRectTrans.localScale.x * i), basePos.y, basePos.z);
            go.GetComponent<RectTransform>().localScale = baseImageRectTrans.localScale;

            go.SetActive(true);
            go.transform.name = "base" + i;
        }

        if (gauge)
        {
            gauge.setNum(x);
        }
    }
}//class
