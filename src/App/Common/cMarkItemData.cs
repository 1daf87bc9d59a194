/*
 * Describes one family crest item. load takes the ID, looks up the name with a key built from it,
 * and reads the linked kunoichi ID as one byte. It then reads three more bytes and discards them,
 * which keeps the stream aligned. Both asset bundle names come from the kunoichi ID, not the
 * crest's own ID.
 */
using System;

namespace Samurai.App.Common {
	/// <summary>
	/// 家紋アイテムデータ.
	/// </summary>
	public class cMarkItemData : iItemData {
		public static int Count = 10;

		#region フィールド
		private eMarkItem		m_ID = new eMarkItem();		// 家紋アイテムID.
		private String			m_Name;						// 家紋アイテム名.
		private eKunoichi		m_Kunoichi;					// 家紋に対応するくノ一ID. 
		#endregion
		#region プロパティ
		protected override String IDtoString { get { return m_Kunoichi.ToString(); } }
		
		/// <summary>
		/// Rounds the kunoichi ID down to a multiple of ten, so kunoichi 37 maps to bundle No030.
		/// The thumbnail name uses ThumbFrac, also 10, and gives the same result.
		/// </summary>
		protected override String AssetBundleName { get{ return String.Format("No{0:000}", (int)m_Kunoichi / 10 * 10 ); } }
		protected override String ThumbAssetBundleName { get{ return String.Format("No{0:000}", (int)m_Kunoichi / ThumbFrac * ThumbFrac ); } }
		public override int ThumbFrac { get { return 10; } }
		public override int IDtoIntThumb { get { return (int)m_Kunoichi; } }
		public override int category { get { return 9; } }
		public override int IDMaxThumb { get { return Count; } }


		/// <summary>
		/// 家紋アイテムID.
		/// </summary>
		public eMarkItem ID {
			get { return this.m_ID; }
		}
		/// <summary>
		/// 家紋アイテム名.
		/// </summary>
		public String Name {
			get { return this.m_Name; }
		}		
		/// <summary>
		/// 家紋に対応するくノ一ID. 
		/// </summary>
		public eKunoichi Kunoichi {
			get { return this.m_Kunoichi; }
		}

		#endregion

		public cMarkItemData() : base("Kamon") {
		}

		public void load(eMarkItem id, cBinaryReader reader) {
			this.m_ID		= id;
			this.m_Name		= Text.Get(String.Format("CommonMarkItemName{0:000}", (Int32)this.m_ID));
			this.m_Kunoichi	= (eKunoichi)reader.getByte();
			// These three reads are discarded but must stay so that the next record starts at the
			// right byte.
			reader.getByte();	// 対応レリーフ.
			reader.getByte();	// 対応ソング.
			reader.getByte();	// 対応エッフェクト.
		}
	}
}
