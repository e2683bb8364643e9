/*
 * Static helpers that load character, skill, item and reward sprites from Resources by building
 * path strings. A non-repeating random avatar picker reads a text manifest whose lines are avatar
 * names, and an index into those lines selects both the name and the sprite file. Default avatars,
 * and the shader, color and tween components next to this one, are found through the instance on
 * "/ResourceCollection".
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore.Data;
using GameCore.Enums;

namespace ResourceCollection {
	public class CharactersCollection : MonoBehaviour {

		private static CharactersCollection instValue;
		public static CharactersCollection inst {
			get {
				if(instValue==null){
					instValue=GameObject.Find("/ResourceCollection").GetComponent<CharactersCollection>();
				}
				return instValue;
			}
		}

		private static string charactersPath="Textures/Characters/";
		private const string mainDirrectory="PlayersAvatars";
		private const string manifestName="/_manifest";
		
		/// <summary>
		/// Manifest indices not yet drawn in the current cycle.
		/// </summary>
		private static List<int> avatarsNums=new List<int>();
		private static string[] avatarNames;
		private static bool isAvatarsArrayLoaded=false;
		
		private static string skillPath="Textures/Skills/";
		private static string itemsPath="Textures/Items/";
		private static string rewardsPath = "Textures/RewardIcons/";

		public List<Sprite> defaultSurvivalsAvatars=new List<Sprite>();
		public List<Sprite> defaultManiaksAvatars=new List<Sprite>();

		public static void GetCharacterAvatar(int id,UI2DSprite spr){
			GetCharacterSprite(id,"avatar",spr);
		}

		public static void GetCharacterImageHd(int id,UI2DSprite spr){
			GetCharacterSprite(id,"imageHD",spr);			
		}
		
		/// <summary>
		/// Example: id 3 and "avatar" load "Textures/Characters/3/avatar".
		/// </summary>
		public static void GetCharacterSprite(int id, string imageName, UI2DSprite spr){
			spr.sprite2D=Resources.Load<Sprite>(charactersPath+id.ToString()+"/"+imageName);
		}

		static void AvatarsPrepareData(){
			if(isAvatarsArrayLoaded) return;
			// The flag is set before loading, so the manifest is read only once.
			isAvatarsArrayLoaded=true;
			TextAsset names=Resources.Load<TextAsset>(CharactersCollection.mainDirrectory+CharactersCollection.manifestName);
			avatarNames=names.text.Split('\n');
			
			for(int i=0;i<avatarNames.Length;i++){
				// Splitting on '\n' and then trimming '\r' also handles manifests with CRLF line
				// endings.
				avatarNames[i]=avatarNames[i].Trim('\n').Trim('\r');
			}
		}
		
		public static void SetNullAvatarsList(){
			AvatarsPrepareData();
			avatarsNums.Clear();
			// Only indices 0 to Length-3 are added, so the last two manifest lines are never
			// drawn.
			for(int i=0;i<avatarNames.Length-2;i++){
				avatarsNums.Add(i);			
			}
		}
		
		public static int GetRandomAvatarNum(){
			AvatarsPrepareData();
			// The pool refills when empty, or once more than 50 names have been drawn, counted
			// against the full manifest length.
			if(avatarsNums.Count==0||avatarsNums.Count<avatarNames.Length-50){
				// Example: a 200-line manifest fills the pool with 198 indices. After 49 draws,
				// 149 remain, which is under 150, so the 50th call refills before drawing.
				SetNullAvatarsList();				
			}
			int rnd=avatarsNums[NGUITools.RandomRange(0,avatarsNums.Count-1)];			
			// Removing the drawn index stops it repeating until the next refill.
			avatarsNums.Remove(rnd);
			return rnd;
		}
		
		public static string GetAvatarName(int num){
			return avatarNames[num];
		}
		
		public static Sprite GetAvatarImage(int num){
			return Resources.Load<Sprite>(CharactersCollection.mainDirrectory+"/"+GetAvatarName(num));			
		}
		
		/// <summary>
		/// An out-of-range num is clamped to the first or last entry. The chosen list must not be
		/// empty.
		/// </summary>
		public static Sprite GetDefaultAvatar(int num, bool isManiak){
			if(isManiak){
				if(num<0){
					return inst.defaultManiaksAvatars[0];
				}
				if(num>=inst.defaultManiaksAvatars.Count){
					return inst.defaultManiaksAvatars[inst.defaultManiaksAvatars.Count-1];
				}		
				return inst.defaultManiaksAvatars[num];
			}else{
				if(num<0){
					return inst.defaultSurvivalsAvatars[0];
				}
				if(num>=inst.defaultSurvivalsAvatars.Count){
					return inst.defaultSurvivalsAvatars[inst.defaultSurvivalsAvatars.Count-1];
				}		
				return inst.defaultSurvivalsAvatars[num];				
			}
		}

		/// <summary>
		/// Looks up the skill in the given slot of a character. A negative, too-large or empty slot
		/// clears the sprite instead of loading one.
		/// </summary>
		public static void GetSkill_Icon(int charId, int id,int level,UI2DSprite spr){
			if(id<0) {spr.sprite2D=null;return;}
			if(id>=CharactersStorage.Characters[charId].skills.Length) {spr.sprite2D=null;return;}
			if(CharactersStorage.Characters[charId].skills[id]==null) {spr.sprite2D=null;return;}
			GetSkill_Icon(CharactersStorage.Characters[charId].skills[id].id,level,spr);
		}
		public static void GetSkill_Icon(int id,int level,UI2DSprite spr){			
			// A level of 0 or less loads the level-1 icon with the grey shader. Example: skill 5
			// at level 0 loads "Textures/Skills/5/1" in grey.
			if(level<=0){
				level=1;
				spr.shader=ShadersCollection.inst.shaderGray;
			}else spr.shader=ShadersCollection.inst.shaderColored;
			
			spr.sprite2D=Resources.Load<Sprite>(skillPath+id.ToString()+"/"+level.ToString());
		}

		public static Sprite GetItem_Icon(string tag){
			// The last character of the tag is dropped. Example: "sword3" loads
			// "Textures/Items/sword", while GetItem_Color reads the trailing "3".
			tag = itemsPath+tag.Substring(0,tag.Length-1);
			return Resources.Load<Sprite>(tag);
		}
		
		public static Color GetItem_Color(string tag){
			tag=tag.Substring(tag.Length-1);
			int lvl = 0;
			// A last character that is not a digit leaves lvl at 0, which GetItemLevelColor clamps
			// to the first color.
			int.TryParse(tag, out lvl);
			return ColorCollection.inst.GetItemLevelColor(lvl);
		}

		public static Sprite GetReward_Icon(int num){
			string tag = rewardsPath+num.ToString();
			return Resources.Load<Sprite>(tag);
		}
	}
}
