/*
 * Orders UICamera objects by the cLayer.CAMERA_DEPTH entry for each camera's GameObject layer,
 * lowest first; every compared object must be a UICamera.
 */
using System.Collections;
using UnityEngine; 
using System.Collections.Generic;

namespace Samurai
{
	//タッチ情報の比較クラス
	public class cUICameraReverserClass: IComparer
	{
		int IComparer.Compare (object x,object y)
		{
			UICamera xCam = ((UICamera)x);
			UICamera yCam = ((UICamera)y);
			
			int xDepthIndex	= xCam.gameObject.layer;
			int xDepth		= (int)cLayer.CAMERA_DEPTH[xDepthIndex];
			
			int yDepthIndex	= yCam.gameObject.layer;
			int yDepth		= (int)cLayer.CAMERA_DEPTH[yDepthIndex];
			
			return xDepth - yDepth;
		}
	}
}
