using System;
using System.IO;
using Host;
using Xunit;

namespace GameCore.Tests
{
	/// <summary>
	/// Tests that start the program share the engine's static state: they run one at a time, alone.
	/// Put [Collection("Game")] on every class that starts a HostSession.
	/// </summary>
	[CollectionDefinition("Game", DisableParallelization = true)]
	public class GameCollection
	{
	}

	[Collection("Game")]
	public class StartTests
	{
		/// <summary>
		/// Job 1: the start command, fed "show" then "quit", shows the main menu with the test build's
		/// version label and plays the menu music.
		/// </summary>
		[Fact]
		public void StartShowsMainMenuWithTestVersionAndMusic()
		{
			string data = Path.Combine(Path.GetTempPath(), "gamecore-start-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
			try
			{
				HostSession session = new HostSession();
				session.Start();

				string screen = session.Run("show");
				session.Run("quit");

				Assert.Contains("panel UIMainMenu\n", screen);
				Assert.Matches(@"label /UI Root/Camera/UIMainMenu/labelVersion: v 12\.05 \(TEST\)\n", screen);
				Assert.Matches(@"sound \S*Ambience_Hell_02 \(loop\)\n", screen);
				Assert.True(session.finished);
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
				if (Directory.Exists(data))
					Directory.Delete(data, true);
			}
		}
	}
}
