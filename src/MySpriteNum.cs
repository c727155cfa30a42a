/*
 * Shows an integer as a row of digit sprites: setNum clones the baseSprite template once per
 * digit, left to right, spaced by the width of the first sprite in the sheet loaded from
 * spritename. Each call removes the previous clones first.
 */
using UnityEngine;

public class MySpriteNum : MonoBehaviour {
    public GameObject baseSprite;
    public string spritename = "img/num7x11";
    public int x = 0;
    public int keta = 3;
    public bool zero = false;

    Sprite[] sprites;
    float w = 0.0f;
    float h = 0.0f;
    SpriteRenderer baseSpriteR;
    Transform trans;
    GameObject gb;

    //---------------------------
    // start
    void Start () {
        sprites = Resources.LoadAll<Sprite>(spritename);

        trans = transform;
        gb = gameObject;
        baseSpriteR = baseSprite.GetComponent<SpriteRenderer>();
        w = sprites[0].bounds.size.x;
        h = sprites[0].bounds.size.y;
        setNum(x);
    }//start

    //------------------------
    // update
    //------------------------
    void Update () {
    }//update

    //------------------------
    // 表示する数値をセット
    //------------------------
    public void setNum(int xx)
    {
        string s = "" + xx;
        if (zero)
        {
            // With zero set, xx 42 and keta 3 gives "042"; longer numbers are not cut.
            for (int i = s.Length; i < keta; i++)
            {
                s = "0" + s;
            }
        }

        Transform[] ts = trans.GetComponentsInChildren<Transform>();
        for (int i = 0; i < ts.GetLength(0); i++)
        {
            // Clones are named "base0", "base1" and so on, so they are removed while an object
            // named exactly "base" is kept.
            if (ts[i] != trans && !ts[i].name.Equals("base"))
            {
                Destroy(ts[i].gameObject);
            }
        }

        for (int i = 0; i < s.Length; i++)
        {
            // The template's sprite is switched before each Instantiate so the clone copies that
            // digit; sheet index must equal the digit.
            baseSpriteR.sprite = sprites[int.Parse(s.Substring(i, 1))];
            GameObject go = Instantiate(baseSprite);
            go.transform.parent = trans;
            go.transform.localPosition = new Vector3(i * w, 0, trans.position.z);
            go.GetComponent<Renderer>().enabled = true;
            go.transform.name = "base" + i;
        }
    }

}//class
