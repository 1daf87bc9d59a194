// Stand-in for NGUI's BMSymbol: a character sequence of a font that is drawn as a sprite (an emoticon),
// with its size, offset and advance.
using System;

[Serializable]
public class BMSymbol
{
	public string sequence;
	public string spriteName;

	public int offsetX = 0;
	public int offsetY = 0;
	public int width = 0;
	public int height = 0;
	public int advance = 0;

	/// <summary>Length of the sequence, in characters.</summary>
	public int length { get { return sequence != null ? sequence.Length : 0; } }

	/// <summary>Takes the size of the symbol from its sprite in the atlas. Returns false if the sprite is missing.</summary>
	public bool Validate(UIAtlas atlas)
	{
		if (atlas == null || string.IsNullOrEmpty(spriteName)) return false;
		UISpriteData sd = atlas.GetSprite(spriteName);
		if (sd == null) return false;
		width = sd.width;
		height = sd.height;
		if (advance == 0) advance = width + sd.paddingLeft + sd.paddingRight;
		return true;
	}
}
