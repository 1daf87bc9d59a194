// Stand-in for NGUI's UILabel: a text widget. It keeps its text and style (font, size, colour, effect,
// alignment, spacing, overflow) and measures the text roughly through NGUIText (printedSize). Nothing
// is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Crispness { Never, OnDesktop, Always }

	string mText = "";
	UIFont mFont;
	int mFontSize = 16;
	NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	bool mEncoding = true;
	int mMaxLineCount = 0;
	Effect mEffectStyle = Effect.None;
	Color mEffectColor = Color.black;
	Vector2 mEffectDistance = Vector2.one;
	Overflow mOverflow = Overflow.ShrinkContent;
	bool mApplyGradient = false;
	Color mGradientTop = Color.white;
	Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
	int mSpacingX = 0;
	int mSpacingY = 0;
	bool mUseFloatSpacing = false;
	float mFloatSpacingX = 0f;
	float mFloatSpacingY = 0f;
	bool mMultiline = true;
	NGUIText.SymbolStyle mSymbols = NGUIText.SymbolStyle.Normal;

	public Crispness keepCrispWhenShrunk = Crispness.OnDesktop;

	public string text
	{
		get { return mText; }
		set
		{
			if (mText == value) return;
			mText = value ?? "";
			if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) ResizeToText();
			MarkAsChanged();
		}
	}

	/// <summary>The text as it would be shown: markup removed when encoding is on, cut to maxLineCount.</summary>
	public string processedText
	{
		get
		{
			string s = mEncoding ? NGUIText.StripSymbols(mText) : mText;
			if (mMaxLineCount > 0 && s != null)
			{
				string[] lines = s.Split('\n');
				if (lines.Length > mMaxLineCount) s = string.Join("\n", lines, 0, mMaxLineCount);
			}
			return s;
		}
	}

	public UIFont bitmapFont
	{
		get { return mFont; }
		set
		{
			if (mFont != value)
			{
				mFont = value;
				MarkAsChanged();
			}
		}
	}

	public override Material material
	{
		get { return mFont != null ? mFont.material : null; }
		// A material assigned here is ignored in this stub, so the getter keeps returning the
		// bitmap font's material (or null without a font); NGUI's UILabel stores the assigned
		// material and uses it.
		set { }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set
		{
			value = Mathf.Clamp(value, 0, 256);
			if (mFontSize != value)
			{
				mFontSize = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>The font's own size (the label's size when there is no bitmap font).</summary>
	public int defaultFontSize { get { return mFont != null ? mFont.defaultSize : mFontSize; } }

	public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; MarkAsChanged(); } }

	public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; MarkAsChanged(); } }

	public NGUIText.SymbolStyle symbolStyle { get { return mSymbols; } set { mSymbols = value; MarkAsChanged(); } }

	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; MarkAsChanged(); } }

	public bool multiLine { get { return mMultiline; } set { mMultiline = value; MarkAsChanged(); } }

	public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = Mathf.Max(0, value); MarkAsChanged(); } }

	public bool applyGradient { get { return mApplyGradient; } set { mApplyGradient = value; MarkAsChanged(); } }
	public Color gradientTop { get { return mGradientTop; } set { mGradientTop = value; MarkAsChanged(); } }
	public Color gradientBottom { get { return mGradientBottom; } set { mGradientBottom = value; MarkAsChanged(); } }

	public int spacingX { get { return mSpacingX; } set { mSpacingX = value; MarkAsChanged(); } }
	public int spacingY { get { return mSpacingY; } set { mSpacingY = value; MarkAsChanged(); } }
	public bool useFloatSpacing { get { return mUseFloatSpacing; } set { mUseFloatSpacing = value; MarkAsChanged(); } }
	public float floatSpacingX { get { return mFloatSpacingX; } set { mFloatSpacingX = value; MarkAsChanged(); } }
	public float floatSpacingY { get { return mFloatSpacingY; } set { mFloatSpacingY = value; MarkAsChanged(); } }

	public float effectiveSpacingX { get { return mUseFloatSpacing ? mFloatSpacingX : mSpacingX; } }
	public float effectiveSpacingY { get { return mUseFloatSpacing ? mFloatSpacingY : mSpacingY; } }

	public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; MarkAsChanged(); } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; MarkAsChanged(); } }
	public Vector2 effectDistance { get { return mEffectDistance; } set { mEffectDistance = value; MarkAsChanged(); } }

	/// <summary>The size that the text takes (rough: no font art, see NGUIText).</summary>
	public Vector2 printedSize
	{
		get
		{
			UpdateNGUIText();
			return NGUIText.CalculatePrintedSize(processedText);
		}
	}

	/// <summary>Loads this label's font, size, spacing and region into NGUIText's static state.</summary>
	public void UpdateNGUIText()
	{
		NGUIText.bitmapFont = mFont;
		NGUIText.fontSize = mFontSize;
		NGUIText.fontScale = (mFont != null && mFont.defaultSize > 0) ? (float)mFontSize / mFont.defaultSize : 1f;
		NGUIText.pixelDensity = 1f;
		NGUIText.rectWidth = mWidth;
		NGUIText.rectHeight = mHeight;
		NGUIText.regionWidth = (mOverflow == Overflow.ResizeFreely) ? 1000000 : mWidth;
		NGUIText.regionHeight = (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) ? 1000000 : mHeight;
		NGUIText.maxLines = mMaxLineCount;
		NGUIText.gradient = mApplyGradient;
		NGUIText.gradientTop = mGradientTop;
		NGUIText.gradientBottom = mGradientBottom;
		NGUIText.encoding = mEncoding;
		NGUIText.premultiply = false;
		NGUIText.symbolStyle = mSymbols;
		NGUIText.spacingX = effectiveSpacingX;
		NGUIText.spacingY = effectiveSpacingY;
		NGUIText.tint = mColor;
		NGUIText.alignment = mAlignment == NGUIText.Alignment.Automatic ? AutoAlignment() : mAlignment;
		NGUIText.Update();
	}

	NGUIText.Alignment AutoAlignment()
	{
		if (mPivot == Pivot.Left || mPivot == Pivot.TopLeft || mPivot == Pivot.BottomLeft) return NGUIText.Alignment.Left;
		if (mPivot == Pivot.Right || mPivot == Pivot.TopRight || mPivot == Pivot.BottomRight) return NGUIText.Alignment.Right;
		return NGUIText.Alignment.Center;
	}

	void ResizeToText()
	{
		UpdateNGUIText();
		Vector2 size = NGUIText.CalculatePrintedSize(processedText);
		if (mOverflow == Overflow.ResizeFreely) mWidth = Mathf.Max(minWidth, Mathf.RoundToInt(size.x));
		mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(size.y));
	}

	/// <summary>Sets the size to that of the text.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Overflow was = mOverflow;
		mOverflow = Overflow.ResizeFreely;
		ResizeToText();
		mOverflow = was;
	}

	public void AssumeNaturalSize() { MakePixelPerfect(); }

	/// <summary>Splits text to fit the label; returns whether all of it fits. The result here is the text itself.</summary>
	public bool Wrap(string text, out string final)
	{
		// This stub does no wrapping: final is always the input text unchanged and the result is
		// always true, whatever the label's size. NGUI's UILabel breaks the text into lines that
		// fit the label and returns false when some of it does not fit.
		final = text;
		return true;
	}
}
