/*
 * Describes an authenticated POST to the quest skip path on the game server, with a retry count of
 * 1, and creates a cApiQuestSkipResponse for its reply. Callers set the quest id, difficulty,
 * deck, kunoichi, ticket, nonce and signature. Serialize then writes these as the body text, and
 * GetQueryString returns null.
 */
namespace Samurai.Network
{
	public class cApiQuestSkipRequest : aApiRequest 
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "QuestSkip";
		private static readonly string API_PATH = "api/v1/quest/skip";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;
		
		public override int		retryCount	{ get { return REQUEST_COUNT; } }
		public override string	apiName		{ get { return API_NAME; } }
		public override string	apiPath		{ get { return API_PATH; } }
		public override eServerType	serverType	{ get { return SERVER_TYPE; } }
		public override bool	authCheck	{ get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod	{ get { return HTTP_METHOD; } }

		public override aApiResponse createResponseData()
		{
			return new cApiQuestSkipResponse();
		}

		private int m_id;

		public int id
		{
			set { m_id = value; }
			get { return m_id; }
		}

		private int m_difficulty;

		public int difficulty
		{
			set { m_difficulty = value; }
			get { return m_difficulty; }
		}

		private int m_deck;

		public int deck
		{
			set { m_deck = value; }
			get { return m_deck; }
		}

		private uint m_kunoichi;

		public uint kunoichi
		{
			set { m_kunoichi = value; }
			get { return m_kunoichi; }
		}

		private int m_ticket;

		public int ticket
		{
			set { m_ticket = value; }
			get { return m_ticket; }
		}
		
		/// <summary>
		/// nonce and signature start as null and must be set before Serialize runs, because
		/// Serialize calls ToString on both.
		/// </summary>
		private string m_nonce;

		public string nonce
		{
			set { m_nonce = value; }
			get { return m_nonce; }
		}
		
		private string m_signature;

		public string signature
		{
			set { m_signature = value; }
			get { return m_signature; }
		}

		/// <summary>
		/// Builds the body by string concatenation with the keys in a fixed order: numbers are
		/// written bare, and the two strings go inside quotes as they stand. For id 12, difficulty
		/// 2 and nonce abc, the text begins {"id":12,"difficulty":2 and later holds "nonce":"abc".
		/// </summary>
		public override string Serialize()
		{
			string retStr = "{";

			retStr += "\"id\":" + m_id.ToString() + "";
			retStr += ",";
			retStr += "\"difficulty\":" + m_difficulty.ToString() + "";
			retStr += ",";
			retStr += "\"deck\":" + m_deck.ToString() + "";
			retStr += ",";
			retStr += "\"kunoichi\":" + m_kunoichi.ToString() + "";
			retStr += ",";
			retStr += "\"ticket\":" + m_ticket.ToString() + "";
			retStr += ",";
			retStr += "\"nonce\":\"" + m_nonce.ToString() + "\"";
			retStr += ",";
			retStr += "\"signature\":\"" + m_signature.ToString() + "\"";
			retStr += ",";
			retStr += "}";

			return retStr;
		}

		public override string GetQueryString()
		{
			return null;
		}
	}
}
