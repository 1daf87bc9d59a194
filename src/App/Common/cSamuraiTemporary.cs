using UnityEngine;

namespace Samurai.App.Common {

/// <summary>
/// 侍の一時的な情報(保存しない作業用). cSamurai.Temporary で必要になったときに作られる。
/// </summary>
public class cSamuraiTemporary {

	private cSamurai m_Samurai;

	public cSamuraiTemporary( cSamurai samurai ) {
		m_Samurai = samurai;
	}

	/// <summary>
	/// 持ち主の侍.
	/// </summary>
	public cSamurai Samurai {
		get { return m_Samurai; }
	}
}

}
