/*
 * Describes one event item. load takes the ID from the caller, looks up name and description text
 * by that ID, and reads a four-byte record: rarity, one skipped byte, then sort order.
 */
using System;

namespace Samurai.App.Common {
	/// <summary>
	/// イベントアイテムデータ.
	/// </summary>
	public class cEventItemData : iItemData
	{
		public static int Count = 101;

		#region フィールド
		private eEventItem			m_ID;		// イベントアイテムID.
		private String				m_Name;		// 名前.
		private String				m_Flavor;	// 説明.
		private eRare				m_Rare;		// レア度.
		private UInt16				m_SortNo;	// 並び順.
		#endregion

		#region プロパティ
		protected override String IDtoString { get { return ""+ID; } }
		/// <summary>
		/// IDs are grouped in tens for the bundle name, so ID 42 gives "No040".
		/// </summary>
		protected override String AssetBundleName { get{ return String.Format("No{0:000}", (int)ID / 10 * 10 ); } }
		protected override String ThumbAssetBundleName { get{ return String.Format("No{0:000}", (int)ID / ThumbFrac * ThumbFrac ); } }
		public override int ThumbFrac { get { return 100; } }
		public override int IDtoIntThumb { get { return (int)ID; } }
		public override int category { get { return (int)eItemCategory.Event; } }
		public override int IDMaxThumb { get { return Count; } }

		public eEventItem ID { get { return this.m_ID; } }
		public String Name { get { return this.m_Name; } }
		public String Flavor { get { return this.m_Flavor; } }
		public eRare Rare { get { return this.m_Rare; } }
		public override UInt16 SortNo { get { return this.m_SortNo; } }
		#endregion

		public cEventItemData() : base("EventItem") {
		}

		// u8 Rare, u8 pad, u16 SortNo
		public void load(eEventItem id, cBinaryReader reader) {
			this.m_ID		= id;
			this.m_Name		= Text.Get(String.Format("CommonEventItemName{0:000}", (Int32)this.m_ID));
			// Both text keys use the ID padded to three digits, so ID 42 reads
			// "CommonEventItemFlavor042".
			this.m_Flavor	= Text.Get(String.Format("CommonEventItemFlavor{0:000}", (Int32)this.m_ID));
			this.m_Rare		= (eRare)reader.getByte();
			// The padding byte must still be consumed so that SortNo is read from the right
			// offset.
			reader.getByte();
			this.m_SortNo	= reader.getUShort();
		}
	}
}
