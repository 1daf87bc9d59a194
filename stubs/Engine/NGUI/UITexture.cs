// Stand-in for NGUI's UITexture: a widget that shows a whole texture. MakePixelPerfect takes the texture's size.
using UnityEngine;

public class UITexture : UIWidget
{
	Texture mTexture;
	Material mMat;
	Shader mShader;
	Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public override Texture mainTexture
	{
		get
		{
			if (mTexture != null) return mTexture;
			return mMat != null ? mMat.mainTexture : null;
		}
		set
		{
			if (mTexture != value)
			{
				mTexture = value;
				MarkAsChanged();
			}
		}
	}

	public override Material material { get { return mMat; } set { mMat = value; MarkAsChanged(); } }

	public override Shader shader { get { return mMat != null ? mMat.shader : mShader; } set { mShader = value; } }

	/// <summary>The part of the texture shown, in UV coordinates.</summary>
	public Rect uvRect { get { return mRect; } set { mRect = value; MarkAsChanged(); } }

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex == null) return;
		int w = Mathf.RoundToInt(tex.width * mRect.width);
		int h = Mathf.RoundToInt(tex.height * mRect.height);
		if ((w & 1) == 1) ++w;
		if ((h & 1) == 1) ++h;
		width = w;
		height = h;
	}
}
