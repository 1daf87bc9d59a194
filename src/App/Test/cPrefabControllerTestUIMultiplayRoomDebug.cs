/*
 * Shows a debug room picker for a multiplayer quest. create loads and instantiates the prefab, and
 * Awake binds the labels, toggle and buttons by name. SetRoom waits for initialization to end,
 * installs the room list, selects the first room and refreshes both labels. Each Update moves the
 * selection with the previous and next buttons, wrapping at both ends, and sets state to Room or
 * Exit for the single frame a button is released. A caller that sees Room reads selectRoom and
 * addressOverride.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Common;
using Samurai.Network;
using Samurai.UI;

namespace Samurai.App.Test
{
	//---------------------------------------------------------------------------
	/// <summary>
	/// マルチプレイテスト ルーム選択Prefabコントローラ
	/// 前後ボタンでルームを選び、入室で state が Room、戻るで Exit になる（ボタンを離したフレームだけ）。
	/// </summary>
	///---------------------------------------------------------------------------
	public class cPrefabControllerTestUIMultiplayRoomDebug : aPrefabController
	{
		//---------------------------------------------------------------------------
		/// <summary>
		/// 選択状態
		/// </summary>
		///---------------------------------------------------------------------------
		public enum eState
		{
			/// <summary>
			/// Idle also covers frames where prev or next was released, because those only change
			/// the selection.
			/// </summary>
			Idle,
			Room,
			Exit,
		};

		private UILabel				m_QuestLabel;			// クエスト
		private UILabel				m_RoomLabel;			// 選択中のルーム
		private UIToggle			m_AddressOverride;		// 接続先の上書き
		private cMbUIControlButton	m_PrevButton;			// 前のルーム
		private cMbUIControlButton	m_NextButton;			// 次のルーム
		private cMbUIControlButton	m_EnterButton;			// 入室
		private cMbUIControlButton	m_ExitButton;			// 戻る

		private eState			m_State = eState.Idle;
		/// <summary>
		/// Starts as an empty array, not null, so the Length checks in Update and selectRoom work
		/// before SetRoom has run.
		/// </summary>
		private cMultiRoom[]	m_Rooms = new cMultiRoom[0];
		/// <summary>
		/// Index into m_Rooms; the wraparound arithmetic in Update keeps it within 0 to Length - 1
		/// whenever the list is non-empty.
		/// </summary>
		private int				m_Select;

		///---------------------------------------------------------------------------
		/// <summary>
		/// 選択状態
		/// </summary>
		///---------------------------------------------------------------------------
		public eState state
		{
			get { return m_State; }
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 選択中のルーム（ルームが無ければ null）
		/// </summary>
		///---------------------------------------------------------------------------
		public cMultiRoom selectRoom
		{
			// The bounds check makes an empty list give null instead of throwing.
			get { return ( m_Select >= 0 && m_Select < m_Rooms.Length ) ? m_Rooms[m_Select] : null; }
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 接続先の上書き
		/// </summary>
		///---------------------------------------------------------------------------
		public bool addressOverride
		{
			get { return m_AddressOverride.value; }
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		///---------------------------------------------------------------------------
		public cPrefabControllerTestUIMultiplayRoomDebug( aSceneController parentScene ) : base( parentScene )
		{
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 生成
		/// </summary>
		///---------------------------------------------------------------------------
		public IEnumerator create()
		{
			cAssetBundle ab = ResourceManager.Load( "UI/Test/UIMultiplayRoomDebug" );
			while( ab.IsLoading == true ) yield return null;

			ResourceManager.InstantiatePrefabUI( ab.Object, this, eLayer.UI, "" );
			ab.Unload( false );
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// ルーム一覧の設定
		/// </summary>
		///---------------------------------------------------------------------------
		public IEnumerator SetRoom( cMultiplayQuestData quest, cMultiRoom[] rooms )
		{
			while( IsInitialize == false ) yield return null;

			// A null list becomes an empty array, so later Length checks never dereference null.
			// The selection restarts at the first room whatever was picked before.
			m_Rooms = ( rooms != null ) ? rooms : new cMultiRoom[0];
			m_Select = 0;

			// A null quest clears the label; otherwise both IDs are shown, e.g. ID 12 and QuestID
			// 3405 give "Quest : 12 / Field : 3405".
			m_QuestLabel.text = ( quest != null ) ? ( "Quest : " + quest.ID + " / Field : " + quest.QuestID ) : string.Empty;
			updateRoomLabel();
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 選択中ルームの表示
		/// </summary>
		///---------------------------------------------------------------------------
		private void updateRoomLabel()
		{
			cMultiRoom room = selectRoom;
			if( room == null )
			{
				// Reached when the list is empty, since selectRoom then returns null.
				m_RoomLabel.text = "No Room";
				return;
			}
			// The position is shown 1-based. With m_Select 0 of 5 rooms, room_id 77, 2 of 4
			// players and friend set, it reads "1/5  Room : 77  Players : 2/4  (Friend)".
			m_RoomLabel.text = string.Format( "{0}/{1}  Room : {2}  Players : {3}/{4}{5}",
				m_Select + 1, m_Rooms.Length, room.room_id, room.players, room.capacity, room.friend ? "  (Friend)" : "" );
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 生成
		/// </summary>
		///---------------------------------------------------------------------------
		public override void Awake()
		{
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_QuestLabel		= indexer.getGameObject( "Quest" ).GetComponent<UILabel>();
			m_RoomLabel			= indexer.getGameObject( "Room" ).GetComponent<UILabel>();
			m_AddressOverride	= indexer.getGameObject( "AddressOverride" ).GetComponent<UIToggle>();
			m_PrevButton		= indexer.getGameObject( "Prev" ).GetComponent<cMbUIControlButton>();
			m_NextButton		= indexer.getGameObject( "Next" ).GetComponent<cMbUIControlButton>();
			m_EnterButton		= indexer.getGameObject( "Enter" ).GetComponent<cMbUIControlButton>();
			m_ExitButton		= indexer.getGameObject( "Exit" ).GetComponent<cMbUIControlButton>();

			ShowInit();
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 開始
		/// </summary>
		///---------------------------------------------------------------------------
		public override void Start()
		{
			InitializeEnd();
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 更新
		/// </summary>
		///---------------------------------------------------------------------------
		public override void Update()
		{
			// Reset before the early returns, so Room or Exit lasts exactly one frame and never
			// carries over while initializing, hidden or playing.
			m_State = eState.Idle;

			if( IsInitialize == false ) return;
			if( IsPlaying == true || IsHide == true ) return;

			// The Length guard avoids a modulo by zero; with no rooms a prev release falls through
			// to the next checks. Because prev and next are tested first, they win over Enter or
			// Exit released in the same frame.
			if( m_PrevButton.State == eBtnState.Release && m_Rooms.Length > 0 )
			{
				// Length is added before subtracting so the result stays non-negative: from 0 with
				// 5 rooms, (0 + 5 - 1) % 5 = 4, the last room.
				m_Select = ( m_Select + m_Rooms.Length - 1 ) % m_Rooms.Length;
				updateRoomLabel();
			}
			else if( m_NextButton.State == eBtnState.Release && m_Rooms.Length > 0 )
			{
				// From the last index wraps to the first: with 5 rooms, (4 + 1) % 5 = 0.
				m_Select = ( m_Select + 1 ) % m_Rooms.Length;
				updateRoomLabel();
			}
			else if( m_EnterButton.State == eBtnState.Release )
			{
				// Set even when the list is empty, so a caller reacting to Room may find
				// selectRoom null.
				m_State = eState.Room;
			}
			else if( m_ExitButton.State == eBtnState.Release )
			{
				m_State = eState.Exit;
			}
		}
	}
}
