/*
 * Describes a POST to the game server's gacha play endpoint. The caller sets Id, IsSerial and
 * Count, and Serialize writes them into the JSON body. The reply is read into the
 * cApiGachaPlayResponse from createResponseData. GetQueryString returns null for this request.
 */
namespace Samurai.Network
{
	/// <summary>
	/// ガチャを引くリクエスト.
	/// </summary>
	public class cApiGachaPlayRequest : aApiRequest
	{
		/// <summary> リクエスト回数 </summary>
		private static readonly int REQUEST_COUNT = 1;
		public override int retryCount { get { return REQUEST_COUNT; } }

		/// <summary> API名 </summary>
		private static readonly string API_NAME = "GachaPlay";
		public override string apiName { get { return API_NAME; } }

		/// <summary> ApiPath </summary>
		private static readonly string API_PATH = "api/v1/gacha/play";
		public override string apiPath { get { return API_PATH; } }

		/// <summary> サーバーの種別 </summary>
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		public override eServerType serverType { get { return SERVER_TYPE; } }

		/// <summary> 認証チェック </summary>
		private static readonly bool AUTH_CHECK = true;
		public override bool authCheck { get { return AUTH_CHECK; } }

		/// <summary> http method </summary>
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		private uint m_Id;
		public uint Id { get { return m_Id; } set { m_Id = value; } }
		private bool m_IsSerial;
		public bool IsSerial { get { return m_IsSerial; } set { m_IsSerial = value; } }
		/// <summary>
		/// Count is unsigned, so a negative count cannot be set here.
		/// </summary>
		private uint m_Count;
		public uint Count { get { return m_Count; } set { m_Count = value; } }

		/// <summary> レスポンスデータのインスタンスを生成 </summary>
		public override aApiResponse createResponseData() { return new cApiGachaPlayResponse(); }

		/// <summary> POST送信するJSONを生成 </summary>
		public override string Serialize()
		{
			// Both uint fields go out as bare decimal numbers, and IsSerial as lowercase true or
			// false, since bool's ToString would give True or False. With Id 5, IsSerial false and
			// Count 10, the body is {"Id":5,"IsSerial":false,"Count":10,}.
			return null
				+ "{"
				+ "\"Id\":" + m_Id + ","
				+ "\"IsSerial\":" + (m_IsSerial ? "true" : "false") + ","
				+ "\"Count\":" + m_Count + ","
				+ "}"
				;
		}

		/// <summary> GETのクエリ文字列を返す </summary>
		public override string GetQueryString()
		{
			return null;
		}
	}
}
