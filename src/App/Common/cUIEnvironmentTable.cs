using System.Collections.Generic;

namespace Samurai.App.Common
{
	/// <summary>
	/// 画面ごとの環境 (ライト, 輪郭など) テーブル.
	/// Param/UIEnvironment: int N, N x { u16 eUIEnvironment, cUIEnvironment.load(reader) }.
	/// </summary>
	public class cUIEnvironmentTable
	{
		private Dictionary<eUIEnvironment, cUIEnvironment> m_Data = new Dictionary<eUIEnvironment, cUIEnvironment>();

		public cUIEnvironmentTable()
		{
		}

		public void load(cBinaryReader reader)
		{
			m_Data.Clear();
			int num = reader.getInt();
			for (int i = 0; i < num; i++)
			{
				eUIEnvironment key = (eUIEnvironment)reader.getUShort();
				cUIEnvironment env = new cUIEnvironment();
				env.load(reader);
				m_Data[key] = env;
			}
		}

		/// <summary>
		/// 環境を取得. 無ければ null.
		/// </summary>
		public cUIEnvironment get(eUIEnvironment key)
		{
			cUIEnvironment env;
			m_Data.TryGetValue(key, out env);
			return env;
		}
	}
}
