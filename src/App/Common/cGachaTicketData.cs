/// <summary>
/// ガチャチケットのデータ.
/// </summary>
using System;

namespace Samurai.App.Common
{
	/// <summary>
	/// Item data for one gacha ticket. load stores the ID, looks up the name by a text key built
	/// from the ID as three digits, and reads a rarity byte followed by three bytes it discards.
	/// Asset bundle names round the ID down: to tens for the main bundle and to ThumbFrac (100) for
	/// thumbnails. For example, ID 157 gives No150 and the thumbnail No100.
	/// </summary>
	public class cGachaTicketData : iItemData
	{
		public cGachaTicketData() : base("GachaTicket") { }

		/// <summary>
		/// Reported as the thumbnail ID maximum through IDMaxThumb.
		/// </summary>
		public static Int32 Count = 201;

		private eGachaTicket m_ID;
		private string m_Name;
		private eRare m_Rare;

		/// <summary>
		/// ID.
		/// </summary>
		protected override string IDtoString
		{
			get
			{
				return m_ID.ToString();
			}
		}

		/// <summary>
		/// アセットバンドル名.
		/// </summary>
		protected override string AssetBundleName
		{
			get
			{
				return string.Format("No{0:000}", ((int)m_ID / 10) * 10);
			}
		}

		/// <summary>
		/// アセットバンドル名（サムネイル）.
		/// </summary>
		protected override string ThumbAssetBundleName
		{
			get
			{
				return string.Format("No{0:000}", ((int)m_ID / ThumbFrac) * ThumbFrac);
			}
		}

		public override int ThumbFrac
		{
			get
			{
				return 100;
			}
		}

		/// <summary>
		/// ID.
		/// </summary>
		public override int IDtoIntThumb
		{
			get
			{
				return (int)m_ID;
			}
		}

		/// <summary>
		/// 分類.
		/// </summary>
		public override int category
		{
			get
			{
				return (int)eItemCategory.GachaTicket;
			}
		}

		/// <summary>
		/// ID最大値.
		/// </summary>
		public override int IDMaxThumb
		{
			get
			{
				return Count;
			}
		}
		public eGachaTicket ID
		{
			get
			{
				return this.m_ID;
			}
		}
		public string Name
		{
			get
			{
				return this.m_Name;
			}
		}
		public eRare Rare
		{
			get
			{
				return this.m_Rare;
			}
		}
		public void load(eGachaTicket id, cBinaryReader reader)
		{
			this.m_ID = id;
			this.m_Name = Text.Get(string.Format("CommonGachaTicketName{0:000}", (int)this.m_ID));
			this.m_Rare = (eRare)reader.getByte();
			// The three bytes after the rarity are read only to advance past them, so the record
			// takes four bytes.
			byte t_dmy = reader.getByte();
			t_dmy = reader.getByte();
			t_dmy = reader.getByte();
		}
	}
}
