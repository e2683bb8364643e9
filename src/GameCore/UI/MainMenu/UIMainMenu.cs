/*
 * Main menu panel, reached through PanelPool. Awake builds the version label, attaches a click
 * handler to each button and locks the friends and clan buttons behind level messages. The Spawn
 * overloads set LobbyController.currentUser and then start the game through StateMachine.InitGame.
 * The Role overload also builds a local human user and sends a Join lobby action first.
 * SetButtonEnableStatus expects each button's parent to hold sibling objects named "Label" and
 * "Lock".
 */
using UnityEngine;
using Galvaro.Tools;
using GameCore.Common;
using GameCore.Common.AudioSystem;
using GameCore.Data;
using GameCore.UI.CharacterSelection;

namespace GameCore.UI.MainMenu
{
    public class UIMainMenu : MonoBehaviour, GameCore.UI.Common.UIRootNode
    {
        public UIButton exitButton;
        public UIButton settingsButton;
        public UIButton playManiacButton;
        public UIButton playSurvivorButton;
        public UIButton playWithFriendsButton;
        public UIButton joinClanButton;
        public GalvaroSimpleButton btnResetSaveFile;
        public UILabel labelVersion;

        /// <summary>
        /// Tint for locked buttons, applied to both the button sprite and its label.
        /// </summary>
        public static Color colorDisabled = new Color(0.65f, 0.65f, 0.65f, 0.7f);

        public static UIMainMenu instance
        {
            get
            {
                return GameCore.Common.StateMachine.PanelPool.Get<UIMainMenu>();
            }
        }

        void Awake()
        {
            int versionCode = ActionManager.Instance.VersionCode;
            // Splits the code into major and two-digit minor, e.g. 1234 gives "12." then 34, so
            // "12.34"; 105 gives "1." then 5, padded below to "1.05".
            string version = (versionCode / 100).ToString() + ".";
            versionCode %= 100;

            if (versionCode > 9)
            {
                version += versionCode.ToString();
            }
            else
            {
                version += "0" + versionCode.ToString();
            }

            labelVersion.text = "v " + version + ActionManager.Instance.VersionPostfix;

            // Non-release builds get a " (TEST)" suffix and a fully opaque label.
            if (!ActionManager.Instance.isReleaseVersion)
            {
                labelVersion.text += " (TEST)";
                labelVersion.alpha = 1f;
            }

            EventDelegate.Add(exitButton.onClick, () =>
            {
                AudioManager.Play(AudioList.MenuClick);
                Application.Quit();
            });

            EventDelegate.Add(settingsButton.onClick, () =>
            {
                AudioManager.Play(AudioList.MenuClick);
                GameCore.UI.Common.UISettings.instance.Init();
            });

            EventDelegate.Add(playManiacButton.onClick, () =>
            {
                AudioManager.Play(AudioList.MenuClick);
                UICharacterSelection.instance.InitScreen(true);
            });

            EventDelegate.Add(playSurvivorButton.onClick, () =>
            {
                AudioManager.Play(AudioList.MenuClick);
                UICharacterSelection.instance.InitScreen(false);
            });

            EventDelegate.Add(playWithFriendsButton.onClick, () =>
            {
            });

            EventDelegate.Add(joinClanButton.onClick, () =>
            {
            });

            EventDelegate.Add(btnResetSaveFile.onClick, () =>
            {
                AudioManager.Play(AudioList.MenuClick);
                // The tooltip after the reset is placed 60 units above the reset button for 2
                // seconds.
                CharactersStorage.ForceRewriteSaveFile();
                TooltipManager.instance.SetSpeachText(btnResetSaveFile.gameObject, "Файл сохранения сброшен", 2f, TooltipManager.BubbleDir.Up_HorizontalAuto, Vector3.up * 60f);
            });

            // Both buttons start locked, so taps reach the Lock overlay, which shows the given
            // message.
            SetButtonEnableStatus(playWithFriendsButton, false, "Чтобы играть с друзьями требуется 25 уровень");
            SetButtonEnableStatus(joinClanButton, false, "Чтобы вступить в клан требуется 30 уровень");
        }

        /// <summary>
        /// currentUser is set before the Join action and InitGame, so both see this user.
        /// </summary>
        public void Spawn(Role role)
        {
            UserData userData = new UserData();
            userData.username = "Вы";
            userData.role = role;
            userData.ai = false;

            GameCore.Common.Lobby.LobbyController.currentUser = userData;
            ActionManager.LobbyInput(ActionManager.LobbyAction.Join, userData);
            GameCore.Common.StateMachine.Instance.InitGame();
        }

        /// <summary>
        /// Uses the supplied user as is and sends no Join action.
        /// </summary>
        public void Spawn(UserData userData)
        {
            GameCore.Common.Lobby.LobbyController.currentUser = userData;
            GameCore.Common.StateMachine.Instance.InitGame();
        }

        /// <summary>
        /// Starts the game with no current user.
        /// </summary>
        void Spawn()
        {
            GameCore.Common.Lobby.LobbyController.currentUser = null;
            GameCore.Common.StateMachine.Instance.InitGame();
        }

        void SetButtonEnableStatus(UIButton btn, bool isActive)
        {
            SetButtonEnableStatus(btn, isActive, null);
        }

        /// <summary>
        /// Find throws if the button's parent lacks a "Label" or "Lock" child.
        /// </summary>
        void SetButtonEnableStatus(UIButton btn, bool isActive, string denyMessage)
        {
            if (isActive)
            {
                btn.GetComponent<UI2DSprite>().color = Color.white;
                btn.transform.parent.Find("Label").GetComponent<UILabel>().color = Color.white;
            }
            else
            {
                GalvaroSimpleButton lockButton = btn.transform.parent.Find("Lock").GetComponent<GalvaroSimpleButton>();
                // Cleared first, so repeated calls replace the lock handler instead of stacking
                // it.
                lockButton.onClick.Clear();

                EventDelegate.Add(lockButton.onClick, () =>
                {
                    AudioManager.Play(AudioList.MenuClickError);
                    // The message is anchored to the label, 200 units up, for 2 seconds.
                    TooltipManager.instance.SetSpeachText(btn.transform.parent.Find("Label").gameObject, denyMessage, 2f, TooltipManager.BubbleDir.Up_HorizontalAuto, Vector3.up * 200f);
                });

                btn.GetComponent<UI2DSprite>().color = colorDisabled;
                btn.transform.parent.Find("Label").GetComponent<UILabel>().color = colorDisabled;
            }

            // Turning the UIButton off stops its own clicks; the Lock object is shown only while
            // the button is inactive.
            btn.enabled = isActive;
            btn.transform.parent.Find("Lock").gameObject.SetActive(!isActive);
        }
    }
}
