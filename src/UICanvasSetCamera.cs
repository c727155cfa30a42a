using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// While a popup is open only its canvas stays enabled. only(c) disables the other enabled canvases
/// and onlyOff() re-enables them. Calls nest (Book's card window, then an OK window on BannerCanvas):
/// each only() is undone by one onlyOff(), last first.
/// </summary>
public static class UICanvasSetCamera {

	private class Entry {
		public List<Canvas> disabled = new List<Canvas>();
		// cが前のonly()で消されていた時
		public Canvas reEnabled;
	}

	private static Stack<Entry> stack = new Stack<Entry>();

	public static void only(Canvas c) {
		Entry e = new Entry();
		if (c != null && !c.enabled) {
			c.enabled = true;
			e.reEnabled = c;
		}
		foreach (Canvas o in Object.FindObjectsOfType<Canvas>()) {
			if (o == null || o == c || !o.enabled) {
				continue;
			}
			// 親子のキャンバスは残す（消すとポップアップも消える）
			if (c != null && (isParentOf(o.transform, c.transform) || isParentOf(c.transform, o.transform))) {
				continue;
			}
			o.enabled = false;
			e.disabled.Add(o);
		}
		stack.Push(e);
	}

	public static void onlyOff() {
		if (stack.Count == 0) {
			return;
		}
		Entry e = stack.Pop();
		foreach (Canvas o in e.disabled) {
			// シーンが変わって消えている物は飛ばす
			if (o != null) {
				o.enabled = true;
			}
		}
		if (e.reEnabled != null) {
			e.reEnabled.enabled = false;
		}
	}

	private static bool isParentOf(Transform parent, Transform child) {
		Transform t = child.parent;
		while (t != null) {
			if (t == parent) {
				return true;
			}
			t = t.parent;
		}
		return false;
	}
}
