/*
 * Describes an authenticated POST to the samurai create path, with a retry count of 1, and returns
 * a cApiSamuraiCreateResponse for the reply. The body carries only id and count, and both default
 * to 0 until set.
 */
namespace Samurai.Network
{
	public class cApiSamuraiCreateRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "SamuraiCreate";
		private static readonly string API_PATH = "api/v1/samurai/create";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

		public override int retryCount		{ get { return REQUEST_COUNT; } }
		public override string apiName		{ get { return API_NAME; } }
		public override string apiPath		{ get { return API_PATH; } }
		public override eServerType serverType	{ get { return SERVER_TYPE; } }
		public override bool authCheck		{ get { return AUTH_CHECK; } }
		public override eHttpMethod	httpMethod	{ get { return HTTP_METHOD; } }

		public override aApiResponse createResponseData()
		{
			return new cApiSamuraiCreateResponse();
		}

		private int m_id;

		public int id
		{
			set { m_id = value; }
			get { return m_id; }
		}

		private int m_count;

		public int count
		{
			set { m_count = value; }
			get { return m_count; }
		}

		/// <summary>
		/// Both fields are ints and are written unquoted, so id 4 and count 2 give text starting
		/// {"id":4,"count":2. GetQueryString returns null, so nothing is added to the URL.
		/// </summary>
		public override string Serialize()
		{
			string retStr = "{";

			retStr += "\"id\":" + m_id.ToString() + "";
			retStr += ",";
			retStr += "\"count\":" + m_count.ToString() + "";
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
