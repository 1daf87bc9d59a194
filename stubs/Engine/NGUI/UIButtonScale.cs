// Stand-in for NGUI's UIButtonScale: scales its target up a little while pressed (a TweenScale).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	Vector3 mScale;
	bool mStarted = false;

	void Init()
	{
		mStarted = true;
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}

	protected virtual void Start() { if (!mStarted) Init(); }

	protected virtual void OnDisable()
	{
		if (mStarted && tweenTarget != null)
		{
			TweenScale tc;
			if (tweenTarget.TryGetComponent(out tc))
			{
				tc.value = mScale;
				tc.enabled = false;
			}
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if (!mStarted) Init();
		// A release always goes back to the resting scale, because this stub has no OnHover,
		// unlike NGUI's, so hover is never applied.
		Vector3 to = isPressed ? Vector3.Scale(mScale, pressed) : mScale;
		TweenScale.Begin(tweenTarget.gameObject, duration, to).method = UITweener.Method.EaseInOut;
	}
}
