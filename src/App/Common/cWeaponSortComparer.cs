/*
 * Sorts weapon lists by a sort type that the player picks and that is stored in the game options.
 * The constructor loads that type, and the SortType setter saves it again. Each sort type maps to
 * one private comparer method, and Compare calls it through a delegate. Every comparer puts
 * equipped weapons first, then compares its main key, then falls through fixed tie-breaker keys.
 * One subtraction helper makes higher values sort first, and some value getters return negated
 * values so that their keys sort ascending. The same type also yields the localized label shown
 * for the sort.
 */
using System.Collections.Generic;

namespace Samurai.App.Common
{
    /// <summary>
    /// Implements IComparer so an instance can be passed straight to List.Sort or Array.Sort. It
    /// keeps its sort type per instance, so the material-select list and the normal list are kept
    /// apart.
    /// </summary>
    public class cWeaponSortComparer : IComparer<cWeapon>
    {
        /// <summary>
        /// Used when the stored option holds Invalid, for example on first run before the player
        /// has chosen a sort.
        /// </summary>
        private const eWeaponSort DEFAULT_SORT_TYPE = eWeaponSort.Serial;

        /// <summary>
        /// Signature shared by every private comparer method, so the active one can be swapped
        /// without changing Compare.
        /// </summary>
        private delegate int dCompare(cWeapon x, cWeapon y);
        /// <summary>
        /// Holds the comparer chosen by UpdateCompareFunc. It is null until Load runs, which is why
        /// the constructor calls Load before any Compare call can happen.
        /// </summary>
        private dCompare m_Compare;

        /// <summary>
        /// Current sort type. It is always one of the values read from or written to the options,
        /// and is never left as Invalid once Load has finished.
        /// </summary>
        private eWeaponSort m_SortType;

        /// <summary>
        /// Picks the option slot to use: SortWeaponMaterial when true, SortWeapon when false. This
        /// lets the two screens remember different sorts.
        /// </summary>
        private bool m_IsMaterialSelect;

        //コンストラクタ
        public cWeaponSortComparer(bool isMaterialSelect = false)
        {
            // Must be assigned before Load, because Load and Save branch on it to choose the
            // option slot.
            m_IsMaterialSelect = isMaterialSelect;

            //ロード
            Load();
        }

        //ソートタイプ
        public eWeaponSort SortType
        {
            get { return m_SortType; }
            set
            {
                // Order matters: the field is stored first, Save persists it, and
                // UpdateCompareFunc then switches m_Compare. A later Compare therefore uses the
                // new type at once.
                m_SortType = value;

                //セーブ
                Save();

                //比較関数更新
                UpdateCompareFunc();
            }
        }

        //セーブロード
        private void Load()
        {
            //ソートタイプ
            if (m_IsMaterialSelect)
            {
                // The option stores the sort as an int, so it is cast back to the enum here.
                m_SortType = (eWeaponSort)cGameManager.GetInstance().ParamManager.Option.SortWeaponMaterial;
            }
            else
            {
                m_SortType = (eWeaponSort)cGameManager.GetInstance().ParamManager.Option.SortWeapon;
            }

            //ソートタイプ無しの場合は初期化
            if ((m_SortType == eWeaponSort.Invalid))
            {
                // Replaces Invalid with Serial, so m_SortType always names a real sort after
                // loading.
                m_SortType = DEFAULT_SORT_TYPE;
                // Writes the default back at once, so the stored option stops holding Invalid and
                // the next Load reads Serial directly.
                Save();
            }

            //比較基準
            UpdateCompareFunc();
        }

        //セーブ
        private void Save()
        {
            //ソートタイプ
            if (m_IsMaterialSelect)
            {
                // Both branches write only the slot for this instance's mode. Option.Save then
                // persists all options, so every SortType assignment goes to storage.
                cGameManager.GetInstance().ParamManager.Option.SortWeaponMaterial = (int)m_SortType;
            }
            else
            {
                cGameManager.GetInstance().ParamManager.Option.SortWeapon = (int)m_SortType;
            }

            //セーブ
            cGameManager.GetInstance().ParamManager.Option.Save();
        }

        //比較関数更新
        private void UpdateCompareFunc()
        {
            // Maps each sort type to its comparer method. A new enum value needs a case here and a
            // label in ToSortText, or it falls to the serial sort.
            switch (m_SortType)
            {
                case eWeaponSort.Rare:
                    m_Compare = CompareRare;
                    break;
                case eWeaponSort.Level:
                    m_Compare = CompareLevel;
                    break;
                case eWeaponSort.Element:
                    m_Compare = CompareElement;
                    break;
                case eWeaponSort.WeaponType:
                    m_Compare = CompareWeaponType;
                    break;
                case eWeaponSort.HP:
                    m_Compare = CompareHP;
                    break;
                case eWeaponSort.Atk:
                    m_Compare = CompareAtk;
                    break;
                case eWeaponSort.Def:
                    m_Compare = CompareDef;
                    break;
                case eWeaponSort.MAtk:
                    m_Compare = CompareMAtk;
                    break;
                case eWeaponSort.MDef:
                    m_Compare = CompareMDef;
                    break;
                case eWeaponSort.Agi:
                    m_Compare = CompareAgi;
                    break;
                case eWeaponSort.Luck:
                    m_Compare = CompareLuck;
                    break;
                case eWeaponSort.Faith:
                    m_Compare = CompareFaith;
                    break;
                case eWeaponSort.Care:
                    m_Compare = CompareCare;
                    break;
                case eWeaponSort.AtkCrt:
                    m_Compare = CompareAtkCrt;
                    break;
                case eWeaponSort.DefCrt:
                    m_Compare = CompareDefCrt;
                    break;
                case eWeaponSort.MAtkCrt:
                    m_Compare = CompareMAtkCrt;
                    break;
                case eWeaponSort.MDefCrt:
                    m_Compare = CompareMDefCrt;
                    break;
                case eWeaponSort.Favorite:
                    m_Compare = CompareFavorite;
                    break;
                case eWeaponSort.Serial:
                // The default shares the Serial case, so any value without a case of its own,
                // including Invalid, sorts by serial.
                default:
                    m_Compare = CompareSerial;
                    break;
            }
        }

        //比較
        public int Compare(cWeapon x, cWeapon y)
        {
            //比較関数実行
            return m_Compare(x, y);
        }
        /// <summary>
        /// Chain: equipped, rarity (high first), weapon type, level (high first), element, ID,
        /// serial. Each CompareSub returns as soon as its key differs. Example: two unequipped
        /// weapons of equal rarity and types 2 and 5 are decided by type, and type 2 comes first
        /// because the getter negates it.
        /// </summary>
        private int CompareRare(cWeapon x, cWeapon y)
        {
            int compare;

            // Equip state leads every chain, so equipped weapons stay at the top whatever sort the
            // player picks.
            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueWeaponType)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            // Reached only when every key, serial included, is equal, so distinct weapons with
            // different serials never compare as equal.
            return 0;
        }
        /// <summary>
        /// Chain: equipped, level (high first), rarity, weapon type, element, ID, serial. Example:
        /// levels 10 and 7 put the level 10 weapon first, because 7 - 10 is nonzero and negative
        /// for x=10.
        /// </summary>
        private int CompareLevel(cWeapon x, cWeapon y)
        {
            int compare;

            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueWeaponType)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            return 0;
        }
        /// <summary>
        /// Chain: equipped, element (ascending enum value), rarity, weapon type, level, ID, serial.
        /// </summary>
        private int CompareElement(cWeapon x, cWeapon y)
        {
            int compare;

            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueWeaponType)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            return 0;
        }
        /// <summary>
        /// Chain: equipped, weapon type (ascending enum value), rarity, level, element, ID, serial.
        /// </summary>
        private int CompareWeaponType(cWeapon x, cWeapon y)
        {
            int compare;

            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueWeaponType)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            return 0;
        }
        /// <summary>
        /// Chain: equipped, HP (high first), rarity, level, element, ID, serial.
        /// </summary>
        private int CompareHP(cWeapon x, cWeapon y)
        {
            int compare;

            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueHP)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            return 0;
        }
        /// <summary>
        /// Chain: equipped, attack (high first), rarity, weapon type, level, element, ID, serial.
        /// The stat comparers for Def, MAtk, MDef, Agi, Luck, Faith, Care and the crit values below
        /// follow the same layout with their own stat in second place.
        /// </summary>
        private int CompareAtk(cWeapon x, cWeapon y)
        {
            int compare;

            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueAtk)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueWeaponType)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            return 0;
        }
        /// <summary>
        /// Defense, high first, is the main key after equip state.
        /// </summary>
        private int CompareDef(cWeapon x, cWeapon y)
        {
            int compare;

            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueDef)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueWeaponType)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            return 0;
        }
        /// <summary>
        /// Magic attack, high first, is the main key after equip state.
        /// </summary>
        private int CompareMAtk(cWeapon x, cWeapon y)
        {
            int compare;

            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueMAtk)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueWeaponType)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            return 0;
        }
        /// <summary>
        /// Magic defense, high first, is the main key after equip state.
        /// </summary>
        private int CompareMDef(cWeapon x, cWeapon y)
        {
            int compare;

            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueMDef)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueWeaponType)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            return 0;
        }
        /// <summary>
        /// Agility, high first, is the main key after equip state.
        /// </summary>
        private int CompareAgi(cWeapon x, cWeapon y)
        {
            int compare;

            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueAgi)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueWeaponType)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            return 0;
        }
        /// <summary>
        /// Luck, high first, is the main key after equip state.
        /// </summary>
        private int CompareLuck(cWeapon x, cWeapon y)
        {
            int compare;

            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueLuck)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueWeaponType)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            return 0;
        }
        /// <summary>
        /// Faith, high first, is the main key after equip state.
        /// </summary>
        private int CompareFaith(cWeapon x, cWeapon y)
        {
            int compare;

            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueFaith)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueWeaponType)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            return 0;
        }
        /// <summary>
        /// Care, high first, is the main key after equip state.
        /// </summary>
        private int CompareCare(cWeapon x, cWeapon y)
        {
            int compare;

            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueCare)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueWeaponType)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            return 0;
        }
        /// <summary>
        /// Main key is Sp_Atk_Disp, high first, read through GetValueAtkCrt.
        /// </summary>
        private int CompareAtkCrt(cWeapon x, cWeapon y)
        {
            int compare;

            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueAtkCrt)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueWeaponType)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            return 0;
        }
        /// <summary>
        /// Main key is Sp_Def_Disp, high first. Its tie-breakers are rarity, level, element, ID,
        /// serial.
        /// </summary>
        private int CompareDefCrt(cWeapon x, cWeapon y)
        {
            int compare;

            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueDefCrt)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            return 0;
        }
        /// <summary>
        /// Main key is Sp_MAtk_Disp, high first.
        /// </summary>
        private int CompareMAtkCrt(cWeapon x, cWeapon y)
        {
            int compare;

            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueMAtkCrt)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueWeaponType)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            return 0;
        }
        /// <summary>
        /// Main key is Sp_MDef_Disp, high first.
        /// </summary>
        private int CompareMDefCrt(cWeapon x, cWeapon y)
        {
            int compare;

            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueMDefCrt)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueWeaponType)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            return 0;
        }
        /// <summary>
        /// Favorites come before non-favorites, after equipped weapons. Example: both unequipped,
        /// one with Favo true: 0 - 1 or 1 - 0 is nonzero, so the favorite leads.
        /// </summary>
        private int CompareFavorite(cWeapon x, cWeapon y)
        {
            int compare;

            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueFavorite)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueWeaponType)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            return 0;
        }
        /// <summary>
        /// Default sort: equipped first, then ascending serial. Rarity, type, level, element and ID
        /// only break ties between equal serials.
        /// </summary>
        private int CompareSerial(cWeapon x, cWeapon y)
        {
            int compare = 0;

            if (CompareSub(x, y, out compare, GetValueIsEquip)) return compare;

            if (CompareSub(x, y, out compare, GetValueSerial)) return compare;

            if (CompareSub(x, y, out compare, GetValueRare)) return compare;

            if (CompareSub(x, y, out compare, GetValueWeaponType)) return compare;

            if (CompareSub(x, y, out compare, GetValueLevel)) return compare;

            if (CompareSub(x, y, out compare, GetValueElement)) return compare;

            if (CompareSub(x, y, out compare, GetValueID)) return compare;

            // Every CompareSub above returned false, so compare holds 0 from the last call.
            return compare;
        }
        /// <summary>
        /// Extracts one integer sort key from a weapon. CompareSub subtracts these keys.
        /// </summary>
        private delegate int dGetValue(cWeapon x);

        /// <summary>
        /// Computes func(y) - func(x) and reports whether the key differs. A negative result puts x
        /// first, so larger key values sort first. Example: levels x=12 and y=8 give 8 - 12 = -4,
        /// so x comes first and the method returns true.
        /// </summary>
        private bool CompareSub(cWeapon x, cWeapon y, out int result, dGetValue func)
        {
            result = func(y) - func(x);
            return (result != 0);
        }

        /// <summary>
        /// Rarity is cast to int, so a higher enum value sorts first.
        /// </summary>
        private int GetValueRare(cWeapon x)
        {
            return (int)x.Rare;
        }
        private int GetValueLevel(cWeapon x)
        {
            return x.Level;
        }
        private int GetValueElement(cWeapon x)
        {
            // Negated so that CompareSub's higher-first rule becomes ascending enum order.
            // Example: elements 1 and 3 give keys -1 and -3, and element 1 comes first.
            return -(int)x.Element;
        }
        private int GetValueWeaponType(cWeapon x)
        {
            // Negated for ascending type order, the same way as element.
            return -(int)x.Type;
        }
        private int GetValueHP(cWeapon x)
        {
            return x.HP;
        }
        private int GetValueAtk(cWeapon x)
        {
            return x.Atk;
        }
        private int GetValueDef(cWeapon x)
        {
            return x.Def;
        }
        private int GetValueMAtk(cWeapon x)
        {
            return x.MAtk;
        }
        private int GetValueMDef(cWeapon x)
        {
            return x.MDef;
        }
        private int GetValueAgi(cWeapon x)
        {
            return x.Agi;
        }
        private int GetValueLuck(cWeapon x)
        {
            return x.Luck;
        }
        private int GetValueFaith(cWeapon x)
        {
            return x.Faith;
        }
        private int GetValueCare(cWeapon x)
        {
            return x.Care;
        }
        private int GetValueAtkCrt(cWeapon x)
        {
            // The crit sorts use the Sp_*_Disp values, not the raw Sp_* stats.
            return x.Sp_Atk_Disp;
        }
        private int GetValueDefCrt(cWeapon x)
        {
            return x.Sp_Def_Disp;
        }
        private int GetValueMAtkCrt(cWeapon x)
        {
            return x.Sp_MAtk_Disp;
        }
        private int GetValueMDefCrt(cWeapon x)
        {
            return x.Sp_MDef_Disp;
        }
        private int GetValueFavorite(cWeapon x)
        {
            // Maps the favorite flag to 1 or 0, so favorites rank higher under the higher-first
            // rule.
            return (x.Favo ? 1 : 0);
        }
        private int GetValueSerial(cWeapon x)
        {
            // Negated so serials sort ascending. Example: serials 3 and 5 give -5 - (-3) = -2 for
            // x=3, so serial 3 comes first.
            return -(int)x.Serial;
        }
        private int GetValueIsEquip(cWeapon x)
        {
            // Equipped maps to 1 and sorts ahead of unequipped (0) in every chain.
            return (x.Equip ? 1 : 0);
        }
        private int GetValueID(cWeapon x)
        {
            // Negated so IDs sort ascending as a tie-breaker.
            return -(int)x.ID;
        }

        //評価軸テキスト
        public string SortText
        {
            // Label for the current sort type, taken from ToSortText.
            get { return ToSortText(m_SortType); }
        }

        //評価軸テキスト
        public string ToSortText(eWeaponSort SortType)
        {
            // Returns the localized label for each sort type by looking up its text key.
            switch (SortType)
            {
                case eWeaponSort.Rare: return Text.Get("CommonSamuraiSortRare");
                case eWeaponSort.Level: return Text.Get("CommonSamuraiSortLevel");
                case eWeaponSort.Element: return Text.Get("CommonSamuraiSortElement");
                case eWeaponSort.WeaponType: return Text.Get("CommonSamuraiSortWeaponType");
                case eWeaponSort.HP: return Text.Get("CommonSamuraiSortHP");
                case eWeaponSort.Atk: return Text.Get("CommonSamuraiSortAtk");
                case eWeaponSort.Def: return Text.Get("CommonSamuraiSortDef");
                case eWeaponSort.MAtk: return Text.Get("CommonSamuraiSortMAtk");
                case eWeaponSort.MDef: return Text.Get("CommonSamuraiSortMDef");
                case eWeaponSort.Agi: return Text.Get("CommonSamuraiSortAgi");
                case eWeaponSort.Luck: return Text.Get("CommonSamuraiSortLuck");
                case eWeaponSort.Faith: return Text.Get("CommonSamuraiSortFaith");
                case eWeaponSort.Care: return Text.Get("CommonSamuraiSortCare");
                case eWeaponSort.AtkCrt: return Text.Get("CommonSamuraiSortAtkCrt");
                case eWeaponSort.DefCrt: return Text.Get("CommonSamuraiSortDefCrt");
                case eWeaponSort.MAtkCrt: return Text.Get("CommonSamuraiSortMAtkCrt");
                case eWeaponSort.MDefCrt: return Text.Get("CommonSamuraiSortMDefCrt");
                case eWeaponSort.Favorite: return Text.Get("CommonSamuraiSortFavorite");
                case eWeaponSort.Serial: return Text.Get("CommonSamuraiSortSerial");
            }

            // Reached for Invalid or any value without a case, so callers get an empty label, not
            // an exception.
            return string.Empty;
        }
    }
}
