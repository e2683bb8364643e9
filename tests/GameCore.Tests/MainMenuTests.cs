using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace GameCore.Tests
{
	/// <summary>
	/// The main menu's buttons, the tooltip bubble and the music, through the start program.
	/// </summary>
	public class MainMenuTests
	{
		internal const string menu = "/UI Root/Camera/UIMainMenu/";
		const string bubble = "label /UI Root/Tooltip/anchor/bubble/text: ";

		/// <summary>
		/// UIMainMenu's exit button ends the program; the commands typed after it are not run.
		/// </summary>
		[Fact]
		public void ExitButtonEndsTheProgram()
		{
			using (GameProcess game = new GameProcess())
			{
				string screen = game.Run("click " + menu + "exitButton", "show", "quit");

				Assert.EndsWith("application quit\n", screen);
				Assert.DoesNotContain("panel ", screen);
			}
		}

		/// <summary>
		/// UIMainMenu.SetButtonEnableStatus: the locks over "play with friends" and "join a clan" give the error sound
		/// and their level message; nothing opens and nothing is saved. The bubble shows its text for its time (2 s)
		/// and then goes.
		/// </summary>
		[Fact]
		public void FriendsAndClanLocksShowTheirLevelMessageForItsTime()
		{
			using (GameProcess game = new GameProcess())
			{
				string[] screens = Commands.Shows(game.Run(
					"click " + menu + "playWithFriendsButtonFrame/Lock", "show",
					"click " + menu + "joinClanButtonFrame/Lock", "wait 1.5", "show", "wait 0.6", "show", "quit"));

				Assert.Contains(bubble + "Чтобы играть с друзьями требуется 25 уровень\n", screens[0]);
				Assert.Contains("sound departure_notification\n", screens[0]);
				Assert.Contains(bubble + "Чтобы вступить в клан требуется 30 уровень\n", screens[1]);
				Assert.Equal("panel UIMainMenu\n", Regex.Match(screens[1], "(panel .*\n)+").Value);
				Assert.DoesNotContain("bubble", screens[2]);
				Assert.False(File.Exists(SavedGame.PathOf(game)));
			}
		}

		/// <summary>
		/// CharactersStorage.ForceRewriteSaveFile: with a level gained and saved, the menu's reset button says so and
		/// rewrites the save file with defaults: the next start shows the character at level 1 again.
		/// </summary>
		[Fact]
		public void ResetSaveFileRewritesTheSaveWithDefaults()
		{
			using (GameProcess game = new GameProcess())
			{
				string file = SavedGame.PathOf(game);
				game.Run("click " + menu + "playSurvivorButton", "click btnAdminLevelUp", "click btnBack", "quit");
				byte[] saved = File.ReadAllBytes(file);
				string reset = game.Run("click " + menu + "btnResetSaveFile", "show", "quit");
				string after = game.Run("click " + menu + "playSurvivorButton", "show", "quit");

				Assert.Contains(bubble + "Файл сохранения сброшен\n", reset);
				Assert.NotEqual(saved, File.ReadAllBytes(file));
				Assert.Contains("/Frames/Frame/labelLevel: 1\n", after);
				Assert.Contains("/labelTitleText: [8d8d8b]Иван [-]1 уровень\n", after);
			}
		}

		/// <summary>
		/// AudioManager.PlayBackground: the menu music plays in the menu and character selection, the battle music in a
		/// match (and not the menu's), the menu's again after leaving the match.
		/// </summary>
		[Fact]
		public void MusicFollowsTheState()
		{
			using (GameProcess game = new GameProcess())
			{
				string[] screens = Commands.Shows(game.Run(
					"click " + menu + "playSurvivorButton", "wait 2", "show",
					"click btnStartGame", "wait 25", "show",
					"click /UI Root/Camera/UIMap/btnExit", "wait 5", "show", "quit"));

				Assert.Contains("panel UICharacterSelection\n", screens[0]);
				Assert.Matches(@"sound \S*Ambience_Hell_02 \(loop\)\n", screens[0]);
				Assert.Contains("panel UIMap\n", screens[1]);
				Assert.Matches(@"sound \S*Ambience_MonstersBelly_00 \(loop\)\n", screens[1]);
				Assert.DoesNotContain("Ambience_Hell_02", screens[1]);
				Assert.Contains("panel UIMainMenu\n", screens[2]);
				Assert.Matches(@"sound \S*Ambience_Hell_02 \(loop\)\n", screens[2]);
				Assert.DoesNotContain("Ambience_MonstersBelly_00", screens[2]);
			}
		}
	}
}
