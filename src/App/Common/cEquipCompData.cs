/*
 * Holds one equipment combination: load reads six eEquipItem IDs as 12 bytes, and they can then be
 * looked up by slot or by item.
 */
namespace Samurai.App.Common
{
	/// <summary>
	/// 装備品組み合わせデータ. １段階で装備する６つの装備アイテム.
	/// </summary>
	public class cEquipCompData
	{
		public const int SlotMax = 6;

		private eEquipComp m_ID;
		private eEquipItem[] m_Item = new eEquipItem[SlotMax];

		public eEquipComp ID { get { return this.m_ID; } }

		public eEquipItem getItem(int slot)
		{
			return m_Item[slot];
		}

		/// <summary>
		/// 装備アイテムのスロット. 無ければ -1.
		/// </summary>
		public int getItemIndex(eEquipItem id)
		{
			// Array.IndexOf returns the first matching slot, so an item that appears twice reports
			// its lower slot.
			return System.Array.IndexOf(m_Item, id);
		}

		// 6 x u16 eEquipItem
		public void load(eEquipComp id, cBinaryReader reader)
		{
			this.m_ID = id;
			for (int i = 0; i < SlotMax; i++)
			{
				m_Item[i] = (eEquipItem)reader.getUShort();
			}
		}
	}
}
