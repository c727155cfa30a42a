// The host's part: starts the engine stand-in with the scene and prefab table, runs frames and
// carries out the typed commands (see the README).
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives a session from text: Start sets up and loads a scene, Frames advances it, and Run turns
/// one command line into a call, press, field edit, tap or key, finding components by type name
/// through reflection.
/// </summary>
public static class Host
{
	/// <summary>
	/// Reset comes first and LoadScene last, so the platform, the scene and prefab builders and the
	/// seed are all in place before the scene is built; with no seed, InitState is not called here.
	/// </summary>
	public static void Start(string dataDir, string scene = "Init", int? seed = null, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		Engine.Reset(dataDir);
		Engine.Platform = platform;
		Engine.SceneBuilder = Table.BuildScene;
		Engine.PrefabProvider = Table.Prefab;
		if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
		Engine.LoadScene(scene);
	}

	/// <summary>Runs n frames; in real time each frame lasts 1/targetFrameRate.</summary>
	public static void Frames(int n, bool realTime)
	{
		// due is the summed game time of the frames stepped so far, measured against wall-clock
		// time, so a slow frame is made up by shorter sleeps later; at 60 fps, after three frames
		// due is 0.05 s, and if 0.02 s have passed the loop sleeps 0.03 s.
		var sw = Stopwatch.StartNew();
		double due = 0;
		for (int i = 0; i < n && !Engine.QuitRequested; i++)
		{
			Engine.Step();
			if (!realTime) continue;
			due += Time.deltaTime;
			var wait = due - sw.Elapsed.TotalSeconds;
			if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
		}
	}

	/// <summary>Carries out one command, then runs 60 frames.</summary>
	public static void Run(string line, TextWriter output, bool realTime = false)
	{
		// At most two parts: "tap 100 200" gives rest "100 200"; a blank line gives an empty
		// array, and p[0] then throws IndexOutOfRangeException, which the filter below reports.
		var p = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		var rest = p.Length > 1 ? p[1].Trim() : "";
		try
		{
			switch (p[0])
			{
				case "click": Click(rest); break;
				case "press": Press(rest); break;
				case "set": Set(rest); break;
				case "tap":
					// Mouse down for one frame, then up; fewer than two numbers throws
					// IndexOutOfRangeException.
					var xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(float.Parse).ToArray();
					Input.SetMouse(xy[0], xy[1], true);
					Frames(1, realTime);
					Input.SetMouse(xy[0], xy[1], false);
					break;
				case "key":
					Input.HoldKey(Enum.Parse<KeyCode>(rest));
					Frames(1, realTime);
					break;
				case "wait": Frames(int.Parse(rest), realTime); break;
				case "show": Show(output); break;
				default: output.WriteLine("unknown command: " + p[0]); return;
			}
		}
		catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidOperationException || e is IndexOutOfRangeException)
		{
			output.WriteLine("error: " + e.Message);
			return;
		}
		// Runs after every successful command, including wait and show, so "wait 10" advances 70
		// frames.
		Frames(60, realTime);
	}

	/// <summary>
	/// The name is tried first as a full type name in GameData's assembly, then as a simple name
	/// against every type in UnityEngine.Object's assembly.
	/// </summary>
	static Type FindType(string name)
		=> typeof(GameData).Assembly.GetType(name) ?? typeof(UnityEngine.Object).Assembly.GetTypes().FirstOrDefault(t => t.Name == name)
			?? throw new ArgumentException("no type " + name);

	/// <summary>The newest active component of the type, on the named object if one is given.</summary>
	public static Component Newest(string spec)
	{
		string objName = null;
		// "Canvas/BattleCtr" splits at the last slash into object "Canvas" and type "BattleCtr";
		// the object part is compared with GameObject.name, not a path.
		int slash = spec.LastIndexOf('/');
		if (slash >= 0) { objName = spec.Substring(0, slash); spec = spec.Substring(slash + 1); }
		var type = FindType(spec);
		// Keeps components on active objects, and only enabled ones for Behaviours, then takes the
		// highest instance ID.
		return Engine.SceneObjects().Where(g => g.activeInHierarchy && (objName == null || g.name == objName))
			.Select(g => g.GetComponent(type)).Where(c => c != null && (!(c is Behaviour b) || b.enabled))
			.OrderByDescending(c => c.GetInstanceID()).FirstOrDefault()
			?? throw new InvalidOperationException("no active " + spec + (objName != null ? " on " + objName : ""));
	}

	static void Click(string rest)
	{
		// "BattleCtr.attack 2" gives target "BattleCtr", method "attack" and argument "2"; with no
		// dot, Substring(0, -1) throws ArgumentOutOfRangeException, which Run reports.
		var p = rest.Split(' ', 2);
		int dot = p[0].LastIndexOf('.');
		var target = Newest(p[0].Substring(0, dot));
		var name = p[0].Substring(dot + 1);
		// With an argument, one-parameter overloads are searched and an int one is preferred;
		// without, only parameterless ones.
		var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.Where(x => x.Name == name && x.GetParameters().Length == (p.Length > 1 ? 1 : 0))
			.OrderBy(x => p.Length > 1 && x.GetParameters()[0].ParameterType == typeof(int) ? 0 : 1).FirstOrDefault()
			?? throw new ArgumentException("no method " + p[0]);
		object[] args = null;
		if (p.Length > 1)
		{
			var pt = m.GetParameters()[0].ParameterType;
			// A GameObject argument is looked up by name, falling back to the target's own object.
			if (pt == typeof(int)) args = new object[] { int.Parse(p[1]) };
			else if (pt == typeof(GameObject)) args = new object[] { GameObject.Find(p[1]) ?? target.gameObject };
			else args = new object[] { p[1] };
		}
		// A throw inside the called method goes to Engine.Errors and standard error, not to
		// output, and Run still runs its 60 frames.
		try { m.Invoke(target, args); }
		catch (TargetInvocationException e)
		{
			Engine.Errors.Add(e.InnerException);
			Console.Error.WriteLine("error: " + e.InnerException);
		}
	}

	/// <summary>"name": the last active button of that name; "name n": the n-th (from 1, in hierarchy order).</summary>
	static void Press(string spec)
	{
		var p = spec.Split(' ', 2);
		var all = Engine.SceneObjects().Where(g => g.name == p[0] && g.activeInHierarchy)
			.Select(g => g.GetComponent<Button>()).Where(x => x != null).ToList();
		// "OK 2" takes the second active Button named OK in SceneObjects order, "OK" the last; 0
		// or a count past the end gives null and throws.
		var b = (p.Length > 1 ? all.ElementAtOrDefault(int.Parse(p[1]) - 1) : all.LastOrDefault())
			?? throw new InvalidOperationException("no active button " + spec);
		b.Press();
	}

	static void Set(string rest)
	{
		var p = rest.Split(' ', 2);
		int dot = p[0].LastIndexOf('.');
		var target = Newest(p[0].Substring(0, dot));
		var f = target.GetType().GetField(p[0].Substring(dot + 1)) ?? throw new ArgumentException("no field " + p[0]);
		var value = p.Length > 1 ? p[1] : "";
		// Dispatches on the field's current value, not its declared type, so a null field reaches
		// the default case; slider values such as "0.5" are read with the invariant culture.
		switch (f.GetValue(target))
		{
			case InputField i: i.text = value; break;
			case Toggle t: t.isOn = bool.Parse(value); break;
			case Slider s: s.value = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
			default: throw new ArgumentException(p[0] + " is not an InputField, Toggle or Slider");
		}
	}

	public static string PathOf(GameObject g)
		=> g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

	/// <summary>Each active text and input text, then each shown sprite, as "path = value".</summary>
	public static void Show(TextWriter output)
	{
		// Per object, up to four lines in the order text, input, image, sprite renderer; an input
		// field is printed even when empty, as "[]", and whether or not it is enabled.
		foreach (var g in Engine.SceneObjects().Where(g => g.activeInHierarchy))
		{
			var t = g.GetComponent<Text>();
			if (t != null && t.enabled && t.text.Length > 0) output.WriteLine(PathOf(g) + " = " + t.text.Replace("\n", "\\n"));
			var i = g.GetComponent<InputField>();
			if (i != null) output.WriteLine(PathOf(g) + " = [" + i.text + "]");
			var im = g.GetComponent<Image>();
			if (im != null && im.enabled && im.sprite != null) output.WriteLine(PathOf(g) + " = " + im.sprite.name);
			var sr = g.GetComponent<SpriteRenderer>();
			if (sr != null && sr.enabled && sr.sprite != null) output.WriteLine(PathOf(g) + " = " + sr.sprite.name);
		}
	}
}
