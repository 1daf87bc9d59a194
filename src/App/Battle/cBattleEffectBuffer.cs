/*
 * Collects battle effect requests (damage numbers, samurai skill cut-ins and status effects) into
 * per-key buffers and plays them later from one coroutine. Callers queue work with the request
 * methods, then start playEffect. playEffect takes the current buffers and swaps in empty ones. It
 * shows every damage number at once, plays cut-ins that have no status entry under their key, and
 * waits for the cut-in UI. It then plays each key's status effects in timed waves and repeats the
 * whole pass if playEffect was called again while running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai.App.Common;


namespace Samurai.App.Battle
{
	/// <summary>Baggle画面でのエフェクト発生</summary>
	///		KEYは複数と連続する系統を散らさないように
	public class cBattleEffectBuffer
	{
		/// <summary>サムライの武将アクションによるダメージ</summary>
		public const string KEY_DAMAGE_SAMURAI				= "DAMAGE_SAMURAI_7777";
		/// <summary>敵の武将アクションによるダメージ</summary>
		public const string KEY_DAMAGE_ENEMY				= "DAMAGE_ENEMY_8888";
		/// <summary>
		/// Requests with the same key share one buffer entry. A cut-in and a status list stored
		/// under the same key are played together, with the cut-in first.
		/// </summary>
		public const string KEY_NO_GENRE					= "NOGENRE_";
		
		/// <summary>武将カットイン</summary>
		public const string KEY_SAMURAI_SKILL				= "SAMURAI_SKILL_";
		public const string KEY_BC_CHECK_STATUS				= "cBattleCalc.checkStatus_4444";
		public const string KEY_BC_REGENERATEEFFECT			= "cBattleCalc.regenerateEffect_1111";
		public const string KEY_BC_FEEDBACKKUNOICHICOMMANDSTATUSBUFFPARTY	= "cBattleCalc.feedbackKunoichiCommandStatusBuffParty_6666";
		public const string KEY_BC_ADDBATTLESTATUSFORSAMURAI				= "cBattleCalc.addBattleStatusForSamurai_5555_";
		public const string KEY_BC_LASTMANSTANDINGDAMAGEOVERRIDE			= "cBattleCalc.lastmanStandingDamageOverride_4444";
		public const string KEY_BCSA_FEEDBACK				= "cBattleCalcSpecialAction.feedback_13333_";
		public const string KEY_BC_FEEDBACKKUNOICHICOMMANDSTATUSBUFFENEMY = "cBattleCalc.feedbackKunoichiCommandStatusBuffEnemy_9999";
		public const string KEY_BC_LASTMANSTANDINGENEMYDAMAGEOVERRIDE = "cBattleCalc.lastmanStandingEnemyDamageOverride_4444";
		public const string KEY_BC_ADDBATTLESTATUSFORENEMY			= "cBattleCalc.addBattleStatusForEnemy_9999";

		/// <summary>特殊アクションによるカットイン(pvp用)</summary>
		public const string KEY_BCPM_SPECIALACTIONFEEDBACK			= "cBattlePvpMain.specialActionFeedback_13333";

		public const string KEY_BMPVP_REQUESTSAMURAISKILLEFFECTPVP	= "RequestSamuraiSkillEffectPvP_";

		/// <summary>UI系が重ならないための待ち時間</summary>
		private const float WAIT_TIME = 0.5f;
		/// <summary>UI系の表示間隔</summary>
		private const float UI_WAIT_TIME = 0.25f;
		/// <summary>ダメージとバフ・デバフの間</summary>
		private const float DAMAGE_WAIT_TIME = 0.8f;
		/// <summary>エフェクト生成位置</summary>
		private const string CenterNodeName = "Bip001 Pelvis";

		/// <summary>
		/// Set for the whole of a playEffect run so that a second concurrent call only raises
		/// m_isWaitPlaying instead of playing the same buffers twice.
		/// </summary>
		private bool m_isPlaying;		// 再生中かどうか
		/// <summary>
		/// Checked at the end of each pass of playEffect; when true the loop runs another pass over
		/// whatever was queued in the meantime.
		/// </summary>
		private bool m_isWaitPlaying;	// 再生中に再生が来た

		/// <summary>
		/// Each value is an ArrayList of cDamageRequest. All three tables are swapped for new ones
		/// at the start of a pass, so requests made during playback go into fresh tables.
		/// </summary>
		private Hashtable m_BufferDamage = new Hashtable();			// ダメージの再生待ち(キー→ダメージ)
		private Hashtable m_BufferSamuraiSkill = new Hashtable();	// 武将スキルの再生待ち(キー→再生)
		private Hashtable m_BufferStatus = new Hashtable();			// 状態の再生待ち(キー→状態)

		private cPrefabControllerBattleUIMain m_UIMain;

		/// <summary>
		/// Its name becomes part of the text keys that Particle and UI look up.
		/// </summary>
		public enum eKind { Hit, Miss, Outside }

		/// <summary>
		/// Chooses which playSkillCutin path is used: the solo team slot lookup or the player/rival
		/// PvP lookup.
		/// </summary>
		public enum eCutinType { Solo, Pvp }

		public cBattleEffectBuffer( cPrefabControllerBattleUIMain uimain )
		{
			m_UIMain = uimain;
		}

		/// <summary>外部から確認して呼び出しを行う用</summary>
		public bool  isPlaying { get { return m_isPlaying; } }

		/// <summary>再生中に再生依頼が来たフラグ</summary>
		public bool  isWaitPlaying { set { m_isWaitPlaying = value; } }

		/// <summary>ダメージの蓄積</summary>
		public void requestDamage( string key, aMbActorControllerCommonBattle actor, eDamageType type, int damage, int level=0 )
		{
			// The first request for a key creates the list; later requests with the same key are
			// appended to it.
			if ( ! m_BufferDamage.ContainsKey( key ) )
				m_BufferDamage[ key ] = new ArrayList();

			ArrayList list = m_BufferDamage[ key ] as ArrayList;
			// A Miss always stores 0 damage, whatever value was passed.
			list.Add( new cDamageRequest( actor, type, type == eDamageType.Miss ? 0 : damage, level ) );
		}

		/// <summary>カットインの蓄積</summary>
		public void requestSamuraiSkillCutin( string key, cSamurai samurai, eSamuraiSkill skill, eCutinType type=eCutinType.Solo )
		{
			// Only the first cut-in for a key is kept; later requests with the same key are
			// ignored until the buffer is swapped out by playEffect.
			if ( ! m_BufferSamuraiSkill.ContainsKey( key ) )
				m_BufferSamuraiSkill[ key ] = new cSamuraiSkillCutinRequest( samurai, skill, type );
		}

		/// <summary>状態の蓄積</summary>
		public void requestStatus( string key, aMbActorControllerCommonBattle actor, cBattleStatus status, eKind kind, int level, bool isenemy = true, string quename = "" )
		{
			// A null actor is dropped with a warning, so no status request ever stores a null
			// actor.
			if ( actor == null )
			{
				Debug.LogWarning( eTTY.Battle, "cBattleEffectBuffer : actor is null" );
				return;
			}
			if ( ! m_BufferStatus.ContainsKey( key ) )
			{
				m_BufferStatus[ key ] = new ArrayList();
				// Logged only when the key's list is first created, not for each added status.
				Debug.Log( eTTY.Battle, string.Format( "request effect({2}):{0} ID={1}", status.Name, status.ID, key ) );
			}

			ArrayList list = m_BufferStatus[ key ] as ArrayList;
			if ( list != null )
			{
				list.Add( new cStatusRequest( actor, status, kind, level, isenemy, quename ) );
			}
		}

		/// <summary>エフェクトの再生</summary>
		public IEnumerator  playEffect()
		{
			// A call made while playback is running ends at once but marks that more work arrived,
			// so the running call does another pass.
			if ( m_isPlaying )
			{	// 呼び出し中に呼び出しが来た場合終了
				Debug.LogInfo( "cancel playEffect" );
				m_isWaitPlaying = true;
				yield break;
			}
			m_isPlaying = true;

			// 再生できるだけ再生
			do
			{
				m_isWaitPlaying = false;

				// キューを引き抜く
				Hashtable BufferDamage = m_BufferDamage;
				Hashtable BufferStatus = m_BufferStatus;
				Hashtable BufferSamuraiSkill = m_BufferSamuraiSkill;
				m_BufferDamage = new Hashtable();
				m_BufferStatus = new Hashtable();
				m_BufferSamuraiSkill = new Hashtable();

				// ダメージのみ再生
				bool displayed_damage = false;
				foreach ( ArrayList damages in BufferDamage.Values )
				{
					if ( damages == null ) continue;

					// ディレイなしで再生していく
					playDamageEffect( damages );
					damages.Clear();
					displayed_damage = true;
				}
				// Cut-ins whose key also has status entries are skipped here and played just
				// before those statuses instead.
				foreach ( object key in BufferSamuraiSkill.Keys )
				{
					if ( BufferStatus.ContainsKey( key ) )
						continue;
					cSamuraiSkillCutinRequest cutin = BufferSamuraiSkill[key] as cSamuraiSkillCutinRequest;
					if ( cutin == null )
						continue;
					yield return cGameManager.StartCoroutine( playSkillCutin( cutin ) );
				}

				// ダメージと状態再生の両方がある場合はディレイをかける
				if ( displayed_damage && BufferStatus.Keys.Count > 0 )
				{
					yield return new WaitForSeconds( DAMAGE_WAIT_TIME );
				}

				// Makes sure any cut-in started above has finished before status effects begin.
				yield return cGameManager.StartCoroutine( m_UIMain.WaitFinishSamuraiCutIn() );

				foreach ( object key in BufferStatus.Keys )
				{
					// 状態系を再生する
					ArrayList states = BufferStatus[ key ] as ArrayList;
					if ( states == null ) continue;
					if ( BufferSamuraiSkill.ContainsKey( key ) )
					{	// 武将カットインが存在するダメージならばそれも再生
						cSamuraiSkillCutinRequest cutin = (cSamuraiSkillCutinRequest)BufferSamuraiSkill[ key ];
						yield return cGameManager.StartCoroutine( playSkillCutin( cutin ) );
					}

					// リストをコピー
					ArrayList copyList = new ArrayList();
					foreach( object o in states ) copyList.Add( o );

					ArrayList postponeList;
					// Each pass plays the requests that do not clash and returns the rest. Every
					// pass accepts at least each actor's first request or drops invalid ones, so
					// the list shrinks and the loop ends. Example: P, P, Q on one actor plays both
					// P requests, waits, then plays Q.
					do
					{
						// ディレイを挟みながら状態の再生
						float wait = playStatusEffect( copyList, out postponeList );
						if ( wait > 0.0f )
						{
							yield return new WaitForSeconds( wait );
						}
						copyList = postponeList;
					}
					while ( postponeList.Count > 0 );
					states.Clear();
				}

				yield return cGameManager.StartCoroutine( m_UIMain.WaitFinishSamuraiCutIn() );

				// キューをクリア
				BufferDamage.Clear();
				BufferStatus.Clear();
				BufferSamuraiSkill.Clear();
			}
			while ( m_isWaitPlaying );

			m_isPlaying = false;
			m_isWaitPlaying = false;
		}

		/// <summary>カットインを再生(単独戦闘用)</summary>
		private IEnumerator playSkillCutinSolo( cSamuraiSkillCutinRequest cutin )
		{
			cSamurai samurai = cutin.m_Samurai;

			int samuraiId = searchSamuraiTeamOrderNumber( samurai );
			Transform parentTransform = m_UIMain.GetSamuraiTeamOrder( samuraiId ).Object.transform;
			cSamuraiSkillData skilldata = cGameManager.GetInstance().ParamManager.getSamuraiSkillData( cutin.m_Skill );

			cGameManager.StartCoroutine( m_UIMain.SamuraiCutIn( samuraiId, samurai, skilldata, parentTransform ) );
			// The cut-in coroutine is started without being awaited; this only polls each frame
			// until isShowCutIn4 is true for the slot, and the full finish is waited for in
			// playEffect.
			do { yield return null; } while ( ! m_UIMain.isShowCutIn4( samuraiId ) );
		}

		/// <summary>カットインを再生(対人戦用)</summary>
		private IEnumerator playSkillCutinPvp( cSamuraiSkillCutinRequest cutin )
		{
			cSamurai samurai = cutin.m_Samurai;

			bool isEnemy = false;
			// The player's deck is searched first; only if the samurai is not there is the rival
			// deck tried, and that case is shown as the enemy side.
			int samuraiId = searchSamuraiTeamOrderNumberPvpPlayer( samurai );
			if( 0 > samuraiId )
			{
				samuraiId = searchSamuraiTeamOrderNumberPvpRival( samurai );
				isEnemy = true;
			}

			// A samurai found in neither deck gets no cut-in.
			if ( 0 > samuraiId )
				yield break;

			cSamuraiSkillData skilldata = cGameManager.GetInstance().ParamManager.getSamuraiSkillData( cutin.m_Skill );

			cGameManager.StartCoroutine( m_UIMain.SamuraiSkillCutInPvp( samuraiId, skilldata, isEnemy, samurai.Element ) );
			// The loop returns once the PvP cut-in reports it is playing, not when it ends.
			do { yield return null; } while ( ! m_UIMain.isPlayingSamuraiSkillCutInPvp() );
		}

		/// <summary>カットインを再生</summary>
		private IEnumerator playSkillCutin( cSamuraiSkillCutinRequest cutin )
		{
			switch( cutin.m_CutinType )
			{
				case eCutinType.Solo:
					yield return cGameManager.StartCoroutine( playSkillCutinSolo( cutin ) );
					break;
				case eCutinType.Pvp:
					yield return cGameManager.StartCoroutine( playSkillCutinPvp( cutin ) );
					break;
			}
		}

		/// <summary>ダメージエフェクトの再生</summary>
		private void  playDamageEffect( ArrayList list )
		{
			// なぜかリストの中にnullが混じっていたので動作できるように対策が必要
			foreach ( cDamageRequest request in list )
			{
				if ( request == null ) continue;
				switch ( request.m_DamageType )
				{
				// Absorption, reflex and cure add an effect on the actor before the damage number;
				// other types only show the number.
				case eDamageType.Absorption:
					request.m_Actor.DisplayAbsorptionEffect();
					break;
				case eDamageType.Reflex:
					request.m_Actor.DisplayReflexEffect();
					break;
				case eDamageType.Cure:
					// The level is formatted with two digits, so level 3 gives "HealLv03".
					request.m_Actor.DisplayOneShotEffect( string.Format( "HealLv{0:00}", request.m_Level ) );
					break;
				}
				GameObject damageAppears = null;
				// If the actor has no Object the anchor stays null and Damage is still called.
				if ( request.m_Actor.Object ) damageAppears = cUtility.SearchObjectFromName( CenterNodeName, request.m_Actor.Object );

				m_UIMain.Damage( damageAppears, request.m_DamageType, request.m_Damage );
			}
		}

		/// <summary>状態エフェクトの再生</summary>
		/// <returns>再生に必要な時間</returns>
		private float  playStatusEffect( ArrayList list, out ArrayList postponeList )
		{
			// Requests for the same actor in one pass may only use that actor's first particle.
			// Any request with a different particle is returned in postponeList for the next pass.
			// The return value is the wait before that next pass: 0.5 seconds plus 0.25 for each
			// extra UI slot on the busiest actor, or 0 if nothing was shown.
			bool	isDisplay = false;		// なんらかの演出表示を行ったか
			Dictionary< aMbActorControllerCommonBattle, int > dispNum = new Dictionary< aMbActorControllerCommonBattle, int >();
			Dictionary< aMbActorControllerCommonBattle, string > endEffectIsNotBuff = new Dictionary< aMbActorControllerCommonBattle, string >();
			postponeList = new ArrayList();

			foreach ( cStatusRequest request in list )
			{
				if ( request == null ) continue;
				// Requests for dead actors and requests without a status are dropped, not
				// postponed.
				if ( request.m_Actor.IsDead ) continue;
				if ( request.m_Status == null ) continue;

				// 以下の表示を行う場合重ならないように調整を行う

				// パーティクルに出現を行わせる
				string particle = request.Particle;

				// パーティクルの処理が重なる場合にバフ・デバフパーティクルの場合には次のときに行う
				if ( endEffectIsNotBuff.ContainsKey( request.m_Actor ) && endEffectIsNotBuff[ request.m_Actor ] != particle )
				{
					postponeList.Add( request );
					continue;
				}
				// The actor's first particle becomes the one later requests in this pass must
				// match.
				endEffectIsNotBuff[ request.m_Actor ] = particle;

				// 最初の処理なので初期化しておく
				if ( ! dispNum.ContainsKey( request.m_Actor ) )
				{
					dispNum[ request.m_Actor ] = 0;
					// The particle plays once per actor per pass; later requests with the same
					// particle only add UI.
					if ( particle != null && particle != string.Empty )
					{
						request.m_Actor.DisplayOneShotEffect( particle );
						isDisplay = true;
					}
				}
				else
				{
					// Counts the later requests for the actor, giving the stagger index of each
					// one's UI: 0, then 1, then 2.
					dispNum[ request.m_Actor ]++;
				}

				// UIは番号ごとに表示 or 消去を行う
				string ui = request.UI;
				if ( ui != null && ui != string.Empty )
				{
					GameObject createAnchor = cUtility.SearchObjectFromName( CenterNodeName, request.m_Actor.Object );
					// The second UI for an actor is delayed 0.25 seconds, the third 0.5, so the
					// labels do not overlap.
					float wait = dispNum[ request.m_Actor ] * UI_WAIT_TIME;
					int ui_id = dispNum[ request.m_Actor ];
					m_UIMain.BattleEffect( createAnchor, request.m_Status, ui, false, wait, ui_id );

					isDisplay = true;
				}

				// サムライ、くのいち口上は固定位置で再生
				string voiceSheet = request.m_Actor.Settings.VoiceSoundQueSheetName;
				// A voice plays only if the actor has a cue sheet and the request has a cue name;
				// the default empty cue name plays nothing.
				if ( voiceSheet != null && voiceSheet != string.Empty )
				{
					string name = request.m_QueName;
					if ( name != null && name != string.Empty )
					{
						// 口上
						Samurai.Sound.cSoundManager.GetInstance().PlayVoice( voiceSheet, name );
						isDisplay = true;
					}
				}
			}

			// 実際に行われたウェイトを調べる
			int maxwait = 0;
			foreach ( int wait in dispNum.Values )
			{
				if ( maxwait < wait ) maxwait = wait;
			}
			// Example: one actor with three accepted requests has dispNum 2, giving 2 × 0.25 =
			// 0.5, so the method returns 0.5 + 0.5 = 1.0 if anything was shown.
			float realwait = maxwait * UI_WAIT_TIME;

			return isDisplay ? WAIT_TIME + realwait : 0.0f;
		}



		/// <summary>サムライの出現場所の番号を返す(0～4)※なければ-1</summary>
		/// <remark>このクラスで使う分にはここでいい</remark>
		public int searchSamuraiTeamOrderNumber( cSamurai samurai )
		{
			// Compares by reference against reserve slots 0 to 4 of the player's deck.
			for ( int j = 0; j < 5; j++ )
			{
				if ( samurai == cGameManager.GetInstance().ParamManager.Player.Deck.getSamuraiOnReserve(j) )
				{
					return j;
				}
			}

			return -1;
		}

		/// <summary>対人サムライの出現場所の番号を返す(0～3)※なければ-1</summary>
		/// <remark>このクラスで使う分にはここでいい</remark>
		public int searchSamuraiTeamOrderNumberPvpPlayer( cSamurai samurai )
		{
			// Returns -1 when the current scene is not a cBattleMain scene controller, as well as
			// when no slot matches.
			cSceneControllerBattleMain sceneController = cGameManager.GetInstance().SceneManager.CurrentSceneController as cSceneControllerBattleMain;
			if( sceneController == null ) return -1;
			// Checks slots 0 to 3 of the PvP player deck, comparing by reference.
			for ( int j = 0; j < 4; j++ )
			{
				if ( samurai == sceneController.PvpMain.PlayerDeck.getSamurai(j) )
				{
					return j;
				}
			}

			return -1;
		}

		/// <summary>対人サムライの出現場所の番号を返す(0～3)※なければ-1</summary>
		/// <remark>このクラスで使う分にはここでいい</remark>
		public int searchSamuraiTeamOrderNumberPvpRival( cSamurai samurai )
		{
			cSceneControllerBattleMain sceneController = cGameManager.GetInstance().SceneManager.CurrentSceneController as cSceneControllerBattleMain;
			if( sceneController == null ) return -1;
			// Same search as the player version, but over the rival deck.
			for ( int j = 0; j < 4; j++ )
			{
				if ( samurai == sceneController.PvpMain.RivalDeck.getSamurai(j) )
				{
					return j;
				}
			}

			return -1;
		}



		#region Structure

		/// <summary>ダメージの方法を蓄積するクラス</summary>
		private class cDamageRequest
		{
			public aMbActorControllerCommonBattle	m_Actor;
			public eDamageType						m_DamageType;
			public int								m_Damage;
			public int								m_Level;

			public cDamageRequest( aMbActorControllerCommonBattle actor, eDamageType type, int damage, int level )
			{
				m_Actor = actor;
				m_DamageType = type;
				m_Damage = damage;
				m_Level = level;
			}
		}

		/// <summary>武将カットインを積むクラス</summary>
		private class cSamuraiSkillCutinRequest
		{
			public cSamurai			m_Samurai;
			public eSamuraiSkill	m_Skill;
			/// <summary>
			/// The default is always replaced by the constructor argument.
			/// </summary>
			public eCutinType		m_CutinType = eCutinType.Solo;

			public cSamuraiSkillCutinRequest( cSamurai samurai, eSamuraiSkill skill, eCutinType type )
			{
				m_Samurai = samurai;
				m_Skill = skill;
				m_CutinType = type;
			}
		}

		/// <summary>状態再生を積むクラス</summary>
		private class cStatusRequest
		{
			public aMbActorControllerCommonBattle	m_Actor;
			public cBattleStatus					m_Status;
			public bool								m_isEnemy;
			public eKind							m_Kind;
			public int								m_Level;
			public string							m_QueName;

			public cStatusRequest( aMbActorControllerCommonBattle actor, cBattleStatus status, eKind kind, int level, bool isenemy, string quename )
			{
				m_Actor = actor;
				m_Status = status;
				m_isEnemy = isenemy;
				m_Kind = kind;
				m_Level = level;
				m_QueName = quename;
			}

			/// <summary>パーティクル名の取得</summary>
			public string Particle
			{
				get
				{
					// The key joins the kind name with a three-digit status ID: Hit with ID 12
					// gives "BattleStatusParticleHit012". For HpRegenerate only, the text found is
					// used as a format string and the request level is filled into it.
					string format = Text.Get( string.Format( "BattleStatusParticle{0}{1:D3}", m_Kind.ToString(), (int)m_Status.ID ) );
					if ( m_Status.ID == eBattleStatus.HpRegenerate  )
					{
						format = string.Format( format, m_Level );
					}
					return format;
				}
			}

			/// <summary>テキスト名の取得</summary>
			public string UI
			{
				// Uses the same key scheme as Particle with the "BattleStatusUI" prefix. An empty
				// result means no UI is shown for this request.
				get { return Text.Get( string.Format( "BattleStatusUI{0}{1:D3}", m_Kind.ToString(), (int)m_Status.ID ) ); }
			}
		
		}
		#endregion
	}
}
