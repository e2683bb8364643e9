/*
 * A skill id with its list of icon sprites.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ResourceCollection {
	public class CharactersCollectionSkillData : MonoBehaviour {
		public int id;
		public List<Sprite> Icon;
	}
}
