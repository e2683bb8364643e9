/*
 * Links a Gate model to its animated scene object. When the gate's `opened` value turns true, the
 * area is marked walkable in the A* graph and the Open animation plays. The collider is then
 * disabled after `duration` seconds. `Start` registers the controller by the SpawnPoint on the
 * same object.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using GameCore.Data;
using GameCore.Data.MapObjects;

namespace GameCore.Common.Game.Objects
{
	public class GateController : MonoBehaviour
	{
		public Collider collider;
		private Gate _gate;

		public Gate gate
		{
			set
			{
				_gate = value;
				_gate.opened.Bind(val =>
					{
						if (val)
						{
							EnableWalkability();
							// The animation speed is scaled so that the Open clip finishes in
							// `duration`. The default of 10 gives speed 1, and a duration of 5
							// gives speed 2.
							animator.SetFloat("speed", 10/duration);
							animator.Play("Open");
							Invoke("DisableCollider", duration);
						}
					});
			}
		}

		public Animator animator;
		public float duration = 10;

		private void Start() {
            gates.Add(GetComponent<SpawnPoint>(), this);
        }

		private void DisableCollider()
		{
			collider.enabled = false;
		}

		public void EnableWalkability()
        {
			var bounds = collider.bounds;
			// The collider bounds grow by 0.3 so that graph nodes along the gate's edges are also
			// updated.
			bounds.Expand(0.3f);
            var guo = new GraphUpdateObject(bounds);
            guo.modifyWalkability = true;
            guo.setWalkability = true;
			AstarPath.active.UpdateGraphs (guo);
        }

		public void DisableWalkability()
        {
			var bounds = collider.bounds;
			bounds.Expand(0.3f);
            var guo = new GraphUpdateObject(bounds);
            guo.modifyWalkability = true;
            guo.setWalkability = false;
			AstarPath.active.UpdateGraphs (guo);
        }

		public static Dictionary<SpawnPoint, GateController> gates = new Dictionary<SpawnPoint, GateController>();
	}
}
