/*
 * Describes an authenticated POST to the samurai item path, with a retry count of 1, whose reply
 * is a cApiSamuraiEquipResponse. Callers set the samurai and slot values, which are both unsigned
 * and stay 0 until assigned.
 */
namespace Samurai.Network
{
	public class cApiSamuraiEquipRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "SamuraiEquip";
		private static readonly string API_PATH = "api/v1/samurai/item";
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
			return new cApiSamuraiEquipResponse();
		}

		private uint m_samurai;

		public uint samurai
		{
			set { m_samurai = value; }
			get { return m_samurai; }
		}

		private uint m_slot;

		public uint slot
		{
			set { m_slot = value; }
			get { return m_slot; }
		}

		/// <summary>
		/// Writes samurai and then slot as bare numbers, so samurai 30 with slot 1 gives text
		/// starting {"samurai":30,"slot":1. GetQueryString returns null for this POST, so both
		/// values travel only in the body.
		/// </summary>
		public override string Serialize()
		{
			string retStr = "{";

			retStr += "\"samurai\":" + m_samurai.ToString() + "";
			retStr += ",";
			retStr += "\"slot\":" + m_slot.ToString() + "";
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
