/*
 * Holds one in-battle cure item's ID, display name and HP and MP amounts, filled by load. Its name
 * comes from Text.Get with a three-digit ID key, and the two amounts are read as unsigned 16-bit
 * values, HP first and then MP. The overrides derive the item's asset bundle names from the ID.
 */
using Samurai.App.Common;

namespace Samurai.App.Common
{
	/// <summary>
	/// 戦闘中アイテム管理
	/// </summary>
	public class cBattleCureItemData : iItemData
	{
		//----------------------------------------
		// property
		//----------------------------------------
		#region プロパティ
		// ID
		private eBattleCure	m_ID;
		public eBattleCure	ID		{ get { return m_ID; } }
		// 名称
		private string	m_Name;
		public string	Name	{ get { return m_Name; } }
		// 回復量
		private ushort	m_HP;   // Hp
		public int		HP		{ get { return m_HP; } }
		// 回復量
		private ushort	m_MP;   // Mp
		public int      MP      { get { return m_MP; } }
		#endregion


		public cBattleCureItemData() : base( "BattleCure" )
		{
		}

		public void load( eBattleCure id, cBinaryReader reader )
		{
			m_ID = id;

			m_Name	= Text.Get( string.Format( "CommonBattleCureItemName{0:000}", (int)m_ID ) );

			m_HP	= reader.getUShort();
			m_MP	= reader.getUShort();
		}

		protected override string IDtoString { get{ return ID.ToString(); } }
		/// <summary>
		/// The ID is rounded down to a multiple of ten, so ID 23 gives No020; thumbnails round down
		/// by ThumbFrac (100), so ID 23 gives No000.
		/// </summary>
		protected override string AssetBundleName { get { return string.Format( "No{0:000}", (int)ID/10*10 ); } }
		protected override string ThumbAssetBundleName { get { return string.Format( "No{0:000}", (int)ID / ThumbFrac * ThumbFrac ); } }	// サムネイルのAsseetBundle
		public override int ThumbFrac { get { return 100; } }
		public override int IDtoIntThumb { get { return (int)ID; } }
		public override int category { get { return (int)ADVUtility.sItemBoxList.ListKind.BattleCureItem; } }
		public override int IDMaxThumb { get { return Count; } }
		public static int Count = 21;
	}
}
