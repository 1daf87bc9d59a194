using UnityEngine;

namespace Samurai
{
	/// <summary>
	/// 数学関連クラス
	/// </summary>
	public static class cMath
	{
		/// <summary>
		/// ベクトルの各値の算術平均を求める
		/// </summary>
		public static float arithmeticMeanVector2(Vector2 v0)
		{
			return (Mathf.Abs(v0.x) + Mathf.Abs(v0.y)) / 2.0f;
		}

		/// <summary>
		/// ベクトルの各値の算術平均を求める
		/// </summary>
		public static float arithmeticMeanVector3(Vector3 v0)
		{
			return (Mathf.Abs(v0.x) + Mathf.Abs(v0.y) + Mathf.Abs(v0.z)) / 3.0f;
		}

		/// <summary>
		/// ピクセル単位をポント単位に変換
		/// </summary>
		/// <param name="pixel">ピクセル値</param>
		/// <returns>ポント値</returns>
		public static float pixelToPoint( float pixel )
		{
			// Uses 72 points per inch; with a dpi of 144 one point is 2 pixels. Screen.dpi can be
			// 0 when unknown, which makes this divide by zero.
			var point = pixel / ( Screen.dpi / 72f );
			return point;
		}

		/// <summary>
		/// ポント単位をピクセル単位に変換
		/// </summary>
		/// <param name="point">ポント値</param>
		/// <returns>ピクセル値</returns>
		public static float pointToPixel( float point )
		{
			var pixel = point * ( Screen.dpi / 72f );
			return pixel;
		}

		public static decimal Evaluate(string expression)
		{
			cEvaluateCaliculator calc = new cEvaluateCaliculator();
			return calc.Evaluate(expression);
		}

		/// <summary>
		/// 計算式解釈（小数点は切り捨て）
		/// </summary>
		public static int EvaluateInteger(string expression)
		{
			cEvaluateCaliculator calc = new cEvaluateCaliculator();
			return calc.EvaluateInteger(expression);
		}

		/// <summary>
		/// イーズIn
		/// 
		/// t 現在のアニメーション進行度
		/// b 開始位置
		/// c 終了位置
		/// d 変更にかかる時間
		/// </summary>
		public static float EaseIn(float t, float b, float c, float d)
		{
			// t is normalised to 0..1 over duration d, and c is applied as the change added to b;
			// at t=d the result is b+c.
			t /= d;
			return c * t * t + b;
		}

		/// <summary>
		/// イーズOut
		/// 
		/// t 現在のアニメーション進行度
		/// b 開始位置
		/// c 終了位置
		/// d 変更にかかる時間
		/// </summary>
		public static float EaseOut(float t, float b, float c, float d)
		{
			t /= d;
			return -c * t * (t - 2) + b;
		}

		/// <summary>
		/// イーズInOut
		/// 
		/// t 現在のアニメーション進行度
		/// b 開始位置
		/// c 終了位置
		/// d 変更にかかる時間
		/// </summary>
		public static float EaseInOut(float t, float b, float c, float d)
		{
			// Halving d lets each half run its own 0..1 curve; at t=d/2 the value is b+c/2.
			t /= d / 2f;
			if (t < 1f)
			{
				return c / 2f * t * t + b;
			}
			t--;
			return -c / 2f * (t * (t - 2f) - 1f) + b;
		}
	}
}
