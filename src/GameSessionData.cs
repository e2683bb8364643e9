/*
 * Static slots for four survivor players and one maniac. GenerateRandom fills a slot: a maniac
 * gets character id 100, a survivor gets a random id, and both get a name and avatar.
 */
using UnityEngine;
using ResourceCollection;


public class GameSessionData : MonoBehaviour {
	
	public static PlayerData[] palyerSurvivals=new PlayerData[]{new PlayerData(),new PlayerData(),new PlayerData(),new PlayerData()};
	public static PlayerData playerManiak=new PlayerData();
	
	public class PlayerData{
		public bool isCurrentPlayer;
		public string playerName;
		public Sprite playerAvatar;
		public bool isManiak;
		public int characterId;
		private int avatarNum;
		
		public void GenerateRandom(bool isManiakValue){
			isCurrentPlayer=false;
			isManiak=isManiakValue;
			if(isManiak){
				characterId=100;
			} else{
				characterId=NGUITools.RandomRange(0,1);
			}
			
			// One non-repeating avatar index chosen by CharactersCollection supplies both the name
			// and the sprite, so the two always match.
			avatarNum=CharactersCollection.GetRandomAvatarNum();
						
			playerName=CharactersCollection.GetAvatarName(avatarNum);
			playerAvatar=CharactersCollection.GetAvatarImage(avatarNum);			
		}
	}
}
