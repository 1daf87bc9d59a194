/*
 * Holds one multiplayer quest record read from a binary reader. load reads the fields once in a
 * fixed order, and the getters expose them. Title and PartTitle are built on each read as text
 * keys from the ID and the part number. The target enemy array always has TargetEnemyMax slots,
 * and each load puts a new cTargetEnemy in every slot.
 */
using System;

namespace Samurai.App.Common
{
	/// <summary>
	/// マルチプレイクエストデータ.
	/// </summary>
	public class cMultiplayQuestData
	{
		public const int TargetEnemyMax = 3;

		/// <summary>
		/// 討伐目標.
		/// </summary>
		public class cTargetEnemy
		{
			public eEnemy ID;
			public int count;
		}

		private int m_ID;
		private int m_QuestID;
		private uint m_FieldID;
		private int m_Part;
		private int m_Stage;
		private bool m_Open;
		private byte m_StartX;
		private byte m_StartY;
		private eMultiPlayAim m_Aim;
		private cTargetEnemy[] m_TargetEnemies = new cTargetEnemy[TargetEnemyMax];

		public cMultiplayQuestData()
		{
		}

		public int ID { get { return m_ID; } }
		public int QuestID { get { return m_QuestID; } }
		public uint FieldID { get { return m_FieldID; } }
		public int Part { get { return m_Part; } }
		public int Stage { get { return m_Stage; } }
		public bool Open { get { return m_Open; } }
		public byte StartX { get { return m_StartX; } }
		public byte StartY { get { return m_StartY; } }
		/// <summary>
		/// The ID is zero-padded to three digits in the key, so ID 7 looks up
		/// MultiplayQuestTitle007, while IDs above 999 keep all their digits.
		/// </summary>
		public string Title { get { return Text.Get(string.Format("MultiplayQuestTitle{0:000}", m_ID)); } }
		public string PartTitle { get { return Text.Get(string.Format("MultiplayQuestPartTitle{0:000}", m_Part)); } }
		public eMultiPlayAim Aim { get { return m_Aim; } }
		public cTargetEnemy[] TargetEnemies { get { return m_TargetEnemies; } }

		// u16 ID, u16 QuestID, u16 FieldID, u8 Part, u8 Stage, u8 Open, u8 eMultiPlayAim, u8 StartX, u8 StartY,
		// TargetEnemyMax x { u16 eEnemy, u16 count }
		public void load(cBinaryReader reader)
		{
			m_ID = reader.getUShort();
			m_QuestID = reader.getUShort();
			m_FieldID = reader.getUShort();
			m_Part = reader.getByte();
			m_Stage = reader.getByte();
			// Only the byte value 1 counts as open; 0, 2 or any other value reads as closed.
			m_Open = reader.getByte() == 1;
			m_Aim = (eMultiPlayAim)reader.getByte();
			m_StartX = reader.getByte();
			m_StartY = reader.getByte();
			for (int i = 0; i < TargetEnemyMax; i++)
			{
				cTargetEnemy target = new cTargetEnemy();
				target.ID = (eEnemy)reader.getUShort();
				target.count = reader.getUShort();
				m_TargetEnemies[i] = target;
			}
		}
	}
}
