using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GameCore.Common;
using GameCore.Data;
using GameCore.Data.Config;
using GameCore.Server.Game;
using GameCore.Server.Game.Actions;
using GameCore.UI.Rewards;
using UnityEngine;
using Xunit;

namespace GameCore.Tests
{
	/// <summary>
	/// A match played as the maniac from the start program, on the Bunker layout of
	/// host/BunkerScene.cs (the maniac starts at (40, 40), the survivors a step around (-40, -40)).
	/// </summary>
	public class ManiacTests
	{
		/// <summary>
		/// From the main menu into a match as the maniac (the lobby fills and counts down in test builds).
		/// </summary>
		public static readonly string[] playManiac = { "click playManiacButton", "click btnStartGame", "wait 12" };

		/// <summary>
		/// DamageAction and the whole match: the maniac walks into the survivors and his auto hit wounds (Adrenaline, then
		/// Wounded) and catches them (Stunned); each is hanged at a gallows ("Маньяк поймал X") and dies after the
		/// level's deathTime; with all four dead the match ends in the rewards "Вы убили всех!", whose XP the close
		/// button adds to the maniac's saved profile.
		/// </summary>
		[Fact]
		public void ManiacCatchesHangsAndKillsEveryoneThenTakesTheRewards()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string>();
				commands.AddRange(SurvivorMatch.botsOff);
				commands.AddRange(playManiac);
				commands.AddRange(new[] { "stick -1 -1", "wait 25" });
				commands.AddRange(Commands.Every(0.5f, 4));
				commands.Add("stick 0 0");
				commands.AddRange(Commands.Every(0.5f, 30));
				commands.AddRange(new[] { "wait 10", "show", "wait 44", "show", "click btnClose", "quit" });
				string[] shows = Commands.Shows(game.Run(commands.ToArray()));
				string caught = string.Join("", shows, 0, 34);

				Assert.Matches(@"character \S+ \(Survivor\): Adrenaline at", caught);
				Assert.Matches(@"character \S+ \(Survivor\): Stunned at", caught);
				Assert.Matches(@"label /UI Root/Dialogs/labelGlobalMessage: \[F43D3DFF\]Маньяк поймал \S+\n", caught);
				Assert.Equal(4, Regex.Matches(shows[34], @"\(Survivor\): Hanged at").Count);
				string end = shows[35];
				Assert.Contains("panel UIRewards\n", end);
				Assert.Contains("labelTitle: Вы убили всех!\n", end);
				Assert.Contains("labelReward: Ранено игроков: 4 x 100 Exp = +400 Exp\\nПоймано игроков: 4 x 100 Exp = +400 Exp\\n"
					+ "Убито игроков: 4 x 100 Exp = +400 Exp\\nВсе пойманы: +200 Exp\\n\n", end);
				Assert.Equal(3, SavedGame.Read(game).dictionaryCharacters[100].level);
				Assert.Equal(500, SavedGame.Read(game).dictionaryCharacters[100].exp);
			}
		}

		/// <summary>
		/// BreakDoor: the match starts with the maniac's prepare text; near a door the maniac gets its "Выломать"
		/// button; each click walks him there and hits it for 0.2 of its hp; the sixth hit (five leave a rounding
		/// crumb) knocks it off and the button goes.
		/// </summary>
		[Fact]
		public void ManiacBreaksADoorDown()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string>();
				commands.AddRange(SurvivorMatch.botsOff);
				commands.AddRange(new[] { "click playManiacButton", "click btnStartGame" });
				commands.AddRange(Commands.Every(0.5f, 24));
				// to the door at (10, 25)
				commands.AddRange(new[] { "stick -0.894 -0.447", "wait 7", "stick 0 0", "wait 0.5", "show" });
				for (int i = 0; i < 6; i++)
					commands.AddRange(new[] { SurvivorMatch.abilityButton, "wait 1.1", "show", "wait 1.9" });
				commands.Add("quit");
				string[] screens = Commands.Shows(game.Run(commands.ToArray()));
				string[] shows = screens.Skip(24).ToArray();

				Assert.Contains(screens.Take(24), s => s.Contains("label /UI Root/Camera/UIMap/panelPrepare/labelPrepare: Убей всех жертв!\n"));
				Assert.Matches(Button("BreakDoor"), shows[0]);
				Assert.Matches(Sound("pvp_attack"), shows[1]);
				Assert.Matches(Button("BreakDoor"), shows[5]);
				Assert.DoesNotMatch(Button("BreakDoor"), shows[6]);
				Assert.Matches(Sound("pvp_attack"), shows[6]);
			}
		}

		/// <summary>
		/// The maniac's skills: the admin level-up gives the points; the chainsaw (Безумие), the cleaver (Любимый
		/// тесак) and the map (Звериное чутьё) learned with their parent skills and put in the three slots become the
		/// match's skill buttons. The cleaver with no survivor in range says so, in range it is thrown; the chainsaw
		/// makes the next hit catch at once (no Adrenaline).
		/// </summary>
		[Fact]
		public void ManiacUsesTheSkillsPutInHisSlots()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string>();
				commands.AddRange(SurvivorMatch.botsOff);
				commands.Add("click playManiacButton");
				commands.AddRange(Enumerable.Repeat("click btnAdminLevelUp", 7));
				// Упорство, Костолом, Безумие; Мощный удар, Любимый тесак; Ярость, Звериное чутьё
				foreach (int skill in new[] { 1, 4, 7, 2, 5, 0, 3 })
					commands.AddRange(Commands.Learn(100, skill));
				commands.AddRange(new[]
				{
					"drag Skills/Tree/100/Skill7/SkillFramePrefab/Ico Skills/SkillAnchor_0",
					"drag Skills/Tree/100/Skill5/SkillFramePrefab/Ico Skills/SkillAnchor_1",
					"drag Skills/Tree/100/Skill3/SkillFramePrefab/Ico Skills/SkillAnchor_2",
					"click btnStartGame", "wait 12",
					"click " + Skill(0), "wait 0.5", "show",
					"click " + Skill(1), "wait 0.5",
					// about 7 units short of the survivors: the cleaver reaches, the hit does not
					"stick -1 -1", "wait 24", "stick 0 0", "wait 0.3",
					"click " + Skill(0), "wait 1", "show", "wait 2",
					"click " + Skill(2), "wait 1.2",
					"stick -1 -1", "wait 1.5", "stick 0 0", "show", "quit",
				});
				string[] shows = Commands.Shows(game.Run(commands.ToArray()));

				Assert.Contains("Skills/slot0/SkillButton(Clone)/button: ", shows[0]);
				Assert.Contains("Skills/slot1/SkillButton(Clone)/button: ", shows[0]);
				Assert.Contains("Skills/slot2/SkillButton(Clone)/button: ", shows[0]);
				Assert.Contains("labelInfoLine: [A5A5A5FF]Сейчас это умение использовать нельзя\n", shows[0]);
				Assert.Matches(Sound("Stab_Knife_01"), shows[1]);
				Assert.Matches(@"character \S+ \(Survivor\): Stunned at", shows[2]);
				Assert.DoesNotContain("Adrenaline", shows[2]);
			}
		}

		/// <summary>
		/// BreakGenerator and DestroyGenerator: with bots on, the survivors repair the generator beside them, then
		/// start the next one and run from the coming maniac. His "Сломать" button (a quarter a hit) takes their
		/// part-done repair back to nothing; with the Разрушитель skill in a slot, "Разрушить" hit five times undoes
		/// the repaired one: "Маньяк сломал один из генераторов" and the counter goes back up.
		/// </summary>
		[Fact]
		public void ManiacBreaksAndDestroysGenerators()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string> { "click playManiacButton" };
				commands.AddRange(Enumerable.Repeat("click btnAdminLevelUp", 3));
				// Ярость, Звериное чутьё, Разрушитель
				foreach (int skill in new[] { 0, 3, 6 })
					commands.AddRange(Commands.Learn(100, skill));
				commands.Add("drag Skills/Tree/100/Skill6/SkillFramePrefab/Ico Skills/SkillAnchor_0");
				commands.AddRange(new[] { "click btnStartGame", "wait 12" });
				// to the generator at (-28, -20), then south round it and on to the repaired one at (-40, -31)
				commands.AddRange(new[] { "stick -0.748 -0.664", "wait 20.5", "stick 0 0", "wait 0.3", "show", SurvivorMatch.abilityButton, "wait 3", SurvivorMatch.abilityButton, "wait 3", "show" });
				commands.AddRange(new[] { "stick 0 -1", "wait 0.4", "stick -0.834 -0.552", "wait 3", "stick 0 0", "wait 0.3", "show" });
				for (int i = 0; i < 5; i++)
					commands.AddRange(new[] { SurvivorMatch.abilityButton, "wait 3" });
				commands.AddRange(new[] { "show", "quit" });
				string[] shows = Commands.Shows(game.Run(commands.ToArray()));

				Assert.Contains("generators/counter: 3\n", shows[0]);
				Assert.Matches(Button("BreakGenerator"), shows[0]);
				Assert.DoesNotMatch(Button("BreakGenerator"), shows[1]);
				Assert.Matches(Button("DestroyGenerator"), shows[2]);
				Assert.Contains("labelGlobalMessage: [F43D3DFF]Маньяк сломал один из генераторов\n", shows[3]);
				Assert.Contains("generators/counter: 4\n", shows[3]);
			}
		}

		/// <summary>
		/// An ability button over a map object, by its icon.
		/// </summary>
		public static string Button(string ability)
		{
			return @"button .*/AbilityButton\(Clone\)(\[\d+\])?/container/button: \S*" + ability + "\n";
		}

		public static string Sound(string clip)
		{
			return @"sound \S*" + clip + @"( \(loop\))?\n";
		}

		static string Skill(int slot)
		{
			return "Skills/slot" + slot + "/SkillButton(Clone)/button";
		}
	}

	/// <summary>
	/// The damage rules the maniac's hits rest on, in-process on the idle level of SurvivorTests.Stage.
	/// </summary>
	[Collection("Game")]
	public class ManiacRulesTests
	{
		/// <summary>
		/// DamageAction: a hit on Normal counts a wound and gives Adrenaline for its state's duration, then Wounded; a
		/// hit on Wounded or Adrenaline counts a catch and stuns, death progress starting at 0 on the first catch and
		/// at 1/3 on the second; Adrenaline running out does not undo a catch made during it.
		/// </summary>
		[Fact]
		public void HitsWoundThenCatchesWithDeathProgressByCatches()
		{
			Level level = SurvivorTests.Stage(SurvivorTests.Survivor());
			PlayerObject survivor = SurvivorTests.Survivor();
			SurvivorTests.Character(level, survivor);
			ActionManager manager = new GameObject("StateMachine").AddComponent<ActionManager>();
			GameObject config = SurvivorTests.Inactive("LevelData");
			GameLogic.levelData = config.AddComponent<LevelData>();
			GameLogic.levelData.states = config.AddComponent<StatesList>();
			StateConfig adrenaline = config.AddComponent<StateConfig>();
			adrenaline.duration = 2f;
			GameLogic.levelData.states.states = new Dictionary<int, StateConfig> { { (int)PlayerState.Adrenaline, adrenaline } };
			UIRewards.maniakHitCount = 0;
			UIRewards.maniakCatchCount = 0;

			manager.StartCoroutine(DamageAction.Process(survivor, false));
			Assert.Equal(PlayerState.Adrenaline, survivor.state.state.value);
			Assert.Equal(1, UIRewards.maniakHitCount);
			EngineLoop.Run(2.1f);
			Assert.Equal(PlayerState.Wounded, survivor.state.state.value);
			manager.StartCoroutine(DamageAction.Process(survivor, false));
			Assert.Equal(PlayerState.Stunned, survivor.state.state.value);
			Assert.Equal(0f, survivor.deathProgress.value);
			Assert.Equal(1, UIRewards.maniakCatchCount);

			// healed, hit and caught again while in Adrenaline
			survivor.state.state.value = PlayerState.Normal;
			manager.StartCoroutine(DamageAction.Process(survivor, false));
			EngineLoop.Run(0.5f);
			manager.StartCoroutine(DamageAction.Process(survivor, false));
			Assert.Equal(PlayerState.Stunned, survivor.state.state.value);
			Assert.Equal(1f / 3f, survivor.deathProgress.value, 4);
			Assert.Equal(2, UIRewards.maniakHitCount);
			Assert.Equal(2, UIRewards.maniakCatchCount);
			EngineLoop.Run(2f);
			Assert.Equal(PlayerState.Stunned, survivor.state.state.value);
			// the stunned survivors' hanging (after 3 s) is left to the match tests
			EngineLoop.Reset();
		}
	}
}
