// Stand-in for NGUI's UIDragScrollView: passes presses and drags on its object to a scroll view (the one
// set, or the one above it).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	UIScrollView mScroll;
	bool mAutoFind = false;
	bool mStarted = false;

	public UIScrollView scrollView
	{
		get { return mScroll; }
		set { mScroll = value; mAutoFind = false; }
	}

	protected virtual void OnEnable()
	{
		if (mStarted && (mAutoFind || mScroll == null)) FindScrollView();
	}

	protected virtual void Start()
	{
		mStarted = true;
		FindScrollView();
	}

	void FindScrollView()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(transform);
		if (mScroll == null || (mAutoFind && sv != mScroll))
		{
			mScroll = sv;
			mAutoFind = true;
		}
	}

	void OnPress(bool pressed)
	{
		if (mScroll != null && enabled && NGUITools.GetActive(gameObject)) mScroll.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (mScroll != null && enabled && NGUITools.GetActive(gameObject)) mScroll.Drag(delta);
	}
}
