// Stand-in for NGUI's UI2DSprite: a widget that shows a Unity Sprite. MakePixelPerfect takes the sprite's size.
using UnityEngine;

public class UI2DSprite : UIWidget
{
	Sprite mSprite;
	Material mMat;
	Shader mShader;

	public Sprite sprite2D
	{
		get
		{
			// On a placeholder the sprite the prefab would reference is a blank one.
			if (mSprite == null && gameObject != null && gameObject.isPlaceholder)
				mSprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
			return mSprite;
		}
		set
		{
			if (mSprite != value)
			{
				mSprite = value;
				MarkAsChanged();
			}
		}
	}

	public override Material material { get { return mMat; } set { mMat = value; MarkAsChanged(); } }

	public override Shader shader { get { return mMat != null ? mMat.shader : mShader; } set { mShader = value; } }

	public override Texture mainTexture
	{
		get
		{
			if (mSprite != null) return mSprite.texture;
			return mMat != null ? mMat.mainTexture : null;
		}
		set { }
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mSprite == null) return;
		Texture tex = mSprite.texture;
		if (tex == null) return;
		int w = tex.width;
		int h = tex.height;
		if ((w & 1) == 1) ++w;
		if ((h & 1) == 1) ++h;
		width = w;
		height = h;
	}
}
