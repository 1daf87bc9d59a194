using System.Collections;
using UnityEngine;

namespace Samurai.App.Common {

//------------------------------------------------------------------------------
/// <summary>
/// Official notices shown by the game (banners served from the banner address).
/// </summary>
public class cOfficialInfomation
{
	/// <summary>
	/// Loads the banner image file into the sprite (the sprite is left as it is on failure).
	/// </summary>
	public static IEnumerator DownLoadWebImage( UI2DSprite sprite, string filename )
	{
		cWebImage webimg = cResourceManager.GetInstance().LoadWebImage( filename );
		while( webimg.IsLoading ) {
			yield return null;
		}
		if( webimg.Success && sprite != null ) {
			sprite.sprite2D = webimg.sprite;
			sprite.MakePixelPerfect();
		}
		webimg.Release();
	}
}

}
