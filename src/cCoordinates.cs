/*
 * Converts pointer positions between screen pixels and NGUI's centered coordinates, and computes a
 * widget's center, size and bounding box in root units. The two touch getters read the first
 * aMbManager found among loaded objects to choose a 640 virtual width in vertical mode or 1136
 * otherwise, then map the last or current touch into that space. ScreenToNgui and NguiToScreen are
 * inverse mappings scaled by the root's activeHeight. GetUIWidgetWorldPositionBox builds on the
 * center-and-size result.
 */
using System;
using UnityEngine;

namespace Samurai
{
	public static class cCoordinates
	{
		/// <summary>
		/// Gives raw pixels. With no input source, pos keeps the caller's value and false is
		/// returned.
		/// </summary>
		public static bool GetTouchPointToScreen( ref Vector2 pos )
		{
			if ( UICamera.CountInputSources() > 0 )
			{
				//最後に触った点
				pos = UICamera.lastTouchPosition;
				return true;
			}

			return false;
		}

		public static bool GetTouchPointToNGUI( ref Vector2 pos )
		{
			// FindObjectsOfTypeAll also returns inactive objects, and only obj[0] is read, so with
			// several managers the mode comes from whichever one the engine lists first.
			aMbManager[] obj = Resources.FindObjectsOfTypeAll<aMbManager>();
			if ( obj == null || obj.Length == 0 )
			{
				// Logs without throwing, so callers only see false.
				Debug.LogException( new Exception( "Manager Objecct Not found!" ) );
				return false;
			}

			if ( obj[0].DisplayMode == eDisplayMode.VERTICAL )
			{
				if ( UICamera.CountInputSources() > 0 )
				{
					// 最後に触った点
					Vector2 tmp = UICamera.lastTouchPosition;

					// 640 : 1136 standard aspect at iPhone 5
					float VirtualWidth = 640f;
					// Height follows the screen aspect, e.g. 640 * 1920 / 1080 ≈ 1137.8 on a
					// 1080x1920 screen; the float width makes the multiply and divide float.
					float VirtualHeight = VirtualWidth * Screen.height / Screen.width;

					// Normalizes to 0..1, centers and scales: on 1080x1920, a touch at (540, 960)
					// maps to (0, 0) and x = 1080 maps to 320.
					pos.x = ( tmp.x / Screen.width - 0.5f ) * VirtualWidth;
					pos.y = ( tmp.y / Screen.height - 0.5f ) * VirtualHeight;
					return true;

				}
			}
			else
			{
				if ( UICamera.CountInputSources() > 0 )
				{
					// 最後に触った点
					Vector2 tmp = UICamera.lastTouchPosition;

					// 1136 : 640 standard aspect at iPhone 5
					float VirtualWidth = 1136f;
					// Landscape uses a 1136 width, so on 1920x1080 the height is 1136 * 1080 /
					// 1920 = 639.
					float VirtualHeight = VirtualWidth * Screen.height / Screen.width;

					pos.x = ( tmp.x / Screen.width - 0.5f ) * VirtualWidth;
					pos.y = ( tmp.y / Screen.height - 0.5f ) * VirtualHeight;
					return true;
				}
			}
			// Also reached when a manager exists but no input is active; pos is left as passed in.
			return false;
		}

		/// <summary>
		/// タッチまたはマウスの押下位置を取得（連続検出）
		/// </summary>
		/// <param name="pos"></param>
		/// <returns></returns>
		public static bool GetPressPointToNGUI( ref Vector2 pos )
		{
			// Same mode choice and mapping as GetTouchPointToNGUI, but the point comes from
			// GetTouch(0), the record with id 0, rather than lastTouchPosition.
			aMbManager[] obj = Resources.FindObjectsOfTypeAll<aMbManager>();
			if ( obj == null || obj.Length == 0 )
			{
				Debug.LogException( new Exception( "Manager Objecct Not found!" ) );
				return false;
			}

			if ( obj[0].DisplayMode == eDisplayMode.VERTICAL )
			{
				if ( UICamera.CountInputSources() > 0 )
				{
					// 最後に触った点
					Vector2 tmp = GetTouch(0).pos;

					// 640 : 1136 standard aspect at iPhone 5
					float VirtualWidth = 640f;
					float VirtualHeight = VirtualWidth * Screen.height / Screen.width;

					pos.x = ( tmp.x / Screen.width - 0.5f ) * VirtualWidth;
					pos.y = ( tmp.y / Screen.height - 0.5f ) * VirtualHeight;
					return true;

				}
			}
			else
			{
				if ( UICamera.CountInputSources() > 0 )
				{
					// 最後に触った点
					Vector2 tmp = GetTouch(0).pos;

					// 1136 : 640 standard aspect at iPhone 5
					float VirtualWidth = 1136f;
					float VirtualHeight = VirtualWidth * Screen.height / Screen.width;

					pos.x = ( tmp.x / Screen.width - 0.5f ) * VirtualWidth;
					pos.y = ( tmp.y / Screen.height - 0.5f ) * VirtualHeight;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Uses NGUI's touch record on iOS and Android players and the mouse record everywhere
		/// else, including the editor.
		/// </summary>
		private static UICamera.MouseOrTouch GetTouch(int id)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
			{
				return UICamera.GetTouch(id);
			}
			else
			{
				return UICamera.GetMouse(id);
			}
		}

		public static Vector2 ScreenToNgui( Vector2 screenPos, UIRoot root )
		{
			// Screen pixels to root units, e.g. activeHeight 1136 on a 1920-pixel screen gives
			// 0.5917; a null root uses 1, giving pixel offsets from center.
			float ratio = null == root ? 1f : (float)root.activeHeight / Screen.height;

			//NGUIの2D座標（ローカル位置座標）に変換
			//アスペクトの違う場合にはスクリーン位置からNGUI位置への変換で求められる
			Vector2 result = new Vector2( ( screenPos.x - Screen.width / 2f ) * ratio,
				( screenPos.y - Screen.height / 2f ) * ratio );

			return result;
		}

		public static Vector2 NguiToScreen( Vector2 NGUI_Pos, UIRoot root )
		{
			// Divides by the same ratio, so NguiToScreen(ScreenToNgui(p, r), r) returns p while
			// screen size and root stay unchanged.
			float ratio = null == root ? 1f : (float)root.activeHeight / Screen.height;

			//スクリーンの2D座標に変換
			//アスペクトの違う場合にはNGUI位置からスクリーン位置への変換で求められる
			Vector2 result = new Vector2( NGUI_Pos.x / ratio + Screen.width / 2f,
				NGUI_Pos.y / ratio + Screen.height / 2f );

			return result;
		}

		public static Vector2[] GetUIWidgetWorldPositionCenterAndSize( UIWidget widget )
		{
			GameObject go = widget.gameObject;
			GameObject root = NGUITools.GetRoot( go );
			UIRoot uiRoot = root.GetComponent<UIRoot>();

			Vector3 scale = root.transform.lossyScale;

			Transform t = widget.cachedTransform;
			Vector2 p = widget.pivotOffset;

			// Pixel size times the widget's world scale over the root's; width 200 with widget
			// scale 0.004 and root scale 0.002 gives 400.
			float localSizeX = widget.width * t.lossyScale.x / scale.x;
			float localSizeY = widget.height * t.lossyScale.y / scale.y;
			float z = widget.depth;
			// The z offset is dropped from the 2D result.
			float fRate = ( null == uiRoot ) ? 0.001f : 0.05f;

			// 0.5 - pivot gives the center's offset from the pivot; a left pivot (p.x = 0) with
			// width 400 puts the center 200 to the right.
			var localPos = new Vector3( localSizeX * ( 0.5f - p.x ), localSizeY * ( 0.5f - p.y ), -z * fRate );
			var localSize = ( Vector2 )new Vector3( localSizeX, localSizeY );

			Vector3 vecRootWorldPos = t.position;
			vecRootWorldPos = new Vector3( vecRootWorldPos.x / scale.x, vecRootWorldPos.y / scale.y, vecRootWorldPos.z / scale.z );

			//ローカル座標 + Rootのワールド座標 = ワールド座標
			Vector2 worldPos = new Vector2( ( localPos.x + vecRootWorldPos.x ), ( localPos.y + vecRootWorldPos.y ) );

			// Index 0 is the center, index 1 the width and height.
			return new Vector2[] { worldPos, localSize };
		}

		public static Vector2[] GetUIWidgetWorldPositionBox( UIWidget widget )
		{
			Vector2[] info = GetUIWidgetWorldPositionCenterAndSize( widget );

			// Center ± half size: center (100, 50) and size (400, 200) give min (-100, -50) and
			// max (300, 150).
			Vector2 min = new Vector2( info[0].x - info[1].x / 2.0f, info[0].y - info[1].y / 2.0f );
			Vector2 max = new Vector2( info[0].x + info[1].x / 2.0f, info[0].y + info[1].y / 2.0f );

			return new Vector2[] { min, max };
		}
	}
}
