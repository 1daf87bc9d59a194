/*
 * Holds one row of grade data for a kunoichi: which kunoichi and grade the row belongs to, an
 * equipment-combination value, fourteen stat values and a chip exchange cost. Rows are filled by
 * load from a binary reader, and the copy constructor can duplicate a row. After that the values
 * are exposed only through read-only properties, so a row changes only when load is called again.
 */
using System;

namespace Samurai.App.Common
{
	/// <summary>
	/// くノ一段位データ. くノ一と段位の組ごとに１行.
	/// </summary>
	public class cKunoichiGradeData
	{
		private eKunoichiGrade m_ID;
		private eKunoichi m_Kunoichi;
		private int m_Grade;
		private int m_Complist;
		private int m_Hp;
		private int m_Mp;
		private int m_Pattack;
		private int m_Pguard;
		private int m_Mattack;
		private int m_Mguard;
		private int m_Pacrt;
		private int m_Pgcrt;
		private int m_Macrt;
		private int m_Mgcrt;
		private int m_Speed;
		private int m_Luc;
		private int m_Faith;
		private int m_Heal;
		private int m_Zeney;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cKunoichiGradeData(cKunoichiGradeData data = null)
		{
			// With no source row every field keeps its default, so the row reads as zero stats and
			// default enum values. Otherwise each field is copied one by one, and a field added to
			// the class must also be added here or copies will lose it.
			if (data == null) return;
			m_ID = data.m_ID;
			m_Kunoichi = data.m_Kunoichi;
			m_Grade = data.m_Grade;
			m_Complist = data.m_Complist;
			m_Hp = data.m_Hp;
			m_Mp = data.m_Mp;
			m_Pattack = data.m_Pattack;
			m_Pguard = data.m_Pguard;
			m_Mattack = data.m_Mattack;
			m_Mguard = data.m_Mguard;
			m_Pacrt = data.m_Pacrt;
			m_Pgcrt = data.m_Pgcrt;
			m_Macrt = data.m_Macrt;
			m_Mgcrt = data.m_Mgcrt;
			m_Speed = data.m_Speed;
			m_Luc = data.m_Luc;
			m_Faith = data.m_Faith;
			m_Heal = data.m_Heal;
			m_Zeney = data.m_Zeney;
		}

		public eKunoichiGrade ID { get { return this.m_ID; } }
		public eKunoichi Kunoichi { get { return this.m_Kunoichi; } }
		public int Grade { get { return this.m_Grade; } }
		/// <summary>装備品組み合わせ (eEquipComp).</summary>
		public int Complist { get { return this.m_Complist; } }
		public int Hp { get { return this.m_Hp; } }
		public int Mp { get { return this.m_Mp; } }
		public int Pattack { get { return this.m_Pattack; } }
		public int Pguard { get { return this.m_Pguard; } }
		public int Mattack { get { return this.m_Mattack; } }
		public int Mguard { get { return this.m_Mguard; } }
		public int Pacrt { get { return this.m_Pacrt; } }
		public int Pgcrt { get { return this.m_Pgcrt; } }
		public int Macrt { get { return this.m_Macrt; } }
		public int Mgcrt { get { return this.m_Mgcrt; } }
		public int Speed { get { return this.m_Speed; } }
		public int Luc { get { return this.m_Luc; } }
		public int Faith { get { return this.m_Faith; } }
		public int Heal { get { return this.m_Heal; } }
		/// <summary>チップ交換コスト.</summary>
		public int Zeney { get { return this.m_Zeney; } }

		// u16 Kunoichi, u16 Grade, u16 Complist, 14 x i32 (Hp .. Heal), i32 Zeney
		public void load(eKunoichiGrade id, cBinaryReader reader)
		{
			// The ID is not in the stream; the caller passes the key the row belongs under. The
			// reads below consume three unsigned-short values and then fifteen ints in a fixed
			// order, so swapping or skipping one read shifts every later field.
			this.m_ID = id;
			this.m_Kunoichi = (eKunoichi)reader.getUShort();
			this.m_Grade = reader.getUShort();
			this.m_Complist = reader.getUShort();
			this.m_Hp = reader.getInt();
			this.m_Mp = reader.getInt();
			this.m_Pattack = reader.getInt();
			this.m_Pguard = reader.getInt();
			this.m_Mattack = reader.getInt();
			this.m_Mguard = reader.getInt();
			this.m_Pacrt = reader.getInt();
			this.m_Pgcrt = reader.getInt();
			this.m_Macrt = reader.getInt();
			this.m_Mgcrt = reader.getInt();
			this.m_Speed = reader.getInt();
			this.m_Luc = reader.getInt();
			this.m_Faith = reader.getInt();
			this.m_Heal = reader.getInt();
			this.m_Zeney = reader.getInt();
		}
	}
}
