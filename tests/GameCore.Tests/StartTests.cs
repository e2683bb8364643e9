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

	public class StartTests
	{
		/// <summary>
		/// StateMachine.Awake: the start command, fed "show" then "quit", shows the main menu with the test build's
		/// version label and plays the menu music.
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
			}
		}
	}
}
