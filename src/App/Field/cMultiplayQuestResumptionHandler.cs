/*
 * Connects the player to a multiplayer field, either fresh or by resuming a quest in progress.
 * Process starts with host, port, room and quest IDs from the parameter manager. When resuming, it
 * replaces them with locally saved data. It then asks the gateway for the field server and
 * authenticates there. breakCallback(true) is raised when the save data cannot be loaded or the
 * gateway retries out. The auth callback records the first logins and enemies only when not
 * cancelling. fieldListener must be assigned before Process runs, because it is handed to auth.
 */
using Field.FieldRpc;
using System.Collections;

namespace Samurai.App.Field
{
	/// <summary>
	/// マルチフィールド用クエスト再開ハンドラー.
	/// </summary>
	public class cMultiplayQuestResumptionHandler : cQuestResumptionHandler
	{
		Samurai.Network.cMultiplayFieldController m_Multiplay = null;
		MultiplayFieldPlayerLogin[] m_firstLogins = null;
		MultiplayFieldEnemyUnit[] m_firstEnemies = null;
		Samurai.Network.iMultiplayFieldControlListener m_fieldListener = null;

		public cMultiplayQuestResumptionHandler()
		{
			// Reuses the controller instance if one exists and otherwise generates one, so later
			// code never needs to create it.
			m_Multiplay = Samurai.Network.cMultiplayFieldController.GetInstance();
			if (m_Multiplay == null)
			{
				m_Multiplay = Samurai.Network.cMultiplayFieldController.Generate();
			}
		}

		public Samurai.Network.cMultiplayFieldController multiplay
		{
			get { return m_Multiplay; }
		}

		public MultiplayFieldPlayerLogin[] firstLogins
		{
			get { return m_firstLogins; }
		}

		public MultiplayFieldEnemyUnit[] firstEnemies
		{
			get { return m_firstEnemies; }
		}

		public Samurai.Network.iMultiplayFieldControlListener fieldListener
		{
			get { return m_fieldListener; }
			set { m_fieldListener = value; }
		}


		/// <summary>
		/// マルチフィールドへ移動する分岐.
		/// </summary>
		public override IEnumerator Process(bool cancel, System.Action<bool> breakCallback)
		{
			cGameManager gm = cGameManager.GetInstance();
			cGameParamManager pm = gm.ParamManager;

			// デフォルトの値を入れておく
			string host = pm.MultiplayFieldData.host;
			int port = pm.MultiplayFieldData.port;
			int room = (int)pm.MultiplayFieldData.room;
			int multiplayQuestID = pm.MultiplayFieldData.ID;
			uint questUniqueID = pm.FieldData.QuestUniqueID;
			// When resuming, the quest IDs from the local save replace the defaults read above.
			if (IsOngoing)
			{
				// 再開なのでローカルストレージの保存データを再内容で上書きする.
				cFieldLocalSaveData saveData = m_Data.LoadLocalStrage(true, false); // フィールドデータは壊さない.
				if (saveData != null)
				{
					multiplayQuestID = saveData.multiplayQuestID;
					questUniqueID = saveData.questUniqueID;
				}
				else
				{
					// With no readable save, the local storage is wiped and the caller is told to
					// reset the flow before anything connects.
					cFieldData.DeleteLocalStrage(true);
					breakCallback(true);   // resetFlowに移動させる.
					yield break;
				}

				// 壊れているかどうかの確認(プレイヤー情報が取得できない場合、フィールド決定コアが掘ったかのチェック)
				if (!m_Data.LoadMultiplayData())
				{
					// ダイアログ表示
					yield return cGameManager.StartCoroutine(QuestBrokenDialog());
					// A failed multiplayer data load is treated as a broken quest: the dialog is
					// awaited first, then the game aborts.
					cGameManager.Abort();
					yield break;
				}

				// 上書き
				host = pm.MultiplayFieldData.host;
				// Host and port are read again only after LoadMultiplayData succeeded, replacing
				// the values captured at the top.
				port = pm.MultiplayFieldData.port;
			}
			else
			{
				// 再開じゃなければ死ぬ前のデータを削除する.
				cFieldData.DeleteLocalStrage(true);   // 復元データは破壊しない.
			}

			// 認証に必要なパラメータを設定
			string json = pm.MultiplayFieldData.MultiplayPlayerData;
			string playerId = pm.MultiplayFieldData.PlayerId;
			if (cancel)
			{
				// While cancelling, every retry prompt is answered with false, so connection
				// failures do not loop.
				m_Multiplay.OnRetry = (callback) =>
				{
					callback(false);
				};
			}

			// 受付サーバへ接続してゲートウェイ情報を取得します
			Samurai.Network.cMultiplayGatewayInfo gateway = new Samurai.Network.cMultiplayGatewayInfo(host, port);
			// Passes !cancel as the second argument, so a cancelling run calls Get with false.
			yield return cGameManager.StartCoroutine(gateway.Get(cGameManager.GetInstance(), !cancel));

			// タイムアウト.
			if (gateway.Retryout)
			{
				// オフラインにしてくださいダイアログが表示されるのでローカルデータを削除する.
				cFieldData.DeleteLocalStrage(true);   // Samuraiの状態が付いてるので消す
				// There is no yield break here, so execution still reaches the Client null check
				// below.
				breakCallback(true);
			}

			// ゲートウェイのクライアントが取得できなければ終了
			if (gateway.Client == null)
			{
				// Without a gateway client there is no field server to ask, so the controller is
				// finished and the coroutine ends.
				m_Multiplay.finish();
				yield break;
			}
			// フィールドサーバのホストを取得.
			Samurai.Network.HostEndpoint serverHost = gateway.Client.Field(pm.MultiplayFieldData.Data.QuestID, room);

			// マルチフィールド接続
			m_Multiplay.exitMulti = cancel;
			// exitMulti is set before auth so the controller knows during authentication whether
			// this run only leaves the session.
			yield return cGameManager.StartCoroutine(m_Multiplay.auth(serverHost.Host, serverHost.Port, playerId, multiplayQuestID, questUniqueID, json, m_fieldListener, (result) =>
			{
				// A null result or a cancelling run leaves firstLogins and firstEnemies at
				// whatever they held before.
				if (result != null && !cancel)
				{
					m_firstLogins = m_Multiplay.LastLogins;
					m_firstEnemies = m_Multiplay.LastField.Enemys;
				}
			}));
			if (m_Multiplay.maintenance)
			{
				// Under maintenance the coroutine stops without calling finish or requesting chat.
				yield break;
			}

			if (cancel)
			{
				// A cancelling run closes the connection right after authenticating; a normal run
				// asks for the chat history starting from index 0.
				m_Multiplay.finish();
			}
			else
			{
				// チャットの履歴を要求.
				m_Multiplay.RequestChatList(0);
			}
		}
	}
}
