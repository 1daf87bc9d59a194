// Stand-in for NGUI's UIProgressBar: a value from 0 to 1 (optionally in numberOfSteps steps) shown by a
// foreground widget; a change runs its onChange delegates with UIProgressBar.current set. A finger dragged on
// the bar (NGUI's UISlider, the bar a player drags) moves the value by the drag's share of the bar's length.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	public delegate void OnDragFinished();

	/// <summary>The bar whose onChange delegates are running.</summary>
	public static UIProgressBar current;

	public OnDragFinished onDragFinished;
	public Transform thumb;
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	protected UIWidget mBG;
	protected UIWidget mFG;
	protected float mValue = 1f;
	protected FillDirection mFill = FillDirection.LeftToRight;

	public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; } }
	public UIWidget backgroundWidget { get { return mBG; } set { mBG = value; } }
	public FillDirection fillDirection { get { return mFill; } set { mFill = value; } }

	/// <summary>The value (0..1), snapped to the steps when numberOfSteps is above 1.</summary>
	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set { Set(value, true); }
	}

	public float alpha
	{
		get
		{
			if (mFG != null) return mFG.alpha;
			if (mBG != null) return mBG.alpha;
			return 1f;
		}
		set
		{
			if (mFG != null) mFG.alpha = value;
			if (mBG != null) mBG.alpha = value;
		}
	}

	protected void Set(float val, bool notify)
	{
		val = Mathf.Clamp01(val);
		if (mValue == val) return;
		float before = value;
		mValue = val;
		if (notify && before != value && current == null)
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
		ForceUpdate();
	}

	/// <summary>A drag (UICamera's OnDrag) moves the value along the fill direction by its share of the bar's widget.</summary>
	protected void OnDrag(Vector2 delta)
	{
		UIWidget w = mFG != null ? mFG : mBG != null ? mBG : GetComponent<UIWidget>();
		if (w == null) return;
		if (mFill == FillDirection.LeftToRight || mFill == FillDirection.RightToLeft)
			Set(mValue + (mFill == FillDirection.LeftToRight ? delta.x : -delta.x) / w.width, true);
		else
			Set(mValue + (mFill == FillDirection.BottomToTop ? delta.y : -delta.y) / w.height, true);
	}

	/// <summary>Shows the value on the foreground widget (as a fill amount for a sprite).</summary>
	public virtual void ForceUpdate()
	{
		UISprite sprite = mFG as UISprite;
		if (sprite != null && sprite.type == UISprite.Type.Filled) sprite.fillAmount = value;
	}
}
