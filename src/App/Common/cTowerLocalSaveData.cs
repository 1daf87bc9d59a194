/*
 * Serializable snapshot of tower progress plus the party's battle state, which cTower writes and
 * reads through cDataCache. copyPlayerParam captures the current deck's HP, MP and command usage
 * from the game manager's player. writePlayerParam pushes the same values back, so a saved tower
 * run can resume with the party as it was. A version string keeps snapshots of an unknown format
 * from loading.
 */
using System;
using UnityEngine;
using Samurai.Network;

namespace Samurai.App.Common {
	[System.Serializable]
	public class cTowerLocalSaveData {
		// メンバ変数
		public int m_ID;
		public int m_Floor;
		public int m_Count;
		public int m_Wave;
		public uint m_UID;
		
		public int			CurrentDeckNo;
		public int			AllAttackCount;
		
		/// <summary>
		/// Indexed by deck slot 0 to 4, matching the loops in copyPlayerParam and writePlayerParam.
		/// </summary>
		public int[]		SamuraiHP	= new int[5]; //自分のサムライのＨＰ
		public int[]		SamuraiMP	= new int[5]; //自分のサムライのＭＰ
		/// <summary>
		/// Laid out as [slot, command], for 5 slots and 7 commands each.
		/// </summary>
		public int[,]		SamuraiCommandUsageCount = new int[5, 7]; //使用回数

		public bool				m_Enable = true;	// タワー保存データの有効無効フラグ

		// バージョニング
		static readonly string[] VersionList = new [] { "2.0.0" };
		/// <summary>
		/// IsVersionValid accepts every entry of VersionList, while new data always gets entry 0.
		/// </summary>
		static readonly string currentVersion = VersionList[0]; // 現在作成可能バージョン

		private string version = currentVersion; // 保存されるデータのバージョン

		// コンストラクタ
		public cTowerLocalSaveData()
		{
		}

		// === メソッド === //

		/// <summary>
		///     バージョン更新（作成時に呼ぶ）
		/// </summary>
		public void versionUpdate()
		{
			version = currentVersion;
		}

		/// <summary>
		///     バージョンチェック
		/// </summary>
		/// <returns>true成功 / false失敗</returns>
		public bool IsVersionValid()
		{
			foreach (string ver in VersionList)
			{
				if (ver == version)
					return true;
			}
			return false;
		}

		// === その他補助メソッド === //

		/// <summary>
		/// プレイヤー情報をローカルデータから作成（startFlowに渡すため）
		/// </summary>
		public void copyPlayerParam()
		{
			cGameParamManager	ParamManager = cGameManager.GetInstance().ParamManager;
			cPlayer		player = ParamManager.Player;
			cDeck		deck = player.Deck;

			CurrentDeckNo = ParamManager.Player.DeckNo;

			for(int i = 0; i < 5; i++)
			{
				cSamurai	samu = deck.getSamurai(i);
				// Empty slots and empty command entries are skipped. Their array values stay as
				// they were, which is zero for a new snapshot.
				if(samu != null)
				{
					SamuraiHP[i]	= samu.HP;
					SamuraiMP[i]	= samu.MP;

					for(int j = 0; j < 7; j++)
					{
						if(samu.Command[j] != null)
						{
							SamuraiCommandUsageCount[i, j] = samu.Command[j].getUsageCount();
						}
					}
				}
			}
			
			AllAttackCount	= player.AllAttackCount;
		}

		/// <summary>
		/// プレイヤー情報をローカルデータに書き出し（実行時に呼ぶ）
		/// </summary>
		public void writePlayerParam()
		{
			cGameParamManager	ParamManager = cGameManager.GetInstance().ParamManager;
			cPlayer		player = ParamManager.Player;
			// The saved deck is selected first, so the samurai restored below belong to that deck
			// and not to the deck that was active before.
			player.setCurrentDeck((int)this.CurrentDeckNo,false);
			cDeck		deck = player.Deck;

			for(int i = 0; i < 5; i++)
			{
				cSamurai	samu = deck.getSamurai(i);
				if(samu != null)
				{
					samu.HP = SamuraiHP[i];
					samu.MP = SamuraiMP[i];
					for(int j = 0; j < 7; j++)
					{
						if(samu.Command[j] != null)
						{
							samu.Command[j].setUsageCount(SamuraiCommandUsageCount[i, j]);
						}
					}
				}
			}
			player.AllAttackCount = this.AllAttackCount;
		}
	}
}
