using System.Collections.Generic;
using System.Linq;
using GameCore.Data;
using UnityEngine;
using Xunit;

namespace GameCore.Tests
{
	/// <summary>
	/// UIRewards at the end of a survivor's match, from the start program (layout in SurvivorMatch); the won match ends
	/// SurvivorTests.RepairFourGeneratorsEscapeAndTakeTheRewards.
	/// </summary>
	public class RewardsTests
	{
		/// <summary>
		/// A lost match: the player walks into the (idle) maniac, whose auto hit wounds then catches him; hanged, he
		/// dies after the level's time and the match ends with the maniac's laugh and "Вас убили"; nothing was earned, so
		/// the button says "Далее" and closing leaves level and XP as they were, with no level-up panel. A second match
		/// in a row (the maniac's, ended at once with F) lists only its own rewards.
		/// </summary>
		[Fact]
		public void LostMatchEarnsNothing()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string>(SurvivorMatch.botsOff);
				commands.AddRange(SurvivorMatch.play);
				commands.AddRange(SurvivorMatch.Walk(1, 1, 112));
				commands.AddRange(new[] { "wait 36" });
				commands.AddRange(Commands.Every(1, 14));
				commands.AddRange(new[] { "click btnClose", "wait 1", "show" });
				commands.AddRange(new[] { "click btnBack", "click playManiacButton", "click btnStartGame", "wait 16", "key F", "wait 6", "show", "quit" });
				string[] screens = Commands.Shows(game.Run(commands.ToArray()));
				string end = string.Join("", screens.Take(14));
				string rewards = screens[13];
				string closed = screens[14];

				Assert.Contains("sound Laugh_Evil_00\n", end);
				Assert.Contains("label /UI Root/Camera/UIRewards/labelTitle: Вас убили \n", rewards);
				Assert.Contains("label /UI Root/Camera/UIRewards/labelTitleSecond: И все ваши друзья также убиты\n", rewards);
				Assert.Contains("Починено генераторов: 0 x 100 Exp = +0 Exp\\n", rewards);
				Assert.DoesNotContain("Спасся сам", rewards);
				Assert.Contains("label /UI Root/Camera/UIRewards/btnClose/Label: Далее\n", rewards);
				Assert.StartsWith("panel UICharacterSelection\n", closed);
				Assert.DoesNotContain("panel UILevelUp\n", closed);
				Assert.Contains("expValue: [EXP 0/400]\n", closed);
				Assert.Contains("labelReward: Ранено игроков: ", screens[15]);
				Assert.DoesNotContain("Починено генераторов", screens[15]);
				StoragePlayerData_Character ivan = SavedGame.Read(game).dictionaryCharacters[0];
				Assert.Equal(1, ivan.level);
				Assert.Equal(0, ivan.exp);
			}
		}
	}

	/// <summary>
	/// The rewards screen's counter, in-process.
	/// </summary>
	[Collection("Game")]
	public class RewardsCounterTests
	{
		/// <summary>
		/// TweenValue.Begin: the label's number runs up to the value within the duration.
		/// </summary>
		[Fact]
		public void BeginRunsTheLabelsNumberToTheValue()
		{
			EngineLoop.Reset();
			UILabel counter = new GameObject("rewardTV").AddComponent<UILabel>();
			TweenValue.Begin(counter.gameObject, 1f, 700);
			EngineLoop.Run(0.5f);
			string halfway = counter.text;
			EngineLoop.Run(1f);

			Assert.InRange(int.Parse(halfway), 1, 699);
			Assert.Equal("700", counter.text);
		}
	}
}
