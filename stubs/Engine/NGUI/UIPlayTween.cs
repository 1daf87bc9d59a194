// Stand-in for NGUI's UIPlayTween: plays the tweens of one tween group on a target object (and, if asked,
// its children) when Play is called or when its trigger (a click by default) arrives, and runs its
// onFinished delegates when they have all finished (at once if there is none to play).
using System.Collections.Generic;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public enum Trigger { OnClick, OnHover, OnPress, OnHoverTrue, OnHoverFalse, OnPressTrue, OnPressFalse, OnActivate, OnActivateTrue, OnActivateFalse, OnDoubleClick, OnSelect, OnSelectTrue, OnSelectFalse, None }
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
	public enum EnableCondition { DoNothing, EnableThenPlay, IgnoreDisabledState }
	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }

	/// <summary>The UIPlayTween whose onFinished delegates are running.</summary>
	public static UIPlayTween current;

	GameObject mTweenTarget;

	public int tweenGroup = 0;
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay = false;
	public bool resetIfDisabled = false;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public bool includeChildren = false;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	UITweener[] mTweens;
	int mActive = 0;

	/// <summary>The object whose tweens are played (this object when not set).</summary>
	public GameObject tweenTarget
	{
		get { return mTweenTarget; }
		set { mTweenTarget = value; }
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Play(true);
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if (trigger == Trigger.OnPress || trigger == (isPressed ? Trigger.OnPressTrue : Trigger.OnPressFalse))
			Play(isPressed);
	}

	/// <summary>Plays the group's tweens forward or in reverse (as playDirection says).</summary>
	public void Play(bool forward)
	{
		mActive = 0;
		GameObject go = (mTweenTarget == null) ? gameObject : mTweenTarget;

		if (!NGUITools.GetActive(go))
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			NGUITools.SetActive(go, true);
		}

		mTweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();

		if (mTweens == null || mTweens.Length == 0)
		{
			Finish();
			return;
		}

		bool activated = false;
		if (playDirection == Direction.Reverse) forward = !forward;

		List<UITweener> toPlay = new List<UITweener>();
		foreach (UITweener tw in mTweens)
		{
			if (tw != null && tw.tweenGroup == tweenGroup)
			{
				toPlay.Add(tw);
				++mActive;
				EventDelegate.Add(tw.onFinished, OnTweenFinished, true);
			}
		}

		foreach (UITweener tw in toPlay)
		{
			if (!activated && !NGUITools.GetActive(go))
			{
				activated = true;
				NGUITools.SetActive(go, true);
			}

			if (playDirection == Direction.Toggle)
			{
				tw.Toggle();
			}
			else
			{
				if (resetOnPlay || (resetIfDisabled && !tw.enabled))
				{
					tw.Play(forward);
					tw.ResetToBeginning();
				}
				tw.Play(forward);
			}
		}

		if (toPlay.Count == 0) Finish();
	}

	void OnTweenFinished()
	{
		if (--mActive <= 0) Finish();
	}

	void Finish()
	{
		mActive = 0;
		if (current != null) return;
		current = this;
		EventDelegate.Execute(onFinished);
		current = null;
		mTweens = null;
	}
}
