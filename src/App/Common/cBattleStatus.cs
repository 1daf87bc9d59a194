/*
 * Holds one battle status effect on an actor: an ID into master data, an effect value, a remaining
 * turn count and several flags, while its trend and type are looked up through the game's param
 * manager each time they are asked for. Turns run down through two Update overloads, and both
 * return true once the effect has expired. The care-based one skips skill statuses (SkillFlag set)
 * entirely and may clear a negative status early by chance. The timing-based one counts down only
 * when the caller's timing matches the status's own end timing. Both consume a pending Activated
 * flag instead of counting down.
 */
namespace Samurai.App.Common
{
	/// <summary>
	/// バトルステータス
	/// </summary>
	
	[System.Serializable]
	public class cBattleStatus
	{
		/// <summary>
		/// None means no master data, so getBattleStatusData returns null and every trend and type
		/// query falls back to None.
		/// </summary>
		private eBattleStatus		m_ID = eBattleStatus.None;

		private int					m_Param = 0;		// 効果値
		private int					m_ActiveTurn = 0;	// 効果時間(ターン数)

		private string				m_Name = null;		// 名前
		
		/// <summary>
		/// When set, the next Update call that gets past its earlier checks clears it and returns
		/// false without touching ActiveTurn, so the first tick after activation is skipped.
		/// </summary>
		private bool				m_Activated = false;
		private bool				m_OneShot = false;

		private eWeaponType			m_WeaponType = eWeaponType.None;

		private eElement			m_Element = eElement.None;
		private eSex				m_Sex = eSex.None;

		private bool				m_KunoichiCommandFlag = false;
		private bool				m_KunoichiSkillFlag = false;
		/// <summary>
		/// Set for skill statuses: the care-based Update ignores them, and only for them does
		/// checkSkillActor rewrite the end timing.
		/// </summary>
		private bool				m_SkillFlag = false;
		private eTimingSkillEffectEnd	m_TimingSkillEffectEnd = eTimingSkillEffectEnd.None;	// 特殊なターン経過終了タイミング

		/// <summary>
		/// Compared by reference in checkUpdateTiming; a null or dead actor makes checkSkillActor
		/// switch EndEffectSamuraiTurn to EndTurn.
		/// </summary>
		private cBattleActor		m_SkillActor = null;		// スキル発動侍

		//------------------------------------------------------------------------
		// コンストラクタ
		//------------------------------------------------------------------------
		public cBattleStatus( cBattleStatus status = null )
		{
			// With null, every field keeps its initializer; otherwise values come from the given
			// status, and SkillActor ends up referring to the same actor object.
			if( status != null )
			{
				this.m_ID = status.ID;
				this.m_Param = status.Param;
				this.m_ActiveTurn = status.ActiveTurn;
				this.m_Name = status.Name;

				this.m_Activated = status.Activated;
				this.m_OneShot = status.OneShot;
				
				this.m_Element = status.Element;

				this.m_Sex = status.Sex;

				this.m_KunoichiCommandFlag = status.KunoichiCommandFlag;
				this.m_KunoichiSkillFlag = status.KunoichiSkillFlag;
				this.m_SkillFlag = status.SkillFlag;

				this.m_TimingSkillEffectEnd = status.TimingSkillEffectEnd;

				this.m_SkillActor = status.SkillActor;
			}
		}

		/// <summary>
		/// Note that WeaponType stays None for statuses built here.
		/// </summary>
		public cBattleStatus( eBattleStatus id, int param, int activeTurn, string name,
							  bool oneShot = false, eElement element = eElement.None, eSex sex = eSex.None, 
							  bool kunoichiCommandFlag = false, bool kunoichiSkillFlag = false, bool skillFlag = false,
							  eTimingSkillEffectEnd timingSkillEffectEnd = eTimingSkillEffectEnd.None, cBattleActor skillActor = null )
		{
			this.m_ID = id;
			this.m_Param = param;
			this.m_ActiveTurn = activeTurn;
			this.m_Name = name;
			
			this.m_OneShot = oneShot;

			this.m_Element = element;
			this.m_Sex = sex;
			
			this.m_Activated = false;

			this.m_KunoichiCommandFlag = kunoichiCommandFlag;
			this.m_KunoichiSkillFlag = kunoichiSkillFlag;
			this.m_SkillFlag = skillFlag;

			this.m_TimingSkillEffectEnd = timingSkillEffectEnd;

			this.m_SkillActor = skillActor;
		}

		/// <summary>
		/// Placeholder built from an ID alone: named "Dummy", OneShot set, zero effect value and
		/// zero turns.
		/// </summary>
		public cBattleStatus( eBattleStatus id )
		{
			this.m_ID = id;
			this.m_Param = 0;
			this.m_ActiveTurn = 0;
			this.m_Name = "Dummy";

			this.m_OneShot = true;

			this.m_Element = eElement.None;
			this.m_Sex = eSex.None;

			this.m_Activated = false;

			this.m_KunoichiCommandFlag = false;
			this.m_SkillFlag = false;

			this.m_TimingSkillEffectEnd = eTimingSkillEffectEnd.None;
		}
	
		//------------------------------------------------------------------------
		// プロパティ
		//------------------------------------------------------------------------
		public eBattleStatus ID
		{
			get{ return this.m_ID; }
			set{ this.m_ID = value; }
		}
		public int Param
		{
			get{ return this.m_Param; }
			set{ this.m_Param = value; }
		}
		public int ActiveTurn
		{
			get{ return this.m_ActiveTurn; }
			set{ this.m_ActiveTurn = value; }
		}
		public string Name
		{
			get{ return this.m_Name; }
			set{ this.m_Name = value; }
		}
		public bool Activated
		{
			get{ return this.m_Activated; }
			set{ this.m_Activated = value; }
		}

		public bool OneShot
		{
			get{ return this.m_OneShot; }
			set{ this.m_OneShot = value; }
		}

		public eWeaponType WeaponType
		{
			get{ return this.m_WeaponType; }
			set{ this.m_WeaponType = value; }
		}
		
		public eElement Element
		{
			get{ return this.m_Element; }
			set{ this.m_Element = value; }
		}

		public eSex Sex
		{
			get{ return this.m_Sex; }
			set{ this.m_Sex = value; }
		}

		public bool KunoichiCommandFlag
		{
			get{ return this.m_KunoichiCommandFlag; }
			set{ this.m_KunoichiCommandFlag = value; }
		}

		public bool KunoichiSkillFlag
		{
			get{ return this.m_KunoichiSkillFlag; }
			set{ this.m_KunoichiSkillFlag = value; }
		}

		public bool SkillFlag
		{
			get{ return this.m_SkillFlag; }
			set{ this.m_SkillFlag = value; }
		}

		public eTimingSkillEffectEnd TimingSkillEffectEnd
		{
			get{ return this.m_TimingSkillEffectEnd; }
			set{ this.m_TimingSkillEffectEnd = value; }
		}

		public cBattleActor SkillActor
		{
			get{ return this.m_SkillActor; }
			set{ this.m_SkillActor = value; }
		}

		/// <summary>
		/// Not cached: each read repeats the param manager lookup.
		/// </summary>
		public cBattleStatusData Data{ get{ return this.getBattleStatusData(); } }

		//------------------------------------------------------------------------
		// メソッド
		//------------------------------------------------------------------------

		// 対応するマスターデータを取得
		public cBattleStatusData getBattleStatusData()
		{
			// Null when the ID is None or the param manager isn't available; the queries below
			// treat null as trend and type None.
			if( this.m_ID == eBattleStatus.None ){ return null; }

			cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;
			if( paramManager == null ){ return null; }
			
			// バトル時ステータスのデータを取得
			cBattleStatusData data = paramManager.getBattleStatusData( this.m_ID );
			return data;
		}

		// ステータス傾向を取得
		public eStatusTrend getStatusTrend()
		{
			cBattleStatusData data = this.getBattleStatusData();

			if( data == null ){ return eStatusTrend.None; }
			return data.StatusTrend;
		}

		// ステータス傾向を反転して取得
		public eStatusTrend getStatusTrendReverse()
		{
			eStatusTrend statusTrend = this.getStatusTrend();
			eStatusTrend reverseTrend = eStatusTrend.None;

			// Swaps Positive and Negative; any other trend, including None when there is no data,
			// gives None.
			if( statusTrend == eStatusTrend.Positive ){ reverseTrend = eStatusTrend.Negative; }
			else if( statusTrend == eStatusTrend.Negative ){ reverseTrend = eStatusTrend.Positive; }

			return reverseTrend;
		}

		// バトル時ステータスがネガティブ（デバフ）傾向かどうか
		public bool checkNegativeStatus()
		{
			eStatusTrend statusTrend = this.getStatusTrend();
			if( statusTrend == eStatusTrend.Negative ){ return true; }

			return false;
		}

		// バトル時ステータスがポジティブ（バフ）傾向かどうか
		public bool checkPositiveStatus()
		{
			eStatusTrend statusTrend = this.getStatusTrend();
			if( statusTrend == eStatusTrend.Positive ){ return true; }

			return false;
		}

		// バトル時ステータスのタイプ取得
		public eBattleStatusType getBattleStatusType()
		{
			cBattleStatusData data = this.getBattleStatusData();

			if( data == null ){ return eBattleStatusType.None; }
			return data.BattleStatusType;
		}

		public bool isNegativeStatus()
		{
			// True only for a debuff trend whose master-data type is Status; a negative status of
			// another type gives false.
			if( this.checkNegativeStatus() &&
				this.getBattleStatusType() == eBattleStatusType.Status )
			{
				return true;
			}

			return false;
		}

	
		// ターンの経過
		public bool Update( int care )
		{
			// Skill statuses never count down here; they expire through the timing-based overload.
			if( this.m_SkillFlag == true ){ return false; }

			if( this.m_Activated == true )
			{
				// The first call after activation only clears the flag, so that turn isn't
				// counted.
				this.m_Activated = false;
				return false;
			}

			if( this.checkNegativeStatus() == true )
			{
				float karaRate = cGameManager.GetInstance().ParamManager.BattleConstantsData.NegativeClear;

				// care is an int and the divisor is a float, so this is float division. Example:
				// care 2, ActiveTurn 4 and NegativeClear 2.0 give 2 / 8 = 0.25, so a Random.value
				// below that, about a one-in-four chance, clears the status at once.
				float invTumutuRate = care / (this.m_ActiveTurn * karaRate);
				float check = UnityEngine.Random.value;
				if( check < invTumutuRate )
				{
					this.m_ActiveTurn = 0;
					return true;
				}
			}

			// A count already at 0 isn't decremented, so a status holding zero turns reports
			// expiry on the first call that reaches this point.
			if( this.m_ActiveTurn > 0 )
			{
				this.m_ActiveTurn--;
			}

			if( this.m_ActiveTurn == 0 )
			{
				return true;
			}

			return false;
		}
		
		// 汎用ターンの経過
		// timing		: 終了判定のタイミング
		// actor		: ターン終了するアクター
		public bool Update( eTimingSkillEffectEnd timing, cBattleActor actor )
		{
			// スキル使用侍がいなくなっていたら終了タイミングをターン終了に書き換える
			this.checkSkillActor();

			// タイミングの判定
			if( timing != this.m_TimingSkillEffectEnd ){ return false; }
			
			// アップデートされるタイミングかをチェック
			if( !this.checkUpdateTiming( timing, actor ) ){ return false; }

			// Reached only when timing equals this status's end timing and checkUpdateTiming
			// accepts the actor. checkSkillActor has already run, so a skill whose actor is gone
			// now matches EndTurn calls instead of EndEffectSamuraiTurn.
			if( this.m_Activated == true )
			{
				this.m_Activated = false;
				return false;
			}

			// 効果時間を減らす
			if( this.m_ActiveTurn > 0 )
			{
				this.m_ActiveTurn--;
			}

			// ステータス効果がなくなったらtrue
			if( this.m_ActiveTurn == 0 )
			{
				return true;
			}

			// ステータス効果が残ってたらfalse
			return false;
		}

		// スキル使用侍が死亡していたらターン開始か終了のタイミングを終了に変える
		private void checkSkillActor()
		{
			// Only skill statuses are rewritten; all others keep their timing.
			if( this.m_SkillFlag != true ){ return; }

			if( this.m_TimingSkillEffectEnd == eTimingSkillEffectEnd.EndEffectSamuraiTurn )
			{
				if( this.m_SkillActor == null || this.m_SkillActor.IsDead == true )
				{
					// The field itself is overwritten, so from now on only EndTurn calls count
					// this status down.
					this.m_TimingSkillEffectEnd = eTimingSkillEffectEnd.EndTurn;
				}
			}
		}

		// アップデートされるタイミングかをチェック
		private bool checkUpdateTiming( eTimingSkillEffectEnd timing, cBattleActor actor )
		{
			// None never counts down, even when the status's own timing is also None.
			if( timing == eTimingSkillEffectEnd.None ){ return false; }
			// EndEffectSamuraiTurn ticks only when the actor passed in is the skill actor itself,
			// checked by reference.
			if( timing == eTimingSkillEffectEnd.EndEffectSamuraiTurn &&
				actor != this.m_SkillActor ){ return false; }

			return true;
		}
	}
}
