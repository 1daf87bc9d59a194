/*
 * Describes the key needed for a quest: which key item, how many, the story, a duration in minutes
 * and flags, all read from binary. The end time is set separately and checked against server time
 * by InService.
 */
using UnityEngine;

namespace Samurai.App.Common {
/// <summary>
/// クエストクリアに必要なカギパラメータ.
/// </summary>
public class cKeyQuestData
{
	private cTime	m_EndTime;		// 終了時間
	private eKeyItem m_Key;			// 消費するキーアイテム
	private int	m_KeyCount;			// 消費するキーの数
	private int	m_Story;			// 対応するストーリー
	private int	m_Minute;			// 有効時間
	private int	m_Flag;				// フラグ情報

	public cKeyQuestData()
	{
	}

	public void load( cBinaryReader reader )
	{
		// Five unsigned shorts in this fixed order; the end time is not part of the record.
		m_Story			= reader.getUShort();
		m_Key			= (eKeyItem)reader.getUShort();
		m_KeyCount		= reader.getUShort();
		m_Minute		= reader.getUShort();
		m_Flag			= reader.getUShort();
	}

	public void setEndTime( string timestr )
	{
		m_EndTime = new cTime( timestr );
	}

	public bool	InService
	{
		get{
			if( m_EndTime == null ) {
				return false;
			}

			// サーバー時間から、終了時間を比較
			cTime checkTime = cGameManager.GetInstance().ParamManager.GameServer.Time;
			// Still in service while compare returns a positive value. Otherwise the end time is
			// cleared, so later calls return false without reading the server time.
			if( checkTime.compare(EndTime) > 0 ) {
				return true;
			}
			m_EndTime = null;
			return false;
		}
	}

	public int	Story
	{
		get{ return m_Story; }
	}
	
	public eKeyItem	Key
	{
		get{ return m_Key; }
	}
	
	public int	KeyCount
	{
		get{ return m_KeyCount; }
	}
	
	public cTime EndTime
	{
		get{ return m_EndTime; }
	    set{ m_EndTime = value; }
	}
	
	public int Minute
	{
		get{ return m_Minute; }
	}
	
	public bool IsTop
	{
		// Bit 0 of the flags: 3 gives true, 2 gives false.
		get{ return ( m_Flag & 1 << 0 ) != 0; }
	}
}

}
