/*
 * Holds the host lookup reply. Deserialize copies the Game, CDN and Banner strings from a parsed
 * dictionary and reads Notices into the inherited m_Notices field; this reply has no code field.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 各サーバーのドメイン取得レスポンス.
	/// </summary>
	public class cApiHostGetResponse : aApiResponse
	{
		private string m_Game;
		public string Game { get { return m_Game; } set { m_Game = value; } }
		private string m_CDN;
		public string CDN { get { return m_CDN; } set { m_CDN = value; } }
		private string m_Banner;
		public string Banner { get { return m_Banner; } set { m_Banner = value; } }

		/// <summary> デシリアライズ </summary>
		public override void Deserialize(Dictionary<string, object> dict)
		{
			m_Game = aParam.GetString(dict, "Game");
			m_CDN = aParam.GetString(dict, "CDN");
			m_Banner = aParam.GetString(dict, "Banner");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(dict, "Notices", true), true);
		}
	}
}
