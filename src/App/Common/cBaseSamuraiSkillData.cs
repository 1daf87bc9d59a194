
/*
 * Holds one samurai skill record: its type, timing, three trigger terms, effect parameters, masks
 * for element and weapon type, and negative-status flags. load fills a record from a binary reader
 * by reading a fixed sequence of fields. The copy constructor copies another record, array
 * elements included, and the check methods test a value against the masks with bounds checks. Name
 * and Flavor are left to subclasses.
 */
namespace Samurai.App.Common
{
	public abstract class cBaseSamuraiSkillData
	{
		/// <summary>
		/// The sizes of the term, samurai-element and weapon-type arrays; the constructors, load
		/// and the check methods all rely on them.
		/// </summary>
		public	static	int	TermMax = 3;
		public	static	int	SamuraiElementMax = 6;
		public	static	int	WeaponTypeMax = 6;

		/// <summary>
		/// One trigger condition of a skill: a condition kind with its numeric value.
		/// </summary>
		public struct sTerm
		{
			public eSkillTerm	Term;
			public int			Value;
		}

		protected	int						m_ID;
		protected	eSkillType				m_Type;
		protected	eSkillTiming			m_Timing;
		protected	sTerm[]					m_Term = new sTerm[TermMax];
		protected	short					m_Ratio;
		protected	eSkillEffect			m_Effect;
		protected	short					m_Param;
		protected	short					m_Count;
		protected	eAttackRange			m_Range;
		protected	eWeaponType				m_WeaponType;
		protected	eElement				m_Element;
		protected	eSex					m_Sex;
		protected	short					m_Turn;
		protected	int						m_Chain;
		protected	int						m_Icon;
		/// <summary>
		/// One flag per element value from 0 up to eElement.Num, indexed directly by the enum
		/// value.
		/// </summary>
		protected	bool[]					m_ActionElement = new bool[(int)eElement.Num];
		protected	eSamuraiSkillEnableForAll	m_EnableForAll;
		/// <summary>
		/// Flags for samurai elements, indexed by the enum value minus one, because None has no
		/// slot.
		/// </summary>
		protected	bool[]					m_SamuraiElement = new bool[SamuraiElementMax];
		protected	bool[]					m_SamuraiWeaponType = new bool[WeaponTypeMax];
		protected	bool					m_NegativeIncapacitate;
		protected	bool					m_NegativeConfuse;
		protected	bool					m_NegativeBan_Physical;
		protected	bool					m_NegativeBan_Magic;
		protected	bool					m_NegativePoison;
		protected	bool					m_NegativeHeavyPoison;
		protected	bool					m_NegativeFear;
		protected	bool					m_NegativeDebility;
		protected	bool					m_NegativeAge;
		protected	bool					m_NegativeAngry;
		protected	eTimingSkillEffectEnd	m_TimingSkillEffectEnd;
		protected	bool					m_SupportActive;


		public cBaseSamuraiSkillData()
		{
		}
		
		/// <summary>
		/// Copies every field of the given skill data.
		/// </summary>
		public cBaseSamuraiSkillData(cBaseSamuraiSkillData data)
		{
			m_ID = data.ID;
			m_Type = data.Type;
			m_Timing = data.Timing;
			m_Ratio = data.Ratio;
			m_Effect = data.Effect;
			m_Param = data.Param;
			m_Count = data.Count;
			m_Range = data.Range;
			m_WeaponType = data.WeaponType;
			m_Element = data.Element;
			m_Sex = data.Sex;
			m_Turn = data.Turn;
			m_Chain = data.Chain;
			m_Icon = data.Icon;
			m_EnableForAll = data.EnableForAll;
			m_NegativeIncapacitate = data.NegativeIncapacitate;
			m_NegativeConfuse = data.NegativeConfuse;
			m_NegativeBan_Physical = data.NegativeBan_Physical;
			m_NegativeBan_Magic = data.NegativeBan_Magic;
			m_NegativePoison = data.NegativePoison;
			m_NegativeHeavyPoison = data.NegativeHeavyPoison;
			m_NegativeFear = data.NegativeFear;
			m_NegativeDebility = data.NegativeDebility;
			m_NegativeAge = data.NegativeAge;
			m_NegativeAngry = data.NegativeAngry;
			m_TimingSkillEffectEnd = data.TimingSkillEffectEnd;
			m_SupportActive = data.SupportActive;

			// Arrays are copied element by element into this instance's own arrays, so the copy
			// does not share array storage with the source.
			for (int i = 0; i < TermMax; i++) {
				m_Term[i].Term = data.Term[i].Term;
				m_Term[i].Value = data.Term[i].Value;
			}
			for (int i = 0; i < ((int)eElement.Num); i++) {
				m_ActionElement[i] = data.m_ActionElement[i];
			}
			for (int i = 0; i < SamuraiElementMax; i++) {
				m_SamuraiElement[i] = data.m_SamuraiElement[i];
			}
			for (int i = 0; i < WeaponTypeMax; i++) {
				m_SamuraiWeaponType[i] = data.m_SamuraiWeaponType[i];
			}
		}

		public int			ID { get { return m_ID; } }
		public eSkillType	Type { get { return m_Type; } }
		public eSkillTiming	Timing { get { return m_Timing; } }
		public short		Ratio { get { return m_Ratio; } }
		public eSkillEffect	Effect { get { return m_Effect; } }
		public short		Param { get { return m_Param; } }
		public short		Count { get { return m_Count; } }
		public eAttackRange	Range { get { return m_Range; } }
		public eWeaponType	WeaponType { get { return m_WeaponType; } }
		public eElement		Element { get { return m_Element; } }
		public eSex			Sex { get { return m_Sex; } }
		public short		Turn { get { return m_Turn; } }
		public int			Chain { get { return m_Chain; } }
		/// <summary>
		/// Returns the live array, so callers can read and change the stored terms.
		/// </summary>
		public sTerm[]		Term { get { return m_Term; } }
		
		public int	Icon { get { return m_Icon; } }
		public eSamuraiSkillEnableForAll EnableForAll { get { return m_EnableForAll; } }
		
		public bool	NegativeIncapacitate { get { return m_NegativeIncapacitate; } }
		public bool	NegativeConfuse { get { return m_NegativeConfuse; } }
		public bool	NegativeBan_Physical { get { return m_NegativeBan_Physical; } }
		public bool	NegativeBan_Magic { get { return m_NegativeBan_Magic; } }
		public bool	NegativePoison { get { return m_NegativePoison; } }
		public bool	NegativeHeavyPoison { get { return m_NegativeHeavyPoison; } }
		public bool	NegativeFear { get { return m_NegativeFear; } }
		public bool	NegativeDebility { get { return m_NegativeDebility; } }
		public bool	NegativeAge { get { return m_NegativeAge; } }
		public bool	NegativeAngry { get { return m_NegativeAngry; } }
		public eTimingSkillEffectEnd TimingSkillEffectEnd { get { return m_TimingSkillEffectEnd; } }
		
		public bool[] ActionElement { get { return m_ActionElement; } }
		public bool	 SupportActive { get { return m_SupportActive; } }
		
		public bool[] SamuraiElement { get { return m_SamuraiElement; } }
		public bool[] SamuraiWeaponType { get { return m_SamuraiWeaponType; } }


		public abstract string	Name { get; }
		public abstract string	Flavor { get; }
		
		public eSkillTerm	getTerm(int index)
		{
			// An index outside 0 to TermMax-1 yields None instead of throwing; getTermValue
			// returns 0 in the same case.
			return(((0 <= index)&&(index < TermMax)) ? m_Term[index].Term : eSkillTerm.None);
		}
		public int	getTermValue(int index)
		{
			return(((0 <= index)&&(index < TermMax)) ? m_Term[index].Value : 0);
		}

		/// <summary>
		/// 有効な属性か否かを取得.
		/// </summary>
		/// <returns> 有効な属性か否か. </returns>
		public bool	checkActionElement(eElement element)
		{
			// Element values at or above Num are rejected before the array is indexed.
			if(element >= eElement.Num) {
				return(false);
			}
			return(this.m_ActionElement[(int)element]);
		}
		/// <summary>
		/// 主人公の属性に対して有効な属性か否かを取得.
		/// </summary>
		/// <returns> 有効な属性か否か. </returns>
		public bool	checkSamuraiElement(eElement element)
		{
			// Only values above None and up to Light are accepted, and one is subtracted from the
			// enum value to index the array.
			if((element <= eElement.None)||(eElement.Light < element)) {
				return(false);
			}
			return(this.m_SamuraiElement[(int)element-1]);
		}
		/// <summary>
		/// 主人公の武器タイプに対して有効な武器なのか否かを取得.
		/// </summary>
		/// <returns> 有効な武器なのか否か. </returns>
		public bool	checkSamuraiWeaponType(eWeaponType type)
		{
			// Weapon types above None and up to Sword are accepted, shifted down by one the same
			// way as elements.
			if((type <= eWeaponType.None)||(eWeaponType.Sword < type)) {
				return(false);
			}
			return(this.m_SamuraiWeaponType[(int)type-1]);
		}

		/// <summary>
		/// 行動失敗になるステータスを取得.
		/// </summary>
		/// <returns> 行動失敗になるステータスか. 専用の効果を使用する.</returns>
		public bool	checkNegativeStatus(eBattleStatus status)
		{
			bool	result = false;
			// Any status without a case here, including None, gives false.
			switch(status) {
				case eBattleStatus.Incapacitate:	result = this.m_NegativeIncapacitate;	break;
				case eBattleStatus.Confuse:			result = this.m_NegativeConfuse;		break;
				case eBattleStatus.Ban_Physical:	result = this.m_NegativeBan_Physical;	break;
				case eBattleStatus.Ban_Magic:		result = this.m_NegativeBan_Magic;		break;
				case eBattleStatus.Poison:			result = this.m_NegativePoison;			break;
				case eBattleStatus.HeavyPoison:		result = this.m_NegativeHeavyPoison;	break;
				case eBattleStatus.Fear:			result = this.m_NegativeFear;			break;
				case eBattleStatus.Debility:		result = this.m_NegativeDebility;		break;
				case eBattleStatus.Age:				result = this.m_NegativeAge;			break;
				case eBattleStatus.Angry:			result = this.m_NegativeAngry;			break;
			}
			return(result);
		}

		/// <summary>
		/// Fields are read in a fixed order, and that order must match the data exactly; m_ID is
		/// not read here.
		/// </summary>
		public void	load(cBinaryReader reader)
		{
			m_Type = (eSkillType)reader.getByte();
			m_Timing = (eSkillTiming)reader.getByte();
			for (int i = 0; i < cBaseSamuraiSkillData.TermMax; i++)
			{
				// Term kinds and values are both read as unsigned 16-bit values, so a term value
				// read here falls between 0 and 65535.
				m_Term[i].Term = (eSkillTerm)reader.getUShort();
				m_Term[i].Value = (int)reader.getUShort();
			}
			m_Ratio = reader.getShort();
			m_Effect = (eSkillEffect)reader.getUShort();
			m_Param = reader.getShort();
			m_Count = reader.getShort();
			m_Range = (eAttackRange)reader.getUShort();
			m_WeaponType = (eWeaponType)reader.getByte();
			m_Element = (eElement)reader.getByte();
			m_Sex = (eSex)reader.getByte();
			m_Turn = reader.getShort();
			m_Chain = (int)reader.getUShort();
			m_Icon = (int)reader.getUShort();
			m_EnableForAll = (eSamuraiSkillEnableForAll)reader.getByte();
			for (int i = 0; i < (int)eElement.Num; i++)
			{
				// A flag is true only when its byte is exactly 1; any other byte value gives
				// false.
				m_ActionElement[i] = reader.getByte() == 1 ? true : false;
			}
			m_NegativeIncapacitate = reader.getByte() == 1 ? true : false;
			m_NegativeConfuse = reader.getByte() == 1 ? true : false;
			m_NegativeBan_Physical = reader.getByte() == 1 ? true : false;
			m_NegativeBan_Magic = reader.getByte() == 1 ? true : false;
			m_NegativePoison = reader.getByte() == 1 ? true : false;
			m_NegativeHeavyPoison = reader.getByte() == 1 ? true : false;
			m_NegativeFear = reader.getByte() == 1 ? true : false;
			m_NegativeDebility = reader.getByte() == 1 ? true : false;
			m_NegativeAge = reader.getByte() == 1 ? true : false;
			m_NegativeAngry = reader.getByte() == 1 ? true : false;
			m_TimingSkillEffectEnd = (eTimingSkillEffectEnd)reader.getByte();
			m_SupportActive = reader.getByte() == 1 ? true : false;
			for (int i = 0; i < SamuraiElementMax; i++)
			{
				m_SamuraiElement[i] = reader.getByte() == 1 ? true : false;
			}
			for (int i = 0; i < WeaponTypeMax; i++)
			{
				m_SamuraiWeaponType[i] = reader.getByte() == 1 ? true : false;
			}
		}
	}
}
