// Test helpers: a fresh start of the game as a new process would have it, frames without waiting,
// polling for network replies, and one in-process game server on loopback for the online tests.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
	static readonly string offlineProxy = "http://127.0.0.1:" + FreePort();
	static string serverUrl;

	static Harness()
	{
		Engine.PrintLogs = false;
		// The game's fixed server address is reached through the proxy setting, as in the README.
		HttpClient.DefaultProxy = new DynamicProxy();
	}

	class DynamicProxy : IWebProxy
	{
		public ICredentials Credentials { get; set; }
		public Uri GetProxy(Uri destination) => new Uri(online ? serverUrl : offlineProxy);
		public bool IsBypassed(Uri host) => false;
	}
	static bool online;

	// The game's statics as first loaded (a type initializer cannot be run again on .NET), restored at each Boot.
	static readonly (FieldInfo f, object v)[] statics = typeof(GameData).Assembly.GetTypes().Concat(typeof(iPhone).Assembly.GetTypes())
		.Where(t => !t.ContainsGenericParameters)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => (f, f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null))).ToArray();

	static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int p = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return p;
	}

	/// <summary>Starts the server stand-in once for the run; later calls reuse it.</summary>
	public static string Server()
	{
		if (serverUrl != null) return serverUrl;
		var url = "http://127.0.0.1:" + FreePort();
		var entry = typeof(GameServer.Store).Assembly.EntryPoint;
		new Thread(() => entry.Invoke(null, new object[] { new[] { "--urls", url } })) { IsBackground = true }.Start();
		using var probe = new HttpClient(new HttpClientHandler { UseProxy = false });
		for (int i = 0; i < 100; i++)
		{
			try { probe.GetAsync(url + "/admin/state").Wait(); serverUrl = url; return url; }
			catch (AggregateException) { Thread.Sleep(100); }
		}
		throw new InvalidOperationException("server did not start");
	}

	public static string NewDir() => Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

	/// <summary>Starts the game as a new process would: the game's statics anew, the scene loaded.</summary>
	public static void Boot(string dir, bool withServer = false, string scene = "Init", RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
	{
		online = withServer;
		if (withServer) Server();
		foreach (var (f, v) in statics) f.SetValue(null, v is Array a ? a.Clone() : v);
		Host.Start(dir, scene, 1, platform);
	}

	public static void Frames(int n) => Host.Frames(n, false);

	/// <summary>Runs frames until the condition holds; network replies arrive in real time.</summary>
	public static bool Until(Func<bool> done, int maxFrames = 3000)
	{
		// Frames, and at least 30 s of real time for a cold server's first replies.
		var clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; i < maxFrames || clock.Elapsed.TotalSeconds < 30; i++)
		{
			if (done()) return true;
			Engine.Step();
			if (i % 10 == 9) Thread.Sleep(2);
		}
		return done();
	}

	public static void Cmd(string line)
	{
		var w = new StringWriter();
		Host.Run(line, w);
		Assert.DoesNotContain("error:", w.ToString());
	}

	public static string Show()
	{
		var w = new StringWriter();
		Host.Show(w);
		return w.ToString();
	}

	public static GameData Gd => Table.FindGameData();

	public static T Newest<T>() where T : Component => (T)Host.Newest(typeof(T).Name);
}
