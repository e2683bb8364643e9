/*
 * Inventory slots of the character selection screen, sharing static state: the list of all
 * initialized elements, the selected element and the one being dragged. InitByNum creates the item
 * visual and wires drag and press handlers once per element, and UpdateFrame redraws a slot from
 * StoragePlayerDataOperations. Ending a drag calls OnCancelDragItem, which swaps items with a
 * nearby slot or takes an item back from a dragged UICharacterSelection_ItemAnchor, and then
 * refreshes every element and anchor. Selecting an element clears the anchor selection.
 */
using System.Collections.Generic;
using GameCore.Common.AudioSystem;
using GameCore.Data;
using GameCore.Tools;
using Galvaro.Tools;
using UnityEngine;

namespace GameCore.UI.CharacterSelection
{
  public class UICharacterSelection_InventoryElement : MonoBehaviour
  {
    public const float distanceToReplaceItem = 75f;
    /// <summary>
    /// Set on drag start and cleared on drag end, after OnCancelDragItem has read it.
    /// </summary>
    public static UICharacterSelection_InventoryElement draggingElement;
    private static UICharacterSelection_InventoryElement selectedElement;
    /// <summary>
    /// Every initialized element registers here; redraws and drop tests iterate it.
    /// </summary>
    private static List<UICharacterSelection_InventoryElement> listOfElements = new List<UICharacterSelection_InventoryElement>();
    private int num;
    private GameObject objItem;
    private bool isInited;

    public static void UpdateInventory ()
    {
      foreach (UICharacterSelection_InventoryElement element in UICharacterSelection_InventoryElement.listOfElements)
        element.UpdateFrame ();
    }

    public static void OnCancelDragItem ()
    {
      bool isDropped = false;
      foreach (UICharacterSelection_InventoryElement element in UICharacterSelection_InventoryElement.listOfElements) {
        if (UICharacterSelection_InventoryElement.draggingElement != null) {
          // The first other element near the dragged icon gets the swap and becomes selected.
          if (element != UICharacterSelection_InventoryElement.draggingElement && UICharacterSelection.CheckNearDistance (element.transform, UICharacterSelection_InventoryElement.draggingElement.objItem.transform))
          {
            isDropped = true;
            StoragePlayerDataOperations.SwitchItem (element.num, UICharacterSelection_InventoryElement.draggingElement.num);
            UICharacterSelection_InventoryElement.SelectElement (element);
            AudioManager.Play (AudioList.ItemDrop);
            break;
          }
        }
        else
        {
          // With no element being dragged, a dragged anchor's item goes back into the first nearby
          // slot for the currently selected character.
          if (UICharacterSelection_ItemAnchor.draggedAnchor != null && UICharacterSelection.CheckNearDistance (element.transform, UICharacterSelection_ItemAnchor.draggedAnchor.sprIco.transform))
          {
            isDropped = true;
            StoragePlayerDataOperations.ReturnItemFromAnchor (UICharacterSelection.characterSelected.charId, UICharacterSelection_ItemAnchor.draggedAnchor.posNum, element.num);
            UICharacterSelection_InventoryElement.SelectElement (element);
            AudioManager.Play (AudioList.ItemDrop);
            break;
          }
        }
      }
      // With no target found, the anchor side handles the cancel; this runs even when an inventory
      // element was the one dragged.
      if (!isDropped)
        UICharacterSelection_ItemAnchor.OnCancelDragItem ();
      // Both sides are redrawn whether or not anything moved.
      UICharacterSelection_InventoryElement.UpdateInventory ();
      UICharacterSelection_ItemAnchor.TotalUpdate ();
    }

    public static void SelectElement (UICharacterSelection_InventoryElement element)
    {
      UICharacterSelection_InventoryElement.selectedElement = element;
      UICharacterSelection_InventoryElement.UpdateInventory ();
      // Passing null only clears the selection; a real element also clears the anchor selection.
      if (element == null)
        return;
      UICharacterSelection_ItemAnchor.SelectElement (null);
    }

    public UI2DSprite sprIco
    {
      get
      {
        // These properties look children up by name on every access and need objItem, which only
        // InitByNum creates.
        return this.objItem.transform.Find ("Ico").GetComponent<UI2DSprite> ();
      }
    }

    public UI2DSprite sprFrame
    {
      get
      {
        return this.objItem.transform.Find ("Frame").GetComponent<UI2DSprite> ();
      }
    }

    public UI2DSprite sprProgress
    {
      get
      {
        return this.objItem.transform.Find ("ProgressBar").GetComponent<UI2DSprite> ();
      }
    }

    public string itemInPos
    {
      get
      {
        return StoragePlayerDataOperations.GetInventoryItem_Id (this.num);
      }
    }

    public int getPosNum
    {
      get
      {
        return this.num;
      }
    }

    public void InitByNum (int numValue)
    {
      // Later calls skip setup and ignore numValue, only redrawing the frame.
      if (!this.isInited)
      {
        this.isInited = true;
        this.num = numValue;
        this.gameObject.name = "InventoryElement_" + this.num.ToString ();
        this.objItem = NGUITools.AddChild (this.gameObject, UICharacterSelection.instance.objPrefabItemElement);
        if (!UICharacterSelection_InventoryElement.listOfElements.Contains (this))
          UICharacterSelection_InventoryElement.listOfElements.Add (this);
        // Drag start selects this slot before marking it as dragged.
        EventDelegate.Add (this.sprIco.GetComponent<Galvaro_SimpleDragObject> ().onDragStart, () =>
        {
          UICharacterSelection_InventoryElement.SelectElement (this);
          UICharacterSelection_InventoryElement.draggingElement = this;
        }
        );
        // OnCancelDragItem runs before draggingElement is cleared because it reads it to find the
        // drop target.
        EventDelegate.Add (this.sprIco.GetComponent<Galvaro_SimpleDragObject>().onDragEnd, () =>
        {
          UICharacterSelection_InventoryElement.OnCancelDragItem ();
          UICharacterSelection_InventoryElement.draggingElement = null;
        }
        );
        EventDelegate.Add (this.sprIco.GetComponent<GalvaroSimpleButton> ().onClick, () => AudioManager.Play (AudioList.MenuClick));
        EventDelegate.Add (this.sprIco.GetComponent<GalvaroSimpleButton> ().onPress, () =>
        {
          // Pressing the already selected slot skips SelectElement and its full redraw.
          if (UICharacterSelection_InventoryElement.selectedElement == this)
            return;
          UICharacterSelection_InventoryElement.SelectElement (this);
        }
        );
      }
      this.UpdateFrame ();
    }

    public void UpdateFrame ()
    {
      string inventoryItemId = StoragePlayerDataOperations.GetInventoryItem_Id (this.num);
      float inventoryItemUsefull = StoragePlayerDataOperations.GetInventoryItem_Usefull (this.num);
      int inventoryItemCount = StoragePlayerDataOperations.GetInventoryItem_Count (this.num);
      // A count of zero or less is shown as an empty slot even if an id is stored.
      if (inventoryItemCount <= 0)
        inventoryItemId = null;
      GameTools.SetObjActive (this.objItem, !string.IsNullOrEmpty (inventoryItemId));
      // The counter shows only for stacks of more than one.
      GameTools.SetObjActive (this.objItem.transform.Find ("CounterBg"), inventoryItemCount > 1);
      GameTools.SetObjActive (this.objItem.transform.Find ("CounterLabel"), inventoryItemCount > 1);
      // The selection frame is hidden first and shown again below only for the selected slot with
      // an item.
      GameTools.SetObjActive (this.sprFrame.gameObject, false);
      if (string.IsNullOrEmpty (inventoryItemId))
      {
        this.sprProgress.gameObject.SetActive (false);
      }
      else
      {
        this.sprIco.sprite2D = ResourceCollection.CharactersCollection.GetItem_Icon (inventoryItemId);
        this.objItem.transform.Find ("BG").GetComponent<UI2DSprite> ().color = ResourceCollection.CharactersCollection.GetItem_Color (inventoryItemId);
        this.objItem.transform.Find ("CounterLabel").GetComponent<UILabel> ().text = inventoryItemCount.ToString ();
        GameTools.SetObjActive (this.objItem.transform.Find ("Frame"), this == UICharacterSelection_InventoryElement.selectedElement);
        this.sprIco.GetComponent<GalvaroLongPress> ().itemTag = inventoryItemId;
        // The bar shows only for items whose usefulness progress CharactersStorage tracks; the
        // value is used directly as the fill fraction.
        this.sprProgress.gameObject.SetActive (CharactersStorage.CheckItemUsefullProgress (inventoryItemId));
        this.sprProgress.fillAmount = inventoryItemUsefull;
      }
    }
  }
}
