/*
 * Holds the four samurai of one side of a player-versus-player battle in a fixed array, where a
 * null slot is an empty place. initializeParam prepares them at the start of a battle; during the
 * battle the status, MP and HP members act directly on the samurai objects, so the deck keeps no
 * counters of its own. Every loop skips empty slots, and the HP and check members also skip dead
 * samurai, while getNumberOfSamurai counts the dead as well.
 */
using System.Collections.Generic;
using Samurai.App.Battle;

namespace Samurai.App.Common
{
	/// <summary>
	/// 対戦 (PvP) のデッキ. サムライ SAMURAI_MAX 人で、予備枠とくノ一はない.
	/// 戦闘計算 (cBattleCalcPvp) が読み書きするサムライの状態を持つ.
	/// </summary>
	public class cPvpDeck
	{
		public const int SAMURAI_MAX = 4;

		/// <summary>
		/// Slot 0 is the leader. Samurai returns this array itself, so a caller can change slots
		/// directly, without the range check that setSamurai applies.
		/// </summary>
		private cSamurai[] m_Samurai = new cSamurai[SAMURAI_MAX];

		public cPvpDeck()
		{
		}

		public cSamurai[] Samurai {
			get { return m_Samurai; }
		}

		public void setSamurai( int index, cSamurai samurai )
		{
			// An index outside 0..3 is ignored without any error.
			if ( index < 0 || index >= SAMURAI_MAX ) return;
			m_Samurai[index] = samurai;
		}

		public cSamurai getSamurai( int index )
		{
			if ( index < 0 || index >= SAMURAI_MAX ) return null;
			return m_Samurai[index];
		}

		/// <summary>
		/// 先頭がリーダー.
		/// </summary>
		public cSamurai getLeaderSamurai()
		{
			// Returns slot 0 as it is, which is null if no leader has been set.
			return m_Samurai[0];
		}

		/// <summary>
		/// 戦闘開始時のパラメーター初期化.
		/// </summary>
		public void initializeParam()
		{
			for ( int i = 0; i < SAMURAI_MAX; i++ ) {
				if ( m_Samurai[i] != null ) {
					m_Samurai[i].initializeParam( false );
				}
			}
		}

		/// <summary>
		/// 1回だけ効くステータスを全員から消す.
		/// </summary>
		public void clearAllOneShotBattleStatus()
		{
			for ( int i = 0; i < SAMURAI_MAX; i++ ) {
				if ( m_Samurai[i] != null ) {
					m_Samurai[i].clearOneShotBattleStatus();
				}
			}
		}

		/// <summary>
		/// 効果の切れるタイミング timing のステータスを全員更新する.
		/// </summary>
		public void UpdateBattleStatusAll( eTimingSkillEffectEnd timing, cBattleActor actor )
		{
			for ( int i = 0; i < SAMURAI_MAX; i++ ) {
				if ( m_Samurai[i] != null ) {
					m_Samurai[i].UpdateBattleStatus( timing, actor );
				}
			}
		}

		/// <summary>
		/// 生きている全員のチャクラを回復.
		/// </summary>
		public void addMp( int num )
		{
			for ( int i = 0; i < SAMURAI_MAX; i++ ) {
				// Each slot goes through the private overload, so empty and dead samurai gain
				// nothing; num is added to MP as given.
				addMp( m_Samurai[i], num );
			}
		}

		private void addMp( cSamurai samurai, int num )
		{
			if ( samurai == null || samurai.IsDead ) return;
			samurai.MP += num;
		}

		/// <summary>
		/// 攻撃した者のチャクラを攻撃の結果 (クリティカル、弱点、通常) に応じて回復する.
		/// </summary>
		public void addMpByAction( int actorIndex, bool isWeak, bool isCritical, eCommandAction action )
		{
			cBattleConstantsData bcData = cGameManager.GetInstance().ParamManager.BattleConstantsData;
			// An actorIndex outside 0..3 gives null here, and addMp then does nothing.
			cSamurai samurai = getSamurai( actorIndex );
			// Critical takes precedence over weak: an attack that is both critical and on a
			// weakness adds only MPRecoveryByAttackCriticalPvP.
			if ( isCritical ) {
				addMp( samurai, bcData.MPRecoveryByAttackCriticalPvP );
			}
			else if ( isWeak ) {
				addMp( samurai, bcData.MPRecoveryByAttackWeakPvP );
			}
			else {
				addMp( samurai, bcData.MPRecoveryByAttackNormalPvP );
			}
		}

		/// <summary>
		/// 生きているサムライの数.
		/// </summary>
		public int getNumberOfExistSamurai()
		{
			int alive = 0;
			for ( int i = 0; i < SAMURAI_MAX; i++ ) {
				if ( m_Samurai[i] != null && !m_Samurai[i].IsDead ) alive++;
			}
			return alive;
		}

		/// <summary>
		/// いるサムライの数 (死んでいるのも含む).
		/// </summary>
		public int getNumberOfSamurai()
		{
			int count = 0;
			for ( int i = 0; i < SAMURAI_MAX; i++ ) {
				if ( m_Samurai[i] != null ) count++;
			}
			return count;
		}

		public int getTotalHpOfExistSamurai()
		{
			int total = 0;
			for ( int i = 0; i < SAMURAI_MAX; i++ ) {
				// Only living samurai add their current HP; dead ones and empty slots contribute
				// nothing.
				if ( m_Samurai[i] != null && !m_Samurai[i].IsDead ) total += m_Samurai[i].HP;
			}
			return total;
		}

		/// <summary>
		/// 生きているサムライのHPの合計の割合 (0..1). 誰も生きていなければ0.
		/// </summary>
		public float getTotalHpRateOfExistSamurai()
		{
			int hp = 0;
			int hpMax = 0;
			for ( int i = 0; i < SAMURAI_MAX; i++ ) {
				cSamurai s = m_Samurai[i];
				if ( s == null || s.IsDead ) continue;
				hp += s.HP;
				hpMax += s.HPMax;
			}
			// Both sums cover only living samurai: HP 300/400 and 100/600 give 400/1000 = 0.4.
			// With no one alive hpMax is 0 and 0 is returned.
			return ( hpMax > 0 ) ? (float)hp / (float)hpMax : 0.0f;
		}

		public bool checkExistUnderHalfHPSamurai()
		{
			for ( int i = 0; i < SAMURAI_MAX; i++ ) {
				cSamurai s = m_Samurai[i];
				// Unlike the rate methods, this tests each samurai's own HP rate: 100/600 counts
				// as under half even when the team total is above it.
				if ( s != null && !s.IsDead && s.getHPRate() < 0.5f ) return true;
			}
			return false;
		}

		/// <summary>
		/// 生きているサムライのHPの合計の割合が rate 未満か.
		/// </summary>
		public bool checkUnderHPRate( float rate )
		{
			int hp = 0;
			int hpMax = 0;
			for ( int i = 0; i < SAMURAI_MAX; i++ ) {
				cSamurai s = m_Samurai[i];
				if ( s == null || s.IsDead ) continue;
				hp += s.HP;
				hpMax += s.HPMax;
			}
			return ( (float)hp / (float)hpMax ) < rate;
		}

		public bool checkUniqueSamurai( int uniqueId )
		{
			for ( int i = 0; i < SAMURAI_MAX; i++ ) {
				cSamurai s = m_Samurai[i];
				// The integer is cast to eSamurai before the comparison, so it must hold one of
				// that enum's values to match.
				if ( s != null && !s.IsDead && s.UniqueId == (eSamurai)uniqueId ) return true;
			}
			return false;
		}

		public bool checkElementSamurai( eElement element )
		{
			for ( int i = 0; i < SAMURAI_MAX; i++ ) {
				cSamurai s = m_Samurai[i];
				if ( s != null && !s.IsDead && s.Element == element ) return true;
			}
			return false;
		}

		public bool checkWeaponTypeSamurai( eWeaponType weaponType )
		{
			for ( int i = 0; i < SAMURAI_MAX; i++ ) {
				cSamurai s = m_Samurai[i];
				if ( s != null && !s.IsDead && s.WeaponType == weaponType ) return true;
			}
			return false;
		}
	}
}
