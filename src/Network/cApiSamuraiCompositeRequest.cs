/*
 * Describes an authenticated POST to the samurai compo path, with a retry count of 1, and pairs it
 * with cApiSamuraiCompositeResponse. Callers set the target samurai, the material array and two
 * campaign booleans, which Serialize writes as the body, and GetQueryString returns null.
 */
namespace Samurai.Network
{
	public class cApiSamuraiCompositeRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "SamuraiComposite";
		private static readonly string API_PATH = "api/v1/samurai/compo";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

		public override int retryCount		{ get { return REQUEST_COUNT; } }
		public override string apiName		{ get { return API_NAME; } }
		public override string apiPath		{ get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck		{ get { return AUTH_CHECK; } }
		public override eHttpMethod	httpMethod	{ get { return HTTP_METHOD; } }

		public override aApiResponse createResponseData()
		{
			return new cApiSamuraiCompositeResponse();
		}

		private uint m_samurai;

		public uint samurai
		{
			set { m_samurai = value; }
			get { return m_samurai; }
		}

		private uint[] m_material = new uint[0];

		public uint[] material
		{
			set { m_material = value; }
			get { return m_material; }
		}

		private bool m_campaign_success;

		public bool campaign_success
		{
			set { m_campaign_success = value; }
			get { return m_campaign_success; }
		}

		private bool m_campaign_discount;

		public bool campaign_discount
		{
			set { m_campaign_discount = value; }
			get { return m_campaign_discount; }
		}

		/// <summary>
		/// The material array is written by aParam.Serialize_Arr with both flags false. The
		/// booleans go through a ternary rather than ToString, because bool.ToString in C# gives
		/// True or False, while this body takes lowercase true or false. For example,
		/// campaign_success set to true writes "campaign_success":true.
		/// </summary>
		public override string Serialize()
		{
			string retStr = "{";

			retStr += "\"samurai\":" + m_samurai.ToString() + "";
			retStr += ",";
			retStr += "\"material\":" + aParam.Serialize_Arr(m_material,false,false) + "";
			retStr += ",";
			retStr += "\"campaign_success\":" + (m_campaign_success == false ? "false" : "true") + "";
			retStr += ",";
			retStr += "\"campaign_discount\":" + (m_campaign_discount == false ? "false" : "true") + "";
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
