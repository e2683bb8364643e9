// Stand-in for NGUI's widgets (UIRect, UIWidget, UILabel, UIBasicSprite, UI2DSprite, UIPanel): they hold what is set.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public float relative;
		public int absolute;

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	/// <summary>
	/// Does nothing in this stub, whereas NGUI repositions the rect from its anchors.
	/// </summary>
	public void UpdateAnchors()
	{
	}
}

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Bottom,
	}

	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public Pivot pivot = Pivot.Center;

	public override float alpha
	{
		get
		{
			return color.a;
		}
		set
		{
			Color c = color;
			c.a = value;
			color = c;
		}
	}
}

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ResizeFreely,
		ResizeHeight,
	}

	public string text = "";
	public Overflow overflowMethod = Overflow.ShrinkContent;

	/// <summary>
	/// Empty in this stub, whereas NGUI copies the label's settings into NGUIText.
	/// </summary>
	public void UpdateNGUIText()
	{
	}
}

public abstract class UIBasicSprite : UIWidget
{
	public enum Flip
	{
		Nothing,
		Horizontally,
		Vertically,
		Both,
	}

	public float fillAmount = 1f;
	public Flip flip = Flip.Nothing;
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D;
	public Shader shader;
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;

	public override float alpha
	{
		get
		{
			return mAlpha;
		}
		set
		{
			mAlpha = Mathf.Clamp01(value);
		}
	}
}
