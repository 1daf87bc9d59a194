/*
 * Inspector-set debug choices for the weapon gacha demo, each readable through a getter. They
 * cover draw count, starting stone colour, process expectation, onimusume level, granted item
 * rarity and whether the item is new. Every enum has a None member whose comment reads
 * unspecified.
 */
using UnityEngine;

namespace Galnovo.Demo.SceneWeaponGacha
{
    /// <summary>
    /// ＤＥＢＵＢ情報.
    /// </summary>
    public class cDebug : Samurai.aMb
    {
        /// <summary>
        /// 何連ガチャかを切り替え.
        /// </summary>
        public enum eGachaType
        {
            /// <summary>
            /// Values equal the draw count, so casting to int gives 1 or 10; None is 11, one past
            /// Multi.
            /// </summary>
            Single = 1,     // 単発.
            Multi = 10,     // 10連.
            None = 11,      // 指定無し.
        }

        /// <summary>
        /// 期待度.
        /// </summary>
        public enum eExpection
        {
            /// <summary>
            /// Low to High are 0 to 2, and None is 3.
            /// </summary>
            Low,        // 低.
            Middle,     // 中.
            High,       // 高.
            None,       // 指定無し.
        }

        /// <summary>
        /// 鬼娘の出現度.
        /// </summary>
        public enum eOniMusume
        {
            /// <summary>
            /// Nothing (0) is a real choice, marked no guarantee, distinct from None (4), which is
            /// unspecified.
            /// </summary>
            Nothing,        // 確定なし.
            Low,            // 低.
            Middle,         // 中.
            High,           // 高.
            None,           // 指定無し.
        }

        /// <summary>
        /// 石色.
        /// </summary>
        public enum eStone
        {
            /// <summary>
            /// Four colours take 0 to 3, and None is 4.
            /// </summary>
            Black,      // 黒.
            Blue,       // 青.
            Yellow,     // 黄.
            Red,        // 赤.
            None,       // 指定無し.
        }

        /// <summary>
        /// 付与アイテムの『レア度』.
        /// </summary>
        public enum eRare
        {
            /// <summary>
            /// Five rarities take 0 to 4, and None is 5, one more level than eStone has colours.
            /// </summary>
            Rare1,          // レア１.
            Rare2,          // レア２.
            Rare3,          // レア３.
            Rare4,          // レア４.
            Rare5,          // レア５.
            None,           // 指定無し.
        }

        /// <summary>
        /// 新規アイテム.
        /// </summary>
        public enum eIsNew
        {
            /// <summary>
            /// Off is 0, so an unset field of this type reads Off, not None.
            /// </summary>
            Off,    // 新規でない.
            On,     // 新規である.
            None,   // 指定無し.
        }

        [Tooltip("単発・連ガチャ切り替え")]
        [SerializeField]
        private cDebug.eGachaType m_GachaType;

        [SerializeField][Tooltip("石色・初期")]
        private cDebug.eStone m_StoneStart;

        [Tooltip("行程")]
        [SerializeField]
        private eExpection m_Expection;

        [SerializeField][Tooltip("石色・チャンスアップ")]
        private eStone m_StoneChanceUp;

        [Tooltip("鬼娘")]
        [SerializeField]
        private eOniMusume m_Onimusume;


        [Tooltip("付与アイテムのレア度指定")]
        [SerializeField]
        private eRare m_ItemRare;


        [Tooltip("新規アイテム指定")]
        [SerializeField]
        private eIsNew m_IsNew;

        public cDebug.eGachaType GachaType { get { return m_GachaType; } }



        public cDebug.eStone StoneStart { get { return m_StoneStart; } }

        public eExpection Expection { get { return m_Expection; } }

        public eStone StoneChanceUp { get { return m_StoneChanceUp; } }

        public eOniMusume Onimusume { get { return m_Onimusume; } }

        public eRare ItemRare { get { return m_ItemRare; } }

        public eIsNew IsNew { get { return m_IsNew; } }

    }
}
