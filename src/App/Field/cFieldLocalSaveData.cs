/*
 * Serializable record of a suspended quest: values fixed at quest start, followed by the progress
 * made so far. Per-samurai arrays have DeckMax entries, and command usage counts form a DeckMax ×
 * CommandMax grid. The version string is stamped at construction or by versionUpdate, and
 * IsVersionValid checks it against VersionList on load.
 */
using System;

using Samurai.App.Common;
using Samurai.App.Battle;

namespace Samurai.App.Field
{
	/// <summary>
	/// クエスト中断データ. cFieldData が cDataCache に保存し, 再開時に読み戻す.
	/// </summary>
	[Serializable]
	public class cFieldLocalSaveData
	{
		public const int DeckMax = 5;
		public const int CommandMax = 7;

		static readonly string[] VersionList = new [] { "1.0.0" };
		/// <summary>
		/// Taken from the first entry of VersionList, so whichever version is listed first is the
		/// one written.
		/// </summary>
		static readonly string currentVersion = VersionList[0]; // 現在作成可能バージョン

		/// <summary>
		/// The field initializer sets this on creation; versionUpdate stamps it again with
		/// currentVersion.
		/// </summary>
		private string version = currentVersion; // 保存されるデータのバージョン

		// クエスト開始時
		public bool enabled;
		public int multiplayQuestID;
		public string ip;
		public int port;
		public string playerId;
		public string secretKey;
		public int questID;
		public eQuestDifficulty difficulty;
		public int MoneyUpCampaign;
		public int LifeDecrease;
		public eBoostItem BoostItem;
		public int CurrentDeckNo;
		public uint QuestFlag;
		public cFriendAtom friend = new cFriendAtom();
		/// <summary>
		/// Sized by DeckMax: one entry per deck slot.
		/// </summary>
		public eCommandAction[] CustomCommand = new eCommandAction[DeckMax];

		// 進行状況
		public float time;
		public cTrapStatus TrapStatus;
		public int[] SamuraiHP = new int[DeckMax];
		public int[] SamuraiMP = new int[DeckMax];
		/// <summary>
		/// Indexed as [samurai slot, command], giving DeckMax rows of CommandMax counters.
		/// </summary>
		public int[,] SamuraiCommandUsageCount = new int[DeckMax, CommandMax];
		public int x;
		public int y;
		public eDir dir;
		public uint questUniqueID;
		public int life;
		public cChest[] treasureChestGot;
		public cChest[] lockedTreasureChestGot;
		public cChest[] uniqueTreasureChestGot;
		public cChest[] moneyChestGot;
		public cChest[] trophyGot;
		public int ChestCount;
		public int RareChestCount;
		public int TrophyCount;
		public int RareTrophyCount;
		public int MoneyCount;
		public int EnemyCount;
		public int BossCount;
		public int TreasureCount;
		public int TargetCount;
		public int WinCount;
		public float EnemyAppear;
		public int EncountEnemyIndex;
		public eBattleResult BattleResult;
		public bool IsWave;
		public int WaveChestCount;
		public int WaveEnemyCount;
		public bool Encount;
		public byte[] footStamp;
		public bool[] gateState;
		public bool[] barrierState;
		public cLockedObject[] lockedGateState;
		public cKunoichiSkillCount[] KunoichiSkillCount;
		public cFieldCharaInfo[] enemy;
		public int kunoichiMP;
		public bool UseEscapeItem;
		public cBattleInfomation BattleInformation;
		public bool BattleContinue;
		public int AllAttackCount;
		public int ReserveSamuraiIndex;
		public bool UseItem;
		public bool UseAllAttack;
		public bool SamuraiDead;
		public int BattleTurnMax;

		public cFieldLocalSaveData()
		{
		}

		public void versionUpdate()
		{
			version = currentVersion;
		}

		/// <summary>
		/// Accepts any version listed in VersionList, not only the current one; a version missing
		/// from the list fails.
		/// </summary>
		public bool IsVersionValid()
		{
			foreach (string ver in VersionList)
			{
				if (ver == version) return true;
			}
			return false;
		}
	}
}
