/*
 * Static helpers that read and change the saved progress held by StoragePlayerData.inst: character
 * level and experience, skill levels and skill slots, the shared inventory, and each character's
 * item slots. Public methods apply the game rules and make every write through private setters.
 * Changes stay in memory except in AddGold, the only method here that calls
 * CharactersStorage.Save. Level-ups and skill upgrades also send a statistics request through Net.
 * Items move by copying an id and progress value between inventory slots and a character's item
 * slots.
 */
using System.Linq;
using GameCore.Data;
using GameCore.Server;
using GameCore.UI.CharacterSelection;
using GameCore.UI.LevelUp;
using UnityEngine;
using CharactersStorage = GameCore.Data.CharactersStorage;

public class StoragePlayerDataOperations : MonoBehaviour
{
    /// <summary>
    /// Resets a character to level 1 with no learned skills and empty skill slots; experience and
    /// equipped items are left unchanged.
    /// </summary>
    public static void SetNull(int characterId)
    {
        SetCharLevel(characterId, 1);
        for (int i = 0; i < StoragePlayerData.inst.dictionaryCharacters[characterId].skillLevels.Length; i++)
            StoragePlayerData.inst.dictionaryCharacters[characterId].skillLevels[i] = 0;
        for (int i = 0; i < StoragePlayerData.maxSkillSlots; i++)
            SetSkillAnchor(characterId, i, -1);
    }

    #region PlayerStatistic

    public static void LevelUp(int characterId)
    {
        // The statistics request goes out before the cap check, so it is sent even at maxlevel,
        // where the level stays unchanged.
        Net.StatisticRequest.Send(Net.SERVERCOMMANDTYPE.lvlUp, characterId);
        if (GetCharLevel(characterId) >= StoragePlayerData.maxlevel)
            return;
        SetCharLevel(characterId, GetCharLevel(characterId) + 1);
    }

    /// <summary>
    /// Spends exp one level at a time, and experience resets to 0 on every level-up. Example: at
    /// level 1 with 50 exp, where table[2] = 100 and table[3] = 200, adding 300 spends 50 to reach
    /// level 2 and 200 to reach level 3, leaving 50 as experience. A missing table entry counts as
    /// int.MaxValue needed, so exp just accumulates. At maxlevel the remainder is dropped.
    /// </summary>
    public static void AddExpirience(int characterId, int exp)
    {
        while (exp > 0)
        {
            int currentLevel = GetCharLevel(characterId);
            if (currentLevel >= StoragePlayerData.maxlevel)
                break;
            int nextExp = CharactersStorage.LevelExperience.ContainsKey(currentLevel + 1) ? CharactersStorage.LevelExperience[currentLevel + 1] : int.MaxValue;
            int expNeed = nextExp - GetCharExp(characterId);
            if (expNeed <= exp)
            {
                exp -= expNeed;
                LevelUp(characterId);
                SetCharExp(characterId, 0);
                // Runs once per level gained, so a large gain initialises the level-up UI several
                // times.
                UILevelUp.instance.Init(characterId);
            }
            else
            {
                SetCharExp(characterId, GetCharExp(characterId) + exp);
                exp = 0;
            }
        }
    }

    public static void AddGold(int count)
    {
        // Refreshes the selection UI and saves straight away, so UICharacterSelection.instance
        // must exist.
        StoragePlayerData.inst.gold += count;
        UICharacterSelection.instance.UpdateAll();
        CharactersStorage.Save();
    }

    #endregion

    /// <summary>
    /// Raising a skill to level k costs k points, which matches the totals of 1, 3 and 6 in
    /// GetSkillPoint. Example: level 5 gives 4 points, and with one skill at level 2 (3 spent) 1
    /// point is left. That is enough to take a level-0 skill to 1, but not a level-1 skill to 2.
    /// </summary>
    public static void SkillUpgrade(int characterId, int skillPos)
    {
        int skillPoints = GetSkillPoint(characterId);
        int skillLvl = GetSkillLevel(characterId, skillPos);
        if (skillPoints < skillLvl + 1)
            return;
        if (skillLvl >= StoragePlayerData.maxSkillLvl)
            return;
        SetSkillLevel(characterId, skillPos, skillLvl + 1);
        Net.StatisticRequest.Send(Net.SERVERCOMMANDTYPE.skillLvlUp, characterId, skillPos);
    }

    /// <summary>
    /// skillPos is a position in the character's skill list and anchorId an equipped skill slot; a
    /// negative skillPos clears the slot. The skill is first removed from every other slot, so
    /// after the call it sits only in anchorId.
    /// </summary>
    public static void SetSkillToAnchor(int characterId, int anchorId, int skillPos)
    {
        if (skillPos < 0)
        {
            SetSkillAnchor(characterId, anchorId, -1);
            return;
        }
        for (int i = 0; i < StoragePlayerData.maxSkillSlots; i++)
        {
            if (i == anchorId) continue;
            if (GetSkillAnchor(characterId, i) == skillPos)
                SetSkillAnchor(characterId, i, -1);
        }
        SetSkillAnchor(characterId, anchorId, skillPos);
    }

    #region InventoryOperation

    /// <summary>
    /// Puts the item, with count 1, into the first slot whose id is null or empty. If all sixteen
    /// slots are taken, the item is not added anywhere.
    /// </summary>
    public static void AddInventoryItem(string itemId, float usefull) // добавить в инвентарь вещь
    {
        int index = -1;
        for (int i = 0; i < StoragePlayerData.inventorySlotsCount; i++)
        {
            string itemTag = GetInventoryItem_Id(i);
            if (index < 0 && string.IsNullOrEmpty(itemTag))
            {
                index = i;
                break;
            }
        }
        if (index >= 0)
            SetInventoryItem(index, itemId, StoragePlayerData.stockItemsInInventory, usefull);
    }

    /// <summary>
    /// A negative characterId empties the whole shared inventory. Otherwise only that character's
    /// item slots are emptied, and their items are not returned to the inventory.
    /// </summary>
    public static void ClearAllInventory(int characterId = -1)
    {
        if (characterId < 0)
        {
            for (int i = 0; i < StoragePlayerData.inventorySlotsCount; i++)
                SetInventoryItem(i, null, -1, 0f);
        }
        else
        {
            for (int i = 0; i < StoragePlayerData.maxItemSlots; i++)
                SetItemAnchor(characterId, i, null, 0f);
        }
    }

    /// <summary>
    /// Swaps the id, count and progress of two slots; swapping a slot with itself changes nothing.
    /// </summary>
    public static void SwitchItem(int slot_1, int slot_2) // обменять вещи в инвентаре
    {
        string itemId = GetInventoryItem_Id(slot_1);
        int itemCount = GetInventoryItem_Count(slot_1);
        float itemUsefull = GetInventoryItem_Usefull(slot_1);
        SetInventoryItem(slot_1, GetInventoryItem_Id(slot_2), GetInventoryItem_Count(slot_2), GetInventoryItem_Usefull(slot_2));
        SetInventoryItem(slot_2, itemId, itemCount, itemUsefull);
    }

    #endregion

    #region Item Anchor Operation
    /// <summary>
    /// Moves one item from an inventory slot onto a character's item slot. The first branch also
    /// runs for an empty inventory slot, whose count of -1 drops further so the slot is rewritten
    /// as empty, leaving only the return of the equipped item. Example: a stack of two X with Y
    /// equipped leaves one X in the slot, sends Y to the first free slot and equips X.
    /// </summary>
    public static void SetItemToAnchor(int characterId, int anchorId, int inventorySlotId)
    {
        string itemTag = GetInventoryItem_Id(inventorySlotId);
        int itemCount = GetInventoryItem_Count(inventorySlotId);
        float itemUsefull = GetInventoryItem_Usefull(inventorySlotId);

        if (string.IsNullOrEmpty(itemTag) || itemCount > 0)
        {
            itemCount--;
            if (itemCount <= 0)
                SetInventoryItem(inventorySlotId, null, -1, 0f);
            else
                SetInventoryItem(inventorySlotId, itemTag, itemCount, itemUsefull);
            // The old item returns first, so it can take the slot this item just freed. With no
            // free slot for it the old item stays and the item goes back to its stack.
            ReturnItemFromAnchor(characterId, anchorId);
            if (!string.IsNullOrEmpty(GetItemAnchor(characterId, anchorId)))
            {
                SetInventoryItem(inventorySlotId, itemTag, itemCount + 1, itemUsefull);
                return;
            }
            SetItemAnchor(characterId, anchorId, itemTag, itemUsefull);
        }
        else
        {
            // Reached for a slot with an id but a count of 0 or less, which equips nothing and
            // only returns the equipped item.
            ReturnItemFromAnchor(characterId, anchorId);
        }
    }

    public static void ReturnItemFromAnchor(int characterId, int anchorId) //вернуть вещь из створки в инвентарь
    {
        ReturnItemFromAnchor(characterId, anchorId, -1);
    }

    /// <summary>
    /// With no slot given, the equipped item goes to the first free inventory slot and the item
    /// slot is cleared; if every slot is taken, nothing changes. With a slot given, the equipped
    /// item overwrites it as a new stack of 1. If that slot held a count above 0, its id and
    /// progress move onto the item slot, which keeps no count.
    /// </summary>
    public static void ReturnItemFromAnchor(int characterId, int anchorId, int inventorySlot) //вернуть вещь из створки в инвентарь
    {
        string itemId = GetItemAnchor(characterId, anchorId);
        float itemUsefull = GetItemAnchor_Usefull(characterId, anchorId);
        string itemIdInSlot = null;
        float inSlotUsefull = 0f;

        if (inventorySlot < 0)
        {
            bool hasFreeSlot = false;
            for (int i = 0; i < StoragePlayerData.inventorySlotsCount; i++)
            {
                if (string.IsNullOrEmpty(GetInventoryItem_Id(i))) { hasFreeSlot = true; break; }
            }
            if (!hasFreeSlot)
                return;
            AddInventoryItem(itemId, itemUsefull);
        }
        else
        { //добавить отдельным стаком
            if (GetInventoryItem_Count(inventorySlot) > 0)
            {
                itemIdInSlot = GetInventoryItem_Id(inventorySlot);
                inSlotUsefull = GetInventoryItem_Usefull(inventorySlot);
            }
            SetInventoryItem(inventorySlot, itemId, StoragePlayerData.stockItemsInInventory, itemUsefull);
        }
        SetItemAnchor(characterId, anchorId, itemIdInSlot, inSlotUsefull);
    }

    /// <summary>
    /// Swaps the id and progress of two item slots belonging to the same character.
    /// </summary>
    public static void SwitchItemsBetweenAnchors(int characterId, int anchorId_1, int anchorId_2) //обмен вещей внутри пула вещей персонажа
    {
        if (anchorId_1 == anchorId_2)
            return;

        string itemId = GetItemAnchor(characterId, anchorId_1);
        float itemUsefull = GetItemAnchor_Usefull(characterId, anchorId_1);
        SetItemAnchor(characterId, anchorId_1, GetItemAnchor(characterId, anchorId_2), GetItemAnchor_Usefull(characterId, anchorId_2));
        SetItemAnchor(characterId, anchorId_2, itemId, itemUsefull);
    }
    #endregion

    #region SkillDependences
    /// <summary>
    /// skillTag and skillParentTag are positions in the character's skill list. Returns true when
    /// the skill id at the parent position appears in the child's dependences; for example, with
    /// skills "1,2_1", positions 1 and 0 give true. Empty positions give false.
    /// </summary>
    public static bool CheckSkillParent(int charId, int skillTag, int skillParentTag)
    {
        if (CharactersStorage.Characters[charId].skills[skillTag] == null 
            || CharactersStorage.Characters[charId].skills[skillParentTag] == null
            || CharactersStorage.Characters[charId].skills[skillTag].dependences == null)
            return false;
        int parent = CharactersStorage.Characters[charId].skills[skillParentTag].id;
        return CharactersStorage.Characters[charId].skills[skillTag].dependences.Contains(parent);
    }
    #endregion

    #region Get_Set

    /// <summary>
    /// Every accessor goes through StoragePlayerData.inst, so an unknown characterId throws
    /// KeyNotFoundException and an out-of-range position throws IndexOutOfRangeException.
    /// </summary>
    public static int GetCharLevel(int characterId)
    {
        return StoragePlayerData.inst.dictionaryCharacters[characterId].level;
    }

    private static void SetCharLevel(int characterId, int count)
    {
        StoragePlayerData.inst.dictionaryCharacters[characterId].level = count;
    }

    public static int GetCharExp(int characterId)
    {
        return StoragePlayerData.inst.dictionaryCharacters[characterId].exp;
    }

    private static void SetCharExp(int characterId, int count)
    {
        StoragePlayerData.inst.dictionaryCharacters[characterId].exp = count;
    }

    public static int GetSkillPoint(int characterId)
    {
        // Points are the level minus 1, less the total cost of each learned skill, where levels 1,
        // 2 and 3 cost 1, 3 and 6. For example, level 8 with skills at 3 and 1 leaves 7 - 6 - 1 =
        // 0. Values outside 0 to 3 cost nothing.
        int result = GetCharLevel(characterId) - 1; // -1 0.lvl
        for (int i = 0; i < StoragePlayerData.inst.dictionaryCharacters[characterId].skillLevels.Length; i++)
        {
            switch (StoragePlayerData.inst.dictionaryCharacters[characterId].skillLevels[i])
            {
                case 0:
                    break;
                case 1:
                    result -= 1;
                    break;
                case 2:
                    result -= 3;
                    break;
                case 3:
                    result -= 6;
                    break;
            }
        }
        return result;
    }

    public static int GetSkillLevel(int characterId, int skillTag)
    {
        return StoragePlayerData.inst.dictionaryCharacters[characterId].skillLevels[skillTag];
    }

    private static void SetSkillLevel(int characterId, int skillTag, int count)
    {
        StoragePlayerData.inst.dictionaryCharacters[characterId].skillLevels[skillTag] = count;
    }

    public static int GetSkillAnchor(int characterId, int skillPos)
    {
        return StoragePlayerData.inst.dictionaryCharacters[characterId].skillSlots[skillPos];
    }

    private static void SetSkillAnchor(int characterId, int skillPos, int count)
    {
        StoragePlayerData.inst.dictionaryCharacters[characterId].skillSlots[skillPos] = count;
    }

    public static string GetInventoryItem_Id(int slot)
    {
        return StoragePlayerData.inst.inventoryItem[slot];
    }

    public static int GetInventoryItem_Count(int slot)
    {
        return StoragePlayerData.inst.inventoryItemCount[slot];
    }

    public static float GetInventoryItem_Usefull(int slot)
    {
        return StoragePlayerData.inst.inventoryItemUsefullProgress[slot];
    }

    private static void SetInventoryItem(int slot, string tag, int count, float usefull)
    {
        // Writes all three parallel arrays together, so a slot's id, count and progress stay in
        // step.
        StoragePlayerData.inst.inventoryItem[slot] = tag;
        StoragePlayerData.inst.inventoryItemCount[slot] = count;
        StoragePlayerData.inst.inventoryItemUsefullProgress[slot] = usefull;
    }

    public static string GetItemAnchor(int characterId, int itemPos)
    {
        return StoragePlayerData.inst.dictionaryCharacters[characterId].itemSlots[itemPos];
    }

    public static float GetItemAnchor_Usefull(int characterId, int itemPos)
    {
        return StoragePlayerData.inst.dictionaryCharacters[characterId].itemSlotsUsefull[itemPos];
    }

    private static void SetItemAnchor(int characterId, int itemPos, string itemTag, float usefull)
    {
        StoragePlayerData.inst.dictionaryCharacters[characterId].itemSlots[itemPos] = itemTag;
        StoragePlayerData.inst.dictionaryCharacters[characterId].itemSlotsUsefull[itemPos] = usefull;
    }
    #endregion
}
