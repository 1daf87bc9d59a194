/*
 * Models the smith facility, which previews weapon strengthening and evolution and prices repairs,
 * strengthening and evolution. Exp and cost figures come from formula strings in the weapon
 * constants. Named tokens in those strings are replaced with numbers, and the result is evaluated
 * by cMath.EvaluateInteger. The facility level from the base class feeds the discount and repair
 * formulas. The three coroutines send a request to the game server, clear Result beforehand and
 * set it only when the response code is 0. load must run before GetEvolutionCost, because the
 * per-rarity cost table exists only after it.
 */
namespace Samurai.App.Home
{
    using Samurai.App.Common;
    using Samurai.Network;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class cFacilitySmith : cFacilityBase
    {
        /// <summary>
        /// Matches the four rate values that load reads into m_WeaponCalcExpRate.
        /// </summary>
        private const int CalcExpRateMax = 4;
        private const int SELECT_MAX = 10;
        private int m_MakeCount;
        /// <summary>
        /// Holds the 20 bytes that load reads right after the amount table.
        /// </summary>
        private byte[] m_MakeMax;
        /// <summary>
        /// Reset to false when each server coroutine starts and set true only on response code 0,
        /// so a caller reads Result after the coroutine has finished.
        /// </summary>
        private bool m_Result;
        private int[] m_WeaponCalcExpRate;
        /// <summary>
        /// Eight evolution costs indexed by the weapon's rarity; null until load runs.
        /// </summary>
        private int[] m_WeaponProgressCost;

        public cFacilitySmith() : base(eFacility.Smith)
        {
        }

        /// <summary>
        /// Builds a preview of the evolved weapon: the ProgressWeapon type, created with 0 as its
        /// second argument, set to the base weapon's maximum level and keeping its effect and
        /// effect ratio. The base weapon is not changed.
        /// </summary>
        public void calcWeaponEvoltion(cWeapon baseWeapon, out cWeapon afterWeapon)
        {
            eWeapon progressWeapon = baseWeapon.Data.ProgressWeapon;
            afterWeapon = new cWeapon(progressWeapon, 0);
            afterWeapon.Level = baseWeapon.LevelMax;
            afterWeapon.setEffect(baseWeapon.Effect, baseWeapon.EffectRatio);
        }

        /// <summary>
        /// Works on a copy so the caller's weapon stays untouched. checkWeaponLevel then adds the
        /// materials' exp and raises the copy's level in place.
        /// </summary>
        public void calcWeaponLevelup(cWeapon myWeapon, List<cWeapon> feedWeaponList, out cWeapon afterData)
        {
            afterData = new cWeapon(myWeapon);
            int exp = this.GetStrengtheningExp(myWeapon, feedWeaponList);
            if (this.checkWeaponLevel(afterData, exp))
            {
            }
        }

        /// <summary>
        /// Builds one tally entry per distinct item ID across the six material slots, skipping Non
        /// slots. A repeated ID increments that entry's Count instead of adding a new entry. It
        /// returns false at the first item the player lacks or holds too few of, and true
        /// otherwise, including when no slot needs an item.
        /// </summary>
        public bool CheckEvolMaterials(cWeapon w)
        {
            eWeaponProgressItem[] wpitem = new eWeaponProgressItem[6];
            this.GetEvolutionMaterials(w, wpitem);
            List<cItem> list = new List<cItem>();
            for (int i = 0; i < 6; i++)
            {
                if (wpitem[i] != eWeaponProgressItem.Non)
                {
                    // The predicate captures i, but Find runs at once inside the loop, so it sees
                    // the current slot.
                    cItem item = list.Find(delegate (cItem x) {
                        return (x.Category == eItemCategory.WeaponProgress) && (x.ID == (int)wpitem[i]);
                    });
                    if (item == null)
                    {
                        list.Add(new cItem(eItemCategory.WeaponProgress, (uint)wpitem[i]));
                    }
                    else
                    {
                        item.Count++;
                    }
                }
            }
            cItemList itemList = cGameManager.GetInstance().ParamManager.Player.ItemList;
            for (int j = 0; j < list.Count; j++)
            {
                cItem item2 = itemList.find(eItemCategory.WeaponProgress, list[j].ID);
                if (item2 == null)
                {
                    return false;
                }
                if (item2.Count < list[j].Count)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fills enough with one flag per material slot, so the array must have at least six
        /// elements. Each tally entry is turned into owned minus required, counting a missing item
        /// as owned 0. The slots are then judged from the last to the first.
        /// </summary>
        public void CheckEvolutionMaterials(cWeapon w, bool[] enough)
        {
            eWeaponProgressItem[] wpitem = new eWeaponProgressItem[6];
            this.GetEvolutionMaterials(w, wpitem);
            List<cItem> list = new List<cItem>();
            for (int i = 0; i < 6; i++)
            {
                if (wpitem[i] != eWeaponProgressItem.Non)
                {
                    cItem item = list.Find(delegate (cItem x) {
                        return (x.Category == eItemCategory.WeaponProgress) && (x.ID == (int)wpitem[i]);
                    });
                    if (item == null)
                    {
                        list.Add(new cItem(eItemCategory.WeaponProgress, (uint)wpitem[i]));
                    }
                    else
                    {
                        item.Count++;
                    }
                }
            }
            cItemList itemList = cGameManager.GetInstance().ParamManager.Player.ItemList;
            // After this loop, a negative Count means the player is that many units short of this
            // item.
            for (int u = 0; u < list.Count; u++)
            {
                cItem _playerItem = itemList.find(eItemCategory.WeaponProgress, list[u].ID);
                int _pcnt = 0;
                if(_playerItem != null)
                {
                    _pcnt = _playerItem.Count;
                }
                int _nowcnt = _pcnt - list[u].Count;
                list[u].Count = _nowcnt; 
            }
            // Going backwards, each checked slot adds one unit back to the item's remainder. So a
            // shortage is marked on the later slots of an item. For example, if two slots' tally
            // is 2 and the player owns 1, the remainder is -1: slot 3 is false, the remainder
            // becomes 0, and slot 1 is true.
            for (int j = 5; j >= 0; j--)
            {
                if (wpitem[j] == eWeaponProgressItem.Non)
                {
                    enough[j] = true;
                }
                else
                {
                    cItem item2 = list.Find(delegate (cItem x) {
                        return (x.Category == eItemCategory.WeaponProgress) && (x.ID == (int)wpitem[j]);
                    });
                    if (item2.Count < 0)
                    {
                        enough[j] = false;
                    }
                    else
                    {
                        enough[j] = true;
                    }
                    item2.Count++;
                }
            }
        }

        /// <summary>
        /// Mutates weapon and returns true if it gained at least one level. At max level it returns
        /// false and changes nothing. Otherwise the added exp is summed with the stored Exp, capped
        /// at WeaponExpMax and stored. The level then rises while the total reaches the table
        /// threshold for the current level. On reaching max level, Exp is reset to the table value
        /// for that level and rarity.
        /// </summary>
        public bool checkWeaponLevel(cWeapon weapon, int exp)
        {
            cExpTable expTable = cGameManager.GetInstance().ParamManager.ExpTable;
            bool flag = false;
            if (!weapon.CheckLevelMax())
            {
                exp += weapon.Exp;
                if (exp > expTable.WeaponExpMax)
                {
                    exp = expTable.WeaponExpMax;
                }
                weapon.Exp = exp;
                // The table thresholds are treated as cumulative totals, the same assumption
                // getNowlevelExp makes when it subtracts one from the next.
                while (exp >= expTable.getWeaponExpCurrentMax(weapon.Level))
                {
                    if (weapon.CheckLevelMax())
                    {
                        break;
                    }
                    weapon.Level++;
                    flag = true;
                }
                if (weapon.CheckLevelMax())
                {
                    weapon.Exp = expTable.getWeaponExpFromLevel(weapon.Level, weapon.Rare);
                }
            }
            return flag;
        }

        /// <summary>
        /// Applies the facility-level discount percentage. "FacilityLevel" in the formula is
        /// replaced by the level, and the result is capped at CompositeDiscountMax. Integer
        /// division truncates the amount taken off: a cost of 1000 at 15% gives 850, and a cost of
        /// 99 at 15% loses 14 and gives 85.
        /// </summary>
        private int Discount(int cost)
        {
            cConstantsWeapon constantsWeapon = cGameManager.GetInstance().ParamManager.ConstantsWeapon;
            string src = constantsWeapon.CompositeDiscountEval;
            src = src.Replace("FacilityLevel", base.Level.ToString());
            int num = cMath.EvaluateInteger(src);
            if (num > constantsWeapon.CompositeDiscountMax)
            {
                num = constantsWeapon.CompositeDiscountMax;
            }
            int num2 = (cost * num) / 100;
            return (cost - num2);
        }

        public void GetEvolutionMaterials(cWeapon w, eWeaponProgressItem[] item)
        {
            for (int i = 0; i < 6; i++)
            {
                item[i] = w.Data.getProgressItem(i);
            }
        }

        public int GetEvolutionCost(cWeapon w)
        {
            // Casts the rarity straight to an index, so it must fall within the eight loaded
            // entries.
            int num = this.m_WeaponProgressCost[(int) w.Rare];
            return this.Discount(num);
        }

        /// <summary>
        /// Gives the progress inside the current level for a gauge, with both values 0 at max
        /// level. For example, with thresholds 100 for level 1 and 250 for level 2, a level 2
        /// weapon with 180 exp gets max 150 and now 80.
        /// </summary>
        public void getNowlevelExp(cWeapon weapon, out int now, out int max)
        {
            cExpTable expTable = cGameManager.GetInstance().ParamManager.ExpTable;
            if (weapon.CheckLevelMax())
            {
                now = 0;
                max = 0;
            }
            else
            {
                max = expTable.getWeaponExpCurrentMax(weapon.Level) - expTable.getWeaponExpCurrentMax(weapon.Level - 1);
                now = weapon.Exp - expTable.getWeaponExpCurrentMax(weapon.Level - 1);
            }
        }

        /// <summary>
        /// Replaces "Price" with the weapon's price and "SmithLevel" with the facility level, then
        /// evaluates the formula. The discount formula is not applied here.
        /// </summary>
        public int GetRepairCost(cWeapon w)
        {
            cConstantsWeapon constantsWeapon = cGameManager.GetInstance().ParamManager.ConstantsWeapon;
            string src = constantsWeapon.RpairPriceEval;
            int price = w.Data.Price;
            int level = base.Level;
            src = src.Replace("Price", price.ToString());
            src = src.Replace("SmithLevel", level.ToString());
            return cMath.EvaluateInteger(src);
        }

        /// <summary>
        /// Returns 0 for an empty material list. Otherwise the materials' total exp replaces
        /// "AddExp" in the price formula, and the facility discount is taken off. Then, if campaign
        /// is set and campaign No013 is open, its first parameter is taken off as a percentage. For
        /// example, 1000 after the discount with a parameter of 20 gives 800; both steps truncate.
        /// </summary>
        public int GetStrengtheningCost(cWeapon base_weapon, List<cWeapon> materials, bool campaign)
        {
            if (materials.Count <= 0)
            {
                return 0;
            }
            int strengtheningExp = this.GetStrengtheningExp(base_weapon, materials);
            cConstantsWeapon constantsWeapon = cGameManager.GetInstance().ParamManager.ConstantsWeapon;
            string src = constantsWeapon.CompositePriceEval;
            src = src.Replace("AddExp", strengtheningExp.ToString());
            int cost = cMath.EvaluateInteger(src);
            cost = this.Discount(cost);
            if (campaign)
            {
                cCampaignData data = cGameManager.GetInstance().ParamManager.ManagementData.getOpenCampaignData(eCampaignType.No013);
                if (data != null)
                {
                    cost -= (cost * data.getParam(0)) / 100;
                }
            }
            return cost;
        }
        /// <summary>
        /// Sums one formula result per material, and an empty list gives 0. PowerSum starts at
        /// CompositeExpBase and adds a bonus when the material matches the base weapon's ID, its
        /// type, its effect (not Non) or its element (not None). The material's mix value, its exp
        /// and PowerSum then replace the tokens in the formula. For example, a material matching
        /// only the type gives CompositeExpBase plus CompositeExpType.
        /// </summary>
        public int GetStrengtheningExp(cWeapon baseWeapon, List<cWeapon> materials)
        {
            cConstantsWeapon constantsWeapon = cGameManager.GetInstance().ParamManager.ConstantsWeapon;
            int num = 0;
            foreach (cWeapon weapon in materials)
            {
                int mixValue = weapon.MixValue;
                int exp = weapon.Exp;
                int num5 = constantsWeapon.CompositeExpBase;
                num5 += (baseWeapon.ID != weapon.ID) ? 0 : constantsWeapon.CompositeExpSame;
                num5 += (baseWeapon.Type != weapon.Type) ? 0 : constantsWeapon.CompositeExpType;
                num5 += ((baseWeapon.Effect == eWeaponEffect.Non) || (baseWeapon.Effect != weapon.Effect)) ? 0 : constantsWeapon.CompositeExpEffect;
                num5 += ((baseWeapon.Element == eElement.None) || (baseWeapon.Element != weapon.Element)) ? 0 : constantsWeapon.CompositeExpElement;
                string src = constantsWeapon.CompositeExpEval;
                src = src.Replace("CompositeParam", mixValue.ToString());
                src = src.Replace("Exp", exp.ToString());
                src = src.Replace("PowerSum", num5.ToString());
                num += cMath.EvaluateInteger(src);
            }
            return num;
        }

        /// <summary>
        /// The read order is fixed and must follow the data layout: the base amount table, then 20
        /// bytes, then 4 ints, then 8 ints.
        /// </summary>
        public override void load(cBinaryReader reader)
        {
            this.loadAmountTable(reader);
            this.m_MakeMax = new byte[20];
            for (int i = 0; i < 20; i++)
            {
                this.m_MakeMax[i] = reader.getByte();
            }
            this.m_WeaponCalcExpRate = new int[4];
            for (int j = 0; j < 4; j++)
            {
                this.m_WeaponCalcExpRate[j] = reader.getInt();
            }
            this.m_WeaponProgressCost = new int[8];
            for (int k = 0; k < 8; k++)
            {
                this.m_WeaponProgressCost[k] = reader.getInt();
            }
        }

        /// <summary>
        /// Run this through StartCoroutine and read Result only after it finishes; Result stays
        /// false unless the server answers with code 0.
        /// </summary>
        public IEnumerator repair(List<cWeapon> wpn)
        {
            this.m_Result = false;
            Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.repairWeapon(this, wpn));
            if (server.ResponseCode == 0)
            {
                this.m_Result = true;
            }
        }

        /// <summary>
        /// Same pattern as repair, sending the base weapon, the materials and both campaign flags
        /// in a composite request.
        /// </summary>
        public IEnumerator Strengthening(cWeapon baseWeapon, List<cWeapon> materials, bool cam_saccess, bool cam_discount)
        {
            this.m_Result = false;
            Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.compositeWeapon(this, baseWeapon, materials, cam_saccess, cam_discount));
            if (server.ResponseCode == 0)
            {
                this.m_Result = true;
            }
        }

        /// <summary>
        /// Same pattern as repair, sending a progress request for the base weapon.
        /// </summary>
        public IEnumerator Evolution(cWeapon baseWeapon)
        {
            this.m_Result = false;
            Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.progressWeapon(this, baseWeapon));
            if (server.ResponseCode == 0)
            {
                this.m_Result = true;
            }
        }

        /// <summary>
        /// Adds up GetRepairCost for each weapon, so an empty list costs 0.
        /// </summary>
        public int GetTotalRepairCost(List<cWeapon> w)
        {
            int num = 0;
            for (int i = 0; i < w.Count; i++)
            {
                num += this.GetRepairCost(w[i]);
            }
            return num;
        }

        public bool Result
        {
            get
            {
                return this.m_Result;
            }
        }
    }
}
