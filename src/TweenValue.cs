/*
 * An NGUI tweener that animates an integer from "from" to "to" and writes each value into a
 * UILabel on the same object, optionally with a leading plus. UIRewards uses it to count the
 * earned experience up.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween Value")]
public class TweenValue : UITweener {
	public int from;
	public int to;
    public bool isShowPlus;

    private int currentValue;

	[System.Obsolete("Use 'value' instead")]
    public int alpha { get { return value; } set { this.value = value; } }

	private void Cache ()
    { }

	public int value
    {
		get
        {
			return currentValue;
		}
		set
        {
            currentValue = value;

            // The label is looked up on every set, that is, on every tween frame; without a
            // UILabel only the number is stored.
            UILabel widget = gameObject.GetComponent<UILabel>();

			if (widget != null)
            {
                // The plus sign appears only for positive values when isShowPlus is set: 25 shows
                // "+25", 0 shows "0".
                if (currentValue > 0 && isShowPlus)
                    widget.text = "+" + currentValue.ToString();
                else
                    widget.text = currentValue.ToString();
			}
		}
	}

	/// <summary>
	/// The cast truncates the lerp result: from 0 to 300, factor 0.5 gives 150 and factor 0.999
	/// gives 299.
	/// </summary>
	protected override void OnUpdate (float factor, bool isFinished) { value = (int)Mathf.Lerp(from, to, factor); }

	static public TweenValue Begin (GameObject go, float duration, int value, float delay = 0)
    {
		TweenValue comp = UITweener.Begin<TweenValue>(go, duration, delay);
		comp.from = comp.value;
		comp.to = value;

		// A zero or negative duration jumps straight to the end value and disables the tweener.
		if (duration <= 0f)
        {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	public override void SetStartToCurrentValue () { from = value; }
	public override void SetEndToCurrentValue () { to = value; }
}
