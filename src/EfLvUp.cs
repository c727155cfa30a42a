using UnityEngine;

public class EfLvUp : MonoBehaviour {

	Animator ani;
	int count;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		count++;
		// Hides itself 100 frames after play, so real time depends on the frame rate.
		if(count == 100)
		{
			this.gameObject.SetActive(false);
		}
	}

	public void play()
	{
		if(ani==null)
		{
			ani = this.gameObject.GetComponent<Animator>();
		}

		// Toggling off then on restarts the animator even if the effect was still showing.
		this.gameObject.SetActive(false);
		this.gameObject.SetActive(true);
		ani.SetBool("play",true);
		ani.SetTrigger("playT");
		count = 0;
	}
}
