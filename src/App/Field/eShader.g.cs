namespace Samurai.App.Field {
// file = フィールドシェーダー.md

	/// <summary>
	/// 利用できるシェーダー
	/// </summary>
	public enum eShader {
		/// <summary>
		/// 加算あり厚さなし
		/// </summary>
		AddTransparent = 0,
		/// <summary>
		/// 標準
		/// </summary>
		Opaque = 1,
		/// <summary>
		/// ライトマップ
		/// </summary>
		OpaqueLightmap = 2,
		/// <summary>
		/// 弾く(Alpha Test)
		/// </summary>
		Punch = 3,
		/// <summary>
		/// 弾く(Alpha Test)+ライトマップ
		/// </summary>
		PunchLightmap = 4,
		/// <summary>
		/// 透明
		/// </summary>
		Transparent = 5,
		/// <summary>
		/// 透明+ライトマップ
		/// </summary>
		TransparentLightmap = 6,
		/// <summary>
		/// 加算あり
		/// </summary>
		OpaqueAdd = 7,
		/// <summary>
		/// 加算あり透明
		/// </summary>
		TransparentAdd = 8,
		/// <summary>
		/// カメラで透明度が変わる
		/// </summary>
		OpaqueTranslucent = 9,
		/// <summary>
		/// 半透明でカメラで透明度が変わる
		/// </summary>
		TransparentTranslucent = 10,

		Max,
		/// <summary>
		/// 未使用
		/// </summary>
		None,
	}
}
