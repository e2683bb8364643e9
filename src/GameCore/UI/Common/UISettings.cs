/*
 * Settings panel reached through StateMachine.PanelPool; Awake wires all button and slider
 * handlers once, and Init shows the panel and takes a snapshot of the current volumes. The sliders
 * change AudioManager volumes live, so closeButton restores the snapshot while closeSaveButton
 * keeps the new values. The three static toggle properties store their state in PlayerPrefs or
 * SettingsController and redraw their checkbox label as "X" or blank on the pooled instance. Three
 * buttons are greyed out and only show a tooltip.
 */
using GameCore.Common;
using GameCore.Common.AudioSystem;
using GameCore.Data;
using GameCore.Enums;
using ResourceCollection;
using Galvaro.Tools;
using UnityEngine;

namespace GameCore.UI.Common
{
    public class UISettings : MonoBehaviour, UIRootNode
    {
        public GalvaroPopupAnimator popupWindow;

        public GalvaroSimpleButton closeSaveButton;
        public GalvaroSimpleButton closeButton;
        public GalvaroSimpleButton btnOtherGames;
        public GalvaroSimpleButton btnLogin;
        public GalvaroSimpleButton btnShare;
        public UISlider sliderMusicBackground;
        public UISlider sliderMusicEffects;
        public GalvaroSimpleButton btnLogsDisplay;
        public GalvaroSimpleButton btnLogs;
        public GalvaroSimpleButton btnShowAdmin;
        public GalvaroSimpleButton btnControlJoyStick;
        public GalvaroSimpleButton btnControlBots;
        public GalvaroSimpleButton btnResetSaveFile;

        /// <summary>
        /// Volumes recorded by Init; closeButton writes them back to discard slider changes made
        /// since then.
        /// </summary>
        float tempBackgroundVolume;
        float tempEffectsVolume;

        /// <summary>
        /// Each access asks the pool, so the static toggle setters below reach whatever panel the
        /// pool returns.
        /// </summary>
        public static UISettings instance
        {
            get { return StateMachine.PanelPool.Get<UISettings>(); }
        }

        /// <summary>
        /// Stored in PlayerPrefs under the key "isShowAdmin" and read as true when the key was
        /// never written (default 1); the setter saves the value, redraws the checkbox and makes
        /// HideAdminElements refresh its states.
        /// </summary>
        public static bool isShowAdmin
        {
            get { return PlayerPrefs.GetInt(nameof(isShowAdmin), 1) == 1; }
            set
            {
                if (value)
                {
                    PlayerPrefs.SetInt(nameof(isShowAdmin), 1);
                    instance.btnShowAdmin.transform.GetChild(0).GetComponent<UILabel>().text = "X";
                }
                else
                {
                    PlayerPrefs.SetInt(nameof(isShowAdmin), 0);
                    instance.btnShowAdmin.transform.GetChild(0).GetComponent<UILabel>().text = " ";
                }

                HideAdminElements.ForceUpdateStates();
            }
        }

        /// <summary>
        /// Any controlType other than Joystick reads as false, and setting false always writes
        /// Touch.
        /// </summary>
        public static bool isControlJoystick
        {
            get { return SettingsController.instance.controlType == ControlType.Joystick; }
            set
            {
                if (value)
                {
                    SettingsController.instance.controlType = ControlType.Joystick;
                    instance.btnControlJoyStick.transform.GetChild(0).GetComponent<UILabel>().text = "X";
                }
                else
                {
                    SettingsController.instance.controlType = ControlType.Touch;
                    instance.btnControlJoyStick.transform.GetChild(0).GetComponent<UILabel>().text = " ";
                }
            }
        }

        public static bool isControlBots
        {
            // Reads and writes SettingsController.instance.bots directly; the setter only adds the
            // checkbox redraw.
            get { return SettingsController.instance.bots; }
            set
            {
                SettingsController.instance.bots = value;

                if (value)
                {
                    instance.btnControlBots.transform.GetChild(0).GetComponent<UILabel>().text = "X";
                }
                else
                {
                    instance.btnControlBots.transform.GetChild(0).GetComponent<UILabel>().text = " ";
                }
            }
        }

        void Awake()
        {
            // Cancel path: sliders have already applied their values live, so the volumes from
            // Init are restored here.
            EventDelegate.Add(closeButton.onClick, () =>
            {
                popupWindow.Hide();
                AudioManager.BackgroundVolume = tempBackgroundVolume;
                AudioManager.SoundsVolume = tempEffectsVolume;
                AudioManager.Play(AudioList.MenuClick);
            });

            // Save path: leaves the live slider volumes in place.
            EventDelegate.Add(closeSaveButton.onClick, () =>
            {
                AudioManager.Play(AudioList.MenuClick);
                popupWindow.Hide();
            });


            EventDelegate.Add(btnLogsDisplay.onClick, () =>
            {
                AudioManager.Play(AudioList.MenuClick);
                // Сбрасываем выведенные на экран логи
                NGUIDebug.Clear();

                // Toggles on-screen logging after clearing what is shown; this checkbox uses an
                // empty string rather than a space when off.
                UILogList.isShowLogsOnDisplay = !UILogList.isShowLogsOnDisplay;

                btnLogsDisplay.transform.GetChild(0).GetComponent<UILabel>().text =
                    UILogList.isShowLogsOnDisplay ? "X"
                    : string.Empty;
            });
            // Syncs the checkbox with the current logging state once, at Awake.
            btnLogsDisplay.transform.GetChild(0).GetComponent<UILabel>().text =
                UILogList.isShowLogsOnDisplay ? "X"
                : string.Empty;

            EventDelegate.Add(btnLogs.onClick, () =>
            {
                AudioManager.Play(AudioList.MenuClick);
                UILogList.instance.Init(UILogList.Tag.All);
            });

            // Self-assignment runs the setter, so the checkbox label and admin elements match the
            // stored preference when the panel wakes.
            isShowAdmin = isShowAdmin;
            EventDelegate.Add(btnShowAdmin.onClick, () =>
            {
                AudioManager.Play(AudioList.MenuClick);
                isShowAdmin = !isShowAdmin;
            });

            EventDelegate.Add(btnControlJoyStick.onClick, () =>
            {
                AudioManager.Play(AudioList.MenuClick);
                isControlJoystick = !isControlJoystick;
            });

            EventDelegate.Add(btnControlBots.onClick, () =>
            {
                AudioManager.Play(AudioList.MenuClick);
                isControlBots = !isControlBots;
            });

            EventDelegate.Add(btnResetSaveFile.onClick, () =>
            {
                AudioManager.Play(AudioList.MenuClick);
                // Rewrites the save file, then confirms with a tooltip shown below the button,
                // offset 60 units down.
                CharactersStorage.ForceRewriteSaveFile();
                TooltipManager.instance.SetSpeachText(btnResetSaveFile.gameObject, "Файл сохранения сброшен", 2,
                    TooltipManager.BubbleDir.Down_HorizontalAuto, Vector3.up * -60);
            });

            // Volume changes apply immediately while dragging; only closeButton undoes them.
            EventDelegate.Add(sliderMusicBackground.onChange, () =>
            {
                AudioManager.BackgroundVolume = sliderMusicBackground.value;
            });

            EventDelegate.Add(sliderMusicEffects.onChange, () =>
            {
                AudioManager.SoundsVolume = sliderMusicEffects.value;
            });

            // Runs last, and each call clears the button's onClick, so any handler attached
            // earlier to these three buttons is replaced by the tooltip.
            SetButtonEnableStatus(btnOtherGames, "Функционал будет доступен в следующих версиях");
            SetButtonEnableStatus(btnLogin, "Функционал будет доступен в следующих версиях");
            SetButtonEnableStatus(btnShare, "Функционал будет доступен в следующих версиях");
        }

        /// <summary>
        /// The volume snapshot is taken here, so closeButton reverts to the values of the most
        /// recent Init; the toggle assignments redraw their checkboxes from SettingsController.
        /// </summary>
        public void Init()
        {
            gameObject.SetActive(true);

            tempBackgroundVolume = sliderMusicBackground.value = AudioManager.BackgroundVolume;
            tempEffectsVolume = sliderMusicEffects.value = AudioManager.SoundsVolume;

            isControlJoystick = SettingsController.instance.controlType == ControlType.Joystick;
            isControlBots = SettingsController.instance.bots;
        }

        /// <summary>
        /// Replaces every click handler with a tooltip above the button and greys the button
        /// sprite, its "Ico" child and its "Label" child; Transform.Find returns null if either
        /// child is missing, and the following call then throws.
        /// </summary>
        void SetButtonEnableStatus(GalvaroSimpleButton btn, string denyMessage)
        {
            btn.onClick.Clear();
            EventDelegate.Add(btn.onClick, () =>
            {
                TooltipManager.instance.SetSpeachText(btn.gameObject, denyMessage, 2,
                    TooltipManager.BubbleDir.Up_HorizontalAuto, Vector3.up * 50);
            });
            btn.GetComponent<UI2DSprite>().shader = ShadersCollection.inst.shaderGray;
            btn.transform.Find("Ico").GetComponent<UI2DSprite>().shader = ShadersCollection.inst.shaderGray;
            btn.transform.Find("Label").GetComponent<UILabel>().color = Color.gray;
        }
    }
}
