/*
 * Describes an authenticated POST to the quest startmap path on the game server, with a retry
 * count of 1, and returns a cApiQuestStart2Response for the reply. Callers fill id, difficulty,
 * deck, friend, kunoichi and boost before Serialize turns them into the request body.
 * GetQueryString returns null, so none of these values go in the URL.
 */
namespace Samurai.Network
{
    public class cApiQuestStart2Request : aApiRequest
    {
        private static readonly int REQUEST_COUNT = 1;
        private static readonly string API_NAME = "QuestStart2";
        private static readonly string API_PATH = "api/v1/quest/startmap";
        private static readonly eServerType SERVER_TYPE = eServerType.Game;
        private static readonly bool AUTH_CHECK = true;
        private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

        public override int retryCount { get { return REQUEST_COUNT; } }
        public override string apiName { get { return API_NAME; } }
        public override string apiPath { get { return API_PATH; } }
        public override eServerType serverType { get { return SERVER_TYPE; } }
        public override bool authCheck { get { return AUTH_CHECK; } }
        public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

        public override aApiResponse createResponseData()
        {
            return new cApiQuestStart2Response();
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

        /// <summary>
        /// friend, kunoichi and boost are unsigned, so negative values can't be assigned, and like
        /// the other fields they stay 0 until set.
        /// </summary>
        private uint m_friend;

        public uint friend
        {
            set { m_friend = value; }
            get { return m_friend; }
        }

        private uint m_kunoichi;

        public uint kunoichi
        {
            set { m_kunoichi = value; }
            get { return m_kunoichi; }
        }

        private uint m_boost;

        public uint boost
        {
            set { m_boost = value; }
            get { return m_boost; }
        }

        /// <summary>
        /// Writes each field as "name":value in the order id, difficulty, deck, friend, kunoichi,
        /// boost, with no quoting since every value is numeric. For example, id 5, difficulty 1 and
        /// deck 0 start the body with {"id":5,"difficulty":1,"deck":0. The key text comes from the
        /// literals here, not from the property names, so renaming a property leaves the sent key
        /// unchanged but editing a literal changes it.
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
            retStr += "\"friend\":" + m_friend.ToString() + "";
            retStr += ",";
            retStr += "\"kunoichi\":" + m_kunoichi.ToString() + "";
            retStr += ",";
            retStr += "\"boost\":" + m_boost.ToString() + "";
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
