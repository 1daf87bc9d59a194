/*
 * Catalogue data for one drill item, read from a binary record and exposed through iItemData so
 * shared code can get its name, sort order and asset bundle names.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// ドリルアイテムデータ.
	/// </summary>
	public class cDrillItemData : Samurai.App.Common.iItemData
	{
		const int THUMP_FRAC_LEN = 100;
		const string SPIRIT_FILE_NAME = "No";

		// メンバ
		private eDrillItem		m_ID;
		private string			m_Name;
		private eRare			m_Rare;
		private byte			m_Eval;
		private int				m_Price;
		/// <summary>
		/// Filled from a ushort in load, so only the low 16 bits can be set.
		/// </summary>
		private uint			m_Flag;
		private ushort			m_SortNo;
		
		public cDrillItemData()
			:base( "DrillItem" )
		{
		}

		public eDrillItem ID
		{
			get {
				return m_ID;
			}
		}
		
		public string Name
		{
			get {
				return m_Name;
			}
		}
		
		public eRare Rare
		{
			get {
				return m_Rare;
			}
		}
		
		public byte Eval
		{
			get {
				return m_Eval;
			}
		}
		
		public int Price
		{
			get {
				return m_Price;
			}
		}
		
		public uint Flag
		{
			get {
				return m_Flag;
			}

		}

		public override ushort SortNo 
		{
			get {
				return m_SortNo;
			}
		}

		private bool getPermission( eItemPermission id )
		{
			// Tests bit number id of the flag; id 3 checks mask 8.
			return ( ( m_Flag & ( 1 << (int)id ) ) != 0 );
		}

		public void load( eDrillItem id, cBinaryReader reader )
		{
			// The name comes from the text table under a key with a three-digit id, so 7 gives
			// CommonDrillItemName007.
			m_ID = id;
			
			// 名前.
			m_Name = Text.Get( "CommonDrillItemName" + string.Format( "{0:000}", (int)m_ID ) );
			// Fields are read in a fixed order: rarity byte, evaluation byte, flag ushort, price
			// int and sort number ushort. Two more bytes are then read and discarded so the reader
			// ends at the record's end.
			m_Rare = (eRare)reader.getByte();
			// 評価.
			m_Eval = (byte)reader.getByte();
			// フラグ
			m_Flag = reader.getUShort();
			
			// 買値.
			m_Price = reader.getInt();
			m_SortNo = reader.getUShort();

			// 仕掛け予定.
			reader.getByte();
			reader.getByte();
		}

		protected override string IDtoString
		{
			get { 
				return m_ID.ToString();
			}
		}
		
		protected override string AssetBundleName
		{
			get { 
				// Groups IDs by tens, so ID 37 uses bundle No030.
				return SPIRIT_FILE_NAME + ((int)ID/10*10).ToString("000"); 
			}
		}

		protected override string ThumbAssetBundleName {
			get { 
				// Groups by ThumbFrac, which is 100, so IDs 0 to 99 share No000.
				return SPIRIT_FILE_NAME + ((int)ID/ThumbFrac*ThumbFrac).ToString("000"); 
			}
		}

		public override int ThumbFrac {
			get { 
				return THUMP_FRAC_LEN; 
			}
		}

		public override int IDtoIntThumb {
			get { 
				return (int)ID; 
			}
		}

		public override int category {
			get { 
				return 23; 
			}
		}

		public override int IDMaxThumb {
			get { 
				return Count; 
			}
		}

		/// <summary>
		/// Also returned as IDMaxThumb, so changing it changes the thumbnail ID range reported
		/// through iItemData.
		/// </summary>
		public static int Count = 51;

	}
}
