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
		private cFieldLogic	m_Logic;
		private bool		m_EncountFlag;
		private bool		m_QuestClear;
		private bool		m_QuestFailure;
		private bool		m_SaveFlag = true;

		public cFieldControllerMultiplay( aSceneController parentScene, cFieldData fieldData, cFieldLogic logic )
			: base( parentScene, fieldData )
		{
			m_Logic = logic;
		}

		/// <summary>
		/// 配置のあと協力プレイのフィールドサーバーへ接続する (受付 → ゲートウェイ → フィールド認証、チャット履歴).
		/// 新しいクエストでも再開でも同じ手順 (cMultiplayQuestResumptionHandler.Process).
		/// </summary>
		public override IEnumerator create( cQuestResumptionHandler handler )
		{
			yield return cGameManager.StartCoroutine( base.create( handler ) );
			cMultiplayQuestResumptionHandler multi = handler as cMultiplayQuestResumptionHandler;
			if ( multi != null && !multi.multiplay.isLogin ) {
				yield return cGameManager.StartCoroutine( multi.Process( false, delegate( bool broken ) { } ) );
			}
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
