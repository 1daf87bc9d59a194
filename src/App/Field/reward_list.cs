/*
 * Holds a fixed-size array of rewards read from binary data, as either item entries or money
 * amounts. It offers bounds-checked accessors and lookup by category and ID.
 */
using System;
using Samurai.App.Common;

namespace Samurai.App.Field {
	/// <summary>
	/// One reward entry: category, ID, count and a rare flag, which the constructor sets to false
	/// unless told otherwise.
	/// </summary>
	public struct sReward {
		public eItemCategory Category;	/// アイテム種別
		public uint ID;					/// アイテムID
		public int Count;				/// 個数
		public bool Rare;
		
		public sReward(eItemCategory category, uint id, int count, bool rare = false) {
			Category = category;
			ID = id;
			Count = count;
			Rare = rare;
		}
	}

	public class cRewardList {
		
		private sReward[] m_Reward;
		private int m_Count;
		
		/// <summary>
		/// The size is fixed at construction, and the loaders and checked accessors stay within it.
		/// </summary>
		public cRewardList(int count) {
			m_Reward = new sReward[count];
			m_Count = count;
		}
		
		/// <summary>
		/// Each entry reads a rare byte (only 1 means rare), a category byte, then the ID and count
		/// as unsigned shorts.
		/// </summary>
		public void loadItem(cBinaryReader Reader) {
			for(int i = 0; i < m_Count; i++) {
				m_Reward[i] = new sReward();
				m_Reward[i].Rare = Reader.getByte() == 1;
				m_Reward[i].Category = (eItemCategory)Reader.getByte();
				m_Reward[i].ID = Reader.getUShort();
				m_Reward[i].Count = Reader.getUShort();
			}
		}

		/// <summary>
		/// Money entries read only an int amount. Their ID stays 0, so GetItem returns null for
		/// them.
		/// </summary>
		public void loadMoney(cBinaryReader Reader){
			for(int i = 0; i < m_Count; i++) {
				m_Reward[i] = new sReward();
				m_Reward[i].Category = eItemCategory.Money;
				m_Reward[i].Count = Reader.getInt();
			}
		}
		
		public int Count {
			get { return m_Count; }
		}
		
		/// <summary>
		/// Unlike the other accessors, this indexes the array directly, so an index outside
		/// 0..Count-1 throws IndexOutOfRangeException.
		/// </summary>
		public sReward Get(int index) {
			return m_Reward[index];
		}
		
		/// <summary>
		/// Returns null for an out-of-range index or an entry with ID 0. Otherwise it builds a new
		/// cItem from category, ID and count, leaving out Rare.
		/// </summary>
		public cItem GetItem(int index) {
			if(index < 0 || index >= m_Count) {
				return null;
			}
			if(m_Reward[index].ID == 0) {
				return null;
			}

			return new cItem(m_Reward[index].Category, m_Reward[index].ID, m_Reward[index].Count);
		}

		/// <summary>
		/// Out-of-range indexes are ignored without notice.
		/// </summary>
		public void Set(int index, sReward reward) {
			if(index < 0 || index >= m_Count) {
				return ;
			}
			m_Reward[index].Category = reward.Category;
			m_Reward[index].Rare = reward.Rare;
			m_Reward[index].ID = reward.ID;
			m_Reward[index].Count = reward.Count;
		}

		public eItemCategory GetItemCategory(int index) {
			if(index >= 0 && index < m_Count) {
				return m_Reward[index].Category;
			}
			
			return eItemCategory.None;
		}

		public uint GetItemID(int index) {
			if(index >= 0 && index < m_Count) {
				return m_Reward[index].ID;
			}
			
			return 0;
		}

		public Boolean GetRarity(int index) {
			if(index >= 0 && index < m_Count) {
				return m_Reward[index].Rare;
			}
			
			return false;
		}

		/// <summary>
		/// Returns the index of the first entry matching both category and ID, ignoring count and
		/// rarity, or -1 if none matches.
		/// </summary>
		public int GetIndex(cItem item) {
			for(int i = 0; i < m_Count; ++i) {
				if(m_Reward[i].Category == item.Category && m_Reward[i].ID == item.ID){
					return i;
				}
			}
			return -1;
		}
	}
}
