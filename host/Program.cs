// The start: does the engine's part. Runs the game-server stand-in on 127.0.0.1, loads the Game prefab
// into an empty scene and runs frames paced to real time, one command a line from standard input or --script FILE.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		// The server starts before anything else so that its BaseUrl exists. The URL is put into
		// UNITY_WWW_BASE before Engine.Load, so the variable is already set when the Game prefab
		// starts running.
		GameServer.Server server = new GameServer.Server();
		server.Printed += line => Console.WriteLine(line);
		server.Start();
		Environment.SetEnvironmentVariable("UNITY_WWW_BASE", server.BaseUrl);
		Engine.Logged += line => Console.WriteLine("log: " + line);
		Engine.Paced = true;
		Engine.Load("Game");

		// A script file is used only when there are at least two arguments and the first is
		// exactly "--script". A lone "--script" falls back to standard input.
		TextReader input = args.Length > 1 && args[0] == "--script" ? File.OpenText(args[1]) : Console.In;
		BlockingCollection<string> lines = new BlockingCollection<string>();
		// Input is read on its own background thread, so the main loop keeps stepping frames while
		// it waits. CompleteAdding at end of input is what lets lines.IsCompleted turn true once
		// the queue is drained.
		new Thread(() => {
			string l;
			while ((l = input.ReadLine()) != null)
				lines.Add(l);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		// The loop ends on a quit request, or when input has ended and every queued line has been
		// taken. With no line waiting, it advances one frame instead.
		while (!Engine.QuitRequested && !lines.IsCompleted) {
			string line;
			if (!lines.TryTake(out line)) {
				Engine.Step();
				continue;
			}
			// A bad line, such as missing words (index out of range) or a malformed number, prints
			// an error and the loop carries on.
			try {
				Run(line.Trim(), server);
			} catch (Exception e) {
				Console.WriteLine("error: " + e.Message);
			}
		}
		server.Stop();
		return 0;
	}

	static void Run(string line, GameServer.Server server)
	{
		// Blank lines and lines starting with # are skipped.
		if (line.Length == 0 || line.StartsWith("#"))
			return;
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// rest is the line after the command word. For "type name hello  world", w[1] is "name"
		// and the typed text is "hello  world", with its inner spacing kept.
		string rest = line.Substring(w[0].Length).Trim();
		switch (w[0]) {
		case "wait": Engine.Run(F(w[1])); break;
		case "show": Console.Write(Engine.Show(w.Length > 1 ? w[1] : null)); break;
		case "click": Report(Engine.Click(w[1]), line); break;
		case "type": Report(Engine.Type(w[1], rest.Substring(w[1].Length).Trim()), line); break;
		case "drag": Report(Engine.Drag(w[1], F(w[2]), F(w[3])), line); break;
		// The key name must match a KeyCode member exactly, and one frame is stepped so the key is
		// processed.
		case "key": Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Engine.Step(); break;
		case "scroll": Engine.Scroll(F(w[1])); Engine.Step(); break;
		case "pause": Engine.Pause(true); break;
		case "resume": Engine.Pause(false); break;
		// The line is split again into at most four pieces, so the message in the fourth keeps its
		// spaces.
		case "send": w = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries); Engine.Send(w[1], w[2], w.Length > 3 ? w[3] : null); break;
		case "load": Engine.Load(w[1], w.Length > 2 ? Engine.Find(w[2]).transform : null); break;
		case "server": Console.Write(server.Command(rest)); break;
		default: Console.WriteLine("unknown command: " + w[0]); break;
		}
	}

	/// <summary>
	/// Parsing uses the invariant culture, so "0.5" reads the same whatever the machine's locale.
	/// </summary>
	static float F(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static void Report(bool done, string line)
	{
		// Only a false result is reported, with the full command line.
		if (!done)
			Console.WriteLine("not found: " + line);
	}
}
