/*
 * One slot of the character selection grid. Init fills it from the survivor or maniak id list by
 * slot index, or shows a locked default avatar when the list is too short. Awake makes
 * OnPressAction the button's only click handler: a locked slot plays an error sound and shows a
 * tooltip, an open one passes this frame to UICharacterSelection.SelectCharacter.
 * SetActivatedState tints the avatar, labels and overlay for the selected or unselected look.
 */
using System;
using GameCore.Common.AudioSystem;
using GameCore.Data;
using GameCore.Tools;
using Galvaro.Tools;
using UnityEngine;

namespace GameCore.UI.CharacterSelection
{
  public class UICharacterSelection_CharacterFrame : MonoBehaviour
  {
    public GameObject closedFrame;
    public GameObject mainFrame;
    public GameObject mainFrameOverlay;
    public UILabel labelLevel;
    public UILabel labelName;
    public UI2DSprite sprAvatar;
    public GameObject objNameBackgroud;
    [NonSerialized]
    public int charId;
    [NonSerialized]
    public string charTag;

    public void Init (bool isManiak, int slotNum)
    {
      bool isOpened = false;
      charTag = null;
      // charId -1 marks an empty slot; SetActivatedState reads it to force the inactive look.
      charId = -1;
      // A slot opens only when the list has more than slotNum entries: with 3 survivors, slots 0
      // to 2 are open.
      if (!isManiak && CharactersStorage.charactersSurvivals.Count > slotNum) {
        isOpened = true;
        charId = CharactersStorage.charactersSurvivals[slotNum];
      }
      else if (isManiak && CharactersStorage.charactersManiaks.Count > slotNum) {
        isOpened = true;
        charId = CharactersStorage.charactersManiaks[slotNum];
      }
      if (isOpened) {
        labelLevel.text = StoragePlayerData.inst.dictionaryCharacters[charId].level.ToString ();
        labelName.text = CharactersStorage.Characters[charId].name;
        ResourceCollection.CharactersCollection.GetCharacterAvatar (charId, sprAvatar);
      }
      else {
        labelLevel.text = string.Empty;
        labelName.text = string.Empty;
        sprAvatar.sprite2D = ResourceCollection.CharactersCollection.GetDefaultAvatar (slotNum, isManiak);
      }
      GameTools.SetObjActive (closedFrame, !isOpened);
      // Slots above index 3 get a gray locked frame whether or not they are open; the frame is
      // only visible when locked.
      if (slotNum > 3)
        closedFrame.GetComponent<UIWidget> ().color = Color.gray;
      GameTools.SetObjActive (objNameBackgroud, isOpened);
    }

    private void Awake ()
    {
      // Clearing first drops any click handlers already on the button, so presses run only
      // OnPressAction.
      this.GetComponent<GalvaroSimpleButton> ().onClick.Clear ();
      EventDelegate.Add (this.GetComponent<GalvaroSimpleButton> ().onClick, () => this.OnPressAction ());
    }

    private void OnPressAction ()
    {
      // The locked test reads the closed frame's active state, which Init sets from whether the
      // slot is open.
      if (this.closedFrame.gameObject.activeSelf)
      {
        AudioManager.Play (AudioList.MenuClickError);
        TooltipManager.instance.SetSpeachText (this.gameObject, "Персонаж вам пока недоступен", 2f, TooltipManager.BubbleDir.Up_HorizontalAuto, Vector3.up * 70f);
      }
      else
      {
        AudioManager.Play (AudioList.MenuClick);
        UICharacterSelection.instance.SelectCharacter (this);
      }
    }

    public void SetActivatedState (bool isActive)
    {
      if (charId < 0)
        isActive = false;
      sprAvatar.color = !isActive ? Color.white * 0.9f + Color.black * 0.1f : Color.white;
      Color color = !isActive ? Color.gray : Color.white;
      this.labelName.color = color;
      this.labelLevel.color = color;
      mainFrameOverlay.GetComponent<UIWidget> ().color = !isActive ? Color.white * 0.4f + Color.black * 0.6f : Color.white;
    }
  }
}
