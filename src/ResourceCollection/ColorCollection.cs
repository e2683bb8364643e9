/*
 * Color lists indexed by item or skill level, plus two arrow colors. inst fetches the component
 * from the CharactersCollection object on every access instead of caching it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ResourceCollection {
	public class ColorCollection : MonoBehaviour {
		public List<Color> colorsItemsLevel=new List<Color>();
		public List<Color> colorsSkillsLevel=new List<Color>();
		public Color colorArrowGray;
		public Color colorArrowGreen;
		
		public static ColorCollection inst {
			get {
				return CharactersCollection.inst.GetComponent<ColorCollection>();
			}
		}

		public Color GetItemLevelColor(int lvl){
			// Levels are 1-based, so level 1 maps to index 0.
			return GetValueFromList(colorsItemsLevel,lvl-1);
		}

		public Color GetSkillLevelColor(int lvl){
			return GetValueFromList(colorsSkillsLevel,lvl-1);
		}
		
		/// <summary>
		/// Example: index -1 (level 0) returns the first color, and an index past the end returns
		/// the last. The list must not be empty.
		/// </summary>
		private Color GetValueFromList(List<Color> colorList,int num){
			if(num<0){
				return colorList[0];
			}
			if(num>=colorList.Count){
				return colorList[colorList.Count-1];
			}
			return colorList[num];
		}
	}
}
