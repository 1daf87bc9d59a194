// Stand-in for NGUI's UIInput: a text field. It keeps its value and shows it on its label; while selected
// (UICamera's selected object, e.g. after a tap) it takes typed text from Input.inputString, and Enter
// submits (onSubmit). A change runs onChange with UIInput.current set. An edit's end (Enter, or the field losing its
// selection) commits the text to savedAs, as the game's UIInput keeps it.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }
	public enum Validation { None, Integer, Float, Alphanumeric, Username, Name }
	public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
	public enum OnReturnKey { Default, Submit, NewLine }

	public delegate char OnValidate(string text, int charIndex, char addedChar);

	/// <summary>The input whose delegates are running.</summary>
	public static UIInput current;

	/// <summary>The input that is selected (takes typed text), if any.</summary>
	public static UIInput selection;

	UILabel mLabel;

	public InputType inputType = InputType.Standard;
	public OnReturnKey onReturnKey = OnReturnKey.Default;
	public KeyboardType keyboardType = KeyboardType.Default;
	public bool hideInput = false;
	public Validation validation = Validation.None;
	public int characterLimit = 0;

	/// <summary>The committed text: the value as the last edit ended.</summary>
	public string savedAs;

	public Color activeTextColor = Color.white;
	public Color caretColor = new Color(1f, 1f, 1f, 0.8f);
	public Color selectionColor = new Color(1f, 223f / 255f, 141f / 255f, 0.5f);
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnValidate onValidate;

	protected string mValue;
	protected string mDefaultText = "";
	protected bool mLoaded = false;

	/// <summary>The label that shows the text (the one under this object, made on a placeholder).</summary>
	public UILabel label
	{
		get
		{
			if (mLabel == null)
			{
				mLabel = GetComponentInChildren<UILabel>(true);
				if (mLabel == null)
				{
					Transform t = transform.Find("Label");
					if (t != null) mLabel = t.GetComponent<UILabel>();
				}
			}
			return mLabel;
		}
		set { mLabel = value; }
	}

	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value ?? ""; UpdateLabel(); }
	}

	public string value
	{
		get
		{
			if (!mLoaded) Init();
			return mValue;
		}
		set
		{
			if (!mLoaded) Init();
			string v = value ?? "";
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			if (mValue != v)
			{
				mValue = v;
				UpdateLabel();
				ExecuteOnChange();
			}
		}
	}

	public string text { get { return value; } set { this.value = value; } }

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (!value) { if (isSelected) UICamera.selectedObject = null; }
			else UICamera.selectedObject = gameObject;
		}
	}

	void Init()
	{
		mLoaded = true;
		if (mValue == null) mValue = "";
		UILabel lbl = label;
		if (lbl != null && string.IsNullOrEmpty(mDefaultText)) mDefaultText = lbl.text;
	}

	protected virtual void Start()
	{
		if (!mLoaded) Init();
		UpdateLabel();
	}

	protected virtual void OnSelect(bool isSelected)
	{
		if (isSelected)
		{
			if (!mLoaded) Init();
			selection = this;
		}
		else if (selection == this)
		{
			selection = null;
			savedAs = mValue;
		}
		UpdateLabel();
	}

	protected virtual void OnDisable()
	{
		if (selection == this) UICamera.selectedObject = null;
	}

	protected virtual void Update()
	{
		if (selection != this) return;
		string typed = Input.inputString;
		if (string.IsNullOrEmpty(typed)) return;
		foreach (char ch in typed)
		{
			if (ch == '\b')
			{
				if (mValue.Length > 0) value = mValue.Substring(0, mValue.Length - 1);
			}
			else if (ch == '\n' || ch == '\r')
			{
				if (onReturnKey == OnReturnKey.NewLine) Insert("\n");
				else
				{
					Submit();
					isSelected = false;
					return;
				}
			}
			else if (ch >= ' ') Insert(ch.ToString());
		}
	}

	protected virtual void Insert(string text)
	{
		string v = mValue ?? "";
		foreach (char c in text)
		{
			if (characterLimit > 0 && v.Length >= characterLimit) break;
			char ch = c;
			if (onValidate != null) ch = onValidate(v, v.Length, ch);
			else if (validation != Validation.None) ch = Validate(v, ch);
			if (ch != 0) v += ch;
		}
		value = v;
	}

	protected char Validate(string text, char ch)
	{
		switch (validation)
		{
			case Validation.Integer:
				if (ch >= '0' && ch <= '9') return ch;
				if (ch == '-' && text.Length == 0) return ch;
				return (char)0;
			case Validation.Float:
				if (ch >= '0' && ch <= '9') return ch;
				if (ch == '-' && text.Length == 0) return ch;
				if (ch == '.' && !text.Contains(".")) return ch;
				return (char)0;
			case Validation.Alphanumeric:
				return char.IsLetterOrDigit(ch) ? ch : (char)0;
			case Validation.Username:
				return (char.IsLetterOrDigit(ch) || ch == '_' || ch == '-') ? char.ToLowerInvariant(ch) : (char)0;
		}
		return ch;
	}

	/// <summary>Commits the value (to savedAs) and runs onSubmit.</summary>
	public void Submit()
	{
		if (NGUITools.GetActive(this))
		{
			savedAs = mValue;
			if (current == null)
			{
				current = this;
				EventDelegate.Execute(onSubmit);
				current = null;
			}
		}
	}

	protected void ExecuteOnChange()
	{
		if (current == null && EventDelegate.IsValid(onChange))
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}

	public void RemoveFocus() { isSelected = false; }

	/// <summary>Shows the value on the label (the default text when empty and not selected).</summary>
	public void UpdateLabel()
	{
		UILabel lbl = label;
		if (lbl == null) return;
		string v = mValue ?? "";
		string shown;
		if (string.IsNullOrEmpty(v) && !isSelected) shown = mDefaultText;
		else if (inputType == InputType.Password) shown = new string('*', v.Length);
		else shown = v;
		lbl.text = shown;
	}
}
