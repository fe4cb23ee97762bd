// Stand-in for the Project Heist game server: the command line, dotnet run --project stubs/GameServer -- PORT [STATEFILE].
using System;
using System.Threading;

public static class GameServerProgram
{
	public static void Main (string[] args)
	{
		if (args.Length < 1) {
			Console.WriteLine ("usage: GameServer PORT [STATEFILE]");
			return;
		}
		int port = int.Parse (args [0]);
		GameServer server = new GameServer (port, args.Length > 1 ? args [1] : null);
		server.Start ();
		Console.WriteLine ("GameServer listening on ws://127.0.0.1:" + port + "/");
		Thread.Sleep (Timeout.Infinite);
	}
}
