// The host: does the engine's part. Registers the scene builders, loads a scene, runs frames and feeds an input script.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main (string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// --serve <folder>: the game's web servers run in this process, serving that folder, at GAME_SERVERS' port if it names one.
		int serve = Array.IndexOf(args, "--serve");
		if (serve >= 0)
		{
			Uri at;
			int port = Uri.TryCreate(Environment.GetEnvironmentVariable("GAME_SERVERS"), UriKind.Absolute, out at) ? at.Port : 0;
			Environment.SetEnvironmentVariable("GAME_SERVERS", Servers.GameServers.Start(args[serve + 1], port));
			Console.WriteLine("servers: " + Environment.GetEnvironmentVariable("GAME_SERVERS"));
			args = args[..serve];
		}
		string scene = args.Length > 0 ? args[0] : "Intro";
		string[] script = args.Length > 1 ? File.ReadAllLines(args[1]) : new string[] { "wait 1200" };
		Start(scene);
		Run(script);
		Engine.Quit();
		// The servers are not closed: closing answers the requests still open with an empty success, while the
		// process's end cuts them, so a game still polling sees an error.
		return 0;
	}

	public static void Start (string scene)
	{
		Engine.Reset();
		Engine.RegisterScene("Intro", IntroScene.Build);
		Engine.RegisterScene("Game", GameScene.Build);
		Engine.RegisterScene("Settings", SettingsScene.Build);
		Engine.RegisterScene("Editor", EditorScene.Build);
		Engine.RegisterScene("About", AboutScene.Build);
		Engine.sceneLoaded = name => Console.WriteLine("scene: " + name);
		Engine.LoadScene(scene);
	}

	// While the game talks to another game (a lobby session or a peer connection), a frame takes no less time than
	// the real time it stands for (the game's own waits are that time times Time.timeScale), so both games' waits
	// mean the same time.
	public static void Frame ()
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		Engine.Frame();
		double rest = Engine.frameStep - clock.Elapsed.TotalSeconds;
		if ((GUIQuabetix.loggedin || Network.isServer || Network.isClient) && rest > 0)
			System.Threading.Thread.Sleep(TimeSpan.FromSeconds(rest));
	}

	// Runs the input script, one command a line; returns false at "quit".
	public static bool Run (string[] script)
	{
		foreach (string raw in script)
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			string[] w = line.Split(' ');
			string rest = line.Substring(w[0].Length).Trim();
			switch (w[0])
			{
				case "wait":
					for (int i = int.Parse(w[1]); i > 0; i--) Frame();
					break;
				// Another game on this machine answers in its own time: frames run until a control's text holds the text,
				// for 3600 frames at most (a minute of the games' time, however slow the machine).
				case "until":
					int frames = 3600;
					while (!GUI.lastPass.Exists(c => c.text.Contains(rest)) && frames-- > 0) Frame();
					if (frames < 0) Console.WriteLine("until: no " + rest);
					break;
				// "click #N <text>": the N-th of the controls showing that text.
				case "click":
					if (w.Length > 1 && w[1].StartsWith("#")) GUI.Click(rest.Substring(w[1].Length).Trim(), int.Parse(w[1].Substring(1)));
					else GUI.Click(rest);
					break;
				case "type": GUI.Type(rest); break;
				case "axis": Input.SetAxis(string.Join(" ", w, 1, w.Length - 2), float.Parse(w[w.Length - 1])); break;
				case "button": Input.SetHeld("button:" + string.Join(" ", w, 1, w.Length - 2), w[w.Length - 1] == "down"); break;
				case "key": Input.SetHeld("key:" + Input.KeyName(string.Join(" ", w, 1, w.Length - 2)), w[w.Length - 1] == "down"); break;
				case "mouse":
					Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0f);
					Input.SetHeld("key:mouse 0", w[3] == "down");
					break;
				case "move":
					GameObject go = GameObject.Find(w[1]);
					if (go == null) Console.WriteLine("move: no object " + w[1]);
					else go.transform.position = new Vector3(float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4]));
					break;
				case "gui":
					foreach (GUI.Control c in GUI.lastPass) Console.WriteLine("gui: " + c);
					break;
				case "quit": return false;
				default: Console.WriteLine("unknown command: " + line); break;
			}
		}
		return true;
	}
}
