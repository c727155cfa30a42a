/*
 * A target marker: cancel destroys its GameObject, and ok switches from the GOEffectBigSmall
 * effect to GOEffectBigLost.
 */
using UnityEngine;

public class TargetIcon : MonoBehaviour
{
	public GOEffectBigSmall efbigsmall;
	public GOEffectBigLost efbiglost;

	void Start ()
	{
		
	}

	void Update ()
	{
		
	}

	public void init ()
	{
	}

	public void cancel ()
	{
		Destroy (gameObject);
	}

	public void ok ()
	{
		efbigsmall.enabled = false;
		efbiglost.enabled = true;
	}
}
