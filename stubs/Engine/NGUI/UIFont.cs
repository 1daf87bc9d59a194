// Stand-in for NGUI's UIFont: a bitmap font asset (its atlas, material, size and symbols). No glyph art
// exists here; NGUIText measures text from the size alone.
using System.Collections.Generic;
using UnityEngine;

public class UIFont : MonoBehaviour
{
	Material mMat;
	UIAtlas mAtlas;
	string mSpriteName;
	UIFont mReplacement;
	int mDefaultSize = 16;
	int mLineHeight = 16;
	List<BMSymbol> mSymbols = new List<BMSymbol>();

	public UIAtlas atlas
	{
		get { return mReplacement != null ? mReplacement.atlas : mAtlas; }
		set { if (mReplacement != null) mReplacement.atlas = value; else mAtlas = value; }
	}

	public Material material
	{
		get
		{
			if (mReplacement != null) return mReplacement.material;
			if (mAtlas != null) return mAtlas.spriteMaterial;
			return mMat;
		}
		set { if (mReplacement != null) mReplacement.material = value; else mMat = value; }
	}

	public string spriteName
	{
		get { return mReplacement != null ? mReplacement.spriteName : mSpriteName; }
		set { if (mReplacement != null) mReplacement.spriteName = value; else mSpriteName = value; }
	}

	public UIFont replacement
	{
		get { return mReplacement; }
		set { mReplacement = (value == this) ? null : value; }
	}

	public int defaultSize
	{
		get { return mReplacement != null ? mReplacement.defaultSize : mDefaultSize; }
		set { if (mReplacement != null) mReplacement.defaultSize = value; else mDefaultSize = value; }
	}

	public int lineHeight
	{
		get { return mReplacement != null ? mReplacement.lineHeight : mLineHeight; }
		set { if (mReplacement != null) mReplacement.lineHeight = value; else mLineHeight = value; }
	}

	/// <summary>
	/// This is always false, because this stub has no dynamic TrueType font; NGUI's UIFont is
	/// dynamic when one is set.
	/// </summary>
	public bool isDynamic { get { return false; } }

	public List<BMSymbol> symbols
	{
		get { return mReplacement != null ? mReplacement.symbols : mSymbols; }
	}

	public bool hasSymbols { get { return symbols != null && symbols.Count != 0; } }

	/// <summary>The symbol whose sequence starts at offset in text (the longest match), or null.</summary>
	public BMSymbol MatchSymbol(string text, int offset, int textLength)
	{
		List<BMSymbol> list = symbols;
		if (list == null || text == null) return null;
		BMSymbol best = null;
		foreach (BMSymbol sym in list)
		{
			int len = sym.length;
			if (len == 0 || offset + len > textLength || offset + len > text.Length) continue;
			if (string.CompareOrdinal(text, offset, sym.sequence, 0, len) != 0) continue;
			if (best == null || len > best.length) best = sym;
		}
		if (best != null && best.width == 0) best.Validate(atlas);
		return best;
	}

	/// <summary>
	/// This always appends a new symbol, whereas NGUI's AddSymbol reuses one with the same
	/// sequence, so a repeated sequence gives duplicates here.
	/// </summary>
	public void AddSymbol(string sequence, string spriteName)
	{
		BMSymbol sym = new BMSymbol();
		sym.sequence = sequence;
		sym.spriteName = spriteName;
		symbols.Add(sym);
	}

	public void RemoveSymbol(string sequence)
	{
		symbols.RemoveAll(s => s.sequence == sequence);
	}
}
