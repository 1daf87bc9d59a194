/*
 * Holds inspector-set tables for one rarity. It keeps a ushort index and four int arrays, which by
 * their tooltips are starting stone, process, chance-up stone and onimusume. Each table is exposed
 * through a getter. The getters return the serialized arrays themselves, so writing an element
 * changes this component's data.
 */
using UnityEngine;

namespace Galnovo.Demo.SceneWeaponGacha
{
    /// <summary>
    /// レア度ごとの演出の偏り.
    /// </summary>
    public class cBiasEffects : Samurai.aMb
    {
        [Tooltip("レア度")]
        [SerializeField]
        private ushort m_Index;

        [Tooltip("石・初期")]
        [SerializeField]
        private int[] m_StoneStart;

        [Tooltip("行程")]
        [SerializeField]
        private int[] m_Process;

        [Tooltip("石・チャンスアップ")]
        [SerializeField]
        private int[] m_StoneChanceUp;

        [SerializeField][Tooltip("鬼娘")]
        private int[] m_Onimusume;
        

        // property.
        public ushort Index { get { return m_Index; } }

        /// <summary>
        /// 開始石の色.
        /// </summary>
        public int[] StorneStart { get { return m_StoneStart; } }

        /// <summary>
        /// 行程の割合.
        /// </summary>
        public int[] Process { get { return m_Process; } }

        /// <summary>
        /// チャンスアップ時の石の色.
        /// </summary>
        public int[] StoneChanceUP { get { return m_StoneChanceUp; } }

        /// <summary>
        /// 鬼娘の期待度.
        /// </summary>
        public int[] Onimusume { get { return m_Onimusume; } }
    }
}
