/*
 * Holds the string keys for the named sounds and background tracks passed to AudioManager. The
 * class has no behaviour, only static fields, which can be reassigned at runtime.
 */
using UnityEngine;


namespace GameCore.Common.AudioSystem
{
public class AudioList : MonoBehaviour {

	/// <summary>
	/// AudioManager queues BackgroundMain at startup. A background key missing from the background
	/// manifest is loaded straight from resources at full level.
	/// </summary>
	public static string BackgroundMain 	= "Ambience_Hell_02";
	public static string BackgroundBattle 	= "Ambience_MonstersBelly_00";

	/// <summary>
	/// Effect keys must match the first field of a SoundManifest line, because Play looks them up
	/// by that name and only logs when the name is absent.
	/// </summary>
	public static string MenuClick 			= "menu_click";
	public static string MenuEvent			= "menu_event";
	public static string MenuClickError 	= "departure_notification";
	public static string WindowOpenWind 	= "open_window";
	public static string DoorOpen 			= "action-doorhandle02";
	
	public static string Attack 			= "ManiakWeapon";
	public static string AttackBit			= "pvp_attack";
	public static string AttackKnife		= "Stab_Knife_01";
	public static string Scream 			= "Scream_Male_03";
	public static string ScreamWoman		= "enemy_colosseum_death_woman_2";
	public static string ScreamPainMen		= "enemy_colosseum_death2";
	public static string ScreamPainWomen	= "enemy_colosseum_death_woman_1";
	public static string PlayerRevive		= "action-squelch02";
	public static string PlayerRepair		= "Bonecrack_03";
	public static string HeartBit			= "heartbeat";
	public static string EvilLaugh			= "Laugh_Evil_02";

	public static string OpenChest 			= "arena_item_drop";
	public static string Win				= "Jingle_Win_00";
	public static string Lose				= "Laugh_Evil_00";
	public static string GoodEvent			= "Jingle_Achievement_00";
	public static string BadEvent			= "Jingle_Lose_00";
	public static string ExitsOpened		= "main_cooldown";
	public static string NewLevel			= "new_level";

	public static string RewardWin			= "reward_win";
	public static string RewardLose			= "reward_lose2";
	public static string ItemDrop			= "water-drop03";
	public static string SkillUpgrade       = "skill_click";

}
}
