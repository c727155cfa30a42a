// Stand-in for the Unity engine (not rebuilt): the host-facing side. The host (examples/Player, the
// tests) sets the data folder, the scene builder and the prefab table, then runs frames with Step().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Folder for PlayerPrefs and the persistent and cache files.</summary>
		public static string DataDir = "PlayerData";
		/// <summary>Builds the named scene's objects (called while lifecycle calls are held back).</summary>
		public static Action<string> SceneBuilder;
		/// <summary>Returns the prefab template for a Resources path (lower case), or null.</summary>
		public static Func<string, GameObject> PrefabProvider;
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage Language = SystemLanguage.Japanese;
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool QuitRequested;
		public static bool PrintLogs = true;
		public static readonly List<string> Logs = new List<string>();
		public static readonly List<Exception> Errors = new List<Exception>();

		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<string, Object> prefabCache = new Dictionary<string, Object>();
		internal static string pendingScene;
		internal static string loadedScene = "";
		static int building, assetMode;

		public static void Reset(string dataDir)
		{
			foreach (var r in roots.ToList()) DestroyNow(r, false);
			roots.Clear(); pendingDestroy.Clear(); prefabCache.Clear();
			Logs.Clear(); Errors.Clear();
			DataDir = dataDir; QuitRequested = false; pendingScene = null; loadedScene = "";
			building = assetMode = 0;
			PlayerPrefs.Reload();
			Input.Clear();
			Time.frameCount = 0; Time.time = 0;
		}

		public static void Log(string s)
		{
			Logs.Add(s);
			if (PrintLogs) Console.WriteLine("log: " + s);
		}

		// ---- scene registry ----
		internal static void Register(GameObject g)
		{
			g.inScene = assetMode == 0;
			if (g.inScene) roots.Add(g);
		}
		internal static void Root(GameObject g) { if (g.inScene && !g.destroyed && !roots.Contains(g)) roots.Add(g); }
		internal static void Unroot(GameObject g) { roots.Remove(g); }

		/// <summary>Every object in the scene, inactive ones too, in hierarchy order.</summary>
		public static IEnumerable<GameObject> SceneObjects()
		{
			foreach (var r in roots.ToList())
				foreach (var g in Tree(r)) yield return g;
		}
		static IEnumerable<GameObject> Tree(GameObject g)
		{
			yield return g;
			foreach (var c in g.transform.children.ToList())
				foreach (var x in Tree(c.gameObject)) yield return x;
		}

		/// <summary>Builds prefab templates: objects made inside are assets, not in the scene.</summary>
		public static T BuildAsset<T>(Func<T> make)
		{
			assetMode++;
			try { return make(); } finally { assetMode--; }
		}

		internal static bool NeedsRect(Type t)
			=> t.Namespace == "UnityEngine.UI" || typeof(Canvas).IsAssignableFrom(t);
		internal static void MakeRect(GameObject g)
		{
			var old = g.transform;
			var rt = new RectTransform { m_localPosition = old.m_localPosition, m_localRotation = old.m_localRotation, m_localScale = old.m_localScale };
			rt.go = g; rt.m_parent = old.m_parent; rt.children = old.children;
			foreach (var c in rt.children) c.m_parent = rt;
			if (old.m_parent != null) old.m_parent.children[old.m_parent.children.IndexOf(old)] = rt;
			g.components[0] = rt;
		}

		// ---- lifecycle ----
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static MethodInfo Find(Type t, string name)
		{
			if (methods.TryGetValue((t, name), out var m)) return m;
			for (var x = t; x != null && x != typeof(MonoBehaviour) && m == null; x = x.BaseType)
				m = x.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return methods[(t, name)] = m;
		}
		internal static void Call(MonoBehaviour mb, string name)
		{
			var m = Find(mb.GetType(), name);
			if (m == null) return;
			try { m.Invoke(mb, null); }
			catch (TargetInvocationException e)
			{
				Errors.Add(e.InnerException);
				Console.Error.WriteLine("error: " + mb.GetType().Name + "." + name + ": " + e.InnerException);
			}
		}

		static bool Live(GameObject g) => g != null && g.inScene && !g.destroyed && building == 0;

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb && Live(c.go) && c.go.activeInHierarchy)
			{
				mb.awoken = true;
				Call(mb, "Awake");
				if (mb.enabled) Call(mb, "OnEnable");
			}
		}
		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !Live(b.go) || !b.go.activeInHierarchy) return;
			if (mb.enabled)
			{
				if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
				Call(mb, "OnEnable");
			}
			else Call(mb, "OnDisable");
		}
		internal static void ActiveChanged(GameObject g, bool before)
		{
			bool after = g.activeInHierarchy;
			if (before == after || !Live(g)) return;
			if (after) AwakeTree(g); else DisableTree(g);
		}
		static void AwakeTree(GameObject g)
		{
			if (!g.m_active || g.destroyed) return;
			foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
			{
				if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
				if (mb.enabled) Call(mb, "OnEnable");
			}
			foreach (var c in g.transform.children.ToList()) AwakeTree(c.gameObject);
		}
		static void DisableTree(GameObject g)
		{
			if (!g.m_active) return;
			foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
				if (mb.enabled && mb.awoken) Call(mb, "OnDisable");
			foreach (var c in g.transform.children.ToList()) DisableTree(c.gameObject);
		}

		// ---- frames ----
		/// <summary>Runs one frame: Start where due, Update, OnGUI, then destroys and scene loads.</summary>
		public static void Step()
		{
			var list = SceneObjects().Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.enabled).ToList();
			// Unity also calls FixedUpdate and LateUpdate each frame and may call OnGUI several
			// times per frame; this stub calls neither of the first two and calls OnGUI once.
			foreach (var mb in list)
				if (!mb.started && Running(mb)) { mb.started = true; Call(mb, "Start"); }
			foreach (var mb in list)
				if (mb.started && Running(mb)) Call(mb, "Update");
			foreach (var mb in list)
				if (mb.started && Running(mb)) Call(mb, "OnGUI");
			FlushDestroy();
			if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadScene(s); }
			Input.EndFrame();
			Time.frameCount++;
			Time.time += Time.deltaTime;
		}
		static bool Running(MonoBehaviour mb) => !mb.destroyed && mb.go != null && !mb.go.destroyed && mb.enabled && mb.go.activeInHierarchy;

		/// <summary>Replaces every object not kept by DontDestroyOnLoad with the named scene.</summary>
		public static void LoadScene(string name)
		{
			foreach (var r in roots.ToList())
				if (!r.dontDestroy) DestroyNow(r, true);
			var before = new HashSet<GameObject>(roots);
			building++;
			try { SceneBuilder?.Invoke(name); }
			finally { building--; }
			loadedScene = name;
			foreach (var r in roots.ToList())
				if (!before.Contains(r)) AwakeTree(r);
		}

		// ---- destroy ----
		internal static void Destroy(Object o)
		{
			if (o is null || o.destroyed || pendingDestroy.Contains(o)) return;
			pendingDestroy.Add(o);
		}
		static void FlushDestroy()
		{
			while (pendingDestroy.Count > 0)
			{
				var list = pendingDestroy.ToList();
				pendingDestroy.Clear();
				foreach (var o in list)
				{
					if (o.destroyed) continue;
					// No OnDestroy is sent in this stub, unlike Unity. A Transform here is simply
					// marked destroyed, while Unity refuses to destroy one and logs an error.
					if (o is GameObject g) DestroyNow(g, true);
					else if (o is Component c && !(c is Transform))
					{
						if (c is MonoBehaviour mb && mb.awoken && mb.enabled && c.go != null && c.go.activeInHierarchy && c.go.inScene) Call(mb, "OnDisable");
						c.go?.components.Remove(c);
						c.destroyed = true;
					}
					else o.destroyed = true;
				}
			}
		}
		static void DestroyNow(GameObject g, bool messages)
		{
			if (messages && g.inScene && g.activeInHierarchy) DisableTree(g);
			var t = g.transform;
			if (t.m_parent != null) { t.m_parent.children.Remove(t); t.m_parent = null; }
			roots.Remove(g);
			foreach (var x in Tree(g).ToList())
			{
				x.destroyed = true;
				foreach (var c in x.components) c.destroyed = true;
			}
		}

		// ---- Instantiate ----
		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		internal static Object Clone(Object original)
		{
			if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			// An asset that is neither a GameObject nor a component, such as a Material, comes
			// back as the same object here, whereas Unity's Instantiate returns a new copy.
			if (src == null) return original;
			var map = new Dictionary<Object, Object>();
			building++;
			GameObject copy;
			try
			{
				copy = CloneTree(src, null, map);
				foreach (var pair in map.ToList())
					if (pair.Key is Component sc) CopyFields(sc, pair.Value, map, 0);
				copy.name = src.name + "(Clone)";
			}
			finally { building--; }
			if (building == 0 && copy.inScene && copy.activeInHierarchy) AwakeTree(copy);
			return map[original];
		}
		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			g.m_active = src.m_active;
			if (src.transform is RectTransform) MakeRect(g);
			if (parent != null) g.transform.SetParent(parent, false);
			map[src] = g;
			map[src.transform] = g.transform;
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType());
				g.Attach(nc);
				map[c] = nc;
			}
			foreach (var ch in src.transform.children.ToList()) CloneTree(ch.gameObject, g.transform, map);
			return g;
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
			return f.DeclaringType.Assembly == engineAssembly || f.IsPublic || f.IsDefined(typeof(SerializeField));
		}
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
		}
		static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case string _: return v;
				case Delegate _: return v;
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth), i);
					return na;
			}
			var t = v.GetType();
			if (t.IsValueType) return v;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) nl.Add(CloneValue(x, map, depth));
				return nl;
			}
			// Nested serializable classes are copied only six levels deep here; Unity's
			// serialization limit is ten.
			if (depth < 6 && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
			{
				object n;
				try { n = Activator.CreateInstance(t, true); } catch (MissingMethodException) { return v; }
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			// Any other reference, such as a Dictionary, is shared with the original here. Unity
			// does not serialize such fields, so its clone keeps the value its own initializer
			// gives.
			return v;
		}

		// ---- Resources ----
		internal static Object Prefab(string path)
		{
			var key = path.ToLowerInvariant();
			if (prefabCache.TryGetValue(key, out var o)) return o;
			o = PrefabProvider?.Invoke(key);
			if (o != null) prefabCache[key] = o;
			return o;
		}
	}
}
