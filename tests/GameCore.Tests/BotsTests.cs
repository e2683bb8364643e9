using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace GameCore.Tests
{
	/// <summary>
	/// AIController: with the bots setting on (the default) the bots play either side by themselves; fear and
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
				commands.AddRange(Commands.Every(5, 36));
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
		/// AIHealAction and AINeedHealAction: the player is a maniac who drives the fleeing survivor bots into the
		/// south-west corner, hits one once (Adrenaline, then Wounded) and walks away: its teammates heal it (Normal)
		/// and nobody is caught.
		/// </summary>
		[Fact]
		public void SurvivorBotsHealTheOneTheManiacWounds()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string>(ManiacTests.playManiac);
				// round the chest by the west wall, down to the corner, a stop there, and away
				commands.AddRange(new[] { "stick -0.748 -0.664", "wait 25", "stick -1 0", "wait 3", "stick 0 -1", "wait 3.3", "stick 0 0", "wait 0.8", "stick 0.414 0.91" });
				commands.AddRange(Commands.Every(4, 10));
				commands.Add("quit");
				string[] shows = Commands.Shows(game.Run(commands.ToArray()));

				int wounded = Array.FindIndex(shows, show => show.Contains(" (Survivor): Wounded at"));
				Assert.True(wounded >= 0, string.Join("", shows));
				string name = Regex.Match(shows[wounded], @"character (\S+) \(Survivor\): Wounded at").Groups[1].Value;
				Assert.Contains("character " + name + " (Survivor): Normal at", shows[shows.Length - 1]);
				Assert.DoesNotMatch(@"\(Survivor\): (Stunned|Hanged)", string.Join("", shows));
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
