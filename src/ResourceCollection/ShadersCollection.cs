/*
 * Holds the colored and grey shaders that GetSkill_Icon switches between. inst fetches this
 * component from the CharactersCollection object on every access.
 */
using UnityEngine;

namespace ResourceCollection {
	public class ShadersCollection : MonoBehaviour {
		public Shader shaderColored;
		public Shader shaderGray;
		
		public static ShadersCollection inst {
			get {
				return CharactersCollection.inst.GetComponent<ShadersCollection>();
			}
		}
	}
}
