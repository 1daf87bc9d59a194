// Stand-in for NGUI's UIRect: the base of widgets and panels, with an alpha, four anchor points and cached
// transform/game object. Anchors are kept as data; nothing is laid out from them.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>One side's anchor: a target, a relative position on it and an absolute pixel offset.</summary>
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}

		public void SetToNearest(float abs0, float abs1, float abs2) { SetToNearest(0f, 0.5f, 1f, abs0, abs1, abs2); }

		public void SetToNearest(float rel0, float rel1, float rel2, float abs0, float abs1, float abs2)
		{
			float a0 = Mathf.Abs(abs0), a1 = Mathf.Abs(abs1), a2 = Mathf.Abs(abs2);
			if (a0 < a1 && a0 < a2) Set(rel0, abs0);
			else if (a1 < a0 && a1 < a2) Set(rel1, abs1);
			else Set(rel2, abs2);
		}
	}

	public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }

	/// <summary>Whether any side has an anchor target.</summary>
	public bool isAnchored
	{
		get { return leftAnchor.target || rightAnchor.target || topAnchor.target || bottomAnchor.target; }
	}

	public abstract float alpha { get; set; }

	/// <summary>The alpha with the parents' alpha applied.</summary>
	public abstract float CalculateFinalAlpha(int frameID);

	/// <summary>The rectangle's parent rect, if any.</summary>
	public UIRect parent
	{
		get
		{
			Transform t = transform.parent;
			while (t != null)
			{
				UIRect r;
				t.TryGetComponent(out r);
				if (r != null) return r;
				t = t.parent;
			}
			return null;
		}
	}

	/// <summary>Places the rectangle at (x, y) in the parent's space with that size.</summary>
	public abstract void SetRect(float x, float y, float width, float height);

	/// <summary>Re-reads the anchors (they are data only here).</summary>
	public void UpdateAnchors() { OnAnchor(); }

	protected virtual void OnAnchor() { }

	public virtual void Invalidate(bool includeChildren) { }

	/// <summary>Sets the anchor targets of all four sides to t.</summary>
	public void SetAnchor(Transform t)
	{
		leftAnchor.target = t; rightAnchor.target = t; topAnchor.target = t; bottomAnchor.target = t;
	}

	public void SetAnchor(GameObject go) { SetAnchor(go != null ? go.transform : null); }

	public void ResetAnchors()
	{
		leftAnchor.target = null; rightAnchor.target = null; topAnchor.target = null; bottomAnchor.target = null;
	}
}
