using System.Collections;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.App.Home;
using Samurai.Network;

namespace Samurai.App.Test
{
	//---------------------------------------------------------------------------
	/// <summary>
	/// マルチプレイテストシーン管理クラス
	/// </summary>
	///---------------------------------------------------------------------------
	public class cSceneControllerTestMo : aSceneController
	{
		//---------------------------------------------------------------------------
		/// <summary>
		/// 遷移内容
		/// </summary>
		///---------------------------------------------------------------------------
		private cPrefabControllerTestUIMultiplayDebug m_Menu;
		private cPrefabControllerTestUIMultiplayRoomDebug m_Room;

		private ePhase m_phase = ePhase.QuestID;
		private cMultiplayQuestData m_multiplayData;
		private string m_nextScene;
		private cMultiRoom[] m_RoomData;
		private int m_DummyQuestID;

		//---------------------------------------------------------------------------
		/// <summary>
		/// マルチプレイテスト内で遷移する状態
		/// </summary>
		///---------------------------------------------------------------------------
		private enum ePhase
		{
			QuestID,
			RoomLoad,
			Room,
			QuestSelect,
			Exit,
		};

		///---------------------------------------------------------------------------
		/// <summary>
		/// 初期化
		/// </summary>
		///---------------------------------------------------------------------------
		public override void Awake()
		{
			base.Awake();
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 更新
		/// </summary>
		///---------------------------------------------------------------------------
		public override void Update()
		{
			if( ExecWait == false ) return;

			base.Update();
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 読み込み
		/// </summary>
		///---------------------------------------------------------------------------
		public override IEnumerator Load()
		{
			while( LoadWait == false ) yield return null;

#if !NO_LOGIN
			// サインアップ待ち
			GenericUI.ShowLoading( true );

			yield return cGameManager.StartCoroutine( cNetworkManager.GetInstance().RequestSignIn());

			GenericUI.ShowLoading( false );

			var server = GameManager.ParamManager.GameServer;
			if( server.checkSyncTime() == false )
				yield return cGameManager.StartCoroutine( server.syncTime() );
			if( server.checkSyncPlayer() == false )
				yield return cGameManager.StartCoroutine( server.syncPlayer() );
#endif

			m_Room = new cPrefabControllerTestUIMultiplayRoomDebug( this );
			yield return cGameManager.StartCoroutine( m_Room.create() );

			// アセットバンドルのロード
			cAssetBundle ab = null;
			ab = ResourceManager.Load( "UI/Test/UIMultiplayDebug" );
			while( ab.IsLoading == true ) yield return null;

			// UIの初期参加
			m_Menu = new cPrefabControllerTestUIMultiplayDebug( this );
			ResourceManager.InstantiatePrefabUI( ab.Object, m_Menu, eLayer.UI, "" );
			ab.Unload();

			LoadEnd();
		}

		IEnumerator requestGetRoom()
		{
			var server = GameManager.ParamManager.GameServer;

			var	qd = GameManager.ParamManager.getMultiplayQuestData( m_Menu.multiplayQuestID );

			if( qd != null )
			{
				yield return cGameManager.StartCoroutine( server.getMultiplayRoom( ( rooms ) => {
					int fieldID = (int)GameManager.ParamManager.findMultiplayFieldIDForDebug( qd.QuestID );
					int roomCnt = 0;
					foreach( var room in rooms )
					{
						if( room.quest_id == fieldID )
						{
							roomCnt++;
						}
					}
					m_RoomData = new cMultiRoom[roomCnt];
					int index = 0;
					foreach( var room in rooms )
					{
						if( room.quest_id == fieldID )
						{
							m_RoomData[index++] = room;
						}
					}
					m_phase = ePhase.RoomLoad;
				} ) );
			}
		}

		IEnumerator executeQuestID()
		{
			while( true )
			{
				switch( m_Menu.state )
				{
				case cPrefabControllerTestUIMultiplayDebug.eState.Idle:
					break;
				case cPrefabControllerTestUIMultiplayDebug.eState.Viewer:
					if( m_Menu.questIdDirect == true )
					{
						m_DummyQuestID = m_Menu.multiplayQuestID;
						m_nextScene = "FieldMain?DebugMode=MultiViewer";
						m_phase = ePhase.QuestSelect;
						m_Menu.save();
						yield break;
					}
					m_multiplayData = GameManager.ParamManager.getMultiplayQuestData( m_Menu.multiplayQuestID );
					if( m_multiplayData != null &&
						m_multiplayData.QuestID > 0 )
					{
						m_nextScene = "FieldMain?DebugMode=MultiViewer";// シーン変更
						var	qd = GameManager.ParamManager.getMultiplayQuestData( m_Menu.multiplayQuestID );
						if( qd != null )
						{
							m_phase = ePhase.Room;
							yield return cGameManager.StartCoroutine( requestGetRoom() );
							m_Room.Show( 0.0f );
							m_Menu.Hide( 0.0f );
							m_Menu.save();
							yield break;
						}
					}
					else
					{
						m_DummyQuestID = 0;
						m_nextScene = "FieldMain?DebugMode=MultiViewer";
						m_phase = ePhase.QuestSelect;
						m_Menu.save();
						yield break;
					}
					break;
				case cPrefabControllerTestUIMultiplayDebug.eState.Quest:
					if( m_Menu.questIdDirect == true )
					{
						m_DummyQuestID = m_Menu.multiplayQuestID;
						m_nextScene = "FieldMain?DebugMode=MultiQuest";
						m_phase = ePhase.QuestSelect;
						m_Menu.save();
						yield break;
					}
					m_multiplayData = GameManager.ParamManager.getMultiplayQuestData( m_Menu.multiplayQuestID );
					if( m_multiplayData != null &&
						m_multiplayData.QuestID > 0 )
					{
						m_nextScene = "FieldMain";// シーン変更
						var	qd = GameManager.ParamManager.getMultiplayQuestData( m_Menu.multiplayQuestID );
						if( qd != null )
						{
							m_phase = ePhase.Room;
							yield return cGameManager.StartCoroutine( requestGetRoom() );
							m_Room.Show( 0.0f );
							m_Menu.Hide( 0.0f );
							m_Menu.save();
							yield break;
						}
					}
					else
					{
						m_DummyQuestID = 0;
						m_nextScene = "FieldMain?DebugMode=MultiQuest";
						m_phase = ePhase.QuestSelect;
						m_Menu.save();
						yield break;
					}
					break;
				case cPrefabControllerTestUIMultiplayDebug.eState.Exit:
					m_phase = ePhase.Exit;
					yield break;
				}
				yield return null;
			}
		}

		IEnumerator executeRoom()
		{
			while( true )
			{
				switch( m_Room.state )
				{
				case cPrefabControllerTestUIMultiplayRoomDebug.eState.Idle:
					break;
				case cPrefabControllerTestUIMultiplayRoomDebug.eState.Room:
					m_phase = ePhase.QuestSelect;
					m_Menu.Hide( 0.0f );
					m_Room.Hide( 0.0f );
					yield break;
				case cPrefabControllerTestUIMultiplayRoomDebug.eState.Exit:
					m_Menu.Show( 0.0f );
					m_Room.Hide( 0.0f );
					m_phase = ePhase.QuestID;
					yield break;
				}
				yield return null;
			}
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 実行
		/// </summary>
		///---------------------------------------------------------------------------
		public override IEnumerator Exec()
		{
			while( ExecWait == false ) yield return null;
			while( m_Menu.IsInitialize == false ) yield return null;

			GenericUI.FadeIn( 0.0f );// フェードインの開始
			while( GenericUI.IsFadePlaying == true ) yield return null;

			m_Menu.Show( 0.0f );// 初回表示開始
			while( IsFirstShowWait() == true ) yield return null;

			while( IsDestroy == false )
			{
				switch( m_phase )
				{
				case ePhase.QuestID:
					yield return cGameManager.StartCoroutine( executeQuestID() );
					break;
				case ePhase.RoomLoad:
					yield return cGameManager.StartCoroutine( m_Room.SetRoom( m_multiplayData, m_RoomData ) );
					m_phase = ePhase.Room;
					break;
				case ePhase.Room:
					yield return cGameManager.StartCoroutine( executeRoom() );
					break;
				case ePhase.QuestSelect:
					goto EndExec;
				case ePhase.Exit:
					goto EndWait;
				}
				yield return null;
			}

	EndExec:;
			// ローカルストレージの削除
			cFieldData.DeleteLocalStrage( true );

			if( m_multiplayData != null )
			{
				GameManager.ParamManager.FieldID = m_multiplayData.QuestID;
				GameManager.ParamManager.setMultiplayQuest( m_multiplayData.ID );
			}
			else
			{
				GameManager.ParamManager.FieldID = m_DummyQuestID;
				GameManager.ParamManager.setMultiplayQuest( GameManager.ParamManager.findMultiplayQuestDataIDForDebug( GameManager.ParamManager.FieldID ) );
			}

			yield return cGameManager.StartCoroutine( GameManager.ParamManager.loadFieldData( GameManager.ParamManager.FieldID ) );

			if( m_Room.selectRoom != null )
			{
				GameManager.ParamManager.MultiplayFieldData.room = m_Room.selectRoom.room_id;
				GameManager.ParamManager.MultiplayFieldData.addressOverride = m_Room.addressOverride;
			}
			else
			{
				GameManager.ParamManager.MultiplayFieldData.room = GameManager.ParamManager.findMultiplayFieldIDForDebug(GameManager.ParamManager.FieldID);
				GameManager.ParamManager.MultiplayFieldData.addressOverride = true;
			}
			for( int i = 0; i < GameManager.ParamManager.MultiplayFieldData.commands.Length; ++i )
			{
				var sam = GameManager.ParamManager.Player.Deck.getSamurai(i);
				if( sam == null )
				{
					continue;
				}
				var act = sam.getCommandAction( sam.getCommandActionMultiIndex() + 1, true );
				GameManager.ParamManager.MultiplayFieldData.commands[i] = (int)act;
			}

	EndWait:;
			// ロード終了待ち
			while( IsLastHideWait() == true ) yield return null;

			// 次のシーンへ
			if( !string.IsNullOrEmpty( m_nextScene ) )
			{
				SceneManager.NextScene( m_nextScene );
			}
			else
			{
				cGameManager.Abort();
			}
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 初回表示終了待ってるかどうか
		/// </summary>
		///---------------------------------------------------------------------------
		protected override bool IsFirstShowWait()
		{
			return m_Menu.IsPlaying;
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 最終非表示終了待ってるかどうか
		/// </summary>
		///---------------------------------------------------------------------------
		protected override bool IsLastHideWait()
		{
			return false;
		}
	}
}
