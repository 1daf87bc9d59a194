// Stand-in for NGUI's NGUIText: the static text-layout state that a label loads before measuring
// (UpdateNGUIText / Prepare), glyph and symbol lookup, and the [markup] parser. There is no font
// art here: with no font a glyph is fontSize wide (half that for ASCII), so sizes are rough.
using System.Text;
using UnityEngine;

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }

	public enum SymbolStyle { None, Normal, Colored }

	/// <summary>Where one glyph sits relative to the pen position, and how far it moves the pen.</summary>
	public class GlyphInfo
	{
		public Vector2 v0;
		public Vector2 v1;
		public Vector2 u0;
		public Vector2 u1;
		public Vector2 u2;
		public Vector2 u3;
		public float advance = 0f;
		public int channel = 0;
	}

	public static UIFont bitmapFont;
	public static GlyphInfo glyph = new GlyphInfo();

	public static int fontSize = 16;
	public static float fontScale = 1f;
	public static float pixelDensity = 1f;
	public static Alignment alignment = Alignment.Left;
	public static Color tint = Color.white;

	public static int rectWidth = 1000000;
	public static int rectHeight = 1000000;
	public static int regionWidth = 1000000;
	public static int regionHeight = 1000000;
	public static int maxLines = 0;

	public static bool gradient = false;
	public static Color gradientBottom = Color.white;
	public static Color gradientTop = Color.white;

	public static bool encoding = false;
	public static float spacingX = 0f;
	public static float spacingY = 0f;
	public static bool premultiply = false;
	public static SymbolStyle symbolStyle;

	public static int finalSize = 0;
	public static float finalSpacingX = 0f;
	public static float finalLineHeight = 0f;
	public static float baseline = 0f;
	public static bool useSymbols = false;

	/// <summary>Derives the final sizes from the settings above; called after a label loads its own.</summary>
	public static void Update() { Update(true); }

	public static void Update(bool request)
	{
		finalSize = Mathf.RoundToInt(fontSize / pixelDensity);
		finalSpacingX = spacingX * fontScale;
		finalLineHeight = (fontSize + spacingY) * fontScale;
		useSymbols = bitmapFont != null && bitmapFont.hasSymbols && encoding && symbolStyle != SymbolStyle.None;
	}

	/// <summary>Makes sure the font has the glyphs of the text (nothing to do without font art).</summary>
	public static void Prepare(string text) { }

	/// <summary>The font symbol (emoticon) that starts at offset in text, or null.</summary>
	public static BMSymbol GetSymbol(string text, int index, int textLength)
	{
		return bitmapFont != null ? bitmapFont.MatchSymbol(text, index, textLength) : null;
	}

	/// <summary>How far the glyph ch moves the pen, after prev (-1: no previous glyph).</summary>
	public static float GetGlyphWidth(int ch, int prev)
	{
		if (ch == '\n' || ch < ' ') return 0f;
		return GlyphAdvance(ch) * fontScale;
	}

	/// <summary>The quad and advance of ch after prev; null for a character with no glyph.</summary>
	public static GlyphInfo GetGlyph(int ch, int prev)
	{
		if (ch < ' ') return null;
		float adv = GlyphAdvance(ch);
		glyph.v0 = new Vector2(0f, -finalSizeOrFont());
		glyph.v1 = new Vector2(adv, 0f);
		glyph.u0 = Vector2.zero;
		glyph.u1 = new Vector2(0f, 1f);
		glyph.u2 = Vector2.one;
		glyph.u3 = new Vector2(1f, 0f);
		glyph.advance = adv;
		glyph.channel = 0;
		if (fontScale != 1f)
		{
			glyph.v0 *= fontScale;
			glyph.v1 *= fontScale;
			glyph.advance *= fontScale;
		}
		return glyph;
	}

	static float finalSizeOrFont() { return finalSize > 0 ? finalSize : fontSize; }

	static float GlyphAdvance(int ch)
	{
		float size = finalSizeOrFont();
		if (ch < 0x80) return Mathf.Round(size * 0.5f);
		if (ch >= 0xFF61 && ch <= 0xFF9F) return Mathf.Round(size * 0.5f); // half-width kana
		return size;
	}

	/// <summary>Width and height that text takes with the current settings (no wrapping).</summary>
	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		float x = 0f, maxX = 0f;
		int lines = 1;
		int prev = 0;
		for (int i = 0; i < text.Length; ++i)
		{
			char ch = text[i];
			if (ch == '\n')
			{
				if (x > maxX) maxX = x;
				x = 0f; prev = 0; ++lines;
				continue;
			}
			if (encoding)
			{
				int index = i;
				if (ParseSymbol(text, ref index)) { i = index - 1; continue; }
			}
			if (ch < ' ') continue;
			x += GetGlyphWidth(ch, prev) + finalSpacingX;
			prev = ch;
		}
		if (x > maxX) maxX = x;
		float lineHeight = finalLineHeight > 0f ? finalLineHeight : fontSize + spacingY;
		return new Vector2(maxX, lines * lineHeight - spacingY * fontScale);
	}

	/// <summary>The text without its [markup].</summary>
	public static string StripSymbols(string text)
	{
		if (string.IsNullOrEmpty(text)) return text;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; )
		{
			int index = i;
			if (text[i] == '[' && ParseSymbol(text, ref index)) { i = index; continue; }
			sb.Append(text[i]);
			++i;
		}
		return sb.ToString();
	}

	/// <summary>The colour tag [RRGGBB] of c.</summary>
	public static string EncodeColor(Color c)
	{
		Color32 c32 = c;
		return string.Format("{0:X2}{1:X2}{2:X2}", c32.r, c32.g, c32.b);
	}

	/// <summary>Whether text holds a markup tag at index; if so index moves past it.</summary>
	public static bool ParseSymbol(string text, ref int index)
	{
		int sub = 0;
		bool bold = false, italic = false, underline = false, strike = false, ignoreColor = false;
		return ParseSymbol(text, ref index, null, false, ref sub, ref bold, ref italic, ref underline, ref strike, ref ignoreColor);
	}

	/// <summary>
	/// Reads the markup tag at index ([b], [/i], [u], [s], [sub], [sup], [c], [-], [RRGGBB], [RRGGBBAA],
	/// [url=...], [/url], [AA] alpha, ...). On success index moves past it, the style flags change and a
	/// colour tag pushes to or pops from colors.
	/// </summary>
	public static bool ParseSymbol(string text, ref int index, BetterList<Color> colors, bool premultiply,
		ref int sub, ref bool bold, ref bool italic, ref bool underline, ref bool strike, ref bool ignoreColor)
	{
		if (text == null || index < 0 || index >= text.Length || text[index] != '[') return false;
		int close = text.IndexOf(']', index + 1);
		if (close < 0) return false;
		string tag = text.Substring(index + 1, close - index - 1);
		int length = close - index + 1;

		switch (tag)
		{
			case "-":
				if (colors != null && colors.size > 1) colors.RemoveAt(colors.size - 1);
				index += length; return true;
			case "b": bold = true; index += length; return true;
			case "/b": bold = false; index += length; return true;
			case "i": italic = true; index += length; return true;
			case "/i": italic = false; index += length; return true;
			case "u": underline = true; index += length; return true;
			case "/u": underline = false; index += length; return true;
			case "s": strike = true; index += length; return true;
			case "/s": strike = false; index += length; return true;
			case "c": ignoreColor = true; index += length; return true;
			case "/c": ignoreColor = false; index += length; return true;
			case "sub": sub = 1; index += length; return true;
			case "/sub": sub = 0; index += length; return true;
			case "sup": sub = 2; index += length; return true;
			case "/sup": sub = 0; index += length; return true;
			case "/url": index += length; return true;
		}

		if (tag.StartsWith("url=")) { index += length; return true; }

		if (tag.Length == 2 && IsHex(tag))
		{
			// alpha only
			index += length;
			return true;
		}

		if ((tag.Length == 6 || tag.Length == 8) && IsHex(tag))
		{
			if (colors != null)
			{
				Color c = ParseColor(tag);
				if (colors.size > 0 && tag.Length == 6) c.a = colors[colors.size - 1].a;
				if (premultiply && c.a != 1f) c = Color.Lerp(new Color(0f, 0f, 0f, 0f), c, c.a);
				colors.Add(c);
			}
			index += length;
			return true;
		}
		return false;
	}

	static bool IsHex(string s)
	{
		foreach (char ch in s)
		{
			bool hex = (ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F');
			if (!hex) return false;
		}
		return true;
	}

	static Color ParseColor(string hex)
	{
		float r = System.Convert.ToInt32(hex.Substring(0, 2), 16) / 255f;
		float g = System.Convert.ToInt32(hex.Substring(2, 2), 16) / 255f;
		float b = System.Convert.ToInt32(hex.Substring(4, 2), 16) / 255f;
		float a = hex.Length == 8 ? System.Convert.ToInt32(hex.Substring(6, 2), 16) / 255f : 1f;
		return new Color(r, g, b, a);
	}
}
