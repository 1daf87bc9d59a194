/*
 * Inserts line breaks so label text fits the label's width while keeping prohibited characters off
 * line starts and line ends. The setters first assign the raw text and call UpdateNGUIText, which
 * loads the label's font and size into NGUIText's static state that all measuring below reads,
 * then assign the rewrapped text. The JP path walks characters with glyph metrics and pulls a
 * break earlier through CheckProhibitedCharacter. The EN path splits the text into WordInfo
 * entries, marks which words end a line in CalcWordInfos and rejoins them. The character sets are
 * static and can be replaced at run time.
 */
using UnityEngine;

public static class cUILabelExtension
{
	/// <summary>
	/// Characters that may not begin a line. The JP walk reads this set through
	/// SearchProhibitionCharacter; the EN copy below is read by WordInfo.IsFirst.
	/// </summary>
	static string firstInterdictionTextJP = 
		",)]｝、〕〉》」』】〙〗〟’”｠»" +
		"ゝゞーァィゥェォッャュョヮヵヶ" +
		"ぁぃぅぇぉっゃゅょゎゕゖ" +
		"ㇰㇱㇲㇳㇴㇵㇶㇷㇸㇹㇷ゚ㇺㇻㇼㇽㇾㇿ々" +
		"〻‐゠–〜～・:;/。.";

	/// <summary>
	/// Characters that may not end a line; they are checked against the character just before a
	/// break.
	/// </summary>
	static string lastInterdictionTextJP = "([｛〔〈《「『【〝‘“";

	static string firstInterdictionTextEN =
		",)]｝、〕〉》」』】〙〗〟’”｠»" +
		"ゝゞーァィゥェォッャュョヮヵヶ" +
		"ぁぃぅぇぉっゃゅょゎゕゖ" +
		"ㇰㇱㇲㇳㇴㇵㇶㇷㇸㇹㇷ゚ㇺㇻㇼㇽㇾㇿ々" +
		"〻‐゠–〜～・:;/。.";

	static string lastInterdictionTextEN = "([｛〔〈《「『【〝‘“";

	/// <summary>
	/// The first assignment and UpdateNGUIText point NGUIText at this label before measuring; the
	/// last assignment stores the wrapped result.
	/// </summary>
	public static void SetStandardizationTextJP( this UILabel label, string text )
	{
		label.text = text;
		label.UpdateNGUIText();
		label.text = GetStandardizationTextJP( text );
	}

	public static void SetStandardizationTextEN( this UILabel label, string text )
	{
		label.text = text;
		label.UpdateNGUIText();
		label.text = GetStandardizationTextEN( text );
	}

	/// <summary>
	/// Static fields, so the new sets apply to every later JP call on any label; the EN pair is
	/// untouched.
	/// </summary>
	public static void SetProhibitionJP( string first, string last )
	{
		firstInterdictionTextJP = first;
		lastInterdictionTextJP = last;
	}

	public static void SetProhibitionEN( string first, string last )
	{
		firstInterdictionTextEN = first;
		lastInterdictionTextEN = last;
	}

	//正規化処理
	static string GetStandardizationTextJP( string text )
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		// Null or empty input returns an empty string before any NGUI state is touched.
		if ( string.IsNullOrEmpty( text ) )
		{
			return string.Empty;
		}

		NGUIText.Prepare( text );

		// x is the pen position on the current line, xs holds each placed glyph's right edge for
		// rebasing after a moved break, and firstIndex is the text index where the line starts.
		int ch = 0, prev = 0;
		float x = 0;
		float maxWidth = 0;
		int textLength = text.Length;
		BetterList<float> xs = new BetterList<float>();

		int sub = 0;
		int lineCount = 0;
		bool bold = false;
		bool italic = false;
		bool under = false;
		bool strike = false;
		bool ignoreColor = false;
		int firstIndex = 0;

		for ( int i = 0; i < textLength; i++ )
		{
			ch = text[i];

			if ( ch == '\n' )
			{
				if ( x > maxWidth ) maxWidth = x;
				// A newline already in the text starts a fresh line at x = 0 and clears the
				// kerning partner.
				x = 0f;
				firstIndex = i + 1;
				prev = 0;
				sb.Append( (char)ch );
				continue;
			}
			else if ( ch < ' ' )
			{
				// Other control characters are copied through and take no width.
				prev = ch;
				sb.Append( (char)ch );
				continue;
			}

			int index = i;

			if ( NGUIText.encoding &&
				NGUIText.ParseSymbol( text, ref index, null, NGUIText.premultiply,
				ref sub, ref bold, ref italic, ref under,
				ref strike, ref ignoreColor ) )
			{
				// Markup such as a color tag is copied whole and takes no width; i lands on the
				// tag's last character, so the loop's i++ steps past it.
				sb.Append( text.Substring( i, index - i ) );
				i = index - 1;
				continue;
			}

			BMSymbol symbol = NGUIText.useSymbols ? NGUIText.GetSymbol( text, i, textLength ) : null;

			if ( symbol != null )
			{
				float x0 = x + symbol.offsetX * NGUIText.fontScale;
				float x1 = x0 + symbol.width * NGUIText.fontScale;

				if ( Mathf.RoundToInt( x + symbol.advance * NGUIText.fontScale ) > NGUIText.regionWidth )
				{
					sb.Append( '\n' );
					lineCount++;
					// On an empty line even one symbol cannot fit, so the text built so far is
					// returned and the rest is dropped.
					if ( x == 0f )
					{
						return sb.ToString();
					}
					x0 -= x;
					x1 -= x;
					x = 0f;
					firstIndex = i + 1;
				}

				xs.Add( x1 );
				sb.Append( text.Substring( i, symbol.length ) );
				x += NGUIText.finalSpacingX + symbol.advance * NGUIText.fontScale;
				// Skips the symbol's remaining characters and clears prev, so no kerning is
				// applied across the symbol.
				i += symbol.length - 1;
				prev = 0;
				continue;
			}

			NGUIText.GlyphInfo glyph = NGUIText.GetGlyph( ch, prev );

			if ( glyph == null )
			{
				continue;
			}

			prev = ch;

			if ( sub != 0 )
			{
				glyph.v0.x *= 0.75f;
				glyph.v1.x *= 0.75f;
			}

			float x01 = glyph.v0.x + x;
			float x11 = glyph.v1.x + x;
			float advance = glyph.advance;
			// Glyphs inside sub or sup markup advance at 75% of normal width.
			float finalSpacingX = sub == 0 ? NGUIText.finalSpacingX + glyph.advance :
				(NGUIText.finalSpacingX + glyph.advance) * 0.75f;

			if ( NGUIText.finalSpacingX < 0f ) advance += NGUIText.finalSpacingX;

			// Example: with regionWidth 300, x 290 and advance 20, the sum rounds to 310 > 300, so
			// this glyph needs a new line.
			if ( Mathf.RoundToInt( x + advance ) > NGUIText.regionWidth )
			{
				// A glyph wider than an empty line cannot be placed, so the text so far is
				// returned and the rest dropped.
				if ( x == 0f )
				{
					return sb.ToString();
				}

				if ( CheckProhibitedCharacter( text, i, ref firstIndex, ref xs, ref sb, ref lineCount ) )
				{
					// On success x becomes the rebased edge of the last recorded glyph, which now
					// begins the new line, and this glyph follows it.
					x = xs[xs.size - 1];
					x01 = glyph.v0.x + x;
					x11 = glyph.v1.x + x;
				}
				else
				{
					// Otherwise the break goes right before this glyph, which starts the new line.
					x01 -= x;
					x11 -= x;
					x = 0f;
					firstIndex = i + 1;
					sb.Append( '\n' );
					lineCount++;
				}
			}

			xs.Add( x11 );

			// Spaces become '_' inside underline and '-' inside strikethrough.
			if ( ch == ' ' || ch == '\u200a' || ch == '\u200b' || ch == '\u2009' )
			{
				if ( under )
				{
					ch = '_';
				}
				else if ( strike )
				{
					ch = '-';
				}
			}

			sb.Append( (char)( ch ) );
			x += finalSpacingX;
		}

		return sb.ToString();
	}

	//正規化
	static string GetStandardizationTextEN( string text )
	{
		// Relies on the NGUIText state set by the caller; each WordInfo measures its width when
		// created.
		var words = CreateWordInfos( text );
		CalcWordInfos( words );
		return WriteWordInfos( words );
	}

	//禁則処理
	static bool CheckProhibitedCharacter( string text, int index,
		ref int firstIndex, ref BetterList<float> xs, ref System.Text.StringBuilder sb, ref int appendLineCount )
	{
		// first keeps the overflow index. The loop walks back while the character before index may
		// not end a line or the one at index may not begin one, and stops at the line start.
		int first = index;
		while ( SearchEndLineProhibitionCharacter( text, ref index )
			|| SearchProhibitionCharacter( text, ref index ) )
		{
			index--;
			if ( index <= firstIndex )
			{
				break;
			}
		}

		if ( ( first == index ) || ( index <= firstIndex ) )
		{
			//一文字も戻っていない = 禁則処理が不要だった or 禁則処理にて戻せなかった
			return false;
		}

		firstIndex = index + 1;
		// sb has gained appendLineCount newlines over text, so the break position in sb is shifted
		// by that count.
		sb.Insert( index + appendLineCount, '\n' );
		appendLineCount++;

		// backIndex is how many characters move down. Example: overflow at 10 with text[10] '。'
		// stops the walk at 9, so backIndex is 1, x is the right edge of glyph 8, and the one edge
		// after it is shifted left by x.
		int backIndex = first - index;
		float x = xs[xs.size - 1 - backIndex];

		//改行分を反映
		for ( int i = xs.size - backIndex; i < xs.size; i++ )
		{
			xs[i] -= x;
		}

		return true;
	}

	static bool SearchProhibitionCharacter( string text, ref int index )
	{
		return SearchCharacters( text, ref index, firstInterdictionTextJP );
	}


	//行末禁則文字の文言を検索する
	static bool SearchEndLineProhibitionCharacter( string text, ref int index )
	{
		// Steps back to the character that would end the line, then forward again.
		index--;
		bool result = SearchCharacters( text, ref index, lastInterdictionTextJP );
		index++;
		return result;
	}

	//文言を検索する
	static bool SearchCharacters( string text, ref int index, string interdictionText )
	{
		//Symbol（[]）記号がきた場合はスキップ
		if ( text[index] == ']' )
		{
			// A ']' may close markup, and SkipSymbol steps back past it. Reaching the start of the
			// text fails the check.
			index = SkipSymbol( text, index );
			if ( index < 0 )
			{
				return false;
			}
		}

		foreach ( var item in interdictionText )
		{
			if ( item == text[index] )
			{
				return true;
			}
		}

		return false;
	}

	static int SkipSymbol( string text, int index )
	{
		bool exist = true;
		while ( true == exist && index >= 0 )
		{
			if ( ']' == text[index] )
			{
				//Symbolなどの可能性も考慮して数文字戻してNGUIText.ParseSymbolで解析
				for ( int i = 1 ; i < SYMBOL_PARAM_MAX ; i++ )
				{
					var id = index - i;
					if ( id < 0 )
					{
						exist = false;
						break;
					}
					// A tag that parses moves index to just before its '['; the outer loop then
					// checks for chained tags. If no tag is found, index stays on the ']', which
					// is then tested as an ordinary character.
					if ( NGUIText.ParseSymbol( text, ref id ) )
					{
						index -= i;
						index--;
						break;
					}

					if ( SYMBOL_PARAM_MAX - 1 == i )
					{
						exist = false;
					}
				}
			}
			else
			{
				exist = false;
			}
		}

		return index;
	}

	/// <summary>
	/// i runs from 1 to 9, so a tag longer than that is not skipped.
	/// </summary>
	const int SYMBOL_PARAM_MAX = 10;

	/// <summary>
	/// Per-word record for the EN path. Flags and width come from the word with markup removed,
	/// while word keeps the markup for output. indention means a newline, not a space, follows the
	/// word.
	/// </summary>
	class WordInfo
	{
		public WordInfo( string word, bool indention )
		{
			this.word = word;
			var text = DeleteSymbol( word );
			first = IsFirst( text );
			last = IsLast( text );
			width = SetWidth( text );
			this.indention = indention;
		}

		public string word { get; private set; }//単語
		public bool first { get; private set; }//頭禁則文字か？
		public bool last { get; private set; }//終わり禁則文字か？
		public float width { get; private set; }//幅
		public bool indention { get; set; }//インデント

		bool IsFirst( string word )
		{
			foreach ( var item in firstInterdictionTextEN )
			{
				// A character anywhere in the word flags it, so "end." counts as line-start
				// prohibited because it contains '.'.
				if ( -1 != word.IndexOf( item ) )
				{
					return true;
				}
			}
			return false;
		}

		bool IsLast( string word )
		{
			foreach ( var item in lastInterdictionTextEN )
			{
				if ( -1 != word.IndexOf( item ) )
				{
					return true;
				}
			}
			return false;
		}

		float SetWidth( string word )
		{
			float sum = 0;
			foreach ( var item in word )
			{
				sum += NGUIText.GetGlyphWidth( item, -1 );//三文字目以降のspacingを練訓するために-1を指定
			}

			return sum;
		}

		string DeleteSymbol( string word )
		{
			for ( int i = 0 ; i < word.Length ; i++ )
			{
				if ( word[i] == '[' )
				{
					int currentIndex = i;
					if ( NGUIText.ParseSymbol( word, ref currentIndex ) )
					{
						int length = ( currentIndex - i );
						word = word.Remove( i, length );
						// After a tag is cut out, stepping back rechecks the character now at that
						// position.
						i--;
					}
				}
			}
			return word;
		}
	}

	static System.Collections.Generic.List<WordInfo> CreateWordInfos( string text )
	{
		var list = new System.Collections.Generic.List<WordInfo>();
		// "a b\nc" yields a, b and c, with b followed by a newline. Double spaces produce empty
		// words of width 0 that keep their space when rejoined.
		var words = text.Split( ' ' );
		foreach ( var word in words )
		{
			var strings = word.Split( '\n' );

			for ( int i = 0 ; i < strings.Length ; i++ )
			{
				list.Add( new WordInfo( strings[i], i != ( strings.Length - 1 ) ) );
			}
		}

		return list;
	}

	static void CalcWordInfos( System.Collections.Generic.List<WordInfo> wordInfos )
	{
		// width is the room left on the line; each word subtracts its width and, if it fit, one
		// space.
		float width = NGUIText.rectWidth;
		float spaceWidth = NGUIText.GetGlyphWidth( (int)' ', 0 );
		int beginIndex = 0;//行頭インデックス

		for ( int i = 0 ; i < wordInfos.Count ; i++ )
		{
			width -= wordInfos[i].width;//単語の幅を引く

			// With rectWidth 100, space 5 and words of 40, 40 and 30: 60, 55, 15, 10, then -20.
			// The third word overflows, the second gets indention, and the loop resumes at the
			// third word on a new line.
			if ( width >= 0 )
			{
				width -= spaceWidth;//スペースの幅を引く
			}
			else
			{
				width = NGUIText.rectWidth;

				//もし行頭単語が収まらないならしょうがない
				if ( i == beginIndex )
				{
					// A first word too wide for any line stays alone, and the break goes after it.
					wordInfos[i].indention = true;

					beginIndex = i + 1;

					continue;
				}

				int endI = i;

				// Moves the break earlier while the overflowing word may not begin a line or the
				// word before it may not end one. Reaching the line's first word restores i.
				while ( wordInfos[i].first || wordInfos[i - 1].last ) //禁止文字処理
				{
					i--;
					if ( i <= beginIndex )
					{
						i = endI;
						break;
					}
				}

				//ひとつ戻して改行
				i--;
				// Marks the word before the break; continue's i++ revisits the word after it with
				// the full width set above.
				wordInfos[i].indention = true;

				beginIndex = i + 1;

				continue;
			}

			//自分がインデントなら次の単語が行頭になるので計算しなおさないといけない
			if ( wordInfos[i].indention )
			{
				width = NGUIText.rectWidth;
				beginIndex = i + 1;
			}
		}
	}

	static string WriteWordInfos( System.Collections.Generic.List<WordInfo> wordInfos )
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		for ( int i = 0 ; i < wordInfos.Count ; i++ )
		{
			WordInfo wordInfo = wordInfos[i];
			sb.Append( wordInfo.word );

			if ( i != ( wordInfos.Count - 1 ) )//終端だったらスペースはつけない
				sb.Append( wordInfo.indention ? '\n' : ' ' );
		}

		return sb.ToString();
	}

}
