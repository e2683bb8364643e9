using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameCore.Data;
using Galvaro.Tools;
using Host;
using UnityEngine;
using Xunit;
using static GameCore.Tests.MainMenuTests;

namespace GameCore.Tests
{
	/// <summary>
	/// UICharacterSelection: the character selection screen as a user runs it from the start program.
	/// </summary>
	public class CharacterSelectionTests
	{
		/// <summary>
		/// UICharacterSelection.InitScreen: each side opens character selection with a frame per character of that
		/// side, the title, the EXP line and the gold; the survivor has the Items tab (open first), the maniac has none
		/// and starts on Skills. The Items and Skills tabs switch what is shown; Clothes and Shop stay locked and say
		/// why.
		/// </summary>
		[Fact]
		public void EachSideOpensItsCharactersAndTabs()
		{
			using (GameProcess game = new GameProcess())
			{
				string output = game.Run("click " + menu + "playSurvivorButton", "show",
					"click Tabs/btnSkills/Button", "show", "click Tabs/btnItems/Button", "show",
					"click Tabs/btnClothes/Button", "show", "click Tabs/btnShop/Button", "show", "quit");
				string[] survivor = Commands.Shows(output);
				string maniac = game.Run("click " + menu + "playManiacButton", "show", "click Tabs/btnItems/Button", "quit");

				Assert.Contains("panel UICharacterSelection\n", survivor[0]);
				Assert.Contains("Frames/Frame/labelName: Иван\n", survivor[0]);
				Assert.Contains("Frames/Frame(Clone)/labelName: Ольга\n", survivor[0]);
				Assert.Contains("labelTitleText: [8d8d8b]Иван [-]1 уровень\n", survivor[0]);
				Assert.Contains("expValue: [EXP 0/400]\n", survivor[0]);
				Assert.Contains("Gold/goldValue: 0\n", survivor[0]);
				Assert.DoesNotContain("labelSkillDescription", survivor[0]);
				Assert.DoesNotContain("no object", output);
				Assert.Contains("Skills/labelSkillDescription: ХЛАДНОКРОВИЕ (пас.)", survivor[1]);
				Assert.DoesNotContain("labelSkillDescription", survivor[2]);
				Assert.Contains("bubble/text: Одежда доступна с 15 уровня\n", survivor[3]);
				Assert.DoesNotContain("labelSkillDescription", survivor[3]);
				Assert.Contains("bubble/text: Магазин откроется позже\n", survivor[4]);

				Assert.Contains("Frames/Frame/labelName: Мясник\n", maniac);
				Assert.DoesNotContain("Иван", maniac);
				Assert.Contains("labelTitleText: [8d8d8b]Мясник [-]1 уровень\n", maniac);
				Assert.Contains("expValue: [EXP 0/400]\n", maniac);
				Assert.Contains("labelSkillDescription: ЯРОСТЬ (пас.)", maniac);
				Assert.Contains("no object Tabs/btnItems/Button\n", maniac);
			}
		}

		/// <summary>
		/// UICharacterSelection.SelectCharacter: a click on a frame selects that character (title, EXP line of its
		/// level) and stores the choice; a closed frame only says it is not available.
		/// </summary>
		[Fact]
		public void PickingACharacterShowsAndStoresIt()
		{
			using (GameProcess game = new GameProcess())
			{
				string[] shows = Commands.Shows(game.Run(
					"click " + menu + "playSurvivorButton",
					"click Frames/Frame(Clone)[0]",
					"click btnAdminLevelUp",
					"click Frames/Frame",
					"show",
					"click Frames/Frame(Clone)[0]",
					"show",
					"click Frames/Frame(Clone)[1]",
					"show",
					"click btnBack",
					"quit"));

				Assert.Contains("labelTitleText: [8d8d8b]Иван [-]1 уровень\n", shows[0]);
				Assert.Contains("expValue: [EXP 0/400]\n", shows[0]);
				Assert.Contains("labelTitleText: [8d8d8b]Ольга [-]2 уровень\n", shows[1]);
				Assert.Contains("expValue: [EXP 0/500]\n", shows[1]);
				Assert.Contains("labelTitleText: [8d8d8b]Ольга [-]2 уровень\n", shows[2]);
				Assert.Contains("bubble/text: Персонаж вам пока недоступен\n", shows[2]);
				Assert.Equal(1, SavedGame.Read(game).selectedSurvival);
			}
		}

		/// <summary>
		/// StoragePlayerDataOperations' item moves: an item dragged to another inventory cell, onto an item slot, and
		/// from the slot onto an occupied cell (the two swap) is moved in the saved data.
		/// </summary>
		[Fact]
		public void DraggedItemsMoveInTheSavedData()
		{
			using (GameProcess game = new GameProcess())
			{
				game.Run("click " + menu + "playSurvivorButton", "click btnAdminAdditem", "click btnAdminAdditem", "click btnAdminSave", "quit");
				StoragePlayerData before = SavedGame.Read(game);
				string a = before.inventoryItem[0];
				string b = before.inventoryItem[1];

				string screen = game.Run(
					"click " + menu + "playSurvivorButton",
					"drag Items/Grid/InventoryElement_0/ItemElement(Clone)/Ico Items/Grid/InventoryElement_5",
					"drag Items/Grid/InventoryElement_5/ItemElement(Clone)/Ico Items/ItemAnchor_1",
					"click Items/Grid/InventoryElement_5/ItemElement(Clone)/Ico",
					"drag Items/ItemAnchor_1/ItemElement(Clone)/Ico Items/Grid/InventoryElement_1",
					"click btnAdminSave",
					"quit");
				StoragePlayerData after = SavedGame.Read(game);

				Assert.Contains("no object Items/Grid/InventoryElement_5/ItemElement(Clone)/Ico\n", screen);
				Assert.Null(after.inventoryItem[0]);
				Assert.Null(after.inventoryItem[5]);
				Assert.Equal(a, after.inventoryItem[1]);
				Assert.Equal(b, after.dictionaryCharacters[0].itemSlots[1]);
			}
		}

		/// <summary>
		/// TooltipManager.ShowItemDescription: a long press on an item shows its title and description from the config;
		/// a short tap does not.
		/// </summary>
		[Fact]
		public void LongPressShowsItemDescription()
		{
			using (GameProcess game = new GameProcess())
			{
				game.Run("click " + menu + "playSurvivorButton", "click btnAdminAdditem", "click btnAdminSave", "quit");
				string title = SavedGame.ItemTitle(SavedGame.Read(game).inventoryItem[0]);

				string[] shows = Commands.Shows(game.Run(
					"click " + menu + "playSurvivorButton",
					"press Items/Grid/InventoryElement_0/ItemElement(Clone)/Ico 0.1",
					"press Items/Grid/InventoryElement_0/ItemElement(Clone)/Ico 0.5",
					"quit"));

				Assert.DoesNotContain("itemDescription", shows[0]);
				Assert.Contains("itemDescription/widget/name: " + title + "\n", shows[1]);
				Assert.Matches(@"itemDescription/widget/description: \S", shows[1]);
			}
		}

		/// <summary>
		/// UICharacterSelection_SkillWindow.Upgrade: the skill window upgrades the selected skill when the rules allow
		/// and otherwise says why: no points, a parent skill not higher, the level cap.
		/// </summary>
		[Fact]
		public void SkillWindowUpgradesOrSaysWhyNot()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string> { "click " + menu + "playSurvivorButton", "click Tabs/btnSkills/Button" };
				commands.AddRange(Commands.upgradeSkill);
				commands.Add("show");
				commands.AddRange(Enumerable.Repeat("click btnAdminLevelUp", 6));
				commands.AddRange(Commands.Learn(0, 3));
				commands.Add("show");
				commands.AddRange(Commands.Learn(0, 0));
				commands.Add("show");
				for (int i = 0; i < 3; i++)
					commands.AddRange(Commands.upgradeSkill);
				commands.AddRange(new[] { "show", "click btnBack", "quit" });
				string[] shows = Commands.Shows(game.Run(commands.ToArray()));

				Assert.Contains("bubble/text: Недостаточно очков мастерства\n", shows[0]);
				Assert.Contains("bubble/text: Улучшите все предыдущие умения до уровня 1\n", shows[1]);
				Assert.Contains("labelSkillDescription: ХЛАДНОКРОВИЕ-I (пас.)", shows[2]);
				Assert.Contains("labelSkillPoints: 5\n", shows[2]);
				Assert.Contains("labelSkillDescription: ХЛАДНОКРОВИЕ-III (пас.)", shows[3]);
				Assert.Contains("bubble/text: Умение уже имеет максимальный уровень\n", shows[3]);
				Assert.Equal(new[] { 3, 0, 0, 0 }, SavedGame.Read(game).dictionaryCharacters[0].skillLevels[0..4]);
			}
		}

		/// <summary>
		/// StoragePlayerDataOperations.SetSkillToAnchor: a learned skill dragged onto a slot is equipped there, and
		/// moved when dragged onto another slot (one slot only); a skill not learned yet cannot be dragged.
		/// </summary>
		[Fact]
		public void DraggedSkillTakesOneSlot()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string> { "click " + menu + "playSurvivorButton", "click Tabs/btnSkills/Button", "click btnAdminLevelUp" };
				commands.AddRange(Commands.upgradeSkill);
				commands.AddRange(new[]
				{
					"drag Skills/Tree/0/Skill0/SkillFramePrefab/Ico Skills/SkillAnchor_1",
					"drag Skills/Tree/0/Skill0/SkillFramePrefab/Ico Skills/SkillAnchor_2",
					"drag Skills/Tree/0/Skill1/SkillFramePrefab/Ico Skills/SkillAnchor_0",
					"click Skills/SkillAnchor_1/SkillFramePrefab(Clone)/Ico",
					"show",
					"click btnBack",
					"quit",
				});
				string screen = game.Run(commands.ToArray());

				Assert.Contains("bubble/text: Перенесите сюда умение, которое\\nхотите использовать в матче\n", screen);
				Assert.Equal(new[] { -1, -1, 0 }, SavedGame.Read(game).dictionaryCharacters[0].skillSlots);
			}
		}

		/// <summary>
		/// UICharacterSelection.InitButtons: the admin buttons level up (with the level-up panel; the title and the EXP
		/// line follow), add an item, save; then, after a restart, reset the character (title and EXP line back to
		/// level 1), clear the inventory and the item slots, and save again.
		/// </summary>
		[Fact]
		public void AdminButtonsChangeAndSaveTheProfile()
		{
			using (GameProcess game = new GameProcess())
			{
				string screen = game.Run(
					"click " + menu + "playSurvivorButton",
					"click btnAdminLevelUp",
					"show",
					"click btnAdminAdditem",
					"click btnAdminAdditem",
					"drag Items/Grid/InventoryElement_0/ItemElement(Clone)/Ico Items/ItemAnchor_0",
					"click btnAdminSave",
					"quit");
				StoragePlayerData saved = SavedGame.Read(game);

				Assert.Contains("panel UILevelUp\n", screen);
				Assert.Contains("UILevelUp/characterSurvival/labelLevelNum: 2\n", screen);
				Assert.Contains("labelTitleText: [8d8d8b]Иван [-]2 уровень\n", screen);
				Assert.Contains("expValue: [EXP 0/500]\n", screen);
				Assert.Equal(2, saved.dictionaryCharacters[0].level);
				Assert.NotNull(saved.inventoryItem[1]);
				Assert.NotNull(saved.dictionaryCharacters[0].itemSlots[0]);

				screen = game.Run(
					"click " + menu + "playSurvivorButton",
					"click btnAdminCharReset",
					"click btnAdminInventoryClear",
					"click Items/Grid/InventoryElement_1/ItemElement(Clone)/Ico",
					"show",
					"click btnAdminSave",
					"quit");
				saved = SavedGame.Read(game);

				Assert.Contains("labelTitleText: [8d8d8b]Иван [-]1 уровень\n", screen);
				Assert.Contains("expValue: [EXP 0/400]\n", screen);
				Assert.Contains("no object Items/Grid/InventoryElement_1/ItemElement(Clone)/Ico\n", screen);
				Assert.Equal(1, saved.dictionaryCharacters[0].level);
				Assert.All(saved.inventoryItem, Assert.Null);
				Assert.All(saved.dictionaryCharacters[0].itemSlots, Assert.Null);
			}
		}

		/// <summary>
		/// UICharacterSelection's back button returns to the main menu and saves.
		/// </summary>
		[Fact]
		public void BackReturnsToTheMenu()
		{
			using (GameProcess game = new GameProcess())
			{
				string screen = game.Run("click " + menu + "playManiacButton", "click btnBack", "show", "quit");

				Assert.Contains("panel UIMainMenu\n", screen);
				Assert.DoesNotContain("panel UICharacterSelection", screen);
				Assert.True(File.Exists(SavedGame.PathOf(game)));
			}
		}
	}

	/// <summary>
	/// The tools character selection places, words and explains with, in-process.
	/// </summary>
	[Collection("Game")]
	public class CharacterSelectionToolsTests
	{
		/// <summary>
		/// GalvaroComonTool.GetRelativeLocalPosition, which drops near a cell or anchor rest on: where an item lies
		/// within the anchor, the anchor's own position left out.
		/// </summary>
		[Fact]
		public void RelativePositionLeavesTheAnchorOut()
		{
			EngineLoop.Reset();
			GameObject anchor = new GameObject("anchor");
			anchor.transform.localPosition = new Vector3(300, 40, 0);
			GameObject cell = SceneTools.Child(anchor, "cell");
			cell.transform.localPosition = new Vector3(10, 20, 0);
			SceneTools.Child(cell, "item").transform.localPosition = new Vector3(5, 0, 0);

			Assert.Equal(new Vector3(10, 20, 0), GalvaroComonTool.GetRelativeLocalPosition(cell.transform, anchor.transform));
			Assert.Equal(new Vector3(15, 20, 0), GalvaroComonTool.GetRelativeLocalPosition(cell.transform.Find("item"), anchor.transform));
		}

		/// <summary>
		/// GalvaroTextTool.CheckNumericValues, on skill descriptions: a number just before [m] or [m-rp] gets the word
		/// for metres; a tag with no number just before it is left as it is.
		/// </summary>
		[Fact]
		public void MeterTagsNameTheNumberJustBeforeThem()
		{
			Assert.Equal("на 21 метр", GalvaroTextTool.CheckNumericValues("на 21[m]"));
			Assert.Equal("до 5 метров", GalvaroTextTool.CheckNumericValues("до 5[m-rp]"));
			Assert.Equal("на 15 [m]", GalvaroTextTool.CheckNumericValues("на 15 [m]"));
		}

		/// <summary>
		/// TooltipManager.SetSpeachText: a bubble over a target near the screen's left edge is moved right till its left
		/// edge lies on the limit (-0.55 in world units, the UI root scaled as NGUI scales it).
		/// </summary>
		[Fact]
		public void BubbleAtTheScreenEdgeStopsOnTheLimit()
		{
			EngineLoop.Reset();
			GameObject root = new GameObject("UI Root");
			TooltipManager tooltips = SceneTools.Add<TooltipManager>(SceneTools.Child(root, "Tooltip"));
			SceneTools.Put(tooltips, "anchor", "anchor");
			SceneTools.Put(tooltips, "bubble_sprite", "anchor/bubble");
			SceneTools.Put(tooltips, "bubble_text", "anchor/bubble/text");
			SceneTools.Put(tooltips, "bubble_tail", "anchor/tail");
			GameObject target = SceneTools.Child(root, "target");
			target.transform.localPosition = new Vector3(-600, 0, 0);
			root.transform.localScale = Vector3.one * (2f / 720);

			tooltips.SetSpeachText(target, "Перенесите сюда предмет", 2f, TooltipManager.BubbleDir.UpRight);

			Transform bubble = tooltips.bubble_sprite.transform;
			Assert.Equal(-0.55f, bubble.TransformPoint(Vector3.left * (tooltips.bubble_sprite.width / 2)).x, 3);
		}
	}
}
