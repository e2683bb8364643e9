using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GameCore.Common.Game;
using GameCore.Common.Game.Abilities;
using GameCore.Common.Game.Items;
using GameCore.Common.Game.Skills;
using GameCore.Data;
using GameCore.Server.Game;
using GameCore.UI.Map;
using GameCore.UI.Prefab;
using Host;
using UnityEngine;
using Xunit;

namespace GameCore.Tests
{
	/// <summary>
	/// A survivor's match from the start program (layout in SurvivorMatch), and the rules they rest on.
	/// </summary>
	[Collection("Game")]
	public class SurvivorTests
	{
		/// <summary>
		/// Repair and EscapeAction: by each generator its "Repair" button shows; clicked, the player repairs it in 40 s
		/// ("Генератор починен", the counter drops); after the fourth the exits open; walking to the north exit
		/// escapes, the win jingle plays and the rewards say "Вы спаслись!". UIRewards, the match won: the rewards list
		/// 4 × 100 + 300 = 700 XP, counted up on the screen, with "Забрать награду"; closing adds them (level 1 → 2 at
		/// 400, 300 carried over), shows the level-up panel, saves and goes back to character selection; a restart
		/// shows the saved level.
		/// </summary>
		[Fact]
		public void RepairFourGeneratorsEscapeAndTakeTheRewards()
		{
			using (GameProcess game = new GameProcess())
			{
				string[] screens = Commands.Shows(game.Run(SurvivorMatch.WholeMatch().Concat(new[] { "click btnClose", "wait 1", "show", "quit" }).ToArray()));
				string restarted = game.Run("click playSurvivorButton", "show", "quit");

				for (int i = 0; i < 4; i++)
				{
					Assert.Matches(@"button /UI Root/Camera/UIMap/anchor/AbilityButton\(Clone\)\[\d+\]/container/button: \S*Repair\n", screens[2 * i]);
					Assert.Contains("label /UI Root/Camera/UIMap/generators/counter: " + (4 - i) + "\n", screens[2 * i]);
					Assert.Equal(i + 1, Regex.Matches(screens[2 * i + 1], @"^generator \S+ \S+: 100%$", RegexOptions.Multiline).Count);
				}
				Assert.Contains("label /UI Root/Dialogs/labelGlobalMessage: [A9F688FF]Генератор починен\n", screens[1]);
				Assert.Contains("label /UI Root/Camera/UIMap/generators/counter: 3\n", screens[1]);
				Assert.Contains("label /UI Root/Camera/UIMap/exitsOpenedMessage/Label: Выходы открыты\n", screens[7]);
				Assert.DoesNotContain("generators/counter", screens[7]);
				Assert.Contains("character Вы (Survivor): Escaped at", screens[8]);
				Assert.Contains("sound Jingle_Win_00\n", screens[8]);
				Assert.Contains("panel UIRewards\n", screens[9]);
				Assert.Contains("label /UI Root/Camera/UIRewards/labelTitle: Вы спаслись!\n", screens[9]);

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
		/// GateController, the gate: with no generator repaired, the walk north to the exit stops at the closed gate
		/// (walls close the way round it) and nobody escapes; the debug key W repairs every generator, the gate opens
		/// in 10 s and the same walk escapes: "Вы спаслись!".
		/// </summary>
		[Fact]
		public void TheClosedGateStopsTheWayOutTillTheGeneratorsAreRepaired()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string>(SurvivorMatch.botsOff);
				commands.AddRange(SurvivorMatch.play);
				// into the north-west corner, east along the wall to the gate, then north
				commands.AddRange(SurvivorMatch.Walk(-1, 1, 120, 1, 0, 24.5f, 0, 1, 8));
				commands.AddRange(new[] { "show", "key W", "wait 11" });
				commands.AddRange(SurvivorMatch.Walk(0, 1, 8));
				commands.AddRange(new[] { "wait 6", "show", "quit" });
				string[] screens = Commands.Shows(game.Run(commands.ToArray()));

				float[] atGate = SurvivorMatch.Position(screens[0]);
				Assert.InRange(atGate[0], -27.5f, -22.5f);
				Assert.InRange(atGate[1], 39.5f, 41f);
				Assert.Contains("character Вы (Survivor): Normal at", screens[0]);
				Assert.Contains("label /UI Root/Camera/UIMap/generators/counter: 4\n", screens[0]);
				Assert.Contains("panel UIRewards\n", screens[1]);
				Assert.Contains("label /UI Root/Camera/UIRewards/labelTitle: Вы спаслись!\n", screens[1]);
			}
		}

		/// <summary>
		/// Unlock, Collect and the items: the chest's "Unlock" button opens it in 5 s (the player walked to its side);
		/// its item is picked up by itself ("Найден предмет") into the first item button; a click uses it (each kind
		/// answers its own way; a first aid kit or a toolbox only while its carrier heals or repairs); a long press
		/// dragged away drops it, and standing by it the player picks it up again.
		/// </summary>
		[Fact]
		public void OpenChestPickUpUseAndDropTheItem()
		{
			using (GameProcess game = new GameProcess())
			{
				const string item = "Items/slot0/ItemButton(Clone)/button";
				List<string> commands = new List<string>(SurvivorMatch.botsOff);
				commands.AddRange(SurvivorMatch.play);
				// from the corner to the chest's east side, where its item drops
				commands.AddRange(SurvivorMatch.Walk(SurvivorMatch.toCorner.Concat(new float[] { 1, 0, 7.1f, 0, 1, 9.3f }).ToArray()));
				commands.AddRange(new[] { "show", SurvivorMatch.abilityButton, "wait 8", "show", "click " + item, "show",
					"drag " + item + " panelMain 0.5", "show", "wait 1", "show", "quit" });
				string[] screens = Commands.Shows(game.Run(commands.ToArray()));

				Assert.Matches(@"button .+/AbilityButton\(Clone\)\[\d+\]/container/button: \S*Unlock\n", screens[0]);
				Assert.Contains("chest -43.5 -40.0: closed\n", screens[0]);
				Assert.Contains("chest -43.5 -40.0: open\n", screens[1]);
				Match found = Regex.Match(screens[1], "labelInfoLine: \\[A5A5A5FF\\]Найден предмет \"\\[-\\](\\S+)\\[A5A5A5FF\\]\"\n");
				Assert.True(found.Success, screens[1]);
				string kind = Regex.Match(screens[1], @"button /UI Root/Camera/UIMap/Items/slot0/ItemButton\(Clone\)/button: (?:\S*/)?(\w+)\n").Groups[1].Value;
				Assert.Contains(kind, new[] { "EnergyDrink", "FirstAid", "Grenade", "Map", "ToolBox" });

				string used = screens[2];
				if (kind == "Grenade")
				{
					// the maniac is out of reach: the error sound, then the message
					Assert.Contains("sound departure_notification\n", used);
					Assert.Contains("labelInfoLine: [A5A5A5FF]Сейчас гранату использовать нельзя\n", screens[3]);
				}
				else if (kind == "FirstAid" || kind == "ToolBox")
					// not healing or repairing now: the kit waits for its use
					Assert.DoesNotContain("sound menu_click\n", used);
				else
					Assert.Contains("sound menu_click\n", used);
				if (kind == "EnergyDrink")
					Assert.DoesNotContain("ItemButton(Clone)/button:", used);
				else
					Assert.Contains("ItemButton(Clone)/button:", used);

				if (kind != "EnergyDrink")
				{
					Assert.DoesNotContain("ItemButton(Clone)/button:", screens[3]);
					Assert.Contains("sound water-drop03\n", screens[3]);
					Assert.Contains("ItemButton(Clone)/button:", screens[4]);
					Assert.Contains("Найден предмет \"[-]" + found.Groups[1].Value, screens[4]);
				}
			}
		}

		/// <summary>
		/// Free and Heal: the debug key C hangs the three bots beside the player; the "Free" button over one frees it
		/// in 10 s (Hanged → Wounded), then its "Heal" button heals it in 8 s (Wounded → Normal); the others stay
		/// hanged.
		/// </summary>
		[Fact]
		public void FreeThenHealATeammate()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string>(SurvivorMatch.botsOff);
				commands.AddRange(SurvivorMatch.play);
				commands.AddRange(new[] { "key C", "wait 0.5", "show", SurvivorMatch.abilityButton, "wait 11", "show",
					SurvivorMatch.abilityButton, "wait 9", "show", "quit" });
				string[] screens = Commands.Shows(game.Run(commands.ToArray()));

				Assert.Equal(3, Regex.Matches(screens[0], @"^button .+: \S*Free$", RegexOptions.Multiline).Count);
				Assert.Equal(3, Regex.Matches(screens[0], @"^character \S+ \(Survivor\): Hanged at", RegexOptions.Multiline).Count);
				string freed = Regex.Match(screens[1], @"^character (\S+) \(Survivor\): Wounded at", RegexOptions.Multiline).Groups[1].Value;
				Assert.NotEqual("", freed);
				Assert.Equal(2, Regex.Matches(screens[1], @"^character \S+ \(Survivor\): Hanged at", RegexOptions.Multiline).Count);
				Assert.Matches(@"button .+: \S*Heal\n", screens[1]);
				Assert.Contains("character " + freed + " (Survivor): Normal at", screens[2]);
				Assert.DoesNotMatch(@"button .+: \S*Heal\n", screens[2]);
			}
		}

		/// <summary>
		/// FreeSelf and HealSelf: Ольга raised to level 11 by the admin button learns her ten skills and puts
		/// Самоосвобождение and Самолечение in slots; caught by the idle maniac and hanged, her "FreeSelf" button frees
		/// her in 25 s (Hanged → Wounded), then her "HealSelf" button heals her in 20 s (Wounded → Normal).
		/// </summary>
		[Fact]
		public void FreeAndHealHerself()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string>(SurvivorMatch.botsOff);
				commands.AddRange(new[] { "click playSurvivorButton", "click Frames/Frame(Clone)[0]", "click Tabs/btnSkills/Button" });
				commands.AddRange(Enumerable.Repeat("click btnAdminLevelUp", 10));
				for (int skill = 0; skill < 10; skill++)
					commands.AddRange(Commands.Learn(1, skill));
				commands.AddRange(new[] { "drag Skills/Tree/1/Skill7/SkillFramePrefab/Ico Skills/SkillAnchor_0",
					"drag Skills/Tree/1/Skill9/SkillFramePrefab/Ico Skills/SkillAnchor_1", "click btnStartGame", "wait 16" });
				commands.AddRange(SurvivorMatch.Walk(1, 1, 112));
				commands.AddRange(new[] { "wait 6", "show", SurvivorMatch.abilityButton, "wait 26", "show", SurvivorMatch.abilityButton, "wait 21", "show", "quit" });
				string[] screens = Commands.Shows(game.Run(commands.ToArray()));

				Assert.Contains("character Вы (Survivor): Hanged at", screens[0]);
				Assert.Matches(@"button .+: \S*FreeSelf\n", screens[0]);
				Assert.DoesNotMatch(@"button .+: \S*HealSelf\n", screens[0]);
				Assert.Contains("character Вы (Survivor): Wounded at", screens[1]);
				Assert.Matches(@"button .+: \S*HealSelf\n", screens[1]);
				Assert.DoesNotMatch(@"button .+: \S*FreeSelf\n", screens[1]);
				Assert.Contains("character Вы (Survivor): Normal at", screens[2]);
				Assert.DoesNotMatch(@"button .+: \S*(HealSelf|FreeSelf)\n", screens[2]);
			}
		}

		// ---- rules ----

		/// <summary>
		/// Repair, heal and free shares (PlayerObject.UpdateValueWithRewardCalculation): only the part needed to reach 1
		/// is credited; on completion a share over half counts one "complete", smaller ones their percent as "helped";
		/// lost progress shrinks the shares in proportion, and losing it all forgets them.
		/// </summary>
		[Fact]
		public void ProgressSharesGiveCompletesAndHelps()
		{
			PlayerObject a = new PlayerObject();
			PlayerObject b = new PlayerObject();
			Dictionary<PlayerObject, int> complete = new Dictionary<PlayerObject, int>();
			Dictionary<PlayerObject, int> helped = new Dictionary<PlayerObject, int>();
			Dictionary<PlayerObject, float> shares = new Dictionary<PlayerObject, float>();
			FloatCell progress = new FloatCell();

			PlayerObject.UpdateValueWithRewardCalculation(complete, helped, shares, progress, 0.5f, a);
			PlayerObject.UpdateValueWithRewardCalculation(complete, helped, shares, progress, -0.25f, b);
			Assert.Equal(0.25f, progress.value);
			Assert.Equal(0.25f, shares[a]);
			PlayerObject.UpdateValueWithRewardCalculation(complete, helped, shares, progress, 0.5f, a);
			PlayerObject.UpdateValueWithRewardCalculation(complete, helped, shares, progress, 0.5f, b);
			Assert.Equal(1f, progress.value);
			Assert.Equal(1, complete[a]);
			Assert.Equal(25, helped[b]);
			Assert.False(complete.ContainsKey(b));
			// full progress takes no more
			PlayerObject.UpdateValueWithRewardCalculation(complete, helped, shares, progress, 0.5f, b);
			Assert.Equal(25, helped[b]);

			FloatCell other = new FloatCell();
			shares.Clear();
			PlayerObject.UpdateValueWithRewardCalculation(complete, helped, shares, other, 0.3f, b);
			PlayerObject.UpdateValueWithRewardCalculation(complete, helped, shares, other, -0.5f, a);
			Assert.Equal(0f, other.value);
			Assert.Empty(shares);
		}

		/// <summary>
		/// Self-help offers: HealSelf only to its own wounded carrier holding a first aid kit (or a ready SelfHealing),
		/// not while another heals him, still while he heals himself; FreeSelf only to its own hanged carrier with SelfTreatment uses left.
		/// </summary>
		[Fact]
		public void HealSelfAndFreeSelfNeedTheirItemOrSkill()
		{
			GameLogic.gameTimer = new GameTimer();
			PlayerObject me = Survivor();
			PlayerObject mate = Survivor();
			BaseAbility healSelf = Ability(me, "HealSelf", "range=1,duration=15");
			BaseAbility freeSelf = Ability(me, "FreeSelf", "range=1,duration=20");

			me.state.state.value = PlayerState.Wounded;
			mate.state.state.value = PlayerState.Wounded;
			Assert.False(healSelf.active);
			me.slots[1].value = new GameCore.Common.Game.Items.FirstAid(new ItemData { id = "FirstAid1", name = "FirstAid", resource = 1 });
			Assert.True(healSelf.active);
			Assert.True(healSelf.CheckTarget(me, true));
			Assert.False(healSelf.CheckTarget(mate, true));
			me.timerHealByOther = 1f;
			Assert.False(healSelf.active);
			Assert.False(healSelf.CheckCarrier());
			me.timerHealByOther = 0f;
			// his own heal going on keeps him able to go on
			me.timerHealSelf = 0.3f;
			Assert.True(healSelf.CheckCarrier());
			me.state.state.value = PlayerState.Normal;
			Assert.False(healSelf.CheckTarget(me, true));

			me.state.state.value = PlayerState.Hanged;
			Assert.False(freeSelf.active);
			Assert.True(freeSelf.CheckTarget(me, true));
			Assert.True(freeSelf.CheckCarrier());
			SelfTreatment skill = new SelfTreatment(new SkillData());
			skill.uses = 1;
			me.skills.Add(skill);
			Assert.True(freeSelf.active);
			skill.uses = 0;
			Assert.False(freeSelf.active);
			me.state.state.value = PlayerState.Wounded;
			Assert.False(freeSelf.CheckTarget(me, true));
			Assert.False(freeSelf.CheckCarrier());
		}

		/// <summary>
		/// MasterOfHealing strengthens the first aid kit: the kit (healDuration -0.5) brings its carrier's "heal.duration"
		/// to 0.5, with the skill at level 3 (+0.3 on "firstAid.duration") to 1 - 0.5 × 1.3 = 0.35; cancelled, it gives it back.
		/// </summary>
		[Fact]
		public void MasterOfHealingStrengthensTheFirstAidKit()
		{
			GameLogic.gameTimer = new GameTimer();
			Stage(Survivor());
			PlayerObject plain = Survivor();
			PlayerObject master = Survivor();
			SkillData skill = new SkillData { id = 9, effectname = "MasterOfHealing", parameters = new[] { "healDuration=0.1", "healDuration=0.2", "healDuration=0.3" } };
			SkillFactory.CreateSkill(skill, 3).Activate(master);
			BaseItem plainKit = Kit(plain);
			Kit(master);

			Assert.Equal(0.5f, plain.GetModifier("heal.duration"), 4);
			Assert.Equal(0.35f, master.GetModifier("heal.duration"), 4);
			plainKit.Cancel();
			Assert.Equal(1f, plain.GetModifier("heal.duration"), 4);
		}

		/// <summary>
		/// Items wait until they can be used: a toolbox only while its carrier repairs; a grenade stuns the maniac for its
		/// stunDuration, the unmodified carrier's and target's "stun.duration" (1 each) multiplied. A skill parameter line
		/// with no name reads as its bare number.
		/// </summary>
		[Fact]
		public void ItemsWaitForTheirUseAndTheGrenadeStunsForItsDuration()
		{
			GameLogic.gameTimer = new GameTimer();
			PlayerObject me = Survivor();
			PlayerObject maniac = Survivor();
			GameLogic.maniacs.Clear();
			GameLogic.maniacs.Add(maniac);
			BaseItem toolBox = ItemFactory.CreateItem(new ItemData { id = "ToolBox1", name = "ToolBox", resource = 1, parameters = "repairDuration=10" });
			ItemProcessor.AddItem(me, toolBox);
			toolBox.Trigger();
			Assert.False(toolBox.active.value);

			BaseItem grenade = ItemFactory.CreateItem(new ItemData { id = "Grenade1", name = "Grenade", resource = 2, parameters = "stunDuration=2" });
			grenade.carrier = me;
			grenade.Apply();
			GameLogic.gameTimer.deltaTime.Send(1.5f);
			Assert.True(maniac.HasEffect<GameCore.Common.Game.Effects.StunEffect>());
			GameLogic.gameTimer.deltaTime.Send(1f);
			Assert.False(maniac.HasEffect<GameCore.Common.Game.Effects.StunEffect>());
			// a skill parameter given as a bare number
			Assert.Equal(0.3f, new SkillData().GetParamValue("0.3"), 4);
		}

		static BaseItem Kit(PlayerObject carrier)
		{
			Ability(carrier, "HealSelf", "range=1,duration=15");
			// the kit is used while its carrier heals someone
			typeof(BaseAbility).GetProperty("busy").SetValue(Ability(carrier, "Heal", "range=1,duration=8"), true);
			BaseItem kit = ItemFactory.CreateItem(new ItemData { id = "FirstAid1", name = "FirstAid", resource = 1, parameters = "healDuration=-0.5" });
			ItemProcessor.AddItem(carrier, kit);
			kit.Trigger();
			return kit;
		}

		internal static PlayerObject Survivor()
		{
			PlayerObject player = new PlayerObject();
			player.state = new PlayerData();
			for (int i = 0; i < 3; i++)
				player.slots.Add(new Cell<BaseItem>());
			return player;
		}

		static BaseAbility Ability(PlayerObject carrier, string id, string parameters)
		{
			BaseAbility ability = AbilityFactory.CreateAbility(new AbilityData { id = id, title = id, parameters = parameters });
			AbilityProcessor.AddAbility(carrier, ability);
			return ability;
		}

		/// <summary>
		/// Level.DropItem's parts, in the started program: PrefabObject clones the item's model from its template, and a
		/// template destroyed with its scene gives way to the one made again; the DropView, set going as soon as it is
		/// made (before its Start), is gone after its 20 s.
		/// </summary>
		[Fact]
		public void DropsCloneTheLiveModelAndGoAfterTwentySeconds()
		{
			using (GameProcess game = new GameProcess())
			{
				System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", game.dataPath);
				try
				{
					new HostSession().Start();
					Object.DestroyImmediate(Template("ModelA"));
					Template("ModelB");
					DropView drop = new GameObject("Drop").AddComponent<DropView>();
					GameObject model = PrefabObject.InstantiatePrefab("Model", drop.transform);
					drop.Init();
					EngineLoop.Run(19);
					bool lying = drop != null;
					EngineLoop.Run(2);

					Assert.Equal("ModelB(Clone)", model.name);
					Assert.True(lying);
					Assert.True(drop == null);
				}
				finally
				{
					System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
				}
			}
		}

		static GameObject Template(string name)
		{
			GameObject template = Inactive(name);
			template.AddComponent<PrefabObject>().id = "Model";
			template.SetActive(true);
			return template;
		}

		/// <summary>
		/// A fresh engine with the idle level the rules reach through Level.instance, its camera following the given
		/// player; nothing of it runs.
		/// </summary>
		internal static Level Stage(PlayerObject followed)
		{
			EngineLoop.Reset();
			Level level = new GameObject("Map").AddComponent<Level>();
			level.enabled = false;
			level.cameraController = Inactive("Camera").AddComponent<CameraController>();
			level.cameraController.currentPlayer = Character(level, followed);
			return level;
		}

		/// <summary>
		/// An idle character for the player, known to the level (so its actions reach the player).
		/// </summary>
		internal static CharController Character(Level level, PlayerObject player)
		{
			CharController character = Inactive("Character").AddComponent<CharController>();
			character.playerObject = player;
			level.characters[player] = character;
			return character;
		}

		internal static GameObject Inactive(string name)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			return go;
		}
	}
}
