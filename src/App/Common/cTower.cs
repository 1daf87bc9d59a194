/*
 * Holds the player's progress in one tower: which tower, how many floors are cleared, the attempt
 * count, the wave within the current battle and a battle UID. Init picks a single tower from the
 * given cTowerParam array using the shared cTowerListData. StartBattle and NextWave then step
 * through waves, checked against the floor table in cTowerData. The local-save methods persist a
 * cTowerLocalSaveData snapshot through cDataCache under a new random key on each save, and record
 * that key separately so later loads and deletes can find it.
 */
using UnityEngine;
using System;
using Samurai.Security;
using Samurai.Network;

namespace Samurai.App.Common
{
	public class cTower
	{
		private int		m_ID;
		private int		m_Floor;
		/// <summary>
		/// Raised by one in each StartBattle call.
		/// </summary>
		private int		m_Count;
		/// <summary>
		/// Index of the current wave within a floor's battle. StartBattle and Init reset it to 0.
		/// </summary>
		private int		m_Wave;
		private uint	m_UID;

		private bool		m_IsOpened;

		private cItemParam[]m_Rewards;			// クリア時の報酬
		private int			m_PlayerExp;		// プレイヤーの経験値
		
		/******************************
		 * ローカルセーブデータ関連
		 *******************************/
		private cTowerLocalSaveData	m_LocalSaveData;
		/// <summary>
		/// Cache name for the tower save data.
		/// </summary>
		public const string PlayerPrefsKey_TowerData = "cd2ba85aebbd67773a52e0cd3428d94c";
		/// <summary>
		/// Cache name under which the key of the latest tower save is kept.
		/// </summary>
		public const string UniqueSecretKeyName		 = "9c58f6668f365067f9fb5a1f91b0cf98";

		// コンストラクタ
		public cTower() {
			Clear();
		}

		public int ID
		{
			get { return m_ID; }
		}

		public int CleardFloor
		{
			get { return m_Floor; }
		}

		public int EnterableFloor
		{
			// The next floor to play. With nothing cleared this is floor 1, which matches
			// cTowerData, where index 0 is empty.
			get { return m_Floor + 1; }
		}

		public int Count
		{
			get { return m_Count; }
		}

		public int Wave
		{
			get { return m_Wave; }
		}

		public bool IsOpened
		{
			get { return m_IsOpened; }
			set { m_IsOpened = value; }
		}

		public uint UID
		{
			get { return m_UID; }
			set { m_UID = value; }
		}

		public cItemParam[] Rewards
		{
			get { return m_Rewards; }
			set { m_Rewards = value; }
		}

		public int PlayerExp
		{
			get { return m_PlayerExp; }
			set { m_PlayerExp = value; }
		}

		public void Clear()
		{
			m_IsOpened = false;
			m_ID = 0;
			m_Floor = 0;
			m_Count = 0;
			m_Wave = 0;
			m_Rewards = null;
			m_PlayerExp = 0;
		}

		public void Init(cTowerParam[] Params)
		{
			this.Clear();
			cTowerListData	td = cGameManager.GetInstance().ParamManager.TowerListData;
			// 開始日時が早いタワーIDを取る
			cTowerParam res_param = null;
			// Keeps the param whose tower is found with the earliest start. Because the test is
			// <=, a later param with an equal start replaces an earlier one. If no tower is found,
			// the fields stay cleared and IsOpened stays false.
			long		res_long = long.MaxValue;
			foreach(cTowerParam param in Params) {
				cTowerListData.cData	ld = td.getOpenedTower(param.TowerId);
				if(ld != null && ld.Start.Ticks <= res_long) {
					res_param = param;
					res_long = ld.Start.Ticks;
				}
			}
			if(res_param != null) {
				m_ID = res_param.TowerId;
				m_Floor = res_param.Floor;
				m_Count = res_param.Count;
				m_Wave = 0;
				m_IsOpened = true;
				m_Rewards = null;
				m_PlayerExp = 0;
			}
		}

		// 一回の戦闘が終了しました。次のWAVEへ。
		public bool NextWave()
		{
			// The wave counter is raised before the check, so true means another wave remains.
			// With WaveCount 3, the calls after waves 0 and 1 return true and the third returns
			// false. It also returns false when the tower data or the floor is missing.
			m_Wave++;
			
			cTowerData	td = cGameManager.GetInstance().ParamManager.TowerData;
			if(td != null) {
				cTowerData.cFloor	f = td.getFloorInfo(EnterableFloor);
				return (f != null && m_Wave < f.WaveCount);
			}
			return false;
		}
		
		// バトル開始指示
		public void StartBattle(uint UID) {
			// Each new battle starts at wave 0 and counts as one more attempt.
			m_Wave = 0;
			m_Count++;
			m_UID = UID;
		}
			
		/********************************
		 *	ローカルセーブデータ関連処理
		 ********************************/

		// ユニークキーのセット
		private static void SetUniqueSecretKey(string UniqueSecretKey="")
		{
			// An empty argument, which is the default, is replaced by a new UUID before it is
			// stored.
			if(UniqueSecretKey == System.String.Empty) {
				UniqueSecretKey = cUUID.create();
			}

			cDataCache cache = new cDataCache(UniqueSecretKeyName, String.Empty);
			cache.SaveText(UniqueSecretKey);
		}

		// ユニークキーの取得
		private static string GetUniqueSecretKey() 
		{
			cDataCache cache = new cDataCache(UniqueSecretKeyName, String.Empty);
			string	UniqueSecretKey = cache.LoadText();
			// A missing key reads as an empty string, and that string then names the cache used by
			// load and delete.
			if(UniqueSecretKey == null) {
				UniqueSecretKey = System.String.Empty;
			}
			return UniqueSecretKey;
		}

		/// <summary>
		/// ローカルにタワーを保存
		/// 第2引数にtrueを指定すると、現在のパーティデータも一緒に保存します。
		/// 保存ボタン、終了アイコンやホームボタンを押した場合はtrueを指定してください。
		/// </summary>
		/// <param name="enable">データ保存するか</param>
		/// <param name="saveParam">パーティデータも保存するか</param>
		public void SaveLocalStrage(bool enable ,bool saveParam)
		{
			SaveLocalStrageMainProcess(enable, saveParam);
		}

		/// <summary>
		/// ローカルにタワーを保存
		/// </summary>
		/// <param name="enable">データ保存するか</param>
		/// <param name="saveParam">パーティデータも保存するか</param>
		private void SaveLocalStrageMainProcess(bool enable, bool saveParam)
		{
			// データ書き込み
			cTowerLocalSaveData SaveData = m_LocalSaveData;
			// The snapshot is built only when none exists, that is, on the first save with nothing
			// loaded or saved before. Later saves reuse it, so ID, Floor, Count and UID keep the
			// values they had when it was built, while Wave and the enable flag are refreshed on
			// every save.
			if(SaveData == null)
			{
				m_LocalSaveData = new cTowerLocalSaveData();
				SaveData = m_LocalSaveData;
				SaveData.m_ID		= this.m_ID;
				SaveData.m_Floor	= this.m_Floor;
				SaveData.m_Count	= this.m_Count;
				SaveData.m_UID		= this.m_UID;
			}

			if (saveParam)
			{
				// Party HP, MP and command usage are copied only when asked for. Otherwise the
				// snapshot keeps the party data it already held.
				SaveData.copyPlayerParam();
			}

			SaveData.m_Wave	= this.m_Wave;
			SaveData.m_Enable = enable;
			// Stamps the current format version so IsVersionValid accepts the data on load. The
			// snapshot is then written under a new UUID, and SetUniqueSecretKey is passed to
			// SerializeAsync as its callback to record a key under UniqueSecretKeyName.
			SaveData.versionUpdate();

			// Step.1 UUID生成
			string UUID = cUUID.create();
			// Step.2 UUIDを鍵にしてキャッシュを作成する
			cDataCache cache = new cDataCache(PlayerPrefsKey_TowerData, UUID);

			// Step.3 ゲームパラメータを暗号化してローカルへ保存する。
			cache.SerializeAsync<cTowerLocalSaveData>(SaveData, SetUniqueSecretKey);
		}

		/// <summary>
		/// ローカルからタワーを読み込み
		/// </summary>
		public cTowerLocalSaveData LoadLocalStrage()
		{
			return LoadLocalStrageMainProcess();
		}

		/// <summary>
		/// ローカルからタワーを読み込み
		/// </summary>
		private cTowerLocalSaveData LoadLocalStrageMainProcess()
		{
			cTowerLocalSaveData SaveData = null; // セーブデータ

			// The key recorded at save time selects the cache. If no key was recorded, the empty
			// string is used.
			cDataCache cache = new cDataCache(PlayerPrefsKey_TowerData, GetUniqueSecretKey());

			// When no save exists, this returns null and leaves the current fields and snapshot
			// unchanged.
			if (!cache.Exists())
			{
				return null;
			}

			try
			{
				SaveData = cache.Deserialize<cTowerLocalSaveData>();

				// A null result, or a version not in VersionList, removes the save and reports
				// none.
				if (SaveData == null || !SaveData.IsVersionValid())
				{
					DeleteLocalStrage();
					return null;
				}

				// 正常にデシリアライズ化できたら、保存データを書き込む
				m_ID		= SaveData.m_ID;
				m_Floor		= SaveData.m_Floor;
				m_Count		= SaveData.m_Count;
				m_Wave		= SaveData.m_Wave;
				m_UID		= SaveData.m_UID;
				// A loaded save counts as an opened tower. Rewards and exp are reset because the
				// snapshot does not hold them.
				m_IsOpened	= true;
				m_Rewards		= null;
				m_PlayerExp	= 0;

			}
			catch (Exception e)
			{
				// UUIDが間違っているとここに来る
				Debug.LogException(e);
				// Any failure while reading removes the stored save, so later loads find nothing.
				DeleteLocalStrage();
				SaveData = null;
			}

			// The loaded snapshot, or null after a failure, becomes the one that later saves
			// reuse.
			m_LocalSaveData = SaveData;
			return SaveData;
		}

		/// <summary>
		/// ローカルのタワーを削除
		/// </summary>
		public void DeleteLocalStrage()
		{
			DeleteLocalStrageStatic();
			// Clearing the snapshot makes the next save build a new one from the current fields.
			m_LocalSaveData = null;
		}

		/// <summary>
		/// ローカルのタワーを削除
		/// </summary>
		public static void DeleteLocalStrageStatic()
		{
			// Static, so the save can be removed without an instance. It uses the key recorded at
			// the last save.
			cDataCache cache = new cDataCache(PlayerPrefsKey_TowerData, GetUniqueSecretKey());
			cache.Delete();
		}

		// 自分の報酬アイテム参照用
		public cItem[] QuestRewardResult {
			get {
				// Rewards must be set before this is read; Clear and Init leave it null. Each
				// entry is wrapped in a new cItem.
				cItem[]	result = new cItem[m_Rewards.Length];
				for(int i = 0; i < m_Rewards.Length; i++) {
					result[i] = new cItem(m_Rewards[i]);
				}
				return result;
			}
		}
	}
}
