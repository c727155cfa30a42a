/*
 * Holds one skill button's id and icon, toggles its highlight, and passes clicks to SkillBar. The
 * index comes from the text after the first dot in the GameObject name, which SkillBar sets as
 * "skillbutton.<n>".
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillButton : MonoBehaviour
{
	public int id = -1;
	public UnityEngine.UI.Image image;
	public SkillBar skillbar;
	public GameObject white;

	void Start ()
	{
	}

	void Update ()
	{
	}

	public void init (int idd, Sprite sprite)
	{
		id = idd;
		image.sprite = sprite;
	}

	public void onWhite ()
	{
		white.SetActive(true);
	}

	public void offWhite ()
	{
		white.SetActive(false);
	}

	public void click ()
	{
		int index = int.Parse (this.name.Split ('.') [1]);
		skillbar.buttonClick (id, index);
	}
}
