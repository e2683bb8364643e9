/*
 * Shows speech bubbles and an item-description popup on NGUI widgets, through a singleton set in
 * Awake. SetSpeachText attaches the bubble to a GameObject or UIWidget, sizes it to its label,
 * places it beside the target by direction, keeps it inside horizontal limits, shows it and starts
 * a coroutine that hides it after the given time. Each LateUpdate schedules a close 0.1 s after
 * any frame in which the mouse button is held, and shows the description widget only while
 * objPressDescription is set and active. ShowItemDescription fills the description from
 * CharactersStorage.Items and places it near the finger, clamped to the screen height.
 */
using System.Collections;
using GameCore.Data;
using GameCore.Tools;
using UnityEngine;

public class TooltipManager : MonoBehaviour
{
	/// <summary>
	/// SetBubblePosition handles only the four diagonal values and the two HorizontalAuto values;
	/// Up, Down, Right and Left fall to its default and leave the anchor where it was.
	/// </summary>
	public enum BubbleDir
	{
		UpRight,
		UpLeft,
		DownRight,
		DownLeft,
		Up,
		Down,
		Right,
		Left,
		Up_HorizontalAuto,
		Down_HorizontalAuto
	}

	public const float standatTime = 2f;

	BubbleDir mDir;
	bool with_BBcode;

	public UI2DSprite bubble_sprite;
	public UILabel bubble_text;
	public UI2DSprite bubble_tail;
	public Transform anchor;		// объект, который нужно перемещать, чтобы установить бабл в нужное место

	const int _fps_before_close = 1;	// количество кадров, которое нужно оставаться на месте перед тем как закрыть бабл, если тап был долгим
	int fps_before_close = 0;			// НЕ ТРОГАТЬ! Вспомогательная переменная

	Coroutine speach_routine;
	UIWidget target_widget;
	GameObject target_object;

	public static TooltipManager instance;

	/// <summary>
	/// Checks the bubble sprite, whereas isActive and CloseBubble work on the anchor object.
	/// </summary>
	public bool IsSpeachText() //--------------------------- Проверить, активен ли бабл
	{
		return bubble_sprite.gameObject.activeSelf;
	}



	public static bool isActive
	{
		get { return instance.anchor.gameObject.activeSelf; }
	}

	void Awake()
	{
		// When several instances wake, the last Awake wins, and every static access goes to that
		// one.
		instance = this;
	}

	void LateUpdate()
	{
		UpdateItemDescription();
		if(Input.GetMouseButton(0))
			// Закрыть баббл, при тапе, если он открыт
			// Invoke используется для того, чтобы дать возможность открытию баббла в случае, если очень быстрый тап
			instance.Invoke("CloseBubble",0.1f);
	}

	/// <summary>
	/// Forwards to the registered instance with zero offset, not to this object, and does nothing
	/// when no instance has woken yet.
	/// </summary>
	public void SetSpeachText(UnityEngine.Object target, string text, float time, BubbleDir dir) //------------ Открыть баббл над target
	{
		if (instance == null)
			return;

		instance.SetSpeachText (target, text, time, dir, Vector3.zero);
	}
	public void SetSpeachText(UnityEngine.Object target, string text, float time, BubbleDir dir, Vector3 offset) //------------ Открыть баббл над target со смещением offset
	{
		// For a UIWidget target its height adds to the vertical gap; a GameObject target counts as
		// height 0.
		if(target==null)
			return;
		if (target is GameObject)
		{
			target_object = (GameObject)target;
			target_widget = null;
		}
		else if (target is UIWidget)
		{
			target_widget = (UIWidget)target;
			target_object = target_widget.gameObject;
		}
		else
		{
			Debug.Log("********* Bubble нацелен на непонятный объект *********");
			return;
		}

		with_BBcode = false;
		if(text.Contains("[bb]"))
		{
			text = text.Replace ("[bb]", string.Empty);
			with_BBcode = true;
		}
		this.mDir = dir;

		// Hides the old bubble and, through CancelInvoke, drops any delayed CloseBubble that
		// LateUpdate has queued.
		CloseBubble ();
		bubble_sprite.height = 0;
		bubble_sprite.width = 0;
		bubble_sprite.transform.localScale = Vector3.one;
		bubble_sprite.transform.localPosition = Vector3.zero;

		// замена [br] на перенос строки
		text = text.Replace ("[br]", "\n");

		// ResizeFreely lets the label take its natural size, and the sprite adds 60 on each axis.
		// Example: a 200×40 label gives a 260×100 bubble.
		bubble_text.overflowMethod = UILabel.Overflow.ResizeFreely;
		bubble_text.text = text;
		bubble_sprite.height = bubble_text.height + 60;
		bubble_sprite.width = bubble_text.width + 60;

		// Stops the previous timer so it cannot close this new bubble early.
		if (speach_routine != null)
			StopCoroutine (speach_routine);

		// The order matters: direction placement first, then the caller's offset, then the
		// horizontal clamp, so the clamp sees the final position.
		SetBubblePosition ();
		anchor.localPosition += offset;
		FixBubbleHorizontalPosition ();

        GameTools.SetObjActive(instance.anchor.gameObject);
	
		speach_routine = StartCoroutine (ProcessSpeachText (time));

		// The sprite's anchor offsets are set to 20 outward on each side and applied at once by
		// UpdateAnchors.
		bubble_sprite.rightAnchor.absolute = 
			bubble_sprite.topAnchor.absolute = 20;
		bubble_sprite.leftAnchor.absolute = 
			bubble_sprite.bottomAnchor.absolute = -20;
		bubble_sprite.UpdateAnchors();
	}

	public void CloseBubble() //------------------------------ Закрыть баббл
	{
		GameTools.SetObjActive(instance.anchor.gameObject, false);
		CancelInvoke();
	}

	#region Private Functions

	/// <summary>
	/// x is half the bubble width minus 60, and y is half the bubble height plus half the target
	/// height plus 20, using integer division. Example: a 260×100 bubble over an 80-high widget
	/// gives x=70, y=110, so UpRight puts the anchor at (70,110) in the target's local space and
	/// the tail at (-62,-47) from the sprite.
	/// </summary>
	void SetBubblePosition () //------------------------------ Сместить anchor в нужное положение
	{
		int margin_x = 60;
		int margin_y = 20;
		int target_height = target_widget == null ? 0 : target_widget.height;

		float x = bubble_sprite.width / 2 - margin_x;
		float y = bubble_sprite.height / 2 + target_height/2 + margin_y;

		switch (mDir)
		{
		case BubbleDir.UpRight:
			anchor.position = target_object.transform.TransformPoint (new Vector3(x,y));
			bubble_tail.flip = UIBasicSprite.Flip.Nothing;
			bubble_tail.transform.localPosition = bubble_sprite.transform.localPosition + new Vector3(-x+8,-bubble_sprite.height/2+03);
			break;
		case BubbleDir.UpLeft:
			anchor.position = target_object.transform.TransformPoint (new Vector3(-x,y));
			bubble_tail.flip = UIBasicSprite.Flip.Horizontally;
			bubble_tail.transform.localPosition = bubble_sprite.transform.localPosition + new Vector3( x-11,-bubble_sprite.height/2+03);
			break;
		case BubbleDir.DownRight:
			anchor.position = target_object.transform.TransformPoint (new Vector3(x,-y));
			bubble_tail.flip = UIBasicSprite.Flip.Vertically;
			bubble_tail.transform.localPosition = bubble_sprite.transform.localPosition + new Vector3(-x+8, bubble_sprite.height/2+01);
			break;
		case BubbleDir.DownLeft:
			anchor.position = target_object.transform.TransformPoint (new Vector3(-x,-y));
			bubble_tail.flip = UIBasicSprite.Flip.Both;
			bubble_tail.transform.localPosition = bubble_sprite.transform.localPosition + new Vector3( x-11, bubble_sprite.height/2+01);
			break;
		// The auto directions pick the Right variant when the target's world x is at most 0 and
		// the Left variant otherwise, then recurse once. mDir keeps the resolved value.
		case BubbleDir.Up_HorizontalAuto:
			Vector3 _pos = target_object.transform.position;
			mDir = _pos.x<=0 ? BubbleDir.UpRight : BubbleDir.UpLeft;
			SetBubblePosition();
			break;
		case BubbleDir.Down_HorizontalAuto:
			mDir = target_object.transform.position.x<=0 ? BubbleDir.DownRight : BubbleDir.DownLeft;
			SetBubblePosition();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Only x is checked against the world limits of ±0.55. If the left edge is past the limit, the
	/// sprite is shifted so that edge sits on it. The right edge is then checked from the updated
	/// position, so for a bubble wider than the range the right-side shift wins.
	/// </summary>
	void FixBubbleHorizontalPosition () //----------------- "заглаживание" бабла, чтобы он не исчезал из поля видимости
	{
		float limit_left = -0.55f;
		float limit_right = 0.55f;
		Vector3 temp;
		Transform parent = anchor;
		float x = bubble_sprite.transform.localPosition.x - bubble_sprite.width / 2;
		float y = transform.localPosition.y;

		Vector3 point_left = parent.TransformPoint (new Vector3 (x, y, 0f));
		if (point_left.x < limit_left) // если левый край выходит за границы
		{
			temp = parent.InverseTransformPoint(limit_left, parent.position.y, parent.position.z);
			bubble_sprite.transform.localPosition = new Vector3(temp.x + bubble_sprite.width / 2, temp.y, temp.z);
		}
		parent = anchor;
		x = bubble_sprite.transform.localPosition.x + bubble_sprite.width / 2;
		y = transform.localPosition.y;
		Vector3 point_right = parent.TransformPoint (new Vector3 (x, y, 0f));

		if (point_right.x > limit_right) // если правый край выходит за границы
		{
			temp = parent.InverseTransformPoint(limit_right, parent.position.y, parent.position.z);
			bubble_sprite.transform.localPosition = new Vector3(temp.x - bubble_sprite.width / 2, temp.y, temp.z);
		}
	}

	IEnumerator ProcessSpeachText (float duration) //-------------------- Корутина, закрывающая баббл спустя duration секунд
	{
		// WaitForSeconds uses scaled time, so a paused timescale delays the close.
		yield return new WaitForSeconds (duration);
		CloseBubble ();
	}
	#endregion
	public Transform itemDescriptionAnchor {get{return itemDescriptionWidget.transform.parent;}}
	public UIWidget itemDescriptionWidget;
	/// <summary>
	/// поиск направления для бабла с описанием
	/// </summary>
	public enum ItemDescriptionDirection
	{
		LeftRight,
		Top
	}
	public ItemDescriptionDirection itemDescriptionWay = ItemDescriptionDirection.Top;
	public UIWidget wgtLinear;
	string currentItemTag = string.Empty;
	/// <summary>
	/// показать описание предмета
	/// </summary>
	/// <param name="itemTag">тег предмета</param>
	/// <param name="positionOfFinger">позиция пальца</param>
	public void ShowItemDescription(string itemTag, Vector3 positionOfFinger)
	{
		
		// The labels are rebuilt only when the tag changes; repeated calls for the same item just
		// move the widget.
		if (string.Compare (itemTag, currentItemTag) != 0) 
		{
			currentItemTag = itemTag;
			labelItemName.text = CharactersStorage.Items [itemTag].title;
			labelItemDescription.pivot = UIWidget.Pivot.Top;
			labelItemDescription.overflowMethod = UILabel.Overflow.ResizeHeight;
			labelItemDescription.text = CharactersStorage.Items [itemTag].description;
			labelItemDescription.transform.localPosition = Vector3.down * 35;
			labelItemDescription.UpdateNGUIText();
			// A description shorter than 100 gets a fixed 100-high centred box that shrinks text
			// to fit. A longer one grows downward from 35 below the name.
			if (labelItemDescription.height < 100)
			{
				labelItemDescription.overflowMethod = UILabel.Overflow.ShrinkContent;
				labelItemDescription.pivot = UIWidget.Pivot.Center;
				labelItemDescription.height = 100;
				labelItemDescription.transform.localPosition =  Vector3.down * 85;
			}
		}
		// расчет локального смещения по вертикали
		float offset = 0.5f*wgtLinear.height;
		// Top mode places the popup 210 further up than LeftRight.
		if(itemDescriptionWay == ItemDescriptionDirection.Top)
		{
			offset += 210;
		}
		// Keeps the popup within ±0.499 of the screen height. Example: height 1000, wgtLinear
		// height 100, Top mode gives offset 260; with the finger at y=300, 560 > 499, so offset
		// becomes 199 and the widget lands at y=499.
		if(positionOfFinger.y+offset > 0.499f*Galvaro.Tools.GalvaroComonTool.screenHeight)
			offset = 0.499f*Galvaro.Tools.GalvaroComonTool.screenHeight-positionOfFinger.y;
		else if(positionOfFinger.y-offset < -0.499f*Galvaro.Tools.GalvaroComonTool.screenHeight)
			offset = -0.499f*Galvaro.Tools.GalvaroComonTool.screenHeight+(2*offset)-positionOfFinger.y;
		// In Top mode the Bottom pivot makes the popup extend upward from the point. Otherwise a
		// finger right of centre uses TopRight so the popup extends leftward, and TopLeft is used
		// elsewhere.
		if(itemDescriptionWay == ItemDescriptionDirection.Top)
		{
			itemDescriptionWidget.pivot = UIWidget.Pivot.Bottom;
		}
		else if(positionOfFinger.x>0)
		{
			itemDescriptionWidget.pivot = UIWidget.Pivot.TopRight;
		}
		else
		{
			itemDescriptionWidget.pivot = UIWidget.Pivot.TopLeft;
		}
		itemDescriptionWidget.transform.localPosition = positionOfFinger + Vector3.up * offset;
	}

	public UILabel labelItemName;
	public UILabel labelItemDescription;
	[System.NonSerialized]
	public GameObject objPressDescription;
	void UpdateItemDescription()
	{
		// Re-evaluated every frame from LateUpdate, so clearing or deactivating
		// objPressDescription hides the popup on the next frame.
		GameTools.SetObjActive(itemDescriptionWidget.gameObject, objPressDescription != null && objPressDescription.activeInHierarchy);
	}
}
