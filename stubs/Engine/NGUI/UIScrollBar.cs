// Stand-in for NGUI's UIScrollBar: a progress bar whose thumb has a size (barSize) and that scrolls a view.
using UnityEngine;

public class UIScrollBar : UIProgressBar
{
	public enum Direction { Horizontal, Vertical, Upgraded }

	protected float mSize = 1f;

	/// <summary>The size of the thumb as a fraction of the bar.</summary>
	public float barSize
	{
		get { return mSize; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mSize != val)
			{
				mSize = val;
				ForceUpdate();
			}
		}
	}
}
