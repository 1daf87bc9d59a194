/*
 * Describes one craftable equipment item for the item catalogue base class. The caller supplies
 * the ID, and load then reads a fixed binary record into the raw stats. From the same fourteen
 * values it builds a cSamuraiParam, then hands the reader on to the materials list. The field
 * order in load must therefore match the file exactly. Asset bundle and thumbnail names are
 * derived from the ID.
 */
using System;

namespace Samurai.App.Common {
	/// <summary>
	/// 装備アイテム(合成用)データ.
	/// </summary>
	public class cEquipItemData : iItemData
	{
		/// <summary>
		/// Reported as IDMaxThumb. Because it is a static field, any assignment changes it for
		/// every instance.
		/// </summary>
		public static int Count = 1001;

		#region フィールド
		private eEquipItem			m_ID;		// 装備アイテムID.
		private String				m_Name;		// 名前.
		private eRare				m_Rare;		// レア度.
		private Byte				m_Eval;		// 評価.
		private UInt32				m_Flag;		// パーミッション.
		private Int32				m_Price;	// 買値.
		private UInt16				m_SortNo;	// 並び順.
		private cSamuraiParam		m_Param;	// 能力補正.
		private int					m_HP, m_MP, m_Atk, m_Def, m_MAtk, m_MDef, m_Agi, m_Luck, m_Faith, m_Care;
		private int					m_SpAtk, m_SpDef, m_SpMAtk, m_SpMDef;
		private cCompositeMaterials	m_Materials = new cCompositeMaterials();	// 合成素材.
		#endregion

		#region プロパティ
		protected override String IDtoString { get { return ""+ID; } }
		/// <summary>
		/// IDs are grouped in tens for the bundle name: ID 123 gives "No120" and ID 7 gives
		/// "No000".
		/// </summary>
		protected override String AssetBundleName { get{ return String.Format("No{0:000}", (int)ID / 10 * 10 ); } }
		/// <summary>
		/// Thumbnails are grouped by ThumbFrac, which is 100 here, so ID 123 gives "No100".
		/// </summary>
		protected override String ThumbAssetBundleName { get{ return String.Format("No{0:000}", (int)ID / ThumbFrac * ThumbFrac ); } }
		public override int ThumbFrac { get { return 100; } }
		public override int IDtoIntThumb { get { return (int)ID; } }
		public override int category { get { return (int)eItemCategory.Equip; } }
		public override int IDMaxThumb { get { return Count; } }

		public eEquipItem ID { get { return this.m_ID; } }
		public String Name { get { return this.m_Name; } }
		public eRare Rare { get { return this.m_Rare; } }
		public Byte Eval { get { return this.m_Eval; } }
		public UInt32 Flag { get { return this.m_Flag; } }
		public Int32 Price { get { return this.m_Price; } }
		public override UInt16 SortNo { get { return this.m_SortNo; } }
		public cSamuraiParam Param { get { return this.m_Param; } }
		public int HP { get { return this.m_HP; } }
		public int MP { get { return this.m_MP; } }
		public int Atk { get { return this.m_Atk; } }
		public int Def { get { return this.m_Def; } }
		public int MAtk { get { return this.m_MAtk; } }
		public int MDef { get { return this.m_MDef; } }
		public int Agi { get { return this.m_Agi; } }
		public int Luck { get { return this.m_Luck; } }
		public int Faith { get { return this.m_Faith; } }
		public int Care { get { return this.m_Care; } }
		// 特殊能力は表示の10倍で持つ.
		public int Sp_Atk_Disp { get { return this.m_SpAtk / 10; } }
		public int Sp_Def_Disp { get { return this.m_SpDef / 10; } }
		public int Sp_MAtk_Disp { get { return this.m_SpMAtk / 10; } }
		public int Sp_MDef_Disp { get { return this.m_SpMDef / 10; } }
		public cCompositeMaterials Materials { get { return this.m_Materials; } }
		#endregion

		public cEquipItemData() : base("EquipItem") {
		}

		// u8 Rare, u8 Eval, u16 Flag, i32 Price, u16 SortNo, 14 x i32 param, materials (12)
		public void load(eEquipItem id, cBinaryReader reader) {
			this.m_ID		= id;
			this.m_Name		= Text.Get(String.Format("CommonEquipItemName{0:000}", (Int32)this.m_ID));
			this.m_Rare		= (eRare)reader.getByte();
			this.m_Eval		= reader.getByte();
			// The flag is stored in 16 bits in the file and widened into the 32-bit field, so the
			// upper half is always zero.
			this.m_Flag		= reader.getUShort();
			this.m_Price	= reader.getInt();
			this.m_SortNo	= reader.getUShort();
			this.m_HP		= reader.getInt();
			this.m_MP		= reader.getInt();
			this.m_Atk		= reader.getInt();
			this.m_Def		= reader.getInt();
			this.m_MAtk		= reader.getInt();
			this.m_MDef		= reader.getInt();
			this.m_Agi		= reader.getInt();
			this.m_Luck		= reader.getInt();
			this.m_Faith	= reader.getInt();
			this.m_Care		= reader.getInt();
			this.m_SpAtk	= reader.getInt();
			this.m_SpDef	= reader.getInt();
			this.m_SpMAtk	= reader.getInt();
			this.m_SpMDef	= reader.getInt();
			// Built after all fourteen reads so the params see the values just loaded. The special
			// values are passed at their stored tenfold scale, not the display scale.
			this.m_Param	= new cSamuraiParam(m_HP, m_MP, m_Atk, m_Def, m_MAtk, m_MDef, m_Agi, m_Luck, m_Faith, m_Care, m_SpAtk, m_SpDef, m_SpMAtk, m_SpMDef);
			// Must stay last, because the materials block follows the stats in the record.
			this.m_Materials.load(reader);
		}
	}
}
