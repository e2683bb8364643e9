/*
 * An item icon together with the background color used for it.
 */
using UnityEngine;

namespace ResourceCollection {
	public class CharactersCollectionItemsData : MonoBehaviour {
		public Sprite Icon;
		public Color colorOfItemBg;
	}
}
