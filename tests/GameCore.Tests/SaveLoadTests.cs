using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.Json;
using GameCore.Data;
using Xunit;

namespace GameCore.Tests
{
	/// <summary>
	/// The player's saved profile as the program left it: the file persistentDataPath/Characters (SaveLoad.SaveData).
	/// </summary>
	static class SavedGame
	{
		public static string PathOf(GameProcess game)
		{
			return Path.Combine(game.dataPath, "Characters");
		}

		public static StoragePlayerData Read(GameProcess game)
		{
			using (FileStream file = File.OpenRead(PathOf(game)))
			{
#pragma warning disable SYSLIB0011
				return ((CharactersStorage)new BinaryFormatter().Deserialize(file)).storagePlayerDataValue;
#pragma warning restore SYSLIB0011
			}
		}

		/// <summary>
		/// The title of a stored item id (name + level) in Config/config.
		/// </summary>
		public static string ItemTitle(string itemId)
		{
			string config = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Config", "config.json"));
			using (JsonDocument doc = JsonDocument.Parse(config))
			{
				foreach (JsonElement item in doc.RootElement.GetProperty("Items").EnumerateArray())
				{
					if (item.GetProperty("name").GetString() + item.GetProperty("level").GetInt32() == itemId)
						return item.GetProperty("title").GetString();
				}
			}
			return null;
		}
	}

	public class SaveLoadTests
	{
		/// <summary>
		/// CharactersStorage.Save and Load: what a session changes (the chosen survivor, its level, an equipped item,
		/// an equipped skill) is saved when the player goes back to the menu, and is there when the program is started
		/// again on the same save folder.
		/// </summary>
		[Fact]
		public void ProgressIsThereAfterARestart()
		{
			using (GameProcess game = new GameProcess())
			{
				List<string> commands = new List<string>
				{
					"click /UI Root/Camera/UIMainMenu/playSurvivorButton",
					"click Frames/Frame(Clone)[0]",
					"click btnAdminLevelUp",
					"click btnAdminAdditem",
					"drag Items/Grid/InventoryElement_0/ItemElement(Clone)/Ico Items/ItemAnchor_2",
					"click Tabs/btnSkills/Button",
				};
				commands.AddRange(Commands.Learn(1, 1));
				commands.AddRange(new[] { "drag Skills/Tree/1/Skill1/SkillFramePrefab/Ico Skills/SkillAnchor_0", "click btnBack", "quit" });
				game.Run(commands.ToArray());
				Assert.True(File.Exists(SavedGame.PathOf(game)));
				string item = SavedGame.Read(game).dictionaryCharacters[1].itemSlots[2];
				Assert.False(string.IsNullOrEmpty(item));

				string screen = game.Run(
					"click /UI Root/Camera/UIMainMenu/playSurvivorButton",
					"show",
					"press Items/ItemAnchor_2/ItemElement(Clone)/Ico 0.5",
					"click Tabs/btnSkills/Button",
					"click Skills/SkillAnchor_0/SkillFramePrefab(Clone)/Ico",
					"show",
					"quit");

				Assert.Contains("labelTitleText: [8d8d8b]Ольга [-]2 уровень\n", screen);
				Assert.Contains("itemDescription/widget/name: " + SavedGame.ItemTitle(item) + "\n", screen);
				// the slot holds the learned skill: a click on it selects that skill, not the empty-slot hint
				Assert.Contains("labelSkillDescription: ОРУЖЕЙНИК-I (пас.)", screen);
				Assert.DoesNotContain("Перенесите сюда умение", screen);
			}
		}
	}
}
