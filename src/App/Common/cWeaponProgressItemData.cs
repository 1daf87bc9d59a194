/*
 * Holds one weapon progress item's data, read by load from a binary stream in a fixed order:
 * rarity, evaluation, flags, price and then sort number, with the name taken from the text table
 * by ID. Asset bundles are shared by blocks of ten IDs and thumbnail bundles by blocks of one
 * hundred IDs.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    /// <summary>
    /// 能力強化パーツデータ
    /// </summary>
    public class cWeaponProgressItemData : iItemData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public cWeaponProgressItemData()
          : base("WeaponProgressItem")
        {
        }

        //---------------------
        // パブリック
        //---------------------

        /// <summary>
        /// 合計数
        /// </summary>
        public static int Count = (int)eWeaponProgressItem.End;

        //---------------------
        // プライベート
        //---------------------
        private eWeaponProgressItem m_ID;
        private string m_Name;
        private eRare m_Rare;
        private byte m_Eval;
        private int m_Price;
        private uint m_Flag;
        private ushort m_SortNo;

        protected override string IDtoString { get { return ID.ToString(); } }
        /// <summary>
        /// Integer division groups IDs; ID 123 gives 123 / 10 * 10 = 120, so "No120", while the
        /// thumbnail bundle uses 123 / 100 * 100 = 100, so "No100".
        /// </summary>
        protected override string AssetBundleName { get { return string.Format("No{0:000}", (int)m_ID / 10 * 10); } }
        protected override string ThumbAssetBundleName { get { return string.Format("No{0:000}", (int)m_ID / 100 * 100); } }

        /// <summary>
        /// サムネイル用にID取得 図鑑などでソートする場合競合が起きないように100足しておく
        /// </summary>
        public override int ThumbFrac { get { return 100; } }
        public override int IDtoIntThumb { get { return (int)m_ID; } }
        public override int category { get { return (int)ePictureBookMenuContents.WeaponProgressItem; } }
        public override int IDMaxThumb { get { return Count; } }

        /// <summary>
        /// ID
        /// </summary>
        public eWeaponProgressItem ID { get { return m_ID; } }

        /// <summary>
        /// 名前
        /// </summary>
        public string Name { get { return m_Name; } }

        /// <summary>
        /// レアリティ
        /// </summary>
        public eRare Rare { get { return m_Rare; } }

        /// <summary>
        /// 評価点
        /// </summary>
        public byte Eval { get { return m_Eval; } }

        /// <summary>
        /// 代金
        /// </summary>
        public int Price { get { return m_Price; } }

        /// <summary>
        /// フラグ群１
        /// </summary>
        public uint Flag { get { return m_Flag; } }

        public override ushort SortNo { get { return m_SortNo; } }

        /// <summary>
        /// Tests bit number id of the flags; since m_Flag is loaded from a ushort, any id of 16 or
        /// more returns false.
        /// </summary>
        private bool getPermission(eItemPermission id)
        {
            return (((ulong)m_Flag & ((ulong)1 << (int)id)) != 0);
        }

        public void load(eWeaponProgressItem id, cBinaryReader reader)
        {
            m_ID = id;

            // Name key uses a three-digit ID, so ID 5 gives "CommonWPItemName005"; nothing is read
            // from the stream here.
            m_Name = Text.Get(string.Format("CommonWPItemName{0:000}", (int)m_ID));
                        
            m_Rare = (eRare)reader.getByte();
            m_Eval = reader.getByte();

            // Only 16 bits of flags are stored, widened into the uint field.
            m_Flag = reader.getUShort();

            m_Price = reader.getInt();

            m_SortNo = reader.getUShort();
        }

    }
}
