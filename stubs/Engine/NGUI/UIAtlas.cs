// Stand-in for NGUI's UIAtlas: a texture atlas asset, its material and the list of its sprites. A blank
// atlas (one with no sprite list, as placeholders are) answers any sprite name with a 64x64 sprite, so
// that size maths that reads it has numbers.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	Material material;
	List<UISpriteData> mSprites = new List<UISpriteData>();
	float mPixelSize = 1f;
	UIAtlas mReplacement;

	bool mBlank = true;

	public Material spriteMaterial
	{
		get { return mReplacement != null ? mReplacement.spriteMaterial : material; }
		set
		{
			if (mReplacement != null) mReplacement.spriteMaterial = value;
			else material = value;
		}
	}

	public bool premultipliedAlpha { get { return false; } }

	public List<UISpriteData> spriteList
	{
		get { return mReplacement != null ? mReplacement.spriteList : mSprites; }
		set
		{
			if (mReplacement != null) { mReplacement.spriteList = value; return; }
			mSprites = value ?? new List<UISpriteData>();
			mBlank = false;
		}
	}

	public Texture texture
	{
		get { Material m = spriteMaterial; return m != null ? m.mainTexture : null; }
	}

	public float pixelSize
	{
		get { return mReplacement != null ? mReplacement.pixelSize : mPixelSize; }
		set { if (mReplacement != null) mReplacement.pixelSize = value; else mPixelSize = value; }
	}

	public UIAtlas replacement
	{
		get { return mReplacement; }
		set { mReplacement = (value == this) ? null : value; }
	}

	/// <summary>The sprite of that name; null if there is none (on a blank atlas: a 64x64 sprite).</summary>
	public UISpriteData GetSprite(string name)
	{
		if (mReplacement != null) return mReplacement.GetSprite(name);
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sd in mSprites)
			if (sd != null && sd.name == name) return sd;
		if (mBlank && mSprites.Count == 0)
		{
			UISpriteData blank = new UISpriteData();
			blank.name = name;
			blank.width = 64;
			blank.height = 64;
			return blank;
		}
		return null;
	}

	/// <summary>Adds (or replaces) a sprite, which makes the atlas no longer blank.</summary>
	public void AddSprite(UISpriteData sd)
	{
		if (mReplacement != null) { mReplacement.AddSprite(sd); return; }
		if (sd == null) return;
		mBlank = false;
		mSprites.RemoveAll(s => s.name == sd.name);
		mSprites.Add(sd);
	}

	public BetterList<string> GetListOfSprites()
	{
		BetterList<string> list = new BetterList<string>();
		foreach (UISpriteData sd in spriteList)
			if (sd != null && !string.IsNullOrEmpty(sd.name)) list.Add(sd.name);
		return list;
	}

	/// <summary>The names of the sprites that contain match (every name for an empty match).</summary>
	public BetterList<string> GetListOfSprites(string match)
	{
		if (string.IsNullOrEmpty(match)) return GetListOfSprites();
		BetterList<string> list = new BetterList<string>();
		foreach (UISpriteData sd in spriteList)
			if (sd != null && !string.IsNullOrEmpty(sd.name) && sd.name.IndexOf(match, System.StringComparison.OrdinalIgnoreCase) >= 0)
				list.Add(sd.name);
		return list;
	}

	public void MarkAsChanged() { }
}
