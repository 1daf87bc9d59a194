/*
 * Loads the game's parameter tables from binary files and hands them to the rest of the game
 * through getters and properties. initialize starts a coroutine on the shared loader. That
 * coroutine fetches every file under Param/ through one cBinaryReader, then opens each named file
 * in turn. It fills arrays indexed by enum value and copies constants into fields and into static
 * limits on other classes. Callers must wait for IsLoadFinished before using any table. The class
 * also holds per-session state such as the chosen field, quest difficulty, boost item and enemy
 * deck. Notice callbacks registered at construction track mission clears, intimacy level-ups and a
 * gem campaign flag, which later coroutines turn into dialogs.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Samurai.App
{
    public class cGameParamManager
    {
		/// <summary>
		/// Experience table, filled from the shared parameter reader straight after the constants
		/// during load.
		/// </summary>
		private cExpTable m_ExpTable;

        /// <summary>
        /// Server wrapper built with a back-reference to this manager; its Time is what every skin
        /// lookup at the end of the class is measured against.
        /// </summary>
        private Network.cGameServer m_GameServer;

        private Common.cPlayer m_Player;
        private Common.cPlayerOption m_Option;
        private Common.cOfficialInfomation m_Infomation;
        /// <summary>
        /// Each table array here is indexed by the numeric value of its enum id, because every
        /// loader builds entry i by passing the enum cast of i. All of them stay null until the
        /// load coroutine reaches them.
        /// </summary>
        private Common.cKunoichiData[] m_KunoichiData;
        private Common.cSamuraiData[] m_SamuraiData;
        private Common.cCommandActionData[] m_CommandActionData;
        private Common.cKunoichiSkillData[] m_KunoichiSkillData;
        private Common.cKunoichiCommandData[] m_KunoichiCommandData;
        private Common.cKunoichiGradeData[] m_KunoichiGradeData;
        private Common.cIntimateData[] m_IntimateData;
        private Common.cSamuraiSkillData[] m_SamuraiSkillData;
        private Common.cLeaderSkillData[] m_LeaderSkillData;
        private Common.cEnemyData[] m_EnemyData;
        private Common.cEnemyActionData[] m_EnemyActionData;
        private Common.cEnemySkillData[] m_EnemySkillData;
        private Common.cBattleStatusData[] m_BattleStatusData;
        private Common.cDrillSetData[] m_DrillSetData;
        /// <summary>
        /// Root folder passed to the reader's loadAll; every parameter file opened by name during
        /// load lives under it.
        /// </summary>
        private string m_Path;
        private string m_QuestPath;
        /// <summary>
        /// Exists only while load runs. Each loader opens one named file, reads it in a fixed order
        /// and closes it before the next loader runs, so only one file is open at a time.
        /// </summary>
        private cBinaryReader m_Reader;
        private Common.cDeck m_EnemyDeck;
        private Common.cGemPool m_EnemyGemPool;
        /// <summary>
        /// Compared with m_FieldData.ID by checkFieldData to tell whether the loaded field still
        /// matches the one selected.
        /// </summary>
        private int m_FieldID;
        private Common.eQuestDifficulty m_Difficulty;
        private Field.cFieldData m_FieldData;
        private Field.cContinuousFieldData m_ContinuousFieldData;
        private Common.eBoostItem m_BoostItem;
        private Common.cUIRemembrance m_UIRemembrance;
        private Network.cMultiplayFieldData m_MultiplayFieldData;
        private Common.cEquipCompData[] m_EquipCompData;
        private Common.cWeaponData[] m_WeaponData;
        private Common.cWeaponProgressItemData[] m_WeaponProgressItemData;
        private Common.cBoostItemData[] m_BoostItemData;
        private Common.cMobileItemData[] m_MobileItemData;
        private Common.cEquipItemData[] m_EquipItemData;
        private Common.cMaterialItemData[] m_MaterialItemData;
        private Common.cDrillItemData[] m_DrillItemData;
        private Common.cSamuraiPartsData[] m_SamuraiPartsData;
        private Common.cGachaTicketData[] m_GachaTicketData;
        private Common.cEventItemData[] m_EventItemData;
        private Common.cCasinoItemData[] m_CasinoItemData;
        private Common.cMarkItemData[] m_MarkItemData;
        private Common.cKeyItemData[] m_KeyItemData;
        private Common.cItemPackItemData[] m_ItemPackItemData;
        private Common.cBattleCureItemData[] m_BattleCureItemData;
        private Common.cSkipTicketData[] m_SkipTicketData;
        /// <summary>
        /// Seven item entries that aren't read from the item file; loadItemData builds them from a
        /// shared prefix and a fixed key.
        /// </summary>
        private Common.cDummyItemData m_MoneyItemData;
        private Common.cDummyItemData m_GemItemData;
        private Common.cDummyItemData m_PointItemData;
        private Common.cDummyItemData m_MultiContinueItemData;
        private Common.cDummyItemData m_PlayerExpItemData;
        private Common.cDummyItemData m_PlayerLifeItemData;
        private Common.cDummyItemData m_MedalItemData;
        private Common.cMultiplayQuestData[] m_MultiplayQuestData;
        private Common.cConstantsSamuraiData m_ConstantsSamuraiData;
        private Common.cConstantsSamuraiLevelupData m_ConstantsSamuraiLevelupData;
        private Common.cConstantsSamuraiTypeMag m_ConstantsSamuraiTypeMag;
        private Common.cConstantsEquipItemData m_ConstantsEquipItemData;
        private Common.cConstantsSamuraiSell m_ConstantsSamuraiSell;
        private Common.cConstantsSamuraiRarityUp m_ConstantsSamuraiRarityUp;
        private Common.cConstantsWeapon m_ConstantsWeapon;
        private Battle.cBattleConstantsData m_BattleConstantsData;
        private Battle.cBattleConstantsTableData m_BattleConstantsTableData;
        private Home.cFacilitySpa m_FacilitySpa;
        private Home.cFacilityCasino m_FacilityCasino;
        private Home.cFacilityTraining m_FacilityTraining;
        private Home.cFacilityPharmacy m_FacilityPharmacy;
        private Home.cFacilitySmith m_FacilitySmith;
        private Home.cFacilityMarket m_FacilityMarket;
        /// <summary>
        /// Same type as m_FacilityMarket but constructed with false instead of true; both read
        /// their own block from the Facility file.
        /// </summary>
        private Home.cFacilityMarket m_FacilityStore;
        private Home.cFacilityMedalStore m_FacilityMedalStore;
        private Common.cQuestTable m_QuestTable;
        private Common.cQuestOpenList m_QuestOpenList;
        private Common.cItemDropQuestTable m_ItemDropQuestTable;
        private Common.cQuestEnvironmentTable m_QuestEnvironmentTable;
        private Common.cMission m_Mission;
        private Common.cManagementData m_ManagementData;
        private Common.cTutorialTable m_TutorialTable;
        private Common.cUIEnvironmentTable m_UIEnvironmentTable;
        private Common.cPvPData m_PvPData;
        private Common.cTowerListData m_TowerListData;
        private Common.cTowerData m_TowerData;
        private Common.cTower m_Tower;
        private Common.cSkinData m_SkinData;
        private Common.cPartsQuestTable m_PartsQuestTable;
        /// <summary>
        /// Raw kunoichi constants table; the Kunoichi* properties read fixed slots of it.
        /// </summary>
        private int[] m_ConstantsKunoichi;
        private int m_AddSamuraiSlotByGem;
        private int m_AddWeaponSlotByGem;
        private int m_AddItemSlotByGem;
        private int m_SamuraiSlotMax;
        private int m_WeaponSlotMax;
        private int m_ItemSlotMax;
        /// <summary>
        /// Zero means not read yet; TipsCount fills it from the text table on first use.
        /// </summary>
        private int m_TipsCount;
        private int m_DeckMax;
        private int m_DeckSamuraiMax;
        private int m_GiftBoxMax;
        /// <summary>
        /// Read as an int from the constants file and cast straight to the difficulty enum.
        /// </summary>
        private Common.eQuestDifficulty m_DifficultyLimit;
        private int m_MoneyExchangeRate;
        private int m_ApLimit;
        private int m_ApRecoverSec;
        private int m_TowerHandiInterval;
        private int m_TowerHandiLimit;
        /// <summary>
        /// True from the first step of the load coroutine until its last; m_IsLoadFinished turns
        /// true only when every table is in place.
        /// </summary>
        private bool m_IsLoading;
        private bool m_IsLoadFinished;
        /// <summary>
        /// Default-seeded System.Random, separate from the UnityEngine.Random calls used for the
        /// XOR masks and the tips.
        /// </summary>
        private System.Random m_Random;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public cGameParamManager()
        {
            // The XOR masks are set before any table object is created or loaded. They are static
            // on the data classes and derive from the network manager's device ID, which therefore
            // has to be available when this constructor runs.
            m_Path = "Param/";
            m_QuestPath = "Quest/";
            setupXorMask();
            m_ExpTable = new cExpTable();
            m_Player = new Common.cPlayer();
            m_Option = new Common.cPlayerOption();
            m_Infomation = new Common.cOfficialInfomation();
            m_GameServer = new Network.cGameServer(this);
            m_FacilitySpa = new Home.cFacilitySpa();
            m_FacilityCasino = new Home.cFacilityCasino();
            m_FacilityTraining = new Home.cFacilityTraining();
            m_FacilityPharmacy = new Home.cFacilityPharmacy();
            m_FacilitySmith = new Home.cFacilitySmith();
            // Market and Store share a type and differ only in the flag passed here.
            m_FacilityMarket = new Home.cFacilityMarket(true);
            m_FacilityStore = new Home.cFacilityMarket(false);
            m_FacilityMedalStore = new Home.cFacilityMedalStore();
            m_QuestTable = new Common.cQuestTable();
            m_QuestOpenList = new Common.cQuestOpenList();
            m_ItemDropQuestTable = new Common.cItemDropQuestTable();
            m_QuestEnvironmentTable = new Common.cQuestEnvironmentTable();
            m_Mission = new Common.cMission();
            m_ManagementData = new Common.cManagementData();
            m_TutorialTable = new Common.cTutorialTable();
            m_UIEnvironmentTable = new Common.cUIEnvironmentTable();
            m_UIRemembrance = new Common.cUIRemembrance();
            m_PvPData = new Common.cPvPData();
            m_TowerListData = new Common.cTowerListData();
            // Stays null until loadOpenedTowerData finds an opened tower and reads its file.
            m_TowerData = null;
            m_Tower = new Common.cTower();
            m_SkinData = new Common.cSkinData();
            m_PartsQuestTable = new Common.cPartsQuestTable();
            m_FieldID = 0;
            m_MultiplayQuestData = null;
            m_Difficulty = Common.eQuestDifficulty.Normal;
            m_Random = new System.Random();

            // The four notice handlers and the before-notice reset are registered through the
            // static cNetworkRequest methods. InitCampaignFlag runs ahead of each batch, so the
            // campaign flag starts false and is set only when that batch carries an update.
            AddNoticeCallback(m_QuestOpenList.CheckNotice);
            AddNoticeCallback(CheckMissionClear);
            AddNoticeCallback(CheckIntimate);
            AddNoticeCallback(CheckCampainFlagUpdate);
            AddBeforeNoticeCallback(InitCampaignFlag);
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~cGameParamManager()
        {
            // Runs when the garbage collector finalizes the object. It removes the same five
            // handlers the constructor added, then drops the table and facility references.
            RemoveNoticeCallback(m_QuestOpenList.CheckNotice);
            RemoveNoticeCallback(CheckMissionClear);
            RemoveNoticeCallback(CheckIntimate);
            RemoveNoticeCallback(CheckCampainFlagUpdate);
            RemoveBeforeNoticeCallback(InitCampaignFlag);

            m_KunoichiData = null;
            m_SamuraiData = null;
            m_CommandActionData = null;
            m_KunoichiSkillData = null;
            m_KunoichiCommandData = null;
            m_KunoichiGradeData = null;
            m_IntimateData = null;
            m_SamuraiSkillData = null;
            m_LeaderSkillData = null;
            m_EnemyData = null;
            m_EnemyActionData = null;
            m_BattleStatusData = null;
            m_DrillSetData = null;
            m_EquipCompData = null;
            m_WeaponData = null;
            m_BoostItemData = null;
            m_MobileItemData = null;
            m_EquipItemData = null;
            m_MaterialItemData = null;
            m_DrillItemData = null;
            m_SamuraiPartsData = null;
            m_GachaTicketData = null;
            m_EventItemData = null;
            m_CasinoItemData = null;
            m_MarkItemData = null;
            m_KeyItemData = null;
            m_ItemPackItemData = null;
            m_BattleCureItemData = null;
            m_MultiplayQuestData = null;
            m_ConstantsSamuraiData = null;
            m_ConstantsSamuraiLevelupData = null;
            m_ConstantsSamuraiTypeMag = null;
            m_BattleConstantsData = null;
            m_FacilitySpa = null;
            m_FacilityCasino = null;
            m_FacilityTraining = null;
            m_FacilityPharmacy = null;
            m_FacilitySmith = null;
            m_FacilityMarket = null;
            m_FacilityStore = null;
            m_FacilityMedalStore = null;
            m_QuestTable = null;
            m_QuestOpenList = null;
            m_ItemDropQuestTable = null;
            m_QuestEnvironmentTable = null;
            m_Mission = null;
            m_ManagementData = null;
            m_UIEnvironmentTable = null;
            m_UIRemembrance = null;
            m_PvPData = null;
            m_TowerListData = null;
            m_TowerData = null;
            m_Tower = null;
            m_SkinData = null;
            m_Random = null;
            m_PartsQuestTable = null;
        }

        /// <summary>
        /// 端末IDを元にXORマスクを作成
        /// </summary>
        private int createXorMask()
        {
            // Builds a 32-bit mask from the first four ASCII bytes of the device ID, each shifted
            // by a random offset, so two calls for the same device generally give different masks.
            string deviceId = Network.cNetworkManager.GetInstance().DeviceID;
            // Encoding.ASCII.GetBytes throws ArgumentNullException if DeviceID is null, so the
            // network manager must hold an ID before this runs.
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(deviceId);
            int length = bytes.Length;
            int mask = 0;
            for (int i = 0; i < 4; i++)
            {
                // Shifting before each OR leaves the first byte in the top 8 bits. After four
                // passes the bytes sit in order from high to low, and the mask uses all 32 bits.
                mask <<= 8;
                // Positions past the end of a short ID use 65 in place of a real character.
                int code = (i < length) ? bytes[i] : 65;
                // Integer UnityEngine.Random.Range excludes its upper bound, so the offset runs
                // from -32 to 31. The & 255 wraps the sum into one byte: code 20 with offset -30
                // gives -10, stored as 246; code 250 with offset 20 gives 270, stored as 14.
                mask |= (code + UnityEngine.Random.Range(-32, 32)) & 255;
            }
            return mask;
        }

        /// <summary>
        /// 各クラスのXORマスクを設定
        /// </summary>
        private void setupXorMask()
        {
            // Each class gets its own independently drawn mask, so the eight masks generally
            // differ from each other and from run to run.
            Common.cSamuraiParam.XorMask = createXorMask();
            Common.cSamurai.XorMask = createXorMask();
            Common.cSamuraiCommand.XorMask = createXorMask();
            Common.cWeapon.XorMask = createXorMask();
            Common.cKunoichi.XorMask = createXorMask();
            Common.cEnemyData.XorMask = createXorMask();
            Common.cEnemy.XorMask = createXorMask();
            Common.cQuestInfomation.XorMask = createXorMask();
        }

        public Network.cGameServer GameServer
        { get { return m_GameServer; } }

        public cExpTable ExpTable
        {
            get { return m_ExpTable; }
        }

        public Home.cPrefabControllerHomeUIUnitList.eSelectType UnitSelectType { get; set; }

        #region テーブル参照ブロック

        /// <summary>
        /// くのいちのパラメータデータを取得
        /// </summary>
        public Common.cKunoichiData getKunoichiData(Common.eKunoichi id)
        {
            // Like every enum getter in this region, this indexes the array directly. An id at or
            // past the loaded count throws IndexOutOfRangeException, and before load the array is
            // null.
            return m_KunoichiData[(int)id];
        }

        /// <summary>
        /// さむらいのパラメータデータを取得
        /// </summary>
        public Common.cSamuraiData getSamuraiData(Common.eSamurai id)
        {
            return m_SamuraiData[(int)id];
        }

        /// <summary>
        /// さむらいのパラメータデータをクエストIDから取得
        /// </summary>
        /// 現状では特殊スキルにしか対応していない
        /// <param name="questId"></param>
        /// <returns></returns>
        public Common.cSamuraiData getSamuraiDataFromQuest(int questId)
        {
            // Returns the first samurai in table order whose SpecialCommandQuest equals questId or
            // exceeds it by one or two. For example, SpecialCommandQuest 105 matches quests 103,
            // 104 and 105. Returns null when no samurai matches.
            foreach (var data in m_SamuraiData)
            {
                if (questId == data.SpecialCommandQuest ||
                    questId == data.SpecialCommandQuest - 1 ||
                    questId == data.SpecialCommandQuest - 2)
                {
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// アクションデータを取得
        /// </summary>
        public Common.cCommandActionData getCommandActionData( Common.eCommandAction id )
        {
            return m_CommandActionData[(int)id];
        }
	
	    /// <summary>
        /// くのいちスキルデータを取得
        /// </summary>
        public Common.cKunoichiSkillData getKunoichiSkillData(Common.eKunoichiSkill id)
        {
            return m_KunoichiSkillData[(int)id];
        }
	
	    /// <summary>
        /// くのいち必殺技データを取得
        /// </summary>
        public Common.cKunoichiCommandData getKunoichiCommandData(Common.eKunoichiCommand id)
        {
            return m_KunoichiCommandData[(int)id];
        }

	    /// <summary>
        /// くのいち段位データを取得
        /// </summary>
        public Common.cKunoichiGradeData getKunoichiGradeData(Common.cKunoichi kunoichi)
        {
            // Matches on both the kunoichi's ID and its current Grade. The result is null when the
            // grade table has no row for that pair.
            var index = m_KunoichiGradeData.FindIndex(v => v.Kunoichi == kunoichi.ID &&
                                                      v.Grade == kunoichi.Grade);
            if (index == -1)
            {
                return null;
            }
            return m_KunoichiGradeData[index];
        }

        /// <summary>
        /// くのいち段位データの最大値を取得
        /// </summary>
        public int GetGradeMax(Common.cKunoichi kunoichi)
        {
            // Returns the highest Grade among the rows for this kunoichi. LINQ Max throws
            // InvalidOperationException when no row has this kunoichi's ID.
            return m_KunoichiGradeData.Where(x => x.Kunoichi == kunoichi.ID)
                                      .Select(x => x.Grade)
                                      .Max();
        }

	    /// <summary>
        /// くのいち親密度データを取得
        /// </summary>
        public Common.cIntimateData getIntimateData(Common.eIntimate id)
        {
            return m_IntimateData[(int)id];
        }

	    /// <summary>
        /// くのいち親密度データを取得
        /// </summary>
        public Common.cIntimateData getIntimateDataFromNum(uint num)
        {
            // Scans in table order and returns the first level whose inclusive Min..Max range
            // holds num. For example, with ranges 1–99 and 100–299, num 99 returns the first and
            // num 100 the second. A value above every range falls through to the last entry.
            foreach (var data in m_IntimateData)
            {
                // レベルが最低レベルの物は、判定に使用しない
                if (data.Intimate == Common.eIntimate.Lv000)
                {
                    continue;
                }

                if (data.IntimateValueMin <= num && data.IntimateValueMax >= num)
                {
                    return data;
                }
            }

            // 範囲外の場合、最大レベルを返す
            return m_IntimateData[m_IntimateData.Length - 1];
        }

	    /// <summary>
        /// さむらいスキルデータを取得
        /// </summary>
        public Common.cSamuraiSkillData getSamuraiSkillData(Common.eSamuraiSkill id)
        {
            return m_SamuraiSkillData[(int)id];
        }
	
	    /// <summary>
        /// リーダースキルデータを取得
        /// </summary>
        public Common.cLeaderSkillData getLeaderSkillData(Common.eLeaderSkill id)
        {
            return m_LeaderSkillData[(int)id];
        }

        /// <summary>
        /// 敵データを取得
        /// </summary>
        public Common.cEnemyData getEnemyData( Common.eEnemy id )
        {
            return m_EnemyData[(int)id];
        }

        /// <summary>
        /// フィールドの読み込み用に敵データを用意する: アイコンの id を入れ、読み込み用プール
        /// (cGameManager.CacheLoadingPool) に無ければ slot の位置 (プールに無い slot なら末尾) に入れて返す.
        /// slot に null を渡すとプールの空き (null) に入る.
        /// </summary>
        public Common.cEnemyData initEnemyData( Common.eEnemy id, int[] iconIds, int level, Common.cEnemyData slot )
        {
            // IconIds are written onto the shared table entry itself, so every later getEnemyData
            // for this id sees the same icons.
            Common.cEnemyData data = getEnemyData( id );
            data.IconIds = iconIds;
            List<Common.cEnemyData> pool = cGameManager.GetInstance().CacheLoadingPool;
            // An entry already in the pool stays where it is. Otherwise slot's position is reused:
            // IndexOf(null) finds the first null element, which is how a null slot fills a free
            // place. When slot isn't in the pool, the data is appended at the end.
            if ( !pool.Contains( data ) )
            {
                int index = pool.IndexOf( slot );
                if ( index >= 0 )
                {
                    pool[index] = data;
                }
                else
                {
                    pool.Add( data );
                }
            }
            return data;
        }
	
	    /// <summary>
        /// 敵アクションデータを取得
        /// </summary>
        public Common.cEnemyActionData getEnemyActionData(Common.eEnemyAction id)
        {
            return m_EnemyActionData[(int)id];
        }
	
	    /// <summary>
        /// 敵スキルデータを取得
        /// </summary>
        public Common.cEnemySkillData getEnemySkillData(Common.eEnemySkill id)
        {
            return m_EnemySkillData[(int)id];
        }
	
	    /// <summary>
        /// バトルステータスデータを取得
        /// </summary>
        public Common.cBattleStatusData getBattleStatusData(Common.eBattleStatus id)
        {
            return m_BattleStatusData[(int)id];
        }
	
        /// <summary>
        /// ドリルセットデータを取得
        /// </summary>
        public Common.cDrillSetData getDrillSetData(Common.eDrillSet id)
        {
            return m_DrillSetData[(int)id];
        }
	
	    /// <summary>
        /// 装備品組み合わせデータを取得
        /// </summary>
        public Common.cEquipCompData getEquipCompData(Common.eEquipComp id)
        {
            return m_EquipCompData[(int)id];
        }
	
	    /// <summary>
        /// 武具データを取得
        /// </summary>
        public Common.cWeaponData getWeaponData(Common.eWeapon id)
        {
            return m_WeaponData[(int)id];
        }

        /// <summary>
        /// 武具プログレスアイテムデータを取得
        /// </summary>
        public Common.cWeaponProgressItemData getWeaponProgressItemData(Common.eWeaponProgressItem id)
        {
            return m_WeaponProgressItemData[(int)id];
        }

        /// <summary>
        /// 修業アイテムデータを取得
        /// </summary>
        public Common.cBoostItemData getBoostItemData(Common.eBoostItem id)
        {
            return m_BoostItemData[(int)id];
        }

        /// <summary>
        /// 道具アイテムデータを取得
        /// </summary>
        public Common.cMobileItemData getMobileItemData(Common.eMobileItem id)
        {
            return m_MobileItemData[(int)id];
        }

        /// <summary>
        /// 合成用の装備アイテムデータを取得
        /// </summary>
        public Common.cEquipItemData getEquipItemData(Common.eEquipItem id)
        {
            return m_EquipItemData[(int)id];
        }

        /// <summary>
        /// 素材用のアイテムデータを取得
        /// </summary>
        public Common.cMaterialItemData getMaterialItemData(Common.eMaterialItem id)
        {
            return m_MaterialItemData[(int)id];
        }

        /// <summary>
        /// 訓練用のアイテムデータを取得
        /// </summary>
        public Common.cDrillItemData getDrillItemData(Common.eDrillItem id)
        {
            return m_DrillItemData[(int)id];
        }

        /// <summary>
        /// 普通のアイテムパックの アイテムデータを取得
        /// </summary>
        public Common.cItemPackItemData getItemPackItemData(uint id)
        {
            // id is unsigned, so only the upper bound needs checking; an out-of-range id returns
            // null instead of throwing.
            if (id >= m_ItemPackItemData.Length)
            {
                return null;
            }
            return m_ItemPackItemData[id];
        }

        /// <summary>
        /// 育成用のアイテムデータを取得
        /// </summary>
        public Common.cBattleCureItemData getBattleCureItemData(Common.eBattleCure id)
        {
            return m_BattleCureItemData[(int)id];
        }

		public Common.cSkipTicketData getSkipTicketData(Common.eSkipTicket id)
		{
			return m_SkipTicketData[(int)id];
		}

        /// <summary>
        /// さむらい素材アイテムデータを取得
        /// </summary>
        public Common.cSamuraiPartsData getSamuraiPartsData(Common.eSamuraiParts id)
        {
            return m_SamuraiPartsData[(int)id];
        }

        /// <summary>
        /// ElementからSamuraiAlbumの要素をとるために作成
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public Common.cSamuraiPartsData getSamuraiPartsData(Common.eElement element)
        {
            // Returns the first parts entry in table order whose Element matches, or null when
            // none does.
            foreach (var item in m_SamuraiPartsData)
            {
                if (item.Element == element)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// ガチャチケットデータを取得
        /// </summary>
        public Common.cGachaTicketData getGachaTicketData(Common.eGachaTicket id)
        {
            return m_GachaTicketData[(int)id];
        }

	    /// <summary>
        /// イベントアイテムデータを取得
        /// </summary>
        public Common.cEventItemData getEventItemData(Common.eEventItem id)
        {
            return m_EventItemData[(int)id];
        }

	    /// <summary>
        /// カジノアイテムデータを取得
        /// </summary>
        public Common.cCasinoItemData getCasinoItemData(Common.eCasinoItem id)
        {
            return m_CasinoItemData[(int)id];
        }

        /// <summary>
        /// マークアイテムデータを取得
        /// </summary>
        public Common.cMarkItemData getMarkItemData(Common.eMarkItem id)
        {
            return m_MarkItemData[(int)id];
        }

	    /// <summary>
        /// キーアイテムデータを取得
        /// </summary>
        public Common.cKeyItemData getKeyItemData(Common.eKeyItem id)
        {
            return m_KeyItemData[(int)id];
        }

        /// <summary>
        /// 小判アイテムデータを取得
        /// </summary>
        public Common.iItemData getMoneyItemData()
        {
            // The dummy item getters return objects built at the end of loadItemData; they are
            // null before load.
            return m_MoneyItemData;
        }

        /// <summary>
        /// お手当券アイテムデータを取得
        /// </summary>
        public Common.iItemData getGemItemData()
        {
            return m_GemItemData;
        }

        /// <summary>
        /// 技能ポイントアイテムデータを取得
        /// </summary>
        public Common.iItemData getPointItemData()
        {
            return m_PointItemData;
        }

        /// <summary>
        /// コンティニュー券アイテムデータを取得
        /// </summary>
        public Common.iItemData getMultiContinueItemData()
        {
            return m_MultiContinueItemData;
        }

        /// <summary>
        /// プレイヤー経験値アイテムーデータを取得
        /// </summary>
        public Common.iItemData getPlayerExpItemData()
        {
            return m_PlayerExpItemData;
        }

        /// <summary>
        /// プレイヤー体力アイテムーデータを取得
        /// </summary>
        public Common.iItemData getPlayerLifeItemData()
        {
            return m_PlayerLifeItemData;
        }

        /// <summary>
        /// メダルアイテムデータを取得
        /// </summary>
        public Common.iItemData getMedalItemData()
        {
            return m_MedalItemData;
        }
	
	    /// <summary>
        /// 定数テーブルのさむらい関連データを取得
        /// </summary>
        public Common.cConstantsSamuraiData ConstantsSamuraiData
        {
            get { return m_ConstantsSamuraiData; }
        }
	
	    /// <summary>
        /// 定数テーブルのさむらい経験値関連データを取得
        /// </summary>
        public Common.cConstantsSamuraiLevelupData ConstantsSamuraiLevelupData
        {
            get { return m_ConstantsSamuraiLevelupData; }
        }

        /// <summary>
        /// 定数テーブルのさむらい属性補正関連データを取得
        /// </summary>
        public Common.cConstantsSamuraiTypeMag ConstantsSamuraiTypeMag
        {
            get { return m_ConstantsSamuraiTypeMag; }
        }

        /// <summary>
        /// バトル定数テーブルデータ
        /// </summary>
        public Battle.cBattleConstantsData BattleConstantsData
        {
            get { return m_BattleConstantsData; }
        }

        /// <summary>
        /// バトル定数テーブルだいたーい
        /// </summary>
        public Battle.cBattleConstantsTableData BattleConstantsTableData
        {
            get { return m_BattleConstantsTableData; }
        }

        /// <summary>
        /// 定数テーブルの装備関連データを取得
        /// </summary>
        public Common.cConstantsEquipItemData ConstantsEquipItemData
        {
            get
            {
                return m_ConstantsEquipItemData;
            }
        }

        /// <summary>
        /// マルチプレイクエストのデータを取得
        /// </summary>
        /// <param name="multiplayQuestId"></param>
        /// <returns></returns>
        public Common.cMultiplayQuestData getMultiplayQuestData(int multiplayQuestId)
        {
            // Bounds-checked, unlike the enum getters: ids outside the table return null. The
            // array itself must already be loaded.
            if(0 <= multiplayQuestId && multiplayQuestId < m_MultiplayQuestData.Length) {
                return m_MultiplayQuestData[multiplayQuestId];
            }
            return null;
        }

        /// <summary>
        /// 定数テーブルのさむらい売却関連データを取得
        /// </summary>
        public Common.cConstantsSamuraiSell ConstantsSamuraiSell
        {
            get { return m_ConstantsSamuraiSell; }
        }
	
	    /// <summary>
        /// 定数テーブルのさむらいレア度上昇関連データを取得
        /// </summary>
        public Common.cConstantsSamuraiRarityUp ConstantsSamuraiRarityUp
        {
            get { return m_ConstantsSamuraiRarityUp; }
        }

        /// <summary>
        /// 定数テーブルの武具関連データを取得
        /// </summary>
        public Common.cConstantsWeapon ConstantsWeapon
        {
            get { return m_ConstantsWeapon; }
        }

        /// <summary>
        /// アイテムパックの数を取得
        /// </summary>
        public int MaxCountItemPack
        {
            get
            {
                // LINQ Count() on an array equals its Length: the number of packs read from the
                // item file.
                return m_ItemPackItemData.Count();
            }
        }
        #endregion

        #region マルチプレイ関連
        /// <summary>
        /// マルチプレイクエストのデータを取得。DEBUG専用
        /// </summary>
        /// <param name="questId"></param>
        /// <returns></returns>
        public int findMultiplayQuestDataIDForDebug(int questId)
        {
            // Returns the ID of the first row whose QuestID matches, or 0 when none does, so a
            // miss can't be told from a row whose ID is 0.
            foreach(var data in m_MultiplayQuestData)
            {
                if(questId == data.QuestID)
                {
                    return data.ID;
                }
            }
            return 0;
        }

        /// <summary>
        /// マルチプレイクエストのデータを取得。DEBUG専用
        /// </summary>
        /// <param name="questId"></param>
        /// <returns></returns>
        public uint findMultiplayFieldIDForDebug(int questId)
        {
            // Same first-match scan as above, returning that row's FieldID, or 0 when nothing
            // matches.
            foreach (var data in m_MultiplayQuestData)
            {
                if (questId == data.QuestID)
                {
                    return data.FieldID;
                }
            }
            return 0;
        }

        public int getMultiplayQuestDataCount()
        {
            // Returns 0 before the multiplay table has been loaded rather than touching a null
            // array.
            if (m_MultiplayQuestData == null)
            {
                return 0;
            }
            return m_MultiplayQuestData.Length;
        }
        #endregion

        #region ゲーム内キャンペーン
        public bool IsOpenGemBuyCampain()
        {
            // Reset to false by InitCampaignFlag before each notice batch and set again by
            // CheckCampainFlagUpdate.
            return m_GemBuyCampain;
        }
        #endregion

        #region メモリ反映
        /// <summary>
        /// パラメータデータを読み込み
        /// </summary>
        public void initialize()
        {
            // パラメータマネージャの種類に関係なく、1つのMonobehaviourからキックする
            aMb mb = cResourceManager.GetLoader();
    		// Returns at once. The work runs as a coroutine on the loader MonoBehaviour, so
    		// callers must poll IsLoading or IsLoadFinished.
    		mb.StartCoroutine( load() );
        }

        /// <summary>
        /// パラメータロード処理
        /// </summary>
        private IEnumerator load()
        {
            // Set first so observers see loading from the coroutine's first step.
            m_IsLoading = true;

            // パラメータ一括読み込み
            m_Reader = new cBinaryReader();
			// Every file under Param/ is fetched as one batch. Nothing can be opened by name until
			// IsLoading on the reader clears, hence the wait loop.
			m_Reader.loadAll( m_Path );
    		while( m_Reader.IsLoading)
    		{
    		    yield return null;
    		}

            // Constants come first. Besides filling this manager's own fields, they write static
            // limits on cItem, cPlayer, cFieldData and cPvPData.
            loadConstantsData();
			m_ExpTable.loadExpData(m_Reader);
            loadManagementData();

            // Each yield return null ends this frame's share of the work, spreading table parsing
            // over several frames.
            yield return null;

            loadKunoichiData();
            loadSamuraiData();

            yield return null;

		    loadCommandActionData();

            yield return null;

		    loadKunoichiSkillData();
		    loadKunoichiCommandData();
		    loadSamuraiSkillData();
		    loadLeaderSkillData();
		    loadKunoichiGradeData();
		    loadIntimateData();

            yield return null;

		    loadEnemyData();
		    loadEnemyActionData();
		    loadEnemySkillData();
		    loadBattleStatusData();
		    loadDrillSetData();

            yield return null;

            // All item tables come from one file, read in one call.
            loadItemData();

            yield return null;

		    loadEquipCompData();
		    loadFacilityData();
			loadQuestTableData();
            loadMissionData();
			loadTutorialTableData();

            yield return null;

            loadUITableData();
			loadPvPData();
			loadTowerData();
			loadMultiplayQuestData();
            loadSkinData();
            // Must follow loadSamuraiData: it attaches each switch-actor record to the samurai
            // entry it targets.
            loadSwitchActorData();

			// 部位クエスト
			yield return m_PartsQuestTable.load();

    		// The reader is released only after every table, including the parts quest table
    		// awaited just above, has been read. m_Reader is null after this.
    		m_Reader.unload();
    		m_Reader = null;

            setupDebugPlayer();
            // If any step above throws, the coroutine stops there, leaving IsLoading true and
            // IsLoadFinished false.
            m_IsLoading = false;
            m_IsLoadFinished = true;

    	}

        public bool IsLoading
        {
            get { return m_IsLoading; }
        }

        public bool IsLoadFinished
        {
            get { return m_IsLoadFinished; }
        }

        private void loadManagementData()
        {
            // Three files feed the same ManagementData object in this order: base data, campaign
            // bonus, then campaign.
            m_Reader.open("Management");
            m_ManagementData.load(m_Reader);
            m_Reader.close();

            m_Reader.open("CampaignBonus");
            m_ManagementData.loadCampaignBonus(m_Reader);
            m_Reader.close();

            m_Reader.open("Campaign");
            m_ManagementData.loadCampaign(m_Reader);
            m_Reader.close();
        }

		private void loadTutorialTableData()
		{
			m_Reader.open("Tutorial");
			m_TutorialTable.load(m_Reader);
			m_Reader.close();
		}

		/// <summary>
        /// くのいちパラメータをロード
        /// </summary>
        private void loadKunoichiData()
        {
    		// File layout: an int count, then that many records. Each record reads itself and
    		// receives its index as the enum id, which keeps array index and enum value equal for
    		// getKunoichiData.
    		m_Reader.open("Kunoichi");

    		int num = m_Reader.getInt();
    		// The count is also published as a static on the data class.
    		Common.cKunoichiData.Count = num;
    		m_KunoichiData = new Common.cKunoichiData[num];

    		for(int i = 0; i < num; i++)
    		{
    			m_KunoichiData[i] = new Common.cKunoichiData();
    			m_KunoichiData[i].load( (Common.eKunoichi)i, m_Reader );
    		}

    		m_Reader.close();
        }
	
	    /// <summary>
		/// さむらいパラメータをロード
		/// </summary>
		private void loadSamuraiData()
		{
			m_Reader.open("Samurai");
	
			int num = m_Reader.getInt();
			Common.cSamuraiData.Count = num;
			m_SamuraiData = new Common.cSamuraiData[num];
	
			for(int i = 0; i < num; i++)
			{
				m_SamuraiData[i] = new Common.cSamuraiData();
				m_SamuraiData[i].load( (Common.eSamurai)i, m_Reader );
			}
	
			m_Reader.close();
		}
	
		/// <summary>
		/// コマンドのアクションパラメータをロード
		/// </summary>
		private void loadCommandActionData()
		{
			m_Reader.open("CommandAction");
	
			int num = m_Reader.getInt();
			// Same count-then-records layout as loadKunoichiData, without publishing the count.
			m_CommandActionData = new Common.cCommandActionData[num];
	
			for(int i = 0; i < num; i++)
			{
				m_CommandActionData[i] = new Common.cCommandActionData();
				m_CommandActionData[i].load( (Common.eCommandAction)i, m_Reader );
			}
	
			m_Reader.close();
		}
	
	    /// <summary>
		/// くのいちスキルパラメータをロード
		/// </summary>
		private void loadKunoichiSkillData()
		{
			m_Reader.open("KunoichiSkill");
	
			int num = m_Reader.getInt();
			m_KunoichiSkillData = new Common.cKunoichiSkillData[num];
	
			for(int i = 0; i < num; i++)
			{
				m_KunoichiSkillData[i] = new Common.cKunoichiSkillData();
				m_KunoichiSkillData[i].load( (Common.eKunoichiSkill)i, m_Reader );
			}
	
			m_Reader.close();
		}
	
		/// <summary>
		/// くのいち必殺技パラメータをロード
		/// </summary>
		private void loadKunoichiCommandData()
		{
			m_Reader.open("KunoichiCommand");
	
			int num = m_Reader.getInt();
			m_KunoichiCommandData = new Common.cKunoichiCommandData[num];
	
			for(int i = 0; i < num; i++)
			{
				m_KunoichiCommandData[i] = new Common.cKunoichiCommandData(null);
				m_KunoichiCommandData[i].load( (Common.eKunoichiCommand)i, m_Reader );
			}
	
			m_Reader.close();
		}
	
		/// <summary>
		/// くのいち段位パラメータをロード
		/// </summary>
		private void loadKunoichiGradeData()
		{
			m_Reader.open("KunoichiGrade");
	
			int num = m_Reader.getInt();
			m_KunoichiGradeData = new Common.cKunoichiGradeData[num];
	
			for(int i = 0; i < num; i++)
			{
				m_KunoichiGradeData[i] = new Common.cKunoichiGradeData(null);
				m_KunoichiGradeData[i].load( (Common.eKunoichiGrade)i, m_Reader );
			}
	
			m_Reader.close();
		}
	
		/// <summary>
		/// くのいち親密度パラメータをロード
		/// </summary>
		private void loadIntimateData()
		{
			m_Reader.open("Intimate");
	
			int num = m_Reader.getInt();
			m_IntimateData = new Common.cIntimateData[num];
	
			for(int i = 0; i < num; i++)
			{
				m_IntimateData[i] = new Common.cIntimateData(null);
				m_IntimateData[i].load( (Common.eIntimate)i, m_Reader );
			}
	
			m_Reader.close();
		}
	
		/// <summary>
		/// さむらいスキルパラメータをロード
		/// </summary>
		private void loadSamuraiSkillData()
		{
			m_Reader.open("SamuraiSkill");
	
			int num = m_Reader.getInt();
			m_SamuraiSkillData = new Common.cSamuraiSkillData[num];
	
			for(int i = 0; i < num; i++)
			{
				m_SamuraiSkillData[i] = new Common.cSamuraiSkillData();
				m_SamuraiSkillData[i].load( (Common.eSamuraiSkill)i, m_Reader );
			}
	
			m_Reader.close();
		}
	
		/// <summary>
		/// リーダースキルパラメータをロード
		/// </summary>
		private void loadLeaderSkillData()
		{
			m_Reader.open("LeaderSkill");
	
			int num = m_Reader.getInt();
			m_LeaderSkillData = new Common.cLeaderSkillData[num];
	
			for(int i = 0; i < num; i++)
			{
				m_LeaderSkillData[i] = new Common.cLeaderSkillData();
				m_LeaderSkillData[i].load( (Common.eLeaderSkill)i, m_Reader );
			}
	
			m_Reader.close();
		}

        /// <summary>
        /// 敵パラメータをロード
        /// </summary>
        private void loadEnemyData()
        {
			m_Reader.open("Enemy");

			int num = m_Reader.getInt();
			// The enemy count is published statically, as for kunoichi and samurai.
			Common.cEnemyData.Count = num;
			m_EnemyData = new Common.cEnemyData[num];

			for(int i = 0; i < num; i++)
			{
				m_EnemyData[i] = new Common.cEnemyData();
				m_EnemyData[i].load( (Common.eEnemy)i, m_Reader );
			}

			m_Reader.close();
        }
	
	    /// <summary>
		/// 敵アクションパラメータをロード
		/// </summary>
		private void loadEnemyActionData()
		{
			m_Reader.open("EnemyAction");
	
			int num = m_Reader.getInt();
			m_EnemyActionData = new Common.cEnemyActionData[num];
	
			for(int i = 0; i < num; i++)
			{
				m_EnemyActionData[i] = new Common.cEnemyActionData();
				m_EnemyActionData[i].load( (Common.eEnemyAction)i, m_Reader );
			}
	
			m_Reader.close();
		}
	
	    /// <summary>
		/// 敵スキルパラメータをロード
		/// </summary>
		private void loadEnemySkillData()
		{
			m_Reader.open("EnemySkill");
	
			int num = m_Reader.getInt();
			m_EnemySkillData = new Common.cEnemySkillData[num];
	
			for(int i = 0; i < num; i++)
			{
				m_EnemySkillData[i] = new Common.cEnemySkillData();
				m_EnemySkillData[i].load( (Common.eEnemySkill)i, m_Reader );
			}
	
			m_Reader.close();
		}
	
		/// <summary>
		/// バトルステータスパラメータをロード
		/// </summary>
		private void loadBattleStatusData()
		{
			m_Reader.open("BattleStatus");
	
			int num = m_Reader.getInt();
			m_BattleStatusData = new Common.cBattleStatusData[num];
	
			for(int i = 0; i < num; i++)
			{
				m_BattleStatusData[i] = new Common.cBattleStatusData();
				m_BattleStatusData[i].load( (Common.eBattleStatus)i, m_Reader );
			}
	
			m_Reader.close();
		}

		/// <summary>
		/// ドリルセットパラメータをロード
		/// </summary>
		private void loadDrillSetData()
		{
			// No file is read here. The table is 301 default-constructed entries, so
			// getDrillSetData accepts ids 0 to 300.
			m_DrillSetData = new Common.cDrillSetData[301];

			for (int i = 0; i < 301; i++)
			{
				m_DrillSetData[i] = new Common.cDrillSetData();
			}
		}

        /// <summary>
        /// 装備品パラメータをロード
        /// </summary>
        private void loadItemData()
        {
			// One Item file holds every item table back to back, each block starting with its own
			// int count. Each block begins where the previous one ended, so reordering or skipping
			// a read would misparse every block after it.
			m_Reader.open("Item");

            // 武具
			int num = m_Reader.getInt();
            // Each block publishes its count as a static on its data class before or after
            // allocating the array.
            Common.cWeaponData.Count = num;
			m_WeaponData = new Common.cWeaponData[num];

			for(int i = 0; i < num; i++)
			{
                m_WeaponData[i] = new Common.cWeaponData();
				m_WeaponData[i].load( (Common.eWeapon)i, m_Reader );
			}

            // 武具プログレス用アイテム
            num = m_Reader.getInt();
            m_WeaponProgressItemData = new Common.cWeaponProgressItemData[num];
            Common.cWeaponProgressItemData.Count = num;

            for (int i = 0; i < num; i++)
            {
                m_WeaponProgressItemData[i] = new Common.cWeaponProgressItemData();
                m_WeaponProgressItemData[i].load((Common.eWeaponProgressItem)i, m_Reader);
            }

			// 修業アイテム
			num = m_Reader.getInt();
            Common.cBoostItemData.Count = num;
			m_BoostItemData = new Common.cBoostItemData[num];

			for(int i = 0; i < num; i++)
			{
                m_BoostItemData[i] = new Common.cBoostItemData();
				m_BoostItemData[i].load( (Common.eBoostItem)i, m_Reader );
			}

			// 道具アイテム
			num = m_Reader.getInt();
            Common.cMobileItemData.Count = num;
			m_MobileItemData = new Common.cMobileItemData[num];

			for(int i = 0; i < num; i++)
			{
                m_MobileItemData[i] = new Common.cMobileItemData();
				m_MobileItemData[i].load( (Common.eMobileItem)i, m_Reader );
			}

            // 合成用の装備アイテム
            num = m_Reader.getInt();
            Common.cEquipItemData.Count = num;
            m_EquipItemData = new Common.cEquipItemData[num];

            for (int i = 0; i < num; i++)
            {
                m_EquipItemData[i]
                        = new Common.cEquipItemData();
                m_EquipItemData[i].load( (Common.eEquipItem)i, m_Reader );
            }

            // 素材用のアイテム
            num = m_Reader.getInt();
            Common.cMaterialItemData.Count = num;
            m_MaterialItemData = new Common.cMaterialItemData[num];

            for (int i = 0; i < num; i++)
            {
                m_MaterialItemData[i]
                        = new Common.cMaterialItemData();
                m_MaterialItemData[i].load( (Common.eMaterialItem)i, m_Reader );
            }

            // さむらい素材アイテム
            num = m_Reader.getInt();
            Common.cSamuraiPartsData.Count = num;
            m_SamuraiPartsData = new Common.cSamuraiPartsData[num];

            for (int i = 0; i < num; i++)
            {
                m_SamuraiPartsData[i]
                        = new Common.cSamuraiPartsData();
                m_SamuraiPartsData[i].load((Common.eSamuraiParts)i, m_Reader);
            }

            // ガチャチケット
            num = m_Reader.getInt();
            Common.cGachaTicketData.Count = num;
            m_GachaTicketData = new Common.cGachaTicketData[num];

            for (int i = 0; i < num; i++)
            {
                m_GachaTicketData[i] = new Common.cGachaTicketData();
                m_GachaTicketData[i].load((Common.eGachaTicket)i, m_Reader);
            }

            // イベント用アイテム
            num = m_Reader.getInt();
            Common.cEventItemData.Count = num;
            m_EventItemData = new Common.cEventItemData[num];

            for (int i = 0; i < num; i++)
            {
                m_EventItemData[i] = new Common.cEventItemData();
                m_EventItemData[i].load((Common.eEventItem)i, m_Reader);
            }

            // マークアイテム
            num = m_Reader.getInt();
            Common.cMarkItemData.Count = num;
            m_MarkItemData = new Common.cMarkItemData[num];

            for (int i = 0; i < num; i++)
            {
                m_MarkItemData[i] = new Common.cMarkItemData();
                m_MarkItemData[i].load((Common.eMarkItem)i, m_Reader);
            }

            // キーアイテム
            num = m_Reader.getInt();
            Common.cKeyItemData.Count = num;
            m_KeyItemData = new Common.cKeyItemData[num];

            for (int i = 0; i < num; i++)
            {
                m_KeyItemData[i] = new Common.cKeyItemData();
                m_KeyItemData[i].load((Common.eKeyItem)i, m_Reader);
            }

            // 普通のアイテムパック
            num = m_Reader.getInt();
            Common.cItemPackItemData.Count = num;
            m_ItemPackItemData = new Common.cItemPackItemData[num];

            for (int i = 0; i < num; i++)
            {
                m_ItemPackItemData[i] = new Common.cItemPackItemData();
                // Item packs are the one block that passes a plain int index instead of an enum
                // value.
                m_ItemPackItemData[i].load(i, m_Reader);
            }

            // 育成アイテム
            num = m_Reader.getInt();
            Common.cBattleCureItemData.Count = num;
            m_BattleCureItemData = new Common.cBattleCureItemData[num];

            for (int i = 0; i < num; i++)
            {
                m_BattleCureItemData[i] = new Common.cBattleCureItemData();
                m_BattleCureItemData[i].load((Common.eBattleCure)i, m_Reader);
            }

			// スキップ券
			num = m_Reader.getInt();
			Common.cSkipTicketData.Count = num;
			m_SkipTicketData = new Common.cSkipTicketData[num];

			for(int i = 0; i < num; i++)
			{
				m_SkipTicketData[i] = new Common.cSkipTicketData();
				m_SkipTicketData[i].load( (Common.eSkipTicket)i, m_Reader );
			}

			// The item file is closed before the dummy items are built; those use only a prefix
			// and a fixed key.
			m_Reader.close();

			// 固有データテーブル
			string prefix = "DummyItem";
			m_MoneyItemData = new Common.cDummyItemData(prefix, "money001");
			m_GemItemData = new Common.cDummyItemData(prefix, "gem001");
			m_PointItemData = new Common.cDummyItemData(prefix, "point001");
			m_MultiContinueItemData = new Common.cDummyItemData(prefix, "multicontinue_item");
			m_PlayerExpItemData = new Common.cDummyItemData(prefix, "player_exp");
			m_PlayerLifeItemData = new Common.cDummyItemData(prefix, "player_life");
			m_MedalItemData = new Common.cDummyItemData(prefix, "medal001");
        }

        /// <summary>
        /// 装備品組み合わせパラメータをロード
        /// </summary>
        private void loadEquipCompData()
        {
            m_Reader.open("EquipComp");

            int num = m_Reader.getInt();
    		m_EquipCompData = new Common.cEquipCompData[num];

    		for(int i = 0; i < num; i++)
    		{
    			m_EquipCompData[i] = new Common.cEquipCompData();
                m_EquipCompData[i].load( (Common.eEquipComp)i, m_Reader );
    		}

            m_Reader.close();
        }
    
        /// <summary>
        /// 定数テーブルのデータをロード
        /// </summary>
        private void loadConstantsData()
        {
            // The Constants file is a strict sequence of sections. Each object's load and each
            // loadTable call consumes exactly its own section, so inserting or reordering a read
            // shifts every value after it.
            m_Reader.open("Constants");

            // さむらいレベル補正用のデータ
            m_ConstantsSamuraiData = new Common.cConstantsSamuraiData();
    		m_ConstantsSamuraiData.load( m_Reader );
	
            // さむらい経験値用のデータ
            m_ConstantsSamuraiLevelupData = new Common.cConstantsSamuraiLevelupData();
    		m_ConstantsSamuraiLevelupData.load( m_Reader );
	
            // さむらい属性補正用のデータ
            m_ConstantsSamuraiTypeMag = new Common.cConstantsSamuraiTypeMag();
    		m_ConstantsSamuraiTypeMag.load( m_Reader );
	
            // 装備品用のデータ
            m_ConstantsEquipItemData = new Common.cConstantsEquipItemData();
    		m_ConstantsEquipItemData.load( m_Reader );

            // バトル定数用のデータ
            m_BattleConstantsData = new Battle.cBattleConstantsData();
    		m_BattleConstantsData.load( m_Reader );

            // バトル定数（テーブル）用のデータ
            m_BattleConstantsTableData = new Battle.cBattleConstantsTableData();
    		m_BattleConstantsTableData.load( m_Reader );

            // くのいちパラメータ定数用のデータ
            m_ConstantsKunoichi = loadTable( m_Reader );

            // スロット拡張用のデータ
            var ary = loadTable( m_Reader );
            m_AddSamuraiSlotByGem	= ary[0];	// さむらいスロットを増やす時にいる宝石の増分
            m_AddWeaponSlotByGem	= ary[1];	// 武具スロットを増やす時にいる宝石の増分
            m_AddItemSlotByGem		= ary[2];	// よろずスロットを増やす時にいる宝石の増分

            ary = loadTable( m_Reader );
            m_SamuraiSlotMax		= ary[0];	// さむらいスロット最大数
            m_WeaponSlotMax			= ary[1];	// 武具スロット最大数
            m_ItemSlotMax			= ary[2];	// よろずスロット最大数

            ary = loadTable( m_Reader );
            m_DeckMax				= ary[0];	// デッキの最大数
            m_DeckSamuraiMax		= ary[1];	// デッキに入れられるさむらい数

            ary = loadTable( m_Reader );
			Common.cItem.CountMax	= ary[0];	// 各アイテムの最大所持数
			Common.cItem.SaleRate	= ary[1];	// アイテムの売却レート
            // Reads slot 4 of this table, so it must hold at least five values.
            Common.cPlayer.MultiPlayContinueItemMax = ary[4];

			ary = loadTable( m_Reader );
			Common.cPlayer.MoneyMax			= ary[0];	// 小判最大数
			Common.cPlayer.GachaPointMax		= ary[1];	// 技能ポイント最大数
			Common.cPlayer.GemMax			= ary[2];	// お手当券最大数
			m_DifficultyLimit				= (Common.eQuestDifficulty)ary[3];	// 難易度の開放最大値
			m_MoneyExchangeRate				= ary[4];	// コインの交換レート
			Common.cPlayer.MedalMax			= ary[5];	// 勝鬨メダル

			// フィールド関連の定数
			ary = loadTable( m_Reader );
			// This table needs at least 21 values. The appear values are stored in hundredths: a
			// raw 150 becomes 1.5f.
			Field.cFieldData.MoneyMax = ary[7];
			Field.cFieldData.SamuraiHPDec = ary[8];
			Field.cFieldData.EnemyAppearAdd = 0.01f * ary[9];
			Field.cFieldData.EnemyAppearGaugeMax = 0.01f * ary[10];
			Field.cFieldData.EnemyAppearMax = 0.01f * ary[11];
			Field.cFieldData.PreemptParamA = ary[12];
			Field.cFieldData.PreemptParamB = ary[13];
			Field.cFieldData.PreemptParamC = ary[14];
			// The three cure slots each for MP and life come from table slots 15 to 20. The static
			// CureMP and CureLife arrays must already hold three elements.
			Field.cFieldData.CureMP[0] = ary[15];
			Field.cFieldData.CureMP[1] = ary[16];
			Field.cFieldData.CureMP[2] = ary[17];
			Field.cFieldData.CureLife[0] = ary[18];
			Field.cFieldData.CureLife[1] = ary[19];
			Field.cFieldData.CureLife[2] = ary[20];
			ary = null;

            // さむらい売却用定数テーブルのデータ
            m_ConstantsSamuraiSell = new Common.cConstantsSamuraiSell();
    		m_ConstantsSamuraiSell.load( m_Reader );

            // さむらいレア度上昇用定数テーブルのデータ
            m_ConstantsSamuraiRarityUp = new Common.cConstantsSamuraiRarityUp();
    		m_ConstantsSamuraiRarityUp.load( m_Reader );

            // 武具用定数テーブルのデータ
            m_ConstantsWeapon = new Common.cConstantsWeapon();
    		m_ConstantsWeapon.load( m_Reader );

            // プレゼントボックスの最大個数
            ary = loadTable( m_Reader );
            m_GiftBoxMax = ary[0];

            // PvPのBP回復秒数
            ary = loadTable( m_Reader );
            // Only slot 1 of this table is read, giving the BP recovery seconds.
            Common.cPvPData.BP_RECOVERY_SECOND = ary[1];

            // AP上限/AP 1回復秒数
            ary = loadTable( m_Reader );
            m_ApLimit = ary[0];
            m_ApRecoverSec = ary[1];

            // 天守閣のハンデの定常回復間隔/上限
            ary = loadTable( m_Reader );
            m_TowerHandiInterval = ary[0];
            m_TowerHandiLimit = ary[1];

    		m_Reader.close();
    	}

        private int[] loadTable( cBinaryReader reader )
        {
            // Reads an int count and then that many ints. A negative count makes the array
            // allocation throw OverflowException. A count of 0 gives an empty array, so any fixed
            // index a caller then reads fails.
            int num = (int)reader.getInt();
            int[] ary = new int[ num ];
            for( int i = 0; i < num; ++i )
            {
                ary[ i ] = reader.getInt();
            }

            return ary;
        }

        /// <summary>
	    /// 施設パラメータをロード
	    /// </summary>
	    private void loadFacilityData()
	    {
	        // The file opens with nine open-level bytes, then each facility's own block. The
	        // facilities must load in this order, and byte slots 1 to 8 map to them in the same
	        // order.
	        m_Reader.open("Facility");
	
	        // イニシャライズ時は、オープン発現レベルの取得のみ
	        byte[] levels = new byte[9];
	        for( int i = 0; i < 9; ++i )
	        {
	            levels[ i ] = m_Reader.getByte();
	        }
	
	        m_FacilitySpa.load(m_Reader); 
	        m_FacilitySpa.OpenLevel = levels[ 1 ];
	        m_FacilityCasino.load(m_Reader); 
	        m_FacilityCasino.OpenLevel = levels[ 2 ];
	        m_FacilityTraining.load(m_Reader); 
	        m_FacilityTraining.OpenLevel = levels[ 3 ];
	        m_FacilityPharmacy.load(m_Reader); 
	        m_FacilityPharmacy.OpenLevel = levels[ 4 ];
	        m_FacilitySmith.load(m_Reader); 
	        m_FacilitySmith.OpenLevel = levels[ 5 ];
	        m_FacilityMarket.load(m_Reader); 
	        m_FacilityMarket.OpenLevel = levels[ 6 ];
	        m_FacilityStore.load(m_Reader); 
	        m_FacilityStore.OpenLevel = levels[ 7 ];
	        m_FacilityMedalStore.load(m_Reader); 
	        m_FacilityMedalStore.OpenLevel = levels[ 8 ];
	
	        levels = null;
	        m_Reader.close();
	    }

        /// <summary>
        /// ミッションパラメータをロード
        /// </summary>
        private void loadMissionData()
        {
            m_Reader.open("Mission");
            m_Mission.Load(m_Reader);
            m_Reader.close();
        }

        /// <summary>
        /// クエスト用テーブルのデータをロード
        /// </summary>
        private void loadQuestTableData()
        {
    		m_Reader.open("QuestTable");
    		m_QuestTable.load(m_Reader);
    		m_Reader.close();
	
    		m_Reader.open("ItemQuest");
    		m_ItemDropQuestTable.load(m_Reader);
    		m_Reader.close();

	        m_Reader.open("QuestEnvironment");
	        m_QuestEnvironmentTable.load(m_Reader);
	        m_Reader.close();
        }

        /// <summary>
        /// マルチプレイクエスト用テーブルのデータをロード
        /// </summary>
        private void loadMultiplayQuestData()
        {
            m_Reader.open("MultiplayQuest");

            // The count is read unsigned, and records load without an index, so
            // getMultiplayQuestData relies on array position.
            uint num = m_Reader.getUInt();
            m_MultiplayQuestData = new Common.cMultiplayQuestData[num];
            for (uint i = 0; i < num; ++i)
            {
                m_MultiplayQuestData[i] = new Common.cMultiplayQuestData();
                m_MultiplayQuestData[i].load(m_Reader);
            }

            m_Reader.close();
        }
        
		/// <summary>
        /// UI関連のデータをロード
        /// </summary>
        private void loadUITableData()
        {
	        m_Reader.open("UIEnvironment");
	        m_UIEnvironmentTable.load(m_Reader);
	        m_Reader.close();
        }

        /// <summary>
        /// 対人戦用テーブルのデータをロード
        /// </summary>
        private void loadPvPData()
        {
            m_Reader.open("PvP");
            m_PvPData.load(m_Reader);
            m_Reader.close();
        }

        /// <summary>
        /// 天守閣データをロード
        /// </summary>
        private void loadTowerData()
        {
            m_Reader.open("TowerList");
            m_TowerListData.load(m_Reader);
            m_Reader.close();
        }

        /// <summary>
        /// スキン用テーブルのデータをロード
        /// </summary>
        private void loadSkinData()
        {
            m_Reader.open("Skin");
            m_SkinData.load(m_Reader);
            m_Reader.close();
        }

        /// <summary>
        /// SwitchActor用テーブルのデータをロード
        /// </summary>
        private void loadSwitchActorData()
        {
            m_Reader.open("SwitchActor");
            // Unlike the counted tables, this file has no count; records are read until end of
            // file.
            while (!m_Reader.IsEndOfFile)
            {
                var table = new Common.cSwitchSamuraiActorData();
                table.load(m_Reader);
                // Records whose target is NON are still read so the reader advances, but they
                // aren't attached. The rest go to the samurai entry indexed by their target.
                if (table.TargetESamurai != Common.eSamurai.NON)
                {
                    var samuraiData = getSamuraiData(table.TargetESamurai);
                    samuraiData.addSwitchActorData(table);
                }
            }
            m_Reader.close();
        }
        
        /// <summary>
        /// デバッグ用プレイヤーをセットアップ
        /// </summary>
        public void setupDebugPlayer()
        {
        }

        public Common.cPlayer Player
        {
            get { return m_Player; }
        }

        public Common.cPlayerOption Option
        {
            get { return m_Option; }
        }

        /// <summary>
        /// お知らせ一覧
        /// </summary>
        public Common.cOfficialInfomation Infomation
        {
            get { return m_Infomation; }
        }

        /// <summary>
        /// お知らせ一覧の中で一番新しいお知らせID
        /// </summary>
        public int InfomationNewestID { get; set; }

        /// <summary>
        /// パスを取得
        /// </summary>
        public string Path
        {
            get { return m_Path; }
        }

        /// <summary>
        /// クエストパスを取得
        /// </summary>
        public string QuestPath
        {
            get { return m_QuestPath; }
        }

		/// <summary>
		/// 敵デッキをセット
		/// </summary>
		public Common.cDeck EnemyDeck
		{
			get { return m_EnemyDeck; }
			// Plain holder with no checks; whatever is assigned is returned as is.
			set{ m_EnemyDeck = value; }
		}

        /// <summary>
        /// 敵宝石ぷーるデータをセット
        /// </summary>
        public Common.cGemPool EnemyGemPool
        {
            get { return m_EnemyGemPool; }
            set { m_EnemyGemPool = value; }
        }

        /// <summary>
        /// フィールドIDをセット
        /// </summary>
        public int FieldID
        {
            get { return m_FieldID; }
            set 
			{ 
				// Changing the id drops both the field and multiplay field data, so checkFieldData
				// reports false until a field is loaded or set again.
				m_FieldID = value;
				m_MultiplayFieldData = null;
				m_FieldData = null;
			}
        }

        /// <summary>
        /// マルチプレイクエストのIDをセットしてフィールドを作成
        /// </summary>
        /// <param name="multiplayQuestID"></param>
        public void setMultiplayQuest(int multiplayQuestID)
        {
            // Replaces any previous multiplay field data with a new object carrying only the quest
            // ID.
            m_MultiplayFieldData = new Network.cMultiplayFieldData();
            m_MultiplayFieldData.ID = multiplayQuestID;
        }

        /// <summary>
        /// 選択したクエストの難易度をセット
        /// </summary>
        public Common.eQuestDifficulty QuestDifficulty
        {
            get { return m_Difficulty; }
            // Copied onto field data by loadFieldData, but only for scenario quests.
            set { m_Difficulty = value; }
        }

        /// <summary>
        /// フィールドIDからフィールドデータを取得
        /// </summary>
        public Field.cFieldData FieldData
        {
            get { return m_FieldData; }
        }

        /// <summary>
        /// フィールドIDからフィールドデータを取得
        /// </summary>
        public Field.cContinuousFieldData ContinuousFieldData
        {
            get { return m_ContinuousFieldData; }
            // Unlike FieldData, this is freely settable and isn't cleared when FieldID changes.
            set { m_ContinuousFieldData = value; }
        }

        /// <summary>
        /// フィールドIDからフィールドデータを取得
        /// </summary>
        public Network.cMultiplayFieldData MultiplayFieldData
        {
            get { return m_MultiplayFieldData; }
            set { m_MultiplayFieldData = value; }
        }

        /// <summary>
        /// 使用中の修業アイテムをセット
        /// </summary>
        public Common.eBoostItem BoostItem
        {
            // GetBoostItemDetail reads this; NON means no boost item is active.
            get { return m_BoostItem; }
            set { m_BoostItem = value; }
        }

        /// <summary>
        /// 思い出シーンに入る前の情報を保持する
        /// </summary>
        public Common.cUIRemembrance UIRemembrance
        {
            get { return m_UIRemembrance; }
            set { m_UIRemembrance = value; }
        }

        /// <summary>
	    /// フィールドデータを取得
	    /// </summary>
	    public IEnumerator loadFieldData( int id )
	    {
			// 現在の方法では、セットアップ前にこの関数を実行するのはよくないよ
		    aMb mb = cResourceManager.GetLoader();
	
	        // m_FieldData points at the new object before its load finishes. m_FieldID is updated
	        // only after the load and the difficulty copy have completed.
	        m_FieldData = new Field.cFieldData();
			yield return mb.StartCoroutine( m_FieldData.load( id, false ) );
	
			// Only scenario quests take the chosen difficulty, and QuestTable.get must return an
			// entry for this id.
			if(QuestTable.get(id).Genre == Common.eQuestGenre.Scenario)
			{
				m_FieldData.Difficulty = QuestDifficulty;
			}
			m_FieldID = id;
	    }

        public IEnumerator loadFieldData(Field.cFieldData fdata, int id)
        {
            aMb mb = cResourceManager.GetLoader();
            // Loads into a caller-owned object and leaves this manager's field state untouched;
            // setFieldData adopts such an object afterwards.
            yield return mb.StartCoroutine(fdata.load(id, false));
        }

        /// <summary>
        /// フィールドデータを直接指定し利用する
        /// </summary>
        public void setFieldData(Field.cFieldData fdata)
        {
            // Taking the ID from fdata keeps checkFieldData true for this object.
            m_FieldID = fdata.ID;
            m_FieldData = fdata;
        }

        /// <summary>
        /// フィールドが取得できているか
        /// </summary>
		public bool checkFieldData()
		{
			// True only when field data exists and its ID matches the current FieldID, so an
			// object left over from another field is rejected.
			if(m_FieldData == null)
			{
				return false;
			}
			
			if(m_FieldData.ID != m_FieldID)
			{
				return false;
			}
			return true;
		}

        /// <summary>
        /// 天守閣情報を取得
        /// </summary>
        public IEnumerator loadOpenedTowerData()
        {
            // Looks up the opened tower for the player's current Tower.ID. When none is found
            // nothing is read, and TowerData keeps whatever it held before.
            Common.cTowerListData.cData list_data = TowerListData.getOpenedTower(Tower.ID);
            cBinaryReader reader = new cBinaryReader();

            if (list_data != null && reader != null)
            {
                // Uses its own reader, separate from the parameter reader, and waits until the
                // whole Tower folder is fetched.
                reader.loadAll("Tower/");
                while (reader.IsLoading)
                {
                    yield return null;
                }

                // The file name is the reference padded to four digits: Reference 7 opens
                // Tower0007.
                reader.open(string.Format("Tower{0:0000}", list_data.Reference));

                m_TowerData = new Common.cTowerData();
                m_TowerData.load(reader);

                reader.close();
                reader.unload();
                reader = null;
            }
        }

		/// <summary>
		/// 温泉のインスタンス取得
		/// </summary>
		public Home.cFacilitySpa Spa
		{
			get{ return m_FacilitySpa; }
		}
		
		/// <summary>
		/// カジノのインスタンス取得
		/// </summary>
		public Home.cFacilityCasino Casino
		{
			get{ return m_FacilityCasino; }
		}
		
		/// <summary>
		/// 訓練所のインスタンス取得
		/// </summary>
		public Home.cFacilityTraining Training
		{
			get{ return m_FacilityTraining; }
		}
		
		/// <summary>
		/// 医務室のインスタンス取得
		/// </summary>
		public Home.cFacilityPharmacy Pharmacy
		{
			get{ return m_FacilityPharmacy; }
		}
		
		/// <summary>
		/// 鍛冶屋のインスタンス取得
		/// </summary>
		public Home.cFacilitySmith Smith
		{
			get{ return m_FacilitySmith; }
		}
		
		/// <summary>
		/// 雑貨屋のインスタンス取得
		/// </summary>
		public Home.cFacilityMarket Market
		{
			get{ return m_FacilityMarket; }
		}
		
		/// <summary>
		/// 雑貨屋のインスタンス取得
		/// </summary>
		public Home.cFacilityMarket Store
		{
			get{ return m_FacilityStore; }
		}

        /// <summary>
        /// 勝鬨の鐘のインスタンス取得
        /// </summary>
        public Home.cFacilityMedalStore MedalStore
        {
            get { return m_FacilityMedalStore; }
        }
		
		/// <summary>
		/// 施設にアクセス
		/// </summary>
		public Home.cFacilityBase getFacility( Common.eFacility id )
		{
			// Only these seven ids are mapped; any other id returns null. The medal store is
			// reached only through MedalStore.
			switch( id )
			{
			case Common.eFacility.Spa :		return m_FacilitySpa;
			case Common.eFacility.Casino :		return m_FacilityCasino;
			case Common.eFacility.Training :	return m_FacilityTraining;
			case Common.eFacility.Pharmacy :	return m_FacilityPharmacy;
			case Common.eFacility.Smith :		return m_FacilitySmith;
			case Common.eFacility.Market :		return m_FacilityMarket;
			case Common.eFacility.Store :		return m_FacilityStore;
			}
			return null;
		}

		/// <summary>
        /// クエストテーブルのインスタンス取得
        /// </summary>
        public Common.cQuestTable QuestTable
		{
            get { return m_QuestTable; }
		}

        /// <summary>
        /// クエスト開放リストに追加されているかどうかをチェック
        /// </summary>
        public Common.cQuestOpenList QuestOpenList
        {
            get { return m_QuestOpenList; }
        }

        /// <summary>
        /// アイテムドロップクエストテーブルのインスタンス取得
        /// </summary>
        public Common.cItemDropQuestTable ItemDropQuestTable
		{
            get { return m_ItemDropQuestTable; }
		}

        public Common.cQuestEnvironmentTable QuestEnvironmentTable
        {
            get { return m_QuestEnvironmentTable; }
        }
		
		public Common.cUIEnvironmentTable UIEnvironmentTable
		{
			get{ return m_UIEnvironmentTable; }
		}

        public Common.cPvPData PvPData
        {
            get { return m_PvPData; }
        }

        public Common.cTowerListData TowerListData
        {
            get { return m_TowerListData; }
        }

        public Common.cTowerData TowerData
        {
            get { return m_TowerData; }
        }

        public Common.cTower Tower
        {
            get { return m_Tower; }
        }

        /// <summary>
        /// くのいちパラメータ定数取得
        /// </summary>
        public int KunoichiLifeRecover	{ get{ return m_ConstantsKunoichi[ 0 ]; } }	// 体力回復量
        public int KunoichiTiredRecover	{ get{ return m_ConstantsKunoichi[ 1 ]; } }	// 疲労回復量
        public int KunoichiLevelMax		{ get{ return m_ConstantsKunoichi[ 2 ]; } }	// レベル上限
        /// <summary>
        /// Reads slot 4, so the kunoichi constants table must hold at least five values.
        /// </summary>
        public int KunoichiIntimacyLevelMax	{ get{ return m_ConstantsKunoichi[ 4 ]; } }	// 親密度レベル上限

        /// <summary>
        /// 定数取得
        /// </summary>
        public int AddSamuraiSlotByGem{ get{ return m_AddSamuraiSlotByGem; } }
        public int AddWeaponSlotByGem{ get{ return m_AddWeaponSlotByGem;	} }
        public int AddItemSlotByGem	{ get{ return m_AddItemSlotByGem;		} }
        public int SamuraiSlotMax	{ get{ return m_SamuraiSlotMax;			} }
        public int WeaponSlotMax	{ get{ return m_WeaponSlotMax;			} }
        public int ItemSlotMax		{ get{ return m_ItemSlotMax;			} }
        /// <summary>
        /// Picks a random tip id and returns that tip's text.
        /// </summary>
        public string getTipsAtRandom() 
        {
            return getTips(getTipsIdAtRandom());
        }
        public int getTipsIdAtRandom()
        {
            // Integer Range excludes its max, so this yields 1 to TipsCount. With a count of 0 it
            // yields 1, which getTips turns into null.
            return UnityEngine.Random.Range(0, TipsCount) + 1; 
        }
        public string getTips(int index) 
        {
            if (index >= 1 && index <= TipsCount)
            {
                // Keys are zero-padded to three digits: index 5 reads CommonTips005. Ids outside
                // 1..TipsCount return null.
                return Text.Get(string.Format("CommonTips{0:000}", index));
            }
            else
            {
                return null;
            }
        }
        public string getTipsTitle(int index)
        {
            if (index >= 1 && index <= TipsCount)
            {
                // Titles use the same numbering as the tips, so one id gives a matching title and
                // body.
                return Text.Get(string.Format("CommonTipsTitle{0:000}", index));
            }
            else
            {
                return null;
            }
        }
        public int TipsCount
        {
            get
            {
                // Cached only once it is non-zero, so a count of 0 is re-read on every call. A
                // non-numeric text value makes int.Parse throw FormatException.
                if (m_TipsCount == 0)
                {
                    m_TipsCount = int.Parse(Text.Get("CommonTipsCount"));
                }
                return m_TipsCount;
            }
        }
        public int DeckMax			{ get{ return m_DeckMax;			} }
        public int DeckSamuraiMax	{ get{ return m_DeckSamuraiMax;		} }
        public int GiftBoxMax		{ get{ return m_GiftBoxMax;			} }

        /// <summary>
        /// ミッションのインスタンス取得
        /// </summary>
        public Common.cMission Mission
        {
            get { return m_Mission; }
        }

		public Common.cManagementData ManagementData
		{
			get{ return m_ManagementData; }
		}

		/// <summary>
		/// チュートリアルテーブルのインスタンス取得
		/// </summary>
		public Common.cTutorialTable TutorialTable
		{
			get{ return m_TutorialTable; }
		}

        /// <summary>
        /// スキンのインスタンス取得
        /// </summary>
        public Common.cSkinData SkinData
		{
            get{ return m_SkinData; }
		}

		/// <summary>
		/// 部位クエストテーブルのインスタンス取得
		/// </summary>
		public Common.cPartsQuestTable PartsQuestTable
		{
			get{ return m_PartsQuestTable; }
		}
	
        /// <summary>
        /// クエストの話数設定
        /// </summary>
		public void setQuestSequence( int id, bool wave )
		{ 
			// Passes false as the last argument; resumeQuestSequence passes true and is otherwise
			// identical.
			m_QuestTable.setSequence( id, wave, false );
		}

		/// <summary>
        /// クエストの話数設定(復帰用)
        /// </summary>
		public void resumeQuestSequence( int id, bool wave )
		{ 
			m_QuestTable.setSequence( id, wave, true );
		}
		
		/// <summary>
        /// 話数の進行
        /// </summary>
		public bool changeQuestSequence()
		{
			// Advancing the sequence needs the scene manager, taken from the game manager at call
			// time.
			return m_QuestTable.changeSequence( cGameManager.GetInstance().SceneManager );
		}
		
		public void clearQuestSequence()
		{
			m_QuestTable.clearSequence();
		}

		/// <summary>
		/// 話数が有効かどうか
		/// </summary>
		public bool checkQuestDemoSequence( int id )
		{
			// A quest has a demo sequence when the table reports more than zero entries for it.
			return(m_QuestTable.getDemoSequenceCount( id ) > 0);
		}
		
		/// <summary>
		/// 選択したクエストのデモ情報をセット
		/// </summary>
		public void setQuestDemoSequence( int id )
		{ 
			m_QuestTable.setDemoSequence( id );
		}

        /// <summary>
		/// クエストに使用する素材の先行ダウンロード
		/// </summary>
		public IEnumerator predownloadQuestDemo()
        {
            // Runs the quest table's predownload through cGameManager's coroutine runner and waits
            // for it to finish.
            yield return cGameManager.StartCoroutine( m_QuestTable.predownload() );
        }
	
        /// <summary>
        /// 難易度の制限取得
        /// </summary>
        public Common.eQuestDifficulty DifficultyLimit	{ get{ return m_DifficultyLimit;	} }
	
        /// <summary>
        /// コインの交換レートを取得
        /// </summary>
        public int MoneyExchangeRate		{ get{ return m_MoneyExchangeRate;			} }

		/// <summary>
        /// 乱数を取得
        /// </summary>
		public System.Random Random
		{
			// Shared generator created once in the constructor; every caller draws from the same
			// sequence.
			get{ return m_Random; }
		}

        /// <summary>
        /// APの最大値を取得
        /// </summary>
        public int ApLimit		{ get { return m_ApLimit; } }

        /// <summary>
        /// APが1回復するのに必要な秒数を取得
        /// </summary>
        public int ApRecoverSec	{ get { return m_ApRecoverSec; } }

        /// <summary>
        /// 天守閣のハンデ回復間隔/上限
        /// </summary>
        public int TowerHandiInterval { get { return m_TowerHandiInterval; } }
        public int TowerHandiLimit { get { return m_TowerHandiLimit; } }
        #endregion

        #region クエストの解放
        /// <summary>
        /// クエスト開放フラグをチェック
        /// </summary>
        public bool CheckNeedQuestOpenExec
        { get { return !(QuestOpenList.Empty); } }

        /// <summary>
        /// クエスト開放流す
        /// </summary>
        /// <returns></returns>
        public IEnumerator QuestOpenExec( aSceneController scene )
        {
            // Does nothing when the list is empty. Otherwise the steps run in order: ensure the
            // UI_Over root exists, load the dialog bundle and wait, instantiate, refresh the list,
            // create and run the dialog, destroy it, then clear the list.
            if( this.QuestOpenList.Empty ){ yield break; }

            if( cUtility.GetRoot( eLayer.UI_Over ) == null )
	        {
		        yield return cGameManager.StartCoroutine( cUtility.CreateRoot( eLayer.UI_Over ) );
	        }

            var resourceManager = cResourceManager.GetInstance();

			cAssetBundle ab = resourceManager.Load( "UI/Common/UIQuestOpenDialog", false );
			while( ab.IsLoading )
			{
				yield return null;
			}

            var qqd = new Common.cPrefabControllerCommonUIQuestOpenDialog( scene );
            resourceManager.InstantiatePrefabUI( ab.Object, qqd, eLayer.UI_Over, string.Empty );

			// The bundle is unloaded right after the dialog is instantiated, before the dialog is
			// used.
			ab.Unload( false );
	
            // Update runs before the dialog reads Infos, so create and execute both see the
            // refreshed entries.
            this.QuestOpenList.Update();
            yield return cGameManager.StartCoroutine( qqd.create( this.QuestOpenList.Infos ) );
            yield return cGameManager.StartCoroutine( qqd.execute( this.QuestOpenList.Infos ) );

            qqd.Destroy(true);

            // Clearing last means the entries are still queued if the coroutine stops before
            // reaching this point.
            this.QuestOpenList.Clear();
        }

        #endregion


        #region 使用アイテム費用倍率獲得
        /// <summary>
        /// 使用中修行アイテム情報(string)取得
        /// </summary>
        /// <returns></returns>
        public string GetBoostItemDetail()
        {
            // Returns an empty string when no boost item is active or its effect isn't one of the
            // three handled below.
            if( this.BoostItem == Common.eBoostItem.NON ){ return string.Empty; }

            var d = getBoostItemData( this.BoostItem );
            if( d.Effect == Common.eBoostItemEffect.No001 ){
                // Param is in hundredths: 150 gives 1.5 in the formatted text.
                return string.Format( Text.Get("BoostItemExp"), d.Param/100.0f );
            }
            else if( d.Effect == Common.eBoostItemEffect.No002 ){
                return string.Format( Text.Get("BoostItemItem"), d.Param/100.0f );
            }
            else if( d.Effect == Common.eBoostItemEffect.No003 ){
                return string.Format( Text.Get("BoostItemMoney"), d.Param/100.0f );
            }
            return string.Empty;
        }

        #endregion

        #region Notice関連
        //通知コールバック関連
        /// <summary>
        /// Noticeを受け取った際に呼ばれるコールバックを追加
        /// </summary>
        /// <param name="callback">追加するメソッド</param>
        public void AddNoticeCallback(Action<Network.cNoticeParam[]> callback)
        {
            // These four wrappers forward to static methods on cNetworkRequest; this manager keeps
            // no handler list of its own.
            Network.cNetworkRequest.AddNoticeCallback(callback);
        }

        /// <summary>
        /// Noticeを受け取った際に呼ばれるコールバックから削除
        /// </summary>
        /// <param name="callback">削除するメソッド</param>
        public void RemoveNoticeCallback(Action<Network.cNoticeParam[]> callback)
        {
            Network.cNetworkRequest.RemoveNoticeCallback(callback);
        }

        /// <summary>
        /// Noticeを受け取った際に呼ばれるコールバックの直前に呼ばれるコールバックを追加
        /// </summary>
        /// <param name="callback">追加するメソッド</param>
        public void AddBeforeNoticeCallback(Action callback)
        {
            Network.cNetworkRequest.AddBeforeNoticeCallback(callback);
        }

        /// <summary>
        /// Noticeを受け取った際に呼ばれるコールバックの直前に呼ばれるコールバックから削除
        /// </summary>
        /// <param name="callback">削除するメソッド</param>
        public void RemoveBeforeNoticeCallback(Action callback)
        {
            Network.cNetworkRequest.RemoveBeforeNoticeCallback(callback);
        }

        /// <summary>
        /// ミッション受取でクリアできなかったやーつ当てはまる
        /// </summary>
        private List<Network.cNoticeParam> m_MissionClearNoticeList = new List<Network.cNoticeParam>();

        /// <summary>
        /// ミッションがクリアしたか調べる
        /// </summary>
        /// <param name="noticeParams"></param>
        private void CheckMissionClear(Network.cNoticeParam[] noticeParams)
        {
            foreach (var n in noticeParams)
            {
                // Only mission-clear notices are handled; every other type in the batch is
                // skipped.
                if (n.NoticeType != (uint)Network.cNoticeParam.NOTICE.MISSION_CLEAR)
                {
                    continue;
                }

                bool bResult = false;
                Network.cMissionParam m = new Network.cMissionParam();
                // A mission-clear notice carries, in order: mission ID, count, clear flag,
                // acquisition flag and category. Non-zero flags mean true.
                m.ID = (uint)n.ValuesA[0];
                m.Count = n.ValuesA[1];
                m.Clear = n.ValuesA[2] != 0 ? true : false;
                m.Acquisition = n.ValuesA[3] != 0 ? true : false;
                m.Category = n.ValuesA[4];

                // A notice that updates a mission is dropped from the retry list. One that doesn't
                // is kept once for ReCheckMissionClear. Contains and Remove compare notices by
                // Equals.
                bResult = this.Mission.UpdateClearMission(m);
                if (bResult == true)
                {
                    if(this.m_MissionClearNoticeList.Contains(n))
                    {
                        this.m_MissionClearNoticeList.Remove(n);
                    }
                }
                else
                {
                    // On a re-check the same notice is kept only once in the list.
                    if (!this.m_MissionClearNoticeList.Contains(n))
                    {
                        this.m_MissionClearNoticeList.Add(n);
                    }
                }
            }
        }

        /// <summary>
        /// クリアできなかったミッションを再チェック
        /// </summary>
        public void ReCheckMissionClear()
        {
            if (this.m_MissionClearNoticeList.Count <= 0)
            {
                return;
            }
            // Passes a snapshot array, so CheckMissionClear can remove the notices that now
            // succeed from the list while it walks the copy.
            CheckMissionClear(this.m_MissionClearNoticeList.ToArray());
        }

        /// <summary>
        /// レベルアップした親密度を格納
        /// </summary>
        private List<Network.cNoticeParam> m_IntimateNoticeList = new List<Network.cNoticeParam>();

        /// <summary>
        /// 親密度情報チェック
        /// </summary>
        /// <param name="noticeParams"></param>
        private void CheckIntimate(Network.cNoticeParam[] noticeParams)
        {
            foreach (var n in noticeParams)
            {
                // Null entries are tolerated here, unlike in the other notice handlers.
                if (n == null)
                {
                    continue;
                }
                if (n.NoticeType != (uint)Network.cNoticeParam.NOTICE.INTIMATE)
                {
                    continue;
                }


                // An intimacy notice carries, in order: kunoichi ID, samurai ID and the new
                // intimacy value.
                int kunoichiID = n.ValuesA[0];
                int uniqueID = n.ValuesA[1];
                int intimate = n.ValuesA[2];

                var kuno = this.Player.findKunoichi((Common.eKunoichi)kunoichiID);
                var samurai = this.getSamuraiData((Common.eSamurai)uniqueID);

                // Notices for a kunoichi the player doesn't have are dropped.
                if (kuno == null || samurai == null)
                {
                    continue;
                }
                var fromIntimate = kuno.GetIntimacy((Common.eSamurai)uniqueID);
                // A value of -1 means nothing is stored for this pair yet. The first value is
                // stored without any level-up display.
                if (fromIntimate == -1)
                {
                    //親密度の初期化
                    kuno.UpdateIntimacy((Common.eSamurai)uniqueID, intimate);
                    continue;
                }

                var fromLevel = getIntimateDataFromNum((uint)fromIntimate).Level;
                var toLevel = getIntimateDataFromNum((uint)intimate).Level;

                // Both levels come from the intimacy table's ranges. For example, a stored 90 in
                // one level and a new 120 in the next level counts as a level-up.
                bool bIsLevelUP = fromLevel < toLevel;

                //親密度にレベルがあったから、とりあえずlistに入れる
                if (bIsLevelUP == true)
                {
                    // A level-up is only queued: the stored intimacy stays at the old value so
                    // CheckIntimateLvUP can still work out the starting level. Any other change is
                    // stored at once.
                    m_IntimateNoticeList.Add(n);
                }
                else
                {
                    kuno.UpdateIntimacy((Common.eSamurai)uniqueID, intimate);
                }
            }
        }

        /// <summary>
        /// 親密度のランクアップがあったことの表示
        /// </summary>
        /// <param name="scene"></param>
        /// <returns></returns>
        public IEnumerator CheckIntimateLvUP(aSceneController scene)
        {
            // Nothing to show without queued level-ups.
            if (m_IntimateNoticeList.Count <= 0)
            {
                yield break;
            }

            cResourceManager resourceManager = cResourceManager.GetInstance();
            Common.cPrefabControllerCommonUIKunoichiIntimacyLvUpDialog dialog = null;

            // Works on a snapshot, so notices that CheckIntimate queues during the yields below
            // stay for a later pass.
            var pendingNotices = m_IntimateNoticeList.ToArray();
            foreach (var notice in pendingNotices)
            {
                int kunoichiID = notice.ValuesA[0];
                int uniqueID = notice.ValuesA[1];
                int intimate = notice.ValuesA[2];
                var kuno = this.Player.findKunoichi((Common.eKunoichi)kunoichiID);
                var samurai = new Common.cSamurai
                        (this.getSamuraiData((Common.eSamurai)uniqueID), 0);
                // Levels are recomputed from the stored value, which CheckIntimate left at its
                // pre-level-up amount. Pairs with nothing stored are passed over.
                var fromIntimate = kuno != null ? kuno.GetIntimacy((Common.eSamurai)uniqueID) : -1;
                if (kuno == null || fromIntimate == -1)
                {
                    continue;
                }

                var fromLevel = getIntimateDataFromNum((uint)fromIntimate).Level;
                var toLevel = getIntimateDataFromNum((uint)intimate).Level;

                // The UI root, bundle and dialog are set up once, on the first notice that will be
                // shown, and then reused for the rest of the pass.
                if (dialog == null)
                {
                    if (cUtility.GetRoot(eLayer.UI_Over) == null)
                    {
                        yield return cGameManager.StartCoroutine(cUtility.CreateRoot(eLayer.UI_Over));
                    }

                    cAssetBundle ab = resourceManager.Load("UI/Common/UIKunoichiIntimacyLvUpDialog", false);
                    while (ab.IsLoading)
                    {
                        yield return null;
                    }

                    dialog = new Common.cPrefabControllerCommonUIKunoichiIntimacyLvUpDialog(scene);
                    resourceManager.InstantiatePrefabUI(ab.Object, dialog,
                                eLayer.UI_Over, string.Empty);

                    ab.Unload(false);

                    yield return cGameManager.StartCoroutine(dialog.Load());
                }


                yield return cGameManager.StartCoroutine(
                    dialog.Initialize(fromLevel, toLevel, kuno, samurai));


                yield return cGameManager.StartCoroutine(dialog.execute());
                // Stored only after the dialog has run, so a later notice for the same pair starts
                // from this value.
                kuno.UpdateIntimacy((Common.eSamurai)uniqueID, intimate);
            }
            // The entries taken for this pass are removed whether or not each was shown.
            m_IntimateNoticeList.RemoveAll(x => pendingNotices.Contains(x));

            if (dialog != null)
            {
                // A dialog exists only if at least one notice was shown, so there may be nothing
                // to destroy.
                dialog.Destroy(true);
            }
        }

        /// <summary>
        /// 宝石キャンペーンの真偽をチェック
        /// </summary>
        bool m_GemBuyCampain;
        /// <summary>
        /// 宝石キャンペーンの初期化
        /// </summary>
        private void InitCampaignFlag()
        {
            // Runs before each notice batch, so the flag is true only when the latest batch
            // carries an update that sets it.
            m_GemBuyCampain = false;
        }
        /// <summary>
        /// Notice内に宝石キャンペーン情報があるか
        /// </summary>
        /// <param name="noticeParams"></param>
        private void CheckCampainFlagUpdate(Network.cNoticeParam[] noticeParams)
        {
            foreach (var n in noticeParams)
            {
                if (n.NoticeType != (uint)Network.cNoticeParam.NOTICE.CAMPAIGN_FLAG_UPDATE)
                {
                    continue;
                }

                // If one batch holds several campaign updates, the last one processed wins.
                m_GemBuyCampain = n.ValuesA[0] != 0 ? true : false;
            }
        }
        #endregion

        #region スキン
        public Common.cSkinData.cSkinEventData[] GetEnableSkinEvents()
        {
            // Every skin lookup in this region passes the game server's current Time, so the skin
            // chosen depends on server time.
            return this.m_SkinData.GetEnableSkinEvents(this.GameServer.Time);
        }

        public Common.cSkinData.cKunoichiSkinData GetKunoichiSkinDataFromTime(Common.eKunoichi kunoichi)
        {
            return this.m_SkinData.GetKunoichiSkinDataFromTime(this.GameServer.Time, kunoichi);
        }

        public Common.cSkinData.cKomainuSkinData GetKomainuSkinDataFromTime()
        {
            return this.m_SkinData.GetKomainuSkinDataFromTime(this.GameServer.Time);
        }

        public Common.cSkinData.cUISkinData GetUISkinDataFromTime(string Identifier)
        {
            return this.m_SkinData.GetUISkinDataFromTime(this.GameServer.Time, Identifier);
        }
        
        public Common.cSkinData.cBGMSkinData GetBGMSkinDataFromTime(string Identifier)
        {
            return this.m_SkinData.GetBGMSkinDataFromTime(this.GameServer.Time, Identifier);
        }

        public Common.cSkinData.cKunoichiVoiceSkinData GetKunoichiVoiceSkinDataFromTime(string Identifier, Common.eKunoichi kunoichi)
        {
            return this.m_SkinData.GetKunoichiVoiceSkinDataFromTime(this.GameServer.Time, Identifier, kunoichi);
        }

        public Common.cSkinData.cHomeMainActorSkinData GetHomeMainActorSkinDataFromTime()
        {
            return this.m_SkinData.GetHomeMainActorSkinDataFromTime(this.GameServer.Time);
        }      
        #endregion
    }
}
