/*
 * Inspector-set speed and duration for one PlayerState.
 */
using UnityEngine;

namespace GameCore.Data.Config {
	public class StateConfig : MonoBehaviour {
		public PlayerState state;
		public float speed;
		public float duration;
	}
}
