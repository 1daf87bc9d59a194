// Stand-in for NGUI's SpringPanel: springs a panel (a scroll view) to a target local position over the
// engine's frames, moving its clip offset the other way so the content scrolls, then disables itself.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	/// <summary>The spring whose onFinished is running.</summary>
	public static SpringPanel current;

	public float strength = 10f;
	public OnFinished onFinished;

	Vector3 mTarget = Vector3.zero;
	bool mHasTarget = false;
	UIPanel mPanel;
	UIScrollView mDrag;

	public Vector3 target
	{
		get { return mTarget; }
		set { mTarget = value; mHasTarget = true; }
	}

	protected virtual void Start()
	{
		TryGetComponent(out mPanel);
		TryGetComponent(out mDrag);
	}

	protected virtual void Update()
	{
		AdvanceTowardsPosition();
	}

	protected virtual void AdvanceTowardsPosition()
	{
		if (mPanel == null) TryGetComponent(out mPanel);
		if (mDrag == null) TryGetComponent(out mDrag);
		if (!mHasTarget) target = transform.localPosition;

		float delta = RealTime.deltaTime;
		bool trigger = false;
		Vector3 before = transform.localPosition;
		float t = 1f - Mathf.Exp(-strength * delta);
		Vector3 after = before + (mTarget - before) * t;

		if ((after - mTarget).sqrMagnitude < 0.01f)
		{
			after = mTarget;
			enabled = false;
			trigger = true;
		}
		transform.localPosition = after;

		Vector3 offset = after - before;
		if (mPanel != null)
		{
			Vector2 cr = mPanel.clipOffset;
			cr.x -= offset.x;
			cr.y -= offset.y;
			mPanel.clipOffset = cr;
		}
		if (mDrag != null) mDrag.UpdateScrollbars(false);

		if (trigger && onFinished != null)
		{
			current = this;
			onFinished();
			current = null;
		}
	}

	/// <summary>Gets (or adds) the spring on go and starts it towards pos.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp;
		go.TryGetComponent(out sp);
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
