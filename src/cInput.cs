using UnityEngine;

namespace Samurai
{
	public static class cInput
	{
		/// <summary>
		/// タップ判定
		/// </summary>
		private static bool m_Touch = false;

		public enum eState : int
		{
			None = 0,
			INVALID = None,
			Press = 1,
			Hold,
			Move,
			Release,
		}

		private static float m_MouseTouchTime = 0f;	// マウス押し続け時間

		private static Vector2 m_TouchPosition = new Vector2();

		/// <summary>
		/// マウスボタンもしくはタッチ状態取得
		/// </summary>
		/// <param name="outScreenPosition">タップ位置</param>
		/// <returns>タッチ状態</returns>
		public static cInput.eState GetStateAndScreenPosition(out Vector2 outScreenPosition)
		{
			if (UnityEngine.Input.touchCount > 0)
			{
				m_Touch = true;
				Touch touch = UnityEngine.Input.GetTouch(0);
				if (touch.phase == TouchPhase.Began)
				{
					outScreenPosition = m_TouchPosition = touch.position;
					return eState.Press;
				}
				else if (touch.phase == TouchPhase.Moved)
				{
					outScreenPosition = m_TouchPosition = touch.position;
					return eState.Move;
				}
				else if (touch.phase == TouchPhase.Stationary)
				{
					outScreenPosition = m_TouchPosition = touch.position;
					return eState.Hold;
				}
			}
			else if (m_Touch)
			{
				m_Touch = false;
				outScreenPosition = m_TouchPosition;
				return eState.Release;
			}

			// 長押し判定
			if( UnityEngine.Input.GetMouseButtonDown( 0 ) )
			{
				m_MouseTouchTime += Time.deltaTime;
				outScreenPosition = m_TouchPosition = UnityEngine.Input.mousePosition;
				return eState.Press;
			}
			else if( UnityEngine.Input.GetMouseButton( 0 ) )
			{
				m_MouseTouchTime += Time.deltaTime;
				outScreenPosition = UnityEngine.Input.mousePosition;
				var delta	= outScreenPosition - m_TouchPosition;
				m_TouchPosition		= outScreenPosition;
				if( 1 < delta.sqrMagnitude ){
					return eState.Move;
				}else if( 0.5f <= m_MouseTouchTime ){
					return eState.Hold;
				}
			}else if( 0f < m_MouseTouchTime ){
				m_MouseTouchTime = 0;
				outScreenPosition = m_TouchPosition;
				return eState.Release;
			}
			outScreenPosition = Vector2.zero;
			return eState.None;
		}

		/// <summary>
		/// タップした時の座標を取得
		/// </summary>
		[System.Obsolete( "obsolated function. Let's used GetStateAndScreenPosition(). " )]
		public static bool GetTapScreenPosition(out Vector2 outScreenPosition)
		{
			if (UnityEngine.Input.touchCount > 0)
			{
				Touch touch = UnityEngine.Input.GetTouch(0);
				if (touch.phase == TouchPhase.Began)
				{
					outScreenPosition = touch.position;
					return true;
				}
			}

			if (UnityEngine.Input.GetMouseButtonDown(0))
			{
				outScreenPosition = UnityEngine.Input.mousePosition;
				return true;
			}

			outScreenPosition = Vector2.zero;
			return false;
		}

		/// <summary>
		/// マルチタッチを有効にしているか
		/// </summary>
		/// <value>TRUEはマルチタッチを有効にしている</value>
		public static bool MultiTouch
		{
			get { return UnityEngine.Input.multiTouchEnabled; }
			set { UnityEngine.Input.multiTouchEnabled = value; }
		}

		/// <summary>
		/// タッチの数
		/// </summary>
		/// <value>指定数</value>
		public static int TouchCount
		{
			get
			{
				int length = UnityEngine.Input.touchCount;

#if UNITY_EDITOR
				// エディター上でマルチタッチの数値を取得できるようにする
				if ( length == 0 && UnityEngine.Input.GetMouseButton(0) && UnityEngine.Input.GetMouseButton(1) )
				{
					length = 2;
				}
#endif

				return length;
			}
		}

		/// <summary>
		/// タッチした時の座標を取得
		/// </summary>
		public static bool GetTouchScreenPosition(ref Vector2 outScreenPosition, int index)
		{
			if (UnityEngine.Input.touchCount > index)
			{
				Touch touch = UnityEngine.Input.GetTouch(index);
				outScreenPosition = touch.position;
				return true;
			}

			if (UnityEngine.Input.GetMouseButton(0))
			{
				outScreenPosition = UnityEngine.Input.mousePosition;
				return true;
			}

			outScreenPosition = Vector2.zero;
			return false;
		}
	}
}
