/*
 * Drives a cooperative-play field where the server, not a local roll, decides encounters. create
 * runs the base setup, logs into the field server through the resumption handler when not yet
 * logged in, connects the room chat to the screen chat and registers onEncount as the server's
 * encounter callback. On each move, onMoved reports the player's position and, when a living enemy
 * unit shares the player's cell, marks the encounter locally and asks the server for it. The
 * server's answer reaches onEncount, which starts the battle login. The clear, failure and save
 * flags are plain state that other code sets and reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// マルチプレイのフィールド制御. 遭遇、クリア、失敗はサーバー (協力プレイの通信) が決め、
	/// その結果を questClear / questFailure と遭遇の有無に受ける.
	/// </summary>
	public class cFieldControllerMultiplay : aFieldController
	{
		/// <summary>
		/// Field logic; this class uses it only to reach the UI chat manager in create.
		/// </summary>
		private cFieldLogic	m_Logic;
		/// <summary>
		/// Set by onMoved as soon as a living enemy shares the player's cell, before the server
		/// answers; escape clears it.
		/// </summary>
		private bool		m_EncountFlag;
		private bool		m_QuestClear;
		private bool		m_QuestFailure;
		/// <summary>
		/// Starts true and changes only through SaveFlag.
		/// </summary>
		private bool		m_SaveFlag = true;

		public cFieldControllerMultiplay( aSceneController parentScene, cFieldData fieldData, cFieldLogic logic )
			: base( parentScene, fieldData )
		{
			m_Logic = logic;
		}

		/// <summary>
		/// 配置のあと協力プレイのフィールドサーバーへ接続する (受付 → ゲートウェイ → フィールド認証、チャット履歴)、
		/// 部屋のチャットを画面のチャットにつなぐ.
		/// 新しいクエストでも再開でも同じ手順 (cMultiplayQuestResumptionHandler.Process).
		/// </summary>
		public override IEnumerator create( cQuestResumptionHandler handler )
		{
			yield return cGameManager.StartCoroutine( base.create( handler ) );
			cMultiplayQuestResumptionHandler multi = handler as cMultiplayQuestResumptionHandler;
			// Skips the login when the connection is already logged in, so a repeated create does
			// not authenticate again.
			if ( multi != null && !multi.multiplay.isLogin ) {
				yield return cGameManager.StartCoroutine( multi.Process( false, delegate( bool broken ) { } ) );
			}
			// 部屋のチャットを画面のチャットへ.
			if ( multi != null && m_Logic.UI != null && m_Logic.UI.chatManager != null ) {
				m_Logic.UI.chatManager.SetupChat( multi.multiplay.ChatLogic() );
			}
			if ( multi != null ) {
				// Plain assignment replaces any earlier handler, so encounter answers come only to
				// this controller.
				multi.multiplay.OnEncount = onEncount;
			}
		}

		/// <summary>
		/// 1マス進んだら位置を部屋へ送り、生きている敵ユニットのマスなら遭遇する (答えの OnEncount で戦闘へつなぐ).
		/// </summary>
		protected override void onMoved()
		{
			Samurai.Network.cMultiplayFieldController multi = Samurai.Network.cMultiplayFieldController.GetInstance();
			// With no field connection, the move is neither reported nor checked for an encounter.
			if ( multi == null ) {
				return;
			}
			multi.RequestPlayerMove( m_Player.X, m_Player.Y, (int)m_Player.Dir );
			// Checks against the last field state received from the server; break limits a step to
			// one encounter request even if several units share the cell.
			foreach ( global::Field.FieldRpc.MultiplayFieldEnemyUnit unit in multi.LastField.Enemys ) {
				if ( unit.Hp > 0 && unit.X == m_Player.X && unit.Y == m_Player.Y ) {
					m_FieldData.setEncount( unit.EnemyId );
					m_EncountFlag = true;
					multi.RequestEncount( unit.Id );
					break;
				}
			}
		}

		/// <summary>
		/// 遭遇の答え: その敵の戦闘の部屋へ協力プレイの戦闘をログインさせる.
		/// </summary>
		private void onEncount( global::Field.FieldRpc.MultiplayFieldEnemyUnit unit, Samurai.Network.HostEndpoint host )
		{
			Samurai.Network.cMultiplayFieldData data = cGameManager.GetInstance().ParamManager.MultiplayFieldData;
			Samurai.Network.cMultiplayBattleController battle = Samurai.Network.cMultiplayBattleController.Generate();
			// The party is the one for the enemy that onMoved chose with setEncount.
			battle.party = m_FieldData.getEncountEnemyParty();
			// Logs the battle into the host and port the server returned, carrying the player's
			// current field HP.
			cGameManager.StartCoroutine( battle.auth( host.Host, host.Port, unit.Id, data.hp, data.MultiplayPlayerData, delegate( global::Battle.BattleRpc.MultiplayFieldEnemyUnit u ) { } ) );
		}

		public override bool checkEncount()
		{
			return m_EncountFlag;
		}

		/// <summary>
		/// サーバーから遭遇を受けたとき.
		/// </summary>
		public void setEncount( cEnemyParty party )
		{
			m_Encount		= party;
			// A null party clears the encounter flag.
			m_EncountFlag	= party != null;
		}

		public override void escape()
		{
			base.escape();
			m_EncountFlag = false;
		}

		public bool questClear {
			get { return m_QuestClear; }
			set { m_QuestClear = value; }
		}

		public bool questFailure {
			get { return m_QuestFailure; }
			set { m_QuestFailure = value; }
		}

		public bool SaveFlag {
			get { return m_SaveFlag; }
			set { m_SaveFlag = value; }
		}
	}
}
