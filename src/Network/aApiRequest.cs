namespace Samurai.Network
{
	/// <summary>
	/// API リクエストの基底クラス.
	/// 送信先は serverType のベース URL + apiPath. GET は GetQueryString() を "?" の後ろに付け,
	/// POST は Serialize() の JSON を本文にする.
	/// </summary>
	public abstract class aApiRequest
	{
		/// <summary> リトライ回数(自動で送る回数). </summary>
		public abstract int retryCount { get; }
		/// <summary> API の名前. </summary>
		public abstract string apiName { get; }
		/// <summary> エンドポイントのパス("api/v1/..."; 先頭に / は付けない). </summary>
		public abstract string apiPath { get; }
		/// <summary> 通信するサーバーの種別. </summary>
		public abstract eServerType serverType { get; }
		/// <summary> 認証チェック(アクセストークンが要る)かどうか. </summary>
		public abstract bool authCheck { get; }
		/// <summary> リクエストメソッド. </summary>
		public abstract eHttpMethod httpMethod { get; }

		/// <summary> レスポンスデータのインスタンスを生成. </summary>
		public abstract aApiResponse createResponseData();
		/// <summary> POST 送信する JSON を生成(GET は null). </summary>
		public abstract string Serialize();
		/// <summary> GET のクエリ文字列("?" は含まない; POST は null). </summary>
		public abstract string GetQueryString();
	}
}
