/*
 * Builds and shows the end-of-match reward screen. Init reads the outcome from
 * GameLogic.playersLeft, from whether the played character is in the maniak list, and, for
 * survivors, from the camera player's escape state. It then sets the titles, background, colours
 * and sound, and sends a win or lose statistic. It totals experience from the static counters on
 * PlayerObject, Generator and this class, fills one of six icon slots per earned reward with
 * staggered pop-ins, and counts the total up with a TweenValue. The close button appears after the
 * count; clicking it credits the experience, saves and returns to character selection.
 */
using UnityEngine;
using GameCore.Data;
using GameCore.Tools;
using System.Collections.Generic;
using Galvaro.Tools;
using GameCore.UI.Common;
using GameCore.Data.MapObjects;
using Net;
using GameCore.Server.Game;
using GameCore.Common.AudioSystem;
using static GameCore.Common.StateMachine;
using GameCore.UI.CharacterSelection;

namespace GameCore.UI.Rewards
{
    public class UIRewards : MonoBehaviour, UIRootNode
    {
        /// <summary>
        /// Static maniak-side counters read by Init; only ResetRewards zeroes them, and Init
        /// overwrites the kill count with 4 when no players are left.
        /// </summary>
        public static int maniakHitCount = 0;
        public static int maniakCatchCount = 0;
        public static int maniakKillCount = 0;
        
        public TweenAlpha blackBackTA;
        public UI2DSprite sprBackground;
        public UILabel labelTitle;
        public UILabel labelTitleSecond;

        public GameObject prefabRewardElement;

        public TweenValue rewardTV;
        public UILabel labelReward;
        public GalvaroSimpleButton btnClose;
        /// <summary>
        /// Experience for this match: computed in Init, credited only when the close button is
        /// clicked, then zeroed so a repeated click adds nothing.
        /// </summary>
        private int totalRewardExp = 0;
		
		public Sprite sprBackSurvivalsWin;
        public Sprite sprBackSurvivalsLose;
		public Sprite sprBackManiakWin;
		public Sprite sprBackManiakLose;
		
		public Color titleColorWin;
		public Color titleColorLose;
		
		// элементы наград
		private List<UIRewards_Element> listOfElements = new List<UIRewards_Element>();
		
		/// <summary>
		/// Resolved through PanelPool on every access rather than cached here.
		/// </summary>
		public static UIRewards instance 
		{
			get 
			{
                return PanelPool.Get<UIRewards>();
			}
		}
		
		// сбросить накопленные данные о наградах
        public static void ResetRewards()
        {
            // Clears every per-player dictionary and the three maniak counters; unless it runs
            // before a new match, Init also counts rewards left over from earlier matches.
            PlayerObject.dictionaryRewardFreeComplete.Clear();
            PlayerObject.dictionaryRewardFreeHelped.Clear();
            PlayerObject.dictionaryRewardHealComplete.Clear();
            PlayerObject.dictionaryRewardHealHelped.Clear();
            Generator.dictionaryRewardRepairingComplete.Clear();
            Generator.dictionaryRewardRepairingHelped.Clear();
            maniakHitCount = 0;
            maniakCatchCount = 0;
            maniakKillCount = 0;
        }

	    /// <summary>
	    /// Stays -1 until Init stores the played character; the close handler credits experience to
	    /// this id.
	    /// </summary>
	    private int charId = -1;
        private bool isAwaked = false;
        void Awake() 
		{
            // Init also calls Awake, so this guard keeps the slots and the click handler from
            // being created twice, whichever call comes first.
            if (isAwaked)
                return;
            isAwaked = true;

            // The template is slot 0; the loop adds five clones in a 3x2 grid, 200 units apart,
            // skipping (0,0), which the template already occupies. For example, x=2, y=1 lands 400
            // right and 200 down of it.
            listOfElements.Add(prefabRewardElement.GetComponent<UIRewards_Element>());
            for (int y = 0; y < 2; y++)
            {
                for (int x = 0; x < 3; x++)
                {
                    if (y + x == 0)
                        continue;

                    GameObject newObjForReward = NGUITools.AddChild(prefabRewardElement.transform.parent.gameObject,
                                prefabRewardElement);
                    UIRewards_Element urElement = newObjForReward.GetComponent<UIRewards_Element>();
                    urElement.transform.localPosition = prefabRewardElement.transform.localPosition + Vector3.right * (x * 200) + Vector3.down * (y * 200);
                    listOfElements.Add(urElement);
                }
            }

            // Experience goes to the stored charId before totalRewardExp is cleared, and character
            // selection is rebuilt for the maniak or survivor group that the character belongs to.
            EventDelegate.Add(btnClose.onClick, delegate () {
                AudioManager.Play(AudioList.MenuClick);
                StoragePlayerDataOperations.AddExpirience(charId, totalRewardExp);
                totalRewardExp = 0;
                UICharacterSelection.instance.InitScreen(CharactersStorage.charactersManiaks.Contains(charId));
                gameObject.SetObjActive(false);
                CharactersStorage.Save();
            });
        }
		
		/// <summary>
		/// Скрипт ничего не знает о ранее насчитанных данных, поэтому он даже не знает на скольких уровнях надо производить насчёт очков награды
		/// </summary>
        public void Init()
        {
            Awake();

            UIDialogs.inst.ForcedFinish();

            charId = Level.playerCharacter.state.character.id;
            totalRewardExp = 0;
            labelReward.text = "";

			// Обработка сразу текста, в котором будет написана награда
			// Обработка очков в процессе работы

            bool isManiak = CharactersStorage.charactersManiaks.Contains(charId);

            // сохраняет всё в инвентарь
            GameLogic.SaveItemsToInventory(Level.playerCharacter.playerObject);

            // Read once; it drives the titles, the maniak win test and the survivors' allies
            // bonus.
            int playerLeft = GameLogic.playersLeft;
            bool isWin = false;

			if(isManiak)
			{
				if(playerLeft == 0) 
                    isWin = true;

				// The texts assume four victims: playersLeft 1 reads as three killed, 4 as none. 0
				// and any value outside 1..4 fall to the "killed everyone" default.
				switch(playerLeft)
				{
                    case 1:
                        labelTitle.text = "Вы убили трех жертв";
                        labelTitleSecond.text = "Но одна жертва спаслась";
                        break;
                    case 2:
                        labelTitle.text = "Вы убили двух жертв";
                        labelTitleSecond.text = "Но две жертвы спаслись";
                        break;
                    case 3:
                        labelTitle.text = "Вы убили одну жертву";
                        labelTitleSecond.text = "Но три жертвы спаслись";
                        break;
                    case 4:
                        labelTitle.text = "Вы упустили всех";
                        labelTitleSecond.text = "Плохая охота сегодня";
                        break;
                    default:
                        labelTitle.text = "Вы убили всех!";
                        labelTitleSecond.text = "Да пребудет с вами зло";
                        break;
				}

				if(isWin)
					sprBackground.sprite2D = sprBackManiakWin;
				else
					sprBackground.sprite2D = sprBackManiakLose;

			}
			else
			{
                // A survivor's win is judged by the camera's current player having escaped, not by
                // playersLeft.
                isWin = Level.instance.cameraController.currentPlayer.state.state.value == PlayerState.Escaped;
                if(isWin)
				{
                    labelTitle.text = "Вы спаслись!";
                    // playersLeft includes this player, so one is subtracted to count friends: 3
                    // gives 2, "two friends too"; 1, or anything outside 2..4, gives the default
                    // "all friends killed".
                    switch(playerLeft - 1)
					{
                        case 1:
                            labelTitleSecond.text = "И один ваш друг тоже";
                            break;
                        case 2:
                            labelTitleSecond.text = "И два ваших друга тоже";
                            break;
                        case 3:
                            labelTitleSecond.text = "И все ваши друзья тоже";
                            break;
                        default:
                            labelTitleSecond.text = "Но все ваши друзья убиты";
                            break;
                    }
                } else
				{
					labelTitle.text = "Вас убили ";
                    // In the killed branch playersLeft is used without subtracting one, so 1 reads
                    // as one friend escaped.
                    switch(playerLeft)
					{
					     case 1:
					           labelTitleSecond.text = "Но один ваш друг спасся";
					           break;
					     case 2:
					            labelTitleSecond.text = "Но два ваших друга спаслись";
					            break;
					     case 3:
					            labelTitleSecond.text = "Но трое ваших друзей спаслись";
					            break;
					     default:
							    labelTitleSecond.text = "И все ваши друзья также убиты";
							    break;
					}
				}

                if(isWin)
					sprBackground.sprite2D = sprBackSurvivalsWin;
				else
					sprBackground.sprite2D = sprBackSurvivalsLose;
			}

            if(isWin)
			{
                labelTitle.color = titleColorWin;
                labelTitleSecond.color = titleColorWin;
                AudioManager.Play(AudioList.RewardWin);
			}
			else
			{
                labelTitle.color = titleColorLose;
                labelTitleSecond.color = titleColorLose;
                AudioManager.Play(AudioList.RewardLose);
			}

			//записывить в статистику кто победил - маньяк или выжившие и за кого заходил игрок в последний раз
			if((StatisticRequest.SIDE_SUBJ == (int)Level.playerCharacter.state.role))           // выживший
			{
				// The side code follows the player's role, SIDE_SUBJ when the role equals it and
				// otherwise SIDE_OBJ; the result code follows isWin.
				if(isWin)
					StatisticRequest.Send(StatisticRequest.GAME_S_WIN, StatisticRequest.SIDE_SUBJ);		// победа выживших
				else
					StatisticRequest.Send(StatisticRequest.GAME_S_LOSE, StatisticRequest.SIDE_SUBJ);      // победа маньяка
			}
			else
			{
				if(isWin)
					StatisticRequest.Send(StatisticRequest.GAME_S_WIN, StatisticRequest.SIDE_OBJ);
				else
					StatisticRequest.Send(StatisticRequest.GAME_S_LOSE, StatisticRequest.SIDE_OBJ);
			}
			
		    // инициализация каждой из наград
			foreach(UIRewards_Element urElem in listOfElements)
				urElem.SetNull();
			{
				// nowNum is the next free slot and also the element's animation step. In
				// listOfElements[nowNum++].Init(..., nowNum - 1) the index is evaluated before the
				// arguments, so both are the same value: the first reward gets slot 0 and step 0.
				// The survivor branch fills at most five slots and the maniak branch at most four.
				int nowNum = 0;
				if(!isManiak)
				{
                    // Assists are percent points: each full 100 counts as one repair, and any
                    // remainder rounds up to one more. For example, 2 repairs plus 150 assist
                    // gives 2 + 1 + 1 = 4 generators, which is 400 Exp.
                    int generatorNum = GetValueFromDictionary(Generator.dictionaryRewardRepairingComplete);
                    int generatorNumAssist = GetValueFromDictionary(Generator.dictionaryRewardRepairingHelped);
                    generatorNum += generatorNumAssist / 100;
                    if (generatorNumAssist % 100 > 0)
                        generatorNum++;
					labelReward.text += CalculateExpString("Починено генераторов", generatorNum, 100);
					totalRewardExp += generatorNum * 100;
                    // A text line is added even for zero, but a slot is filled only for a non-zero
                    // count.
                    if (generatorNum > 0)
                        listOfElements[nowNum++].Init(7, generatorNum, "Починка генераторов", nowNum - 1);
					
					// лечение союзников
					int damagedPlayersNum = GetValueFromDictionary(PlayerObject.dictionaryRewardHealComplete);
					labelReward.text += CalculateExpString("Вылечено игроков", damagedPlayersNum, 100);
					totalRewardExp += damagedPlayersNum * 100;
                    if (damagedPlayersNum > 0)
                        listOfElements[nowNum++].Init(6, damagedPlayersNum, "Лечение союзников", nowNum - 1);
					// Heal and rescue assists add their raw percent as experience, at 1 Exp per
					// point, and get no slot.
					int damagedPlayersNumAssist = GetValueFromDictionary(PlayerObject.dictionaryRewardHealHelped);
					labelReward.text += CalculateExpString("Помощь в лечении игроков (%)", damagedPlayersNumAssist, 1);
					totalRewardExp += damagedPlayersNumAssist;
					
					// тех, кто в ловушках
					int injuredPlayersNum = GetValueFromDictionary(PlayerObject.dictionaryRewardFreeComplete);
					labelReward.text += CalculateExpString("Спасено игроков из круга", injuredPlayersNum, 100);
					totalRewardExp += injuredPlayersNum * 100;
                    if (injuredPlayersNum > 0)
                        listOfElements[nowNum++].Init(9, injuredPlayersNum, "Спасение союзника", nowNum - 1);
					int injuredPlayersNumAssist = GetValueFromDictionary(PlayerObject.dictionaryRewardFreeHelped);
					labelReward.text += CalculateExpString("Помощь в спасении игроков из круга (%)", injuredPlayersNumAssist, 1);
					totalRewardExp += injuredPlayersNumAssist;
				
					int isSelfFree = 0;
					// The self-escape and allies bonuses are granted only when the player isn't
					// stun-dead. isSelfFree removes the player from playerLeft, so 3 left means 2
					// allies and +200 Exp.
					if(!Level.isPlayerCharacterStunDead)
					{
						isSelfFree = 1; 
						labelReward.text += "Спасся сам: +300 Exp\n";
						totalRewardExp += 300;
                        listOfElements[nowNum++].Init(8, 1, "Убежал", nowNum - 1);

					    // массовое спасение
					    int allFree = playerLeft - isSelfFree;
					    labelReward.text += "Cпаслось союзников: " + allFree + " x 100 Exp = +" + (allFree * 100).ToString() + " Exp\n";
					    totalRewardExp += 100 * allFree;
                        if (allFree > 0)
                            listOfElements[nowNum++].Init(10, allFree, "Союзников спаслось", nowNum - 1);
					}
				}
				else
				{
					labelReward.text += CalculateExpString("Ранено игроков", maniakHitCount, 100);
                    totalRewardExp += maniakHitCount * 100;
                    if (maniakHitCount > 0)
                        listOfElements[nowNum++].Init(2, maniakHitCount, "Ранил жертв", nowNum - 1);
					
					labelReward.text += CalculateExpString("Поймано игроков", maniakCatchCount, 100);
                    totalRewardExp += maniakCatchCount * 100;
                    if (maniakCatchCount > 0)
                        listOfElements[nowNum++].Init(3, maniakCatchCount, "Поймал жертв", nowNum - 1);

                    // With nobody left, the kill count is forced to 4, whatever was counted, and a
                    // +200 full-win bonus with its own slot follows.
                    if (playerLeft == 0)
                        maniakKillCount = 4;
                    labelReward.text += CalculateExpString("Убито игроков", maniakKillCount, 100);
                    totalRewardExp += maniakKillCount * 100;
                    if (maniakKillCount > 0)
                        listOfElements[nowNum++].Init(1, maniakKillCount, "Убийств", nowNum - 1);
                    if (playerLeft == 0)
                    {
					    labelReward.text += "Все пойманы: +200 Exp\n";
					    totalRewardExp += 200;
                        listOfElements[nowNum++].Init(8, 1, "Полная победа", nowNum - 1);
                    }
				}
				
                // The counter starts at 0.4 s, like the first slot, and is stretched to end 0.5 s
                // after the last slot's pop-in. With 3 slots: 0.4*2 + 1.0 = 1.8 s, ending at 2.2 s
                // while the last slot ends at 1.7 s. With no slots it takes 0.25 s.
                rewardTV.from = 0;
                rewardTV.to = totalRewardExp;
                rewardTV.delay = 0.4f;
                if (nowNum == 0)
                    rewardTV.duration = 0.25f;
                else
                    rewardTV.duration = 0.4f * (nowNum - 1) + 0.5f + 0.5f;
                rewardTV.PlayFormStart();
				
				//анимируем появление
                gameObject.SetObjActive();
                sprBackground.GetComponent<TweenScale>().PlayFormStart();
                blackBackTA.PlayFormStart();
				
				//	показываем кнопку закрытия после подсчёта награды
				{
                    TweenScale tvClose = btnClose.GetComponent<TweenScale>();
					// The close button scales in only after the counter finishes; its caption
					// depends on whether any experience was earned.
					tvClose.delay = rewardTV.delay + rewardTV.duration;
					tvClose.PlayFormStart();
                    btnClose.transform.GetChild(0).GetComponent<UILabel>().text = totalRewardExp <= 0 ? "Далее" : "Забрать награду";
                    CharactersStorage.Save();
				}
			}
		}

        /// <summary>
        /// Builds one line in the form "label: count x rate Exp = +product Exp\n"; for example,
        /// count 2 at rate 100 ends in ": 2 x 100 Exp = +200 Exp".
        /// </summary>
        private string CalculateExpString(string line, int count, int expPerCount)
        {
            return line + ": " + count + 
                   " x " + expPerCount.ToString() + 
                   " Exp = +" + (count * expPerCount).ToString() + " Exp\n";
        }

        private int GetValueFromDictionary(Dictionary<PlayerObject, int> dict)
        {
            // The counters are keyed by PlayerObject; this gives the local player's entry, or 0
            // when there is none.
            if (dict.ContainsKey(Level.playerCharacter.playerObject))
                return dict[Level.playerCharacter.playerObject];
            return 0;
        }
    }
}
