/*
 * Holds the combined result of a multi-run quest skip. Convert sums player experience, per-slot
 * samurai experience and money over the runs and builds one reward record per run. It also keeps
 * the server's returned AP, money and kunoichi life privately. ApplyParam later writes those
 * values to the player.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home {
	/// <summary>
	/// スキップチケットの結果
	/// </summary>
	public class cSkipTicketResultParam {
		public int					ID;
		public cSkipTicketResultParamRecord[] QuestRecord;
		/// <summary>
		/// Five samurai slots; Convert adds only indexes present in both arrays, so a run with
		/// three values touches slots 0 to 2.
		/// </summary>
		public uint[] 				TotalSamuraiExp = new uint[5];
		public uint				  	TotalPlayerExp;
		public uint				  	TotalMoney;

		public List<cItem>			RewardAll = new List<cItem>();
		public List<cItemParam>		RewardAllItemParam = new List<cItemParam>();	// ServerからのアイテムパラメータListを保管

		// GameServerから帰ってくる
		private int					m_Ap;
		private string				m_ApAt;
		private int					m_Money;

		private int					m_KunoichiLife;
		private string				m_KunoichiLifeAt;

		public cSkipTicketResultParam() {
		}

		public void Convert( cQuestResultParam[] resultArray, cApiQuestSkipResponse res ) {
			TotalPlayerExp = 0;
			for ( int i = 0; i < TotalSamuraiExp.Length; ++i ) {
				TotalSamuraiExp[i] = 0;
			}
			RewardAll.Clear();
			TotalMoney = 0;
			// One record per run, in the order of the result array.
			QuestRecord = new cSkipTicketResultParamRecord[ resultArray.Length ];
			for ( int i = 0; i < resultArray.Length; ++i ) {
				cQuestResultParam param = resultArray[i];
				TotalPlayerExp += param.PlayerExp;

				for ( int j = 0; j < TotalSamuraiExp.Length && j < param.SamuraiExp.Length; ++j ) {
					TotalSamuraiExp[j] += param.SamuraiExp[j];
				}
				TotalMoney += param.Money;

				cSkipTicketResultParamRecord record = new cSkipTicketResultParamRecord();
				record.Convert( param );
				// RewardAll joins each run's merged item list, so the same item from two runs
				// appears twice.
				foreach( cItem item in record.Item ) {
					RewardAll.Add( item );
				}
				foreach( cItemParam itemParam in record.ItemParam ) {
					RewardAllItemParam.Add( itemParam );
				}

				QuestRecord[i] = record;
			}

			// ApplyParam sets the player's values to these rather than adding them.
			m_Ap = (int)res.ap;
			m_ApAt = res.ap_at;
			m_Money = (int)res.money;

			m_KunoichiLife = (int)res.life;	
			m_KunoichiLifeAt = res.life_at;
		}

		public void ApplyParam( cPlayer player ) {
			player.setAp(m_Ap, m_ApAt);
			player.Money = m_Money;
			// The life base time is parsed from the server's string and set before the life value.
			player.Kunoichi.LifeBaseTime = new cTime( m_KunoichiLifeAt );
			player.Kunoichi.Life = m_KunoichiLife;
		}

	}

	/// <summary>
	/// スキップチケットの結果（報酬一つ分）
	/// </summary>
	public class cSkipTicketResultParamRecord {
		public cItem[]			Item;
		public cItemParam[]	ItemParam;

		public cSkipTicketResultParamRecord() {
		}

		public void Convert( cQuestResultParam result ) {
			System.Collections.ArrayList 	itemList = new System.Collections.ArrayList();
			System.Collections.ArrayList 	itemParamList = new System.Collections.ArrayList();

			// Each quest and mission reward becomes its own Item entry.
			foreach( cItemParam param in result.QuestReward ) {
				itemList.Add( new cItem( param ) );
				itemParamList.Add( param );
			}
            foreach( cItemParam param in result.MissionReward ) {
				itemList.Add( new cItem( param ) );
				itemParamList.Add( param );
            }
            // Battle and item-box rewards add their count to every existing entry with the same
            // category and ID. A new entry is made only when none matches. Example: a quest reward
            // and a battle reward for the same item give one Item raised by the battle count but
            // two ItemParam entries.
            foreach( cItemParam param in result.BattleReward ) {
				bool is_found = false;
				foreach( cItem item in itemList ) {
					if (
						(int)item.Category == param.Category &&
						item.ID == param.ID ) {
						item.Count += (int)param.Count;
						is_found = true;
					}
				}
				if ( is_found == false ) {
					itemList.Add( new cItem( param ) );
				}
				itemParamList.Add( param );
            }
            foreach( cItemParam param in result.ItemBox ) {
				bool is_found = false;
				foreach( cItem item in itemList ) {
					if (
						(int)item.Category == param.Category &&
						item.ID == param.ID ) {
						item.Count += (int)param.Count;
						is_found = true;
					}
				}
				if ( is_found == false ) {
					itemList.Add( new cItem( param ) );
				}
				itemParamList.Add( param );
            }

			// ItemParam keeps every raw reward unmerged, so it can be longer than Item.
			Item = (cItem[])itemList.ToArray( typeof( cItem ) );
			ItemParam = (cItemParam[])itemParamList.ToArray( typeof( cItemParam ) );
		}
	}
}
