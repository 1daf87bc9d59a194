/*
 * Holds one parts record: load takes the ID from the caller, builds the name from localized text
 * and reads rarity, element, flag and sort order from the binary reader, while the overridden
 * properties give the item base its bundle names and thumbnail numbering from the ID.
 */
using System;

namespace Samurai.App.Common {
	/// <summary>
	/// 主人公の欠片データ.
	/// </summary>
	public class cSamuraiPartsData : iItemData
	{
		public static int Count = 101;

		#region フィールド
		private eSamuraiParts		m_ID;		// 欠片ID.
		private String				m_Name;		// 名前.
		private eRare				m_Rare;		// レア度.
		private eElement			m_Element;	// 属性.
		private UInt32				m_Flag;		// パーミッション.
		private UInt16				m_SortNo;	// 並び順.
		#endregion

		#region プロパティ
		protected override String IDtoString { get { return ""+ID; } }
		/// <summary>
		/// IDs are grouped by tens, e.g. ID 57 gives 57 / 10 * 10 = 50 and "No050"; the thumbnail
		/// bundle groups by ThumbFrac (100), so 57 gives "No000" and 123 gives "No100".
		/// </summary>
		protected override String AssetBundleName { get{ return String.Format("No{0:000}", (int)ID / 10 * 10 ); } }
		protected override String ThumbAssetBundleName { get{ return String.Format("No{0:000}", (int)ID / ThumbFrac * ThumbFrac ); } }
		public override int ThumbFrac { get { return 100; } }
		public override int IDtoIntThumb { get { return (int)ID; } }
		public override int category { get { return (int)eItemCategory.Parts; } }
		public override int IDMaxThumb { get { return Count; } }

		public eSamuraiParts ID { get { return this.m_ID; } }
		public String Name { get { return this.m_Name; } }
		public eRare Rare { get { return this.m_Rare; } }
		public eElement Element { get { return this.m_Element; } }
		public UInt32 Flag { get { return this.m_Flag; } }
		public override UInt16 SortNo { get { return this.m_SortNo; } }
		#endregion

		public cSamuraiPartsData() : base("SamuraiParts") {
		}

		// u8 Rare, u8 Element, u16 Flag, u16 SortNo
		public void load(eSamuraiParts id, cBinaryReader reader) {
			this.m_ID		= id;
			this.m_Name		= Text.Get(String.Format("CommonSamuraiPartsName{0:000}", (Int32)this.m_ID));
			// Reads must follow record order (byte, byte, ushort, ushort); the flag is read as 16
			// bits and widened into the 32-bit field.
			this.m_Rare		= (eRare)reader.getByte();
			this.m_Element	= (eElement)reader.getByte();
			this.m_Flag		= reader.getUShort();
			this.m_SortNo	= reader.getUShort();
		}
	}
}
