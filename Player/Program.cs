// dotnet run --project Player -- ws://127.0.0.1:PORT
// Starts the game on that server and reads commands, one a line, typed or piped.
using System;
using System.Collections.Concurrent;
using System.Threading;

public static class Program
{
	public static void Main(string[] args)
	{
		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null)
				lines.Add(line);
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();
		Player.Start(args.Length > 0 ? args[0] : "ws://127.0.0.1:7000");
		while (!lines.IsCompleted) {
			string command;
			while (lines.TryTake(out command)) {
				try {
					if (!Player.Execute(command))
						Environment.Exit(0);
				} catch (Exception e) {
					Console.WriteLine("cannot " + command + ": " + e.Message);
				}
			}
			Player.Frame();
			Thread.Sleep(16);
		}
		Environment.Exit(0);
	}
}
