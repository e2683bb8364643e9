/*
 * Inspector-set movement, size, recovery and vision values for a character, plus its prefab.
 */
using UnityEngine;

namespace GameCore.Data {
	public class CharacterData : MonoBehaviour {
		public float speed;
		public float radius;
		public float recovery;
		public float visionDistance;
        public GameObject prefab;
    }
}
