/*
 * Runtime object for one player on the map. It wraps PlayerData for position and state, and holds
 * skills, abilities, effects, item slots, visibility flags and event streams. Effects are the main
 * source of modifiers: GetModifier adds every effect's value for a key to a base. Listeners set up
 * in the constructor recompute stunned and cameraDistance on each effect update and roll each
 * scream's success. Heal and free progress go through UpdateValueWithRewardCalculation, which
 * tracks each helper's share and tallies rewards in static tables. Step is the per-tick update
 * that ages notifications and countdowns.
 */
namespace GameCore.Data
{
	using Common.Game.Abilities;
	using Common.Game.Effects;
	using Common.Game.Items;
	using Common.Game.Skills;
	using Data.Config;
	using Server.Game;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class PlayerObject : IMapObject
	{
		string uniqueID;
		public string GetUniqueID()
		{
			if (uniqueID == null)
			{
				uniqueID = GetHashCode().ToString();
			}
			return uniqueID;
		}

		public PlayerData state;
		/// <summary>
		/// Written by SetVisible. A missing key reads as not visible.
		/// </summary>
		public Dictionary<IMapObject, bool> visibility = new Dictionary<IMapObject, bool>();

		public CharacterData data;
		public List<BaseSkill> skills = new List<BaseSkill>();
		public List<BaseAbility> abilities = new List<BaseAbility>();
		public bool ready;
		public CellList<BaseEffect> effects = new CellList<BaseEffect>();
		/// <summary>
		/// Capacity 3 only reserves space. The list starts with no cells, so slot cells must be
		/// added before items can be placed.
		/// </summary>
		public List<Cell<BaseItem>> slots = new List<Cell<BaseItem>>(3);

		public Stream<AbilityCheckResult> abilityStream = new Stream<AbilityCheckResult>();
		public Stream<BaseAbility> abilityStartStream = new Stream<BaseAbility>();
		public Stream<BaseAbility, float> abilityProgressDeltaStream = new Stream<BaseAbility, float>();
		public Stream<Scream> screamStream = new Stream<Scream>();
		public Stream<string> damageStream = new Stream<string>();
		public Stream<string> specialActionStream = new Stream<string>();
		public Stream<PlayerObject> hitStream = new Stream<PlayerObject>();
		public Stream<IMapObject> attackStream = new Stream<IMapObject>();
		public Stream<float> speedStream = new Stream<float>();
		public Stream<float> deathStream = new Stream<float>();
		public int deathCount = 0;
		public CellList<MinimapNotification> notifications = new CellList<MinimapNotification>();
		public Cell<bool> moved = new BoolCell();
		public Cell<bool> stunned = new BoolCell();
		/// <summary>
		/// Starts at 45, the same base that the effect listener passes to GetModifier.
		/// </summary>
		public Cell<float> cameraDistance = new Cell<float>(45f);

		/// <summary>
		/// Defaults for SendNotification and Step: the alert range is 200, the radius that counts
		/// as reached is 5, and the lifetime is 5.
		/// </summary>
		private static float notificationDistance = 200;
		private static float notificationNearDistance = 5;
		private static float notificationTime = 5;
		public float timeBeforeScreamPain = 0f;
		public float timeBeforeScreamFear = 0f;
		public float timeBeforeStartGame = 0f;
		/// <summary>
		/// Both heal timers are set to 0.3 by HealByCharacter and FreeByCharacter and counted down
		/// in Step.
		/// </summary>
		public float timerHealSelf = 0f;
		public float timerHealByOther = 0f;

		public FloatCell healProgress = new FloatCell();
		public FloatCell freeProgress = new FloatCell();
		public FloatCell deathProgress = new FloatCell();

		/// <summary>
		/// Each helper's share of the current heal or free progress. Cleared when that progress is
		/// reset.
		/// </summary>
		Dictionary<PlayerObject, float> dictionaryOfHealing = new Dictionary<PlayerObject, float>();
		Dictionary<PlayerObject, float> dictionaryOfFree = new Dictionary<PlayerObject, float>();

		/// <summary>
		/// Static, so these counts build up across every player object.
		/// </summary>
		public static Dictionary<PlayerObject, int> dictionaryRewardHealComplete = new Dictionary<PlayerObject, int>();
		public static Dictionary<PlayerObject, int> dictionaryRewardHealHelped = new Dictionary<PlayerObject, int>();
		public static Dictionary<PlayerObject, int> dictionaryRewardFreeComplete = new Dictionary<PlayerObject, int>();
		public static Dictionary<PlayerObject, int> dictionaryRewardFreeHelped = new Dictionary<PlayerObject, int>();

		public PlayerObject()
		{
			// Stunned is true whenever any StunEffect is present after an update.
			effects.updateStream.Listen(val => stunned.value = effects.OfType<StunEffect>().Any(), Priority.Normal);
			// 45 plus the cameraDistance values of all effects.
			effects.updateStream.Listen(val => cameraDistance.value = GetModifier("cameraDistance", 45f), Priority.Normal);
			screamStream.Listen(val =>
			{
				// For example, a base chance of 0.4 with effects adding 0.5 to "<type>.chance"
				// gives 0.4 × 1.5 = 0.6. The scream succeeds if NextDouble returns 0.6 or less.
				var chance = val.chance * GetModifier(val.type + ".chance");
				var randomValue = GameLogic.levelData.random.NextDouble();
				val.success = (randomValue <= chance);
			}, Priority.Normal);
		}


		public Point GetPosition()
		{
			return state.position.value;
		}

		public Point GetPosition(PlayerObject player)
		{
			return GetPosition();
		}
		public virtual float GetState()
		{
			return 1;
		}
		public float Distance(IMapObject target)
		{
			return GetPosition().Distance(target.GetPosition());
		}
		public float Distance(Point target)
		{
			return GetPosition().Distance(target);
		}

		/// <summary>
		/// True if the current state equals any listed state. An empty list gives false.
		/// </summary>
		public bool CheckState(params PlayerState[] parameters)
		{
			var playerState = state.state.value;
			var index = 0;
			var length = parameters.Length;
			while (index < length)
			{
				if (parameters[index] == playerState)
				{
					return true;
				}
				index++;
			}
			return false;
		}
		public bool CheckState(List<PlayerState> parameters)
		{
			var playerState = state.state.value;
			var index = 0;
			var length = parameters.Count;
			while (index < length)
			{
				if (parameters[index] == playerState)
				{
					return true;
				}
				index++;
			}
			return false;
		}
		public float speedMultiplier
		{
			get
			{
				// The state enum's integer value indexes the configured states list, so the two
				// must stay in the same order.
				var config = GameLogic.levelData.states.states[(int)state.state.value];
				// Speed is additive: config speed 1 with +0.2 from effects gives 1.2. Duration
				// below is multiplicative: config duration 2 with +0.5 gives 2 × 1.5 = 3.
				return GetModifier(config.name + ".speed", config.speed);
			}
		}

		public float durationMultilpier
		{
			get
			{
				var config = GameLogic.levelData.states.states[(int)state.state.value];
				return config.duration * GetModifier(config.name + ".duration");
			}
		}

		public void SetVisible(IMapObject obj, bool visible)
		{
			visibility[obj] = visible;
		}
		public bool GetVisible(IMapObject obj)
		{
			return obj != null && visibility.ContainsKey(obj) && visibility[obj];
		}

		/// <summary>
		/// Returns the first skill of type T, or null if none matches.
		/// </summary>
		public T GetSkill<T>() where T : BaseSkill
		{
			var index = 0;
			var count = skills.Count;
			var result = default(T);
			while (index < count)
			{
				result = skills[index] as T;
				if (result != null)
				{
					return result;
				}
				index++;
			}
			return result;
		}
		public T GetAbility<T>(bool active = false) where T : BaseAbility
		{
			var index = 0;
			var count = abilities.Count;
			var result = default(T);
			while (index < count)
			{
				result = abilities[index] as T;
				if (result != null)
				{
					// When active is set, only a busy ability of type T is returned. A match that
					// is not busy is skipped, and if no busy one is found the result is null.
					if (!active || result.busy)
					{
						return result;
					}
				}
				index++;
			}
			return null;
		}
		public bool isBusy
		{
			get
			{
				return abilities.Any(abil => abil.busy);
			}
		}
		public bool HasEffect<T>() where T : BaseEffect
		{
			var index = 0;
			var count = effects.Count;
			while (index < count)
			{
				if (effects[index] is T)
				{
					return true;
				}
				index++;
			}
			return false;
		}
		/// <summary>
		/// The base plus each effect's value for the parameter. With no effects the base comes back
		/// unchanged.
		/// </summary>
		public float GetModifier(string parameter, float baseValue = 1)
		{
			var result = baseValue;
			var index = 0;
			var count = effects.Count;
			while (index < count)
			{
				result += effects[index].GetValue(parameter);
				index++;
			}
			return result;
		}
		/// <summary>
		/// Matching is by runtime type, and the item is returned as BaseItem.
		/// </summary>
		public BaseItem GetItem<T>()
		{
			var index = 0;
			var count = slots.Count;
			while (index < count)
			{
				var item = slots[index].value;
				if (item != null && item is T)
				{
					return item;
				}
				index++;
			}
			return null;
		}
        
		/// <summary>
		/// True only if an existing slot cell holds no item. With no cells it returns false.
		/// </summary>
		public bool HasEmptySlot()
		{
			var index = 0;
			var count = slots.Count;
			while (index < count)
			{
				var item = slots[index].value;
				if (item == null)
				{
					return true;
				}
				index++;
			}
			return false;
		}

        /// <summary>
        /// Null cells and empty slots are skipped.
        /// </summary>
        public bool CheckActiveFirstAid()
        {
            foreach (var slot in slots)
            {
                if (slot == null || slot.value == null)
                {
                    continue;
                }
                if (slot.value is Common.Game.Items.FirstAid && slot.value.active.value )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Drops null notifications and targets farther than distance. Passing 0 or less for
        /// distance or time uses the defaults. The incoming object is stamped with the time and the
        /// target's current position. If one with the same event and target is already listed, that
        /// one is refreshed and the new object is not added.
        /// </summary>
        public void SendNotification(MinimapNotification notification, float time = 0, float distance = 0)
		{
			if (notification == null)
			{
				return;
			}
            if (distance <= 0)
            {
                distance = notificationDistance;
            }
			if (notification.target.Distance(this) > distance)
            {
				return;
            }
            if (time <= 0)
			{
				time = notificationTime;
			}
			notification.time = time;
			notification.position = notification.target.GetPosition();
			var existing = notifications.FirstOrDefault(not => not.minimapEvent == notification.minimapEvent && not.target == notification.target);
			if (existing != null)
			{
				existing.position = notification.position;
				existing.time = notification.time;
				return;
			}
			notifications.Add(notification);
		}

		/// <summary>
		/// Adds div to a 0–1 progress value while keeping each contributor's share in dictProgress.
		/// When the value reaches 1 the shares become rewards. A negative div lowers the value and
		/// scales the shares. Nothing happens for div 0, or for a positive div once the value is
		/// already 1.
		/// </summary>
		public static void UpdateValueWithRewardCalculation(Dictionary<PlayerObject, int> dictCompleted, Dictionary<PlayerObject, int> dictHelped, Dictionary<PlayerObject, float> dictProgress, FloatCell valueCell, float div, PlayerObject playerObject)
		{
			if (div > 0 && valueCell.value < 1)
			{
				var completed = false;
				// The final step only counts what was left: at 0.8, a step of 0.3 is credited as
				// 0.2.
				if (valueCell.value + div >= 1)
				{
					div = 1 - valueCell.value;
					completed = true;
				}
				else
				{
					valueCell.value += div;
				}

				if (dictProgress.ContainsKey(playerObject))
				{
					dictProgress[playerObject] += div;
				}
				else
				{
					dictProgress.Add(playerObject, div);
				}

				if (completed)
				{

					if (dictProgress.Count > 0)
					{
						foreach (var playerObj in dictProgress.Keys.ToList())
						{
							// A share above 0.5 counts as one completion. A smaller share becomes
							// helped points, so 0.35 gives 35. While the shares add up to no more
							// than 1, at most one contributor can pass 0.5.
							if (dictProgress[playerObj] > 0.5f)
							{
								if (dictCompleted.ContainsKey(playerObj))
								{
									dictCompleted[playerObj] += 1;
								}
								else
								{
									dictCompleted.Add(playerObj, 1);
								}
							}
							else
							{
								if (dictHelped.ContainsKey(playerObj))
								{
									dictHelped[playerObj] += (int)(dictProgress[playerObj] * 100);
								}
								else
								{
									dictHelped.Add(playerObj, (int)(dictProgress[playerObj] * 100));
								}
							}
						}
					}
					valueCell.value = 1;
				}
			}
			else
			{
				if (div < 0 && valueCell.value >= 0)
				{
					// A drop that reaches zero wipes the value and all shares.
					if (valueCell.value <= -div)
					{
						valueCell.value = 0;
						dictProgress.Clear();
					}
					else
					{
						var oldValue = valueCell.value;
						valueCell.value += div;
						if (dictProgress.Count > 0)
						{
							foreach (var playerObj in dictProgress.Keys.ToList())
							{
								// Shares are scaled by the same ratio as the value, so they keep
								// adding up to it. At 0.6, a drop of 0.2 multiplies each share by
								// 0.4/0.6. oldValue exceeds -div here, so it is positive.
								dictProgress[playerObj] = dictProgress[playerObj] * valueCell.value / oldValue;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Self-healing adds straight to healProgress, capped at 1, with no shares or rewards.
		/// Healing by another player goes through the reward calculation. Each path restarts its
		/// own 0.3 countdown.
		/// </summary>
		public void HealByCharacter(PlayerObject playerObject, float value)
		{
			if (playerObject == this)
			{
				timerHealSelf = 0.3f;

				healProgress.value += value;
				if (healProgress.value > 1)
				{
					healProgress.value = 1;
				}
			}
			else
			{
				timerHealByOther = 0.3f;

				UpdateValueWithRewardCalculation(dictionaryRewardHealComplete, dictionaryRewardHealHelped, dictionaryOfHealing, healProgress, value, playerObject);

			}
		}

		/// <summary>
		/// Same flow as HealByCharacter but on freeProgress, and it reuses the same two heal
		/// timers.
		/// </summary>
		public void FreeByCharacter(PlayerObject playerObject, float value)
		{
			if (playerObject == this)
			{
				timerHealSelf = 0.3f;

				freeProgress.value += value;
				if (freeProgress.value > 1)
				{
					freeProgress.value = 1;
				}
			}
			else
			{
				timerHealByOther = 0.3f;

				UpdateValueWithRewardCalculation(dictionaryRewardFreeComplete, dictionaryRewardFreeHelped, dictionaryOfFree, freeProgress, value, playerObject);

            }
		}

		/// <summary>
		/// Only progress and shares are cleared. The static reward tallies stay.
		/// </summary>
		public void ResetCalculationHeal()
		{
			healProgress.value = 0;
			dictionaryOfHealing.Clear();
		}

		public void ResetCalculationFree()
		{
			freeProgress.value = 0;
			dictionaryOfFree.Clear();
		}

		public void Step(float delta, bool isSurvival)
		{
			if (timeBeforeStartGame > 0)
			{
				timeBeforeStartGame -= delta;
				if (timeBeforeStartGame < 0)
				{
					timeBeforeStartGame = 0;
				}
			}

			var index = 0;
			// A notification within 5 units is zeroed and removed in this same pass. Otherwise
			// delay runs down first, then time, then the notification is removed. Stepping the
			// index back after removal keeps the next entry from being skipped.
			while (index < notifications.Count)
			{
				var notification = notifications[index];
				var distance = notification.position.Distance(GetPosition());
				if (distance < notificationNearDistance)
				{
					notification.delay = 0;
					notification.time = 0;
				}
				if (notification.delay > 0)
				{
					notification.delay -= delta;
				}
				else if (notification.time > 0)
				{
					notification.time -= delta;
				}
				else
				{
					notifications.Remove(notification);
					index--;
				}
				index++;
			}

            // The heal countdowns only tick in survival mode. Otherwise they keep their last
            // value.
            if (isSurvival)
            {
                if (timerHealSelf > 0)
                {
                    timerHealSelf -= delta;
                    if (timerHealSelf < 0)
                    {
                        timerHealSelf = 0;
                    }
                }

                if (timerHealByOther > 0)
                {
                    timerHealByOther -= delta;
                    if (timerHealByOther < 0)
                    {
                        timerHealByOther = 0;
                    }
                }
            }
        }
	}
}
