using UnityEngine;

/// <summary>
/// Sets the sorting order of every Renderer under this object (particles over the face cards).
/// </summary>
public class Priority : MonoBehaviour {
	public int sortingOrder = 0;

	public void setSortingOrder(int order) {
		sortingOrder = order;
		foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
			r.sortingOrder = order;
		}
	}
}
