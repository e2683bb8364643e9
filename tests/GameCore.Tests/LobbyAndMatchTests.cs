using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace GameCore.Tests
{
	/// <summary>
	/// Commands of a survivor's match from the start program, on the Bunker layout of host/BunkerScene.cs: the survivors
	/// start a step around (-40, -40), a chest lies 2.5 to 4.5 units west of them, the first generator at (-40, -31),
	/// the next ones at (-28, -20), (-20, 10) and (-5, 30), the north exit at (-25, 48) beyond its gate at z = 41. Walls
	/// close the level at ±50 and on both sides of the gate; walls, gates, closed doors, generators and chests stop a walk,
	/// so a walk into a corner (or a generator) ends in the same place from each start.
	/// </summary>
	static class SurvivorMatch
	{
		/// <summary>
		/// The bots setting off (held in memory only): the bots and the maniac keep still, so the match goes the same way each time.
		/// </summary>
		public static readonly string[] botsOff = { "click settingsButton", "click btnControlBots", "click closeSaveButton" };

		/// <summary>
		/// From the main menu through the lobby (filled and counted down within 14 s in test builds) into the match.
		/// </summary>
		public static readonly string[] play = { "click playSurvivorButton", "click btnStartGame", "wait 16" };

		/// <summary>
		/// The first ability button on screen (buttons of targets out of reach are hidden).
		/// </summary>
		public const string abilityButton = "click anchor/AbilityButton(Clone)/container/button";

		/// <summary>
		/// Pushes the stick along (x, y) for the time it takes to cover distance units at the survivor's speed (4), for
		/// each (x, y, distance) given in turn.
		/// </summary>
		public static string[] Walk(params float[] legs)
		{
			List<string> commands = new List<string>();
			for (int i = 0; i < legs.Length; i += 3)
			{
				float x = legs[i], y = legs[i + 1];
				float length = (float)System.Math.Sqrt(x * x + y * y);
				commands.AddRange(new[] { "stick " + Commands.Number(x / length) + " " + Commands.Number(y / length), "wait " + Commands.Number(legs[i + 2] / 4f), "stick 0 0" });
			}
			return commands.ToArray();
		}

		/// <summary>
		/// Into the level's south-west corner, from each start.
		/// </summary>
		public static readonly float[] toCorner = { -1, -1, 20 };

		/// <summary>
		/// With the bots off: from the south-west corner east and north into each of the four generators by stick, its
		/// button, 40 s of repair (a show after each repair), then 10 s for the gate to open, the stick west and north
		/// through it to the exit and a show on the rewards screen.
		/// </summary>
		public static string[] WholeMatch()
		{
			List<string> commands = new List<string>();
			commands.AddRange(botsOff);
			commands.AddRange(play);
			float[][] legs = { toCorner.Concat(new float[] { 1, 0, 9.5f, 0, 1, 20 }).ToArray(), new float[] { 1, 0, 11, 0, 1, 12 },
				new float[] { 1, 0, 7.5f, 0, 1, 31 }, new float[] { 1, 0, 14.5f, 0, 1, 21 } };
			foreach (float[] leg in legs)
			{
				commands.AddRange(Walk(leg));
				commands.AddRange(new[] { "show", abilityButton, "wait 41", "show" });
			}
			commands.Add("wait 10");
			commands.AddRange(Walk(-1, 0, 20, 0, 1, 18));
			commands.AddRange(new[] { "show", "wait 6", "show" });
			return commands.ToArray();
		}

		/// <summary>
		/// Where the local survivor stands, as show prints it ("-40.0 -39.0").
		/// </summary>
		public static float[] Position(string screen)
		{
			Match m = Regex.Match(screen, @"character Вы \(Survivor\): \w+ at (\S+) (\S+)\n");
			Assert.True(m.Success, screen);
			return new[] { float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) };
		}
	}

	public class LobbyAndMatchTests
	{
		/// <summary>
		/// UILobby: the start button saves and opens the lobby with "Вы" among the cards; bots join over time and the
		/// counter "Игроков в очереди: n из 5" climbs to 5, a card showing nothing until its player has joined; only
		/// then does the countdown show, 2, 1, 0 (test build) with heartbeats, and the match starts by itself. Watched
		/// frame by frame.
		/// </summary>
		[Fact]
		public void LobbyFillsCountsDownAndStartsTheMatch()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string> { "click playSurvivorButton", "click btnStartGame", "show" };
				commands.AddRange(Commands.Every(1f / 30f, 480));
				string[] screens = Commands.Shows(game.Run(commands.ToArray()));

				Assert.Contains("panel UILobby\n", screens[0]);
				Assert.Matches(@"label /UI Root/Camera/UILobby/playerSurvivals\d/labelPlayerName: Вы\n", screens[0]);
				Assert.True(File.Exists(SavedGame.PathOf(game)));
				List<int> counts = new List<int>();
				List<string> timer = new List<string>();
				int cards = 0;
				foreach (string screen in screens.TakeWhile(s => s.Contains("panel UILobby\n")))
				{
					int count = int.Parse(Regex.Match(screen, @"labelCounter: Игроков в очереди: (\d) из 5\n").Groups[1].Value);
					counts.Add(count);
					cards = Regex.Matches(screen, @"playerSurvivals\d/labelPlayerName: ").Count;
					Assert.True(cards <= count, screen);
					Match t = Regex.Match(screen, @"objTimerAnchor/labelTimer: (\d)\n");
					Assert.True(count == 5 || !t.Success, screen);
					if (t.Success && (timer.Count == 0 || timer[timer.Count - 1] != t.Groups[1].Value))
						timer.Add(t.Groups[1].Value);
				}
				Assert.True(counts[0] < 5);
				Assert.Equal(counts.OrderBy(c => c), counts);
				Assert.Equal(5, counts[counts.Count - 1]);
				Assert.Equal(4, cards);
				Assert.Equal(new[] { "2", "1", "0" }, timer);
				Assert.Contains(screens, s => s.Contains("sound heartbeat\n"));
				Assert.Contains("panel UIMap\n", screens[screens.Length - 1]);
			}
		}

		/// <summary>
		/// StateMachine.LoadGameScene and Level.StartLevel: after the countdown the loading screen of "Бункер", then
		/// the map screen with the side's prepare text, the generator counter 4, five generators and ten closed chests
		/// placed, the local player and four others (one of them the maniac) and the match music.
		/// </summary>
		[Fact]
		public void MatchLoadsTheLevelWithPlayersGeneratorsAndChests()
		{
			using (GameProcess game = new GameProcess())
			{
				string[] survivor = Commands.Shows(game.Run(new[] { "click playSurvivorButton", "click btnStartGame" }.Concat(Commands.Every(0.5f, 32)).ToArray()));

				Assert.Contains(survivor, s => s.Contains("panel UILoadingScreen\n") && s.Contains("labelLevelname: [b]Бункер\n"));
				Assert.Contains(survivor, s => s.Contains("label /UI Root/Camera/UIMap/panelPrepare/labelPrepare: Прячься! Найди выход!\n"));
				string first = survivor.First(s => s.StartsWith("panel UIMap\n"));
				Assert.Contains("label /UI Root/Camera/UIMap/generators/counter: 4\n", first);
				Assert.Equal(5, Regex.Matches(first, @"^generator \S+ \S+: 0%$", RegexOptions.Multiline).Count);
				Assert.Equal(10, Regex.Matches(first, @"^chest \S+ \S+: closed$", RegexOptions.Multiline).Count);
				Assert.Equal(4, Regex.Matches(first, @"^character \S+ \(Survivor\): Normal at", RegexOptions.Multiline).Count);
				Assert.Single(Regex.Matches(first, @"^character \S+ \(Maniac\): Normal at", RegexOptions.Multiline));
				Assert.Contains("character Вы (Survivor)", first);
				// the match music follows the prepare text
				Assert.Contains("sound Ambience_MonstersBelly_00 (loop)\n", survivor.First(s => s.StartsWith("panel UIMap\n") && !s.Contains("labelPrepare")));
			}
		}

		/// <summary>
		/// MoveController: with the joystick (the default) the stick walks the player the way it is pushed (from the
		/// south-west corner, turning east and north by turns goes as far each way: a sharp turn slows either way); with touch
		/// control chosen in the settings (kept for the next start) there is no stick and a tap right of the screen's
		/// middle walks the player east.
		/// </summary>
		[Fact]
		public void StickAndTapMoveThePlayer()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> stick = new List<string>(SurvivorMatch.botsOff);
				stick.AddRange(SurvivorMatch.play);
				stick.AddRange(new[] { "show", "stick 1 0", "wait 2", "stick 0 0", "wait 1", "show", "stick 0 1", "wait 1", "stick 0 0", "wait 1", "show" });
				stick.AddRange(SurvivorMatch.Walk(-1, -1, 40).Concat(new[] { "show" }));
				for (int i = 0; i < 4; i++)
					stick.AddRange(new[] { "stick 1 0", "wait 0.5", "stick 0 1", "wait 0.5" });
				stick.AddRange(new[] { "stick 0 0", "show", "quit" });
				string[] joystick = Commands.Shows(game.Run(stick.ToArray()));
				game.Run("click settingsButton", "click btnControlJoyStick", "click closeSaveButton", "quit");
				List<string> tap = new List<string>(SurvivorMatch.botsOff);
				tap.AddRange(SurvivorMatch.play);
				tap.AddRange(new[] { "show", "stick 1 0", "tap 1200 360", "wait 4", "show", "quit" });
				string touchOutput = game.Run(tap.ToArray());
				string[] touch = Commands.Shows(touchOutput);

				float[] start = SurvivorMatch.Position(joystick[0]);
				float[] east = SurvivorMatch.Position(joystick[1]);
				float[] north = SurvivorMatch.Position(joystick[2]);
				Assert.InRange(east[0] - start[0], 7f, 9f);
				Assert.InRange(east[1] - start[1], -1f, 1f);
				Assert.InRange(north[1] - east[1], 3.5f, 5f);
				Assert.InRange(north[0] - east[0], -1f, 1f);
				// from the corner, turns to the east and turns to the north slow the player alike
				float[] corner = SurvivorMatch.Position(joystick[3]);
				float[] zigzag = SurvivorMatch.Position(joystick[4]);
				Assert.InRange(zigzag[0] - corner[0] - (zigzag[1] - corner[1]), -0.25f, 0.25f);

				Assert.Contains("no joystick on screen\n", touchOutput);
				float[] before = SurvivorMatch.Position(touch[0]);
				float[] after = SurvivorMatch.Position(touch[1]);
				Assert.InRange(after[0] - before[0], 3f, 9f);
				Assert.InRange(after[1] - before[1], -1.5f, 1.5f);
			}
		}
	}
}
