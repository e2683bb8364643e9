/*
 * Links a Generator model to its scene object. Assigning `generator` stores the anchor positions
 * and plays a positional hit sound on each hit. While the generator is repaired, every physics
 * step jitters its rotation and one looping sound plays, and that sound stops when the generator
 * becomes unrepaired. The walkability methods add a path penalty of 1000 around the collider and
 * take it off again, so calls must alternate.
 */
using System.Collections.Generic;
using System.Linq;
using GameCore.Common.AudioSystem;
using GameCore.Data;
using GameCore.Data.MapObjects;
using GameCore.Tools.Physic;
using UnityEngine;

namespace GameCore.Common.Game.Objects
{
	public class GeneratorController : MonoBehaviour
	{
		private Generator _generator;

		public Generator generator
		{
			set
			{
				_generator = value;
				_generator.anchors = gameObject.GetComponentsInChildren<AnchorPoint>().Select(val => val.position).ToList();
				_generator.hitStream.Listen(val =>
					{
						AudioManager.Play(AudioList.AttackBit);
						AudioManager.AddSound3D(AudioManager.lastUsedSource, transform);
					});
			}
		}
		public Collider collider;
		private bool isAddedSound;
		private AudioSource soundSource;

		private void Start()
		{
			generators.Add(GetComponent<SpawnPoint>(), this);
		}

		private void FixedUpdate()
		{
			if (_generator == null)
				return;
			if (!_generator.repaired.value)
			{
				// Clearing the flag and source lets the next repair start a fresh loop.
				isAddedSound = false;
				if (soundSource != null)
				{
					soundSource.Stop();
					soundSource = null;
				}
			}
			else
			{
				// A random tilt between -0.5 and 0.5 degrees about X on each physics step makes
				// the generator vibrate.
				transform.localRotation = Quaternion.Euler(Vector3.right*(Random.value - 0.5f)*1);
				// `isAddedSound` makes the looping sound start only once for each repaired period.
				if (isAddedSound)
					return;
				isAddedSound = true;
				AudioManager.Play(AudioList.MenuClick);
				AudioManager.AddSound3D(AudioManager.lastUsedSource, transform);
				soundSource = AudioManager.lastUsedSource;
				soundSource.loop = true;
				soundSource.pitch = 2.0f;
			}
		}

		private void Update()
		{
			// Every generator forces a repair when W is pressed, in test builds only.
			if (!ActionManager.Instance.isReleaseVersion && Input.GetKeyDown(KeyCode.W))
				ForceRepair();
		}

		public void ForceRepair()
		{
			if (_generator == null)
				return;

			// Repairs the generator with a newly made PlayerObject as the character and an
			// argument of 1.
			_generator.RepairByCharacter(new PlayerObject(), 1);
		}

        private Pathfinding.GraphUpdateObject _graphUpdate;

        public void EnableWalkability()
        {
            // Reuses the object built by DisableWalkability and takes its 1000 penalty off again.
            // Calling this first leaves _graphUpdate null.
            _graphUpdate.addPenalty = -1000;
            AstarPath.active.UpdateGraphs (_graphUpdate);
        }

        public void DisableWalkability()
        {
            var bounds = collider.bounds;
            bounds.Expand(0.3f);
            // This is a penalty, not blocking: paths can still cross the area at a higher cost.
            // Calling this twice raises the penalty to 2000 and replaces `_graphUpdate`, so one
            // later `EnableWalkability` call removes only 1000.
            _graphUpdate = new Pathfinding.GraphUpdateObject(bounds);
            _graphUpdate.addPenalty = 1000;
            AstarPath.active.UpdateGraphs(_graphUpdate);
        }

		public static Dictionary<SpawnPoint, GeneratorController> generators = new Dictionary<SpawnPoint, GeneratorController>();
	}
}
