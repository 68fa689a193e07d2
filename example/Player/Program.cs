// The start: a console program that does the Unity host's part. It registers the scenes,
// loads scene 0, runs frames at about 30 a second in real time and reads commands, one a line,
// from the console or a pipe.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".catgame-prefs.json");
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
				else if (args[i] == "--help") { Console.WriteLine("Player [--prefs FILE]\n" + Host.Help); return 0; }
			}
			var lines = new BlockingCollection<string>();
			new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null) lines.Add(line);
				lines.Add("quit");
			}) { IsBackground = true }.Start();

			var host = new Host();
			host.Start(prefs);
			Console.WriteLine("Player started; prefs in " + prefs + ". Type help for the commands.");
			var clock = Stopwatch.StartNew();
			double last = 0, waitUntil = 0;
			while (!host.Quitting)
			{
				double now = clock.Elapsed.TotalSeconds;
				host.Frame((float)Math.Min(now - last, 0.1));
				last = now;
				while (now >= waitUntil && lines.TryTake(out var line))
				{
					var output = host.Execute(line, out var wait);
					if (output != null) Console.WriteLine(output);
					waitUntil = clock.Elapsed.TotalSeconds + wait;
					if (host.Quitting) break;
				}
				var sleep = Host.FrameTime - (clock.Elapsed.TotalSeconds - now);
				if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
			}
			return 0;
		}
	}
}
