// Stand-in for NGUI's UISprite: a widget that shows a named sprite of an atlas. It keeps the atlas, the
// sprite name and how it is drawn; MakePixelPerfect takes the size of the atlas sprite. A sprite on a placeholder
// has a blank atlas.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
	public enum AdvancedType { Invisible, Sliced, Tiled }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	UIAtlas mAtlas;
	string mSpriteName;
	Type mType = Type.Simple;
	FillDirection mFillDirection = FillDirection.Radial360;
	float mFillAmount = 1f;
	bool mInvert = false;
	Flip mFlip = Flip.Nothing;
	bool mFillCenter = true;

	public UIAtlas atlas
	{
		get
		{
			// A sprite of a prefab carries its atlas: on a placeholder that is a blank atlas.
			if (mAtlas == null && gameObject.isPlaceholder)
				mAtlas = transform.Find("Atlas").gameObject.AddComponent<UIAtlas>();
			return mAtlas;
		}
		set
		{
			if (mAtlas != value)
			{
				mAtlas = value;
				MarkAsChanged();
			}
		}
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName != value)
			{
				mSpriteName = value;
				MarkAsChanged();
			}
		}
	}

	public bool isValid { get { return GetAtlasSprite() != null; } }

	public virtual Type type { get { return mType; } set { mType = value; MarkAsChanged(); } }
	public FillDirection fillDirection { get { return mFillDirection; } set { mFillDirection = value; MarkAsChanged(); } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); MarkAsChanged(); } }
	public bool invert { get { return mInvert; } set { mInvert = value; MarkAsChanged(); } }
	public Flip flip { get { return mFlip; } set { mFlip = value; MarkAsChanged(); } }
	public bool fillCenter { get { return mFillCenter; } set { mFillCenter = value; MarkAsChanged(); } }

	public override Material material
	{
		get { return mAtlas != null ? mAtlas.spriteMaterial : null; }
		set { }
	}

	/// <summary>The atlas entry of the current sprite name, or null.</summary>
	public UISpriteData GetAtlasSprite()
	{
		if (atlas == null) return null;
		return atlas.GetSprite(mSpriteName);
	}

	/// <summary>Sets the widget's size to that of the atlas sprite (padding included).</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mType == Type.Tiled) return;
		UISpriteData sp = GetAtlasSprite();
		if (sp == null) return;
		if (mType == Type.Simple || mType == Type.Filled || !sp.hasBorder)
		{
			int x = sp.width + sp.paddingLeft + sp.paddingRight;
			int y = sp.height + sp.paddingTop + sp.paddingBottom;
			float pixelSize = mAtlas != null ? mAtlas.pixelSize : 1f;
			x = Mathf.RoundToInt(x * pixelSize);
			y = Mathf.RoundToInt(y * pixelSize);
			if ((x & 1) == 1) ++x;
			if ((y & 1) == 1) ++y;
			width = x;
			height = y;
		}
	}
}
