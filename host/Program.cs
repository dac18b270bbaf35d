using System;

namespace Host
{
	/// <summary>
	/// The start: builds the first scene and reads one command a line from standard input.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			Options options;
			try { options = Options.Parse(args); }
			catch (ArgumentException e)
			{
				Console.Error.WriteLine(e.Message);
				Console.Error.WriteLine("usage: Host [--server URL] [--demo] [--single] [--public] [--touch] [--google] [--prefs FILE]");
				return 2;
			}
			GameHost host = GameHost.Start(options);
			Console.WriteLine(host.Drain());
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit") break;
				Console.WriteLine(host.Execute(line));
			}
			host.Stop();
			return 0;
		}
	}
}
