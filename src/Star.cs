using UnityEngine;

public class Star : MonoBehaviour {
	private MyWork w;

	public GameObject baseObject;
	public int num = 1;
	[Tooltip("星一個表示する時間")]
	public float onetime = 0.1f;

	private float timeC;
	private int numC = 0;
	private bool end = false;
	private float starW;

	public void init(int num) {
		init (num, onetime);
	}
	public void init(int num, float onetime) {
		this.num = num;
		this.onetime = onetime;
	}

	// Use this for initialization
	void Start () {
		w = gameObject.AddComponent<MyWork> ();
		// The width is read while the template is active; a hidden renderer has empty bounds.
		starW = baseObject.GetComponent<Renderer> ().bounds.size.x;
		baseObject.SetActive (false);

		make ();
		// The first star is made in Start; with num 1 there is nothing more to add.
		if (num == 1) {
			end = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (end == true) {
			return;
		}
		timeC += Time.deltaTime;

		if (timeC >= onetime) {
			timeC = 0f;

			make ();

			if (numC >= num) {
				end = true;
			}
		}

	}

	private void make() {
		GameObject ob = Instantiate (baseObject);
		ob.transform.parent = transform;
		// Each star is placed 0.75 of a star width to the right of the previous one, so
		// neighbouring stars overlap.
		ob.transform.localPosition = new Vector3 (starW * 0.75f * numC, 0f, 0f);
		ob.SetActive (true);

		numC++;
	}
}
