/*
 * Fills one level-up slot: loads the character's HD image into sprCharacter, shows its level from
 * StoragePlayerData and starts its tweens. The slot scales in at stage 1 (0.4 s), the circle
 * follows 0.15 s later (0.55 s) and the level badge at stage 2 (0.8 s).
 */
using GameCore.Data;
using ResourceCollection;
using UnityEngine;

namespace GameCore.UI.LevelUp
{
    public class UILevelUp_Character : MonoBehaviour
    {
        public TweenScale circleTS;
        public UI2DSprite sprCharacter;
        public UILabel labelLevelNum;

        public void Init(int characterId)
        {
            CharactersCollection.GetCharacterImageHd(characterId, sprCharacter);

            int currentLevel = StoragePlayerData.inst.dictionaryCharacters[characterId].level;
            labelLevelNum.text = currentLevel.ToString();

            UILevelUp.InitTween(gameObject.GetComponent<TweenScale>(), 1);
            // The level label's parent carries the badge tween, so label and background scale
            // together.
            UILevelUp.InitTween(labelLevelNum.transform.parent.GetComponent<TweenScale>(), 2);
            UILevelUp.InitTween(circleTS, 1, 0.15f);

            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
