using System.Collections.Generic;
using Xunit;

namespace GameCore.Tests
{
	/// <summary>
	/// Jobs 25 and 26: with the bots setting on (the default) the bots play either side by themselves; fear and
	/// screams drive the survivor's heartbeat and the maniac's minimap marks.
	/// </summary>
	public class BotsTests
	{
		/// <summary>
		/// The player is a maniac who keeps still: the survivor bots repair the generators (the maniac's minimap
		/// marks "X чинит генератор"), the exits open, they all escape and the match ends "Вы упустили всех".
		/// </summary>
		[Fact]
		public void SurvivorBotsRepairAndEscapeFromAStillManiac()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string>(ManiacTests.playManiac);
				commands.Add("wait 2");
				commands.AddRange(Commands.Every(5, 30));
				commands.Add("quit");
				string output = game.Run(commands.ToArray());

				Assert.Matches(@"Minimap/mark\d/text: \S+ чинит генератор\n", output);
				Assert.Contains("labelGlobalMessage: [A9F688FF]Генератор починен\n", output);
				Assert.Contains("exitsOpenedMessage/Label: Выходы открыты\n", output);
				Assert.Matches(@"character \S+ \(Survivor\): Escaped at", output);
				Assert.Contains("labelTitle: Вы упустили всех\n", output);
				Assert.DoesNotContain("(Survivor): Hanged", output);
			}
		}

		/// <summary>
		/// The player is a survivor who keeps still: as the maniac bot comes nearer his fear rises and the
		/// heartbeat plays; the bot hunts the survivors down ("Маньяк поймал X").
		/// </summary>
		[Fact]
		public void ManiacBotHuntsWhileTheHeartbeatRises()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string> { "click playSurvivorButton", "click btnStartGame", "wait 12", "show" };
				commands.AddRange(Commands.Every(1, 60));
				commands.Add("quit");
				string[] shows = Commands.Shows(game.Run(commands.ToArray()));
				string all = string.Join("", shows);

				Assert.DoesNotMatch(ManiacTests.Sound("heartbeat"), shows[0]);
				Assert.Matches(ManiacTests.Sound("heartbeat"), all);
				Assert.Matches(@"labelGlobalMessage: \[F43D3DFF\]Маньяк поймал ", all);
				Assert.Matches(@"character \S+ \(Maniac\): Normal at", shows[0]);
			}
		}
	}
}
