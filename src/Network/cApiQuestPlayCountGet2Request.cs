/*
 * Describes an authenticated GET call to the quest play count path on the game server, with a
 * retry count of 1, and returns a cApiQuestPlayCountGet2Response from createResponseData for the
 * reply. Its only input, the id array, goes out in the query string, and Serialize returns null.
 */
using UnityEngine;

namespace Samurai.Network
{
	//クエスト挑戦回数を取得
	public class cApiQuestPlayCountGet2Request : aApiRequest 
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "QuestPlayCountGet2";
		private static readonly string API_PATH = "api/v1/quest/playcount2";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get;
		
		public override int		retryCount	{ get { return REQUEST_COUNT; } }
		public override string	apiName		{ get { return API_NAME; } }
		public override string	apiPath		{ get { return API_PATH; } }
		public override eServerType serverType	{ get { return SERVER_TYPE; } }
		public override bool	authCheck	{ get { return AUTH_CHECK; } }
		public override eHttpMethod	httpMethod	{ get { return HTTP_METHOD; } }
		public override aApiResponse createResponseData()
		{
			return new cApiQuestPlayCountGet2Response();
		}

		private int[] m_id = new int[0];

		public int[] id
		{
			set { m_id = value; }
			get { return m_id; }
		}

		public override string Serialize()
		{
			return null;
		}

		/// <summary>
		/// Puts the URL-escaped, comma-joined ids after "id=". For ids {3, 15} the joined text is
		/// 3,15 with the comma percent-encoded, and an empty array gives just id=.
		/// </summary>
		public override string GetQueryString()
		{
			string retStr = "";

			retStr += "id=";
			retStr += WWW.EscapeURL(string.Join(",", System.Array.ConvertAll(m_id, val => val.ToString()))) + "";

			return retStr;
		}
	}
}
