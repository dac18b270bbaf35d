// Stand-in for the game's web server, written for running and testing the game here.
// Usage: GameServer PORT [--rounds FILE] [--no-contest] [--next-game-error N] [--marketing "id#url#text#button#percent#show"] [--messages FILE]
// Standard input: "command NAME BOARD PARAM" queues a studio command (BOARD/PARAM "-" for empty), "quit" ends.
using System;
using System.Globalization;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Server server = new Server();
			int port = -1;
			try
			{
				for (int i = 0; i < args.Length; i++)
				{
					switch (args[i])
					{
						case "--rounds": server.RoundsFile = args[++i]; break;
						case "--no-contest": server.NoContest = true; break;
						case "--next-game-error": server.NextGameErrors = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
						case "--marketing": server.Marketing = args[++i]; break;
						case "--messages": server.MessagesFile = args[++i]; break;
						default: port = int.Parse(args[i], CultureInfo.InvariantCulture); break;
					}
				}
			}
			catch (Exception)
			{
				port = -1;
			}
			if (port < 0 || port > 65535)
			{
				Console.Error.WriteLine("usage: GameServer PORT [--rounds FILE] [--no-contest] [--next-game-error N] [--marketing \"id#url#text#button#percent#show\"] [--messages FILE]");
				return 2;
			}

			try
			{
				server.Start(port);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer: " + e.Message);
				return 1;
			}
			Console.WriteLine("GameServer listening on http://127.0.0.1:" + server.Port + "/");
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] p = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
				if (p.Length == 0)
				{
					continue;
				}
				if (p[0] == "quit")
				{
					server.Stop();
					return 0;
				}
				if (p[0] == "command" && p.Length >= 2)
				{
					server.QueueCommand(p[1], p.Length > 2 ? p[2] : "-", p.Length > 3 ? p[3] : "-");
				}
				else
				{
					Console.WriteLine("commands: command NAME BOARD PARAM | quit");
				}
			}
			// Input closed (e.g. started in the background): keep serving until killed.
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
