// Stand-in for the Unity engine (not rebuilt): uGUI components, UnityEvents and the UI raycast.
// The components hold their values; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveListener(UnityAction call) => calls.Remove(call);
		public void RemoveAllListeners() => calls.Clear();
		public int listenerCount => calls.Count;
		public void Invoke() { foreach (var c in calls.ToList()) c(); }
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		[NonSerialized] readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke(T0 arg) { foreach (var c in calls.ToList()) c(arg); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
		/// <summary>
		/// Does nothing, unlike Unity, which sizes the rectangle to the sprite.
		/// </summary>
		public void SetNativeSize() { }
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>What a click does: nothing while disabled, inactive or not interactable.</summary>
		public bool Press()
		{
			if (!isActiveAndEnabled || !interactable) return false;
			onClick.Invoke();
			return true;
		}
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool m_isOn;
		public bool isOn { get { return m_isOn; } set { if (m_isOn == value) return; m_isOn = value; onValueChanged.Invoke(value); } }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0f, maxValue = 1f;
		float m_value;
		public float value
		{
			get { return m_value; }
			set { var v = Mathf.Clamp(value, minValue, maxValue); if (v == m_value) return; m_value = v; onValueChanged.Invoke(v); }
		}
	}
}

namespace UnityEngine.EventSystems
{
	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
		public Vector2 position;
	}

	public class EventSystem : MonoBehaviour
	{
		static EventSystem fallback;
		/// <summary>
		/// With no EventSystem in the scene this stub makes a fallback one, unlike Unity, where
		/// current is then null.
		/// </summary>
		public static EventSystem current => FindObjectsOfType<EventSystem>().FirstOrDefault() ?? (fallback ?? (fallback = new EventSystem()));

		/// <summary>Active graphics whose rectangle (world position, sizeDelta x scale) holds the point,
		/// topmost (last drawn) first; graphics under a disabled Canvas are skipped.</summary>
		public void RaycastAll(PointerEventData data, List<RaycastResult> results)
		{
			var hits = new List<RaycastResult>();
			foreach (var g in Engine.SceneObjects())
			{
				if (!g.activeInHierarchy) continue;
				var gr = g.GetComponent<UI.Graphic>();
				if (gr == null || !gr.enabled || !gr.raycastTarget || !(g.transform is RectTransform rt)) continue;
				if (g.GetComponentsInParents<Canvas>().Any(c => !c.enabled)) continue;
				var p = rt.position; var s = rt.lossyScale;
				float w = Math.Abs(rt.sizeDelta.x * s.x), h = Math.Abs(rt.sizeDelta.y * s.y);
				if (new Rect(p.x - w / 2, p.y - h / 2, w, h).Contains(data.position))
					hits.Add(new RaycastResult { gameObject = g });
			}
			hits.Reverse();
			results.AddRange(hits);
		}
	}

	static class ParentExtensions
	{
		internal static IEnumerable<T> GetComponentsInParents<T>(this GameObject g)
		{
			for (var t = g.transform; t != null; t = t.parent)
				foreach (var c in t.gameObject.GetComponents<T>()) yield return c;
		}
	}
}
