// Stand-in for NGUI's UIButton: a clickable widget's button. A click (OnClick from UICamera) runs its
// onClick delegates with UIButton.current set; press and enable state switch the target widget's colour
// and the target sprite's sprite name (normal/hover/pressed/disabled).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	/// <summary>The button whose onClick delegates are running.</summary>
	public static UIButton current;

	public bool dragHighlight = false;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public bool pixelSnap = false;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	GameObject mTweenTarget;
	string mNormalSprite;
	UIWidget mWidget;
	UISprite mSprite;
	Color mStartingColor = Color.white;
	Color mDefaultColor = Color.white;
	bool mInitDone = false;
	bool mIsEnabled = true;
	State mState = State.Normal;

	/// <summary>The object whose widget changes colour and sprite (this object when not set).</summary>
	public GameObject tweenTarget
	{
		get { return mTweenTarget; }
		set { mTweenTarget = value; mInitDone = false; }
	}

	void OnInit()
	{
		mInitDone = true;
		GameObject target = mTweenTarget != null ? mTweenTarget : gameObject;
		target.TryGetComponent(out mWidget);
		mSprite = mWidget as UISprite;
		if (mWidget != null)
		{
			mStartingColor = mWidget.color;
			if (!mColorSet) mDefaultColor = mStartingColor;
		}
		if (mSprite != null && string.IsNullOrEmpty(mNormalSprite)) mNormalSprite = mSprite.spriteName;
	}

	bool mColorSet = false;

	/// <summary>The colour of the normal state.</summary>
	public Color defaultColor
	{
		get
		{
			if (!mInitDone) OnInit();
			return mDefaultColor;
		}
		set
		{
			if (!mInitDone) OnInit();
			mColorSet = true;
			mDefaultColor = value;
			if (mState == State.Normal) ApplyState();
		}
	}

	/// <summary>Goes back to the colour that the widget had at the start.</summary>
	public void ResetDefaultColor() { defaultColor = mStartingColor; }

	public string normalSprite
	{
		get
		{
			if (!mInitDone) OnInit();
			return mNormalSprite;
		}
		set
		{
			if (!mInitDone) OnInit();
			mNormalSprite = value;
			if (mSprite != null && mState == State.Normal) mSprite.spriteName = value;
		}
	}

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	/// <summary>Whether the button takes clicks; false shows the disabled state.</summary>
	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			mIsEnabled = value;
			Collider col;
			if (TryGetComponent(out col)) col.enabled = value;
			SetState(value ? State.Normal : State.Disabled, true);
		}
	}

	public void SetState(State state, bool immediate)
	{
		if (!mInitDone) OnInit();
		mState = state;
		ApplyState();
	}

	void ApplyState()
	{
		if (mWidget != null)
		{
			switch (mState)
			{
				case State.Hover: mWidget.color = hover; break;
				case State.Pressed: mWidget.color = pressed; break;
				case State.Disabled: mWidget.color = disabledColor; break;
				default: mWidget.color = mDefaultColor; break;
			}
		}
		if (mSprite != null)
		{
			string sp = mNormalSprite;
			if (mState == State.Hover && !string.IsNullOrEmpty(hoverSprite)) sp = hoverSprite;
			else if (mState == State.Pressed && !string.IsNullOrEmpty(pressedSprite)) sp = pressedSprite;
			else if (mState == State.Disabled && !string.IsNullOrEmpty(disabledSprite)) sp = disabledSprite;
			if (!string.IsNullOrEmpty(sp)) mSprite.spriteName = sp;
		}
	}

	protected virtual void OnEnable()
	{
		if (!mInitDone) OnInit();
		SetState(mIsEnabled ? State.Normal : State.Disabled, true);
	}

	protected virtual void OnDisable()
	{
		if (mInitDone && mWidget != null) mWidget.color = mDefaultColor;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!isEnabled) return;
		SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}
