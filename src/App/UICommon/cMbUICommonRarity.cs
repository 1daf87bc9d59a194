/*
 * Shows a rarity as a row of star sprites. SetRarity stores rarity, maximum rarity and rank, and
 * calls apply() only when at least one of them differs from the stored value. apply() then works
 * out how many filled and blank stars to show, picks the sprite names and switches each star in
 * m_Star on or off. The row can be filled from the front or from the back of the list. The grid is
 * repositioned on Start, and again after each apply while the object is active in the hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Samurai.App.UICommon {
	[AddComponentMenu("Samurai/UI/UIRarity")]
	public class cMbUICommonRarity : MonoBehaviour {
		//==============================================================================
		/* Serialize */
		//==============================================================================
		[SerializeField]
		private UIGrid m_Grid;
		[SerializeField]
		private List<UISprite> m_Star = null;
		[SerializeField]
		private bool m_ReverseFlag = false;
		[SerializeField]
		private bool m_ForThumbnail = false;
		// ============================================================
		// member
		// ============================================================
		int m_Rank = -1;
		/// <summary>
		/// These Max values, together with the rank of -1, act as a "nothing applied yet" state, so
		/// the first SetRarity call with real values finds a difference and runs apply().
		/// </summary>
		Common.eRare m_Rarity = Common.eRare.Max;
		Common.eRare m_RarityMax = Common.eRare.Max;
		// ============================================================
		/* MonoBehaviour methods */
		// ============================================================
		public void Start() {
            // Lays out the stars once at start, before any rarity has been set.
            m_Grid.Reposition();
		}
		// ============================================================
		/* public methods */
		// ============================================================
		public void SetRarity(Common.eRare rarity, Common.eRare rarity_max, int rank = 0) {
			var changed = false;
			if(rarity != m_Rarity) {
				m_Rarity = rarity;
				changed = true;
			}
			if(rarity_max != m_RarityMax) {
				m_RarityMax = rarity_max;
				changed = true;
			}
			if(rank != m_Rank) {
				m_Rank = rank;
				changed = true;
			}
			if(changed) {
				apply();
			}
		}
		// ============================================================
		/* private methods */
		// ============================================================
		private void apply() {
            // Filled stars are rarity + 1 and blank stars are max minus rarity. For example, if
            // rarity casts to 2 and max to 4, that gives 3 filled and 2 blank stars, 5 shown in
            // total, and any further entries in m_Star are hidden.
            int initialStarNum = (int)m_Rarity + 1;
            int addStarNum = (int)m_RarityMax - (int)m_Rarity;
            int totalStarNum = initialStarNum + addStarNum;
            string rarityStarName;
            string blankStarName;
            if(m_ForThumbnail) {
                rarityStarName = Common.cPrefabControllerCommonSamuraiThumb.getStarName(m_Rank);
                blankStarName = Common.cPrefabControllerCommonSamuraiThumb.getBlankStarName();
            } else {
                rarityStarName = "sm_rarity_rank" + m_Rank;
                blankStarName = "sm_rarity_rank_none";
            }
            // Counts from the end of the list. With 6 stars and the numbers above, m_Star[5] and
            // m_Star[4] are blank, m_Star[3] to m_Star[1] are filled, and m_Star[0] is hidden.
            if(m_ReverseFlag) {
                for(int i = 0; i < m_Star.Count; i++) {
                    var star = m_Star[m_Star.Count - i - 1];
                    CSTransform.SetSafeActive(star.gameObject, i < totalStarNum);
                    star.spriteName = (i < addStarNum) ? blankStarName : rarityStarName;
                }
            }
            else {
                // Forward order: the first initialStarNum entries are filled, the next addStarNum
                // are blank, and the rest are hidden.
                for(int i = 0; i < m_Star.Count; i++) {
                    var star = m_Star[i];
                    CSTransform.SetSafeActive(star.gameObject, i < totalStarNum);
                    star.spriteName = (i < initialStarNum) ? rarityStarName : blankStarName;
                }
            }

            // アクティブでない場合にカクつく対応。
            if ( this.gameObject.activeInHierarchy) {
                this.m_Grid.Reposition();
            }
            // 非アクティブの場合はアクティブに戻すまで処理をしない。
            else {
                // Reposition is only called directly while the object is active in the hierarchy;
                // otherwise the grid component is just enabled here.
                this.m_Grid.enabled = true;
            }
        }
    }
}
