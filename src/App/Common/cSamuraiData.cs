/*
 * Holds one samurai's fixed master data, which load reads field by field from a binary record and
 * which draws name, nickname and flavor text from the text tables by ID. Most members are
 * read-only views of that data; others derive asset paths, voice cue names and special-quest
 * unlock levels from the ID or from AtlasSrc. Runtime-only state sits on top of this: the
 * full-size and thumbnail atlases, each with its own reference counter, which
 * loadAtlas/releaseAtlas and their thumbnail twins raise and lower in matching calls. It also
 * keeps a list of alternate actor models, chosen by a samurai's current weapon, level, grade and
 * rank. A per-ID "new" flag is kept in PlayerPrefs as single bits, 32 IDs to a key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Samurai.Network;

namespace Samurai.App.Common
{
	public class cSamuraiData
	{
		/// <summary>
		/// Each of these counts is both an array length and the number of entries load reads for
		/// that list, so changing one shifts the binary record layout after it.
		/// </summary>
		public const int RarityUpFeedMax = 5;
		/// <summary>
		/// Sizes both the absorption and the reflex arrays, and sets how many bytes load reads for
		/// each; the arrays are sized once, in the constructor.
		/// </summary>
		public static int WeakElementMax = 6;			//弱点属性最大数
		public const int CommandActionMax = 7;	
		public const int SamuraiSkillMax = 3;
		public const int LeaderSkillMax = 2;
		public const int EquipCompMax = 13;			//	装備可能な武具製作物数 
		public const int SamuraiTypeMax = 6;			//	武者の戦士の種類最大数

		/// <summary>
		/// Fixed slot positions in the seven-entry command action array;
		/// getCommandActionCustomDefault reads slot 3 directly through DefaultCustomCommandIndex.
		/// </summary>
		public const int AttackCommandActionIndex = 0;
		public const int DefenceCommandActionIndex = 1;
		public const int SkillFirstCommandActionIndex = 2;
		public const int SpecialCommandActionIndex = 5;	//	特殊攻撃（とりわけ奥義スキル）
		public const int CommonCommandActionIndex = 4;
		public const int DefaultCustomCommandIndex = 3;	//	カスタム時のデフォルトコマンド

		/// <summary>
		/// Thumbnail folders group IDs by hundreds; ThumbAtlasPath rounds AtlasSrc down to a
		/// multiple of this value.
		/// </summary>
		public const int ThumbFrac = 100;

		/// <summary>
		/// Set only by load; it builds the text keys, the PlayerPrefs NEW flag key and bit, and the
		/// profile text keys.
		/// </summary>
		private eSamurai m_ID;
		private string m_Name;		//	Text管理に移行（この値は旧Master管理）
		private string m_Nickname;	//	Text管理に移行（この値は旧Master管理）
		private string m_Flavor;	//	Text管理に移行（この値は旧Master管理）
		private eElement m_Element;
		private int m_DeckCost;
		private eSamuraiType[] m_SamuraiTypes;	
		private eWeaponType m_WeaponType;
		private int m_BaseExp;
		private eSamuraiParts m_SamuraiParts;
		private eFeedType m_FeedType;
		private eRare m_Rare;
		private eSamurai m_NextId;
		private eSamurai[] m_RarityUpFeedId;
		private eEquipComp[] m_EquipComp;		//	装備可能な武具製作物（不要だがサーバから取得するパラメータとして保有しておく）
		private eCommandAction[] m_CommandAction;
		private eSamuraiSkill[] m_SamuraiSkill;
		private eLeaderSkill[] m_LeaderSkill;
		private eSex m_Sex;
		private eGrowthType m_GrowthType;
		/// <summary>
		/// Both are stored in the record as a byte in hundredths and scaled by 0.01 in load.
		/// </summary>
		private float m_Scale;
		private float m_Uki;
		private int m_SpecialCommandQuest;    //  特殊攻撃が獲得できるクエスト
		/// <summary>
		/// Read from the record but also settable; every asset path, the actor name and the cue
		/// sheet name are built from it rather than from m_ID.
		/// </summary>
		private eSamurai m_AtlasSrc;           //  Atlasが設定されている武者
		private float m_ResistDown;
		private eSamurai m_UniqueId;
		private eSamurai m_UniqueImageId;

		private ushort m_SortNo;
		/// <summary>
		/// Stored as a byte offset by 90 degrees, so the range is -90 to 165.
		/// </summary>
		private short m_RotateY;
		private ushort m_AdditiveHPMax;
		private ushort m_AdditiveMPMax;
		private ushort m_AdditiveAtkMax;
		private ushort m_AdditiveDefMax;
		private ushort m_AdditiveMAtkMax;
		private ushort m_AdditiveMDefMax;
		private ushort m_AdditiveAgiMax;
		private ushort m_AdditiveLuckMax;
		private ushort m_AdditiveFaithMax;
		private ushort m_AdditiveCareMax;
		private eDispSamuraiType m_DispSamuraiType;

		/// <summary>
		/// Null until load runs, so every stat getter that goes through it throws before then.
		/// </summary>
		private cSamuraiParam m_Param;
		private int[] m_AbsorptionElement;      //  吸収属性
		private int[] m_ReflexElement;          //  反射属性

        /// <summary>
        /// The atlas fields, counters and switch list below are runtime state and are excluded from
        /// serialization.
        /// </summary>
        [NonSerialized]
        private cUIAtlas m_AtlasAsset;          //  武者のAtlas（ロード済みの場合のみ有効）

        [NonSerialized]
        private cUIAtlas m_ThumbAtlasAsset;     //	武者のサムネイル用Atlas
		/*-------------------------------------------------------------------*/
        [NonSerialized]
        private int m_AtlasRefer;           //  武者のAtlasの参照数（ロード数ではなく、参照されている数になっているので注意）

		[NonSerialized]
		private int m_ThumbAtlasRefer;		//	武者のThumbAtlasの参照数（ロード数ではなく、参照されている数になっているので注意）

		[NonSerialized]
		private SortedList<cSwitchSamuraiActorData, string> m_SwitchActorDataList;
		

		/// <summary>
		/// Upper bound of IDs whose NEW flag keys Initialize deletes.
		/// </summary>
		public static int Count = 1000;

        /// <summary>
        /// Allocates every fixed-size array so load can fill it by index; m_Param is not created
        /// here.
        /// </summary>
        public cSamuraiData()
        {
			m_SwitchActorDataList = new SortedList<cSwitchSamuraiActorData,string>();
            m_SamuraiTypes = new eSamuraiType[SamuraiTypeMax];
            m_RarityUpFeedId = new eSamurai[RarityUpFeedMax];
            m_EquipComp = new eEquipComp[EquipCompMax];
            m_CommandAction = new eCommandAction[CommandActionMax];
            m_SamuraiSkill = new eSamuraiSkill[SamuraiSkillMax];
            m_LeaderSkill = new eLeaderSkill[LeaderSkillMax];

            m_AbsorptionElement = new int[WeakElementMax];
            m_ReflexElement = new int[WeakElementMax];
        }

        public eSamurai ID
        {
            get
            {
                return this.m_ID;
            }
        }

        public string Name
        {
            get
            {
                return this.m_Name;
            }
        }

        public string Nickname
        {
            get
            {
                return this.m_Nickname;
            }
        }

        /// <summary>
        /// m_Flavor stays null when load finds no flavor text key, so callers get an empty string
        /// rather than null.
        /// </summary>
        public string Flavor
        {
            get
            {
                return this.m_Flavor != null ? this.m_Flavor : string.Empty;
            }
        }

        public int BaseExp
        {
            get
            {
                return this.m_BaseExp;
            }
        }

        public eSamuraiParts SamuraiParts
        {
            get
            {
                return this.m_SamuraiParts;
            }
        }

        public eElement Element
        {
            get
            {
                return this.m_Element;
            }
        }

        public int DeckCost
        {
            get
            {
                return m_DeckCost;
            }
        }

        public eSamuraiType[] SamuraiTypes
        {
            get
            {
                return this.m_SamuraiTypes;
            }
        }

        public eFeedType FeedType
        {
            get
            {
                return this.m_FeedType;
            }
        }

        public eRare Rare
        {
            get
            {
                return this.m_Rare;
            }
        }

        public eSamurai NextId
        {
            get
            {
                return this.m_NextId;
            }
        }

        public eSamurai[] RarityUpFeedId
        {
            get
            {
                return this.m_RarityUpFeedId;
            }
        }

        public eEquipComp[] EquipComp
        {
            get
            {
                return this.m_EquipComp;
            }
        }

        /// <summary>
        /// These stat getters read the cSamuraiParam built in load.
        /// </summary>
        public int HPMax
        {
            get
            {
                return this.m_Param.HP;
            }
        }

        public int MPMax
        {
            get
            {
                return this.m_Param.MP;
            }
        }

        public int Atk
        {
            get
            {
                return this.m_Param.Atk;
            }
        }

        public int Def
        {
            get
            {
                return this.m_Param.Def;
            }
        }

        public int MAtk
        {
            get
            {
                return this.m_Param.MAtk;
            }
        }

        public int MDef
        {
            get
            {
                return this.m_Param.MDef;
            }
        }

        public int Agi
        {
            get
            {
                return this.m_Param.Agi;
            }
        }

        public int Luck
        {
            get
            {
                return this.m_Param.Luck;
            }
        }

        public int Faith
        {
            get
            {
                return this.m_Param.Faith;
            }
        }

        public int Care
        {
            get
            {
                return this.m_Param.Care;
            }
        }
		//	Spパラメータ
		public int	Sp_Atk
		{
			get
			{
				return this.m_Param.Sp_Atk;
			}
		}
		public int Sp_Def
		{
			get
			{
				return this.m_Param.Sp_Def;
			}
		}
		public int Sp_MAtk
		{
			get
			{
				return this.m_Param.Sp_MAtk;
			}
		}
		public int Sp_MDef
		{
			get
			{
				return this.m_Param.Sp_MDef;
			}
		}
		/// <summary>
		/// Returns the stored cSamuraiParam object itself, so changes made through it change this
		/// data.
		/// </summary>
		public cSamuraiParam Param
		{
			get
			{
				return m_Param;
			}
		}
        public eWeaponType WeaponType
        {
            get
            {
                return this.m_WeaponType;
            }
        }

        public eSex Sex
        {
            get
            {
                return this.m_Sex;
            }
        }

        public eGrowthType GrowthType
        {
            get
            {
                return this.m_GrowthType;
            }
        }

        public float Scale
        {
            get
            {
                return this.m_Scale;
            }
        }

        public float Uki
        {
            get
            {
                return this.m_Uki;
            }
        }

        /// <summary>
        /// 特殊攻撃が獲得できるクエスト
        /// </summary>
        public int SpecialCommandQuest
        {
            get
            {
                return this.m_SpecialCommandQuest;
            }
        }

        public ushort SortNo
        {
            get
            {
                return this.m_SortNo;
            }
        }

        public float ResistDown
        {
            get
            {
                return this.m_ResistDown;
            }
        }
        public eSamurai UniqueId { get { return this.m_UniqueId; } }
        public eSamurai UniqueImageId { get { return this.m_UniqueImageId; } }

        /// <summary>
        /// Any index outside 0..2 yields None instead of throwing.
        /// </summary>
        public eSamuraiSkill getSamuraiSkill(int index)
        {
            return (index < 0 || index >= SamuraiSkillMax) ? eSamuraiSkill.None : this.m_SamuraiSkill[index];
        }

        /// <summary>
        /// Any index outside 0..1 yields None instead of throwing.
        /// </summary>
        public eLeaderSkill getLeaderSkill(int index)
        {
            return (index < 0 || index >= LeaderSkillMax) ? eLeaderSkill.None : this.m_LeaderSkill[index];
        }

        /// <summary>
        /// The additive maxima are read as unsigned 16-bit values (0 to 65535) and widened to int
        /// here.
        /// </summary>
        public int AdditiveHPMax
        {
            get
            {
                return m_AdditiveHPMax;
            }
        }

        public int AdditiveMPMax
        {
            get
            {
                return m_AdditiveMPMax;
            }
        }

        public int AdditiveAtkMax
        {
            get
            {
                return m_AdditiveAtkMax;
            }
        }

        public int AdditiveDefMax
        {
            get
            {
                return m_AdditiveDefMax;
            }
        }

        public int AdditiveMAtkMax
        {
            get
            {
                return m_AdditiveMAtkMax;
            }
        }

        public int AdditiveMDefMax
        {
            get
            {
                return m_AdditiveMDefMax;
            }
        }

        public int AdditiveAgiMax
        {
            get
            {
                return m_AdditiveAgiMax;
            }
        }

        public int AdditiveLuckMax
        {
            get
            {
                return m_AdditiveLuckMax;
            }
        }

        public int AdditiveFaithMax
        {
            get
            {
                return m_AdditiveFaithMax;
            }
        }

        public int AdditiveCareMax
        {
            get
            {
                return m_AdditiveCareMax;
            }
        }

        /// <summary>
        /// 武者の向き
        /// </summary>
        public int RotateY
        {
            get
            {
                return m_RotateY;
            }
        }

        /// <summary>
        /// 表示上に展開する兜隠しレベル（0が非表示、~1がフル表示、以降表示か否かの数値をビットで表す）
        /// </summary>
        public eDispSamuraiType DispSamuraiType
        {
            get
            {
                return m_DispSamuraiType;
            }
        }

        /// <summary>
        /// True when the record's next ID is None, meaning there is no further rarity step to move
        /// to.
        /// </summary>
        public bool IsRareMax
        {
            get
            {
                return m_NextId == eSamurai.None;
            }
        }

        /// <summary>
        /// Any index outside 0..6 yields None; in-range slots return what load read.
        /// </summary>
        public eCommandAction getCommandAction(int index)
        {
            return (index < 0 || index >= CommandActionMax) ? eCommandAction.None : this.m_CommandAction[index];
        }

        public eCommandAction getCommandActionCustomDefault()
        {
            return this.m_CommandAction[DefaultCustomCommandIndex];
        }

        /// <summary>
        /// Linear search that returns the lowest slot holding the action, so a duplicated action
        /// reports its first slot; None and absent actions give -1.
        /// </summary>
        public int getCommandActionIndex(eCommandAction id)
        {
            if (id != eCommandAction.None)
            {           
                for (int i = 0; i < CommandActionMax; i++)
                {
                    if (this.m_CommandAction[i] == id)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// The element's numeric value minus one is the slot, so an element with value 3 reads slot
        /// 2; None and Almighty return 0 before any lookup.
        /// </summary>
        public int getAbsorptionElement(eElement e)
        {
            if (e == eElement.None) return 0;
            if (e == eElement.Almighty) return 0;
            int idx = (int)e - 1;
            return this.m_AbsorptionElement[idx];
            
        }
        /// <summary>
        /// Same indexing as getAbsorptionElement, over the reflex table.
        /// </summary>
        public int getReflexElement(eElement e)
        {
            if (e == eElement.None) return 0;
            if (e == eElement.Almighty) return 0;
            int idx = (int)e - 1;
            return this.m_ReflexElement[idx];
        }

        /// <summary>
        /// Text keys pad the ID to four digits, so ID 12 looks up "CommonSamuraiName0012"; the
        /// binary fields follow in a fixed order.
        /// </summary>
        public void load(eSamurai id, cBinaryReader reader)
        {
            m_ID = id;
            m_Name = Text.Get(string.Format("CommonSamuraiName{0:0000}", (int)m_ID));
            m_Nickname = Text.Get(string.Format("CommonSamuraiNickName{0:0000}", (int)m_ID));
            string key = string.Format("CommonSamuraiFlavor{0:0000}", (int)m_ID);
            // Flavor is optional: when no key exists, m_Flavor is left as it was and Flavor
            // returns an empty string for a fresh instance.
            if (Text.Exists(key))
            {
                m_Flavor = Text.Get(key);
            }

            // The reader is sequential, so the order and width (ushort, short or byte) of each
            // read define the record layout; adding, removing or reordering a read misaligns every
            // later field.
            m_BaseExp = reader.getUShort();
            m_SamuraiParts = (eSamuraiParts)reader.getUShort();
            m_NextId = (eSamurai)reader.getUShort();
            for (int i = 0; i < RarityUpFeedMax; i++)
            {
                m_RarityUpFeedId[i] = (eSamurai)reader.getUShort();
            }
            for (int i = 0; i < EquipCompMax; i++)
            {
                m_EquipComp[i] = (eEquipComp)reader.getUShort();
            }

            // Fourteen signed 16-bit stats, passed to cSamuraiParam in the same order they are
            // read.
            int hpmax = reader.getShort();
            int mp = reader.getShort();
            int atk = reader.getShort();
            int def = reader.getShort();
            int matk = reader.getShort();
            int mdef = reader.getShort();
            int agi = reader.getShort();
            int luck = reader.getShort();
            int faith = reader.getShort();
            int care = reader.getShort();
			int sp_atk = reader.getShort();
			int sp_def = reader.getShort();
			int sp_matk = reader.getShort();
			int sp_mdef = reader.getShort();
            m_Param = new cSamuraiParam(hpmax, mp, atk, def, matk, mdef, agi, luck, faith, care, sp_atk, sp_def, sp_matk, sp_mdef);
            for (int i = 0; i < CommandActionMax; i++)
            {
                m_CommandAction[i] = (eCommandAction)reader.getUShort();
            }
            for (int i = 0; i < SamuraiSkillMax; i++)
            {
                m_SamuraiSkill[i] = (eSamuraiSkill)reader.getUShort();
            }
            for (int i = 0; i < LeaderSkillMax; i++)
            {
                m_LeaderSkill[i] = (eLeaderSkill)reader.getUShort();
            }
            m_SpecialCommandQuest = reader.getUShort();
            this.m_Element = (eElement)reader.getByte();
            this.m_DeckCost = reader.getByte();

            for (int i = 0; i < SamuraiTypeMax; i++)
            {
                m_SamuraiTypes[i] = (eSamuraiType)reader.getByte();
            }

            this.m_WeaponType = (eWeaponType)reader.getByte();
            this.m_FeedType = (eFeedType)reader.getByte();
            this.m_Rare = (eRare)reader.getByte();
            this.m_Sex = (eSex)reader.getByte();
            this.m_GrowthType = (eGrowthType)reader.getByte();
            // Hundredths to float: a byte of 150 gives a scale of 1.5, and the maximum is 2.55.
            this.m_Scale = reader.getByte() * 0.01f;
            this.m_Uki = reader.getByte() * 0.01f;
            // A byte of 90 gives 0, 0 gives -90 and 255 gives 165.
            this.m_RotateY = (short)(reader.getByte() - 90);
            this.m_SortNo = reader.getUShort();
            this.m_AtlasSrc = (eSamurai)reader.getUShort();
            // Absorption bytes are read in full before the reflex bytes, each WeakElementMax long,
            // indexed by element value minus one.
            for (int i = 0; i < WeakElementMax; i++)
            {
                m_AbsorptionElement[i] = reader.getByte();
            }

            for (int i = 0; i < WeakElementMax; i++)
            {
                m_ReflexElement[i] = reader.getByte();
            }

            // Same hundredths scaling as Scale, so 0 to 2.55.
            this.m_ResistDown = reader.getByte() * 0.01f;
            this.m_UniqueId = (eSamurai)reader.getUShort();
            this.m_UniqueImageId = (eSamurai)reader.getUShort();

            // Ten additive maxima, read in the same stat order as the first ten Param values.
            this.m_AdditiveHPMax = reader.getUShort();
            this.m_AdditiveMPMax = reader.getUShort();
            this.m_AdditiveAtkMax = reader.getUShort();
            this.m_AdditiveDefMax = reader.getUShort();
            this.m_AdditiveMAtkMax = reader.getUShort();
            this.m_AdditiveMDefMax = reader.getUShort();
            this.m_AdditiveAgiMax = reader.getUShort();
            this.m_AdditiveLuckMax = reader.getUShort();
            this.m_AdditiveFaithMax = reader.getUShort();
            this.m_AdditiveCareMax = reader.getUShort();
            this.m_DispSamuraiType = (eDispSamuraiType)reader.getByte();
        }

        //  本来とは違うAtlasを参照する場合があるため自分自身のID以外となる場合があります
        public eSamurai AtlasSrc
        {
            get
            {
                return m_AtlasSrc;
            }
            set
            {
                m_AtlasSrc = value;
            }
        }


        /// <summary>
        /// Built from AtlasSrc, so AtlasSrc 7 gives "VO_SAMURAI_0007" even when m_ID differs.
        /// </summary>
        public string CueSheetName
        {
            get
            {
                return System.String.Format("VO_SAMURAI_{0:0000}", (int)m_AtlasSrc);
            }
        }

        /// <summary>
        /// 特殊攻撃が獲得できるクエストレベルを取得
        /// </summary>
        /// <param name="quest_id"></param>
        /// <returns></returns>
        public int getSpecialCommandQuestLevel(int quest_id)
        {
            if (quest_id == m_SpecialCommandQuest) return 60;
            if (quest_id == m_SpecialCommandQuest - 1) return 30;
            if (quest_id == m_SpecialCommandQuest - 2) return 1;
            return -1;
        }

        /// <summary>
        /// 特殊攻撃が獲得できるクエストを開放するかチェック
        /// </summary>
        public void updateQuestOpen(int level)
        {
            if (m_SpecialCommandQuest != 0) //  特殊攻撃が獲得できない場合は0が入っている
            {
                updateQuestOpen(level, m_SpecialCommandQuest - 2, 1);
                updateQuestOpen(level, m_SpecialCommandQuest - 1, 2);
                updateQuestOpen(level, m_SpecialCommandQuest, 3);
            }
        }

        private void updateQuestOpen(int level, int quest, int stage)
        {
            // getSpecialCommandQuestLevel returns 1, 30 or 60 for the three quests passed in by
            // updateQuestOpen(level).
            if (level >= getSpecialCommandQuestLevel(quest))
            {
                cQuestInfomation quest_param = cGameManager.GetInstance().ParamManager.QuestTable.get(quest);
                if (!quest_param.checkQuestFlag(eQuestClearFlag.Unlock))
                {
                    quest_param.setQuestFlag(eQuestClearFlag.Unlock);
                }
            }
        }
		/*---------------------------------------------------------------------------*/
		/// <summary>
		/// つなる画像(3D)用データ
		/// </summary>
        public cUIAtlas AtlasAsset
        {
            get
            {
                return m_AtlasAsset;
            }
            set
            {
                m_AtlasAsset = value;
            }
        }


		/// <summary>
		/// サムネイル表示下ようデータ
		/// </summary>
        public cUIAtlas ThumbAtlasAsset
        {
            get
            {
                return m_ThumbAtlasAsset;
            }
            set
            {
                m_ThumbAtlasAsset = value;
            }
        }


        /// <summary>
        /// アクター名のベース
        /// 実際のパスはこれにProjectに根差したパスを追加
        /// </summary>
        public string ActorNameBase
        {
            // AtlasSrc 42 gives "samurai_0042"; D4 pads to four digits, the same as the 0000
            // format used elsewhere.
            get
            {
                return String.Format("samurai_{0:D4}", (int)AtlasSrc);
            }
        }

        /// <summary>
        /// The default actor path, e.g. "Actor/Samurai/samurai_0042/samurai_0042"; getActorPath
        /// falls back to it when no switch data matches.
        /// </summary>
        public string ActorPath
        {
            get
            {
                string actorName = ActorNameBase;
                return "Actor/Samurai/" + actorName + "/" + actorName;
            }
        }


        /// <summary>
        /// つなる画像(3D)用データのパス
        /// </summary>
        public string AtlasPath
        {
            get
            {
                //  表示に使う武者の情報のみに特化しているため、AtlasSrcのみで問題ない
                return System.String.Format("Actor2D/Samurai/samurai_{0:0000}/samurai_{1:0000}", (int)AtlasSrc, (int)AtlasSrc);
            }
        }

        /// <summary>
        /// サムネイル表示下ようデータのパス
        /// </summary>
		public string ThumbAtlasPath
		{
			get
			{
				// Integer division rounds the folder ID down to hundreds: AtlasSrc 1234 gives
				// folder samurai_1200 and file samurai_1234_s, and 42 gives folder samurai_0000.
				return System.String.Format("Actor2D/SamuraiThumb/samurai_{0:0000}/samurai_{1:0000}_s", (int)AtlasSrc / ThumbFrac * ThumbFrac, (int)AtlasSrc);
			}
		}


        /// <summary>
        /// The counter is raised on every call, before any yield and whether or not a load happens,
        /// so each call needs one matching releaseAtlas. The first call loads the atlas through the
        /// resource manager; later calls only add a reference to the loaded asset.
        /// </summary>
        public IEnumerator loadAtlas(bool DLCDownloadMode = false)
        {
            m_AtlasRefer++;
            if (AtlasAsset == null)
            {
                // In DLC download mode the asset-bundle check and fetch are skipped and only the
                // resource manager load runs.
                if (!DLCDownloadMode)
                {
                    //  AndroidのOBBファイル対応のために、存在していない場合はAssetBundleからの読み込みを試みる
                    cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
                    if (gabb.HighSpecMode)      //  高スペック専用なので、低スペックモードの場合は意味がないためだしてはいけない
                    {
                        if (!gabb.hasSamuraiActor2D(this))
                        {
                            yield return cGameManager.StartCoroutine(gabb.loadSamuraiActor2D(this));
                        }
                    }
                }

                cResourceManager rm = cGameManager.GetInstance().ResourceManager;

                string name = AtlasPath;
                cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(name, false);

                // Polls once per frame until the async load ends, then keeps the atlas and
                // releases the loader object.
                while (sync.IsLoading)
                {
                    yield return null;
                }

                AtlasAsset = sync.UIAtlas;
                sync.Release();
            }
            else
            {
                //  参照を存在
                AtlasAsset.AddReference();
            }
        }

        /// <summary>
        /// Two counts move together here: the asset's own count from Release and m_AtlasRefer.
        /// After two loadAtlas calls, the first release leaves both at 1. The second brings the
        /// asset to 0, clears it and zeroes m_AtlasRefer, so the lower block is skipped. If
        /// m_AtlasRefer reaches 0 first, the field is cleared without another Release.
        /// </summary>
        public void releaseAtlas()
        {
            if (AtlasAsset != null)
            {
                int num = AtlasAsset.Release();
                if (num == 0)
                {
                    AtlasAsset = null;
                    m_AtlasRefer = 0;
                }
            }


            //  AtlasAssetがnullの場合、参照が抜けている場合があるかも知れないということで、参照数を使用する
            if (m_AtlasRefer > 0)
            {
                m_AtlasRefer--;
                if (m_AtlasRefer == 0)
                {
                    //  使っていないと考えられるので、nullにしておきます
                    AtlasAsset = null;
                }
            }
        }

        /// <summary>
        /// Null while no atlas is loaded.
        /// </summary>
        public UIAtlas getAtlas()
        {
            return AtlasAsset != null ? AtlasAsset.UIAtlas : null;
        }

        // アトラスに指定したスプライトが存在するかをチェック
        public Vector2 getAtlasSize(string key)
        {
            // Returns Vector2.zero whenever no atlas is loaded.
            return AtlasAsset != null ? AtlasAsset.GetSize(key) : Vector2.zero;
        }

        /// <summary>
        /// Same counting and loading flow as loadAtlas, except that DLCDownloadMode is also
        /// forwarded to LoadUIAtlasAsync.
        /// </summary>
        public IEnumerator loadThumbAtlas(bool DLCDownloadMode = false)
        {
            m_ThumbAtlasRefer++;
            if (ThumbAtlasAsset == null)
            {
                if (!DLCDownloadMode)
                {
                    //  AndroidのOBBファイル対応のために、存在していない場合はAssetBundleからの読み込みを試みる
                    cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
                    if (gabb.HighSpecMode)      //  高スペック専用なので、低スペックモードの場合は意味がないためだしてはいけない
                    {
                        if (!gabb.hasSamuraiThumb(this))
                        {
                            yield return cGameManager.StartCoroutine(gabb.loadSamuraiThumb(this));
                        }
                    }
                }

                cResourceManager rm = cGameManager.GetInstance().ResourceManager;

                string name = ThumbAtlasPath;
                cMbResourceAsyncLoader sync = rm.LoadUIAtlasAsync(name, DLCDownloadMode);

                while (sync.IsLoading)
                {
                    yield return null;
                }

                ThumbAtlasAsset = sync.UIAtlas;
                sync.Release();
            }
            else
            {
                //  参照を存在
                ThumbAtlasAsset.AddReference();
            }
        }

        /// <summary>
        /// Same two-counter logic as releaseAtlas, applied to the thumbnail atlas.
        /// </summary>
        public void releaseThumbAtlas()
        {
            if (ThumbAtlasAsset != null)
            {
                int num = ThumbAtlasAsset.Release();
                if (num == 0)
                {
                    ThumbAtlasAsset = null;
                    m_ThumbAtlasRefer = 0;
                }
            }


            //  AtlasAssetがnullの場合、参照が抜けている場合があるかも知れないということで、参照数を使用する
            if (m_ThumbAtlasRefer > 0)
            {
                m_ThumbAtlasRefer--;
                if (m_ThumbAtlasRefer == 0)
                {
                    //  使っていないと考えられるので、nullにしておきます
                    ThumbAtlasAsset = null;
                }
            }
        }

        public UIAtlas getThumbAtlas()
        {
            return ThumbAtlasAsset != null ? ThumbAtlasAsset.UIAtlas : null;
        }

        // アトラスに指定したスプライトが存在するかをチェック
        public Vector2 getThumbAtlasSize(string key)
        {
            return ThumbAtlasAsset != null ? ThumbAtlasAsset.GetSize(key) : Vector2.zero;
        }

        /// <summary>
        /// Only acts when the atlas is loaded. It raises both the asset's count and m_AtlasRefer,
        /// so another holder can later call releaseAtlas once; when nothing is loaded it does
        /// nothing.
        /// </summary>
        public void AddReferenceAtlas()
        {
            if (AtlasAsset != null)
            {
                AtlasAsset.AddReference();
                m_AtlasRefer++;
            }
        }

        /// <summary>
        /// Thumbnail counterpart of AddReferenceAtlas, with the same loaded-only behaviour.
        /// </summary>
        public void AddReferenceThumbAtlas()
        {
            if (ThumbAtlasAsset != null)
            {
                ThumbAtlasAsset.AddReference();
                m_ThumbAtlasRefer++;
            }
        }

        /// <summary>
        /// The key holds ID / 32 and the bit holds ID % 32: ID 70 uses "NEW_SAM2" and bit 1
        /// &lt;&lt; 6 = 64. A missing key reads as -1, all bits set, so every samurai counts as new
        /// until its bit is cleared.
        /// </summary>
        public bool IsNew
        {
            get
            {
                int bit = PlayerPrefs.GetInt(NewLabel, -1);
                return (bit & NewFlag) != 0;
            }

            // Read-modify-write keeps the other 31 IDs' bits in the same key; clearing one bit on
            // a missing key stores -1 minus that bit, which leaves its neighbours marked new.
            set
            {
                string key = NewLabel;
                int bit = PlayerPrefs.GetInt(NewLabel, -1);
                if (value == true)
                {
                    bit |= NewFlag;
                }
                else
                {
                    bit &= ~NewFlag;
                }
                PlayerPrefs.SetInt(key, bit);
            }
        }

        private string NewLabel
        {
            get
            {
                int index = (int)m_ID >> 5;
                return "NEW_SAM" + index;
            }
        }

        private int NewFlag
        {
            get
            {
                int index = (int)m_ID & 0x1f;
                return 1 << index;
            }
        }

        /// <summary>
        /// Count &gt;&gt; 5 is 31, and the inclusive loop deletes keys 0 through 31, covering IDs 0
        /// to 1023; afterwards every ID reads as new again.
        /// </summary>
        public static void Initialize()
        {
            int count = Count >> 5;
            for (int i = 0; i <= count; i++)
            {
                string key = "NEW_SAM" + i;
                PlayerPrefs.DeleteKey(key);
            }
        }

        // 声の担当
        public string VoiceActor
        {
            get
            {
                // Only the Normal feed type gets a per-ID credit; every other type shares the
                // single "none" text.
                return (FeedType == eFeedType.Normal) ? Text.Get(string.Format("SamuraiProfileCV{0:0000}", (int)m_ID)) : Text.Get("SamuraiProfileCVNone");
            }
        }

        // イラストの担当
        public string Illustrator
        {
            get
            {
                return (FeedType == eFeedType.Normal) ? Text.Get(string.Format("SamuraiProfileIllustrator{0:0000}", (int)m_ID)) : Text.Get("SamuraiProfileIllustratorNone");
            }
        }

		/// <summary>
		/// Whether a key is already present is decided by the SortedList's key comparison; on a
		/// duplicate, the existing entry is kept and a warning naming this samurai's ID is logged.
		/// </summary>
		public void addSwitchActorData(cSwitchSamuraiActorData data)
		{
			if (!m_SwitchActorDataList.ContainsKey(data))
			{
				m_SwitchActorDataList.Add(data, data.ActorName);
			}
			else
			{
				Debug.LogWarning("already contains " + this.ID);
			}
		}

		/// <summary>
		/// 装備武器や精霊石情報を渡して切り替えデータを取得します。
		/// </summary>
		/// <param name="samurai">武者インスタンス</param>
		/// -----------------------------------------------
		public cSwitchSamuraiActorData getSwitchSamuraiActorData(cSamurai samurai)
		{
			// Each key must pass four checks: weapon, level, grade (EquipCompCount) and rank
			// (SamuraiPartsLevel). The first key in sorted order that passes all four is returned,
			// and a null samurai or no match gives null.
			if (samurai != null)
			{
				foreach (cSwitchSamuraiActorData key in m_SwitchActorDataList.Keys)
				{
					if (key == null) continue;

					if (!key.checkWeapon(samurai.Weapon))
					{
						continue;
					}
					if (!key.checkLevel(samurai.Level))
					{
						continue;
					}
					if (!key.checkGrade(samurai.EquipCompCount))
					{
						continue;
					}
					if (!key.checkRank(samurai.SamuraiPartsLevel))
					{
						continue;
					}
					return key;
				}
			}

			return null;
		}
		/// <summary>
		/// 武者インスタンスを渡して、条件を満たしていたらそのパスを取得します。満たしていなかったらデフォルトパスを取得します。
		/// </summary>
		/// <param name="samurai">武者アクターのパスを付ける先の武者</param>
		/// --------------------------------------------------------
		public string getActorPath(cSamurai samurai)
		{
			// Uses the actor folder name stored with the matching switch data; otherwise falls
			// back to ActorPath, which is built from AtlasSrc.
			cSwitchSamuraiActorData key = this.getSwitchSamuraiActorData(samurai);
			if (key != null)
			{
				string actorName = m_SwitchActorDataList[key];
				return "Actor/Samurai/" + actorName + "/" + actorName;
			}
			return this.ActorPath;
		}
		//	end of file
	}
}
