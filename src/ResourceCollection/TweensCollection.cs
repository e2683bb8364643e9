/*
 * Inspector-set animation curves. inst looks up this component on the CharactersCollection object
 * on each access, without caching.
 */
using UnityEngine;

namespace ResourceCollection {
	public class TweensCollection : MonoBehaviour {
		public AnimationCurve curveJump;
		public AnimationCurve wave;
		public AnimationCurve semiWave;
		public AnimationCurve line;
		
		public static TweensCollection inst {
			get {
				return CharactersCollection.inst.GetComponent<TweensCollection>();
			}
		}
	}
}
