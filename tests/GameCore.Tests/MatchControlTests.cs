using System.Collections.Generic;
using Xunit;

namespace GameCore.Tests
{
	/// <summary>
	/// Spectating, leaving a match, the debug keys and the force-repair admin button.
	/// </summary>
	public class MatchControlTests
	{
		/// <summary>
		/// CameraController.NextPlayer and UIMap's camera button: the camera button turns the old top-down view into
		/// the new one that follows the player, and back. A survivor (bots off, so the maniac bot stands still) walks
		/// into the maniac, is caught and hanged. The switch button does nothing while he lives; once he is dead,
		/// before the match closes, it shows another survivor ("Вы наблюдаете за игроком X").
		/// </summary>
		[Fact]
		public void CameraButtonAndDeadSurvivorWatchesAnother()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string>(SurvivorMatch.botsOff);
				commands.AddRange(new[] { "click playSurvivorButton", "click btnStartGame", "wait 12", "click btnSwitch", "wait 0.2", "show" });
				commands.AddRange(new[] { "click btnCamera", "wait 0.2", "show", "click btnCamera", "wait 0.2", "show" });
				commands.AddRange(new[] { "stick 1 1", "wait 28.2", "stick 0 0", "wait 38" });
				for (int i = 0; i < 10; i++)
					commands.AddRange(new[] { "click btnSwitch", "wait 0.5", "show" });
				commands.Add("quit");
				string[] shows = Commands.Shows(game.Run(commands.ToArray()));

				Assert.Contains("view OldContainer\n", shows[0]);
				Assert.Contains("view NewContainer\n", shows[1]);
				Assert.Contains("view OldContainer\n", shows[2]);
				Assert.DoesNotContain("Вы наблюдаете", shows[0]);
				Assert.Matches(@"labelStateLine: Вы наблюдаете за игроком \S+\n", string.Join("", shows, 3, shows.Length - 3));
			}
		}

		/// <summary>
		/// UIMap's exit button leaves the match for the main menu, with no rewards and the level gone; the item the
		/// survivor had equipped is lost from the saved profile.
		/// </summary>
		[Fact]
		public void ExitLeavesWithoutRewardsAndLosesEquippedItems()
		{
			using (GameProcess game = new GameProcess())
			{
				string[] shows = Commands.Shows(game.Run(
					"click playSurvivorButton",
					"click btnAdminAdditem",
					"drag Items/Grid/InventoryElement_0/ItemElement(Clone)/Ico Items/ItemAnchor_0",
					"click btnStartGame",
					"wait 12",
					"show",
					"click btnExit",
					"wait 6",
					"show",
					"quit"));

				Assert.Contains("Items/slot0/ItemButton(Clone)/button: ", shows[0]);
				Assert.StartsWith("panel UIMainMenu\n", shows[1]);
				Assert.DoesNotContain("UIRewards", shows[1]);
				Assert.DoesNotContain("character ", shows[1]);
				Assert.All(SavedGame.Read(game).dictionaryCharacters[0].itemSlots, Assert.Null);
				Assert.All(SavedGame.Read(game).inventoryItem, Assert.Null);
			}
		}

		/// <summary>
		/// The debug keys W and C (GeneratorController.Update, Level.Update): W repairs every generator (the exits
		/// open); C hangs the survivor bots where they stand, and when they have died the match ends.
		/// </summary>
		[Fact]
		public void KeysWRepairAllAndCHangsTheBots()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string>(SurvivorMatch.botsOff);
				commands.AddRange(ManiacTests.playManiac);
				commands.AddRange(new[] { "key W", "wait 1", "show", "key C", "wait 1", "show", "wait 42", "show", "quit" });
				string[] shows = Commands.Shows(game.Run(commands.ToArray()));

				Assert.Contains("labelGlobalMessage: [A9F688FF]Генератор починен\n", shows[0]);
				Assert.Contains("exitsOpenedMessage/Label: Выходы открыты\n", shows[0]);
				Assert.DoesNotContain("(Survivor): Hanged", shows[0]);
				Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(shows[1], @"\(Survivor\): Hanged at").Count);
				Assert.Contains("panel UIRewards\n", shows[2]);
				Assert.Contains("Убито игроков: 4 x 100 Exp", shows[2]);
			}
		}

		/// <summary>
		/// The force-repair admin button (UIMapTopLine) and F: the button repairs every generator as W does; F hangs the
		/// player's own maniac, which ends the match (no maniac left standing), with the title the rewards code
		/// gives a maniac when no survivor escaped.
		/// </summary>
		[Fact]
		public void ForceRepairButtonAndKeyFHangsTheOwnManiac()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string>(SurvivorMatch.botsOff);
				commands.AddRange(ManiacTests.playManiac);
				commands.AddRange(new[] { "click btnFinishForce", "wait 1", "show", "key F", "wait 0.5", "show", "wait 5", "show", "quit" });
				string[] shows = Commands.Shows(game.Run(commands.ToArray()));

				Assert.Contains("exitsOpenedMessage/Label: Выходы открыты\n", shows[0]);
				Assert.Contains("Вы (Maniac): Hanged at", shows[1]);
				Assert.Contains("panel UIRewards\n", shows[2]);
				Assert.Contains("labelTitle: Вы убили всех!\n", shows[2]);
			}
		}
	}
}
