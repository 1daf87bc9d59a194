/// <summary>
/// ガチャ情報運用データ.
/// </summary>
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.Network;

namespace Samurai.App.Common
{
	/// <summary>
	/// Loads the gacha listings and gacha type records from a binary parameter asset, then attaches
	/// the server's gacha parameters to each listing. The load coroutine reads records by a short
	/// tag until a zero tag. It links each listing to the type record at the index given by its
	/// Type, then asks the server for gacha parameters and matches them to listings by ID. Each
	/// listing also holds six CM slots. The UI steps through these slots using the index and appeal
	/// flag kept per listing, through ChangeCM, ResetCM and UpdateAppealEnable. LoadOk becomes true
	/// only when the server call succeeds.
	/// </summary>
	public class cGachaOperationData
	{
		private const int MaxGachaCM = 6;

		private const int NameLength = 32;
		private const int StringLength = 16;

		/// <summary>
		/// Number of Int16 values that cGachaSequence.load reads into Sequence after reading W.
		/// </summary>
		private const int LenSeq = 5;

		private const int SizSeqBlock = 4;

		private const int NumSeqBlock = 7;

		public class cGachaSequence
		{
			public Int16 W;
			public Int16[] Sequence = new Int16[LenSeq];

			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public cGachaSequence(cBinaryReader reader)
			{
				this.load(reader);
			}

			/// <summary>
			/// ロード.
			/// </summary>
			public void load(cBinaryReader reader)
			{
				this.W = reader.getShort();
				for (int t_cnt = 0; t_cnt < LenSeq; t_cnt++)
				{
					this.Sequence[t_cnt] = reader.getShort();
				}
			}
		}

		/// <summary>
		/// 募集用データ.
		/// </summary>
		public class cGachaCM
		{
			/// <summary>
			/// Decides which of Samurai or WeaponData load fills in; any other category leaves both
			/// null.
			/// </summary>
			public eItemCategory ItemCategory;
			public Int16 ID;
			public eGachaCMOption1 Opt1;
			public eGachaCMOption2 Opt2;

			public cSamurai Samurai;
			public cWeaponData WeaponData;

			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public cGachaCM(cBinaryReader reader)
			{
				this.load(reader);
			}

			/// <summary>
			/// ロード.
			/// </summary>
			public void load(cBinaryReader reader)
			{
				cGameParamManager prmMgr = cGameManager.GetInstance().ParamManager;

				this.ItemCategory = (eItemCategory)reader.getShort();
				this.ID = reader.getShort();
				this.Opt1 = (eGachaCMOption1)reader.getShort();
				this.Opt2 = (eGachaCMOption2)reader.getShort();

				// A Samurai slot builds its own cSamurai from the param data and raises it with
				// setMax, while a Weapon slot keeps the weapon data returned by the param manager.
				if (this.ItemCategory == eItemCategory.Samurai)
				{
					this.Samurai = new cSamurai(prmMgr.getSamuraiData((eSamurai)this.ID));
					this.Samurai.setMax();
				}
				else if (this.ItemCategory == eItemCategory.Weapon)
				{
					this.WeaponData = prmMgr.getWeaponData((eWeapon)this.ID);
				}
			}

			/// <summary>
			/// Maps Opt1 to a command slot using the enum's integer value minus one, so a value of
			/// 3 reads Command[2]. Yields null when there is no samurai or when Opt1 is not one of
			/// the CommandSkill values.
			/// </summary>
			private cSamuraiCommand Opt1Command
			{
				get
				{
					if (this.Samurai == null) return null;

					int id = (int)this.Opt1 - 1;
					switch (this.Opt1)
					{
						case eGachaCMOption1.CommandSkill1:
						case eGachaCMOption1.CommandSkill2:
						case eGachaCMOption1.CommandSkill3:
						case eGachaCMOption1.CommandSkill4:
						case eGachaCMOption1.CommandSkill5:
						case eGachaCMOption1.CommandSkill6:
						case eGachaCMOption1.CommandSkill7:
							{
								cSamuraiCommand command = this.Samurai.Command[id];
								return command;
							}
						default:
							{
								return null;
							}
					}
				}
			}

			/// <summary>
			/// 戦技獲得アクション.
			/// </summary>
			public eCommandAction Opt1CommandAction
			{
				get
				{
					cSamuraiCommand command = this.Opt1Command;
					if (command != null) return command.Action;
					return eCommandAction.None;
				}
			}

			/// <summary>
			/// 戦技獲得テキスト.
			/// </summary>
			public string Opt1Text
			{
				get
				{
					cGameParamManager prmMgr = cGameManager.GetInstance().ParamManager;

					cSamuraiCommand command = this.Opt1Command;
					if (command != null) return prmMgr.getCommandActionData(command.Action).Flavor;
					return null;
				}
			}

			/// <summary>
			/// Uses Opt2's integer value minus three as the leader skill index. It reads
			/// Samurai.Data without a null check, so Samurai must be set; Opt2Text and Opt2Name
			/// check that first.
			/// </summary>
			private cLeaderSkillData Opt2LeaderSkillData
			{
				get
				{
					cGameParamManager prmMgr = cGameManager.GetInstance().ParamManager;

					switch (this.Opt2)
					{
						case eGachaCMOption2.LeaderSkill1:
						case eGachaCMOption2.LeaderSkill2:
							{
								int id = (int)this.Opt2 - 3;
								eLeaderSkill leaderSkill = this.Samurai.Data.getLeaderSkill(id);
								return prmMgr.getLeaderSkillData(leaderSkill);
							}
						default: return null;
					}
				}
			}

			/// <summary>
			/// Uses Opt2's integer value minus one as the samurai skill index, so a value of 2 asks
			/// getSamuraiSkill for index 1. Like the leader skill lookup, it needs Samurai to be
			/// non-null.
			/// </summary>
			private cSamuraiSkillData Opt2SamuraiSkillData
			{
				get
				{
					cGameParamManager prmMgr = cGameManager.GetInstance().ParamManager;

					switch (this.Opt2)
					{
						case eGachaCMOption2.SamuraiSkill1:
						case eGachaCMOption2.SamuraiSkill2:
							{
								int id = (int)this.Opt2 - 1;
								eSamuraiSkill samuraiSkill = this.Samurai.Data.getSamuraiSkill(id);
								return prmMgr.getSamuraiSkillData(samuraiSkill);
							}
						default: return null;
					}
				}
			}

			/// <summary>
			/// 戦技獲得名.
			/// </summary>
			public string Opt1Name
			{
				get
				{
					cGameParamManager prmMgr = cGameManager.GetInstance().ParamManager;

					cSamuraiCommand command = this.Opt1Command;
					if (command != null) return prmMgr.getCommandActionData(command.Action).Name;
					return null;
				}
			}

			/// <summary>
			/// 獲得テキスト.
			/// </summary>
			public string Opt2Text
			{
				// The leader skill lookup is tried before the samurai skill lookup. Each matches
				// different Opt2 cases, so at most one of them supplies the text.
				get
				{
					if (this.Samurai == null) return null;

					{
						cLeaderSkillData data = this.Opt2LeaderSkillData;
						if (data != null) return data.Flavor;
					}
					{
						cSamuraiSkillData data = this.Opt2SamuraiSkillData;
						if (data != null) return data.Flavor;
					}
					return null;
				}
			}

			/// <summary>
			/// 獲得名.
			/// </summary>
			public string Opt2Name
			{
				get
				{
					if (this.Samurai == null) return null;

					{
						cLeaderSkillData data = this.Opt2LeaderSkillData;
						if (data != null) return data.Name;
					}
					{
						cSamuraiSkillData data = this.Opt2SamuraiSkillData;
						if (data != null) return data.Name;
					}
					return null;
				}
			}
		}

		/// <summary>
		/// ガチャ情報.
		/// </summary>
		public class cGachaListData
		{
			public const int DetailMax = 4;

			public string Name;
			public eGachaList ID;
			public eGachaCategory Category;
			public eGachaType Type;
			public cGachaTypeData TypeData;
			public Int16 Rank;
			public cTime Start;
			public cTime End;
			public Int16 StartYear;
			public Int16 StartMonth;
			public Int16 StartDay;
			public Int16 StartHour;
			public Int16 EndYear;
			public Int16 EndMonth;
			public Int16 EndDay;
			public Int16 EndHour;
			public cGachaParam Param;
			public string Banner;
			public string Appeal;
			/// <summary>
			/// Set in load when the first CM slot has no item; such a listing keeps AppealEnable
			/// true in every case.
			/// </summary>
			private bool m_appealOnly;
			/// <summary>
			/// Current CM slot. ChangeCM only increments it; it is wrapped back into range when
			/// CmInfo is read.
			/// </summary>
			private Int32 m_idxCM;
			/// <summary>
			/// Bit 0 marks a single draw and bit 1 a continuous draw; see HasSingle and
			/// HasContinuity.
			/// </summary>
			private UInt16 m_Flag;
			public eDetailType[] DetailType = new eDetailType[DetailMax];

			public enum eDetailType
			{
				None,
				Image,
				Text,
			}
			public string[] DetailContents = new string[DetailMax];
			public cGachaCM[] CM = new cGachaCM[MaxGachaCM];
			private bool m_appealEnable = true;

			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public cGachaListData(cBinaryReader reader)
			{
				this.load(reader);
			}

			/// <summary>
			/// ロード.
			/// </summary>
			public void load(cBinaryReader reader)
			{
				// Fields are read in a fixed order: name, ID, category, type, flag, rank, four
				// shorts for Start, four shorts for End, six CM records, banner, appeal, four
				// detail-type bytes, and then the detail strings.
				int t_i, t_h, t_m, t_s;
				this.Name = reader.getString(StringLength);
				this.ID = (eGachaList)reader.getShort();
				this.Category = (eGachaCategory)reader.getShort();
				this.Type = (eGachaType)reader.getShort();
				this.m_Flag = reader.getUShort();
				this.Rank = reader.getShort();
				t_i = reader.getShort();
				t_h = reader.getShort();
				t_m = reader.getShort();
				t_s = reader.getShort();
				// The four shorts just read fill the first four cTime arguments; the last two are
				// zero.
				this.Start = new cTime(t_i, t_h, t_m, t_s, 0, 0);
				t_i = reader.getShort();
				t_h = reader.getShort();
				t_m = reader.getShort();
				t_s = reader.getShort();
				this.End = new cTime(t_i, t_h, t_m, t_s, 0, 0);
				for (int t_cm = 0; t_cm < MaxGachaCM; t_cm++)
				{
					this.CM[t_cm] = new cGachaCM(reader);
				}
				m_appealOnly = this.CM[0].ItemCategory == eItemCategory.None;
				this.Banner = reader.getString(StringLength);
				this.Appeal = reader.getString(StringLength);

				for (int t_cnt = 0; t_cnt < DetailMax; t_cnt++) this.DetailType[t_cnt] = (eDetailType)reader.getByte();
				for (int t_cnt = 0; t_cnt < DetailMax; t_cnt++)
				{
					// A string is read only for slots whose type is not None. A record's length
					// therefore depends on how many slots are used, and unused slots keep
					// DetailContents null.
					if (this.DetailType[t_cnt] != eDetailType.None) this.DetailContents[t_cnt] = reader.getString(NameLength);
				}
			}

			/// <summary>
			/// 運用期間内なら true .
			/// </summary>
			public bool InService
			{
				get
				{
					// Uses the game server's time rather than the device clock.
					cTime t_time = cGameManager.GetInstance().ParamManager.GameServer.Time;
					if ((t_time.compare(this.Start) <= 0) && (t_time.compare(this.End) > 0)) return true;
					return false;
				}
			}

			/// <summary>
			/// 単発がある.
			/// </summary>
			public bool HasSingle
			{
				get
				{
					return ((this.m_Flag & 0x01) != 0);
				}
			}

			/// <summary>
			/// 継続がある.
			/// </summary>
			public bool HasContinuity
			{
				get
				{
					return ((this.m_Flag & 0x02) != 0);
				}
			}

			/// <summary>
			/// 詳細表示項目がある.
			/// </summary>
			public bool HasDetailContents
			{
				get
				{
					// Both ParamSingle and ParamContinuity return the same Param object, so its
					// detail list can be scanned twice. The result is true when any entry has a
					// nonzero Type.
					if (this.ParamSingle != null)
					{
						cGachaDetailParam[] t_dpList = this.ParamSingle.DetailList;
						foreach (cGachaDetailParam t_detail in t_dpList) if (t_detail.Type != 0) return true;
					}

					if (this.ParamContinuity != null)
					{
						cGachaDetailParam[] t_dpList = this.ParamContinuity.DetailList;
						foreach (cGachaDetailParam t_detail in t_dpList) if (t_detail.Type != 0) return true;
					}

					return false;
				}
			}

			/// <summary>
			/// 単発があれば単発.
			/// </summary>
			public cGachaParam ParamSingle
			{
				get
				{
					// Param stays null until the load coroutine gets a successful server response
					// and finds a matching ID.
					if (this.Param == null) return null;
					if (this.Param.SingleGetNum == 0) return null;
					return this.Param;
				}
			}

			/// <summary>
			/// 継続があれば継続.
			/// </summary>
			public cGachaParam ParamContinuity
			{
				get
				{
					if (this.Param == null) return null;
					if (this.Param.SerialGetNum == 0) return null;
					return this.Param;
				}
			}

			/// <summary>
			/// サムライ.
			/// </summary>
			public cGachaCM CmInfo
			{
				get
				{
					if (this.CM == null) return null;

					// The while loop below subtracts the slot count until the index fits, and
					// stores the result. For example, with 6 slots an index of 13 becomes 7 and
					// then 1.
					int num = this.CM.Length;
					if (num == 0) return null;

					while (num <= m_idxCM) m_idxCM -= num;

					return this.CM[m_idxCM];
				}
			}

			public bool AppealEnable
			{
				get
				{
					return m_appealEnable;
				}
			}

			/// <summary>
			/// For listings that are not appeal-only, the flag works in steps. If it is enabled,
			/// the next call disables it. If it is disabled, the next call enables it only when the
			/// current CM slot has no item (category None).
			/// </summary>
			public void UpdateAppealEnable()
			{
				if (m_appealOnly)
				{
					m_appealEnable = true;
					return;
				}
				if (m_appealEnable)
				{
					m_appealEnable = false;
					return;
				}
				// The bounds check is needed because ChangeCM can push the index past CM.Length
				// before CmInfo wraps it. An out-of-range index re-enables the appeal.
				if (m_idxCM >= 0 && m_idxCM < CM.Length)
				{
					m_appealEnable = CM[m_idxCM].ItemCategory == eItemCategory.None;
				}
				else
				{
					m_appealEnable = true;
				}
			}

			/// <summary>
			/// サムライ.
			/// </summary>
			public cSamurai CmSamurai
			{
				get
				{
					if (this.CmInfo == null) return null;
					return this.CmInfo.Samurai;
				}
			}

			public void ChangeCM()
			{
				// Does not wrap; CmInfo brings the index back into range when it is next read.
				m_idxCM++;
			}

			/// <summary>
			/// 募集枠を先頭に戻す.
			/// </summary>
			public void ResetCM()
			{
				// Also re-enables the appeal, so the next UpdateAppealEnable call turns it off
				// unless the listing is appeal-only.
				m_idxCM = 0;
				m_appealEnable = true;
			}

			public string GetDemoSceneName(bool single)
			{
				if (TypeData != null)
				{
					return TypeData.SceneName;
				}
				// Used only when no type record is linked. Weapon listings get the weapon scene,
				// and every other type shares the samurai/free scene.
				return (Type == eGachaType.Weapon) ? "WeaponGacha" : "SamuraiAndFreeGacha";
			}

			public string GetDemoCutName(bool single)
			{
				if (TypeData != null)
				{
					return TypeData.CutName;
				}
				return "Main";
			}

			public bool HasSamurai
			{
				get
				{
					// With no type record linked, the listing is treated as having both samurai
					// and weapons.
					return (TypeData == null || TypeData.HasSamurai);
				}
			}

			public bool HasWeapon
			{
				get
				{
					return (TypeData == null || TypeData.HasWeapon);
				}
			}

			public bool IsNew
			{
				get;
				set;
			}
		}

		public class cGachaTypeData
		{
			public const int DetailMax = 4;
			public string SceneName;
			public string CutName;
			public int Flag;

			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public cGachaTypeData(cBinaryReader reader)
			{
				this.load(reader);
			}

			/// <summary>
			/// ロード.
			/// </summary>
			public void load(cBinaryReader reader)
			{
				// Bit 0 of Flag gives HasSamurai and bit 1 gives HasWeapon. Both names are read as
				// fixed-length strings of NameLength.
				this.Flag = reader.getUShort();
				this.SceneName = reader.getString(NameLength);
				this.CutName = reader.getString(NameLength);
			}

			public bool HasSamurai
			{
				get
				{
					return (Flag & 1) != 0;
				}
			}

			public bool HasWeapon
			{
				get
				{
					return (Flag & 2) != 0;
				}
			}
		}

		/// <summary>
		/// データ種別.
		/// </summary>
		private enum eDataType
		{
			None = 0,

			GachaList,
			GachaType,
		}

		private static cGachaOperationData m_instance;
		private bool m_loadok;

		/// <summary>
		/// ガチャリスト.
		/// </summary>
		private List<cGachaListData> m_GachaList = new List<cGachaListData>();
		private List<cGachaTypeData> m_GachaType = new List<cGachaTypeData>();

		public cGachaOperationData() { }
		public List<cGachaListData> GachaList
		{
			get
			{
				return m_GachaList;
			}
		}
		public List<cGachaTypeData> GachaType
		{
			get
			{
				return m_GachaType;
			}
		}

		/// <summary>
		/// インスタンス生成.
		/// </summary>
		public static cGachaOperationData create()
		{
			// Replaces any instance stored earlier.
			m_instance = new cGachaOperationData();
			return m_instance;
		}

		/// <summary>
		/// インスタンス破棄.
		/// </summary>
		public static void destroy()
		{
			m_instance = null;
		}

		/// <summary>
		/// ロード.
		/// </summary>
		public IEnumerator load()
		{
			// Cleared first, so LoadOk reads false while loading and stays false if the server
			// call fails. The lists are not cleared, so a second load appends the records again.
			this.m_loadok = false;

			cBinaryReader t_reader = new cBinaryReader();
			t_reader.loadAndOpen("Param/GachaOperation");
			while (t_reader.IsLoading) yield return null;

			bool t_end = false;
			// Each record starts with a short tag giving its kind. A tag of None (0) ends the
			// asset.
			while (!t_end)
			{
				Int16 t_type = t_reader.getShort();
				switch ((eDataType)t_type)
				{
					case eDataType.GachaList:
						{
							this.m_GachaList.Add(new cGachaListData(t_reader));
						}
						break;
					case eDataType.GachaType:
						{
							this.m_GachaType.Add(new cGachaTypeData(t_reader));
						}
						break;
					case eDataType.None:
						{
							t_end = true;
						}
						break;
				}
			}
			t_reader.unload();
			t_reader.close();

			foreach (cGachaListData t_itm in this.m_GachaList)
			{
				// The type list is indexed directly by the Type value. GachaType records must
				// therefore appear in eGachaType order and cover every type used, or the indexer
				// throws.
				t_itm.TypeData = this.m_GachaType[(int)t_itm.Type];
			}

			cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine(server.getGachaParam());
			// Leaves the coroutine before LoadOk is set, and every listing keeps Param null.
			if (server.ResponseCode != eApiResponseCode.OK) yield break;

			cGachaParam[] paramlist = server.GachaParam;
			foreach (var itm in this.m_GachaList)
			{
				foreach (cGachaParam param in paramlist)
				{
					// The first parameter with the same ID wins. A listing with no match keeps
					// Param null, so ParamSingle and ParamContinuity both return null for it.
					if (itm.ID != (eGachaList)param.Id) continue;
					itm.Param = param;
					break;
				}
			}


			this.m_loadok = true;
		}

		public bool LoadOk
		{
			get
			{
				return this.m_loadok;
			}
		}
	}
}
