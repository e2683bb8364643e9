using UnityEngine;
using System.Collections.Generic;
using GameCore.Data;
using GameCore.Common.AudioSystem;
using Galvaro.Tools;

namespace GameCore.UI.CharacterSelection
{
	/// <summary>
	/// One of three skill slots, built the same way as the equipment slots: the original clones two
	/// copies 200 and 400 units below itself.
	/// </summary>
	public class UICharacterSelection_SkillAnchor : MonoBehaviour
	{
		// шаг сгорания/затухания подсветки якоря
		public const float alphaDiv = 0.02f;
		
		// список всех якорей. 0 - это главный якорь, с которого происходит клонирование всех остальных якорей
		public static List<UICharacterSelection_SkillAnchor> anchorList = new List<UICharacterSelection_SkillAnchor>();
		// текущий перетаскиваемый якорь
		public static UICharacterSelection_SkillAnchor draggedAnchor = null;
		
		// Линк на объект в дереве трансформов, который, собственно, и является якорем
		public UIWidget objLight; 
		private float lightAlpha;
		private GameObject skillObj;
		private int skillPos;
		private bool isSkillDragNear;
		
		private bool isAwaked;
		
		// текущий скилл, который использует якорь
		// хранится в Data
		private int skillId
		{
			get
			{
				// With no character selected the slot reads as empty. A skill id of -1, or any
				// negative value, means the slot is empty.
				if(UICharacterSelection.characterSelected == null)
					return -1;
				return StoragePlayerDataOperations.GetSkillAnchor(UICharacterSelection.characterSelected.charId,skillPos);
			}
			set
			{
				StoragePlayerDataOperations.SetSkillToAnchor(UICharacterSelection.characterSelected.charId, skillPos, value);
			}
		}
		
		// линки на иконку и рамку - свойства для удобства
		public UI2DSprite sprIco { get { return skillObj.transform.Find( "Ico").GetComponent<UI2DSprite>(); } }
		public UI2DSprite sprFrame { get { return skillObj.transform.Find( "Frame").GetComponent<UI2DSprite>(); } }
		
		// метод для вычисления относительных координат одного трансформа относительно других, даже, если между ними есть ScrollView
		// или ScrollBar
		public static Vector3 CalculateVector(Transform tr)
		{
			Vector3 vector = tr.localPosition;             
			// Adds up local positions from tr upward until the window root is reached. If the root
			// is never reached, the sum runs all the way to the scene top.
			while ((tr != null) && (tr != UICharacterSelection.instance.transform))
			{
				if (tr.parent == null)
					return vector;
					
				tr = tr.parent;
				vector += tr.localPosition;
			}
			return vector;
		}

		// сжигание/затухание плавное
		public static float FloatToAmount(float amount, float div, float val)
		{
			// Moves val toward amount by at most div and never overshoots. For example, going from
			// 0 to 0.25 in steps of 0.02 takes 13 calls, and the last step is clamped to 0.25.
			if(val > amount)
			{
				val -= div;
				if(val < amount)
					val = amount;
			}
			else if(val < amount)
			{
				val += div;
				if(val > amount)
					val = amount;
			}
			return val;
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
				anchorList.Add(this);
				AddElement(-200,1);
				AddElement(-400,2);
			}
			
			// вырубаем свечение
			objLight.alpha = 0;
			
			// создаем клона префаба
			skillObj = NGUITools.AddChild(gameObject, UICharacterSelection.instance.objPrefabSkillElement);
			
			// очищаем клон
			skillObj.transform.Find( "Ico").GetComponent<UI2DSprite>().sprite2D = null;
			Tools.GameTools.SetObjActive(skillObj.transform.Find("Frame"),false);
			Tools.GameTools.SetObjActive(skillObj.transform.Find("Upgrade"),false);
			
			// ивенты перетаскиваения "Ico"
			EventDelegate.Add(sprIco.GetComponent<Galvaro_SimpleDragObject>().onDragStart, delegate()
			{
				if(skillId < 0)
					UICharacterSelection_SkillElement.draggingElement = null;
				else
				{
					draggedAnchor = this;
					// The element is only re-selected if it changed, which avoids triggering a
					// redundant selection refresh.
					if(UICharacterSelection_SkillElement.selectedElement != UICharacterSelection_SkillElement.GetElementWithId(skillId))
						UICharacterSelection_SkillElement.SelectElement(UICharacterSelection_SkillElement.GetElementWithId(skillId));
					UICharacterSelection_SkillElement.draggingElement = UICharacterSelection_SkillElement.GetElementWithId(skillId);
				}
			});
			EventDelegate.Add(sprIco.GetComponent<Galvaro_SimpleDragObject>().onDragEnd, delegate()
			{
				// An empty slot that was dragged only clears the drag state; nothing is written to
				// player data.
				if(skillId >= 0)
					OnCancelDragSkill();
				draggedAnchor = null;
				UICharacterSelection_SkillElement.draggingElement = null;
			});
			
			// ивенты кликов со стороны "Ico"
			EventDelegate.Add(skillObj.transform.Find( "Ico").GetComponent<GalvaroSimpleButton>().onClick, delegate()
			{
				OnPress();
			});
			
			// этот фрагмент нужен, чтобы назвать элементы иерархии
			gameObject.name = "SkillAnchor_"+skillPos;
			isAwaked = true;
			if(this == anchorList[0])
				UICharacterSelection_SkillElement.TotalUpdate();
		}
		
		// обновляет якорь (текущую иконку, например)
		private void UpdateState()
		{
			Awake();
			if(skillObj == null)
			{
				Debug.LogError("NULL SKILL OBJ");
				return;
			}
			
			// если якорь пустой
			if(skillId < 0)
			{
				skillObj.transform.Find( "Ico").GetComponent<UI2DSprite>().sprite2D = null;
				Tools.GameTools.SetObjActive(skillObj.transform.Find("Frame"),false);
				Tools.GameTools.SetObjActive(skillObj.transform.Find("Selected"),false);
			}
			else
			{
				Tools.GameTools.SetObjActive(skillObj.transform.Find("Frame"));
				Tools.GameTools.SetObjActive(skillObj.transform.Find("Selected"));
				skillObj.transform.Find( "Selected").GetComponent<UI2DSprite>().color =
				ResourceCollection.ColorCollection.inst.GetSkillLevelColor(
				UICharacterSelection_SkillElement.GetElementWithId(skillId).skillLevel);
				skillObj.transform.Find( "Ico").GetComponent<UI2DSprite>().sprite2D =
				UICharacterSelection_SkillElement.GetElementWithId(skillId).sprIco.sprite2D;
				skillObj.transform.Find( "Frame").GetComponent<UIWidget>().color = 
				UICharacterSelection_SkillElement.GetElementWithId(skillId).sprFrame.color;
				skillObj.transform.Find( "Frame").gameObject.SetActive(
				UICharacterSelection_SkillElement.GetElementWithId(skillId).sprFrame.gameObject.activeSelf);
			}
		}
		
		// вспомогательный метод, создающий в промежутках между соседними якорями еще якоря
		// divY - число, на которое увеличивается Y якоря
		private void AddElement(float divY, int pos)
		{
			Transform itm = NGUITools.AddChild(transform.parent.gameObject, gameObject).transform;
			itm.GetComponent<UICharacterSelection_SkillAnchor>().skillPos = pos;
			itm.GetComponent<UICharacterSelection_SkillAnchor>().Awake();
			itm.localPosition = transform.localPosition + Vector3.up * divY;
			anchorList.Add(itm.GetComponent<UICharacterSelection_SkillAnchor>());
		}
		
		// отмена перетаскивания (когда "рамочка" перетаскивания вернулась назад)
		public static void OnCancelDragSkill()
		{
			bool b = false;
			// Unlike the item version, this does not stop at the first match: every slot whose
			// cached near flag is set receives the dragged skill.
			foreach(UICharacterSelection_SkillAnchor element in anchorList)
			{
				// если есть место для "примагничивания"
				if(element.isSkillDragNear)
				{
					b = true;
					AudioManager.Play(AudioList.ItemDrop);
					
					// сохраняем информацию об установленном скилле в Data
					element.skillId = UICharacterSelection_SkillElement.draggingElement.skillID;
				}
			}
			
			// если нет места для примагничивания
			if(!b)
			{
				AudioManager.Play(AudioList.MenuClickError);
				// Dropping a slot's skill where there is no slot nearby empties that slot.
				if(draggedAnchor!=null)
					draggedAnchor.skillId = -1;
			}
			UICharacterSelection_SkillElement.TotalUpdate();
		}
		
		// TotalReset вызывается, например, при закрытии меню
		public static void TotalReset()
		{
			foreach(UICharacterSelection_SkillAnchor element in anchorList)
			{
				element.skillId = -1;
			}
			UICharacterSelection_SkillElement.TotalUpdate();		
		}
		
		public static void TotalUpdate()
		{
			foreach(UICharacterSelection_SkillAnchor element in anchorList)
			{
				element.UpdateState();
			}
		}
		
		// произошел press на якоре
		private void OnPress()
		{
			if(skillId < 0)
			{
				AudioManager.Play(AudioList.MenuClickError);
				TooltipManager.instance.SetSpeachText(gameObject,"Перенесите сюда умение, которое\nхотите использовать в матче",2f,TooltipManager.BubbleDir.Up_HorizontalAuto,Vector3.up * 65);
			}
			else
				UICharacterSelection_SkillElement.GetElementWithId(skillId).OnPress();
		}
		
		// опрашиваем
		private void Update()
		{
			// затухание и возгорание подсветки якоря
			if(UICharacterSelection_SkillElement.draggingElement == null)
				lightAlpha = 0;
			else if(IsNearDraggingSkill())
				lightAlpha = 1;
			else
				lightAlpha = 0.25f;
			objLight.alpha = FloatToAmount(lightAlpha,alphaDiv,objLight.alpha);
		}
		
		// проврка, близка ли сейчас какой-либо скилл (перетаскиваемый или якорь), к якорю
		private bool IsNearDraggingSkill()
		{
			// With no slot being dragged, the dragged element is taken to be a skill list entry,
			// so this is only called when draggingElement is not null.
			if(draggedAnchor == null)
				isSkillDragNear = IsNear(UICharacterSelection_SkillElement.draggingElement.transform.Find("SkillFramePrefab"));
			else
				isSkillDragNear = IsNear(draggedAnchor.skillObj.transform);
			return isSkillDragNear;
		}
		
		// вспомогательный алгоритм, проверяющий, близко ли трансформ к якорю
		// чтоб это проходило вне зависимости от ScrollView-шек и ScrollBar-ов, вместо Transform.localPosition используется 
		// специальный метод UICharacterSelection.GetRelativeLocalPosition, вычисляющий относительные координаты одного трансформа
		// от другого
		private bool IsNear(Transform item)
		{
			return Vector3.Distance(UICharacterSelection.GetRelativeLocalPosition(transform), 
			UICharacterSelection.GetRelativeLocalPosition(item)) <= UICharacterSelection.nearDistance;
		}
	}
}
