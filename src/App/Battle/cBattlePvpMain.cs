using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.App.Pvp;

namespace Samurai.App.Battle
{
	/// <summary>
	/// PvPバトルのメインとなる処理を行うクラス
	/// バトルのシーケンスも担当
	/// </summary>
	public class cBattlePvpMain
	{
		#region Field

		private cPvPData m_PvpData			= null;		// PvPに必要なバトル情報
		private cPvpDeck m_PlayerDeck		= null;		// プレイヤーのデッキ
		private cPvpDeck m_RivalDeck		= null;		// 対戦相手のデッキ
		private cPvpDstInfo m_DstInfo		= null;		// PvPのDstInfo
		private cPvpActionQueue m_Queue		= null;		// 現在の行動キュー
		private cPrefabControllerBattleUIMain m_UIMain = null;	// バトルメインUI

		private int m_Step					= 0;        // DstInfoからの取得インデックス

		private System.Collections.ArrayList m_InterruptResetRequestPlayer = new System.Collections.ArrayList(); // プレイヤー割込みリセットリクエスト
		private System.Collections.ArrayList m_InterruptResetRequestRival = new System.Collections.ArrayList(); // 対戦相手割込みリセットリクエスト

		#endregion

		/// <summary>
		/// 陣営の戦闘者 (演出の読み込みがその侍を見る).
		/// </summary>
		public class cTeamBattler
		{
			public class cBattlerStatus
			{
				public cSamurai samurai;
			}

			private cBattlerStatus m_Status = new cBattlerStatus();

			public cTeamBattler( cSamurai samurai )
			{
				m_Status.samurai = samurai;
			}

			public cBattlerStatus Status { get { return m_Status; } }
		}

		#region Contstructor

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cBattlePvpMain( cPvPData pvpData )
		{
			// 情報をセット
			this.SetPvpDataForSequence( pvpData );

			m_Step			= 0;
		}
		#endregion

		#region Property
		public cGameParamManager ParamManager
		{
			get
			{
				return cGameManager.GetInstance().ParamManager;
			}
		}

		public cBattleConstantsData BC
		{
			get
			{
				return this.ParamManager.BattleConstantsData;
			}
		}

		public cPvPData PvpData		{ get { return m_PvpData; } }		// PvPに必要なバトル情報
		public cPvpDeck PlayerDeck	{ get { return m_PlayerDeck; } }	// プレイヤーのデッキ
		public cPvpDeck RivalDeck	{ get { return m_RivalDeck; } }		// 対戦相手のデッキ
		public cPvpDstInfo DstInfo	{ get { return m_DstInfo; } }		// PvPのDstInfo

		public cPvpActionQueue Queue { get { return m_Queue; } }		// 現在の行動キュー

		/// <summary>
		/// 自分側リーダーの必殺技(特殊技5)の演出名. 無ければ空.
		/// </summary>
		public string MySpecialAttackDemoName { get { return getSpecialAttackDemoName( m_PlayerDeck, true ); } }

		/// <summary>
		/// 相手側リーダーの必殺技(特殊技5)の演出名. 無ければ空.
		/// </summary>
		public string EnemySpecialAttackDemoName { get { return getSpecialAttackDemoName( m_RivalDeck, false ); } }

		public cPrefabControllerBattleUIMain UIMain {
			get {
				return m_UIMain;
			}
			set {
				m_UIMain = value;
			}
		}

		#endregion

		#region Public Method

		/// <summary>
		/// 行動キューを取得し先頭から削除
		/// </summary>
		/// <returns>先頭から取り出した行動キュー</returns>
		/// <summary>
		/// 陣営の index 番目の戦闘者. 侍のいない枠は侍が null. option はPvPのデッキでは使わない.
		/// </summary>
		public cTeamBattler getTeamBattlerObject( eActorSide side, int index, int option )
		{
			cPvpDeck deck = ( side == eActorSide.Player ) ? m_PlayerDeck : m_RivalDeck;
			return new cTeamBattler( ( deck != null ) ? deck.getSamurai( index ) : null );
		}

		private string getSpecialAttackDemoName( cPvpDeck deck, bool player )
		{
			cSamurai leader = ( deck != null ) ? deck.getLeaderSamurai() : null;
			if( leader == null ) return string.Empty;

			eCommandAction ca = leader.getCommandAction( cSamurai.Special5, false );
			if( ca == eCommandAction.None ) return string.Empty;

			return player ? leader.getCommandDemoNamePvpPlayer( ca ) : leader.getCommandDemoNamePvpRival( ca );
		}

		public cPvpActionQueue Dequeue()
		{
			if( m_DstInfo == null )
			{
				return null;
			}

			cPvpActionQueue queue = m_DstInfo.GetQueue( m_Step );
			if( queue == null )
			{
				return null;
			}

			m_Queue = queue;
			m_Step ++;

			return queue;
		}

		// キューから行動処理に必要な情報をセット
		public void SetParamFromQueue( cBattleCalc battleCalc )
		{
			if( m_Queue == null )
			{
				return;
			}
			if( battleCalc == null )
			{
				return;
			}
			battleCalc.resetActionParam(false);
			battleCalc.ActorSide	= m_Queue.ActorSide;
			battleCalc.ActorIndex	= m_Queue.ActorIndex;
			battleCalc.TargetIndex	= m_Queue.TargetIndex;


			cSamurai actor;
			if( m_Queue.Stunned == false )
			{
				if( m_Queue.ActorSide == eActorSide.Player )
				{
					actor = m_PlayerDeck.getSamurai(m_Queue.ActorIndex);
					battleCalc.BattleDemo.resetStunSamurai(m_Queue.ActorIndex);
					battleCalc.BattleDemo.resetDownSamurai(m_Queue.ActorIndex);
					m_InterruptResetRequestPlayer.Add( m_Queue.ActorIndex );
				}else
				{
					actor = m_RivalDeck.getSamurai(m_Queue.ActorIndex);
					battleCalc.BattleDemo.resetStunRivalSamurai(m_Queue.ActorIndex);
					battleCalc.BattleDemo.resetDownRivalSamurai(m_Queue.ActorIndex);
					m_InterruptResetRequestRival.Add( m_Queue.ActorIndex );
				}

				// 割込み結果と割込み状態をクリア
				actor.Down		= false;
				actor.Interrupt = null;
			}

			// 一旦割込みをリセット
			resetSamuraiInterruptAll( battleCalc.BattleDemo );

			// 行動データの取得
			cCommandActionData actionData = this.ParamManager.getCommandActionData( m_Queue.CommandAction );
			battleCalc.CommandActionData = actionData;

			// サムライスキル情報展開
			FeedbackSamuraiSkillActor();
			FeedbackSamuraiSkillTarget();
			FeedbackSamuraiSkillSupport();

			// アクション判定情報をセット
			for( int i = 0; i < 4; i ++ )
			{
				cSamuraiActionCondition cond = m_Queue.PlayerCondition[i];

				if( m_Queue.TargetSide == eActorSide.Enemy )
				{
					cond = m_Queue.RivalCondition[i];
				}

				if( cond == null )
				{
					continue;
				}

				battleCalc.Hit[i]				= cond.Hit;
				battleCalc.Damage[i]			= cond.Damage;
				battleCalc.Critical[i]			= cond.Critical;
				battleCalc.ElementCritical[i]	= cond.ElementCritical;
				battleCalc.Down[i]				= cond.Down;
				battleCalc.Stun[i]				= cond.Stun;

				battleCalc.AbsorptionRate[i]	= cond.AbsorptionRate;
				battleCalc.Absorption[i]		= cond.Absorption;

				battleCalc.ReflexRate[i]		= cond.ReflexRate;
			}

			// 割り込みデータ情報をセット
			if( m_Queue.Counter == true )
			{
				cSamuraiActionCondition cond = m_Queue.ActorCondition;

				battleCalc.InterruptDamage			= cond.Damage;
				battleCalc.InterruptElementCritical = cond.ElementCritical;

				if( m_Queue.TargetSide == eActorSide.Player )
				{
					battleCalc.BattleDemo.setSamuraiInterrupt( m_Queue.TargetIndex );
				}else
				{
					battleCalc.BattleDemo.setRivalSamuraiInterrupt( m_Queue.TargetIndex );
				}
			}

		}

		// 現在のアクションを発動させる
		public void actionFeedback( cBattleDemo demo, cBattleEffectBuffer effectBuffer )
		{
			// エフェクトレベルを取得
			int effectLevel = cBattleCalcCommon.getEffectLevelFromCommand( m_Queue.CommandAction );
			cSamurai actor;
			if( m_Queue.ActorSide == eActorSide.Player )
			{
				actor = m_PlayerDeck.getSamurai(m_Queue.ActorIndex);
			}else
			{
				actor = m_RivalDeck.getSamurai(m_Queue.ActorIndex);
			}

			// アクションデータを取得
			cCommandActionData actionData = this.ParamManager.getCommandActionData( m_Queue.CommandAction );

			// 行動したサムライのMP消費処理
			ConsumeCommandCost( actor, m_Queue.CommandAction );

			// 割り込みコマンドであれば何もせず戻る
			if( actionData.isCounterCommand == true )
			{
				actor.Interrupt = actionData;

				// オーダーアイテムの更新
				if( m_UIMain != null )
				{
					m_UIMain.updateOrderItemPvp();
				}
				return;
			}

			if( m_Queue.Counter == true )
			{
				if( m_Queue.ActorSide == eActorSide.Player )
				{
					if(actionFeedbackPlayerSamurai( m_Queue.ActorIndex, m_PlayerDeck.getSamurai(m_Queue.ActorIndex), m_Queue.ActorCondition, effectLevel, demo, effectBuffer ))
					{
						// リアクションダウン
					}
				}else
				{
					if(actionFeedbackRivalSamurai( m_Queue.ActorIndex, m_RivalDeck.getSamurai(m_Queue.ActorIndex), m_Queue.ActorCondition, effectLevel, demo, effectBuffer ))
					{
						// リアクションダウン
					}
				}

				// 割込み状態をクリア
				if( m_Queue.TargetSide == eActorSide.Player )
				{
					m_InterruptResetRequestPlayer.Add( m_Queue.TargetIndex );
				}else
				{
					m_InterruptResetRequestRival.Add( m_Queue.TargetIndex );
				}
			}

			// プレイヤー
			for( int i = 0; i < 4; i ++ )
			{
				if( m_Queue.TargetSide == eActorSide.Player )
				{
					if(actionFeedbackPlayerSamurai( i, m_PlayerDeck.getSamurai(i), m_Queue.PlayerCondition[i], effectLevel, demo, effectBuffer ))
					{
						// リアクションダウン
					}
				}else
				{
					if(actionFeedbackRivalSamurai( i, m_RivalDeck.getSamurai(i), m_Queue.RivalCondition[i], effectLevel, demo, effectBuffer ))
					{
						// リアクションダウン
					}
				}
			}

			// 特殊アクションのフィードバック
			specialActionFeedback( demo, effectBuffer );

			// オーダーアイテムの更新
			if( m_UIMain != null )
			{
				m_UIMain.updateOrderItemPvp();
			}

			// ステータス異常効果終了
			actor.UpdateBattleStatus( eTimingSkillEffectEnd.EndAction, actor );
		}

		/// <summary>
		/// 毒ダメージ表示およびダメージ実行
		/// </summary>
		public bool updatePoisonDamage( cBattleCalc battleCalc )
		{
			if( m_Queue == null )
			{
				return false;
			}

			cSamuraiActionCondition cond = m_Queue.ActorCondition;

			if( cond == null )
			{
				return false;
			}

			if( cond.PoisonDamage <= 0 )
			{
				return false;
			}

			bool playerFlag = (m_Queue.ActorSide == eActorSide.Player);

			battleCalc.showPoisonDamagePvpSamurai( cond.PoisonDamage, m_Queue.ActorIndex, playerFlag );

			if( playerFlag == true )
			{
				m_PlayerDeck.getSamurai(m_Queue.ActorIndex).HP = cond.AfterHP;
			}else
			{
				m_RivalDeck.getSamurai(m_Queue.ActorIndex).HP = cond.AfterHP;
			}

			return true;
		}


		/// <summary>
		/// 虚弱ダメージ表示およびダメージ実行
		/// </summary>
		public bool updateDebilityDamage( cBattleCalc battleCalc )
		{
			if( m_Queue == null )
			{
				return false;
			}

			cSamuraiActionCondition cond = m_Queue.ActorCondition;

			if( cond == null )
			{
				return false;
			}

			if( cond.DebilityDamage <= 0 )
			{
				return false;
			}

			bool playerFlag = (m_Queue.ActorSide == eActorSide.Player);

			battleCalc.calcAndShowDebilityDamagePvpSamurai( cond.DebilityDamage, m_Queue.ActorIndex, playerFlag );

			if( playerFlag == true )
			{
				m_PlayerDeck.getSamurai(m_Queue.ActorIndex).MP -= cond.DebilityDamage;
			}else
			{
				m_RivalDeck.getSamurai(m_Queue.ActorIndex).MP -= cond.DebilityDamage;
			}

			return true;
		}


		/// <summary>
		/// ターン終了で消えるステータスを削除
		/// </summary>
		public void ClearOneShotStatus()
		{
			m_PlayerDeck.clearAllOneShotBattleStatus();

			m_RivalDeck.clearAllOneShotBattleStatus();
		}

		/// <summary>
		/// 行動サムライのステータスを更新
		/// </summary>
		public void UpdateActorStatus()
		{
			cSamurai actor = null;
			
			if( m_Queue.ActorSide == eActorSide.Player )
			{
				actor = m_PlayerDeck.getSamurai(m_Queue.ActorIndex);
			}else
			{
				actor = m_RivalDeck.getSamurai(m_Queue.ActorIndex);
			}

			if( actor == null )
			{
				return;
			}

			if( actor.IsDead == true )
			{
				return;
			}

			actor.UpdateBattleStatus();
			actor.UpdateBattleStatus( eTimingSkillEffectEnd.EndActorTurn, actor );
			
			actor.UpdateBattleStatusPoison();
			
			actor.UpdateBattleStatusDebility();

			UpdateBattleStatusAll( eTimingSkillEffectEnd.EndEffectSamuraiTurn, actor );

			int index = -1;

			if( m_Queue.ActorSide == eActorSide.Player )
			{
				index = m_Queue.ActorIndex;
			}else
			{
				index = m_Queue.ActorIndex + 4;
			}

			m_UIMain.ShadeOrderItemPvp( index );
		}

		public void AddMpByAction()
		{
			cPvpActionQueue queue = m_Queue;
			cPvpDeck deck = null;
			if( queue == null )
			{
				return;
			}
			if( queue.ActorSide == eActorSide.Player )
			{
				deck = m_PlayerDeck;
			}else
			{
				deck = m_RivalDeck;
			}

			cSamurai actor = deck.getSamurai(queue.ActorIndex);

			if( actor == null )
			{
				return;
			}

			if( actor.IsDead == true )
			{
				return;
			}
			 
			// 通常攻撃のみ発動
			if( actor.getCommandActionIndex( queue.CommandAction ) != 1 )
			{
				return;
			}

			cSamuraiActionCondition target;
			if( queue.TargetSide == eActorSide.Player )
			{
				target = queue.PlayerCondition[queue.TargetIndex];
			}else
			{
				target = queue.RivalCondition[queue.TargetIndex];
			}


			if( target == null )
			{
				return;
			}

			deck.addMpByAction( queue.ActorIndex, target.ElementCritical, target.Critical, queue.CommandAction );

			// オーダーアイテムの更新
			if( m_UIMain != null )
			{
				m_UIMain.updateOrderItemPvp();
			}
		}


		/// <summary>
		/// サムライスキルの効果を全キャラに適応
		/// </summary>
		public void FeedbackSamuraiSkillAllActor()
		{
			if( m_Queue == null )	return;

			for( int i = 0; i < 8; i ++ )
			{
				cSamurai samurai; 
				cPvpDeck deck;
				cSamuraiActionCondition cond;
				if( i < 4 )
				{
					deck		= m_PlayerDeck;
					samurai		= deck.getSamurai( i );
					cond		= m_Queue.PlayerCondition[i];
				}else
				{
					deck		= m_RivalDeck;
					samurai		= deck.getSamurai( i - 4 );
					cond = m_Queue.RivalCondition[i-4];
				}

				if( samurai == null )	continue;
				if( cond == null )		continue;

				// スキルリストを取得
				foreach( eSamuraiSkill skill in cond.SamuraiSkillList )
				{
					if( skill == eSamuraiSkill.No_0000 )	continue;

					cSamuraiSkillData data = this.ParamManager.getSamuraiSkillData( skill );

					if( data == null )	continue;


					FeedbackSamuraiSkill( data, samurai, deck, samurai, deck );
				}
			}
		}



		/// <summary>
		/// ターン開始時のフィードバック
		/// ※クリアする場合ここのフィードバックが最後になるようにしておく
		/// </summary>
		public void FeedbackSamuraiSkillStartTurn()
		{
			FeedbackSamuraiSkillAllActor();
		}

		/// <summary>
		/// タイムオーバーの判定。
		/// true表示は対戦が続くだけでこの後終了判定があるわけではない。
		/// </summary>
		public bool checkTimeOver()
		{
			// プレイヤーが全滅しているかのチェック
			if( m_PlayerDeck.getNumberOfExistSamurai() == 0 )
			{
				return false;
			}
			
			// 相手の全滅チェック
			if( m_RivalDeck.getNumberOfExistSamurai() == 0 )
			{
				return false;
			}

			return true;
		}


		#endregion

		/// <summary>
		/// シーケンスで必要になる情報をセットします
		/// </summary>
		/// <param name="pvpData"></param>
		private void SetPvpDataForSequence( cPvPData pvpData )
		{
			if( pvpData == null ||
				pvpData.SrcInfo == null ||
				pvpData.SrcInfo.Samurai[0] == null ||
				pvpData.SrcInfo.Rival[0] == null )
			{
				return;
			}

			m_PvpData = pvpData;

			// SrcInfoからPlayerDeck RivalDeckに情報をセットする。			
			cPvpSrcInfo srcInfo = pvpData.SrcInfo;

			if( srcInfo != null )
			{
				m_PlayerDeck = new cPvpDeck();
				m_RivalDeck = new cPvpDeck();

				for( int i = 0; i < 4; ++i )
				{
					m_PlayerDeck.setSamurai( i, srcInfo.Samurai[i] );
					m_RivalDeck.setSamurai( i, srcInfo.Rival[i] );
				}
			}

			m_DstInfo		= pvpData.DstInfo;
		}




		/// <summary>
		/// 対象が１体の場合のアクション処理
		/// </summary>
		private bool actionFeedbackSamurai( int index, cSamurai samurai, cSamuraiActionCondition condition, cBattleDemo demo, cBattleEffectBuffer buffer, int effectLevel, bool playerSide )
		{
			if( condition == null )
			{
				return false;
			}

			// アクションデータを取得
			cCommandActionData actionData = this.ParamManager.getCommandActionData( m_Queue.CommandAction );

			bool guardClear = false;
			
			cSamurai actor;
			if( m_Queue.ActorSide == eActorSide.Player )
			{
				actor = m_PlayerDeck.getSamurai(m_Queue.ActorIndex);
			}else
			{
				actor = m_RivalDeck.getSamurai(m_Queue.ActorIndex);
			}
			
			// ステータスが通常攻撃ではない場合はステータスアクションを行う、
			// 状態異常、全員に対するステータスも
			if( actionData.AddStatus != eBattleStatus.No_0000 )
			{
				cBattleStatus addStatus = cBattleCalcCommon.createBattleStatus( m_Queue.CommandAction );

				// プレイヤーに対してステータス変化、あわせてガードクリア
				if( addStatus.isNegativeStatus() == true )
				{
					guardClear = true;
					clearGuard( demo, index, samurai, playerSide );
				}

				if( condition.SupportHit == true )
				{
					// 使用したサムライがサポートスキルなら自分がヒットしていても追加しない
					if( samurai == actor )
					{
						addStatus.Activated = true;
					}else
					{
						addStatus.Activated = false;
					}
					cBattleCalcCommon.AddBattleStatus( samurai, addStatus );
					
					addBattleStatusEffectHit( demo, buffer, index, addStatus, effectLevel, playerSide );
				}else
				{
					// ミスした場合も表示は行う
					addBattleStatusEffectMiss( demo, buffer, index, addStatus, effectLevel, playerSide );
				}
			}
			
			
			// 武器の効果
			cBattleStatus weaponStatus		= cBattleCalcCommon.createBattleStatusFromWeapon( actor );
			if( weaponStatus != null )
			{
				if( weaponStatus.isNegativeStatus() == true )
				{
					guardClear = true;
					clearGuard( demo, index, samurai, playerSide );
				}
			}
			
			if( condition.WeaponSupportHit == true )
			{
				cBattleStatus addStatus = cBattleCalcCommon.createBattleStatusFromWeapon( actor );
				
				cBattleCalcCommon.AddBattleStatus( samurai, addStatus );
				
				addBattleStatusEffectHit( demo, buffer, index, addStatus, effectLevel, playerSide );
			}

			// スキル　逃走
			if( m_Queue.CommandAction == eCommandAction.No760 )
			{
				actor.Getaway = true;
					if( m_Queue.ActorSide == eActorSide.Player )
					{
					    demo.Samurai[ index ].SetDead( true, 0.5f );
					}else
					{
						demo.RivalSamurai[ index ].SetDead( true, 0.5f );
					}

					if( m_UIMain != null )
					{
						m_UIMain.ShowMessage( string.Format(Text.Get( "BattleMainFearGetaway" ),actor.Name) );
					}

				
				// ダメージ計算等は行わない
				return false;
			}
			
			// スキル　気迫のこだま
			if( m_Queue.CommandAction == eCommandAction.No753 )
			{
				cBattleStatus addStatus = new cBattleStatus( eBattleStatus.Incapacitate );		// 行動不能
				addBattleStatusEffectHit( demo, buffer, index, addStatus, 0,  playerSide );
				
				// ダメージ計算等は行わない
				return false;
			}
			
			// スキル　空虚
			if( m_Queue.CommandAction == eCommandAction.No752 )
			{
				cBattleStatus addStatus = new cBattleStatus( eBattleStatus.Confuse );		// 混乱
				addBattleStatusEffectHit( demo, buffer, index, addStatus, 0,  playerSide );
				
				// ダメージ計算等は行わない
				return false;
			}
			
			// スキル　恐怖の呼び声
			if( m_Queue.CommandAction == eCommandAction.No761 )
			{
				cBattleStatus addStatus = new cBattleStatus( eBattleStatus.Fear );		// 怖い
				addBattleStatusEffectHit( demo, buffer, index, addStatus, 0,  playerSide );
				
				// 対象が行動不能状態になるメッセージを流す
				if( m_UIMain != null )
				{
					m_UIMain.ShowMessage( string.Format( Text.Get( "BattleMainFearIncapacitate" ), actor.Name ) );
				}
				
				// ダメージ計算等は行わない
				return false;
			}
			
			// サポートスキル以外の場合はダメージ処理
			if( cBattleCalcCommon.checkSupportAction( actionData ) == false )
			{
				if( condition.Hit == true )
				{
					// 攻撃したものがサポート以外であれば対象のガードを解除
					if( samurai != actor )
					{
						clearGuard( demo, index, samurai, playerSide );
					}
					
					samurai.HP = condition.AfterHP;
					
					// 癒しの風
					if( condition.Heal > 0 )
					{
						addHealEffect( demo, buffer, index, condition.Heal, effectLevel, playerSide );
					}else
					{
						// ダメージ表示変更。
						if( condition.Critical == true )
						{
							addDamageEffect( demo, buffer, index, condition.Damage, eDamageType.Critical, playerSide );
						}else if( condition.ElementCritical == true )
						{
							addDamageEffect( demo, buffer, index, condition.Damage, eDamageType.Weak, playerSide );
						}else
						{
							addDamageEffect( demo, buffer, index, condition.Damage, eDamageType.Normal, playerSide );
						}
						
					}
					
					// 死亡した場合は逃げるモーション
					if( samurai.IsDead == true )
					{
						// 死亡した場合はステータスクリア、表示上の問題で
						samurai.clearStatus( true );

						if( playerSide == true )
						{
							if( samurai.Down == true )
							{
								demo.resetDownSamurai( index );
							}
							if( samurai.Stun == true )
							{
								demo.resetStunSamurai( index );
							}
						    demo.Samurai[ index ].SetDead( false , 0.5f );
						}else
						{
							if( samurai.Down == true )
							{
								demo.resetDownRivalSamurai( index );
							}
							if( samurai.Stun == true )
							{
								demo.resetStunRivalSamurai( index );
							}
							demo.RivalSamurai[ index ].SetDead( false , 0.5f );
						}
					}
					
					// 相手が怯み
					if( condition.Down == true )
					{
						samurai.Down = true;
						
						addDamageEffect( demo, buffer, index, condition.Damage, eDamageType.Down, playerSide );
						
						if( playerSide == true )
						{
							demo.DownSamurai( index );
						}else
						{
							demo.DownRivalSamurai( index );
						}
					}
					
					// 相手がスタン
					if( condition.Stun == true )
					{
						samurai.Stun = true;
						
						addDamageEffect( demo, buffer, index, condition.Damage, eDamageType.Stun, playerSide );
						
						if( playerSide == true )
						{
							demo.StunSamurai( index );
						}else
						{
							demo.StunRivalSamurai( index );
						}
					}
					
					// ダウンを回避するためにアイコンを表示
					if( samurai.checkBattleStatusAvoidDown() == true )
					{
						addDamageEffect( demo, buffer, index, condition.Damage, eDamageType.DownCancel, playerSide );
					}
					
					// ガード解除後、通常待機モーションへ移行
					clearGuard( demo, index, samurai, playerSide );
					
				}else
				{
					// 反射
					if( condition.ReflexRate > 0 )
					{
						addDamageEffect( demo, buffer, index, condition.Damage, eDamageType.Reflex, playerSide );
					}
					// 空振り時の吸収
					else if( condition.AbsorptionRate > 0 )
					{
						FeedbackAbsorption( demo, buffer, index, samurai, condition, playerSide );
						addDamageEffect( demo, buffer, index, condition.Absorption, eDamageType.Cure, playerSide );
					}else
					{
						// ミス表現ダメージを０でいれて描画
						addDamageEffect( demo, buffer, index, condition.Damage, eDamageType.Miss, playerSide );
					}
				}
			}else
			{
				// アクションがサポート系の場合は対象のガードを解除(自分以外)
				if( samurai != actor )
				{
					clearGuard( demo, index, samurai, playerSide );
				}
			}
			
			// スキル　流血
			if( condition.Slip == true && condition.Down == true )
			{
				samurai.Down = true;
				
				if( playerSide == true )
				{
					demo.DownSamurai( index );
				}else
				{
					demo.DownRivalSamurai( index );
				}
			}
					
			// 消極的なステータスを受けた場合はガードを解除
			if( guardClear == true )
			{
				clearGuard( demo, index, samurai, playerSide );
			}
			
			return condition.Down;
		}


		/// <summary>
		/// 味方キャラのアクション処理(対象が一体の場合のみ)
		/// </summary>
		private bool actionFeedbackPlayerSamurai( int index, cSamurai samurai, cSamuraiActionCondition condition, int effectLevel, cBattleDemo demo, cBattleEffectBuffer effectBuffer )
		{
			return actionFeedbackSamurai( index, samurai, condition, demo, effectBuffer, effectLevel, true);
		}

		/// <summary>
		/// 敵キャラのアクション処理
		/// </summary>
		private bool actionFeedbackRivalSamurai( int index, cSamurai samurai, cSamuraiActionCondition condition, int effectLevel, cBattleDemo demo, cBattleEffectBuffer effectBuffer )
		{
			return actionFeedbackSamurai( index, samurai, condition, demo, effectBuffer, effectLevel, false);
		}


		

		/// <summary>
		/// ダメージ表示を行います
		/// </summary>
		/// <param name="demo"></param>
		/// <param name="damage"></param>
		/// <param name="type"></param>
		/// <param name="playerFlag">trueでプレイヤーサイド</param>
		private void addDamageEffect( cBattleDemo demo, cBattleEffectBuffer buffer, int index, int damage, eDamageType type, bool playerFlag  )
		{
			if( buffer == null )
			{
				return;
			}

			if( playerFlag == true )
			{
				// "DAMAGE_SAMURAI_7777" プレイヤーサイドIDは7777固定
				string name = "DAMAGE_SAMURAI_7777";
				buffer.requestDamage( name, demo.Samurai[ index ], type, damage );
			}else
			{
				string name = "DAMAGE_ENEMY_8888";
				buffer.requestDamage( name, demo.RivalSamurai[ index ], type, damage );
			}
		}


		/// <summary>
		/// 回復表示を行います
		/// </summary>
		/// <param name="demo"></param>
		/// <param name="heal"></param>
		/// <param name="effectLevel"></param>
		/// <param name="playerFlag">trueでプレイヤーサイド</param>
		private void addHealEffect( cBattleDemo demo, cBattleEffectBuffer buffer, int index, int heal, int effectLevel, bool playerFlag )
		{
			if( buffer == null )
			{
				return;
			}

			if( playerFlag == true )
			{
				// "DAMAGE_SAMURAI_7777" プレイヤーサイドIDは7777固定
				string name = "DAMAGE_SAMURAI_7777";
				buffer.requestDamage( name, demo.Samurai[ index ], eDamageType.Cure, heal, effectLevel );
			}else
			{
				string name = "DAMAGE_ENEMY_8888";
				buffer.requestDamage( name, demo.RivalSamurai[ index ], eDamageType.Cure, heal, effectLevel );
			}
		}

		public void addBattleStatusEffectHit( cBattleDemo demo, cBattleEffectBuffer buffer, 
												int index, cBattleStatus status, int effectLevel, bool playerFlag, string effectIndex = "" )
		{
			if( effectIndex == string.Empty )
			{
				effectIndex = "NOGENRE_";
			}

			aMbActorControllerCommonBattle actorController = null;
			if( playerFlag == true )
			{
				actorController = demo.Samurai[ index ];
			}else
			{
				actorController = demo.RivalSamurai[ index ];
			}

			if( actorController == null )
			{
				return;
			}
			
			buffer.requestStatus( effectIndex, actorController, status, cBattleEffectBuffer.eKind.Hit, effectLevel,
				true, actorController.getQueNameBattleStatus( status.ID ) );
		}

		public void addBattleStatusEffectMiss( cBattleDemo demo, cBattleEffectBuffer buffer, 
												int index, cBattleStatus status, int effectLevel, bool playerFlag, string effectIndex = "" )
		{
			if( effectIndex == string.Empty )
			{
				effectIndex = "NOGENRE_";
			}

			aMbActorControllerCommonBattle actorController = null;
			if( playerFlag == true )
			{
				actorController = demo.Samurai[ index ];
			}else
			{
				actorController = demo.RivalSamurai[ index ];
			}
			
			if( actorController == null )
			{
				return;
			}

			buffer.requestStatus( effectIndex, actorController, status, cBattleEffectBuffer.eKind.Miss, effectLevel );
		}
		
		public void addBattleStatusEffectOutside( cBattleDemo demo, cBattleEffectBuffer buffer, 
												int index, cBattleStatus status, int effectLevel, bool playerFlag, string effectIndex = "" )
		{
			if( effectIndex == string.Empty )
			{
				effectIndex = "NOGENRE_";
			}

			aMbActorControllerCommonBattle actorController = null;
			if( playerFlag == true )
			{
				actorController = demo.Samurai[ index ];
			}else
			{
				actorController = demo.RivalSamurai[ index ];
			}
			
			if( actorController == null )
			{
				return;
			}

			buffer.requestStatus( effectIndex, actorController, status, cBattleEffectBuffer.eKind.Outside, effectLevel );
		}
		
		/// <summary>
		/// アクターのサムライスキルをフィードバックします
		/// </summary>
		private void FeedbackSamuraiSkillActor()
		{
			if( m_Queue.ActorCondition == null )	return;

			// キャラスキルを順番に実施
			foreach( eSamuraiSkill actorSkill in m_Queue.ActorCondition.SamuraiSkillList )
			{
				if( actorSkill == eSamuraiSkill.No_0000 )		return;

				cSamuraiSkillData actorSkillData = this.ParamManager.getSamuraiSkillData( actorSkill );

				if( actorSkillData == null )	return;
				cPvpDeck actorDeck;
				if( m_Queue.ActorSide == eActorSide.Player )
				{
					actorDeck = m_PlayerDeck;
				}else
				{
					actorDeck = m_RivalDeck;
				}

				cPvpDeck targetDeck;
				if( m_Queue.TargetSide == eActorSide.Player )
				{
					targetDeck = m_PlayerDeck;
				}else
				{
					targetDeck = m_RivalDeck;
				}


				cSamurai actor = actorDeck.getSamurai( m_Queue.ActorIndex );
				cSamurai target = null;

				if( m_Queue.TargetIndex >= 0 )
				{
					target = targetDeck.getSamurai( m_Queue.TargetIndex );
				}

				FeedbackSamuraiSkill( actorSkillData, actor, actorDeck, target, targetDeck );
			}
		}

		/// <summary>
		/// ターゲットのサムライスキルをフィードバックします
		/// </summary>
		private void FeedbackSamuraiSkillTarget()
		{
			for( int i = 0; i < 4; i ++ )
			{
				cSamuraiActionCondition targetCond;
				if( m_Queue.TargetSide == eActorSide.Player )
				{
					targetCond = m_Queue.PlayerCondition[i];
				}else
				{
					targetCond = m_Queue.RivalCondition[i];
				}


				if( targetCond == null )	continue;
				
				foreach( eSamuraiSkill targetSkill in targetCond.SamuraiSkillList )
				{
					if( targetSkill == eSamuraiSkill.No_0000 )		continue;

					cSamuraiSkillData targetSkillData = this.ParamManager.getSamuraiSkillData( targetSkill );

					if( targetSkillData == null )
					{
						continue;
					}

					// 発動者はTargetSide
					// アクター対象の効果だがシステム上ではどちらも
					// Targetとしてスキルの解釈を行う
					cPvpDeck actorDeck;
					if( m_Queue.ActorSide == eActorSide.Player )
					{
						actorDeck = m_PlayerDeck;
					}else
					{
						actorDeck = m_RivalDeck;
					}

					cPvpDeck targetDeck;
					if( m_Queue.TargetSide == eActorSide.Player )
					{
						targetDeck = m_PlayerDeck;
					}else
					{
						targetDeck = m_RivalDeck;
					}
					

					cSamurai actor = actorDeck.getSamurai( m_Queue.ActorIndex );
					cSamurai target = targetDeck.getSamurai( i );
				

					FeedbackSamuraiSkill( targetSkillData, target, targetDeck, actor, actorDeck );
				}
			}
		}

		/// <summary>
		/// サポートスキルの効果を処理
		/// </summary>
		private void FeedbackSamuraiSkillSupport()
		{
			// スキル効果はサポートの場合アクションを行ったサムライにはかからない

			cPvpDeck actorDeck;
			if( m_Queue.ActorSide == eActorSide.Player )
			{
				actorDeck = m_PlayerDeck;
			}else
			{
				actorDeck = m_RivalDeck;
			}
			
			cPvpDeck targetDeck;
			if( m_Queue.TargetSide == eActorSide.Player )
			{
				targetDeck = m_PlayerDeck;
			}else
			{
				targetDeck = m_RivalDeck;
			}

			cSamurai actor = actorDeck.getSamurai( m_Queue.ActorIndex );
			cSamurai target = null;


			foreach( cPvpSupportSkillQueue supportQueue in m_Queue.PvpSupportSkillQueueList )
			{
				if( supportQueue == null )	continue;

				cSamuraiSkillData supportSkillData = this.ParamManager.getSamuraiSkillData( supportQueue.SamuraiSkill );

				Debug.LogInfo( eTTY.Battle, supportQueue.ToString() );
				// サポートスキルでActor側
				if( supportQueue.IsActorSide == true )
				{
#if DEBUG
					Debug.LogInfo( eTTY.Battle, "Pre: Actor Support" + m_Queue.TargetIndex );
#endif					
					if( m_Queue.TargetIndex >= 0 )
					{
						target = targetDeck.getSamurai( m_Queue.TargetIndex );
#if DEBUG
						Debug.LogInfo( eTTY.Battle, "Target Index :" + m_Queue.TargetIndex );
					}else
					{
						Debug.LogInfo( eTTY.Battle, "No Target" );
#endif
					}
					FeedbackSamuraiSkill( supportSkillData, actor, actorDeck, target, targetDeck );
				}else
				{
					// サポートスキルでTarget側
					for( int i = 0; i < 4; i ++ )
					{
#if DEBUG
						Debug.LogInfo( eTTY.Battle, "Pre: Target Support" + i );
#endif					
						cSamuraiActionCondition condition;
						if( m_Queue.TargetSide == eActorSide.Player )
						{
							condition = m_Queue.PlayerCondition[i];
						}else
						{
							condition = m_Queue.RivalCondition[i];
						}


						if( condition == null )	continue;
						target = targetDeck.getSamurai( i );
#if DEBUG
						Debug.LogInfo( eTTY.Battle,  "Index:" + i );
#endif
						FeedbackSamuraiSkill( supportSkillData, target, targetDeck, actor, actorDeck );
					}
				}
			}
		}


		/// <summary>
		/// サムライスキルの情報を更新する
		/// </summary>
		private void FeedbackSamuraiSkill( cSamuraiSkillData data, cSamurai actor, cPvpDeck actorDeck, cSamurai target, cPvpDeck targetDeck )
		{
			if( data == null ) return;

			eSamuraiSkill skill = (eSamuraiSkill)data.ID;

			// 循環参照防止
			System.Collections.Generic.List<eSamuraiSkill> recoveryList = new System.Collections.Generic.List<eSamuraiSkill>();

			// 連鎖を含む効果
			while( data != null )
			{
				// 一発限りの特殊効果
				// クリアのタイミングはUpdateBattleStatusAll()内
				// スキル状態を清算するタイミングで行う
				if( FeedbackOneShotSkill( data, actor, actorDeck, target, targetDeck ) == false )
				{
					// ステータスを作成
					cBattleStatus battleStatus = cBattleCalcCommon.createBattleStatus( data );
					if( battleStatus == null )	return;




					// 一旦対象のデッキから単一攻撃対象か広域範囲化を算出(EnemyAll等)
					// 効果の範囲が指定されているデータで算出し、対象のサムライにステータスを付与
					switch( data.Range )
					{
						case eAttackRange.PartyAll:
							for( int i = 0; i < 4; i ++ )
							{
								cSamurai target2 = actorDeck.getSamurai( i );

								if( target2 == null)	continue;
								if( target2.IsDead == true )	continue;
								if( cBattleCalcCommon.checkTargetSamurai( data, target2) == false )	continue;
								{
									cBattleCalcCommon.AddBattleStatus( target2, battleStatus );
								}
							}
							break;
						case eAttackRange.PartySingle:
						case eAttackRange.Myself:
							cBattleCalcCommon.AddBattleStatus( actor, battleStatus );
							break;
						case eAttackRange.EnemySingle:
							if( target != null )
							{
								cBattleCalcCommon.AddBattleStatus( target, battleStatus );
							}
							break;
						case eAttackRange.EnemyAll:
							for( int i = 0; i < 4; i ++ )
							{
								cSamurai target2 = targetDeck.getSamurai( i );
								
								if( target2 == null)	continue;
								if( target2.IsDead == true )	continue;
								if( cBattleCalcCommon.checkTargetSamurai( data, target2) == false )	continue;
								{
									cBattleCalcCommon.AddBattleStatus( target2, battleStatus );
								}
							}
							break;
					}
				// 一発限りの場合今回は効果なし
				}


				// リストに登録	
				recoveryList.Add( skill );
				
				// 次のスキルへ
				skill = (eSamuraiSkill)data.Chain;
				data = null;
				
				// 連鎖があるか／登録済みでないか
				if( skill != eSamuraiSkill.No_0000 && recoveryList.Contains( skill ) == false )
				{
					data = this.ParamManager.getSamuraiSkillData( skill );
				}
			}
		}

		/// <summary>
		/// 一発限定の効果
		/// ターン終了前であれば発動
		/// </summary>
		private bool FeedbackOneShotSkill( cSamuraiSkillData data, 
											cSamurai actor, cPvpDeck actorDeck,
											cSamurai target, cPvpDeck targetDeck )
		{
			if( data == null )	return false;

			switch( data.Effect )
			{
					case eSkillEffect.CureConfuse:
					{
						cureConfuse( data, actor, actorDeck );
					}
						break;
					case eSkillEffect.QuickActionMyself:
					{
						// 神速明鏡
					}
						break;
					case eSkillEffect.ClearNegativeStatus:
					{
						cureAllNegativeStatus( data, actor, actorDeck );
					}
						break;
					// 回避と連撃は他のところでフラグブーリアンをみる
					case eSkillEffect.AvoidPhysical:
					case eSkillEffect.AvoidMagic:
					{
					}
						break;
					case eSkillEffect.AvoidNegativeStatus:
					{
					}
						break;
					case eSkillEffect.AddAllAttackCount:
					{
					}
						break;
					case eSkillEffect.KunoichiPursuit:
					{
					}
						break;
					case eSkillEffect.LastmanStanding:
					{
					}
						break;
					case eSkillEffect.UnderPhysicalDamage:
					case eSkillEffect.UnderMagicDamage:
					{
					}
						break;
						
					default :
						return false; 
			}
			
			return true;
		}

		/// <summary>
		/// 混乱を解除
		/// </summary>
		private static void cureConfuse( cSamuraiSkillData data, cSamurai actor, cPvpDeck deck )
		{
			if( data.Range == eAttackRange.PartyAll )
			{
				for( int i = 0; i < 4; i ++ )
				{
					cSamurai target = deck.getSamurai( i );

					if( target == null )	continue;
					if( target.IsDead == true )	continue;
					
					target.clearBattleStatusConfuse();
				}
			}else if( data.Range == eAttackRange.Myself )
			{
				actor.clearBattleStatusConfuse();
			}
		}

		/// <summary>
		/// 消極的な状態をすべて解除
		/// </summary>
		private void cureAllNegativeStatus( cSamuraiSkillData data, 
						cSamurai actor, cPvpDeck deck )
		{
			if( data.Range == eAttackRange.PartyAll )
			{
				for( int i = 0; i < 4; i ++ )
				{
					cSamurai target = deck.getSamurai( i );
					
					if( target == null )	continue;
					if( target.IsDead == true )	continue;
					
					target.clearBattleStatusNegative();
				}
			}else if( data.Range == eAttackRange.Myself )
			{
				actor.clearBattleStatusNegative();
			}
		}


		/// <summary>
		/// 選手のチャクラを増加させる
		/// </summary>
		private void AddMp( cPvpDeck deck )
		{
			deck.addMp( this.BC.GetPvpAverageChakra );
		}


		/// <summary>
		/// アクションした武将のMP消費処理
		/// </summary>
		private static void ConsumeCommandCost( cSamurai samurai, eCommandAction action )
		{
			if( samurai == null )	return;
			
			int index = samurai.Data.getCommandActionIndex( action );
			
			// 未使用アクションの可能性
			if( index >= 0 )
			{
				// 消費MP　
				int mp = samurai.getCommandMp( index );
				if( mp > 0 )
				{
					cCommandActionData actionData =cGameManager.GetInstance().ParamManager.getCommandActionData( action );
					
					// HPとMPのチェックを行う
					if( actionData.FlagHP == true )
					{
						samurai.HP -= mp;
					}
					else
					{
						samurai.MP -= mp;
					}
				}
				
				// コマンド使用回数を増やす
				samurai.countUseSamuraiCommand( index );
			}
		}

		/// <summary>
		/// 割込みコマンド実行後に割込みの状態と結果のステータスをリセットする
		/// </summary>
		public void resetSamuraiInterruptAll( cBattleDemo demo )
		{
			foreach( int i in m_InterruptResetRequestPlayer )
			{
				demo.resetSamuraiInterrupt( i );
			}

			m_InterruptResetRequestPlayer.Clear();


			foreach( int i in m_InterruptResetRequestRival )
			{
				demo.resetRivalSamuraiInterrupt( i );
			}
			
			m_InterruptResetRequestRival.Clear();
		}


		/// <summary>
		/// 特殊アクションのフィードバック
		/// </summary>
		private void specialActionFeedback( cBattleDemo demo, cBattleEffectBuffer buffer )
		{
			if( m_Queue == null )
			{
				return;
			}

			if( m_Queue.SpecialAction == null )
			{
				return;
			}

			int index = 0;
			foreach( cBattleCalcSpecialAction.cSupportHitSpecial s in m_Queue.SpecialAction.SupportHitArray )
			{
				if( s == null )	continue;

				specialActionFeedback( index, s, m_Queue.ActorSide, m_Queue.ActorIndex, demo, buffer );
				index ++;
			}
		}

		/// <summary>
		/// 支援成功特殊アクションのフィードバック
		/// </summary>
		private void specialActionFeedback( int index, cBattleCalcSpecialAction.cSupportHitSpecial s, eActorSide actorSide, int actorIndex, cBattleDemo demo, cBattleEffectBuffer buffer )
		{
			string effectIndex = "cBattlePvpMain" + ".specialActionFeedback" + "_" + "13333"+index.ToString();
			
			if( s.IsPlayerSide == true )
			{
				// プレイヤー側
				for( int i = 0; i < 4; i ++ )
				{
					if( s.Target[i] == false )	continue;

					cSamurai target = m_PlayerDeck.getSamurai( i );
					if( target == null )	continue;
					if( target.IsDead == true )	continue;

					if( s.Hit[i] == true )
					{
						if( actorSide == eActorSide.Player && i == actorIndex )
						{
							// ヒットを作ったのが自分自身の
							s.Status.Activated = true;
						}else
						{
							// ヒットを作ったのが周辺サムライの
							s.Status.Activated = false;
						}
						cBattleCalcCommon.AddBattleStatus( target, s.Status );
						
						addBattleStatusEffectHit( demo, buffer, i, s.Status, 0, true, effectIndex );
					}else
					{
						addBattleStatusEffectMiss( demo, buffer, i, s.Status, 0, true, effectIndex );
					}
				}
			}else
			{
				// 相手
				for( int i = 0; i < 4; i ++ )
				{
					if( s.Target[i] == false )	continue;
					
					cSamurai target = m_RivalDeck.getSamurai( i );
					
					if( target == null )	continue;
					if( target.IsDead == true )	continue;

					if( s.Hit[i] == true )
					{
						if( actorSide == eActorSide.Enemy && i == actorIndex )
						{
							// ヒットを作ったのが自分自身の
							s.Status.Activated = true;
						}else
						{
							// ヒットを作ったのが周辺サムライの
							s.Status.Activated = false;
						}

						cBattleCalcCommon.AddBattleStatus( target, s.Status );
						
						addBattleStatusEffectHit( demo, buffer, i, s.Status, 0, false, effectIndex );
					}else
					{
						addBattleStatusEffectMiss( demo, buffer, i, s.Status, 0, false, effectIndex );
					}
				}
			}
		}

		// 行動完了による特殊演出
		public void FeedbackAbsorptionAndReflex( cBattleDemo demo, cBattleEffectBuffer buffer )
		{
			// 反射処理
			if( m_Queue.Reflex == true )
			{
				FeedbackReflex( demo, buffer );
			}

			if( m_UIMain != null )
			{
				m_UIMain.updateOrderItemPvp();
			}
		}

		/// <summary>
		/// 対象のサムライを吸収
		/// </summary>
		private void FeedbackAbsorption( cBattleDemo demo, cBattleEffectBuffer buffer, int index, cSamurai samurai, cSamuraiActionCondition condition, bool isPlayer )
		{
			if( samurai == null )	return;
			if( condition == null )	return;
			if( samurai.IsDead == true )	return;
			if( condition.AbsorptionRate == 0 )	return;
			
			// ダメージ表現
			addDamageEffect( demo, buffer, index, condition.Absorption, eDamageType.Absorption, isPlayer );
			samurai.HP += condition.Absorption;
		}
				
		/// <summary>
		/// 反射を表現
		/// </summary>
		private void FeedbackReflex( cBattleDemo demo, cBattleEffectBuffer buffer )
		{
			cSamurai actor = null;
			bool playerSide = false;

			if( m_Queue.ActorSide == eActorSide.Player )
			{
				actor = m_PlayerDeck.getSamurai( m_Queue.ActorIndex );
				playerSide = true;
			}else
			{
				actor = m_RivalDeck.getSamurai( m_Queue.ActorIndex );
				playerSide = false;
			}

			FeedbackReflexActor( demo, buffer,  m_Queue.ActorIndex, actor, m_Queue.ActorCondition, playerSide );
		}
		
		/// <summary>
		/// アクターに反射を表現
		/// </summary>
		private void FeedbackReflexActor( cBattleDemo demo, cBattleEffectBuffer buffer, int index, cSamurai samurai, cSamuraiActionCondition condition, bool isPlayer )
		{
			// 反射時ダメージ
			if( condition.ReflexToAbsorption > 0  )
			{
				// 吸収
				addDamageEffect( demo, buffer, index, condition.ReflexToAbsorption, eDamageType.Absorption, isPlayer );
				addDamageEffect( demo, buffer, index, condition.ReflexToAbsorption, eDamageType.Cure, isPlayer );
				samurai.HP += condition.ReflexToAbsorption;
			}else if( condition.ReflexToInvalid == true )
			{
				// 無効化
				addDamageEffect( demo, buffer, index, 0, eDamageType.Invalid, isPlayer );
			}else 
			{
				// ダメージ
				addDamageEffect( demo, buffer, index, condition.ReflexDamage, eDamageType.Normal, isPlayer );
				samurai.HP -= condition.ReflexDamage;
			}

			
			// 死んだ場合は逃げるモーション
			if( samurai.IsDead == true )
			{
				// 死んだ場合はステータスクリア、演出的にしにくいので
				samurai.clearStatus( true );

				if( isPlayer == true )
				{
					if( samurai.Down == true )
					{
						demo.resetDownSamurai( index );
					}
					if( samurai.Stun == true )
					{
						demo.resetStunSamurai( index );
					}
					demo.Samurai[ index ].SetDead( false , 0.5f );
				}else
				{
					if( samurai.Down == true )
					{
						demo.resetDownRivalSamurai( index );
					}
					if( samurai.Stun == true )
					{
						demo.resetStunRivalSamurai( index );
					}
					demo.RivalSamurai[ index ].SetDead( false , 0.5f );
				}
			}
		}


		/// <summary>
		/// ガードをクリアして元のアニメーションに戻す
		/// </summary>
		private void clearGuard( cBattleDemo demo, int index, cSamurai samurai, bool isPlayer )
		{
			if( samurai == null )	return;
			if( samurai.IsDead == true )	return;
			if( samurai.IsGuard == false )	return;

			samurai.clearBattleStatusGuard();

			if( isPlayer == true )
			{
				demo.resetToIdle( index );
			}else
			{
				demo.resetRivalToIdle( index );
			}
		}
		
		/// <summary>
		/// ステータスを更新
		/// </summary>
		public void UpdateBattleStatusAll( eTimingSkillEffectEnd timing, cSamurai samurai = null )
		{
			m_PlayerDeck.UpdateBattleStatusAll( timing, samurai );
			m_RivalDeck.UpdateBattleStatusAll( timing, samurai );
		}

		// HPが0以下になっていないかチェックし、0以下なら現在の行動を終了させる
		public bool checkAttackFinish()
		{
			if( m_Queue.TargetIndex < 0 )
			{
				return false;
			}
			cSamuraiActionCondition targetCond = m_Queue.RivalCondition[m_Queue.TargetIndex];
			if( m_Queue.TargetSide == eActorSide.Player )
			{
				targetCond = m_Queue.PlayerCondition[m_Queue.TargetIndex];
			}
			if( targetCond.AfterHP <= 0 )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// ターン制ステータス更新
		/// </summary>
		public void updateBattleStatusTurnBase( cPvpDeck deck, cBattleDemo demo, cBattleEffectBuffer buffer, bool playerSide )
		{
			for( int i = 0; i < 4; ++i )
			{
				cSamurai samurai = deck.getSamurai(i);
				if( samurai == null )
				{
					continue;
				}
				if( samurai.IsDead == true )
				{
					continue;
				}

				float rate = samurai.getReGenerateHPRate();
				if( rate > 0 )
				{
					int regene = (int)(rate*samurai.Care);
					samurai.HP += regene;
					addHealEffect( demo, buffer, i, regene, 1, playerSide );
				}
			}
		}

		/// <summary>
		/// ターン制ステータス更新
		/// </summary>
		public void updateBattleStatusTurnBase( cBattleDemo demo, cBattleEffectBuffer buffer )
		{
			updateBattleStatusTurnBase( m_PlayerDeck, demo, buffer, true );

			updateBattleStatusTurnBase( m_RivalDeck, demo, buffer, false );
		}
	}
}
