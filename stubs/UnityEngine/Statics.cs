// Stand-in for the Unity engine (not rebuilt): engine statics, resources, prefs and the web request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { English = 10, Japanese = 22, Unknown = 42 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Mouse0 = 323 }
	public enum EventType { MouseDown = 0, MouseUp = 1, Repaint = 7, Layout = 8 }

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { public MultilineAttribute() { } }

	public class Event
	{
		public EventType type = EventType.Repaint;
		/// <summary>
		/// Always the one Repaint event, never null, unlike Unity, where Event.current changes with
		/// each OnGUI event.
		/// </summary>
		public static Event current { get; } = new Event();
	}

	public static class Time
	{
		/// <summary>
		/// A fixed step from targetFrameRate, or 1/60 when it is unset, unlike Unity, which
		/// measures the last frame's real time.
		/// </summary>
		public static float deltaTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 640 by 960 in this stub, unlike Unity, which reports the real screen.
		/// </summary>
		public static int width => 640;
		public static int height => 960;
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Log(message?.ToString() ?? "Null");
		public static void LogWarning(object message) => Engine.Log(message?.ToString() ?? "Null");
		/// <summary>
		/// Warnings and errors go to the same log as plain messages, unlike Unity, which marks
		/// their type.
		/// </summary>
		public static void LogError(object message) => Engine.Log(message?.ToString() ?? "Null");
	}

	/// <summary>Mouse and keys, fed by the host; Down/Up hold for the whole frame they happen in.</summary>
	public static class Input
	{
		static bool held, down, up;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; private set; }

		public static void SetMouse(float x, float y, bool pressed)
		{
			mousePosition = new Vector3(x, y, 0);
			if (pressed && !held) down = true;
			if (!pressed && held) up = true;
			held = pressed;
		}
		public static void HoldKey(KeyCode k) => keys.Add(k);
		internal static void EndFrame() { down = up = false; keys.Clear(); }
		internal static void Clear() { held = false; EndFrame(); mousePosition = Vector3.zero; }

		/// <summary>
		/// Only button 0 answers here; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown(int b) => b == 0 && down;
		public static bool GetMouseButtonUp(int b) => b == 0 && up;
		public static bool GetMouseButton(int b) => b == 0 && held;
		public static bool GetKey(KeyCode k) => keys.Contains(k);
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static RuntimePlatform platform => Engine.Platform;
		public static SystemLanguage systemLanguage => Engine.Language;
		public static NetworkReachability internetReachability => Engine.Reachability;
		public static string persistentDataPath => Dir("persistent");
		public static string temporaryCachePath => Dir("cache");
		public static string loadedLevelName => Engine.loadedScene;
		static string Dir(string sub)
		{
			var d = Path.GetFullPath(Path.Combine(Engine.DataDir, sub));
			Directory.CreateDirectory(d);
			return d;
		}
		public static void LoadLevel(string name) { Engine.pendingScene = name; }
		/// <summary>
		/// Only logs the address, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) => Engine.Log("OpenURL " + url);
		public static void Quit() { Engine.QuitRequested = true; }
	}

	/// <summary>Text tables from the output's Resources folder; prefabs from the host; blank art and sound.</summary>
	public static class Resources
	{
		static Dictionary<string, string> files;
		static readonly Dictionary<string, Object> blanks = new Dictionary<string, Object>();

		static string TextFile(string path)
		{
			if (files == null)
			{
				var root = Path.Combine(AppContext.BaseDirectory, "Resources");
				files = Directory.Exists(root)
					? Directory.GetFiles(root, "*", SearchOption.AllDirectories).ToDictionary(
						f => Path.ChangeExtension(Path.GetRelativePath(root, f), null).Replace('\\', '/').ToLowerInvariant(), f => f)
					: new Dictionary<string, string>();
			}
			return files.TryGetValue(path.ToLowerInvariant(), out var file) ? file : null;
		}

		public static Object Load(string path)
		{
			var p = Engine.Prefab(path);
			if (p != null) return p;
			var f = TextFile(path);
			if (f != null) return new TextAsset(File.ReadAllText(f)) { name = path };
			// A missing path gives a blank Sprite or AudioClip here, unlike Unity, which returns
			// null.
			return Blank(path, path.StartsWith("sound/", StringComparison.OrdinalIgnoreCase) ? typeof(AudioClip) : typeof(Sprite));
		}
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(Sprite) || typeof(T) == typeof(AudioClip)) return (T)Blank(path, typeof(T));
			return Load(path) as T;
		}
		/// <summary>A sliced sheet: 64 blank sprites named path_0, path_1, ...</summary>
		public static T[] LoadAll<T>(string path) where T : Object
			=> Enumerable.Range(0, 64).Select(i => Load<T>(path + "_" + i)).ToArray();

		static Object Blank(string path, Type t)
		{
			var key = t.Name + ":" + path.ToLowerInvariant();
			if (!blanks.TryGetValue(key, out var o))
			{
				o = (Object)Activator.CreateInstance(t);
				o.name = path;
				blanks[key] = o;
			}
			return o;
		}
	}

	/// <summary>Kept on disk in DataDir/prefs.json, written at every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> data;
		static string FilePath => Path.Combine(Engine.DataDir, "prefs.json");
		static Dictionary<string, string> D
		{
			get
			{
				if (data == null)
					data = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				return data;
			}
		}
		internal static void Reload() { data = null; }
		public static void SetString(string key, string value) { D[key] = value; Save(); }
		public static string GetString(string key, string def = "") => D.TryGetValue(key, out var v) ? v : def;
		public static void SetInt(string key, int value) => SetString(key, value.ToString());
		public static int GetInt(string key, int def = 0) => D.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : def;
		public static bool HasKey(string key) => D.ContainsKey(key);
		public static void DeleteKey(string key) { D.Remove(key); Save(); }
		public static void DeleteAll() { D.Clear(); Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Engine.DataDir);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(D));
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
	}

	/// <summary>A real HTTP request (HttpClient honours http_proxy), polled through isDone.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		readonly Task<(string text, string error)> task;

		public WWW(string url) { task = Run(() => client.GetAsync(url)); }
		public WWW(string url, WWWForm form)
		{
			task = Run(() => client.PostAsync(url, new FormUrlEncodedContent(form.fields)));
		}
		static async Task<(string, string)> Run(Func<Task<HttpResponseMessage>> send)
		{
			try
			{
				using var res = await send();
				var body = await res.Content.ReadAsStringAsync();
				return res.IsSuccessStatusCode ? (body, null) : (body, ((int)res.StatusCode) + " " + res.ReasonPhrase);
			}
			catch (Exception e) { return ("", e.Message); }
		}
		public bool isDone => task.IsCompleted;
		public string error => isDone ? task.Result.error : null;
		public string text => isDone ? task.Result.text : "";
		public void Dispose() { }
	}
}
