// The host's part: what the Unity player does. Loads the first scene, runs frames in real time and
// reads typed commands from standard input in place of the touch screen.
using System;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string data = "PlayerData", scene = "Init";
		int? seed = null;
		var platform = RuntimePlatform.LinuxPlayer;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--data": data = args[i + 1]; break;
				case "--seed": seed = int.Parse(args[i + 1]); break;
				case "--platform": platform = Enum.Parse<RuntimePlatform>(args[i + 1]); break;
				case "--scene": scene = args[i + 1]; break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}
		Host.Start(data, scene, seed, platform);
		Host.Frames(120, true);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0) continue;
			Console.WriteLine("> " + line);
			Host.Run(line, Console.Out, true);
		}
		if (Engine.QuitRequested) Console.WriteLine("quit");
		return 0;
	}
}
