// Stand-in for NGUI's UIRoot: the top of a UI tree, which scales it so that the screen is activeHeight
// virtual pixels high (Flexible: the screen's pixels; Constrained: manualHeight).
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }
	public enum Constraint { Fit, Fill, FitWidth, FitHeight }

	public static List<UIRoot> list = new List<UIRoot>();

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public bool fitWidth = false;
	public bool fitHeight = true;
	public bool adjustByDPI = false;
	public bool shrinkPortraitUI = false;

	public Scaling activeScaling
	{
		get
		{
			Scaling s = scalingStyle;
			if (s == Scaling.ConstrainedOnMobiles)
				return (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) ? Scaling.Constrained : Scaling.Flexible;
			return s;
		}
	}

	public Constraint constraint
	{
		get
		{
			if (fitWidth) return fitHeight ? Constraint.Fit : Constraint.FitWidth;
			return fitHeight ? Constraint.FitHeight : Constraint.Fill;
		}
	}

	/// <summary>The height of the screen in the UI's virtual pixels.</summary>
	public int activeHeight
	{
		get
		{
			int sh = Mathf.Max(2, Screen.height);
			int sw = Mathf.Max(2, Screen.width);
			// In Flexible mode this stub only clamps the screen height to minimumHeight and
			// maximumHeight; adjustByDPI and shrinkPortraitUI are never read here, whereas NGUI's
			// UIRoot applies them to this height.
			if (activeScaling == Scaling.Flexible)
			{
				if (sh < minimumHeight) return minimumHeight;
				if (sh > maximumHeight) return maximumHeight;
				return sh;
			}
			float aspect = (float)sw / sh;
			switch (constraint)
			{
				case Constraint.FitWidth: return Mathf.RoundToInt(manualWidth / aspect);
				case Constraint.Fit:
					return (aspect > (float)manualWidth / manualHeight) ? manualHeight : Mathf.RoundToInt(manualWidth / aspect);
				case Constraint.Fill:
					return (aspect > (float)manualWidth / manualHeight) ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
			}
			return manualHeight;
		}
	}

	/// <summary>Virtual pixels per screen pixel.</summary>
	public float pixelSizeAdjustment
	{
		get { return GetPixelSizeAdjustment(Screen.height); }
	}

	public float GetPixelSizeAdjustment(int height)
	{
		height = Mathf.Max(2, height);
		return (float)activeHeight / height;
	}

	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		return root != null ? root.pixelSizeAdjustment : 1f;
	}

	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }

	protected virtual void OnDisable() { list.Remove(this); }

	protected virtual void Start() { UpdateScale(); }

	protected virtual void Update() { UpdateScale(); }

	/// <summary>Scales the tree so that activeHeight virtual pixels are two world units.</summary>
	public void UpdateScale()
	{
		float size = 2f / activeHeight;
		Vector3 ls = transform.localScale;
		if (!(Mathf.Abs(ls.x - size) <= float.Epsilon) || !(Mathf.Abs(ls.y - size) <= float.Epsilon) || !(Mathf.Abs(ls.z - size) <= float.Epsilon))
			transform.localScale = new Vector3(size, size, size);
	}

	public static void Broadcast(string funcName)
	{
		foreach (UIRoot root in list)
			if (root != null) root.gameObject.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
	}

	public static void Broadcast(string funcName, object param)
	{
		foreach (UIRoot root in list)
			if (root != null) root.gameObject.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
	}
}
