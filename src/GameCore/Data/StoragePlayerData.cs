/*
 * Holds one player's saved progress: gold, the selected characters, and a shared sixteen-slot
 * inventory. It also keeps each character's level, experience, skill levels, and equipped item and
 * skill slots. It is serialized inside CharactersStorage and reached through inst, which goes via
 * CharactersStorage.LocalValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameCore.Common.Game.Skills;
using GameCore.Server;
using GameCore.UI.LevelUp;
using GameCore.UI.CharacterSelection;
using UnityEngine;

namespace GameCore.Data
{
    [Serializable]
    public class StoragePlayerData
    {
        public const int inventorySlotsCount = 16;
        public const int maxlevel = 100;
        public const int maxSkillLvl = 3;
        public const int maxSkillSlots = 3;
        public const int maxItemSlots = 3;
        /// <summary>
        /// The count an item gets when it is put into a free inventory slot.
        /// </summary>
        public const int stockItemsInInventory = 1;

        public int selectedSurvival;
        public int selectedManiak;
        public int gold;
        /// <summary>
        /// An empty slot has a null id, count -1 and progress 0; the three arrays share one index.
        /// </summary>
        public string[] inventoryItem = new string[inventorySlotsCount];
        public int[] inventoryItemCount = new int[inventorySlotsCount];
        public float[] inventoryItemUsefullProgress = new float[inventorySlotsCount];

        public Dictionary<int, StoragePlayerData_Character> dictionaryCharacters;

        public static StoragePlayerData inst
        {
            get
            {
                return CharactersStorage.LocalValue.storagePlayerDataValue;
            }
        }

        public StoragePlayerData()
        {
            // Needs CharactersStorage.Characters to be filled, which LocalValue ensures by calling
            // Init first. Binary deserialization does not run this constructor, so a loaded save
            // keeps the character keys it was written with.
            for (int i = 0; i < inventorySlotsCount; i++)
            {
                inventoryItem[i] = null;
                inventoryItemCount[i] = -1;
                inventoryItemUsefullProgress[i] = 0f;
            }

            dictionaryCharacters = new Dictionary<int, StoragePlayerData_Character>();
            CharactersStorage.Characters.Keys.ToList().ForEach(key => dictionaryCharacters.Add(key, new StoragePlayerData_Character(key)));
        }
    }

    [Serializable]
    public class StoragePlayerData_Character
    {
        public int id;
        public int level = 1;
        public int exp;
        /// <summary>
        /// Holds one level per position in the character's ten-entry skill list; 0 means not
        /// learned.
        /// </summary>
        public int[] skillLevels = new int[10];
        public string[] itemSlots;
        public float[] itemSlotsUsefull;
        public int[] skillSlots;

        public StoragePlayerData_Character(int idValue)
        {
            id = idValue;
            itemSlots = new string[StoragePlayerData.maxItemSlots];
            itemSlotsUsefull = new float[StoragePlayerData.maxItemSlots];
            skillSlots = new int[StoragePlayerData.maxSkillSlots];
            // One loop fills both kinds of slot, which relies on maxItemSlots and maxSkillSlots
            // being equal (both 3). A skill slot holding -1 is empty.
            for (int i = 0; i < StoragePlayerData.maxItemSlots; i++)
            {
                itemSlots[i] = null;
                itemSlotsUsefull[i] = 0f;
                skillSlots[i] = -1;
            }
        }
    }
}
