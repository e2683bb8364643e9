/*
 * Loads the game's static configuration from a JSON resource into static lookup tables for level
 * experience, characters, skills, abilities and items. It also holds the binary-saved player
 * progress in a single Local instance. LocalValue is the entry point: it runs Init once to fill
 * the tables, loads or creates Local, and makes sure Local carries a StoragePlayerData. The tables
 * must be filled before any StoragePlayerData is built, because its constructor creates one
 * progress entry per key in Characters. Save and ForceRewriteSaveFile write Local back through
 * SaveLoad under the name "Characters".
 */
using System; using System.Collections.Generic;
using System.Linq;
using GameCore.Server;
using GameCore.Common.Game.Abilities;
using GameCore.Common.Game.Items;
using GameCore.Common.Game.Skills;
using GameCore.Tools;
using SimpleJSON;
using UnityEngine;

namespace GameCore.Data
{
    /// <summary>
    /// Only instance fields go into the save file; the static tables are rebuilt from config on
    /// every run.
    /// </summary>
    [Serializable]
    public class CharactersStorage
    {
        /// <summary>
        /// Static row for one configured character; its role decides which random pool its id
        /// joins.
        /// </summary>
        public class CharacterData
        {
            public int id;
            public Role role;
            public string name;
            public float speed;
            public float radius;
            public float recovery;
            public float vision_distance;
            /// <summary>
            /// Holds at most ten skill entries parsed from the comma list. Unused positions stay
            /// null, which GetSkill and CheckSkillParent treat as an empty position.
            /// </summary>
            public CharacterSkillData[] skills = new CharacterSkillData[10];
        }

        /// <summary>
        /// Parses one skill entry of the form id_dep_dep. For example, "7_3_4" gives id 7 with
        /// dependences [3, 4], and "5" gives id 5 with none. Every part must be an integer, or
        /// int.Parse throws FormatException.
        /// </summary>
        public class CharacterSkillData
        {
            string data;
            public int id;
            public List<int> dependences;

            public CharacterSkillData(string value)
            {
                data = value;
                dependences = new List<int>();
                string[] parts = data.Split('_');
                id = int.Parse(parts[0]);
                if (parts.Length > 1)
                    for (int i = 1; i < parts.Length; i++)
                        dependences.Add(int.Parse(parts[i]));
            }
        }

        /// <summary>
        /// Stays null until Load runs; read it through LocalValue so the config tables exist first.
        /// </summary>
        public static CharactersStorage Local;

        public static Dictionary<int, int> LevelExperience;
        public static Dictionary<int, SkillData> Skills;
        public static Dictionary<int, CharacterData> Characters;
        public static Dictionary<string, AbilityData> Abilities;
        public static Dictionary<string, ItemData> Items;

        /// <summary>
        /// Character ids split by role in config order; ParseCharacters fills them and
        /// GetRandomCharacter reads them.
        /// </summary>
        public static List<int> charactersSurvivals;
        public static List<int> charactersManiaks;

        public StoragePlayerData storagePlayerDataValue;

        /// <summary>
        /// Set before parsing starts, so the body of Init runs once per process even if a parse
        /// step throws.
        /// </summary>
        public static bool isInited;

        public static CharactersStorage LocalValue
        {
            get
            {
                // Init must come first because Load may create a fresh storage, and a new
                // StoragePlayerData reads Characters. A save lacking player data, such as one
                // written from a bare new CharactersStorage, gets a default one here.
                Init();
                if (Local == null) Load();
                if (Local.storagePlayerDataValue == null) Local.storagePlayerDataValue = new StoragePlayerData();
                return Local;
            }
        }

        #region InventoryItems

        /// <summary>
        /// True when the id contains "FirstAid" or "ToolBox" as a case-sensitive substring, so
        /// "FirstAidBig" also matches.
        /// </summary>
        public static bool CheckItemUsefullProgress(string itemId)
        {
            return itemId.IndexOf("FirstAid") >= 0 || itemId.IndexOf("ToolBox") >= 0;
        }

        #endregion

        #region init

        /// <summary>
        /// Picks an id from the survivor or maniac pool through NGUITools.RandomRange with bounds 0
        /// and Count - 1, so the chosen pool needs at least one id.
        /// </summary>
        public static int GetRandomCharacter(bool isSurvival)
        {
            if (isSurvival)
                return charactersSurvivals[NGUITools.RandomRange(0, charactersSurvivals.Count - 1)];
            return charactersManiaks[NGUITools.RandomRange(0, charactersManiaks.Count - 1)];
        }

        /// <summary>
        /// skillPos is a position from 0 to 9 in the character's skill list, not a skill id; that
        /// entry's id is then looked up in Skills. An unused position returns null, while an
        /// unknown charId or skill id throws KeyNotFoundException.
        /// </summary>
        public static SkillData GetSkill(int charId, int skillPos)
        {
            if (Characters[charId].skills[skillPos] != null)
                return Skills[Characters[charId].skills[skillPos].id];
            return null;
        }

        public static AbilityData GetAbility(string name)
        {
            return !Abilities.ContainsKey(name) ? null : Abilities[name];
        }

        /// <summary>
        /// Uses the Random extension on the item dictionary and returns the value of the chosen
        /// entry.
        /// </summary>
        public static ItemData GetRandomItem()
        {
            return Items.Random().Value;
        }

        public static void Init()
        {
            if (isInited) return;
            isInited = true;
            JSONNode config = SaveLoad.LoadJSON("Config/config");

            charactersSurvivals = new List<int>();
            charactersManiaks = new List<int>();

            // No parser reads another's table. Characters keep only skill ids, so Skills may be
            // filled after them. Each parser replaces its own dictionary, while the two role pools
            // are reset just above.
            ParseExperienceLevels(config["Exp"]);
            ParseCharacters(config["Characters"]);
            ParseSkills(config["Skills"]);
            ParseAbilities(config["Abilities"]);
            ParseItems(config["Items"]);
        }

        /// <summary>
        /// Maps each level to its listed experience. AddExpirience treats the entry for the next
        /// level as the amount needed from zero. A duplicate level makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        private static void ParseExperienceLevels(JSONNode node)
        {
            LevelExperience = new Dictionary<int, int>();
            node.Children.ToList().ForEach(exp =>
            {
                LevelExperience.Add(exp["level"].AsInt, exp["experience"].AsInt);
            });
        }

        private static void ParseCharacters(JSONNode node)
        {
            Characters = new Dictionary<int, CharacterData>();
            node.Children.ToList().ForEach(character =>
            {
                CharacterData data = new CharacterData();
                data.id = character["id"].AsInt;
                // Any role text containing "Surv" counts as a survivor; everything else, including
                // an empty value, becomes a maniac.
                data.role = character["role"].Value.IndexOf("Surv") >= 0 ? Role.Survivor : Role.Maniac;
                if (data.role == Role.Survivor)
                    charactersSurvivals.Add(data.id);
                else
                    charactersManiaks.Add(data.id);
                data.name = character["name"].Value;
                // Spaces are stripped before splitting, so "1, 2_1" gives the entries "1" and
                // "2_1". More than ten entries overflow the ten-slot array.
                string[] skills = character["skills"].Value.Replace(" ", string.Empty).Split(',');
                for (int i = 0; i < skills.Length; i++)
                    data.skills[i] = new CharacterSkillData(skills[i]);
                data.speed = character["speed"].AsFloat;
                data.radius = character["radius"].AsFloat;
                data.recovery = character["recovery"].AsFloat;
                data.vision_distance = character["vision_distance"].AsFloat;
                // A duplicate id throws ArgumentException, after the id has already joined a role
                // pool.
                Characters.Add(data.id, data);
            });
        }

        private static void ParseSkills(JSONNode node)
        {
            Skills = new Dictionary<int, SkillData>();
            node.Children.ToList().ForEach(skill =>
            {
                SkillData data = new SkillData();
                data.id = skill["id"].AsInt;
                data.name = skill["name"].Value;
                // Any non-empty isActive value, even "0", marks the skill active.
                data.isActive = !string.IsNullOrEmpty(skill["isActive"].Value);
                data.description_dialog = skill["description_dialog"].Value;
                data.description_level = skill["description_level"].Value;
                data.description_tree = skill["description_tree"].Value;
                data.description_coef = skill["description_coef"].AsFloat;
                data.effectname = skill["effect_name"].Value;
                // After spaces are removed, the parameters become one string per line.
                data.parameters = skill["parameters"].Value.Replace(" ", string.Empty).Split('\n');
                Skills.Add(data.id, data);
            });
        }

        private static void ParseAbilities(JSONNode node)
        {
            Abilities = new Dictionary<string, AbilityData>();
            node.Children.ToList().ForEach(ability =>
            {
                AbilityData data = new AbilityData();
                data.id = ability["id"].Value;
                data.title = ability["title"].Value;
                // Only the exact text "1" enables auto.
                data.auto = ability["auto"].Value == "1";
                data.parameters = ability["parameters"].Value.Replace(" ", string.Empty);
                Abilities.Add(data.id, data);

            });
        }

        private static void ParseItems(JSONNode node)
        {
            Items = new Dictionary<string, ItemData>();
            node.Children.ToList().ForEach(item =>
            {
                ItemData data = new ItemData();
                data.id = item["id"].Value;
                data.name = item["name"].Value;
                data.level = item["level"].AsInt;
                data.title = item["title"].Value;
                data.description = item["description"].Value;
                data.resource = item["resource"].AsFloat;
                data.parameters = item["parameters"].Value.Replace(" ", string.Empty);
                Items.Add(data.id, data);
            });
        }
        #endregion

        public static void Load()
        {
            // With no save file this falls back to a new, empty storage. A file holding another
            // type makes the cast throw InvalidCastException.
            Local = (CharactersStorage)SaveLoad.LoadData("Characters") ?? new CharactersStorage();
        }

        public static void Save()
        {
            // Goes through LocalValue, so saving before any load first loads or creates the data
            // it writes.
            SaveLoad.SaveData(LocalValue, "Characters");
        }

        public static void ForceRewriteSaveFile()
        {
            // Save fills this fresh storage with a default StoragePlayerData through LocalValue
            // and writes it. Clearing Local then makes the final LocalValue read load that newly
            // written file back.
            Local = new CharactersStorage();
            Save();
            Local = null;
            Local = LocalValue;
        }
    }
}
