using Host;
using UnityEngine;
using Xunit;

// The engine stand-in is one per process, as Unity is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Starts the game as the console does, with prefs in memory and the log kept.</summary>
	static class Play
	{
		public static GameHost Start(Options o = null)
		{
			o = o ?? new Options();
			o.Quiet = true;
			o.Prefs = null;
			return GameHost.Start(o);
		}

		/// <summary>Runs frames until the scene is loaded, for at most the given game time.</summary>
		public static bool Until(System.Func<bool> done, float seconds)
		{
			for (int i = 0; i < seconds / Player.FrameTime; i++)
			{
				if (done()) return true;
				Player.Step();
			}
			return done();
		}

		public static void NoErrors() { Assert.Empty(Player.Errors); }
	}
}
