/*
 * Holds one battle status's master-data row, filled once by load from a binary reader and
 * read-only afterwards through its properties; cBattleStatus fetches it through the param manager
 * for trend and type.
 */
namespace Samurai.App.Common
{
	/// <summary>
	/// バトルステータス
	/// </summary>
	public class cBattleStatusData
	{
		// バトルステータスマスタデータ
		private eBattleStatus				m_ID;
		private string						m_Name;
		private eBattleStatusIcon			m_BattleStatusIcon;
		private eStatusTrend				m_StatusTrend;
		private eBattleStatusType			m_StatusType;
		private bool						m_ResistClear;

		public cBattleStatusData() : base(){}



		//------------------------------------------------------------------------
		// プロパティ
		//------------------------------------------------------------------------
		public eBattleStatus				ID					{ get{ return this.m_ID; }}
		public string						Name				{ get{ return this.m_Name; }}
		public eBattleStatusIcon			Icon				{ get{ return this.m_BattleStatusIcon; }}
		public eStatusTrend					StatusTrend			{ get{ return this.m_StatusTrend; }}
		public eBattleStatusType			BattleStatusType	{ get{ return this.m_StatusType; }}
		public bool							ResistClear			{ get{ return this.m_ResistClear; }}

		//------------------------------------------------------------------------
		// メソッド
		//------------------------------------------------------------------------

		// 読み込み
		public void load( eBattleStatus id, cBinaryReader reader )
		{
			this.m_ID				= id;
			// Fields are read in this fixed order: a name of length 32, a ushort icon, then one
			// byte each for trend, type and resist-clear. Changing the order misaligns every later
			// field.
			this.m_Name				= reader.getString( 32 );
			this.m_BattleStatusIcon	= (eBattleStatusIcon)reader.getUShort();
			this.m_StatusTrend		= (eStatusTrend)reader.getByte();
			this.m_StatusType		= (eBattleStatusType)reader.getByte();
			// Only a byte of exactly 1 counts as true; 0 and any other value give false.
			this.m_ResistClear		= (reader.getByte() == 1);
		}
	}
}
