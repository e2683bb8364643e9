using System.Collections.Generic;
using System.Linq;
using GameCore.Data;
using Xunit;

namespace GameCore.Tests
{
	/// <summary>
	/// Job 29: the end of a survivor's match, from the start program (layout in SurvivorMatch).
	/// </summary>
	public class RewardsTests
	{
		/// <summary>
		/// The whole match won (4 generators, escaped): the rewards list 4 × 100 + 300 = 700 XP, counted up on the
		/// screen, with "Забрать награду"; closing adds them (level 1 → 2 at 400, 300 carried over), shows the level-up
		/// panel, saves and goes back to character selection; a restart shows the saved level.
		/// </summary>
		[Fact]
		public void WonMatchRewardsLevelUpAndAreSaved()
		{
			using (GameProcess game = new GameProcess())
			{
				string[] screens = SurvivorMatch.Screens(game.Run(SurvivorMatch.WholeMatch().Concat(new[] { "click btnClose", "wait 1", "show", "quit" }).ToArray()));
				string restarted = game.Run("click playSurvivorButton", "show", "quit");

				string rewards = screens[9];
				Assert.Contains("label /UI Root/Camera/UIRewards/labelTitleSecond: Но все ваши друзья убиты\n", rewards);
				Assert.Contains("label /UI Root/Camera/UIRewards/labelReward: Починено генераторов: 4 x 100 Exp = +400 Exp\\n"
					+ "Вылечено игроков: 0 x 100 Exp = +0 Exp\\nПомощь в лечении игроков (%): 0 x 1 Exp = +0 Exp\\n"
					+ "Спасено игроков из круга: 0 x 100 Exp = +0 Exp\\nПомощь в спасении игроков из круга (%): 0 x 1 Exp = +0 Exp\\n"
					+ "Спасся сам: +300 Exp\\nCпаслось союзников: 0 x 100 Exp = +0 Exp\\n\n", rewards);
				Assert.Contains("label /UI Root/Camera/UIRewards/Rewards/Element/labelValue: x4\n", rewards);
				Assert.Contains("label /UI Root/Camera/UIRewards/rewardTV: 700\n", rewards);
				Assert.Contains("label /UI Root/Camera/UIRewards/btnClose/Label: Забрать награду\n", rewards);

				string closed = screens[10];
				Assert.StartsWith("panel UICharacterSelection\npanel UILevelUp\n", closed);
				Assert.Contains("label /UI Root/Camera/UILevelUp/characterSurvival/labelLevelNum: 2\n", closed);
				Assert.Contains("labelTitleText: [8d8d8b]Иван [-]2 уровень\n", closed);
				Assert.Contains("expValue: [EXP 300/500]\n", closed);
				StoragePlayerData_Character ivan = SavedGame.Read(game).dictionaryCharacters[0];
				Assert.Equal(2, ivan.level);
				Assert.Equal(300, ivan.exp);
				Assert.Contains("labelTitleText: [8d8d8b]Иван [-]2 уровень\n", restarted);
			}
		}

		/// <summary>
		/// A lost match: the player walks into the (idle) maniac, whose auto hit wounds then catches him; hanged, he
		/// dies after the level's time and the match ends with the maniac's laugh and "Вас убили"; nothing was earned, so
		/// the button says "Далее" and closing leaves level and XP as they were, with no level-up panel.
		/// </summary>
		[Fact]
		public void LostMatchEarnsNothing()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string>(SurvivorMatch.botsOff);
				commands.AddRange(SurvivorMatch.play);
				commands.AddRange(SurvivorMatch.Walk(1, 1, 112));
				commands.AddRange(new[] { "wait 6", "show", "wait 30", "show" });
				for (int i = 0; i < 14; i++)
					commands.AddRange(new[] { "wait 1", "show" });
				commands.AddRange(new[] { "click btnClose", "wait 1", "show", "quit" });
				string[] screens = SurvivorMatch.Screens(game.Run(commands.ToArray()));
				string end = string.Join("", screens.Skip(2).Take(14));
				string rewards = screens[15];
				string closed = screens[16];

				Assert.Matches(@"character Вы \(Survivor\): (Stunned|Hanged) at", screens[0]);
				Assert.Contains("character Вы (Survivor): Hanged at", screens[1]);
				Assert.Contains("character Вы (Survivor): Dead at", end);
				Assert.Contains("sound Laugh_Evil_00\n", end);
				Assert.Contains("label /UI Root/Camera/UIRewards/labelTitle: Вас убили \n", rewards);
				Assert.Contains("label /UI Root/Camera/UIRewards/labelTitleSecond: И все ваши друзья также убиты\n", rewards);
				Assert.Contains("Починено генераторов: 0 x 100 Exp = +0 Exp\\n", rewards);
				Assert.DoesNotContain("Спасся сам", rewards);
				Assert.Contains("label /UI Root/Camera/UIRewards/btnClose/Label: Далее\n", rewards);
				Assert.StartsWith("panel UICharacterSelection\n", closed);
				Assert.DoesNotContain("panel UILevelUp\n", closed);
				Assert.Contains("expValue: [EXP 0/400]\n", closed);
				StoragePlayerData_Character ivan = SavedGame.Read(game).dictionaryCharacters[0];
				Assert.Equal(1, ivan.level);
				Assert.Equal(0, ivan.exp);
			}
		}
	}
}
