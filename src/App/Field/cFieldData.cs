/*
 * Holds one quest field and the state of a run through it. load reads a binary quest file into a
 * 32×32 grid of floor cells, along with reward tables, enemy parties, warps, stairs and gates, and
 * builds the chest, enemy and start-point lists from the grid. Difficulty should be set before
 * load, because loadProc and most later lookups index their per-difficulty tables with it. During
 * play, encounter, chest, stamp, gauge and mission methods read and change shared counters and
 * lists. That state is written to a local data cache and read back by LoadLocalStrage, and the
 * flag properties pack the same state into bit masks.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Samurai;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Battle;
using Samurai.Security;
using Samurai.Network;

namespace Samurai.App.Field
{
	//フィールド作成用データ
	public class cFieldData {
		
		/// <summary>
		/// Enemy party slots per difficulty: ids 0 to 8 are placed on the grid, and ids 9 to 12
		/// (from RandomEnemyID) are the pool for random encounters.
		/// </summary>
		public const int	EnemyMax		= 13;
		public const int	DifficultyMax	= 3;
		public const int	RandomEnemyID	= 9;
		
		public const int	WarpMax		= 8;
		public const int	StairMax	= 8;
		public const int	GateMax		= 8;
		
		/// <summary>
		/// The grid is FieldSize × FieldSize cells, indexed [x, y]. The four bytes below are bit
		/// flags combined in each m_Stamp cell, so one cell can carry several of them at once.
		/// </summary>
		public const int	FieldSize			= 32;
		public const byte	FloorSeek			= 0x08;
		public const byte	FloorFill			= 0x04;
		public const byte	FloorStamp			= 0x02;
		public const byte	FloorLook			= 0x01;
		/// <summary>
		/// Offset that separates random-encounter indices from indices into m_EnemyInfo: an
		/// encounter index of RandomEnemyIndex + n stands for enemy party id n. It also equals 32 ×
		/// 32, the length of the flattened footStamp array.
		/// </summary>
		public const int	RandomEnemyIndex	= 1024;
		
		public const int KunoichiMax	= 10;
		public const int RewardCount	= 10;
		public const int UniqueTresureCount	= 4;
		public const int BoxMax		= 20;
		public const int	LockedTresureMax	= 5;
		public const int	UniqueTresureMax	= 4;

		/// <summary>
		/// Factor applied to the kunoichi's life when a save that was taken during an encounter is
		/// restored; the result is truncated to an int.
		/// </summary>
		private const float		EncountLifeDecRate		= 0.9f;
		public const string OldPlayerPrefsKey_FieldData	= "abdf367153424c0212f6e57e0c8d8057";
		public const string PlayerPrefsKey_FieldData	= "386796e4a4c520245bd79979cf487e82";
		public const string UniqueSecretKeyName			= "ea1887495512b7058a8939114cc609fb";
		public const string PlayerPrefsKey_MultiData	= "ab7f1dc42fc56cd761225c326157301f";
		public const string UniqueSecretKeyNameMulti	= "88f6c83f4d7284cbcde5426f92f8543a";

		/// <summary>
		/// Upper bound that the MoneyCount setter clamps to. If it stays 0, every positive money
		/// total is clamped to 0.
		/// </summary>
		public static int	MoneyMax;

		public static int	SamuraiHPDec;
		public static float	EnemyAppearAdd;
		public static float	EnemyAppearGaugeMax;
		public static float EnemyAppearMax;

		public static int	PreemptParamA;
		public static int	PreemptParamB;
		public static int	PreemptParamC;
		public static int[] CureMP = new int[3];
		public static int[] CureLife = new int[3];

		public enum eCompass
		{
			South	= 0,
			West	= 1,
			North	= 2,
			East	= 3,
		};
		/// <summary>
		/// Per-cell floor data. obj1 is the visible object and obj2 a second layer that cleanFloor
		/// moves up into obj1. rot1 and rot2 are 0 to 3 because loadProc masks them with 3.
		/// </summary>
		sFloorData [,]				m_Floor = new sFloorData[FieldSize,FieldSize];
		/// <summary>
		/// Indexed [difficulty, party id]. It is filled for all three difficulties at load, so
		/// switching Difficulty later selects another row without reloading.
		/// </summary>
		cEnemyParty[,]				m_EnemyParty = new cEnemyParty[DifficultyMax,EnemyMax];
		eQuestDifficulty			m_Difficulty;
		eFieldType					m_Fore;
		eFieldType					m_Back;
		eFieldType					m_Sky;
		eFieldType					m_Plane;
		int							m_Bgm;
		
		int							m_Level;
		int							m_ID;
		bool						m_GameClear;
		/// <summary>
		/// Bounding box of the cells whose obj1 is non-zero. load resets it to min 32 and max 0
		/// before loadProc shrinks it, so a grid with no objects leaves it inverted and xSize
		/// becomes -31.
		/// </summary>
		sRect						m_Rect;
		/// <summary>
		/// Start points taken from Kunoichi cells in scan order (row by row, then x). Slot 0 is the
		/// default spawn, and multiplay can overwrite it.
		/// </summary>
		sPoint2[]					m_StartPoint	= new sPoint2[KunoichiMax];
		List<cChest>				m_TreasureChestList		= new List<cChest>();
		List<cChest>				m_LockedTreasureChestList		= new List<cChest>();
		List<cChest>				m_UniqueTreasureChestList		= new List<cChest>();
		List<cChest>				m_MoneyChestList		= new List<cChest>();
		List<cChest>				m_TrophyList		= new List<cChest>();
		cRewardList[]				m_TreasureList			= new cRewardList[DifficultyMax];
		cRewardList[]				m_LockedTreasureList	= new cRewardList[DifficultyMax];
		cRewardList[]				m_UniqueTreasureList	= new cRewardList[DifficultyMax];
		cRewardList					m_MoneyList;
		List<cLockedObject>			m_LockedGate		= new List<cLockedObject>();
		sPoint2[]					m_WarpData		= new sPoint2[WarpMax];
		int[]						m_StairData		= new int[StairMax];
		bool[]						m_GateState		= new bool[GateMax];
		bool[]						m_BarrierState	= new bool[GateMax];
		/// <summary>
		/// Per-cell stamp bits (FloorSeek, FloorFill, FloorStamp, FloorLook) recording visits and
		/// what the map shows.
		/// </summary>
		byte[,]						m_Stamp			= new byte[32, 32];

		cFieldCharaInfo				m_PlayerInfo	= new cFieldCharaInfo();
		/// <summary>
		/// One entry per enemy cell, in scan order. A defeated enemy stays in the list with ID -1
		/// after erase, so list positions remain valid indices for encounters and for EnemyFlag
		/// bits.
		/// </summary>
		List<cFieldCharaInfo>		m_EnemyInfo		= new List<cFieldCharaInfo>();
		cQuestData					m_QuestData		= new cQuestData();
		cBattleInfo					m_BattleInfo	= new cBattleInfo();

		List<cItem>					m_RewardResult;
		List<cItem>					m_MissionRewardResult;
		cItem						m_QuestRewardResult;
		int							m_MoneyResult;
		float						m_EnemyAppear;
		float						m_Time;
		int							m_MoneyUpCampaign;
		int							m_LifeDecrease;
		int							m_ChestCount	= 0;
		int							m_RareChestCount = 0;
		int							m_TrophyCount	= 0;
		int							m_RareTrophyCount = 0;
		int							m_MoneyCount	= 0;
		/// <summary>
		/// m_BossCount and m_EnemyCount count enemies that are still alive, unlike the EnemyCount
		/// property, which is the list size including erased entries.
		/// </summary>
		int							m_BossCount		= 0;
		int							m_EnemyCount	= 0;
		int							m_TargetCount	= 0;
		int							m_TreasureCount	= 0;
		int[]						m_SamuraiExp;
		int							m_PlayerExp;
		uint						m_QuestUniqueID;
		int							m_RandomEnemyCount	= 0;
		/// <summary>
		/// Cache for MissionResult: null means not evaluated yet.
		/// </summary>
		bool[]						m_MissionClear		= null;
		bool						m_UseChakra;
		int							m_WinCount;
		bool 						m_UseItem;
		bool						m_UseAllAttack;
		bool						m_SamuraiDead;
		int							m_BattleTurnMax;
		cKunoichiSkillCount[]		m_KunoichiSkillCount;

		int							m_PlayerCount		= 0;
		/// <summary>
		/// -1 means no encounter. 0 to EnemyCount-1 points into m_EnemyInfo, and RandomEnemyIndex
		/// or more encodes a random party id.
		/// </summary>
		int							m_EncountEnemyIndex	= -1;
		eBattleResult				m_Result			= eBattleResult.None;
		bool						m_IsWave			= false;
		int							m_WaveEnemyCount	= 0;
		int							m_WaveChestCount	= 0;
		bool						m_IsInitialize		= false;
		bool						m_UseEscapeItem		= false;
		/// <summary>
		/// Save object reused between saves. Its fixed fields are filled only when it is first
		/// created.
		/// </summary>
		cFieldLocalSaveData			m_LocalSaveData;
		/// <summary>
		/// Set only for the length of a SaveEnabled call, so the BattleContinue value written by
		/// that save reflects its continueFlag.
		/// </summary>
		bool						m_ContinueFlag;
		bool 						m_KegareAnnounceFlag;
		cEnemyKilled				m_EnemyKilled;

		public int ID {
			get {
				return m_ID;
			}
		}
		
		public eFieldType Fore {
			get {
				return m_Fore;
			}
		}
		
		public eFieldType Back {
			get {
				return m_Back;
			}
		}
		
		public eFieldType Sky {
			get {
				return m_Sky;
			}
		}
		
		public eFieldType Plane {
			get {
				return m_Plane;
			}
		}
		
		public int Bgm {
			get {
				return m_Bgm;
			}
		}
		
		public int Level {
			get {
				return m_Level;
			}
		}
		
		public uint QuestUniqueID {
			get {
				return m_QuestUniqueID;
			}
			set {
				m_QuestUniqueID = value;
			}
		}

		public int[] SamuraiExp {
			get {
				return m_SamuraiExp;
			}
			set {
				m_SamuraiExp = value;
			}
		}
		
		public int PlayerExp {
			get {
				return m_PlayerExp;
			}
			set {
				m_PlayerExp = value;
			}
		}

		public int xMin {
			get {
				return m_Rect.xMin;
			}
		}
		public int xMax {
			get {
				return m_Rect.xMax;
			}
		}
			
		public int yMin {
			get {
				return m_Rect.yMin;
			}
		}

		public int yMax {
			get {
				return m_Rect.yMax;
			}
		}

		/// <summary>
		/// Integer midpoint by shifting right: xMin 3 and xMax 10 give 13 &gt;&gt; 1 = 6.
		/// </summary>
		public int xCenter {
			get {
				return (m_Rect.xMin + m_Rect.xMax)>>1;
			}
		}
		
		public int yCenter {
			get {
				return (m_Rect.yMin + m_Rect.yMax)>>1;
			}
		}

		/// <summary>
		/// Inclusive width: xMin 3 and xMax 10 give 8 cells.
		/// </summary>
		public int xSize {
			get {
				return m_Rect.xMax - m_Rect.xMin + 1;
			}
		}
		
		public int ySize {
			get {
				return m_Rect.yMax - m_Rect.yMin + 1;
			}
		}
		
		/// <summary>
		/// Reward table of the current difficulty. It is null until loadProc has filled it.
		/// </summary>
		public cRewardList TreasureList {
			get {
				int d = (int)m_Difficulty;
				return m_TreasureList[d];
			}
		}

		public cRewardList LockedTreasureList {
			get {
				int d = (int)m_Difficulty;
				return m_LockedTreasureList[d];
			}
		}


		public List<cItem> RewardResult {
			get {
				return m_RewardResult;
			}
			set {
				m_RewardResult = value;
			}
		}

		public List<cItem> MissionRewardResult {
			get {
				return m_MissionRewardResult;
			}
			set {
				m_MissionRewardResult = value;
			}
		}

		public cItem QuestRewardResult {
			get {
				return m_QuestRewardResult;
			}
			set {
				m_QuestRewardResult = value;
			}
		}

		public int MoneyResult {
			get {
				return m_MoneyResult;
			}
			set {
				m_MoneyResult = value;
			}
		}

		public int MoneyUpCampaign {
			get {
				return m_MoneyUpCampaign;
			}
			set {
				m_MoneyUpCampaign = value;
			}
		}

		public int LifeDecrease {
			get {
				return m_LifeDecrease;
			}
			set {
				m_LifeDecrease = value;
			}
		}

		public bool useChakra {
			get {
				return m_UseChakra;
			}
			set {
				m_UseChakra = value;
			}
		}


		public bool IsWave {
			get {
				return m_IsWave;
			}
			set {
				m_IsWave = value;
			}
		}
		
		public int WaveEnemyCount {
			get {
				return m_WaveEnemyCount;
			}
			set {
				m_WaveEnemyCount = value;
			}
		}
		
		public int WaveChestCount {
			get {
				return m_WaveChestCount;
			}
			set {
				m_WaveChestCount = value;
			}
		}
		
		/// <summary>
		/// 0 when no multiplay data is loaded, and otherwise that data's ID.
		/// SaveLocalStrageMainProcess stores this value with the save.
		/// </summary>
		public int multiplayQuestID {
			get {
				cGameManager		gm		= cGameManager.GetInstance();
				cGameParamManager	param	= gm.ParamManager;
				if (param.MultiplayFieldData == null) {
					return 0;
				} else {
					return param.MultiplayFieldData.ID;
				}
			}
		}

		public cKunoichiSkillCount[] KunoichiSkillCount {
			get {
				return m_KunoichiSkillCount;
			}
			set {
				m_KunoichiSkillCount = value;
			}
		}
		
		public cBattleInfo BattleInfo {
			get {
				return m_BattleInfo;
			}
		}

		public bool IsInitialize {
			get {
				return m_IsInitialize;
			}
		}
		
		public bool UseEscapeItem	{
			get { return m_UseEscapeItem; }
			set { m_UseEscapeItem = value; }
		}

		public bool UseItem	{
			get { return m_UseItem; }
			set { m_UseItem = value; }
		}



		public bool UseAllAttack	{
			get { return m_UseAllAttack; }
			set { m_UseAllAttack = value; }
		}
		public bool SamuraiDead	{
			get { return m_SamuraiDead; }
			set { m_SamuraiDead = value; }
		}
		public int BattleTurnMax	{
			get { return m_BattleTurnMax; }
			set { m_BattleTurnMax = value; }
		}

		/// <summary>
		/// Coordinates outside 0 to 31 return None instead of throwing, so callers can probe
		/// neighbours of edge cells.
		/// </summary>
		public eFieldObject getFloor(int x, int y) {
			if (x < 0 || y < 0 || x >= FieldSize || y >= FieldSize)
				return eFieldObject.None;
			return (eFieldObject)m_Floor[x,y].obj1;
		}
		
		/// <summary>
		/// Adds 2 (a half turn) to the stored rotation, wraps it into 0 to 3 and converts it to
		/// degrees. For example, rot1 0 gives (0+2)&amp;3 = 2, which is 180°, and rot1 3 gives
		/// 5&amp;3 = 1, which is 90°.
		/// </summary>
		public int getFloorModelAngle(int x, int y) {
			if (x < 0 || y < 0 || x >= FieldSize || y >= FieldSize)
				return 0;
			int rot = (m_Floor[x,y].rot1 + 2) & 3;
			return rot * 90;
		}
		
		public bool getFloorNoClip(int x, int y) {
			if (x < 0 || y < 0 || x >= FieldSize || y >= FieldSize)
				return false;
			return m_Floor[x,y].noclip;
		}
		
		/// <summary>
		/// Uses the same rot1-to-direction order as toActorDir. rot1 is always 0 to 3 after
		/// loading, so the four-entry table cannot be overrun.
		/// </summary>
		public eDir getSlideDir(int x, int y) {
			if (x < 0 || y < 0 || x >= FieldSize || y >= FieldSize)
				return eDir.Forward;
			eDir[] table = new eDir[]{ eDir.Back, eDir.Left, eDir.Forward, eDir.Right };
			return table[m_Floor[x,y].rot1];
		}
		
		public eFieldObject getFloor2(int x, int y) {
			if (x < 0 || y < 0 || x >= FieldSize || y >= FieldSize)
				return eFieldObject.None;
			return (eFieldObject)m_Floor[x,y].obj2;
		}
		
		public int getFloorModelAngle2(int x, int y) {
			if (x < 0 || y < 0 || x >= FieldSize || y >= FieldSize)
				return 0;
			int rot = (m_Floor[x,y].rot2 + 2) & 3;
			return rot * 90;
		}
		
		public float getFloorHeight (int x, int y) {
			if (x < 0 || y < 0 || x >= FieldSize || y >= FieldSize)
				return 0;
			return m_Floor[x,y].height;
		}
		
		/// <summary>
		/// Rounds to the nearest cell by adding 0.5 and truncating. For example, 3.4 reads cell 3
		/// and 3.6 reads cell 4. Small negatives such as -0.7 truncate to 0.
		/// </summary>
		public float getHeightAroundCoord(float x, float y) {
			int rx = (int)(x + 0.5f);
			int ry = (int)(y + 0.5f);
			
			float result = getFloorHeight(rx, ry);
			return result;
		}

		/// <summary>
		/// Replaces the top object with the second layer when one exists, for example when an
		/// enemy, start marker or opened chest is removed from its cell. rot2 is copied and obj2 is
		/// cleared. When obj2 is 0, the cell is left as it is.
		/// </summary>
		public void cleanFloor(int x, int y) {
			if (x < 0 || y < 0 || x >= FieldSize || y >= FieldSize)
				return;
			if (m_Floor[x,y].obj2 != 0) {
				m_Floor[x,y].obj1 = m_Floor[x,y].obj2;
				m_Floor[x,y].rot1 = m_Floor[x,y].rot2;
				m_Floor[x,y].obj2 = 0;
			}
		}
			
		/// <summary>
		/// Builds QuestPath + "Quest" + the four-digit id. For example, id 12 gives "...Quest0012".
		/// </summary>
		public string getFilename() {
			cGameManager		gm		= cGameManager.GetInstance();
			cGameParamManager	param	= gm.ParamManager;
			string filename = param.QuestPath + "Quest" + getNumber();
			return filename;
		}
		
		public string getNumber() {
			return string.Format("{0:0000}",m_ID);
		}
		
		/// <summary>
		/// Stamps the cell itself and marks its four orthogonal neighbours as looked at, without
		/// clearing any bits they already have.
		/// </summary>
		public void putStamp(int x, int y) {
			putStamp(x,   y,   FloorStamp);
			putStamp(x+1, y,   FloorLook );
			putStamp(x-1, y,   FloorLook );
			putStamp(x,   y+1, FloorLook );
			putStamp(x,   y-1, FloorLook );
		}
		
		/// <summary>
		/// Bits are ORed in, never cleared. x or y of 0 or less, or 32 or more, is ignored, so row
		/// 0 and column 0 never get a stamp.
		/// </summary>
		public void putStamp(int x, int y, byte value)
		{
			if (x <= 0 || y <= 0 || x >= FieldSize || y >= FieldSize)
				return;
			m_Stamp[x,y] |= value;
		}
		
		/// <summary>
		/// Uses the same bounds as putStamp, so row 0 and column 0 always read as 0.
		/// </summary>
		public byte getStamp(int x, int y) {
			if (x <= 0 || y <= 0 || x >= FieldSize || y >= FieldSize)
				return 0;
			return (byte)m_Stamp[x,y];
		}
		
		/// <summary>
		/// Parses the quest file in a fixed order, which must match the file layout: quest data, 3
		/// treasure, 3 locked and 3 unique reward tables, the money table, 8 warp points, 8 stair
		/// quest ids, 8 gate bytes, 3×13 enemy parties with their rewards, four field types and the
		/// BGM, then 32×32 cells of 4 bytes each. It uses m_Difficulty, so Difficulty must be set
		/// beforehand.
		/// </summary>
		private void loadProc(cBinaryReader Reader) {
			m_QuestData.load(Reader);
			for (int d = 0; d < DifficultyMax; d++) {
				m_TreasureList[d] = new cRewardList(RewardCount);
				m_TreasureList[d].loadItem(Reader);
			}
			for (int d = 0; d < DifficultyMax; d++) {
				m_LockedTreasureList[d] = new cRewardList(RewardCount);
				m_LockedTreasureList[d].loadItem(Reader);
			}
			for (int d = 0; d < DifficultyMax; d++) {
				m_UniqueTreasureList[d] = new cRewardList(UniqueTresureCount);
				m_UniqueTreasureList[d].loadItem(Reader);
			}
			m_MoneyList = new cRewardList(RewardCount);
			m_MoneyList.loadMoney(Reader);
			// The loop bound is StairMax, which has the same value (8) as WarpMax, the size of
			// m_WarpData.
			for (int i = 0; i < StairMax; i++) {
				m_WarpData[i] = new sPoint2();
				m_WarpData[i].x = Reader.getByte();
				m_WarpData[i].y = Reader.getByte();
			}
			for (int i = 0; i < StairMax; i++) {
				m_StairData[i] = (int)Reader.getUShort();
			}
			for (int i = 0; i < GateMax; i++) {
				m_GateState[i] = Reader.getByte() == 0 ? false : true;
			}
			for (int d = 0; d < DifficultyMax; d++) {
				for (int i = 0; i < EnemyMax; i++) {
					m_EnemyParty[d, i] = new cEnemyParty(i == 0);
					m_EnemyParty[d, i].load(Reader);
					m_EnemyParty[d, i].RewardList = new cRewardList(RewardCount);
					m_EnemyParty[d, i].RewardList.loadItem(Reader);
				}
			}
			// Counts random parties from id 9 upward at Normal difficulty, stopping at the first
			// empty slot, so the pool is always a contiguous run of 0 to 4 parties regardless of
			// the chosen difficulty.
			m_RandomEnemyCount = 0;
			for (int i = RandomEnemyID; i < EnemyMax; ++i) {
				eEnemy id = m_EnemyParty[(int)eQuestDifficulty.Normal, i].getEnemyID(0);
				if (id == eEnemy.None) {
					break;
				}
				++m_RandomEnemyCount;
			}
			m_Fore = (eFieldType)Reader.getShort();
			m_Back = (eFieldType)Reader.getShort();
			m_Sky  = (eFieldType)Reader.getShort();
			m_Plane  = (eFieldType)Reader.getShort();
			m_Bgm  = Reader.getShort();
			int pid = 0;
			// The outer loop is y, so cells are read row by row. This scan order also sets the
			// order of the enemy, chest and start-point lists.
			for (int y = 0; y < FieldSize; y++) {
				for (int x = 0; x < FieldSize; x++) {
					// Rotation byte layout: bits 0 to 1 are rot1, bits 2 to 3 are rot2 and bit 4
					// is the no-clip flag. Height is stored in steps of 0.05, so a byte of 20
					// gives 1.0.
					byte rot = Reader.getByte();
					byte obj1 = Reader.getByte();
					byte obj2 = Reader.getByte();
					byte hgt = Reader.getByte();
					
					m_Floor[x, y].obj1 = obj1;
					m_Floor[x, y].obj2 = obj2;
					m_Floor[x, y].rot1 = (byte)(rot & 3);
					m_Floor[x, y].rot2 = (byte)((rot >> 2) & 3);
					m_Floor[x, y].height = hgt * 0.05f;
					m_Floor[x, y].noclip = (rot & 0x10) > 0;
					
					if (obj1 != 0) {
						if (x < m_Rect.xMin)
							m_Rect.xMin = x;
						if (y < m_Rect.yMin)
							m_Rect.yMin = y;
						if (x > m_Rect.xMax)
							m_Rect.xMax = x;
						if (y > m_Rect.yMax)
							m_Rect.yMax = y;
					}
					
					int d = (int)m_Difficulty;
					// obj1 codes 22 to 30 map to party ids 0 to 8. Id 0 counts as a boss. The
					// enemy marker is removed from the grid with cleanFloor, so only the second
					// layer remains under the actor.
					if (obj1 >= 22 && obj1 < 31) {
						//Boss or Enemy
						int id = obj1 - 22;
						eDir dir = toActorDir((eCompass)m_Floor[x, y].rot1);
						cFieldCharaInfo info = new cFieldCharaInfo(id, x, y, dir);
						info.EnemyMove = m_EnemyParty[d, id].Move;
						m_EnemyInfo.Add(info);
						cleanFloor(x, y);
						if (id == 0)
							m_BossCount++;
						m_EnemyCount++;
					} else if (obj1 == 31) {
						//Treasure box
						cChest chest = new cChest();
						chest.setPosition((byte)x, (byte)y);
						m_TreasureChestList.Add(chest);
						m_TreasureCount++;
					} else if (obj1 >= 33 && obj1 <= 36) {
						//Locked Treasure box
						cChest chest = new cChest();
						chest.setPosition((byte)x, (byte)y);
						m_LockedTreasureChestList.Add(chest);
						m_TreasureCount++;
					} else if (obj1 >= 37 && obj1 <= 40) {
						//Unique Treasure box
						int id = obj1 - 37;
						sReward reward = m_UniqueTreasureList[d].Get(id);
						cChest chest = new cChest();
						chest.setPosition((byte)x, (byte)y);
						chest.set(reward.Category, reward.ID, reward.Count, true);
						m_UniqueTreasureChestList.Add(chest);
						++m_TreasureCount;
					}
					else if (obj1 == (int)eFieldObject.MoneyBox) {
						//Money box
						cChest chest = new cChest();
						chest.setPosition((byte)x, (byte)y);
						m_MoneyChestList.Add(chest);
						m_TreasureCount++;
					} else if (obj1 >= 74 && obj1 <= 77) {
						//Locked Gate
						cLockedObject locked = new cLockedObject();
						locked.set(obj1, false);
						locked.setPosition((byte)x, (byte)y);
						m_LockedGate.Add(locked);
					} else if (obj1 == (int)eFieldObject.Kunoichi && pid < KunoichiMax) {
						m_StartPoint[pid] = new sPoint2((byte)x, (byte)y);
						pid++;
						cleanFloor(x, y);
					} else if (obj1 == (int)eFieldObject.EventTarget) {
						m_TargetCount++;
					}
				}
			}
		}

		/// <summary>
		/// Coroutine. It resets the bounds and flags, starts the file load and yields each frame
		/// until the reader has finished, then runs loadProc through cThread and yields until it is
		/// Done. Finally it closes the reader, clears any encounter, warns when a chest list
		/// exceeds BoxMax and places the player at start point 0. IsInitialize turns true only at
		/// the very end, so callers should wait for it.
		/// </summary>
		public IEnumerator load(int id, bool forEditor = false) {
			m_IsInitialize				= false;
			m_Rect.xMin = m_Rect.yMin	= FieldSize;
			m_Rect.xMax = m_Rect.yMax	= 0;
			m_GameClear					= false;
			m_ID						= id;
			cBinaryReader	Reader		= new cBinaryReader();
			if (forEditor) {
				throw new Exception("cFieldData.load failure!");
			}
			Reader.loadAndOpen(getFilename());
			while (Reader.IsLoading)
				yield return null;
			if (forEditor == true)
			{
				loadProc(Reader);
			}
			else
			{
				cThread thread = cThread.Start( () => { loadProc(Reader); } );
				while (!thread.Done) { yield return null; }
			}

			Reader.close();
			Reader.unload();
			clearEncount();
			if (m_TreasureChestList.Count > BoxMax) {
				Debug.LogError("Too Many Treasure box. : id=" + id);
			}
			if (m_MoneyChestList.Count > BoxMax) {
				Debug.LogError("Too Many Money box. : id=" + id);
			}
			initPlayerInfo();
			m_IsInitialize = true;
		}

		/// <summary>
		/// Same mapping as the getSlideDir table. Values outside 0 to 3 fall back to Right.
		/// </summary>
		private eDir toActorDir(eCompass rot) {
			switch (rot) {
			default:
				break;
			case eCompass.South:
				return eDir.Back;
			case eCompass.West:
				return eDir.Left;
			case eCompass.North:
				return eDir.Forward;
			case eCompass.East:
				return eDir.Right;
			}
			return eDir.Right;
		}

		/// <summary>
		/// Pairs chest i with entry list[i] mod 10 of the current difficulty's table. For example,
		/// [13, 4] fills chest 0 from entry 3 and chest 1 from entry 4. Only min(list length, chest
		/// count) chests are filled, and list must not be null.
		/// </summary>
		public void setTreasureList(int[] list) {
			int count = (list.Length >= m_TreasureChestList.Count) ? m_TreasureChestList.Count : list.Length;
			for (int i = 0; i < count; ++i) {
				int id = list[i] % cFieldData.RewardCount;
				sReward reward = TreasureList.Get(id);
				m_TreasureChestList[i].set(reward.Category, reward.ID, reward.Count, reward.Rare);
			}
		}

		public void setLockedTreasureList(int[] list) {
			if (list == null) {
				return;
			}

			int count = (list.Length >= m_LockedTreasureChestList.Count) ? m_LockedTreasureChestList.Count : list.Length;
			for (int i = 0; i < count; ++i) {
				int id = list[i] % cFieldData.RewardCount;
				sReward reward = LockedTreasureList.Get(id);
				m_LockedTreasureChestList[i].set(reward.Category, reward.ID, reward.Count, reward.Rare);
			}
		}

		/// <summary>
		/// Always returns BoxMax (20) flags. Slots without a chest stay false, and chests past the
		/// 20th are not reported.
		/// </summary>
		public bool[] getTreasureListState() {
			int count = (BoxMax >= m_TreasureChestList.Count) ? m_TreasureChestList.Count : BoxMax;
			bool[] state = new bool[BoxMax];
			for (int i = 0; i < count; ++i) {
				state[i] = m_TreasureChestList[i].Got;
			}
			return state;
		}

		public bool[] getLockedTreasureListState() {
			int count = (LockedTresureMax >= m_LockedTreasureChestList.Count) ? m_LockedTreasureChestList.Count : LockedTresureMax;
			bool[] state = new bool[LockedTresureMax];
			for (int i = 0; i < count; ++i) {
				state[i] = m_LockedTreasureChestList[i].Got;
			}
			return state;
		}

		public bool[] getUniqueTreasureListState() {
			int count = (UniqueTresureMax >= m_UniqueTreasureChestList.Count) ? m_UniqueTreasureChestList.Count : UniqueTresureMax;
			bool[] state = new bool[UniqueTresureMax];
			for (int i = 0; i < count; ++i) {
				state[i] = m_UniqueTreasureChestList[i].Got;
			}
			return state;
		}

		/// <summary>
		/// Unlike setTreasureList, the id is used without a modulo, so each value must be a valid
		/// index into the money table. The last argument is true for indices 6 and above.
		/// </summary>
		public void setMoneyList(int[] list) {
			int count = (list.Length >= m_MoneyChestList.Count) ? m_MoneyChestList.Count : list.Length;
			for (int i = 0; i < count; ++i) {
				int id = list[i];
				sReward reward = m_MoneyList.Get(id);
				m_MoneyChestList[i].set(reward.Category, reward.ID, reward.Count, id >= 6);
			}
		}

		public bool[] getMoneyListState() {
			int count = (BoxMax >= m_MoneyChestList.Count) ? m_MoneyChestList.Count : BoxMax;
			bool[] state = new bool[BoxMax];
			for (int i = 0; i < count; ++i) {
				state[i] = m_MoneyChestList[i].Got;
			}
			return state;
		}

		public cFieldCharaInfo getPlayerInfo() {
			return m_PlayerInfo;
		}	
		/// <summary>
		/// Places the player on start point id and picks a facing from the neighbours: Forward if
		/// the y-1 cell holds a code below BoxTr, else Right if x-1 does, else Left if x+1 does,
		/// and otherwise Back. Ids of KunoichiMax or more are ignored.
		/// </summary>
		public void initPlayerInfo(int id = 0 ) {
			if (id >= KunoichiMax)
				return;
			int x	 = m_StartPoint[id].x;
			int y	 = m_StartPoint[id].y;
			eDir dir = eDir.Back;
			if ((int)getFloor(x, y - 1) < (int)eFieldObject.BoxTr) {
				dir		= eDir.Forward;
			}
			else if ((int)getFloor(x - 1, y) < (int)eFieldObject.BoxTr) {
				dir		= eDir.Right;
			}
			else if ((int)getFloor(x + 1, y) < (int)eFieldObject.BoxTr) {
				dir		= eDir.Left;
			}
			m_PlayerInfo.set(m_StartPoint[id].x, m_StartPoint[id].y, dir);
		}
		
		public void setPlayerInfo(int x, int y, eDir dir) {
			m_PlayerInfo.set(x, y, dir);
		}
		
		/// <summary>
		/// Only codes KgSta to KgSta+7 are handled. The player is moved to the first cell in scan
		/// order holding that code and takes its facing. Other codes, or no matching cell, leave
		/// the player where it is.
		/// </summary>
		public void setPlayerInfo(eFieldObject obj) {
			if (obj >= eFieldObject.KgSta && (int)obj < (int)eFieldObject.KgSta + StairMax) {
				for (int y = 0; y < 32; ++y) {
					for (int x = 0; x < 32; ++x) {
						if (m_Floor[x, y].obj1 == (byte)obj) {
							eDir dir = toActorDir((eCompass)m_Floor[x, y].rot1);
							m_PlayerInfo.set(x, y, dir);
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gives each living placed enemy the total power and agility of its party at the current
		/// difficulty. Erased enemies (ID -1) get power 0 and keep their agility.
		/// </summary>
		public void initPower(int power, int agi) {
			int d = (int)m_Difficulty;
			m_PlayerInfo.Power = power;
			m_PlayerInfo.Agility = agi;
			
			int len = m_EnemyParty.GetLength(1);
			int[] powerArray = new int[len];
			int[] agilityArray = new int[len];
			for (int i = 0; i < len; ++i) {
				powerArray[i] = m_EnemyParty[d, i].getTotalPower();
				agilityArray[i] = m_EnemyParty[d, i].getTotalAgility();
			}
			foreach (cFieldCharaInfo info in m_EnemyInfo) {
				if (info.ID != -1) {
					info.Power = powerArray[info.ID];
					info.Agility = agilityArray[info.ID];
				}
				else {
					info.Power = 0;
				}
			}
		}
		
		/// <summary>
		/// Fills only null slots, so counts restored by LoadLocalStrage before this call are kept
		/// and just the missing ones are created from the kunoichi's skills.
		/// </summary>
		public void initKunoichiSkill(cKunoichi kunoichi) {
			cGameParamManager param = cGameManager.GetInstance().ParamManager;
			if (m_KunoichiSkillCount == null)
			{
				m_KunoichiSkillCount = new cKunoichiSkillCount[cKunoichiData.SkillMax];
			}
			for (int i = 0; i < cKunoichiData.SkillMax; ++i) {
				if (m_KunoichiSkillCount[i] == null) {
					m_KunoichiSkillCount[i] = new cKunoichiSkillCount();
					eKunoichiSkill skill = kunoichi.getSkill(i);
					m_KunoichiSkillCount[i].Set(param.getKunoichiSkillData(skill));
				}
			}
		}
		
		public int EnemyCount {
			get {
				return m_EnemyInfo.Count;
			}
		}
		
		public int RandomEnemyCount {
			get {
				return m_RandomEnemyCount;
			}
		}
		public cFieldCharaInfo getEnemyInfo(int index) {
			if (index < 0 || index >= EnemyCount)
				return null;
			if (m_EnemyInfo[index].ID < 0)
				return null;
			
			return m_EnemyInfo[index];
		}
		
		public void setEnemyInfo(int index, int x, int y, eDir dir) {
			if (index < 0 || index >= EnemyCount)
				return;
			m_EnemyInfo[index].set(x, y, dir);
		}

		/// <summary>
		/// Indices below EnemyCount go through the placed enemy's party id. Any other value is
		/// decoded as RandomEnemyIndex + id, so 1024 + 9 + 2 = 1035 gives party 11. Results that do
		/// not land on a filled party return null. For example, -1 gives -1025, which is out of
		/// range.
		/// </summary>
		public cEnemyParty getEnemyParty(int index) {
			if (index >= 0 && index < EnemyCount) {
				return getEnemyPartyByID(m_EnemyInfo[index].ID);
			}
			return getEnemyPartyByID(index-RandomEnemyIndex);
		}

		/// <summary>
		/// Index n selects the n-th random party: n = 2 gives 1024 + 9 + 2, which resolves to party
		/// id 11.
		/// </summary>
		public cEnemyParty getRandomEnemyParty(int index) {
			return getEnemyParty(RandomEnemyIndex+RandomEnemyID+index);
		}
		
		/// <summary>
		/// Returns null for ids outside 0 to 12 and for slots whose first enemy is None.
		/// </summary>
		public cEnemyParty getEnemyPartyByID(int id) {
			int d = (int)m_Difficulty;
			if (id < 0 || id >= EnemyMax || m_EnemyParty[d, id].getEnemyID(0) == eEnemy.None)
				return null;
			
			return m_EnemyParty[d, id];
		}

		/// <summary>
		/// 今の難易度の敵パーティ (空きを除く).
		/// </summary>
		public List<cEnemyParty> EnemyParties {
			get {
				List<cEnemyParty> list = new List<cEnemyParty>();
				for (int i = 0; i < EnemyMax; ++i) {
					cEnemyParty party = getEnemyPartyByID(i);
					if (party != null) {
						list.Add(party);
					}
				}
				return list;
			}
		}

		/// <summary>
		/// クエストを踏破しているか (cFieldLogic.CheckTraversed と同じ).
		/// </summary>
		public bool Traversed {
			// A continuous quest that is not the last stage counts as traversed once its stage is
			// initialized in ContinuousFieldData, and as false while that data is missing.
			// Otherwise the quest's clear flag decides.
			get {
				cGameParamManager param = cGameManager.GetInstance().ParamManager;
				cQuestInfomation info = param.QuestTable.get(m_ID);
				if (info.Continuous && !info.isLast) {
					cContinuousFieldData data = param.ContinuousFieldData;
					if (data == null) return false;
					return data.checkInitialized(info.Stage);
				}
				return info.checkQuestClear();
			}
		}

		public void setEncount(int index) {
			m_EncountEnemyIndex = index;
		}
		
		public void clearEncount() {
			m_EncountEnemyIndex = -1;
		}
		
		public cEnemyParty getEncountEnemyParty() {
			return getEnemyParty(m_EncountEnemyIndex);
		}

		/// <summary>
		/// Returns the placed enemy's ID, which is -1 if it was already erased. For a random
		/// encounter it returns the decoded party id (1035 gives 11), and -1 when there is no
		/// encounter.
		/// </summary>
		public int getEncountEnemyID() {
			if (m_EncountEnemyIndex >= 0 && m_EncountEnemyIndex < EnemyCount)
				return m_EnemyInfo[m_EncountEnemyIndex].ID;
			if (m_EncountEnemyIndex >= RandomEnemyIndex)
				return m_EncountEnemyIndex - RandomEnemyIndex;
			return -1;
		}

		public bool isRandomEncountEnemy() {
			return m_EncountEnemyIndex >= RandomEnemyIndex;
		}

		public bool isBossEnemy() {
			return m_EncountEnemyIndex == 0;	//ボスはリストの先頭！
		}
		
		/// <summary>
		/// For a placed enemy, it records the kill, lowers the living boss and enemy counters and
		/// erases the list entry (its ID becomes negative) but keeps the slot. A random encounter
		/// only sets the result and the win count. Nothing happens while no encounter is set.
		/// </summary>
		public void winEnemyParty() {
			if (m_EncountEnemyIndex < 0)
				return;
			if (m_EncountEnemyIndex < EnemyCount) {
				cEnemyParty party = getEncountEnemyParty();
				if (party != null) {
					AddEnemyKilled(party);
					if (party.BossFlag)
						m_BossCount--;
					m_EnemyCount--;
				}
				m_EnemyInfo[m_EncountEnemyIndex].erase();
			}
			m_Result = eBattleResult.Win;
			m_WinCount++;
		}
		
		public void loseEnemyParty() {
			if (m_EncountEnemyIndex < 0)
				return;
			m_Result = eBattleResult.Lose;
		}
		
		public void escapeEnemyParty() {
			if (m_EncountEnemyIndex < 0)
				return;
			m_Result = eBattleResult.Escape;
		}
		
		public void clearBattleResult() {
			m_Result = eBattleResult.None;
		}
		
		public eBattleResult BattleResult {
			get {
				return m_Result;
			}
		}
		


		public bool GameClear {
			get {
				return m_GameClear;
			}
			set {
				m_GameClear = value;
			}
		}
		
		public eQuestDifficulty Difficulty {
			get {
				return m_Difficulty;
			}
			set {
				m_Difficulty = value;
			}
		}
		
		/// <summary>
		/// The type number is zero-padded to three digits. For example, type 5 gives
		/// "Field/No005/F005_".
		/// </summary>
		public string GetBaseName(eFieldType id) {
			string index = string.Format("{0:000}", (int)id);
			string name = "Field/No" + index + "/F" + index + "_";
			return name;
		}

		public string[] GetBaseDirectoryAndName(eFieldType id, string prefix) {
			string index = string.Format("{0:000}", (int)id);
			string dirname = "Field/No" + index;
			string name = "F" + index + "_";
			return new string[] { dirname, name + prefix };
		}
		
		/// <summary>
		/// Normal uses the "Battle" asset, and every other difficulty uses "Battle_H".
		/// </summary>
		public string GetBattleName() {
			if (Difficulty == eQuestDifficulty.Normal)
				return GetBaseName(Fore) + "Battle";
			else
				return GetBaseName(Fore) + "Battle_H";
		}
		
		public eFieldType GetBattleFieldType() {
			return Fore;
		}
	
		//	eFieldObject.Warp1
		public sPoint2 GetWarpPoint(eFieldObject obj) {
			int index = (int)obj - (int)eFieldObject.Warp1;
			if (index < 0 || index >= StairMax)
				return new sPoint2(255, 255);
			return m_WarpData[index];
		}
		
		/// <summary>
		/// TrapE1 always leads to the next quest. For stair objects a non-zero table entry is used
		/// directly, while 0 means the neighbouring quest: ID - 1 for KgSta to KgLastSta and ID + 1
		/// for the others. Objects outside the eight stair slots return 0.
		/// </summary>
		public int GetStairQuest(eFieldObject obj) {
			if (obj == eFieldObject.TrapE1) {
				return ID + 1;
			}
			int index = (int)obj - (int)eFieldObject.KgSta;
			if (index < 0 || index >= StairMax)
				return 0;
			int id = m_StairData[index];
			if (id == 0) {
				if (obj >= eFieldObject.KgSta && obj <= eFieldObject.KgLastSta) {
					id = ID - 1;
				} else {
					id = ID + 1;
				}
			}
			return id;
		}
		
		/// <summary>
		/// Two object ranges share the same eight states: offsets from BarRGa are tried first, then
		/// offsets from GateC. The setter below accepts only the BarRGa range.
		/// </summary>
		public bool GetGateState(eFieldObject obj) {
			int index = (int)obj - (int)eFieldObject.BarRGa;
			if (index >= 0 && index < m_GateState.Length)
				return m_GateState[index];
			index = (int)obj - (int)eFieldObject.GateC;
			if (index >= 0 && index < m_GateState.Length)
				return m_GateState[index];
			return false;
		}
		
		public void SetGateState(eFieldObject obj, bool state) {
			int index = (int)obj - (int)eFieldObject.BarRGa;
			if (index >= 0 && index < m_GateState.Length)
				m_GateState[index] = state;
		}
		
		/// <summary>
		/// Same two-range lookup as GetGateState, with BarRTa and BarC over m_BarrierState.
		/// </summary>
		public bool GetBarrierState(eFieldObject obj) {
			int index = (int)obj - (int)eFieldObject.BarRTa;
			if (index >= 0 && index < m_BarrierState.Length)
				return m_BarrierState[index];
			index = (int)obj - (int)eFieldObject.BarC;
			if (index >= 0 && index < m_BarrierState.Length)
				return m_BarrierState[index];
			return false;
		}
		
		public void SetBarrierState(eFieldObject obj, bool state) {
			int index = (int)obj - (int)eFieldObject.BarRTa;
			if (index >= 0 && index < m_BarrierState.Length)
				m_BarrierState[index] = state;
		}
		
		/// <summary>
		/// A locked gate is matched by both its object code and its cell. An unknown gate reads as
		/// closed.
		/// </summary>
		public bool GetLockedGateState(eFieldObject obj, int x, int y) {
			int key = (int)obj;
			foreach (cLockedObject locked in m_LockedGate) {
				if (locked.Key == key && locked.checkPosition((byte)x, (byte)y)) {
					return locked.Opened;
				}
			}
			return false;
		}
		
		public void SetLockedGateState(eFieldObject obj, int x, int y, bool state) {
			int key = (int)obj;
			foreach (cLockedObject locked in m_LockedGate) {
				if (locked.Key == key && locked.checkPosition((byte)x, (byte)y)) {
					locked.Opened = state;
					return;
				}
			}
		}
		
		public float EnemyAppear {
			get {
				return m_EnemyAppear;
			}
			set {
				m_EnemyAppear = value;
			}
		}
		
		/// <summary>
		/// Raises the gauge only when the field has random parties and the gauge is below
		/// EnemyAppearMax, then clamps it. For example, with a maximum of 10, a gauge of 9.5 plus 2
		/// becomes 10.
		/// </summary>
		public void AddEnemyAppear(float value) {
			if (m_RandomEnemyCount > 0 && m_EnemyAppear < EnemyAppearMax) {
				m_EnemyAppear += value;
				if (m_EnemyAppear > EnemyAppearMax) {
					m_EnemyAppear = EnemyAppearMax;
				}
			}
		}
		
		public void DecEnemyAppear(float value) {
			m_EnemyAppear -= value;
			if (m_EnemyAppear < 0) {
				m_EnemyAppear = 0;
			}
		}
		
		/// <summary>
		/// The encounter chance grows with the square of the gauge: a gauge of 5 gives 5×5×0.01 =
		/// 0.25 (25%), and 10 or more always encounters. With no random parties it never
		/// encounters.
		/// </summary>
		public bool CheckRandomEncount() {
			if (m_RandomEnemyCount <= 0) {
				return false;
			}
			float rate = m_EnemyAppear * m_EnemyAppear * 0.01f;
			float rnd = UnityEngine.Random.value;
			return rnd < rate;
		}
		
		/// <summary>
		/// Random.Range over ints excludes its upper bound, so with 3 random parties the result is
		/// 1033, 1034 or 1035.
		/// </summary>
		public int GetRandomEnemyIndex() {
			return RandomEnemyIndex + RandomEnemyID + UnityEngine.Random.Range(0, m_RandomEnemyCount);
		}

		public cQuestData QuestData {
			get {
				return m_QuestData;
			}
		}
		
		public int TresureDrawIndex {
			get {
				switch (m_Difficulty) {
				default:
					return 0;
				case eQuestDifficulty.Normal:
					return 0;
				case eQuestDifficulty.Hard:
					return 3;
				case eQuestDifficulty.VeryHard:
					return 5;
				}
			}
		}
		
		/// <summary>
		/// Searches treasure, money, locked and unique chests in that order. Within a list, finding
		/// the position on an already opened chest ends that list's search, and the search moves on
		/// to the next list. Returns null if nothing unopened is at the cell.
		/// </summary>
		public cChest getChest(int x, int y) {
			byte px = (byte)x;
			byte py = (byte)y;
			foreach (cChest chest in m_TreasureChestList) {
				if (chest.checkPosition(px, py)) {
					if (!chest.Got) {
						return chest;
					}
					break;
				}
			}
			foreach (cChest chest in m_MoneyChestList) {
				if (chest.checkPosition(px, py)) {
					if (!chest.Got) {
						return chest;
					}
					break;
				}
			}
			foreach (cChest chest in m_LockedTreasureChestList) {
				if (chest.checkPosition(px, py)) {
					if (!chest.Got) {
						return chest;
					}
					break;
				}
			}
			foreach (cChest chest in m_UniqueTreasureChestList) {
				if (chest.checkPosition(px, py)) {
					if (!chest.Got) {
						return chest;
					}
					break;
				}
			}
			return null;
		}
		
		/// <summary>
		/// BattleCure items are dropped. Money goes into MoneyCount, which is clamped to MoneyMax.
		/// Any other item is stored as an already opened trophy chest and counted as rare or
		/// normal.
		/// </summary>
		public void addTrophy(eItemCategory category, uint ID, int count, bool rare) {
			if (category == eItemCategory.BattleCure)
				return;
			
			if (category == eItemCategory.Money) {
				MoneyCount += count;
			} else {
				cChest trophy = new cChest();
				trophy.set(category, ID, count, rare);
				trophy.Got = true;
				trophy.Rare = rare;
				m_TrophyList.Add(trophy);
				if (rare) {
					RareTrophyCount += 1;
				} else
					TrophyCount += 1;
			}
		}
		
		public int ItemChestCount {
			get {
				return m_ChestCount;
			}
			set {
				m_ChestCount = value;
			}
		}
		public int RareItemChestCount {
			get {
				return m_RareChestCount;
			}
			set {
				m_RareChestCount = value;
			}
		}
		public int TrophyCount {
			get {
				return m_TrophyCount;
			}
			set {
				m_TrophyCount = value;
			}
		}
		public int RareTrophyCount {
			get {
				return m_RareTrophyCount;
			}
			set {
				m_RareTrophyCount = value;
			}
		}
		public int MoneyCount {
			get {
				return m_MoneyCount;
			}
			set {
				m_MoneyCount = value;
				if (m_MoneyCount > MoneyMax) {
					m_MoneyCount = MoneyMax;
				}
			}
		}
		public int BossCount {
			get {
				return m_BossCount;
			}
			set {
				m_BossCount = value;
			}
		}

		public int TargetCount {
			get {
				return m_TargetCount;
			}
			set {
				m_TargetCount = value;
			}
		}

		public int updateTime() {
			m_Time += Time.deltaTime;
			return LimitTime;
		}

		/// <summary>
		/// Seconds left, truncated and never below 0: a limit of 300 with m_Time at 120.7 gives
		/// 179. It returns -1 when the quest has no time limit.
		/// </summary>
		public int LimitTime {
			get {
				if (m_QuestData.TimeLimit > 0) {
					int ret = (int)(m_QuestData.TimeLimit - m_Time);
					return ret<0 ? 0 : ret;
				}
				return -1;
			}
		}
		
		public void initTime() {
			m_Time = 0;
		}
		
		/// <summary>
		/// Missions already cleared on this difficulty return false, so the result reports only
		/// missions newly met in this run. Parameters are taken per difficulty and mission index.
		/// </summary>
		public bool checkMission(int index) {
			cQuestInfomation info = Infomation;
			if (info.checkMissionClear(m_Difficulty, index) == true) {
				return false;
			}
			cQuestData.sMissionParam param = m_QuestData.getMissionParam((int)m_Difficulty, index);
			cPlayer		player		= cGameManager.GetInstance().ParamManager.Player;
			cDeck		deck		= player.Deck;
			eMissionTerm mTerm = param.Term;
			switch (mTerm) {
			case eMissionTerm.No001:
				//ボスをすべて撃破
				return m_BossCount == 0;
			// Counts only treasure and money chests; locked and unique chests are not checked.
			case eMissionTerm.No002:
				//宝箱をすべて開ける
				foreach (cChest chest in m_TreasureChestList) {
					if (!chest.Got) {
						return false;
					}
				}
				foreach (cChest chest in m_MoneyChestList) {
					if (!chest.Got) {
						return false;
					}
				}
				return true;
			case eMissionTerm.No003:
				//敵をすべて撃破
				return m_EnemyCount == 0;
			// param.X is compared with the whole-number percentage from getFootStampRatio.
			case eMissionTerm.No004:
				//クリア率が指定値以上
				if (getFootStampRatio() >= param.X) {
					return true;
				}
				return false;
			case eMissionTerm.No005:
				//早着替えをつけていない
				return !m_UseChakra;
			case eMissionTerm.No006:
				//赤侍サムライがPT内にいる
				return deck.checkElementSet(eElement.Fire);
			case eMissionTerm.No007:
				//青侍サムライがPT内にいる
				return deck.checkElementSet(eElement.Water);
			case eMissionTerm.No008:
				//緑侍サムライがPT内にいる
				return deck.checkElementSet(eElement.Thunder);
			case eMissionTerm.No009:
				//黄緑侍サムライがPT内にいる
				return deck.checkElementSet(eElement.Wind);
			case eMissionTerm.No010:
				//黄侍サムライがPT内にいる
				return deck.checkElementSet(eElement.Light);
			case eMissionTerm.No011:
				//紫侍サムライがPT内にいる
				return deck.checkElementSet(eElement.Dark);
			case eMissionTerm.No012:
				//攻侍サムライがPT内にいる
				return deck.checkTypeSet(eSamuraiType.Attack);
			case eMissionTerm.No013:
				//守侍サムライがPT内にいる
				return deck.checkTypeSet(eSamuraiType.Defence);
			case eMissionTerm.No014:
				//技侍サムライがPT内にいる
				return deck.checkTypeSet(eSamuraiType.Balance);
			case eMissionTerm.No015:
				//力侍サムライがPT内にいる
				return deck.checkTypeSet(eSamuraiType.Physical);
			case eMissionTerm.No016:
				//速侍サムライがPT内にいる
				return deck.checkTypeSet(eSamuraiType.Agile);
			case eMissionTerm.No017:
				//運侍サムライがPT内にいる
				return deck.checkTypeSet(eSamuraiType.Lucky);
			case eMissionTerm.No018:
				//男サムライがPT内にいる
				return deck.checkSexSet(eSex.Male);
			case eMissionTerm.No019:
				//女サムライがPT内にいる
				return deck.checkSexSet(eSex.Female);
			// m_Time counts seconds accumulated by updateTime, so param.X is a number of seconds.
			case eMissionTerm.No020:
				//任務開始から一定時間以内にクリアする
				return m_Time < param.X;
			case eMissionTerm.No021:
				//指定回数以上の戦闘に勝利している
				return m_WinCount >= param.X;
			// The life rate is scaled to a percentage and truncated before the comparison: 0.799
			// becomes 79.
			case eMissionTerm.No022:
				//くノ一の体力が指定割合以上残っている
				return (int)(deck.Kunoichi.LifeRate * 100) >= param.X;
			case eMissionTerm.No023:
				//剣侍サムライがPT内にいる
				return deck.checkWeaponTypeSet(eWeaponType.Sword);
			case eMissionTerm.No024:
				//弓侍サムライがPT内にいる
				return deck.checkWeaponTypeSet(eWeaponType.Bow);
			case eMissionTerm.No025:
				//槍侍サムライがPT内にいる
				return deck.checkWeaponTypeSet(eWeaponType.Spear);
			case eMissionTerm.No026:
				//斧侍サムライがPT内にいる
				return deck.checkWeaponTypeSet(eWeaponType.Axe);
			case eMissionTerm.No027:
				//杖侍サムライがPT内にいる
				return deck.checkWeaponTypeSet(eWeaponType.Staff);
			case eMissionTerm.No028:
				//鉄侍サムライがPT内にいる
				return deck.checkWeaponTypeSet(eWeaponType.Gun);
			case eMissionTerm.No029:
				return UseAllAttack;
			case eMissionTerm.No030:
				//サムライが倒れていない
				return !SamuraiDead;
			case eMissionTerm.No031:
				//アイテムを使っていない
				return !UseItem;
			case eMissionTerm.No032:
				//援軍なし
				return player.QuestFriend == null;
			case eMissionTerm.No033:
				//指定ターン数以内で戦闘に勝利している
				return BattleTurnMax <= param.X;
			default:
				break;
			}
			return false;
		}
		
		/// <summary>
		/// Evaluated once for missions 0 to 2 and then cached, so later changes to the counters do
		/// not alter the result until m_MissionClear is reset.
		/// </summary>
		public bool[] MissionResult {
			get {
				if (m_MissionClear == null) {
					m_MissionClear = new bool[3];
					for (int i = 0; i < 3; ++i) {
						m_MissionClear[i] = checkMission(i);
					}
				}
				return m_MissionClear;
			}
		}

		/// <summary>
		/// Replaces the cache with all-false results, so MissionResult reports no mission as met
		/// and does not evaluate them.
		/// </summary>
		public void ignoreMissionClear() {
			m_MissionClear = new bool[3];
		}
			
		/// <summary>
		/// Percentage of walkable cells that carry FloorStamp or FloorFill, truncated by integer
		/// division. Cells with obj1 of 0 or in the BoxTr to 158 range are not counted. For
		/// example, 150 flagged cells out of 200 counted give 75.
		/// </summary>
		public int getFootStampRatio() {
			int max = 0;
			int now = 0;
			byte mask = FloorStamp | FloorFill;
			for (int y = 0; y < FieldSize; ++y) {
				for (int x = 0; x < FieldSize; ++x) {
					int count = m_Floor[x, y].obj1;
					if (count == 0 || (count >= (int)eFieldObject.BoxTr && count <= 158)) {
						//台と、宿や出口などのキャラが来ない箇所を除外
						continue;
					}
					++max;
					if ((m_Stamp[x, y] & mask) != 0) {
						++now;
					}
				}
				
			}
			return 100*now/max;
		}
		
		/// <summary>
		/// Player coordinates index the grid directly, so they must be within 0 to 31.
		/// </summary>
		public bool checkGoal() {
			int f = m_Floor[m_PlayerInfo.X, m_PlayerInfo.Y].obj1;
			return f == (int)eFieldObject.Goal;
		}
		
		public cQuestInfomation Infomation {
			get {
				return cGameManager.GetInstance().ParamManager.QuestTable.get(ID);
			}
		}
		
		/// <summary>
		/// Moves start point 0 to the multiplay start and re-places the player, but only when
		/// multiplay data exists and its ID is non-zero.
		/// </summary>
		public void overrideMultiplay() {
			cGameManager gm = cGameManager.GetInstance();
			if (gm.ParamManager.MultiplayFieldData != null) {
				cMultiplayFieldData multiData = gm.ParamManager.MultiplayFieldData;
				if (multiData.ID != 0) {
					m_StartPoint[0].x = multiData.Data.StartX;
					m_StartPoint[0].y = multiData.Data.StartY;
					initPlayerInfo();
				}
			}
		}
		
		/// <summary>
		/// Unlike overrideMultiplay, this ignores the multiplay ID and always re-places the player,
		/// at the default start point when there is no multiplay data.
		/// </summary>
		public void resetMultiplayStartPosition() {
			cGameManager gm = cGameManager.GetInstance();
			if (gm.ParamManager.MultiplayFieldData != null) {
				m_StartPoint[0].x = gm.ParamManager.MultiplayFieldData.Data.StartX;
				m_StartPoint[0].y = gm.ParamManager.MultiplayFieldData.Data.StartY;
			}
			initPlayerInfo();
		}
		
		/// <summary>
		/// On the first wave, the placed enemy matching the quest's wave boss is chosen. Otherwise
		/// a random party index is returned if the field has one, and failing that the first living
		/// placed enemy that is not the wave boss. If none is found it logs an error and returns 0.
		/// </summary>
		public int getWaveEnemyIndex() {
			if (m_WaveEnemyCount == 1) {
				cQuestInfomation info = Infomation;
				if (info.getWaveBoss(m_Difficulty) >= 0) {
					int index = 0;
					foreach (cFieldCharaInfo ei in m_EnemyInfo) {
						if ((int)ei.ID == info.getWaveBoss(m_Difficulty)) {
							return index;
						}
						++index;
					}
				}
			}
			if (m_RandomEnemyCount > 0) {
				return GetRandomEnemyIndex();
			}
			cQuestInfomation info2 = Infomation;
			int index2 = 0;
			foreach (cFieldCharaInfo ei in m_EnemyInfo) {
				if ((int)ei.ID != info2.getWaveBoss(m_Difficulty) && (int)ei.ID >= 0) {
					return index2;
				}
				++index2;
			}
			Debug.LogError("No enemy at wave.");
			return 0;
		}

		/// <summary>
		/// Picks one unopened treasure or money chest at random and marks it opened before
		/// returning it, so repeated calls never give the same chest. It returns null once all are
		/// opened.
		/// </summary>
		public cChest getWaveChest() {
			List<cChest> list = new List<cChest>();
			foreach (cChest chest in m_TreasureChestList) {
				if (!chest.Got) {
					list.Add(chest);
				}
			}
			foreach (cChest chest in m_MoneyChestList) {
				if (!chest.Got) {
					list.Add(chest);
				}
			}
			if (list.Count <= 0) {
				return null;
			}
			
			int rand = UnityEngine.Random.Range(0, list.Count);
			cChest result = list[rand];
			result.Got = true;
			return result;
		}
		
		/// <summary>
		/// Clears only the FloorSeek bit in every cell and keeps the other stamp bits.
		/// </summary>
		public void clearStampSeek() {
			for (int y = 0; y < 32; ++y) {
				for (int x = 0; x < 32; ++x) {
					if ((m_Stamp[x, y] & FloorSeek) != 0) {
						m_Stamp[x, y] &= unchecked((byte)~FloorSeek);
					}
				}
			}
		}

		public bool KegareAnnounceFlag {
			get { return this.m_KegareAnnounceFlag; }
			set { this.m_KegareAnnounceFlag = value; }
		}
		
		/// <summary>
		/// Creates the kill record once. When continueFlag is set, a previously saved record is
		/// loaded into it. Later calls do nothing until RemoveEnemyKilled sets it back to null.
		/// </summary>
		public void SetupEnemyKilled(bool continueFlag = false) {
			if (m_EnemyKilled == null) {
				m_EnemyKilled = new cEnemyKilled();
				if (continueFlag == true) {
					m_EnemyKilled.Load();
				}
			}
		}

		/// <summary>
		/// Each recorded kill is saved immediately. Nothing is recorded before SetupEnemyKilled.
		/// </summary>
		public void AddEnemyKilled(cEnemyParty party) {
			if (m_EnemyKilled != null) {
				m_EnemyKilled.Add(party);
				m_EnemyKilled.Save();
			}
		}

		public void RemoveEnemyKilled() {
			if (m_EnemyKilled != null) {
				m_EnemyKilled.Clear();
				m_EnemyKilled = null;
			}
		}

		public cEnemyKilled EnemyKilled {
			get { return this.m_EnemyKilled; }
		}

		/// <summary>
		/// The getter returns a new array holding the same chest objects. The setter rebuilds the
		/// list from the given array, which must not be null. The following chest and gate array
		/// properties work the same way.
		/// </summary>
		public cChest[] treasureChestGot {
			get {
				return m_TreasureChestList.ToArray();
			}
			set {
				m_TreasureChestList = new List<cChest>();
				for (int i = 0; i < value.Length; ++i) {
					cChest chest = value[i];
					m_TreasureChestList.Add(chest);
				}
			}
		}

		public cChest[] lockedTreasureChestGot {
			get {
				return m_LockedTreasureChestList.ToArray();
			}
			set {
				m_LockedTreasureChestList = new List<cChest>();
				for (int i = 0; i < value.Length; ++i) {
					cChest chest = value[i];
					m_LockedTreasureChestList.Add(chest);
				}
			}
		}

		public cChest[] uniqueTreasureChestGot {
			get {
				return m_UniqueTreasureChestList.ToArray();
			}
			set {
				m_UniqueTreasureChestList = new List<cChest>();
				for (int i = 0; i < value.Length; ++i) {
					cChest chest = value[i];
					m_UniqueTreasureChestList.Add(chest);
				}
			}
		}

		public cChest[] moneyChestGot {
			get {
				return m_MoneyChestList.ToArray();
			}
			set {
				m_MoneyChestList = new List<cChest>();
				for (int i = 0; i < value.Length; ++i) {
					cChest chest = value[i];
					m_MoneyChestList.Add(chest);
				}
			}
		}
		
		public cChest[] trophyGot {
			get {
				return m_TrophyList.ToArray();
			}
			set {
				m_TrophyList = new List<cChest>();
				for (int i = 0; i < value.Length; ++i) {
					cChest trophy = value[i];
					m_TrophyList.Add(trophy);
				}
			}
		}


		public cLockedObject[] lockedGateState {
			get {
				return m_LockedGate.ToArray();
			}
			set {
				m_LockedGate = new List<cLockedObject>();
				for (int i = 0; i < value.Length; ++i) {
					cLockedObject locked = value[i];
					m_LockedGate.Add(locked);
				}
			}
		}
		
		/// <summary>
		/// The array is sized for all trophies and chests, but only trophies and opened chests are
		/// copied in, so trailing slots stay null. For example, 2 trophies and 5 treasure chests
		/// with 3 opened give length 7 with slots 5 and 6 null.
		/// </summary>
		public cChest[] getRewardArray() {
			int length = m_TrophyList.Count + 
				m_TreasureChestList.Count + m_LockedTreasureChestList.Count + m_UniqueTreasureChestList.Count;
			cChest[] chests = new cChest[length];
			int index = 0;
			foreach (cChest chest in m_TrophyList) {
				chests[index++] = chest;
			}
			foreach (cChest chest in m_TreasureChestList) {
				if (chest.Got) {
					chests[index++] = chest;
				}
			}
			foreach (cChest chest in m_LockedTreasureChestList) {
				if (chest.Got) {
					chests[index++] = chest;
				}
			}
			foreach (cChest chest in m_UniqueTreasureChestList) {
				if (chest.Got) {
					chests[index++] = chest;
				}
			}
			return chests;
		}


		/// <summary>
		/// Reads the key under which the field save was last written. It returns an empty string
		/// when none is stored.
		/// </summary>
		private static string GetUniqueSecretKey() {
			cDataCache loadCache = new cDataCache(UniqueSecretKeyName, string.Empty);
			string UniqueSecretKey = loadCache.LoadText();
			if (UniqueSecretKey == null) {
				UniqueSecretKey = string.Empty;
			}
			return UniqueSecretKey;
		}

		/// <summary>
		/// Stores the given key, or a new UUID when the argument is empty, under
		/// UniqueSecretKeyName. This is the key that GetUniqueSecretKey returns.
		/// </summary>
		private static void SetUniqueSecretKey(string UniqueSecretKey = "") {
			if (UniqueSecretKey == string.Empty) {
				UniqueSecretKey = cUUID.create();
			}
			cDataCache deleteCache = new cDataCache(UniqueSecretKeyName, string.Empty);
			deleteCache.SaveText(UniqueSecretKey);
		}
		
		private static string GetUniqueSecretKeyMulti() {
			cDataCache loadCache = new cDataCache(UniqueSecretKeyNameMulti, string.Empty);
			string UniqueSecretKey = loadCache.LoadText();
			if (UniqueSecretKey == null) {
				UniqueSecretKey = string.Empty;
			}
			return UniqueSecretKey;
		}
		
		/// <summary>
		/// Always stores a new UUID for multiplay, so data saved under the previous multiplay key
		/// can no longer be found through GetUniqueSecretKeyMulti.
		/// </summary>
		private static void SetUniqueSecretKeyMulti() {
			string UniqueSecretKey = cUUID.create();
			cDataCache deleteCache = new cDataCache(UniqueSecretKeyNameMulti, string.Empty);
			deleteCache.SaveText(UniqueSecretKey);
		}
		
		/// <summary>
		/// Rewrites the stored save with the same position, enemies and encounter flag, changing
		/// only the enabled flag and battle information. Nothing is written if no valid save
		/// exists.
		/// </summary>
		public void SaveEnabled(bool enabled, cBattleInfomation battleinfo = null, bool continueFlag = false) {
			m_ContinueFlag = continueFlag;
			cFieldLocalSaveData localsavedata = LoadLocalStrage (false, true);
			if (localsavedata != null) {
				SaveLocalStrageMainProcess (localsavedata.x, localsavedata.y, localsavedata.dir, enabled, localsavedata.enemy, localsavedata.Encount, battleinfo);
			}
			m_ContinueFlag = false;
		}
		
		/// <summary>
		/// After a win with enabled false, the current player position and enemy list are saved
		/// with the stored enabled flag and encounter set to false. In any other case the stored
		/// position and enemies are kept, the encounter flag becomes `enabled`, and the stored
		/// battle information is reused when none is given.
		/// </summary>
		public void SaveEncount(bool enabled, bool win = false, cBattleInfomation battleinfo = null) {
			cFieldLocalSaveData localsavedata = LoadLocalStrage (false, true);
			if (localsavedata != null) {
				if (win == true && enabled == false) {
					SaveLocalStrageMainProcess (m_PlayerInfo.X, m_PlayerInfo.Y, m_PlayerInfo.Dir, localsavedata.enabled,
					                            m_EnemyInfo.ToArray (),
					                            enabled);
				} else {
					if (battleinfo == null) {
						battleinfo = localsavedata.BattleInformation;
					}
					SaveLocalStrageMainProcess (localsavedata.x, localsavedata.y, localsavedata.dir, localsavedata.enabled, localsavedata.enemy,
					                            enabled, battleinfo);
				}
			}
		}

		/// <summary>
		/// CopyTo copies references, so placing each actor's position through enemyInfo also moves
		/// the matching m_EnemyInfo entry. actor.Index must be a valid list index. When enemies is
		/// null, the enemy list is saved as null.
		/// </summary>
		public void SaveLocalStrage(int x, int y, eDir dir, bool enabled, List<aMbFieldActorEnemy> enemies, bool encount = false, cBattleInfomation battleinfo = null, string ip = "", int port = 0, string playerId = "", string secretKey = "") {
			cFieldCharaInfo[] enemyInfo = null;
			if (enemies != null) {
				enemyInfo = new cFieldCharaInfo[m_EnemyInfo.Count];
				m_EnemyInfo.CopyTo(enemyInfo);
				foreach (aMbFieldActorEnemy actor in enemies) {
					enemyInfo[actor.Index].set(actor.X, actor.Y, actor.Dir);
				}
			}
			SaveLocalStrageMainProcess(x, y, dir, enabled, enemyInfo, encount, battleinfo, ip, port, playerId, secretKey);
		}

		/// <summary>
		/// On the first save of a run, it creates m_LocalSaveData and fills the fields that stay
		/// fixed during the run. Each call then copies the changing state: deck HP and MP, command
		/// usage, counters, chests, stamps and gates. It writes under a new UUID and hands
		/// SetUniqueSecretKey to SerializeAsync as its callback.
		/// </summary>
		private void SaveLocalStrageMainProcess(int x, int y, eDir dir, bool enabled, cFieldCharaInfo[] enemy, bool encount, cBattleInfomation battleinfo = null, string ip = "", int port = 0, string playerId = "", string secretKey = "") {
			cGameParamManager gameparam = cGameManager.GetInstance().ParamManager;
			cPlayer player = gameparam.Player;
			cDeck deck = player.Deck;
			cFieldLocalSaveData local = m_LocalSaveData;
			if (local == null) {
				m_LocalSaveData = new cFieldLocalSaveData();
				local = m_LocalSaveData;
				local.enabled = enabled;
				local.multiplayQuestID = multiplayQuestID;
				local.ip = ip;
				local.port = port;
				local.playerId = playerId;
				local.secretKey = secretKey;
				local.questID = ID;
				local.difficulty = Difficulty;
				local.MoneyUpCampaign = m_MoneyUpCampaign;
				local.LifeDecrease = m_LifeDecrease;
				local.BoostItem = gameparam.BoostItem;
				local.CurrentDeckNo = gameparam.Player.DeckNo;
				local.QuestFlag = gameparam.QuestTable.getQuestFlag(ID);
				// The friend is converted only when it differs from the one already stored, which
				// assumes local.friend is present on a new save object.
				if (gameparam.Player.QuestFriend != null && gameparam.Player.QuestFriend.ID != local.friend.ID) {
					local.friend = gameparam.Player.QuestFriend.convertToAtom();
				}
				for (int i = 0; i < 5; ++i) {
					cSamurai samurai = deck.getSamurai(i);
					if (samurai != null) {
						local.CustomCommand[i] = samurai.getCommandActionMultiCustom(false);
					}
				}
			}
			local.time = m_Time;
			local.TrapStatus = deck.TrapStatus;
			// Covers five deck slots with seven commands each. The restore in LoadLocalStrage uses
			// the same bounds.
			for (int i = 0; i < 5; ++i) {
				cSamurai samurai = deck.getSamurai(i);
				if (samurai != null) {
					local.SamuraiHP[i] = samurai.HP;
					local.SamuraiMP[i] = samurai.MP;
					for (int n = 0; n < 7; ++n) {
						if (samurai.Command[n] != null) {
							local.SamuraiCommandUsageCount[i, n] = samurai.Command[n].getUsageCount();
						}
					}
				}
			}
			local.x            = x;
			local.y            = y;
			local.dir          = dir;
			local.questUniqueID = QuestUniqueID;
			local.life            = player.Kunoichi.Life;
			local.treasureChestGot = treasureChestGot;
			local.lockedTreasureChestGot = lockedTreasureChestGot;
			local.uniqueTreasureChestGot = uniqueTreasureChestGot;
			local.moneyChestGot   = moneyChestGot;
			local.trophyGot = trophyGot;
			local.ChestCount = m_ChestCount;
			local.RareChestCount = m_RareChestCount;
			local.TrophyCount = m_TrophyCount;
			local.RareTrophyCount = m_RareTrophyCount;
			local.MoneyCount = m_MoneyCount;
			local.EnemyCount = m_EnemyCount;
			local.BossCount = m_BossCount;
			local.TreasureCount = m_TreasureCount;
			local.TargetCount = m_TargetCount;
			local.WinCount = m_WinCount;
			local.EnemyAppear = m_EnemyAppear;
			local.EncountEnemyIndex = m_EncountEnemyIndex;
			local.BattleResult = m_Result;
			local.IsWave = m_IsWave;
			local.WaveChestCount = m_WaveChestCount;
			local.WaveEnemyCount = m_WaveEnemyCount;
			local.Encount = encount;
			// The grid is flattened column by column: cell (w, h) goes to w × 32 + h, so (3, 5) is
			// stored at 101. LoadLocalStrage reads it back with the same formula.
			local.footStamp = new byte[RandomEnemyIndex];
			int width = m_Stamp.GetLength(0);
			int height = m_Stamp.GetLength(1);
			for (int w = 0; w < width; ++w) {
				for (int h = 0; h < height; ++h) {
					local.footStamp[w * height + h] = m_Stamp[w, h];
				}
			}
			local.gateState = m_GateState;
			local.barrierState = m_BarrierState;
			local.lockedGateState = lockedGateState;
			local.KunoichiSkillCount = m_KunoichiSkillCount;
			local.enemy = enemy;
			local.kunoichiMP = player.Kunoichi.MP;
			local.UseEscapeItem = this.UseEscapeItem;
			if (local.BattleInformation == null) {
				local.BattleInformation = new cBattleInfomation();
			}
			local.BattleInformation.copy(battleinfo);
			local.BattleContinue = m_ContinueFlag;
			local.AllAttackCount = player.AllAttackCount;
			local.ReserveSamuraiIndex = gameparam.Player.Deck.reserveIndex;
			local.UseItem = m_UseItem;
			local.UseAllAttack = m_UseAllAttack;
			local.SamuraiDead = m_SamuraiDead;
			local.BattleTurnMax = m_BattleTurnMax;
			local.versionUpdate();
			string UniqueSecretKey = cUUID.create();
			cDataCache saveCache = new cDataCache(PlayerPrefsKey_FieldData, UniqueSecretKey);
			saveCache.SerializeAsync<cFieldLocalSaveData>(local, SetUniqueSecretKey);
		}

		/// <summary>
		/// Static check that reads only the quest id, enabled flag and wave flag. A missing or
		/// outdated save is deleted and returns -1. An exception also returns -1 but leaves the
		/// data in place.
		/// </summary>
		public static int LoadQuestIDLocalStrage(out bool enabled, out bool isWave) {
			cFieldLocalSaveData local = null;
			cDataCache loadCache = new cDataCache(PlayerPrefsKey_FieldData, GetUniqueSecretKey());
			enabled = false;
			isWave = false;
			try {
				local = loadCache.Deserialize<cFieldLocalSaveData>();
				if (local == null || local.IsVersionValid() == false) {
					DeleteLocalStrage();
					return -1;
				}
				enabled = local.enabled;
				isWave = local.IsWave;
				return local.questID;
			} catch (Exception) {
			}
			return -1;
		}

		/// <summary>
		/// With loadOnly, it returns the raw save without applying it and without setting
		/// m_LocalSaveData or continuous data. Otherwise the save must belong to this quest (it is
		/// deleted if not) and its state is copied into the player, the deck and this field. Any
		/// exception logs the error, deletes the save and returns null.
		/// </summary>
		public cFieldLocalSaveData LoadLocalStrage(bool isMultiplay = false, bool loadOnly = false) {
			cGameManager gm = cGameManager.GetInstance();
			cGameParamManager gameparam = gm.ParamManager;
			cPlayer player = gameparam.Player;
			cFieldLocalSaveData local = null;
			cDataCache loadCache = new cDataCache(PlayerPrefsKey_FieldData, GetUniqueSecretKey());
			try {
				local = loadCache.Deserialize<cFieldLocalSaveData>();
				if (local == null || local.IsVersionValid() == false) {
					DeleteLocalStrage();
					return null;
				}
				if (loadOnly == true) {
					return local;
				}
				if (ID != local.questID) {
					DeleteLocalStrage();
					return null;
				}
			
				gameparam.BoostItem = local.BoostItem;
				gameparam.Player.setCurrentDeck(local.CurrentDeckNo, false);
				gameparam.QuestTable.setQuestFlagDirect(ID, local.QuestFlag);
				cDeck deck = gameparam.Player.Deck;
				// Friend, deck HP, MP, commands and trap status are restored only for single play.
				if (isMultiplay == false) {
					gameparam.Player.Kunoichi.InQuest = true;
					if (local.friend.ID != 0) {
						cFriend friend = new cFriend(local.friend);
						gameparam.Player.Deck.setFriendSamurai(friend.Samurai);
						gameparam.Player.QuestFriend = friend;
					}
					else
					{
						gameparam.Player.Deck.clearFriendSamurai();
						gameparam.Player.QuestFriend = null;
					}

					gameparam.Player.Deck.attachKunoichiGrade();
					deck.TrapStatus.copy(local.TrapStatus);
					for (int i = 0; i < 5; ++i) {
						cSamurai samurai = deck.getSamurai(i);
						if (samurai != null) {
							samurai.HP = local.SamuraiHP[i];
							samurai.MP = local.SamuraiMP[i];
							for (int n = 0; n < 7; ++n) {
								if (samurai.Command[n] != null) {
									samurai.Command[n].setUsageCount(local.SamuraiCommandUsageCount[i, n]);
								}
							}
						}
					}
				}
				player.Kunoichi.MP    = local.kunoichiMP;		
				m_QuestUniqueID        = local.questUniqueID;
				m_GateState         = local.gateState;
				m_BarrierState      = local.barrierState;
					
				lockedGateState = local.lockedGateState;
					
				// Restored counts are assigned before initKunoichiSkill so that only missing slots
				// are rebuilt from the current kunoichi.
				m_KunoichiSkillCount = local.KunoichiSkillCount;
				initKunoichiSkill(deck.Kunoichi);
				if (!isMultiplay && local.enemy != null) {
					m_EnemyInfo.Clear();
					for (int i = 0; i < local.enemy.Length; ++i) {
						m_EnemyInfo.Add(local.enemy[i]);
					}
				}
				int width = m_Stamp.GetLength(0);
				int height = m_Stamp.GetLength(1);
				for (int w = 0; w < width; ++w) {
					for (int h = 0; h < height; ++h) {
						m_Stamp[w, h] = local.footStamp[w * height + h];
						// Cells that were stamped have their one-time objects removed through
						// cleanFloorObject, so pickups already used do not reappear.
						if ((getStamp(w, h) & FloorStamp) > 0) {
							cleanFloorObject(w, h);
						}
					}
				}
				m_MoneyUpCampaign = local.MoneyUpCampaign;
				m_LifeDecrease = local.LifeDecrease;
				m_Difficulty        = local.difficulty;
				m_Time               = local.time;
				m_ChestCount = local.ChestCount;
				m_RareChestCount = local.RareChestCount;
				m_TrophyCount = local.TrophyCount;
				m_RareTrophyCount = local.RareTrophyCount;
				m_MoneyCount = local.MoneyCount;
				m_EnemyCount = local.EnemyCount;
				m_BossCount = local.BossCount;
				m_TreasureCount = local.TreasureCount;
				m_TargetCount = local.TargetCount;
				m_WinCount = local.WinCount;
				m_EnemyAppear = local.EnemyAppear;
				m_EncountEnemyIndex = local.EncountEnemyIndex;
				m_Result = local.BattleResult;
				m_IsWave = local.IsWave;
				m_WaveChestCount= local.WaveChestCount;
				m_WaveEnemyCount= local.WaveEnemyCount;

					
				treasureChestGot = local.treasureChestGot;
				lockedTreasureChestGot = local.lockedTreasureChestGot;
				uniqueTreasureChestGot = local.uniqueTreasureChestGot;
				moneyChestGot = local.moneyChestGot;
				trophyGot = local.trophyGot;
				// Opened treasure, locked and money chests are cleared from the grid. Unique
				// chests are restored without touching the grid.
				foreach (cChest chest in m_TreasureChestList) {
					if (chest.Got) {
						cleanFloor(chest.X, chest.Y);
					}
				}
				foreach (cChest chest in m_LockedTreasureChestList) {
					if (chest.Got) {
						cleanFloor(chest.X, chest.Y);
					}
				}
				foreach (cChest chest in m_MoneyChestList) {
					if (chest.Got) {
						cleanFloor(chest.X, chest.Y);
					}
				}
				player.Kunoichi.Life = local.life;
				// A save made during an encounter costs 10% of life, truncated: 155 becomes 139
				// (from 139.5).
				if (local.Encount == true && isMultiplay == false) {	//マルチプレイではエンカウントしない
					player.Kunoichi.Life	= (int)((float)player.Kunoichi.Life * cFieldData.EncountLifeDecRate);
				}
				player.AllAttackCount = local.AllAttackCount;
				gameparam.Player.Deck.reserveIndex = local.ReserveSamuraiIndex;
				
				// initPlayerInfo runs first to rebuild the facing state, and the saved position
				// and direction then override it.
				initPlayerInfo();
				setPlayerInfo(local.x, (byte)local.y, local.dir);
				this.UseEscapeItem = local.UseEscapeItem;
				m_UseItem = local.UseItem;
				m_UseAllAttack = local.UseAllAttack;
				m_SamuraiDead = local.SamuraiDead;
				m_BattleTurnMax = local.BattleTurnMax;
			} catch (Exception ex) {
				Debug.LogException(ex);
				DeleteLocalStrage();
				local = null;
			}
			// Continuous quests also load their shared stage data, or start a new one, after every
			// non-loadOnly attempt that reaches this point, including failed ones.
			m_LocalSaveData = local;
			cQuestInfomation questInfo = gameparam.QuestTable.get(ID);
			if (questInfo.Continuous == true) {
				gameparam.ContinuousFieldData = cContinuousFieldData.LoadLocalStrage();
				if (gameparam.ContinuousFieldData == null) {
					gameparam.ContinuousFieldData = new cContinuousFieldData();
				}
			}
			return local;
		}

		/// <summary>
		/// Only the listed pickup, trap, power, chakra and event-target objects are promoted from
		/// the second layer. Every other object stays.
		/// </summary>
		private void cleanFloorObject(int x, int y) {
			eFieldObject obj = getFloor(x, y);
			switch (obj) {
			case eFieldObject.TrapC2:
			case eFieldObject.Power1:
			case eFieldObject.Power2:
			case eFieldObject.Power3:
			case eFieldObject.EventTarget:
			case eFieldObject.Chakra1:
			case eFieldObject.Chakra2:
			case eFieldObject.Chakra3:
			case eFieldObject.TrapA1:
				cleanFloor(x, y);
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Deletes the field save under the current key, optionally removes the friend samurai from
		/// the deck (checking each link of the manager chain for null), and removes data left under
		/// the old key.
		/// </summary>
		public static void DeleteLocalStrage(bool clearFriend = true) {
			cDataCache deleteCache = new cDataCache(PlayerPrefsKey_FieldData, GetUniqueSecretKey());
			deleteCache.Delete();
			if (clearFriend) {
				cGameManager gm = cGameManager.GetInstance();
				if (gm != null) {
					cGameParamManager gameparam = gm.ParamManager;
					if (gameparam != null) {
						cPlayer player = gameparam.Player;
						if (player != null) {
							player.Deck.clearFriendSamurai();
						}
					}
				}
			}
			//古いKeyから読み取っていたので、消しておく
			cDataCache deleteOldCache = new cDataCache(OldPlayerPrefsKey_FieldData, string.Empty);
			if (deleteOldCache.Exists()) {
				deleteOldCache.Delete();
			}
		}

		public static void DeleteLocalStrageForMultiplay() {
			cDataCache deleteCache = new cDataCache(PlayerPrefsKey_MultiData, GetUniqueSecretKeyMulti());
			deleteCache.Delete();
		}
		
		public static void DeleteSecretKey() {
			cDataCache deleteCache = new cDataCache(UniqueSecretKeyName, string.Empty);
			deleteCache.Delete();
			
			deleteCache = new cDataCache(UniqueSecretKeyNameMulti, string.Empty);
			deleteCache.Delete();
		}

		public static bool ExistsLocalStrage() {
			cDataCache isExistCache = new cDataCache(PlayerPrefsKey_FieldData, GetUniqueSecretKey());
			return isExistCache.Exists();
		}

		public static bool ExistsLocalStrageMulti() {
			cDataCache isExistCache = new cDataCache(PlayerPrefsKey_MultiData, GetUniqueSecretKey());
			return isExistCache.Exists();
		}
		
		/// <summary>
		/// Loads multiplay data into the parameter manager, then consumes one of each item listed
		/// as used when the player still has it. Errors while consuming are only logged and still
		/// return true. A missing, outdated or unreadable save is deleted and returns false.
		/// </summary>
		public bool LoadMultiplayData() {
			cGameManager gm = cGameManager.GetInstance();
			cGameParamManager gameparam = gm.ParamManager;
			cPlayer player = gameparam.Player;
			cMultiplayFieldData multi = null;
			cDataCache loadCache = new cDataCache(PlayerPrefsKey_MultiData, GetUniqueSecretKeyMulti());
			try {
				multi = loadCache.Deserialize<cMultiplayFieldData>();
				if (multi == null || multi.IsVersionValid() == false) {
					DeleteLocalStrageForMultiplay();
					return false;
				}
				gameparam.MultiplayFieldData = multi;
				try {
					foreach (cItemParam itemParam in multi.UsedItem) {
						cItem item = player.ItemList.find((eItemCategory)itemParam.Category, itemParam.ID);
						if (item != null) {
							item.consume();
						}
					}
				} catch (Exception ex) {
					Debug.Log(ex.ToString());
				}
				return true;
			} catch (Exception ex) {
				Debug.LogException(ex);
				DeleteLocalStrageForMultiplay();
			}
			return false;
		}
		
		/// <summary>
		/// Generates a new multiplay key before serializing, so each save replaces the reference to
		/// the previous one. Any failure, including missing multiplay data, deletes the multiplay
		/// save.
		/// </summary>
		public void SaveMultiplayData() {
			cGameManager gm = cGameManager.GetInstance();
			cGameParamManager	gameparam	= gm.ParamManager;
			SetUniqueSecretKeyMulti();
			cDataCache saveCache = new cDataCache(cFieldData.PlayerPrefsKey_MultiData, GetUniqueSecretKeyMulti());
			try {
				gameparam.MultiplayFieldData.versionUpdate();
				saveCache.Serialize(gameparam.MultiplayFieldData);
			} catch (Exception ex) {
				Debug.LogException(ex);
				DeleteLocalStrageForMultiplay();
			}
		}


		/// <summary>
		/// Bit x of map[y] marks cell (x, y), and set bits OR the given stamp into that cell. For
		/// example, map[3] = 5 marks x 0 and 2 of row 3, though x 0 is dropped by putStamp. With
		/// FloorStamp it also clears one-time objects. Arrays not exactly 32 long are ignored.
		/// </summary>
		public void ReadMap(uint[] map, byte stamp=FloorFill) {
			if (map.Length != FieldSize)
				return;
			for (int y = 0; y < FieldSize; ++y) {
				uint bits = map[y];
				uint flag = 1;
				for (int x = 0; x < FieldSize; ++x) {
					if ((bits & flag) != 0) {
						putStamp(x, y, stamp);
						if (stamp == FloorStamp) {
							cleanFloorObject(x, y);
						}
					}
					flag <<= 1;
				}
			}
		}
		
		/// <summary>
		/// Sets the bit for any cell with any stamp bit, whereas WriteMap below records only
		/// FloorStamp.
		/// </summary>
		public uint[] GetMap() {
			uint[] map = new uint[32];
			for (int y = 0; y < FieldSize; ++y) {
				uint bits = 0;
				for (int x = 0; x < FieldSize; ++x) {
					if (getStamp(x, y) > 0) {
						bits |= (uint)1<<(x%32);
					}
				}
				map[y] = bits;
			}
			return map;
		}

		/// <summary>
		/// Writes into the caller's array, which must have at least 32 entries.
		/// </summary>
		public void WriteMap(uint[] map) {
			for (int y = 0; y < FieldSize; ++y) {
				uint bits = 0;
				for (int x = 0; x < FieldSize; ++x) {
					if ((getStamp(x, y) & FloorStamp) > 0) {
						bits |= (uint)1<<(x%32);
					}
				}
				map[y] = bits;
			}
		}
		
		/// <summary>
		/// Adds FloorFill to every cell holding an object, except row 0 and column 0, which
		/// putStamp skips.
		/// </summary>
		public void OpenMap() {	//未探索建物をオープン
			for (int y = 0; y < FieldSize; ++y) {
				for (int x = 0; x < FieldSize; ++x) {
					if (m_Floor[x, y].obj1 != 0) {
						putStamp(x, y, FloorFill);
					}
				}
			}
		}
		
		/// <summary>
		/// Bit i mirrors gate i. For example, gates 0 and 2 open give 5, and setting 5 opens
		/// exactly those two. The other flag properties pack their lists the same way, and list
		/// entries past 32 share bits with earlier ones.
		/// </summary>
		public int GateFlag {
			get {
				int flag = 0;
				for (int i = 0; i < GateMax; ++i) {
					if (m_GateState[i])
						flag |= 1 << (i % 32);
				}
				return flag;
			}
			set {
				for (int i = 0; i < GateMax; ++i) {
					m_GateState[i] = (value & (1 << i)) != 0;
				}
			}
		}
		
		public int LockedGateFlag {
			get {
				int flag = 0;
				for (int i = 0; i < m_LockedGate.Count; ++i) {
					if (m_LockedGate[i].Opened)
						flag |= 1 << (i % 32);
				}
				return flag;
			}
			set {
				for (int i = 0; i < m_LockedGate.Count; ++i) {
					m_LockedGate[i].Opened = (value & (1 << i)) != 0;
				}
			}
		}
		
		public int BarrierFlag {
			get {
				int flag = 0;
				for (int i = 0; i < GateMax; ++i) {
					if (m_BarrierState[i])
						flag |= 1 << (i % 32);
				}
				return flag;
			}
			set {
				for (int i = 0; i < GateMax; ++i) {
					m_BarrierState[i] = (value & (1 << i)) != 0;
				}
			}
		}
		
		public int TreasureFlag {
			get {
				int flag = 0;
				for (int i = 0; i < m_TreasureChestList.Count; ++i) {
					if (m_TreasureChestList[i].Got == true)
						flag |= 1 << (i % 32);
				}
				return flag;
			}
			// Setting a bit also clears the chest from the grid. Clearing a bit marks it unopened
			// but does not restore the grid object.
			set {
				for (int i = 0; i < m_TreasureChestList.Count; ++i) {
					bool got = (value & (1 << i)) != 0;
					m_TreasureChestList[i].Got = got;
					if (got) {
						cleanFloor(m_TreasureChestList[i].X, m_TreasureChestList[i].Y);
					}
				}
			}
		}

		public int LockedTreasureFlag {
			get {
				int flag = 0;
				for (int i = 0; i < m_LockedTreasureChestList.Count; ++i) {
					if (m_LockedTreasureChestList[i].Got == true)
						flag |= 1 << (i % 32);
				}
				return flag;
			}
			set {
				for (int i = 0; i < m_LockedTreasureChestList.Count; ++i) {
					bool got = (value & (1 << i)) != 0;
					m_LockedTreasureChestList[i].Got = got;
					if (got) {
						cleanFloor(m_LockedTreasureChestList[i].X, m_LockedTreasureChestList[i].Y);
					}
				}
			}
		}

		public int UniqueTreasureFlag {
			get {
				int flag = 0;
				for (int i = 0; i < m_UniqueTreasureChestList.Count; ++i) {
					if (m_UniqueTreasureChestList[i].Got == true)
						flag |= 1 << (i % 32);
				}
				return flag;
			}
			// Only the opened state changes here; the grid cells are left as they are.
			set {
				for (int i = 0; i < m_UniqueTreasureChestList.Count; ++i) {
					bool got = (value & (1 << i)) != 0;
					m_UniqueTreasureChestList[i].Got = got;
				}
			}
		}

		public int MoneyBoxFlag {
			get {
				int flag = 0;
				for (int i = 0; i < m_MoneyChestList.Count; ++i) {
					if (m_MoneyChestList[i].Got == true)
						flag |= 1 << (i % 32);
				}
				return flag;
			}
			set {
				for (int i = 0; i < m_MoneyChestList.Count; ++i) {
					bool got = (value & (1 << i)) != 0;
					m_MoneyChestList[i].Got = got;
					if (got) {
						cleanFloor(m_MoneyChestList[i].X, m_MoneyChestList[i].Y);
					}
				}
			}
		}
		
		/// <summary>
		/// A set bit means the enemy at that list position has been erased. The setter only erases
		/// enemies and never brings one back.
		/// </summary>
		public int EnemyFlag {
			get {
				int flag = 0;
				for (int i = 0; i < m_EnemyInfo.Count; ++i) {
					cFieldCharaInfo info = m_EnemyInfo[i];
					if (info.ID < 0)
						flag |= 1 << (i % 32);
				}
				return flag;
			}
			set {
				for (int i = 0; i < m_EnemyInfo.Count; ++i) {
					cFieldCharaInfo info = m_EnemyInfo[i];
					if ((value & (1 << i)) != 0) {
						info.erase();
					}
				}
			}
		}
		
		/// <summary>
		/// In wave mode, only the treasure table is considered, and only after a wave chest.
		/// Otherwise treasure, locked and unique tables are all included. Every enemy party's
		/// rewards at that difficulty are added too, and parties not yet loaded are skipped.
		/// </summary>
		public void addRareItem(eQuestDifficulty difficulty, List<cItem> list) {
			int index = (int)difficulty;
			if (m_IsWave) {
				if (m_WaveChestCount > 0) {
					addRareItem(list, m_TreasureList[index]);
				}
			} else {
				addRareItem(list, m_TreasureList[index]);
				addRareItem(list, m_LockedTreasureList[index]);
				addRareItem(list, m_UniqueTreasureList[index]);
			}
			for (int i = 0; i < EnemyMax; ++i) {
				if (m_EnemyParty[index,i] != null)
					addRareItem(list, m_EnemyParty[index,i].RewardList);
			}
		}
		
		/// <summary>
		/// Adds each reward entry flagged as rare whose item lookup is not null.
		/// </summary>
		private void addRareItem(List<cItem> list, cRewardList reward) {
			if (reward != null && reward.Count > 0) {
				for (int i = 0; i < reward.Count; ++ i) {
					if (reward.GetRarity (i)) {
						cItem item = reward.GetItem (i);
						if (item != null) {
							list.Add (item);
						}
					}
				}
			}
		}

		public class cBattleInfo {
			public bool m_isEncount;
		}

	}	//cFieldData
	
}	//Samurai.App.Field
