using UnityEngine;

namespace Samurai.App.Common {

/// <summary>
/// 機能の解放期間(マスタの Management 表、eModuleRelease ごとに1件).
/// 並び: ushort 開始年, byte 月, 日, 時, 分, ushort 終了年, byte 月, 日, 時, 分。
/// 年が 0 の端は期限なし(開始 0 なら最初から、終了 0 ならずっと)。
/// </summary>
public class cModuleRelease {

	private eModuleRelease m_ID;
	private cTime m_StartTime = null;
	private cTime m_EndTime = null;

	public eModuleRelease ID {
		get { return m_ID; }
	}

	/// <summary>
	/// いま解放されているか.
	/// </summary>
	public bool InService {
		get {
			cTime now = cGameManager.GetInstance().ParamManager.GameServer.Time;
			// compare は now が相手より前なら正
			if( m_StartTime != null && now.compare( m_StartTime ) > 0 ) {
				return false;
			}
			if( m_EndTime != null && now.compare( m_EndTime ) <= 0 ) {
				return false;
			}
			return true;
		}
	}

	public void load( eModuleRelease id, cBinaryReader reader ) {
		m_ID = id;

		int StartYear = reader.getUShort();
		int StartMonth = reader.getByte();
		int StartDay = reader.getByte();
		int StartHour = reader.getByte();
		int StartMinute = reader.getByte();

		int EndYear = reader.getUShort();
		int EndMonth = reader.getByte();
		int EndDay = reader.getByte();
		int EndHour = reader.getByte();
		int EndMinute = reader.getByte();

		m_StartTime = ( StartYear > 0 ) ? new cTime( StartYear, StartMonth, StartDay, StartHour, StartMinute, 0 ) : null;
		m_EndTime = ( EndYear > 0 ) ? new cTime( EndYear, EndMonth, EndDay, EndHour, EndMinute, 0 ) : null;
	}
}

}
