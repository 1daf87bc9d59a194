/*
 * Describes one material item read from a binary stream. The name is looked up as text by ID, and
 * asset bundle names are grouped from the ID. load reads rarity and evaluation as bytes, the flag
 * word as an unsigned short, the price as an int and the sort number as an unsigned short, in that
 * order. getPermission tests single bits of that flag word.
 */
using System;

namespace Samurai.App.Common {
	/// <summary>
	/// 素材アイテムデータ.
	/// </summary>
	public class cMaterialItemData : iItemData
	{
		public static int Count = 501;

		#region フィールド
		private eMaterialItem		m_ID;		// 素材アイテムID.
		private String				m_Name;		// 素材アイテム名.
		private eRare				m_Rare;		// レア度.
		private Byte				m_Eval;		//　評価.
		private Int32				m_Price;	// 買値.
		private UInt32				m_Flag;		// 製造可能不可.
		private UInt16				m_SortNo;	//　並び順.
		#endregion
		#region プロパティ
		protected override String IDtoString { get { return ""+ID; } }
		/// <summary>
		/// Main bundles group IDs by tens and thumbnails group them by ThumbFrac, which is 100: ID
		/// 257 gives No250 and thumbnail No200.
		/// </summary>
		protected override String AssetBundleName { get{ return String.Format("No{0:000}", (int)ID / 10 * 10 ); } }
		protected override String ThumbAssetBundleName { get{ return String.Format("No{0:000}", (int)ID / ThumbFrac * ThumbFrac ); } }
		public override int ThumbFrac { get { return 100; } }
		public override int IDtoIntThumb { get { return (int)ID; } }
		public override int category { get { return 4; } }
		public override int IDMaxThumb { get { return Count; } }
		
		/// <summary>
		/// 素材アイテムID.
		/// </summary>
		public eMaterialItem ID {
			get { return this.m_ID; }
		}
		/// <summary>
		/// 素材アイテム名.
		/// </summary>
		public String Name {
			get { return this.m_Name; }
		}		
		/// <summary>
		/// レア度.
		/// </summary>
		public eRare Rare {
			get { return this.m_Rare; }
		}		
		/// <summary>
		///　評価.
		/// </summary>
		public Byte Eval {
			get { return this.m_Eval; }
		}		
		/// <summary>
		/// 買値.
		/// </summary>
		public Int32 Price {
			get { return this.m_Price; }
		}		
		/// <summary>
		/// 製造可能不可.
		/// </summary>
		public UInt32 Flag {
			get { return this.m_Flag; }
		}		
		/// <summary>
		///　並び順.
		/// </summary>
		public override UInt16 SortNo {
			get { return this.m_SortNo; }
		}		

		#endregion
		public cMaterialItemData() : base("MaterialItem") {
		}
		/// <summary>
		/// パーミッションフラグチェック.
		/// </summary>
		/// <param name="id">対象ビット.</param>
		private Boolean getPermission(eItemPermission id) {
			// Tests one bit chosen by the enum value, so permission value 3 checks mask 8.
			return ((this.m_Flag & (1 << (int)id)) != 0);
		}

		public void load(eMaterialItem id, cBinaryReader reader) {
			this.m_ID		= id;
			// The name key is the ID padded to three digits and consumes no stream bytes.
			this.m_Name		= Text.Get(String.Format("CommonMaterialItemName{0:000}", (Int32)this.m_ID));
			this.m_Rare		= (eRare)reader.getByte();
			this.m_Eval		= reader.getByte();
			// The flag is read as 16 bits into a 32-bit field, so only the low 16 bits can be set
			// by load.
			this.m_Flag		= reader.getUShort();
			this.m_Price	= reader.getInt();
			this.m_SortNo	= reader.getUShort();
		}
	}
}
