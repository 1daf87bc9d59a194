/*
 * Sorts samurai thumbnails in an NGUI UIGrid by hooking the grid's custom sort to SortByCustom.
 * SortByCustom maps each child Transform to a samurai and compares the two with a
 * cSamuraiSortManager set up for the samurai-list scene. The current sort mode and its label text
 * come from that manager.
 */
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Home
{
   public class cGridItemSort
    {
        #region 変数
        //! 対象のグリッド
        UIGrid m_grid;
        //! 所持武将リスト
        cPlayer m_Player;
        //! 並び替え用サムネイルリスト
        cPrefabControllerCommonSamuraiThumb[] m_SamuraiThumb;
        //! 並び替えマネージャ
        cSamuraiSortManager m_SamuraiSortManager;
        #endregion
        #region 関数
        //! コンストラクタ
        public cGridItemSort(UIGrid grid, cPrefabControllerCommonSamuraiThumb[] thumb_list = null)
        {
            m_Player = cGameManager.GetInstance().ParamManager.Player;

            SetGrid(grid);
            m_SamuraiThumb = thumb_list;

            // 各ソートマネージャの設定
            m_SamuraiSortManager = new cSamuraiSortManager(cSamuraiSortComparer.eSortScene.SamuraiList);
        }

        //! サムネイルのリストを設定する
        public void SetThumbList(cPrefabControllerCommonSamuraiThumb[] thumb_list)
        {
            m_SamuraiThumb = thumb_list;
        }

        //! グリッドを設定する
        public void SetGrid(UIGrid grid) 
        {
            m_grid = grid;
            if (m_grid != null)
            {
                // Switching the grid to Custom sorting makes it call SortByCustom when it arranges
                // its children.
                m_grid.sorting = UIGrid.Sorting.Custom;
                m_grid.onCustomSort = SortByCustom;
            }
        }

        //! ソート関数
        public cSamuraiSortManager SortManager { get{ return m_SamuraiSortManager; } }

        //! カスタムソート
        public int SortByCustom(Transform a, Transform b)
        {
            cSamurai samurai_a;
            cSamurai samurai_b;
            if (m_SamuraiThumb != null)
            {
                // A child's sibling index is used as its index in the thumbnail array, so the
                // array must follow the grid's child order.
                samurai_a = m_SamuraiThumb[a.GetSiblingIndex()].Samurai;
                samurai_b = m_SamuraiThumb[b.GetSiblingIndex()].Samurai;
            }
            else
            {
                int num_a;
                // Without thumbnails, each child's name must be the samurai serial as a number; if
                // either name is not a number, the pair compares as equal.
                if (!int.TryParse(a.name, out num_a))
                    return 0;
                int num_b;
                if (!int.TryParse(b.name, out num_b))
                    return 0;

                samurai_a = m_Player.findSamurai((uint)num_a);
                samurai_b = m_Player.findSamurai((uint)num_b);
            }

            // 共通の比較関数を利用
            return m_SamuraiSortManager.Compare(samurai_a, samurai_b);
        }

        //! ソートを変更
        public void ChangeSortMode(eSamuraiSort sortType)
        {
            m_SamuraiSortManager.ChangeSort(sortType);
        }

        //! ソートテキストを得る
        public string text { get{ return m_SamuraiSortManager.SortText; } }

        public eSamuraiSort SortType { get{ return m_SamuraiSortManager.SortType; } }
        #endregion
    }
}
