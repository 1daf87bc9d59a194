/*
 * Describes one mobile (tool) item. load fills the fields from a binary record and looks up the
 * name and flavor text by ID. It also records the item's battle command in a table shared by all
 * instances, so getMobileItemFromCommandAction only finds items whose load has already run. The ID
 * also gives the asset bundle and thumbnail bundle names.
 */
using System;
using System.Collections.Generic;

namespace Samurai.App.Common {
	/// <summary>
	/// 道具アイテムデータ.
	/// </summary>
	public class cMobileItemData : iItemData
	{
		public static int Count = 101;

		/// <summary>
		/// 戦闘で使うコマンドから道具を引く表. load で埋まる.
		/// </summary>
		private static Dictionary<eCommandAction, eMobileItem> m_CommandActionTable = new Dictionary<eCommandAction, eMobileItem>();

		#region フィールド
		private eMobileItem				m_ID;			// 道具ID.
		private String					m_Name;			// 名前.
		private String					m_Flavor;		// 説明.
		private eRare					m_Rare;			// レア度.
		private Byte					m_Eval;			// 評価.
		private UInt32					m_Flag;			// パーミッション.
		private Int32					m_Price;		// 買値.
		private UInt16					m_SortNo;		// 並び順.
		private eMobileItemEffect		m_Effect;		// 効果.
		private eMobileItemEffectRange	m_Range;		// 効果範囲.
		private eCommandAction			m_CommandAction;	// 戦闘で使うコマンド.
		private Int32					m_MobileMax;	// 編成可能数.
		private cCompositeMaterials		m_Materials = new cCompositeMaterials();	// 製造素材.
		#endregion

		#region プロパティ
		protected override String IDtoString { get { return ""+ID; } }
		/// <summary>
		/// Each bundle groups ten IDs: ID 57 gives "No050" and ID 123 gives "No120".
		/// </summary>
		protected override String AssetBundleName { get{ return String.Format("No{0:000}", (int)ID / 10 * 10 ); } }
		/// <summary>
		/// Thumbnail bundles group by ThumbFrac, which is 100: ID 57 gives "No000" and ID 123 gives
		/// "No100".
		/// </summary>
		protected override String ThumbAssetBundleName { get{ return String.Format("No{0:000}", (int)ID / ThumbFrac * ThumbFrac ); } }
		public override int ThumbFrac { get { return 100; } }
		public override int IDtoIntThumb { get { return (int)ID; } }
		public override int category { get { return (int)eItemCategory.Mobile; } }
		public override int IDMaxThumb { get { return Count; } }

		public eMobileItem ID { get { return this.m_ID; } }
		public String Name { get { return this.m_Name; } }
		public String Flavor { get { return this.m_Flavor; } }
		public eRare Rare { get { return this.m_Rare; } }
		public Byte Eval { get { return this.m_Eval; } }
		public UInt32 Flag { get { return this.m_Flag; } }
		public Int32 Price { get { return this.m_Price; } }
		public override UInt16 SortNo { get { return this.m_SortNo; } }
		public eMobileItemEffect Effect { get { return this.m_Effect; } }
		public eMobileItemEffectRange Range { get { return this.m_Range; } }
		public Int32 MobileMax { get { return this.m_MobileMax; } }
		public cCompositeMaterials Materials { get { return this.m_Materials; } }
		#endregion

		public cMobileItemData() : base("MobileItem") {
		}

		/// <summary>
		/// パーミッションフラグチェック.
		/// </summary>
		public Boolean getPermission(eItemPermission id) {
			// Each permission is one bit, indexed by the enum value. For example, a value of 3
			// tests bit 3 (mask 8) of the flag.
			return ((this.m_Flag & (1 << (int)id)) != 0);
		}

		/// <summary>
		/// 戦闘で使うコマンド.
		/// </summary>
		public eCommandAction getCommandAction() {
			return this.m_CommandAction;
		}

		/// <summary>
		/// コマンドから道具を取得. 無ければ None.
		/// </summary>
		public static eMobileItem getMobileItemFromCommandAction(eCommandAction action) {
			eMobileItem id;
			if (m_CommandActionTable.TryGetValue(action, out id)) {
				return id;
			}
			return eMobileItem.None;
		}

		// u8 Rare, u8 Eval, u16 Flag, i32 Price, u16 SortNo, u16 Effect, u16 Range, u16 CommandAction, u8 MobileMax, materials (12)
		public void load(eMobileItem id, cBinaryReader reader) {
			this.m_ID		= id;
			// Name and flavor come from the text table under a three-digit key; for example, ID 7
			// reads CommonMobileItemName007. Only the fields after these two come from the stream.
			this.m_Name		= Text.Get(String.Format("CommonMobileItemName{0:000}", (Int32)this.m_ID));
			this.m_Flavor	= Text.Get(String.Format("CommonMobileItemFlavor{0:000}", (Int32)this.m_ID));
			this.m_Rare		= (eRare)reader.getByte();
			this.m_Eval		= reader.getByte();
			this.m_Flag		= reader.getUShort();
			this.m_Price	= reader.getInt();
			this.m_SortNo	= reader.getUShort();
			this.m_Effect	= (eMobileItemEffect)reader.getUShort();
			this.m_Range	= (eMobileItemEffectRange)reader.getUShort();
			this.m_CommandAction = (eCommandAction)reader.getUShort();
			this.m_MobileMax = reader.getByte();
			// The materials are read after the fixed fields, in the order the header comment gives
			// for the record.
			this.m_Materials.load(reader);
			// Items with no command are not registered. If two items share a command, the item
			// loaded later replaces the earlier entry.
			if (this.m_CommandAction != eCommandAction.None) {
				m_CommandActionTable[this.m_CommandAction] = id;
			}
		}
	}
}
