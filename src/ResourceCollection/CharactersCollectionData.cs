/*
 * Inspector data for a character: an id and its avatar, image and HD sprites. tagId is excluded
 * from serialization.
 */
using UnityEngine;

namespace ResourceCollection {
	public class CharactersCollectionData : MonoBehaviour {
		[System.NonSerialized]
		public string tagId;
		public int id;
		public Sprite Avatar;
		public Sprite Image;
		public Sprite ImageHD;
	}
}
