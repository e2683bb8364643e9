/*
 * On Start, gathers the StateConfig children into a dictionary keyed by the integer value of each
 * state. The dictionary is null before Start, and two children with the same state make
 * ToDictionary throw.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameCore.Data.Config {
	public class StatesList : MonoBehaviour {
		[HideInInspector]
		public Dictionary<int,StateConfig> states;

		void Start()
		{
			states = GetComponentsInChildren<StateConfig>().ToDictionary((val)=>(int)val.state);
		}
	}
}
