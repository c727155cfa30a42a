/*
 * Sways the object back and forth around its Y axis while its uniform scale slowly grows and
 * shrinks. Instances with shareOn race for a static claim. The first one to run share() animates
 * itself and publishes shareRotation and shareScale. The other shareOn instances return early and
 * copy those values, so they all move in step. Instances with shareOn false keep their own timers
 * and store their results in mineRotation and mineScale.
 */
using UnityEngine;

public class CharaEf : MonoBehaviour
{
	public bool shareOn = true; //他のは動いてるか
	/// <summary>
	/// Set by the first shareOn instance whose share() runs. While it is set, other shareOn
	/// instances skip the animation step.
	/// </summary>
	public static bool shareTask = false;

	private bool shareTaskMine = false;

	public bool startRotateValueOn = true;
	private Quaternion mineRotation;
	public static Quaternion shareRotation; //位置は同じでいいから1つでいいや
	public float scaleTime = 0.5f;
	private int scaleD = 1;
	private float scaleT = 0.5f;
	public float rotateTime = 1f;
	public float rotateRange = 20f;
	private int rotateD = 1;
	private float rotateT = 1f;
	private Vector3 mineScale;
	public static Vector3 shareScale;
	private Vector3 baseScale;
	private Vector3 baseRotation;

	void Start ()
	{
		if (startRotateValueOn) {
			transform.rotation = Quaternion.Euler (new Vector3 (0, rotateRange + 5, 0));
		}
		baseScale = transform.localScale;
		baseRotation = transform.rotation.eulerAngles;
		scaleT = scaleTime;
		rotateT = rotateTime;
	}

	void Update ()
	{
		share ();  //最初に設定するのがメイン　動くのはshareOn　falseなら別々に動く

		if (shareOn) {
			transform.rotation = shareRotation;
		} else {
			transform.rotation = mineRotation;
		}

		if (shareOn) {
			transform.localScale = shareScale;
		} else {
			transform.localScale = mineScale;
		}
	}

	void share ()
	{
		if (shareOn) {
			if (!shareTask) {
				shareTask = true;
				shareTaskMine = true;
			}
			if (!shareTaskMine) {
				return;
			}
		}

		// Turns at 25 degrees per second in direction rotateD. At 60 fps that is about 0.42
		// degrees per frame, or about 25 degrees over a rotateTime of 1 second before the
		// direction flips.
		float zureanime = 25 * Time.deltaTime * rotateD;
		transform.Rotate (new Vector3 (0, zureanime, 0));
		if (shareOn) {
			// Yaw is clamped to baseRotation.y ± rotateRange. With rotateRange 20 and Start's
			// initial yaw of 25, that range is 5 to 45. Update writes this clamped value back, so
			// the next Rotate starts from inside the range.
			shareRotation = Quaternion.Euler (new Vector3 (baseRotation.x, Mathf.Clamp (transform.rotation.eulerAngles.y, baseRotation.y - rotateRange, baseRotation.y + rotateRange)));
		} else {
			mineRotation = Quaternion.Euler (new Vector3 (baseRotation.x, Mathf.Clamp (transform.rotation.eulerAngles.y, baseRotation.y - rotateRange, baseRotation.y + rotateRange)));
		}
		rotateT -= Time.deltaTime;
		if (rotateT <= 0) {
			rotateT = rotateTime;
			rotateD *= -1;
		}

		// Reads the current x scale, which Update set last frame from the shared or own value. It
		// moves 0.1 per second and is clamped to 0.5–2. With scaleTime 0.5, one swing changes the
		// scale by 0.05.
		zureanime = Mathf.Clamp (transform.localScale.x + (scaleD * 0.1f) * Time.deltaTime, 0.5f, 2f);
		if (shareOn) {
			shareScale = new Vector3 (zureanime, zureanime, zureanime);
		} else {
			mineScale = new Vector3 (zureanime, zureanime, zureanime);
		}
		scaleT -= Time.deltaTime;
		if (scaleT <= 0) {
			scaleT = scaleTime;
			scaleD *= -1;
		}
	}

	void OnEnable ()
	{

	}

	/// <summary>
	/// The owner frees the claim so the next shareOn instance to update takes over.
	/// </summary>
	void OnDisable ()
	{
		if (shareTaskMine)
			shareTask = false;
		shareTaskMine = false;
	}
}
