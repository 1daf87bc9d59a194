using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// API レスポンスの基底クラス.
	/// cNetworkRequest が受信した JSON を Dictionary にして Deserialize に渡す.
	/// 各レスポンスは自分の eCode code と Notices を読む.
	/// </summary>
	public abstract class aApiResponse
	{
		/// <summary> お知らせ(ミッション達成, 親密度など). Deserialize が設定する. </summary>
		protected cNoticeParam[] m_Notices = new cNoticeParam[0];

		/// <summary> 読み込みの種別. 0: 通常(リストは省略可), 1: お知らせが省略可. </summary>
		private int m_exOperationType = 0;

		/// <summary> お知らせを返す. </summary>
		public cNoticeParam[] Notices { get { return m_Notices; } }

		/// <summary> 読み込みの種別を取得/設定. </summary>
		public int exOperationType { get { return m_exOperationType; } set { m_exOperationType = value; } }

		/// <summary> デシリアライズ. </summary>
		public abstract void Deserialize(Dictionary<string, object> dict);
	}
}
