/*
 * Works out which of the kunoichi's search skills fire at a given timing, and spends their
 * remaining uses. checkSkill rebuilds the reserved list from the search-skill slots whose data
 * matches the timing and still has uses left. Each executeKunoichiSkill* coroutine then runs the
 * shared execute step, which lowers each reserved skill's counter in the field data and remembers
 * the last skill. checkSkill, execute, the getReserved accessors and Param all share the reserved
 * list, so an execute call acts on whatever the latest checkSkill reserved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// くノ一の探索スキル (フィールドで発動する忍術). checkSkill が発動条件 (タイミング) に合う
	/// スキルを予約し、execute* が予約したスキルを発動して残り回数
	/// (cFieldData.KunoichiSkillCount) を減らす. 効果そのものは cFieldLogic が予約したスキルを読んで掛ける.
	/// </summary>
	public class cFieldKunoichiSkill
	{
		private cKunoichi					m_Kunoichi;
		private cFieldLogic					m_FieldLogic;
		private aFieldController			m_FieldController;
		private bool						m_SkillOff;
		/// <summary>
		/// Skills chosen by the latest checkSkill; initialize, checkSkill and
		/// checkActiveKunoichiSkillQuestStart clear it.
		/// </summary>
		private List<cKunoichiSkillData>	m_Reserved	= new List<cKunoichiSkillData>();
		/// <summary>
		/// Set by execute to the last reserved skill it processed; initialize resets it.
		/// </summary>
		private cKunoichiSkillData			m_LastSkill;

		public cFieldKunoichiSkill( cKunoichi kunoichi )
		{
			m_Kunoichi = kunoichi;
		}

		/// <summary>
		/// クエスト開始時の初期化.
		/// </summary>
		public void initialize()
		{
			m_Reserved.Clear();
			m_LastSkill = null;
		}

		/// <summary>
		/// Read on every access, so counters always come from the game manager's current field
		/// data.
		/// </summary>
		private cGameParamManager ParamManager {
			get { return cGameManager.GetInstance().ParamManager; }
		}

		/// <summary>
		/// Linear search of the field data's per-skill counters; returns null when the field data,
		/// its counter array or a matching entry is missing.
		/// </summary>
		private cKunoichiSkillCount getCount( eKunoichiSkill id )
		{
			cFieldData fieldData = ParamManager.FieldData;
			if ( fieldData == null || fieldData.KunoichiSkillCount == null ) return null;
			foreach ( cKunoichiSkillCount count in fieldData.KunoichiSkillCount ) {
				if ( count != null && count.ID == id ) return count;
			}
			return null;
		}

		/// <summary>
		/// タイミング timing で発動できる探索スキルを予約する. 予約があれば true.
		/// </summary>
		public bool checkSkill( eKunoichiSkillTiming timing, int param )
		{
			// Cleared up front so that a false result leaves nothing reserved from an earlier
			// timing.
			m_Reserved.Clear();
			if ( m_SkillOff || m_Kunoichi == null || m_Kunoichi.Data == null ) return false;
			// Search skills come after the home skills in the slots, so the loop covers indices
			// from HomeSkillMax up to HomeSkillMax + SearchSkillMax - 1.
			int first = cKunoichiData.HomeSkillMax;
			for ( int i = first; i < first + cKunoichiData.SearchSkillMax; i++ ) {
				eKunoichiSkill id = m_Kunoichi.Data.getSkill( i );
				if ( id == eKunoichiSkill.None ) continue;
				cKunoichiSkillData data = ParamManager.getKunoichiSkillData( id );
				if ( data == null || data.Timing != timing ) continue;
				cKunoichiSkillCount count = getCount( id );
				// A skill with no counter entry counts as unlimited and stays eligible; only a
				// counter at zero or below excludes it.
				if ( count != null && count.Count <= 0 ) continue;
				m_Reserved.Add( data );
			}
			return m_Reserved.Count > 0;
		}

		/// <summary>
		/// 予約したスキルを発動する (残り回数を減らす).
		/// </summary>
		private IEnumerator execute()
		{
			foreach ( cKunoichiSkillData data in m_Reserved ) {
				cKunoichiSkillCount count = getCount( data.ID );
				// The Count > 0 guard keeps the counter from going below zero.
				if ( count != null && count.Count > 0 ) {
					count.Count--;
				}
				// Set even when the skill has no counter or its counter was already zero.
				m_LastSkill = data;
			}
			// Yields once, so a caller waiting on this coroutine resumes a frame later.
			yield return null;
		}

		/// <summary>
		/// Every entry point below runs the same execute step on the current reservation; the
		/// timing matters only in the earlier checkSkill call.
		/// </summary>
		public IEnumerator executeKunoichiSkillCutIn()				{ yield return cGameManager.StartCoroutine( execute() ); }
		public IEnumerator executeKunoichiSkillQuestStart()			{ yield return cGameManager.StartCoroutine( execute() ); }
		public IEnumerator executeKunoichiSkillMoveField()			{ yield return cGameManager.StartCoroutine( execute() ); }
		public IEnumerator executeKunoichiSkillMoveIntoTrap()		{ yield return cGameManager.StartCoroutine( execute() ); }
		public IEnumerator executeKunoichiSkillGetMoneyBox()		{ yield return cGameManager.StartCoroutine( execute() ); }
		public IEnumerator executeKunoichiSkillEncountRandomEnemy()	{ yield return cGameManager.StartCoroutine( execute() ); }
		public IEnumerator executeKunoichiSkillEncountSymbolEnemy()	{ yield return cGameManager.StartCoroutine( execute() ); }
		public IEnumerator executeKunoichiSkillPowerSpot( int power ){ yield return cGameManager.StartCoroutine( execute() ); }

		/// <summary>
		/// クエスト開始時のスキルの発動を確定する.
		/// </summary>
		public void checkActiveKunoichiSkillQuestStart()
		{
			m_Reserved.Clear();
		}

		/// <summary>
		/// 歩くたびの継続スキルの更新. デッキの表示を更新すべきなら true.
		/// </summary>
		public bool updateKunoichiSkillMoveField( bool isMultiplay )
		{
			return false;
		}

		public int getReservedSkillCount()
		{
			return m_Reserved.Count;
		}

		public cKunoichiSkillData getReservedSkill( int index )
		{
			// index must be below getReservedSkillCount; List indexing throws otherwise.
			return m_Reserved[index];
		}

		/// <summary>
		/// 敵出現ゲージの増え方の倍率.
		/// </summary>
		public float getEnemyAppearGainRate()
		{
			return 1.0f;
		}

		/// <summary>
		/// 最後に使ったスキルの消費率補正 (敵のレベル倍率).
		/// </summary>
		public float getEnergyDrainRate()
		{
			return 1.0f;
		}

		public int getReduceLifeCost()
		{
			return 0;
		}

		public bool checkAvoidTrap()
		{
			return false;
		}

		public bool checkFirstAttack()
		{
			return false;
		}

		public bool checkPowerSpotRank()
		{
			return false;
		}

		public int getPowerSpotRank()
		{
			return 0;
		}

		/// <summary>
		/// 戦闘で使った忍術の通知.
		/// </summary>
		public void feedbackBattleKunoichiSkill()
		{
		}

		/// <summary>
		/// 予約したスキルの効果値 (百分率, 予約がなければ100).
		/// </summary>
		public int Param {
			// When several skills are reserved, only the first one's value is used.
			get { return ( m_Reserved.Count > 0 ) ? m_Reserved[0].Param : 100; }
		}

		public bool SkillOff {
			get { return m_SkillOff; }
			set { m_SkillOff = value; }
		}

		public cFieldLogic FieldLogic {
			get { return m_FieldLogic; }
			set { m_FieldLogic = value; }
		}

		public aFieldController FieldController {
			get { return m_FieldController; }
			set { m_FieldController = value; }
		}
	}
}
