using System;
using System.IO;
using GameCore.Data;
using Host;
using Xunit;

namespace GameCore.Tests
{
	/// <summary>
	/// The rules of src/StoragePlayerDataOperations.cs the selection screen and the rewards rest on, in-process
	/// on a fresh profile (character 0 is the survivor Иван).
	/// </summary>
	[Collection("Game")]
	public class ProgressRulesTests : IDisposable
	{
		const int ivan = 0;

		/// <summary>
		/// The next test loads its own profile.
		/// </summary>
		public void Dispose()
		{
			CharactersStorage.Local = null;
		}

		static StoragePlayerData_Character FreshProfile()
		{
			CharactersStorage.Init();
			CharactersStorage.Local = new CharactersStorage();
			return StoragePlayerData.inst.dictionaryCharacters[ivan];
		}

		/// <summary>
		/// Skill points are level − 1 less the cumulative cost 1/3/6 of levels 1/2/3; an upgrade needs points of
		/// at least the next level and stops at level 3, even with points left.
		/// </summary>
		[Fact]
		public void SkillUpgradeNeedsPointsAndStopsAtLevelThree()
		{
			StoragePlayerData_Character ivanData = FreshProfile();
			for (int i = 0; i < 5; i++)
				StoragePlayerDataOperations.LevelUp(ivan);
			// level 6: 5 points
			StoragePlayerDataOperations.SkillUpgrade(ivan, 0);
			StoragePlayerDataOperations.SkillUpgrade(ivan, 0);
			Assert.Equal(2, ivanData.skillLevels[0]);
			Assert.Equal(2, StoragePlayerDataOperations.GetSkillPoint(ivan));
			// 2 points do not buy level 3 (cost 3)
			StoragePlayerDataOperations.SkillUpgrade(ivan, 0);
			Assert.Equal(2, ivanData.skillLevels[0]);
			StoragePlayerDataOperations.SkillUpgrade(ivan, 1);
			Assert.Equal(1, ivanData.skillLevels[1]);
			Assert.Equal(1, StoragePlayerDataOperations.GetSkillPoint(ivan));

			for (int i = 0; i < 6; i++)
				StoragePlayerDataOperations.LevelUp(ivan);
			StoragePlayerDataOperations.SkillUpgrade(ivan, 0);
			Assert.Equal(3, ivanData.skillLevels[0]);
			// level 12: 11 − 6 − 1 = 4 points, enough for a "level 4" that the cap refuses
			Assert.Equal(4, StoragePlayerDataOperations.GetSkillPoint(ivan));
			StoragePlayerDataOperations.SkillUpgrade(ivan, 0);
			Assert.Equal(3, ivanData.skillLevels[0]);
		}

		/// <summary>
		/// A skill dragged out of its slot (a negative skill) empties the slot.
		/// </summary>
		[Fact]
		public void SkillTakenOutOfItsSlotEmptiesIt()
		{
			StoragePlayerData_Character ivanData = FreshProfile();

			StoragePlayerDataOperations.SetSkillToAnchor(ivan, 1, 7);
			StoragePlayerDataOperations.SetSkillToAnchor(ivan, 1, -1);
			Assert.Equal(new[] { -1, -1, -1 }, ivanData.skillSlots);
		}

		/// <summary>
		/// Equipping onto an occupied slot sends the slot's old item, with its usefulness, to the first free cell;
		/// two slots swap; a slot item with no free cell to go to stays in the slot, also when one of a stack of two
		/// is equipped onto it (the stack keeps both).
		/// </summary>
		[Fact]
		public void ItemsMoveBetweenCellsAndSlots()
		{
			StoragePlayerData_Character ivanData = FreshProfile();
			StoragePlayerData data = StoragePlayerData.inst;

			StoragePlayerDataOperations.AddInventoryItem("FirstAid1", 0.6f);
			StoragePlayerDataOperations.AddInventoryItem("Map1", 1f);
			StoragePlayerDataOperations.SetItemToAnchor(ivan, 0, 0);
			StoragePlayerDataOperations.SetItemToAnchor(ivan, 0, 1);
			Assert.Equal("Map1", ivanData.itemSlots[0]);
			Assert.Equal("FirstAid1", data.inventoryItem[0]);
			Assert.Equal(0.6f, data.inventoryItemUsefullProgress[0]);
			Assert.Null(data.inventoryItem[1]);

			StoragePlayerDataOperations.SwitchItemsBetweenAnchors(ivan, 0, 2);
			Assert.Equal(new[] { null, null, "Map1" }, ivanData.itemSlots);

			for (int i = 0; i < StoragePlayerData.inventorySlotsCount; i++)
				StoragePlayerDataOperations.AddInventoryItem("Grenade1", 1f);
			StoragePlayerDataOperations.ReturnItemFromAnchor(ivan, 2);
			Assert.Equal("Map1", ivanData.itemSlots[2]);
			data.inventoryItemCount[5] = 2;
			StoragePlayerDataOperations.SetItemToAnchor(ivan, 2, 5);
			Assert.Equal("Map1", ivanData.itemSlots[2]);
			Assert.Equal(2, data.inventoryItemCount[5]);
		}

		/// <summary>
		/// Experience: below the next level's need it adds up; reaching it levels up (with the level-up panel)
		/// and the overflow carries over, across several levels at once; at level 100 it stops.
		/// </summary>
		[Fact]
		public void ExperienceLevelsUpWithOverflowUpToTheCap()
		{
			string dataPath = Path.Combine(Path.GetTempPath(), "gamecore-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
			try
			{
				new HostSession().Start();
				StoragePlayerData_Character ivanData = FreshProfile();

				StoragePlayerDataOperations.AddExpirience(ivan, 300);
				Assert.Equal((1, 300), (ivanData.level, ivanData.exp));
				// 100 to level 2 (400), 500 to level 3, 50 left
				StoragePlayerDataOperations.AddExpirience(ivan, 650);
				Assert.Equal((3, 50), (ivanData.level, ivanData.exp));
				Assert.True(GameCore.UI.LevelUp.UILevelUp.instance.gameObject.activeSelf);

				while (ivanData.level < 99)
					StoragePlayerDataOperations.LevelUp(ivan);
				StoragePlayerDataOperations.AddExpirience(ivan, 50000);
				Assert.Equal((100, 0), (ivanData.level, ivanData.exp));
				StoragePlayerDataOperations.LevelUp(ivan);
				Assert.Equal(100, ivanData.level);
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_DATA_PATH", null);
				if (Directory.Exists(dataPath))
					Directory.Delete(dataPath, true);
			}
		}
	}
}
