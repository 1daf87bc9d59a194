/*
 * Sorts weapon item thumbnails in an NGUI UIGrid. It maps grid children to cWeapon entries and
 * compares them with a cWeaponSortManager, which also supplies the sort mode and label text.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Home
{
   public class cGridWeaponItemSort
    {
        #region 変数
        //! 対象のグリッド
        UIGrid m_grid;
        //! 所持武将リスト
        cPlayer m_Player;
        //! 並び替え用サムネイルリスト
        cPrefabControllerCommonItemThumb[] m_WeaponThumb;
        //! 並び替えマネージャ
        cWeaponSortManager m_WeaponSortManager;
        #endregion
        #region 関数
        //! コンストラクタ
        public cGridWeaponItemSort(UIGrid grid, cPrefabControllerCommonItemThumb[] thumb_list = null)
        {
            m_Player = cGameManager.GetInstance().ParamManager.Player;

            m_grid = grid;
            if (m_grid != null)
            {
                // Custom sorting makes the grid call SortByCustom when it arranges its children.
                m_grid.sorting = UIGrid.Sorting.Custom;
                m_grid.onCustomSort = SortByCustom;
            }

            m_WeaponThumb = thumb_list;

            // 各ソートマネージャの設定
            m_WeaponSortManager = new cWeaponSortManager();
        }

        //! サムネイルのリストを設定する
        public void SetThumbList(cPrefabControllerCommonItemThumb[] thumb_list)
        {
            m_WeaponThumb = thumb_list;
        }

        //! ソート関数
        public cWeaponSortManager SortManager { get{ return m_WeaponSortManager; } }

        //! カスタムソート
        public int SortByCustom(Transform a, Transform b)
        {
            cWeapon weapon_a;
            cWeapon weapon_b;
            if (m_WeaponThumb != null)
            {
                // A child's sibling index is used as its index in the thumbnail array, so the
                // array must follow the grid's child order.
                weapon_a = m_WeaponThumb[a.GetSiblingIndex()].Weapon;
                weapon_b = m_WeaponThumb[b.GetSiblingIndex()].Weapon;
            }
            else
            {
                int num_a;
                // Without thumbnails, each child's name must be the weapon serial as a number; if
                // either name is not a number, the pair compares as equal.
                if (!int.TryParse(a.name, out num_a))
                    return 0;
                int num_b;
                if (!int.TryParse(b.name, out num_b))
                    return 0;

                weapon_a = m_Player.findWeapon((uint)num_a);
                weapon_b = m_Player.findWeapon((uint)num_b);
            }

            // 共通の比較関数を利用
            return m_WeaponSortManager.Compare(weapon_a, weapon_b);
        }

        //! ソートを変更
        public void changeSortMode(int dir = 1)
        {
            m_WeaponSortManager.ChangeSort(dir);
        }

        //! ソートを変更
        public void ChangeSortMode(eWeaponSort sortMode)
        {
            m_WeaponSortManager.ChangeSort(sortMode);
        }

        //! ソートテキストを得る
        public string text { get{ return m_WeaponSortManager.SortText; } }

        public eWeaponSort SortType { get{ return m_WeaponSortManager.SortType; } }
        #endregion
    }
}
