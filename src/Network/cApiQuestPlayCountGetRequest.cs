/*
 * Describes an authenticated GET call to the game server's quest play count path, with a retry
 * count of 1, and returns an empty cApiQuestPlayCountGetResponse for the reply. The id array is
 * the only input: it goes out in the query string, and Serialize returns null.
 */
using UnityEngine;

namespace Samurai.Network
{
	public class cApiQuestPlayCountGetRequest : aApiRequest 
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "QuestPlayCountGet";
		private static readonly string API_PATH = "api/v1/quest/playcount";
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
			return new cApiQuestPlayCountGetResponse();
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
		/// Produces id= followed by the URL-escaped, comma-joined ids, so {7} gives id=7, and {7,
		/// 8} gives 7,8 with its comma percent-encoded.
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
