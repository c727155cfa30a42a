// The host's part: listeners set in a prefab's inspector (Button.onClick, Slider.onValueChanged calling a
// public method of the prefab's script). Unity keeps them across Instantiate, pointing into the copy;
// the stand-in's events keep only listeners added by code, so this component adds them when it wakes.
using UnityEngine;
using UnityEngine.UI;

public class InspectorListener : MonoBehaviour
{
	public Selectable source;
	public Component target;
	public string method;

	void Awake()
	{
		var call = (System.Action)System.Delegate.CreateDelegate(typeof(System.Action), target, method);
		if (source is Button b) b.onClick.AddListener(() => call());
		else if (source is Slider s) s.onValueChanged.AddListener(_ => call());
	}
}

public static partial class Table
{
	static void Listen(Selectable source, Component target, string method)
	{
		var l = source.gameObject.AddComponent<InspectorListener>();
		l.source = source; l.target = target; l.method = method;
	}
}
