using System;
using GameCore.Data;
using Host;
using Xunit;

namespace GameCore.Tests
{
	/// <summary>
	/// Tests that touch the engine's static state in this process run one at a time, alone:
	/// put [Collection("Game")] on their classes.
	/// </summary>
	[CollectionDefinition("Game", DisableParallelization = true)]
	public class GameCollection
	{
	}

	[Collection("Game")]
	public class StartTests
	{
		/// <summary>
		/// StateMachine.Awake: the start command, fed "show" then "quit", shows the main menu with the test build's
		/// version label and plays the menu music; the start has the game read its config (Config/config) itself.
		/// </summary>
		[Fact]
		public void StartShowsMainMenuWithTestVersionAndMusic()
		{
			using (GameProcess game = new GameProcess())
			{
				string screen = game.Run("show", "quit");

				Assert.Contains("panel UIMainMenu\n", screen);
				Assert.Matches(@"label /UI Root/Camera/UIMainMenu/labelVersion: v 12\.05 \(TEST\)\n", screen);
				Assert.Matches(@"sound \S*Ambience_Hell_02 \(loop\)\n", screen);

				// the same start in this process, with the config not read yet
				CharactersStorage.isInited = false;
				CharactersStorage.Characters = null;
				Environment.SetEnvironmentVariable("GAME_DATA_PATH", game.dataPath);
				try
				{
					new HostSession().Start();
					Assert.Equal("Иван", CharactersStorage.Characters[0].name);
				}
				finally
				{
					Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
				}
			}
		}
	}
}
