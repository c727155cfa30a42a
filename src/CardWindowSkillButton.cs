/*
 * Drives one skill or ability button in the card window. A button is shown learned with a click
 * callback, grayed as unlearned with its learn level, or grayed as an empty slot. Buttons are
 * reused when the panel refreshes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

#region Class CardWindowSkillButton.cs
public class CardWindowSkillButton : MonoBehaviour
{
    #region Variable
    public Text name;
    public Text lv;
    public Button button;
    public Image image;
    public int skillID;
    private clickMethod clickmethod;

    /// <summary>
    /// Becomes true after the first init. From then on init only updates the text and skillID, so
    /// repeated refreshes never stack extra callbacks or listeners.
    /// </summary>
    private bool onlyNew;
    #endregion

    #region Method
    public void init(string name, string lv,int skillid,clickMethod cli,BoxListCtr.Mode mode)
    {
        this.name.text = name;
        this.lv.text = lv;

        if (mode == BoxListCtr.Mode.BOOK)
            this.lv.text = String.Empty;

        skillID = skillid;
        // Full white marks a clickable learned entry. The other two states use gray and disable
        // the Button.
        image.color = new Color(255f/255f,255f/255f,255f/255f,255f/255f);      //色を初期化。
        button.enabled = true;
        if (!onlyNew)
        {
            clickmethod += cli;
            button.onClick.AddListener(() => click());
        }
        onlyNew = true;
    }
    public void initUnlearned(string getlv)
    {
        name.text = "?????";
        lv.text = getlv;
        image.color = new Color(100f/255f,100f/255f,100f/255f,255f/255f);      //色を初期化。
        button.enabled = false;
    }
    public void initNone()
    {
        name.text = "-----";
        lv.text = "---";
        image.color = new Color(100f / 255f, 100f / 255f, 100f / 255f, 255f / 255f);      //色を初期化。
        button.enabled = false;
    }
    public void click()
    {
        // Uses the skillID from the latest init, so a reused button reports its current skill.
        clickmethod(skillID);
    }

    /// <summary>
    /// スタートメソッド。
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// 更新。
    /// </summary>
    void Update()
    {
    }
    public delegate void clickMethod(int id);
    #endregion
}
#endregion
