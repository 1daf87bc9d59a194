// Stand-in for NGUI's UICenterOnChild: on a grid under a scroll view, springs the view so that a chosen
// child (or the one nearest the centre, on Recenter) is at the centre of the panel, and reports it
// through onCenter. A blank prefab lays its parts flat under its root: there the grid goes under the scroll
// view that its children drag (UIDragScrollView), where the prefab holds it, so a swipe moves it and recentres.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public float nextPageThreshold = 0f;
	public SpringPanel.OnFinished onFinished;
	public OnCenterCallback onCenter;

	UIScrollView mScrollView;
	GameObject mCenteredObject;

	/// <summary>The child that was last centred.</summary>
	public GameObject centeredObject { get { return mCenteredObject; } }

	protected virtual void Start() { Recenter(); }

	protected virtual void OnEnable()
	{
		if (mScrollView != null) mScrollView.onDragFinished = OnDragFinished;
	}

	protected virtual void OnDisable()
	{
		if (mScrollView != null && mScrollView.onDragFinished == OnDragFinished) mScrollView.onDragFinished = null;
	}

	void OnDragFinished()
	{
		if (enabled) Recenter();
	}

	bool FindScrollView()
	{
		if (mScrollView == null)
		{
			mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (mScrollView == null && gameObject.isPlaceholder)
			{
				mScrollView = DraggedView(transform);
				if (mScrollView != null) transform.SetParent(mScrollView.transform, false);
			}
			if (mScrollView != null)
			{
				mScrollView.onDragFinished = OnDragFinished;
				if (mScrollView.horizontalScrollBar != null) mScrollView.horizontalScrollBar.onDragFinished = OnDragFinished;
				if (mScrollView.verticalScrollBar != null) mScrollView.verticalScrollBar.onDragFinished = OnDragFinished;
			}
		}
		return mScrollView != null && mScrollView.panel != null;
	}

	// The scroll view that a part under t drags, if any (found without making a part up on a placeholder).
	static UIScrollView DraggedView(Transform t)
	{
		UIDragScrollView drag;
		if (t.TryGetComponent(out drag) && drag.scrollView != null) return drag.scrollView;
		for (int i = 0; i < t.childCount; ++i)
		{
			UIScrollView view = DraggedView(t.GetChild(i));
			if (view != null) return view;
		}
		return null;
	}

	// The centre of the panel's visible area, in world space.
	Vector3 PanelCenter()
	{
		UIPanel panel = mScrollView.panel;
		Vector4 cr = panel.finalClipRegion;
		return panel.transform.TransformPoint(new Vector3(cr.x, cr.y, 0f));
	}

	/// <summary>Centres on the active child nearest the centre of the panel.</summary>
	public void Recenter()
	{
		if (!FindScrollView()) return;
		Transform trans = transform;
		if (trans.childCount == 0) return;

		Vector3 center = PanelCenter();
		float min = float.MaxValue;
		Transform closest = null;
		for (int i = 0; i < trans.childCount; ++i)
		{
			Transform t = trans.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float sqr = (t.position - center).sqrMagnitude;
			if (sqr < min)
			{
				min = sqr;
				closest = t;
			}
		}
		CenterOn(closest, center);
	}

	/// <summary>Springs the view so that target is at the centre of the panel.</summary>
	public void CenterOn(Transform target)
	{
		if (!FindScrollView())
		{
			// No scroll view to move (a blank prefab): the child still counts as centred.
			mCenteredObject = target != null ? target.gameObject : null;
			if (onCenter != null) onCenter(mCenteredObject);
			return;
		}
		CenterOn(target, PanelCenter());
	}

	void CenterOn(Transform target, Vector3 panelCenter)
	{
		if (target != null && mScrollView != null && mScrollView.panel != null)
		{
			Transform panelTrans = mScrollView.panel.transform;
			mCenteredObject = target.gameObject;

			// How far the child is from the centre, in the panel's space, on the axes the view can move.
			Vector3 cp = panelTrans.InverseTransformPoint(target.position);
			Vector3 cc = panelTrans.InverseTransformPoint(panelCenter);
			Vector3 localOffset = cp - cc;
			if (!mScrollView.canMoveHorizontally) localOffset.x = 0f;
			if (!mScrollView.canMoveVertically) localOffset.y = 0f;
			localOffset.z = 0f;

			mScrollView.currentMomentum = Vector3.zero;
			SpringPanel.Begin(mScrollView.panel.cachedGameObject, panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
		}
		else mCenteredObject = null;

		if (onCenter != null) onCenter(mCenteredObject);
	}
}
