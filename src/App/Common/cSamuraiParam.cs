/*
 * Holds fourteen integer stats, each stored in a private field as value ^ XorMask and turned back
 * by the same XOR in its property, so every stat read and write goes through Xor. The filled
 * constructors, Clear and Add all assign through the properties rather than the fields, which
 * keeps the masking in one place. Add sums another set into this one, stat by stat.
 */
namespace Samurai.App.Common
{
	/// <summary>
	/// 能力値のセット(HP, MP, Atk, Def, MAtk, MDef, Agi, Luck, Faith, Care, Sp_Atk, Sp_Def, Sp_MAtk, Sp_MDef).
	/// マスタデータの補正値や装備アイテムの合計に使う. 値は XorMask を掛けて保持する.
	/// 通信で届く侍のデータは Samurai.Network.cSamuraiParam.
	/// </summary>
	public class cSamuraiParam
	{
		/// <summary> 値を保持するときに掛けるマスク </summary>
		public static int XorMask = 0;

		/// <summary>
		/// Each field starts at XorMask as it stands when the instance is built, so a fresh
		/// instance reads 0 for every stat because the getter returns XorMask ^ XorMask. A field
		/// decodes correctly only while XorMask keeps the value it had when the field was written.
		/// </summary>
		private int m_HP = XorMask;
		private int m_MP = XorMask;
		private int m_Atk = XorMask;
		private int m_Def = XorMask;
		private int m_MAtk = XorMask;
		private int m_MDef = XorMask;
		private int m_Agi = XorMask;
		private int m_Luck = XorMask;
		private int m_Faith = XorMask;
		private int m_Care = XorMask;
		private int m_Sp_Atk = XorMask;
		private int m_Sp_Def = XorMask;
		private int m_Sp_MAtk = XorMask;
		private int m_Sp_MDef = XorMask;

		/// <summary>
		/// XOR is its own inverse, so the same call masks on set and unmasks on get: Xor(Xor(v))
		/// gives v back for any v.
		/// </summary>
		private static int Xor( int value ){ return value ^ XorMask; }

		public cSamuraiParam()
		{
		}

		public cSamuraiParam( cSamuraiParam param )
		{
			// A null source leaves the new instance at its initial values, which read as 0.
			if ( param == null ) return;
			HP = param.HP;
			MP = param.MP;
			Atk = param.Atk;
			Def = param.Def;
			MAtk = param.MAtk;
			MDef = param.MDef;
			Agi = param.Agi;
			Luck = param.Luck;
			Faith = param.Faith;
			Care = param.Care;
			Sp_Atk = param.Sp_Atk;
			Sp_Def = param.Sp_Def;
			Sp_MAtk = param.Sp_MAtk;
			Sp_MDef = param.Sp_MDef;
		}

		public cSamuraiParam( int _hp, int _mp, int _atk, int _def, int _matk, int _mdef, int _agi, int _luck, int _faith, int _care, int _sp_atk, int _sp_def, int _sp_matk, int _sp_mdef )
		{
			HP = _hp;
			MP = _mp;
			Atk = _atk;
			Def = _def;
			MAtk = _matk;
			MDef = _mdef;
			Agi = _agi;
			Luck = _luck;
			Faith = _faith;
			Care = _care;
			Sp_Atk = _sp_atk;
			Sp_Def = _sp_def;
			Sp_MAtk = _sp_matk;
			Sp_MDef = _sp_mdef;
		}

		public int HP { get { return Xor( m_HP ); } set { m_HP = Xor( value ); } }
		public int MP { get { return Xor( m_MP ); } set { m_MP = Xor( value ); } }
		public int Atk { get { return Xor( m_Atk ); } set { m_Atk = Xor( value ); } }
		public int Def { get { return Xor( m_Def ); } set { m_Def = Xor( value ); } }
		public int MAtk { get { return Xor( m_MAtk ); } set { m_MAtk = Xor( value ); } }
		public int MDef { get { return Xor( m_MDef ); } set { m_MDef = Xor( value ); } }
		public int Agi { get { return Xor( m_Agi ); } set { m_Agi = Xor( value ); } }
		public int Luck { get { return Xor( m_Luck ); } set { m_Luck = Xor( value ); } }
		public int Faith { get { return Xor( m_Faith ); } set { m_Faith = Xor( value ); } }
		public int Care { get { return Xor( m_Care ); } set { m_Care = Xor( value ); } }
		public int Sp_Atk { get { return Xor( m_Sp_Atk ); } set { m_Sp_Atk = Xor( value ); } }
		public int Sp_Def { get { return Xor( m_Sp_Def ); } set { m_Sp_Def = Xor( value ); } }
		public int Sp_MAtk { get { return Xor( m_Sp_MAtk ); } set { m_Sp_MAtk = Xor( value ); } }
		public int Sp_MDef { get { return Xor( m_Sp_MDef ); } set { m_Sp_MDef = Xor( value ); } }

		/// <summary> すべて 0 にする. </summary>
		public void Clear()
		{
			HP = 0;
			MP = 0;
			Atk = 0;
			Def = 0;
			MAtk = 0;
			MDef = 0;
			Agi = 0;
			Luck = 0;
			Faith = 0;
			Care = 0;
			Sp_Atk = 0;
			Sp_Def = 0;
			Sp_MAtk = 0;
			Sp_MDef = 0;
		}

		/// <summary> param の値を足す. </summary>
		public void Add( cSamuraiParam param )
		{
			if ( param == null ) return;
			// Each line reads both stats unmasked, adds them and stores the sum masked again; the
			// addition is unchecked by default, so a sum past int.MaxValue wraps to a negative
			// value.
			HP += param.HP;
			MP += param.MP;
			Atk += param.Atk;
			Def += param.Def;
			MAtk += param.MAtk;
			MDef += param.MDef;
			Agi += param.Agi;
			Luck += param.Luck;
			Faith += param.Faith;
			Care += param.Care;
			Sp_Atk += param.Sp_Atk;
			Sp_Def += param.Sp_Def;
			Sp_MAtk += param.Sp_MAtk;
			Sp_MDef += param.Sp_MDef;
		}
	}
}
