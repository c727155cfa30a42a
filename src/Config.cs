/*
 * Settings screen for language, BGM and SE volume, lite mode, and a list of unlocked entries.
 * Start finds the GameData object by name and calls init, which copies the stored settings into
 * the controls. The handlers write changes back to GameData right away. backButton saves them and
 * returns to the Home prefab.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

#region Class Config.cs
public class Config : MonoBehaviour
{
    #region Variable
    private MyWork w;
    private GameData gd;

    public Image button_jap_color;
    public Image button_eng_color;
    public Slider slider_bgm;
    public Slider slider_se;
    public Image button_lite_color;
    public Text text_pass;

    public UITextJpOrEn[] jpen;
    #endregion

    #region Method
    void Start()
    {
        w = this.gameObject.AddComponent<MyWork>();
        gd = GameObject.Find("GameData").GetComponent<GameData>();
        init();
    }
    void Update()
    {
    }

    /// <summary>
    /// 初期化。
    /// </summary>
    public void init()
    {
        // Reuses the language click handlers, so opening the screen also plays sound effect 1 and
        // refreshes every text in jpen.
        if (!GameData.english)
            click_jap();
        else
            click_eng();
        slider_bgm.value = gd.volumeBgm;
        slider_se.value = gd.volumeSe;
        if (gd.liteMode)
            button_lite_color.color = enabledColor();
        else
            button_lite_color.color = disabledColor();
        setPassText();
    }
    /// <summary>
    /// 日本語にする。
    /// </summary>
    public void click_jap()
    {
        gd.se(1);
        button_jap_color.color = enabledColor();
        button_eng_color.color = disabledColor();
        GameData.english = false;
        upTextJpEn();
    }
    /// <summary>
    /// 英語にする。
    /// </summary>
    public void click_eng()
    {
        gd.se(1);
        button_jap_color.color = disabledColor();
        button_eng_color.color = enabledColor();
        GameData.english = true;
        upTextJpEn();
    }
    /// <summary>
    /// Bgm変更。
    /// </summary>
    public void changeBgm()
    {
        // Stores the slider value in GameData and applies it to the BGM output at once.
        gd.volumeBgm = slider_bgm.value;
        gd.s.setVolumeBgm(gd.volumeBgm);
    }
    /// <summary>
    /// Se変更。
    /// </summary>
    public void changeSe()
    {
        gd.volumeSe = slider_se.value;
        gd.s.setVolumeSe(gd.volumeSe);
    }
    /// <summary>
    /// 軽量化。
    /// </summary>
    public void click_lite()
    {
        gd.se(1);
        // The branch reads the old liteMode value. Turning lite mode on sets 30 fps and turning it
        // off sets 60 fps, and the flag is flipped only afterward.
        if (gd.liteMode)
        {
            w.changeFramerate(60);
            button_lite_color.color = disabledColor();
        }
        else
        {
            w.changeFramerate(30);
            button_lite_color.color = enabledColor();
        }
        gd.liteMode = !gd.liteMode;
    }
    /// <summary>
    /// 戻る。
    /// </summary>
    public void backButton()
    {
        //ホームに戻る。
        gd.se(2);
        gd.save();
        // Home is created before this screen destroys itself.
        Instantiate(w.loadR("Prefabs/Home/Home"));
        Destroy(this.gameObject);
    }
    /// <summary>
    /// オンの色。
    /// </summary>
    /// <returns></returns>
    private Color enabledColor()
    {
        return new Color(64f/255f,136f/255f,255f/255f,255f/255f);
    }
    /// <summary>
    /// オフの色。
    /// </summary>
    /// <returns></returns>
    private Color disabledColor()
    {
        return new Color(167f/255f,167f/255f,167f/255f,255f/255f);
    }
    /// <summary>
    /// 日本語英語リソースを読み込み更新。
    /// </summary>
    private void upTextJpEn()
    {
        for(int i = 0; i < jpen.GetLength(0); i++)
        {
            jpen[i].up();
        }
        setPassText();
    }

    private void setPassText()
    {
        string pass = String.Empty;
        // Each entry of gd.ango selects either the matching text in the current language or
        // "?????". Entries are joined with four spaces, in the same order as gd.ango.
        for (int i = 0; i < gd.ango.GetLength(0); i++)
        {
            if (gd.ango[i])
            {
                if (!GameData.english)
                    pass += GameData.angoJp[i]+"    ";
                else
                    pass += GameData.angoEn[i]+"    ";
            }
            else
                pass += "?????    ";
        }
        text_pass.text = pass;
    }

    #endregion
}
#endregion
