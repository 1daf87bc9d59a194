/*
 * Describes one boost item from master data. load reads its numeric fields from a binary reader
 * and fetches name and flavor text by formatted ID keys. The overrides give the iItemData base its
 * asset bundle names, thumbnail grouping and ID count.
 */
namespace Samurai.App.Common
{
	/// <summary>
	/// 強化アイテム
	/// </summary>
	public class cBoostItemData : iItemData
	{
		private eBoostItem					m_ID;
		private string						m_Name;
		private eRare						m_Rare;
		private byte						m_Eval;
		private eBoostItemEffect			m_Effect;
		private uint						m_Flag;
		private string						m_Flavor;
		private ushort						m_SortNo;
		private ushort						m_Param;

		public static int Count = 31;

		public cBoostItemData()
			: base( "BoostItem" )
		{ }

		public eBoostItem		ID			{ get{ return this.m_ID; } }
		public string			Name		{ get{ return this.m_Name; } }
		public eRare			Rare		{ get{ return this.m_Rare; } }
		public byte				Eval		{ get{ return this.m_Eval; } }
		public eBoostItemEffect	Effect		{ get{ return this.m_Effect; } }
		public uint				Flag		{ get{ return this.m_Flag; } }
		public string			Flavor		{ get{ return this.m_Flavor; } }
		public override ushort	SortNo		{ get{ return this.m_SortNo; } }
		public int				Param		{ get{ return this.m_Param; } }

        protected override string IDtoString { get { return this.ID.ToString(); } }
        /// <summary>
        /// Groups IDs by tens, so ID 57 gives "No050".
        /// </summary>
        protected override string AssetBundleName { get { return string.Format("No{0:000}", (int)this.ID / 10 * 10); } }
        protected override string ThumbAssetBundleName {
			get {
				// Groups IDs by ThumbFrac (100), so ID 57 gives "No000" and ID 123 gives "No100".
				return string.Format( "No{0:000}", (int)this.ID / (int)this.ThumbFrac * (int)this.ThumbFrac );
			}
		}
		public override int		ThumbFrac	{
			get{
				return 100;
			}
		}
		public override int IDtoIntThumb{
			get
            {
				return (int)this.ID;
			}
		}
		public override int category{ get{ return 1; } }
		public override int IDMaxThumb{ get{ return cBoostItemData.Count; } }

		// 指定の権限を持っているか
		private bool getPermission( eItemPermission id )
		{
			// Tests bit number id of the flag word; for example, id 3 checks mask 0x08.
			if( ((ulong)this.m_Flag & ( 0x01UL << (int)id )) == 0 ){ return false; }
			return true;
		}

		public void load( eBoostItem id, cBinaryReader reader )
		{
			this.m_ID = id;
			// Name and flavor come from text keys rather than the reader; for example, ID 7 uses
			// "CommonBoostItemName007".
			this.m_Name = Text.Get( string.Format("CommonBoostItemName{0:000}", (int)this.m_ID) );
			// The reader order is rare and eval (bytes), effect (ushort), flag (uint), then sort
			// number and param (ushorts), and it must match the data layout.
			this.m_Rare = (eRare)reader.getByte();
			this.m_Eval = reader.getByte();
			this.m_Effect = (eBoostItemEffect)reader.getUShort();
			this.m_Flag = reader.getUInt();
			this.m_SortNo = reader.getUShort();
			this.m_Param = reader.getUShort();
			this.m_Flavor = Text.Get( string.Format("CommonBoostItemFlavor{0:000}", (int)this.m_ID) );
		}
	}
}
