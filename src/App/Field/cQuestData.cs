/*
 * Holds one quest's settings read from a binary record. These are the clear condition, time limit,
 * base life decrease and enemy appearance value. Each of three difficulty levels adds a trophy,
 * ratio, experience, power and three missions with rewards. The coroutine load waits for the
 * reader to finish loading, parses it through the reader overload, then releases the reader, so
 * values are valid only after it completes. Level and mission indices at or above their counts
 * fall back to entry 0. LifeDecrease is reduced by active campaigns on every read.
 */
using System.Collections;
using System.Linq;
using Samurai.App.Common;
using System;

namespace Samurai.App.Field {
    public class cQuestData {
        public struct sDifficultyParam {
            public int Level;
            public cItem Trophy;
            public int Ratio;
            public int Exp;
            public sMissionParam[] Mission;
            public uint Power;
            // The trophy as the parts index reads it, and the difficulty that the entry's index stands for.
            public cItem Item { get { return Trophy; } }
            /// <summary>
            /// Valid only on entries whose Trophy was set; load leaves Trophy null when the
            /// category is Unknown or the ID is 0.
            /// </summary>
            public int Num { get { return Trophy.Count; } }
            public eQuestDifficulty Difficulty;
        }
        public struct sMissionParam {
            public eMissionTerm Term;
            public int X;
            public cItem Item;
        }
        public const int LevelCount = 3;
        public const int MissionCount = 3;
        private eQuestClear m_Clear;
        private float m_TimeLimit;
        private int m_LifeDecrease;
        private int m_EnemyAppear;
        private int m_Prolog;
        private int m_Epilog;
        /// <summary>
        /// Always three entries, one per difficulty, with Difficulty set from the index in load.
        /// </summary>
        private sDifficultyParam[] m_DifficultyParam =
            new sDifficultyParam[LevelCount];
        public cQuestData() {
        }
        public eQuestClear Clear {
            get {
                return m_Clear;
            }
        }
        public float TimeLimit {
            get {
                return this.m_TimeLimit;
            }
            set {
                this.m_TimeLimit = value;
            }
        }
        public int LifeDecrease {
            get {
                // Both campaigns cut a percentage of the base value, so the cuts add rather than
                // compound, and integer division truncates. A base of 40 with 25 and 50 gives 40 -
                // 10 - 20 = 10, and cuts summing past 100 percent give 0.
                int life = this.m_LifeDecrease;
                // キャンペーンのパラメータを使う
                cManagementData ml = cGameManager.GetInstance().ParamManager.ManagementData;
                cCampaignData st = ml.getOpenCampaignData(eCampaignType.No014);
                if (st != null) {
                    life -= (this.m_LifeDecrease * st.getParam(0) / 100);
                }
                st = ml.getOpenCampaignData(eCampaignType.No006);
                if (st != null) {
                    life -= (this.m_LifeDecrease * st.getParam(0) / 100);
                }
                return (life >= 0) ? life : 0;
            }
        }
        public int EnemyAppear {
            get {
                return this.m_EnemyAppear;
            }
        }
        public int getDifficultyIndexFromItem(cItem item) {
            // Returns -1 when no entry's trophy matches item under the == comparison.
            return Array.FindIndex(this.m_DifficultyParam, v => v.Trophy == item);
        }

		public sDifficultyParam[] getTrophyParts()
		{
			// Entries without a trophy, or with a trophy outside the Parts category, are dropped;
			// the result holds copies of the structs, so editing it does not change this quest.
			return(this.m_DifficultyParam.Where(v => v.Trophy != null && v.Trophy.Category == eItemCategory.Parts).ToArray());
		}

        public sDifficultyParam getDifficultyParam(int level) {
            // Only indices of LevelCount or more are redirected to entry 0, so a level of 3 reads
            // the first difficulty.
            if (level > 0 && LevelCount <= level) {
                level = 0;
            }
            return this.m_DifficultyParam[level];
        }
        public sMissionParam getMissionParam(int level, int count) {
            if (level > 0 && LevelCount <= level) {
                level = 0;
            }
            if (count > 0 && MissionCount <= count) {
                count = 0;
            }
            return this.m_DifficultyParam[level].Mission[count];
        }
        public cItem getMissionReward(int level, int count) {
            if (level > 0 && LevelCount <= level) {
                level = 0;
            }
            if (count > 0 && MissionCount <= count) {
                count = 0;
            }
            return this.m_DifficultyParam[level].Mission[count].Item;
        }
        public string getMissionText(int level, int count) {
            if (level > 0 && LevelCount <= level) {
                level = 0;
            }
            if (count > 0 && MissionCount <= count) {
                count = 0;
            }
            eMissionTerm term =
                m_DifficultyParam[level].Mission[count].Term;
            int x = m_DifficultyParam[level].Mission[count].X;

            // The term's numeric value picks the text key, for example QuestMissionTerm2, and X is
            // passed as format argument 0.
            string source = Text.Get("QuestMissionTerm" + ((int)term).ToString());
            return string.Format(source, x);
        }
        public void load(cBinaryReader Reader) {
            // Fields are read in a fixed order that must match the data layout, so inserting or
            // reordering a read shifts every later value. The time limit arrives as an unsigned
            // short and is stored as a float.
            this.m_Clear = (eQuestClear)Reader.getUShort();
            this.m_TimeLimit = Reader.getUShort();
            this.m_LifeDecrease = Reader.getUShort();
            this.m_EnemyAppear = Reader.getUShort();

            eItemCategory itemCategory;
            uint itemID;
            int itemNum;
            for (int i = 0; i < LevelCount; ++i) {
                this.m_DifficultyParam[i] = new sDifficultyParam();

                this.m_DifficultyParam[i].Level = Reader.getShort();
                this.m_DifficultyParam[i].Difficulty = (eQuestDifficulty)i;

                // An item is created only when the category is known and the ID is nonzero;
                // otherwise Trophy stays null, and the mission Item below follows the same rule.
                itemCategory = (eItemCategory)Reader.getShort();
                itemID = (uint)Reader.getShort();
                itemNum = Reader.getUShort();

                if (itemCategory != eItemCategory.Unknown && itemID != 0) {
                    this.m_DifficultyParam[i].Trophy =
                        new cItem(itemCategory, itemID, itemNum);
                }
                this.m_DifficultyParam[i].Ratio = Reader.getShort();
                this.m_DifficultyParam[i].Exp = Reader.getInt();

                this.m_DifficultyParam[i].Mission = new sMissionParam[MissionCount];
                for (int j = 0; j < MissionCount; ++j) {
                    this.m_DifficultyParam[i].Mission[j] = new sMissionParam();

                    this.m_DifficultyParam[i].Mission[j].Term = (eMissionTerm)Reader.getUShort();
                    this.m_DifficultyParam[i].Mission[j].X = Reader.getShort();

                    itemCategory = (eItemCategory)Reader.getShort();
                    itemID = (uint)Reader.getShort();
                    itemNum = Reader.getUShort();

                    if (itemCategory != eItemCategory.Unknown && itemID != 0) {
                        this.m_DifficultyParam[i].Mission[j].Item =
                            new cItem(itemCategory, itemID, itemNum);
                    }
                }

                // Power follows the three missions and closes each difficulty's block.
                this.m_DifficultyParam[i].Power = Reader.getUInt();
            }
        }
        public IEnumerator load(string filename) {
            cBinaryReader Reader = new cBinaryReader();
            Reader.loadAndOpen(filename);
            // Yields one frame at a time until the reader reports it is done loading.
            while (Reader.IsLoading) {
                yield return null;
            }

            this.load(Reader);

            Reader.close();
            Reader.unload();
        }
    }
}
