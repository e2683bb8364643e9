using UnityEngine;
using System.Collections.Generic;
using GameCore.Data;
using GameCore.Common.AudioSystem;
using GameCore.Tools;
using Galvaro.Tools;
using ResourceCollection;

namespace GameCore.UI.CharacterSelection
{
	/// <summary>
	/// One of three equipment slots; the first one in the scene creates the other two by cloning
	/// itself, and all three are kept in the static anchorList, where index 0 is the original.
	/// </summary>
	public class UICharacterSelection_ItemAnchor : MonoBehaviour
	{
		// список всех якорей. 0 - это главный якорь, с которого происходит клонирование всех остальных якорей
		public static List<UICharacterSelection_ItemAnchor> anchorList = new List<UICharacterSelection_ItemAnchor>();
		// текущий перетаскиваемый якорь
		public static UICharacterSelection_ItemAnchor draggedAnchor = null;
		// текущий выделенный якорь
		private static UICharacterSelection_ItemAnchor selectedElement;
		private float lightAlpha;
		private GameObject itemObj;
		private int itemPos;
		private bool isItemDragNear;
		
		private bool isAwaked;
		
		// ----
		
		// Линк на объект в дереве трансформов, который, собственно, и является якорем
		public UIWidget objLight; 
		
		// линки на иконку, рамку и полоску прогресса - свойства для удобства
		public UI2DSprite sprIco 		{ get { return itemObj.transform.Find( "Ico").GetComponent<UI2DSprite>(); } }
		public UI2DSprite sprFrame 		{ get { return itemObj.transform.Find( "Frame").GetComponent<UI2DSprite>(); } }
		public UI2DSprite sprProgress 	{ get { return itemObj.transform.Find("ProgressBar").GetComponent<UI2DSprite>(); } }
		
		// текущая вещь, которую использует якорь
		// а в Data это хранится в специальных местах
		public string itemId
		{
			// This is read from player data on every access, so it follows the currently selected
			// character; an empty or null string means the slot is empty.
			get { return StoragePlayerDataOperations.GetItemAnchor(UICharacterSelection.characterSelected.charId, itemPos); }
		}
		
		// позиция якоря
		public int posNum
		{
			get { return itemPos; }	
		}
		
		// первая инициализация. может быть вызвана несколько раз, когда, например, открывают окно
		public void Awake()
		{
			// нельзя второй раз инициализировать якорь
			if(isAwaked)
				return;
				
			// "хорошая" инициализация: создание остальных якорей (делает это сразу единственный якорь
			// в сцене, остальные создаются клонированием)
			if(anchorList.Count == 0)
			{
				// The original has to be listed before AddElement runs, because each clone's Awake
				// sees a non-empty list and so does not clone again.
				anchorList.Add(this);
				AddElement(-200,1);
				AddElement(-400,2);
			}
			
			// вырубаем свечение
			objLight.alpha = 0;
			
			// создаем клона префаба
			itemObj = NGUITools.AddChild(gameObject, UICharacterSelection.instance.objPrefabItemElement);
			
			// очищаем клон
			itemObj.transform.Find( "Ico").GetComponent<UI2DSprite>().sprite2D = null;
			GameTools.SetObjActive(itemObj.transform.Find("Frame"),false);
			GameTools.SetObjActive(itemObj.transform.Find("CounterBg"),false);
			GameTools.SetObjActive(itemObj.transform.Find("CounterLabel"),false);
			GameTools.SetObjActive(itemObj.transform.Find("BG"),false);
			
			// ивенты перетаскиваения "Ico"
			EventDelegate.Add(sprIco.GetComponent<Galvaro_SimpleDragObject>().onDragStart, delegate()
			{
				// When an empty slot is dragged, the skill-side dragging element is cleared rather
				// than the inventory one, and this slot is not marked as dragged.
				if(string.IsNullOrEmpty(itemId))
					UICharacterSelection_SkillElement.draggingElement = null;
				else
				{
					SelectElement(this);
					draggedAnchor = this;
				}
			});
			EventDelegate.Add(sprIco.GetComponent<Galvaro_SimpleDragObject>().onDragEnd, delegate()
			{
				LocalCancelDrag();
			});
			
			// ивенты кликов со стороны "Ico"
			EventDelegate.Add(itemObj.transform.Find( "Ico").GetComponent<GalvaroSimpleButton>().onPress, delegate()
			{
				OnPressItem();
			});
			EventDelegate.Add(itemObj.transform.Find( "Ico").GetComponent<GalvaroSimpleButton>().onClick, delegate()
			{
				OnClickItem();
			});
			
			// этот фрагмент нужен, чтобы назвать элементы иерархии
			gameObject.name = "ItemAnchor_"+itemPos;
			
			isAwaked = true;
			// Only the original refreshes every slot, and by this point both clones have already
			// been created and awakened inside AddElement.
			if(this == anchorList[0])
				TotalUpdate();
		}
		
		// некорректный кэнсел: происходит, например, если вещь перемещают еще куда-то
		private void LocalCancelDrag()
		{
			if(!string.IsNullOrEmpty(itemId))
				UICharacterSelection_InventoryElement.OnCancelDragItem();
			draggedAnchor = null;
		}
		
		// обновляет якорь (текущую иконку, например)
		private void UpdateState()
		{
			// Awake is called again here so that a slot refreshed before Unity awakened it still
			// gets its clone; the isAwaked guard makes a repeat call do nothing.
			Awake();
			if(itemObj == null)
				return;
			
			// вся инфа якоря получается из Data
			string myItemId = StoragePlayerDataOperations.GetItemAnchor(UICharacterSelection.characterSelected.charId, itemPos);
			float myItemUsefull = StoragePlayerDataOperations.GetItemAnchor_Usefull(UICharacterSelection.characterSelected.charId, itemPos);
			
			// если якорь пустой: это важно вычислять первым
			if(string.IsNullOrEmpty(myItemId))
			{
				itemObj.transform.Find( "Ico").GetComponent<UI2DSprite>().sprite2D = null;
				GameTools.SetObjActive(itemObj.transform.Find("BG"),false);
				sprProgress.gameObject.SetActive(false);
			}
			else
			{
				// иначе обновляем из Data
				itemObj.transform.Find( "Ico").GetComponent<UI2DSprite>().sprite2D = CharactersCollection.GetItem_Icon(myItemId);
				GameTools.SetObjActive(itemObj.transform.Find("BG"));
				itemObj.transform.Find("BG").GetComponent<UI2DSprite>().color = CharactersCollection.GetItem_Color(myItemId);
				sprProgress.gameObject.SetActive(CharactersStorage.CheckItemUsefullProgress(myItemId));
				sprProgress.fillAmount = myItemUsefull;
			}
			
			// активируем рамку, если якорь является выделенным
			GameTools.SetObjActive(itemObj.transform.Find("Frame"),selectedElement == this);
			
			// обновляем тултип
			sprIco.GetComponent<GalvaroLongPress>().itemTag = myItemId;
		}
		
		// вспомогательный метод, создающий в промежутках между соседними якорями еще якоря
		// divY - число, на которое увеличивается Y якоря
		private void AddElement(float divY, int pos)
		{
			// Cloning copies this component's fields, including isAwaked, which is still false at
			// this point, so the clone's own Awake still runs and builds its itemObj.
			Transform itm = NGUITools.AddChild(transform.parent.gameObject, gameObject).transform;
			itm.GetComponent<UICharacterSelection_ItemAnchor>().itemPos = pos;
			// itemPos is set before Awake so that the clone names itself with the correct
			// position.
			itm.GetComponent<UICharacterSelection_ItemAnchor>().Awake();
			// With divY at -200 and -400, the slots stack downward at 0, -200 and -400 local Y
			// from the original.
			itm.localPosition = transform.localPosition + Vector3.up * divY;
			anchorList.Add(itm.GetComponent<UICharacterSelection_ItemAnchor>());
			itm.gameObject.name = "ItemAnchor_"+pos;
		}
		
		// произошел press на якоре
		private void OnPressItem()
		{
			if(!string.IsNullOrEmpty(itemId))
			if(selectedElement != this)
				SelectElement(this);
		}
		
		private void OnClickItem()
		{
			if(string.IsNullOrEmpty(itemId))
			{
				AudioManager.Play(AudioList.MenuClickError);
				TooltipManager.instance.SetSpeachText(gameObject,"Перенесите сюда предмет, который\nхотите использовать в матче",2f,TooltipManager.BubbleDir.Up_HorizontalAuto,Vector3.up * 65);
			}
			else
				AudioManager.Play(AudioList.MenuClick);
		}
		
		// обновляем
		private void Update()
		{
			// затухание и возгорание подсветки якоря
			if(UICharacterSelection_InventoryElement.draggingElement == null && draggedAnchor == null)
				lightAlpha = 0;
		 	else if(IsNearDraggingItem())
				lightAlpha = 1;
			else
				lightAlpha = 0.25f;
			objLight.alpha = UICharacterSelection_SkillAnchor.FloatToAmount(lightAlpha,UICharacterSelection_SkillAnchor.alphaDiv,objLight.alpha);
		}
		
		// проврка, близка ли сейчас какая-либо вещь (перетаскиваемая или якорь), к якорю
		private bool IsNearDraggingItem()
		{
			// An inventory drag takes priority over a slot-to-slot drag. The result is cached in
			// isItemDragNear, which OnCancelDragItem reads later.
			if(UICharacterSelection_InventoryElement.draggingElement != null)
				isItemDragNear = IsNear(UICharacterSelection_InventoryElement.draggingElement.transform.GetChild(0));
			else if(draggedAnchor != null)
				isItemDragNear = IsNear(draggedAnchor.itemObj.transform);
			else
				isItemDragNear = false;
			return isItemDragNear;
		}
		
		// вспомогательный алгоритм, проверяющий, близко ли трансформ к якорю
		// чтоб это проходило вне зависимости от ScrollView-шек и ScrollBar-ов, вместо Transform.localPosition используется 
		// специальный метод UICharacterSelection.GetRelativeLocalPosition, вычисляющий относительные координаты одного трансформа
		// от другого
		private bool IsNear(Transform item)
		{
			// The snap radius is 100 units, measured in coordinates relative to the window so that
			// scroll offsets do not count.
			return Vector3.Distance(UICharacterSelection.GetRelativeLocalPosition(transform), UICharacterSelection.GetRelativeLocalPosition(item)) <= UICharacterSelection.nearDistance;
		}
		
		// отмена перетаскивания (например, перетаскивание не завершенное)
		// определяем, есть ли в радиусе "примагничивание", иначе - возвращаем предмет на место
		public static void OnCancelDragItem()
		{
			// была ли найдена ближайшая точка для примагничивания
			bool b = false;
			// Called when a drag is released. The first slot whose cached isItemDragNear is set
			// receives the item, and any later slots are ignored.
			UICharacterSelection_InventoryElement.SelectElement(null);
			foreach(UICharacterSelection_ItemAnchor element in anchorList)
			{
				if(element.isItemDragNear)
				{
					b = true;
					AudioManager.Play(AudioList.ItemDrop);
					int pos = -1;
					// For an inventory drag, the inventory item is placed into the slot. Otherwise
					// this is a slot-to-slot drag, and the two slots swap their contents.
					if(UICharacterSelection_InventoryElement.draggingElement != null)
					{
						pos = UICharacterSelection_InventoryElement.draggingElement.getPosNum;
						StoragePlayerDataOperations.SetItemToAnchor(UICharacterSelection.characterSelected.charId, element.itemPos, pos);
						SelectElement(element);
					}
					else
					{
						StoragePlayerDataOperations.SwitchItemsBetweenAnchors(UICharacterSelection.characterSelected.charId, draggedAnchor.itemPos, element.itemPos);
						SelectElement(element);
					}
					break;
				}
			}
			
			// иначе - сообщаем, что "перемещаемый" предмет, на самом деле находится на месте
			if(!b)
			{
				AudioManager.Play(AudioList.MenuClickError);
				// Dropping a slot's item where there is no slot nearby sends it back to the
				// inventory.
				if(draggedAnchor != null)
				{
					StoragePlayerDataOperations.ReturnItemFromAnchor(UICharacterSelection.characterSelected.charId, draggedAnchor.itemPos);
				}
				selectedElement = null;
			}
			TotalUpdate();
			UICharacterSelection_InventoryElement.UpdateInventory();
		}
		
		// TotalReset вызывается, например, при закрытии меню
		public static void TotalReset()
		{
			foreach(UICharacterSelection_ItemAnchor element in anchorList)
			{
				string itemId = StoragePlayerDataOperations.GetItemAnchor(UICharacterSelection.characterSelected.charId, element.itemPos);
				float amount = StoragePlayerDataOperations.GetItemAnchor_Usefull(UICharacterSelection.characterSelected.charId, element.itemPos);
				// Position -1 empties the slot. The item and its usefulness amount are then added
				// back to the inventory.
				StoragePlayerDataOperations.SetItemToAnchor(UICharacterSelection.characterSelected.charId, element.itemPos, -1);
				StoragePlayerDataOperations.AddInventoryItem(itemId,amount);
			}
			TotalUpdate();
		}
		
		public static void TotalUpdate()
		{
			foreach(UICharacterSelection_ItemAnchor element in anchorList)
			{
				element.UpdateState();
			}
		}
		
		// выбор выделенного якоря
		public static void SelectElement(UICharacterSelection_ItemAnchor element)
		{
			// TotalUpdate runs before the inventory selection is cleared, so that the frames
			// reflect the new selection.
			selectedElement = element;
			TotalUpdate();
			if(element != null)
				UICharacterSelection_InventoryElement.SelectElement(null);
		}
	}
}
