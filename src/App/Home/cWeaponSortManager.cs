/// <summary>
/// 装備アイテムソート管理クラス
/// </summary>
namespace Samurai.App.Home {
    using Common;

    public class cWeaponSortManager {

        private cWeaponSortComparer m_WeaponSortComparer;

        /// <summary>
        /// Cycling only lands on indices 1 through Length-2, so the first entry (None) and the last
        /// entry (Max) act as boundaries that are never chosen by stepping.
        /// </summary>
        private eWeaponSort[] m_WeaponSort = {
			eWeaponSort.None,
			eWeaponSort.Rare,
			eWeaponSort.Level,
			eWeaponSort.WeaponType,
			eWeaponSort.HP,
			eWeaponSort.Atk,
			eWeaponSort.Def,
			eWeaponSort.MAtk,
			eWeaponSort.MDef,
			eWeaponSort.Agi,
			eWeaponSort.Luck,
			eWeaponSort.Care,
			eWeaponSort.Favorite,
			eWeaponSort.Serial,
			eWeaponSort.Max, // dummy
		};

        /// <summary>
        /// Stays -1 if the comparer's starting sort type is not in the list.
        /// </summary>
        private int m_WeaponSortIndex = -1;

        /**
         * コンストラクタ
         */
        public cWeaponSortManager(bool isMaterialSelect = false) {
            m_WeaponSortComparer = new cWeaponSortComparer(isMaterialSelect);

            // The comparer picks the initial sort type, and the loop below finds its position so
            // that stepping starts from it.
            eWeaponSort tSortType = m_WeaponSortComparer.SortType;

            for (int i = 0; i < m_WeaponSort.Length; ++i) {
                if (tSortType == m_WeaponSort[i]) {
                    m_WeaponSortIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the array itself, including None and Max.
        /// </summary>
        public eWeaponSort[] SortTypeList {
            get { return m_WeaponSort; }
        }

        public string GetSortName(eWeaponSort sortType)
        {
            return m_WeaponSortComparer.ToSortText(sortType);
        }

        public int Compare(cWeapon x, cWeapon y) {
            return m_WeaponSortComparer.Compare(x, y);
        }

        /// <summary>
        /// With 15 entries, stepping forward from 13 gives 14, which wraps to 1. Stepping back from
        /// 1 gives 0, which wraps to 13. From -1, a step of 1 gives 0, which becomes 13.
        /// </summary>
        public void ChangeSort(int dir = 1) {
            m_WeaponSortIndex += dir;

            if (m_WeaponSortIndex <= 0) {
                m_WeaponSortIndex = m_WeaponSort.Length - 2;
            }

            if (m_WeaponSortIndex >= (m_WeaponSort.Length - 1)) {
                m_WeaponSortIndex = 1;
            }

            m_WeaponSortComparer.SortType = m_WeaponSort[m_WeaponSortIndex];
        }

        /// <summary>
        /// Leaves m_WeaponSortIndex unchanged, so a later stepping call moves from the old
        /// position.
        /// </summary>
        public void ChangeSort(eWeaponSort sortType)
        {
            m_WeaponSortComparer.SortType = sortType;
        }

        public string SortText {
            get { return m_WeaponSortComparer.SortText; }
        }

        public eWeaponSort SortType {
            get { return m_WeaponSortComparer.SortType; }
        }


    }

}
