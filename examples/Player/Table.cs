// The host's part: the table of scenes and prefabs that a Unity project would hold as scene and
// prefab files. Each entry builds the objects, the components the scripts look up and the
// references they read; Fill gives every reference left unset a blank object. No game logic here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Table
{
	static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
	static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
	/// <summary>Lengths of inspector arrays, by "Type.field".</summary>
	static readonly Dictionary<string, int> sizes = new Dictionary<string, int>();

	static Table()
	{
		foreach (var m in typeof(Table).GetMethods(BindingFlags.Static | BindingFlags.NonPublic).Where(m => m.Name.StartsWith("Register")))
			m.Invoke(null, null);
	}

	public static void BuildScene(string name)
	{
		if (!scenes.TryGetValue(name, out var build)) throw new ArgumentException("no scene " + name);
		build();
		foreach (var g in Engine.SceneObjects().Where(g => g.transform.parent == null).ToList()) Fill(g);
	}

	public static GameObject Prefab(string lowerPath)
		=> prefabs.TryGetValue(lowerPath, out var make) ? Engine.BuildAsset(() => Fill(make())) : null;

	static void Scene(string name, Action build) => scenes[name] = () => build();
	static void Prefab(string path, Func<GameObject> make) => prefabs[path.ToLowerInvariant()] = make;
	static void Size(string typeAndField, int length) => sizes[typeAndField] = length;

	// ---- building blocks ----

	/// <summary>A canvas covering the 640x960 screen; its children are laid out in screen pixels
	/// from its centre.</summary>
	public static GameObject Canvas(string name)
	{
		var g = new GameObject(name, typeof(Canvas));
		var rt = (RectTransform)g.transform;
		rt.position = new Vector3(320, 480, 0);
		rt.sizeDelta = new Vector2(640, 960);
		return g;
	}

	/// <summary>A UI child at (x, y) from the parent's centre, w x h pixels.</summary>
	public static GameObject UI(string name, GameObject parent, float x = 0, float y = 0, float w = 100, float h = 100)
	{
		var g = new GameObject(name, typeof(RectTransform));
		var rt = (RectTransform)g.transform;
		rt.SetParent(parent.transform, false);
		rt.localPosition = new Vector3(x, y, 0);
		rt.sizeDelta = new Vector2(w, h);
		return g;
	}

	public static T UI<T>(string name, GameObject parent, float x = 0, float y = 0, float w = 100, float h = 100) where T : Component
		=> UI(name, parent, x, y, w, h).AddComponent<T>();

	/// <summary>A prefab's root: a screen-sized canvas carrying the script.</summary>
	public static T Root<T>(string name) where T : Component => Canvas(name).AddComponent<T>();

	public static GameObject Child(string name, GameObject parent)
	{
		var g = new GameObject(name);
		g.transform.SetParent(parent.transform, false);
		return g;
	}

	/// <summary>The object that the Init scene keeps across loads, found by that name.</summary>
	public static GameData FindGameData() => GameObject.Find("GameData")?.GetComponent<GameData>();

	// ---- Fill: blank objects for the references a scene or prefab leaves unset ----

	static readonly HashSet<Type> notFilled = new HashSet<Type> { typeof(GameData), typeof(MyWork), typeof(MySound) };

	public static GameObject Fill(GameObject root)
	{
		foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true).ToList()) FillFields(c, 0);
		return root;
	}

	static void FillFields(Component c, int depth)
	{
		if (depth > 4 || c.GetType().Assembly != typeof(GameData).Assembly) return;
		foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
			var t = f.FieldType;
			if (t.IsArray && IsFillable(t.GetElementType()))
			{
				var a = (Array)f.GetValue(c);
				if (a == null || a.Length == 0)
				{
					sizes.TryGetValue(c.GetType().Name + "." + f.Name, out var n);
					a = Array.CreateInstance(t.GetElementType(), n);
					f.SetValue(c, a);
				}
				for (int i = 0; i < a.Length; i++)
					if (a.GetValue(i) == null || (a.GetValue(i) is UnityEngine.Object o && !o))
						a.SetValue(Blank(t.GetElementType(), f.Name + i, c.gameObject, depth), i);
			}
			else if (IsFillable(t))
			{
				var v = f.GetValue(c) as UnityEngine.Object;
				if (!v) f.SetValue(c, Blank(t, f.Name, c.gameObject, depth));
			}
		}
	}

	static bool IsFillable(Type t)
		=> typeof(UnityEngine.Object).IsAssignableFrom(t) && !notFilled.Contains(t) && !t.IsAbstract;

	static object Blank(Type t, string name, GameObject owner, int depth)
	{
		if (t == typeof(Sprite) || t == typeof(AudioClip)) return Resources.Load(name.StartsWith("sound") ? name : "blank/" + name);
		if (t == typeof(Material)) return new Material { name = name };
		if (t == typeof(TextAsset)) return new TextAsset("") { name = name };
		var g = owner.transform is RectTransform ? UI(name, owner) : Child(name, owner);
		if (t == typeof(GameObject)) return g;
		if (t == typeof(Transform) || t == typeof(RectTransform))
		{
			if (t == typeof(RectTransform) && !(g.transform is RectTransform)) g.AddComponent<RectTransform>();
			return g.transform;
		}
		var comp = g.AddComponent(t == typeof(Renderer) ? typeof(SpriteRenderer) : t);
		FillFields(comp, depth + 1);
		return comp;
	}
}
