using System.Collections.Generic;

namespace Samurai.App.Common
{
    /// <summary>
    /// Orders samurai for a sorted list. Each sort mode compares its chosen key first (larger first),
    /// then falls back through rarity, level, ID and serial, so two distinct samurai never compare
    /// equal. Each screen (eSortScene) keeps its own sort mode for the session.
    /// </summary>
    public class cSamuraiSortComparer : IComparer<cSamurai>
    {
        /// <summary>The screen whose sort mode is used.</summary>
        public enum eSortScene
        {
            SamuraiList,
            MaterialSamuraiList,
            CompositeMaterialList,
            UnitGrowthDetailNormal,
            UnitGrowthDetailMaterial,
        }

        private const eSamuraiSort DEFAULT_SORT_TYPE = eSamuraiSort.Serial;

        private delegate int dGetValue(cSamurai x);

        /// <summary>Sort mode remembered per screen.</summary>
        private static Dictionary<eSortScene, eSamuraiSort> g_SortType = new Dictionary<eSortScene, eSamuraiSort>();

        private eSortScene m_SortScene;
        private eSamuraiSort m_SortType;
        private dGetValue m_Key;

        /// <param name="load">Start from the sort mode remembered for the screen.</param>
        public cSamuraiSortComparer(bool load, eSortScene scene = eSortScene.SamuraiList)
        {
            m_SortScene = scene;
            eSamuraiSort type = DEFAULT_SORT_TYPE;
            if (load && g_SortType.TryGetValue(scene, out type) == false)
            {
                type = DEFAULT_SORT_TYPE;
            }
            m_SortType = type;
            UpdateKey();
        }

        public eSortScene SortScene
        {
            get { return m_SortScene; }
        }

        /// <summary>Setting the mode remembers it for the screen.</summary>
        public eSamuraiSort SortType
        {
            get { return m_SortType; }
            set
            {
                m_SortType = value;
                g_SortType[m_SortScene] = value;
                UpdateKey();
            }
        }

        public string SortText
        {
            get { return ToSortText(m_SortType); }
        }

        /// <summary>Label of a sort mode (empty for None and Max).</summary>
        public string ToSortText(eSamuraiSort sortType)
        {
            if (sortType == eSamuraiSort.None || sortType == eSamuraiSort.Max)
            {
                return string.Empty;
            }
            return Text.Get("CommonSamuraiSort" + sortType.ToString());
        }

        private void UpdateKey()
        {
            switch (m_SortType)
            {
                case eSamuraiSort.Rare: m_Key = x => (int)x.Rare; break;
                case eSamuraiSort.Level: m_Key = x => x.Level; break;
                case eSamuraiSort.Rank: m_Key = x => x.SamuraiPartsLevel; break;
                case eSamuraiSort.Element: m_Key = x => -(int)x.Element; break;
                case eSamuraiSort.SLuck: m_Key = x => x.SamuraiLuck; break;
                case eSamuraiSort.Cost: m_Key = x => x.DeckCost; break;
                case eSamuraiSort.WeaponType: m_Key = x => -(int)x.WeaponType; break;
                case eSamuraiSort.HP: m_Key = x => x.HPMax; break;
                case eSamuraiSort.Power: m_Key = x => x.TotalPower; break;
                case eSamuraiSort.Atk: m_Key = x => x.Atk; break;
                case eSamuraiSort.Def: m_Key = x => x.Def; break;
                case eSamuraiSort.MAtk: m_Key = x => x.MAtk; break;
                case eSamuraiSort.MDef: m_Key = x => x.MDef; break;
                case eSamuraiSort.Agi: m_Key = x => x.Agi; break;
                case eSamuraiSort.Luck: m_Key = x => x.Luck; break;
                case eSamuraiSort.Faith: m_Key = x => x.Faith; break;
                case eSamuraiSort.Care: m_Key = x => x.Care; break;
                case eSamuraiSort.Favorite: m_Key = x => x.Favo ? 1 : 0; break;
                case eSamuraiSort.Material: m_Key = x => x.HasMatrial ? 1 : 0; break;
                case eSamuraiSort.Type:
                case eSamuraiSort.SamuraiType: m_Key = x => -(int)x.SamuraiType; break;
                case eSamuraiSort.Serial:
                // Serial is also the fallback for any unlisted value.
                default: m_Key = null; break;
            }
        }

        public int Compare(cSamurai x, cSamurai y)
        {
            int compare;
            if (m_Key != null && CompareSub(x, y, out compare, m_Key)) return compare;
            if (CompareSub(x, y, out compare, v => (int)v.Rare)) return compare;
            if (CompareSub(x, y, out compare, v => v.Level)) return compare;
            if (CompareSub(x, y, out compare, v => -(int)v.ID)) return compare;
            // Ascending serial: older samurai first.
            if (CompareSub(x, y, out compare, v => -(int)v.Serial)) return compare;
            return 0;
        }

        /// <summary>Larger values first; true when the key decides.</summary>
        private static bool CompareSub(cSamurai x, cSamurai y, out int compare, dGetValue key)
        {
            compare = key(y).CompareTo(key(x));
            return compare != 0;
        }
    }
}
