using UnityEngine;

public class InfoCtrText : MonoBehaviour {
	public UnityEngine.UI.Text text_title;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Called on the template before it is cloned.
	/// </summary>
	public void init(string title){
		text_title.text = title;
	}
}
