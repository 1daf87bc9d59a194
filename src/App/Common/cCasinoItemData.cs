/*
 * Describes one casino item for the iItemData base, which gets its asset bundle names, thumbnail
 * grouping and ID count from these overrides; load takes only the ID and reads nothing from the
 * reader.
 */
namespace Samurai.App.Common
{
	/// <summary>
	/// カジノアイテム
	/// </summary>
	public class cCasinoItemData : iItemData
	{
		public static int Count = 3;
		private eCasinoItem					m_ID;
		private string						m_Name;

		public cCasinoItemData() : base( "CasinoItem" )
		{
		}

        protected override string IDtoString { get { return this.ID.ToString(); } }
        /// <summary>
        /// Bundles group IDs by tens and thumbnails by hundreds, so ID 2 gives "No000" for both.
        /// </summary>
        protected override string AssetBundleName { get { return string.Format("No{0:000}", (int)this.ID / 10 * 10); } }
        protected override string ThumbAssetBundleName {
			get {
				return string.Format( "No{0:000}", (int)this.ID / (int)this.ThumbFrac * (int)this.ThumbFrac );
			}
		}
		public override int ThumbFrac{
			get{
				return 100;
			}
		}
		public override int IDtoIntThumb{
			get{
				return (int)this.ID;
			}
		}
		public override int category{ get{ return 8; } }
		public override int IDMaxThumb{ get{ return cCasinoItemData.Count; } }

		public eCasinoItem		ID		{ get{ return this.m_ID; } }
		public string			Name	{ get{ return this.m_Name; } }

		public void load( eCasinoItem id, cBinaryReader reader )
		{
			this.m_ID = id;
			this.m_Name = null;	// 不要
		}
	}
}
