// Stand-in for NGUI's controls (UIButton, UIProgressBar, UISlider, UIEventTrigger, UIDragObject, UIScrollView, UIRoot).
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
}

/// <summary>
/// Runs onClick on the OnClick message while enabled.
/// </summary>
public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	Sprite mNormalSprite2D;

	/// <summary>
	/// The sprite shown while the button is idle: it is also put on the UI2DSprite of the same object.
	/// </summary>
	public Sprite normalSprite2D
	{
		get
		{
			return mNormalSprite2D;
		}
		set
		{
			mNormalSprite2D = value;
			UI2DSprite sprite = GetComponent<UI2DSprite>();
			if (sprite != null)
				sprite.sprite2D = value;
		}
	}

	void OnClick()
	{
		if (enabled)
			EventDelegate.Execute(onClick);
	}
}

/// <summary>
/// Setting value runs onChange when the value changes.
/// </summary>
public class UIProgressBar : UIWidgetContainer
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float mValue = 1f;

	public float value
	{
		get
		{
			return mValue;
		}
		set
		{
			float next = Mathf.Clamp01(value);
			if (mValue == next)
				return;
			mValue = next;
			EventDelegate.Execute(onChange);
		}
	}

	public void ForceUpdate()
	{
	}
}

public class UISlider : UIProgressBar
{
}

/// <summary>
/// Runs onPress/onRelease on OnPress(true/false) and onDragEnd on OnDragEnd.
/// </summary>
public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onDragEnd = new List<EventDelegate>();

	void OnPress(bool pressed)
	{
		EventDelegate.Execute(pressed ? onPress : onRelease);
	}

	void OnDragEnd()
	{
		EventDelegate.Execute(onDragEnd);
	}
}

/// <summary>
/// Holds the dragged target; host/ moves it.
/// </summary>
public class UIDragObject : MonoBehaviour
{
	public Transform target;
	public float momentumAmount = 35f;
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition()
	{
	}
}

/// <summary>
/// Every enabled root is in list.
/// </summary>
public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	public int activeHeight = 720;

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}
