using UnityEngine;


namespace Samurai.App.Common
{
    /// <summary>
    /// スキップチケットですよ.
    /// </summary>
    public class cSkipTicketData : iItemData
    {
        /// <summary>
        /// スキップチケットの総数を定義する.
        /// </summary>
        public static int Count = 11;

        /// <summary>
        /// Filled once by load; Name and Flavor stay null until then.
        /// </summary>
        private eSkipTicket m_ID;                            // ID.
        private string      m_Name   = null;                 // 名称.
        private eRare       m_Rare;                          // レア度.
        private int         m_Price;                         // 売値.
        private string      m_Flavor = null;                 // 説明文.

        /// <summary>
        /// IDを取得。
        /// </summary>
        public eSkipTicket ID { get { return m_ID; } }
        /// <summary>
        /// 名称を取得.
        /// </summary>
        public string Name { get { return m_Name; } }
        /// <summary>
        /// 説明文を取得.
        /// </summary>
        public string Flavor { get { return m_Flavor; } }
        /// <summary>
        /// レア度を取得.
        /// </summary>
        public eRare Rare { get { return m_Rare; } }
        /// <summary>
        /// 売値を取得.
        /// </summary>
        public int Price { get { return m_Price; } }

        // Id を string に変換.
        /// <summary>
        /// 変換.
        /// </summary>
        protected override string IDtoString { get { return m_ID.ToString(); } }

        /// <summary>
        /// バンドル名は「Noxxx」で、IDを10単位でまとめる。
        /// </summary>
        protected override string AssetBundleName { get { return string.Format("No{0:000}", (int)ID / 10 * 10); } }

        /// <summary>
        /// サムネイルバンドル名へアクセスします.
        /// </summary>
        protected override string ThumbAssetBundleName { get { return string.Format("No{0:000}", (int)ID / ThumbFrac * ThumbFrac); } }

        // ここからThumb処理について記載.
        /// <summary>
        /// 単位を返却
        /// </summary>
        public override int ThumbFrac { get { return 100; } }

        /// <summary>
        /// サムネイル用のIDに、ゲーム上のIDをそのまま変換して取得.
        /// </summary>
        public override int IDtoIntThumb { get { return (int)ID; } }

        /// <summary>
        /// カテゴリを取得.
        /// </summary>
        public override int category{get{ return 27; }}

        /// <summary>
        /// サムネイル用のIDMAXを取得.
        /// </summary>
        public override int IDMaxThumb { get { return cSkipTicketData.Count; } }

        /// <summary>
        /// インスタンスを初期化します.
        /// </summary>
        public cSkipTicketData() :
            base("SkipTicket")
        {
        }

        /// <summary>
        /// 情報を読み込む.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="reader">Reader interface.</param>
        public void load(eSkipTicket id, cBinaryReader reader)
        {
            m_ID = id;

            // Name and text come from the text table by zero-padded ID, e.g. ID 7 gives
            // "CommonSkipTicketName007"; only rarity and price come from the stream.
            m_Name = Text.Get(string.Format("CommonSkipTicketName{0:000}", (int)m_ID));
            m_Flavor = Text.Get(string.Format("CommonSkipTicketFlavor{0:000}", (int)m_ID));

            // Rarity is one byte and price a 4-byte int, read in that order.
            m_Rare = (eRare)reader.getByte();
            m_Price = reader.getInt();
        }
    }
}
