/*
 * Defines level-wide data and the map objects that players act on. LevelData is a Unity component
 * that carries tuning values, references and one shared random generator. MapObject gives each
 * object a position taken from its SpawnPoint and a float state. Chest, Door, Gate and Generator
 * override that state with their own progress or open flag, and Door also picks the anchor nearest
 * to a given player. Generator sends repair progress through PlayerObject's shared reward
 * calculation and keeps class-wide tables of rewards and recent user repairs. SpawnPoint captures
 * its 2D position when Unity calls Start.
 */
namespace GameCore.Data
{
	using Common.Game.Controller.AI.Actions;
	using Common.Game.Items;
	using GameCore.Common.Game;
	using Prefabs;
	using System;
	using System.Collections.Generic;
	using UI.Map;
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using UnityEngine.UI;

	/// <summary>
	/// Level-wide settings and references set on the component, plus the timings maniacAppear,
	/// doorOpenTime and deathTime.
	/// </summary>
	public class LevelData : MonoBehaviour
	{
        public Characters characters;

		public Config.StatesList states;
		public FollowPlayerController FollowPlayer;
		public Steps steps;

		public DropView drop;
		public AIActions aiActions;

		public float maniacAppear;
		public float doorOpenTime;
		public float deathTime;

		/// <summary>
		/// One instance for the whole level, so every roll drawn from it comes from a single
		/// sequence.
		/// </summary>
		public System.Random random = new System.Random();
	}
}
namespace GameCore.Data.MapObjects
{
	using Common.Game.Items;
	using Data;
	using Prefabs;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
    using System;

    /// <summary>
    /// Opening is measured by unlockProgress: GetState reports the raw progress, and opened becomes
    /// true once it reaches 1.
    /// </summary>
    public class Chest : MapObject
	{
		public BaseItem item;
		public FloatCell unlockProgress = new FloatCell();
		public bool opened { 
			get {
				return unlockProgress.value >= 1;
			} 
		}
		public override float GetState()
		{
			return unlockProgress.value;
		}
    }
}
namespace GameCore.Data.MapObjects
{
	using Common.Game;
	using Prefabs;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// The opened flag is stored on its own and is not derived from hp.
	/// </summary>
	public class Door : MapObject
	{
        public bool opened;

		public Cell<float> hp = new Cell<float>(1);
		public Stream<PlayerObject> hitStream = new Stream<PlayerObject>();

		public List<Point> anchors;

		/// <summary>
		/// Reports damage, not health: hp 1 gives 0, and hp 0.25 gives 0.75.
		/// </summary>
		public override float GetState()
		{
			return 1 - hp.value;
		}
		public override Point GetPosition(PlayerObject player)
		{
			// Returns the anchor closest to the player's current position. If anchors is empty,
			// FirstOrDefault yields the default Point.
			return anchors.OrderBy(val => val.Distance(player.GetPosition())).FirstOrDefault();
		}
	}
}
namespace GameCore.Data.MapObjects
{
	using Prefabs;
	using System;

	public class Exit : MapObject
	{
		public float distance = 5;
    }
}
namespace GameCore.Data.MapObjects
{
	using Prefabs;
	using System;

	public class Gate : MapObject
	{
		public Cell<bool> opened = new BoolCell();

		/// <summary>
		/// Maps the open flag to 0 or 1, so it matches the float state the other map objects
		/// report.
		/// </summary>
		public override float GetState()
		{
			return !opened.value ? 0f : 1f;
		}
	}
}
namespace GameCore.Data.MapObjects
{
	using Common.Game;
	using Common.Game.Items;
	using Data;
	using Prefabs;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UniRx;
	using UnityEngine;

	public class Generator : MapObject
	{
		public List<Point> anchors;

		/// <summary>
		/// Static, so it is shared by every generator. It maps a target to the realtime of its most
		/// recent user repair.
		/// </summary>
		public static Dictionary<MapObject, float> dictUserRepairGenerators = new Dictionary<MapObject, float>();

		public Stream<PlayerObject> hitStream = new Stream<PlayerObject>();
		public FloatCell repairProgress = new FloatCell();
		public FloatCell destroyProgress = new FloatCell();
		public Cell<bool> repaired = new Cell<bool>();

		Dictionary<PlayerObject, float> dictionaryOfRepairing = new Dictionary<PlayerObject, float>();

		public static Dictionary<PlayerObject, int> dictionaryRewardRepairingComplete = new Dictionary<PlayerObject, int>();
		public static Dictionary<PlayerObject, int> dictionaryRewardRepairingHelped = new Dictionary<PlayerObject, int>();

		/// <summary>
		/// Adds the target or overwrites its timestamp, so only the latest call counts.
		/// </summary>
		public static void UserRepairGenerator(MapObject target)
		{
			if (dictUserRepairGenerators.ContainsKey(target))
			{
                dictUserRepairGenerators[target] = Time.realtimeSinceStartup;
			}
			else
			{
				dictUserRepairGenerators.Add(target, Time.realtimeSinceStartup);
			}
		}

		public static bool CheckUserRepairGenerator(MapObject target)
		{
            if (!dictUserRepairGenerators.ContainsKey(target))
            {
                return false;
            }
            // A repair counts as ongoing for 0.5 seconds. Marked at 10.0, a check at 10.4 gives
            // true and a check at 10.6 gives false. A target that was never marked gives false.
            return ( Time.realtimeSinceStartup - dictUserRepairGenerators[target]) < 0.5f;
		}

		/// <summary>
		/// Must be called before repaired follows repairProgress; until then repaired keeps its
		/// initial value.
		/// </summary>
		public void Init()
		{
            repairProgress.ListenUpdates(val => 
            { 
                // Becomes true once progress reaches 1. It turns false again if progress drops,
                // for example when ResetRepairingState sets it to 0.
                repaired.value = val >= 1; 
            },Priority.Normal);
        }

        public override float GetState()
        {
            return repairProgress.value;
        }

        /// <summary>
        /// Uses the class-wide reward tables with this generator's own share table. A negative
        /// value lowers progress and scales the shares down.
        /// </summary>
        public void RepairByCharacter(PlayerObject playerObject, float value)
        {
            PlayerObject.UpdateValueWithRewardCalculation(dictionaryRewardRepairingComplete, dictionaryRewardRepairingHelped, dictionaryOfRepairing, repairProgress, value, playerObject);
        }

        /// <summary>
        /// Clears progress and per-player shares. The static reward tallies are left as they are.
        /// </summary>
        public void ResetRepairingState()
		{
			repairProgress.value = 0;
			dictionaryOfRepairing.Clear();
		}

	}
}
namespace GameCore.Data
{
	using Prefabs;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	public class MapObject : IMapObject
	{
		public SpawnPoint spawnPoint;
	    string uniqueID;
		/// <summary>
		/// Caches the text of GetHashCode on the first call, so later calls return the same string.
		/// </summary>
		public string GetUniqueID() {
		    if (uniqueID == null)
		    {
		        uniqueID = GetHashCode().ToString();
            }
		    return uniqueID;
		}

        public virtual Point GetPosition()
		{
			// Without a spawn point the position is Point.Empty.
			return spawnPoint == null ? Point.Empty : spawnPoint.position;
		}

		public virtual Point GetPosition(PlayerObject player)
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
	}
}
namespace GameCore.Data
{
	using Common.Game.Abilities;
	using Prefabs;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// A fixed point on the map: its position never changes, its state is 0 and it has no
	/// abilities.
	/// </summary>
	public class MapPoint : IMapObject
	{
		public Point position;
		string uniqueID;
		public string GetUniqueID()
		{
			if (uniqueID == null)
			{
				uniqueID = GetHashCode().ToString();
			}
			return uniqueID;
		}

		public Point GetPosition()
		{
			return position;
		}

		public Point GetPosition(PlayerObject player)
		{
			return position;
		}

		public float GetState()
		{
			return 0;
		}

		public float Distance(IMapObject target)
		{
			return GetPosition().Distance(target.GetPosition());
		}

		public List<BaseAbility> GetAbilities()
		{
			return new List<BaseAbility>();
		}
	}
}
namespace GameCore.Data
{
	using System;
	using UnityEngine;

	public class SpawnPoint : MonoBehaviour {
		public SpawnType type;
		public bool ignore;
        public bool hidden;
		[Range(0, 360)]
		public float direction;
		[Range(0, 360)]
		public float angleRange;
		[Range(0, 100)]
		public float distance;

		public Point position { get; private set; }
		void Start()
		{
			// Read once in Start, so the transform moving later does not change position.
			position = GameCore.Tools.GeomUtils.ConvertTopDownTo2D(transform.position);
		}

        public Point randomPoint
        {
            get
            {
                // The angle is the yaw minus 90, plus direction, plus a random offset in
                // ±angleRange/2. Yaw 90, direction 30 and angleRange 60 give an angle between 0
                // and 60.
                var angle = (transform.eulerAngles.y - 90) + direction + UnityEngine.Random.Range(-angleRange, angleRange) * 0.5f;
                // The result is an offset scaled by distance. It is not added to position.
                return Point.FromAngle(angle) * distance;
            }
        }
    }
}
