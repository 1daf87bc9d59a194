// Stand-in for NGUI's UIScrollView: content under a clipped panel that is scrolled by moving the panel's
// transform and its clip offset the other way. It keeps its position and drag state, measures its
// content from the widgets under it, and can reset, move, restrict itself within the content bounds and
// spring. Project additions kept: InitScrollBounds and AddAction (actions run whenever it moves).
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public enum DragEffect { None, Momentum, MomentumAndSpring }
	public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }

	public delegate void OnDragNotification();

	/// <summary>Every enabled scroll view.</summary>
	public static List<UIScrollView> list = new List<UIScrollView>();

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits = false;
	public bool smoothDragStart = true;
	public bool iOSDragEmulation = true;
	public float scrollWheelFactor = 0.25f;
	public float momentumAmount = 35f;
	public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public Vector2 contentPivot = Vector2.zero;

	/// <summary>Where ResetPosition puts the content: (0, 0) is the top-left end.</summary>
	public Vector2 relativePositionOnReset = Vector2.zero;

	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onMomentumMove;
	public OnDragNotification onStoppedMoving;

	UIProgressBar mHorizontalScrollBar;
	UIProgressBar mVerticalScrollBar;
	UIPanel mPanel;
	bool mPressed = false;
	bool mDragStarted = false;
	bool mCalculatedBounds = false;
	Vector3 mBoundsMin;
	Vector3 mBoundsMax;
	Vector3 mMomentum = Vector3.zero;
	List<System.Action<UIScrollView>> mActions = new List<System.Action<UIScrollView>>();

	public UIProgressBar horizontalScrollBar { get { return mHorizontalScrollBar; } set { mHorizontalScrollBar = value; } }
	public UIProgressBar verticalScrollBar { get { return mVerticalScrollBar; } set { mVerticalScrollBar = value; } }

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public bool isDragging { get { return mPressed && mDragStarted; } }

	public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; } }

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
	}

	/// <summary>Minimum and maximum corner of the content, in the scroll view's space.</summary>
	void CalculateBounds()
	{
		mCalculatedBounds = true;
		Transform myTrans = transform;
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in widgets)
		{
			if (w == null || !w.enabled || !w.gameObject.activeInHierarchy) continue;
			Vector3[] corners = w.worldCorners;
			for (int j = 0; j < 4; ++j)
			{
				Vector3 v = myTrans.InverseTransformPoint(corners[j]);
				if (!any) { min = v; max = v; any = true; }
				else { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			}
		}
		mBoundsMin = min;
		mBoundsMax = max;
	}

	void EnsureBounds()
	{
		if (!mCalculatedBounds) CalculateBounds();
	}

	/// <summary>Measures the content again on the next use.</summary>
	public void InvalidateBounds() { mCalculatedBounds = false; }

	/// <summary>
	/// Project addition: measures the content bounds again now (after the content changed), then
	/// optionally restricts the view within them and updates the scroll bars.
	/// </summary>
	public void InitScrollBounds() { InitScrollBounds(false, false); }

	public void InitScrollBounds(bool restrict) { InitScrollBounds(restrict, false); }

	public void InitScrollBounds(bool restrict, bool updateScrollbars)
	{
		CalculateBounds();
		if (restrict) RestrictWithinBounds(true);
		if (updateScrollbars) UpdateScrollbars(true);
	}

	/// <summary>Project addition: action called with this view each time it moves.</summary>
	public void AddAction(System.Action<UIScrollView> action)
	{
		if (action != null && !mActions.Contains(action)) mActions.Add(action);
	}

	public void RemoveAction(System.Action<UIScrollView> action) { mActions.Remove(action); }

	void RunActions()
	{
		for (int i = 0; i < mActions.Count; ++i) mActions[i](this);
	}

	public bool shouldMoveHorizontally
	{
		get
		{
			EnsureBounds();
			float size = mBoundsMax.x - mBoundsMin.x;
			UIPanel p = panel;
			if (p == null) return size > 0f;
			return Mathf.Round(size - p.finalClipRegion.z) > 0f;
		}
	}

	public bool shouldMoveVertically
	{
		get
		{
			EnsureBounds();
			float size = mBoundsMax.y - mBoundsMin.y;
			UIPanel p = panel;
			if (p == null) return size > 0f;
			return Mathf.Round(size - p.finalClipRegion.w) > 0f;
		}
	}

	/// <summary>How far the content must move so that it fills the visible area (zero if it does).</summary>
	Vector3 CalculateConstrainOffset()
	{
		UIPanel p = panel;
		if (p == null) return Vector3.zero;
		EnsureBounds();
		Vector4 cr = p.finalClipRegion;
		float viewMinX = cr.x - cr.z * 0.5f, viewMaxX = cr.x + cr.z * 0.5f;
		float viewMinY = cr.y - cr.w * 0.5f, viewMaxY = cr.y + cr.w * 0.5f;
		if (p.clipping == UIPanel.Clipping.SoftClip)
		{
			viewMinX += p.clipSoftness.x; viewMaxX -= p.clipSoftness.x;
			viewMinY += p.clipSoftness.y; viewMaxY -= p.clipSoftness.y;
		}
		return new Vector3(ConstrainAxis(mBoundsMin.x, mBoundsMax.x, viewMinX, viewMaxX, contentPivot.x),
			ConstrainAxis(mBoundsMin.y, mBoundsMax.y, viewMinY, viewMaxY, 1f - contentPivot.y), 0f);
	}

	// Offset that brings content [cMin, cMax] into view [vMin, vMax]: content smaller than the view is
	// aligned at the pivot end (0: low end, 1: high end), bigger content may not leave a gap at either end.
	static float ConstrainAxis(float cMin, float cMax, float vMin, float vMax, float pivot)
	{
		float contentSize = cMax - cMin;
		float viewSize = vMax - vMin;
		if (contentSize <= viewSize)
		{
			float lowGap = vMin - cMin;
			float highGap = vMax - cMax;
			return Mathf.Lerp(lowGap, highGap, pivot);
		}
		if (cMin > vMin) return vMin - cMin;
		if (cMax < vMax) return vMax - cMax;
		return 0f;
	}

	public bool RestrictWithinBounds(bool instant) { return RestrictWithinBounds(instant, true, true); }

	/// <summary>Moves the content back inside the view on the allowed axes (at once, or by a spring).</summary>
	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		if (panel == null) return false;
		Vector3 constraint = CalculateConstrainOffset();
		if (!horizontal || !canMoveHorizontally) constraint.x = 0f;
		if (!vertical || !canMoveVertically) constraint.y = 0f;
		if (constraint.sqrMagnitude > 0.1f)
		{
			if (!instant && dragEffect == DragEffect.MomentumAndSpring)
			{
				Vector3 pos = transform.localPosition + constraint;
				pos.x = Mathf.Round(pos.x);
				pos.y = Mathf.Round(pos.y);
				SpringPanel.Begin(gameObject, pos, 13f);
			}
			else
			{
				MoveRelative(constraint);
				if (Mathf.Abs(constraint.x) > 0.01f) mMomentum.x = 0f;
				if (Mathf.Abs(constraint.y) > 0.01f) mMomentum.y = 0f;
				if (Mathf.Abs(constraint.z) > 0.01f) mMomentum.z = 0f;
			}
			return true;
		}
		return false;
	}

	public void DisableSpring()
	{
		SpringPanel sp;
		TryGetComponent(out sp);
		if (sp != null) sp.enabled = false;
	}

	public void UpdateScrollbars() { UpdateScrollbars(true); }

	/// <summary>Sets the scroll bars' values from where the content is.</summary>
	public virtual void UpdateScrollbars(bool recalculateBounds)
	{
		if (panel == null) return;
		if (recalculateBounds) CalculateBounds();
		if (mHorizontalScrollBar == null && mVerticalScrollBar == null) return;

		Vector4 cr = panel.finalClipRegion;
		if (mHorizontalScrollBar != null)
			mHorizontalScrollBar.value = Fraction(mBoundsMin.x, mBoundsMax.x, cr.x - cr.z * 0.5f, cr.x + cr.z * 0.5f, false);
		if (mVerticalScrollBar != null)
			mVerticalScrollBar.value = Fraction(mBoundsMin.y, mBoundsMax.y, cr.y - cr.w * 0.5f, cr.y + cr.w * 0.5f, true);
	}

	// How far the view is through the content: 0 at the start (left, or top when inverted), 1 at the end.
	static float Fraction(float cMin, float cMax, float vMin, float vMax, bool inverted)
	{
		float range = (cMax - cMin) - (vMax - vMin);
		if (range <= 0f) return 0f;
		float f = (vMin - cMin) / range;
		return Mathf.Clamp01(inverted ? 1f - f : f);
	}

	/// <summary>Scrolls so that the view is at fraction (x, y) of the content (0, 0: top-left).</summary>
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		UIPanel p = panel;
		if (p == null) return;
		DisableSpring();
		EnsureBounds();

		Vector4 clip = p.finalClipRegion;
		float hx = clip.z * 0.5f;
		float hy = clip.w * 0.5f;
		float left = mBoundsMin.x + hx;
		float right = mBoundsMax.x - hx;
		float bottom = mBoundsMin.y + hy;
		float top = mBoundsMax.y - hy;

		if (p.clipping == UIPanel.Clipping.SoftClip)
		{
			left -= p.clipSoftness.x;
			right += p.clipSoftness.x;
			bottom -= p.clipSoftness.y;
			top += p.clipSoftness.y;
		}

		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);

		Vector3 move = Vector3.zero;
		if (canMoveHorizontally) move.x = clip.x - ox;
		if (canMoveVertically) move.y = clip.y - oy;
		if (move.sqrMagnitude > 0f) MoveRelative(move);

		if (updateScrollbars) UpdateScrollbars(false);
	}

	/// <summary>Puts the content back at its start (relativePositionOnReset) and measures it again.</summary>
	public void ResetPosition()
	{
		mCalculatedBounds = false;
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, false);
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, true);
	}

	public virtual void UpdatePosition()
	{
		if (mHorizontalScrollBar != null || mVerticalScrollBar != null)
		{
			float x = mHorizontalScrollBar != null ? mHorizontalScrollBar.value : 0f;
			float y = mVerticalScrollBar != null ? mVerticalScrollBar.value : 0f;
			SetDragAmount(x, y, false);
		}
	}

	/// <summary>Moves the content by relative (in the view's space).</summary>
	public virtual void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null)
		{
			Vector2 co = p.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			p.clipOffset = co;
		}
		UpdateScrollbars(false);
		RunActions();
	}

	/// <summary>Moves the content by absolute (in world space).</summary>
	public void MoveAbsolute(Vector3 absolute)
	{
		Transform t = transform;
		Vector3 a = t.InverseTransformPoint(absolute);
		Vector3 b = t.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}

	/// <summary>A press on the content (from UIDragScrollView) starts or ends a drag.</summary>
	public void Press(bool pressed)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		if (pressed)
		{
			mPressed = true;
			mDragStarted = false;
			mMomentum = Vector3.zero;
			DisableSpring();
			CalculateBounds();
		}
		else
		{
			bool wasDragging = mDragStarted;
			mPressed = false;
			mDragStarted = false;
			if (restrictWithinPanel && dragEffect == DragEffect.MomentumAndSpring) RestrictWithinBounds(false, canMoveHorizontally, canMoveVertically);
			if (wasDragging && onDragFinished != null) onDragFinished();
			if (onStoppedMoving != null) onStoppedMoving();
		}
	}

	/// <summary>A drag on the content by delta (screen pixels) while pressed.</summary>
	public void Drag(Vector2 delta)
	{
		if (!mPressed || !enabled || !gameObject.activeInHierarchy) return;
		if (!mDragStarted)
		{
			mDragStarted = true;
			if (onDragStarted != null) onDragStarted();
		}
		Vector3 offset = new Vector3(delta.x, delta.y, 0f);
		if (movement == Movement.Horizontal) offset.y = 0f;
		else if (movement == Movement.Vertical) offset.x = 0f;
		else if (movement == Movement.Custom) { offset.x *= customMovement.x; offset.y *= customMovement.y; }
		MoveRelative(offset);
	}

	public void Scroll(float delta) { }

	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }

	protected virtual void OnDisable() { list.Remove(this); }

	protected virtual void Start()
	{
		if (panel != null && panel.clipping == UIPanel.Clipping.None)
			panel.clipping = UIPanel.Clipping.ConstrainButDontClip;
	}
}
