/*
 * Drives a debug menu prefab where a tester types a quest ID, sets a direct-use toggle and picks
 * viewer, quest or exit. Awake binds the widgets through the indexer and puts back the ID and
 * toggle last written by save, and Start marks initialization finished. Each Update rewrites
 * state, so a choice is visible for one frame only. The owning scene polls state, reads
 * multiplayQuestID and questIdDirect, and calls save so the values come back the next time the
 * prefab is created.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Test
{
	//---------------------------------------------------------------------------
	/// <summary>
	/// マルチプレイテスト メニューPrefabコントローラ
	/// クエストIDの入力と、観戦/クエスト/終了の選択。state はボタンを離したフレームだけ Idle 以外になる。
	/// 入力したクエストIDと直接指定は save で端末に保存し、次回の生成時に戻す。
	/// </summary>
	///---------------------------------------------------------------------------
	public class cPrefabControllerTestUIMultiplayDebug : aPrefabController
	{
		//---------------------------------------------------------------------------
		/// <summary>
		/// 選択状態
		/// </summary>
		///---------------------------------------------------------------------------
		public enum eState
		{
			/// <summary>
			/// Idle is what state holds on every frame without a released button, including frames
			/// before initialization ends and frames where IsPlaying or IsHide is true.
			/// </summary>
			Idle,
			Viewer,
			Quest,
			Exit,
		};

		/// <summary>
		/// These keys are shared by save and Awake; renaming one loses the value stored under the
		/// old key.
		/// </summary>
		private const string KeyQuestID = "TEST_MULTIPLAY_QUEST_ID";
		private const string KeyQuestIDDirect = "TEST_MULTIPLAY_QUEST_ID_DIRECT";

		private UIInput				m_QuestIDInput;		// クエストID入力
		private UIToggle			m_DirectToggle;		// クエストIDの直接指定
		private cMbUIControlButton	m_ViewerButton;		// 観戦
		private cMbUIControlButton	m_QuestButton;		// クエスト
		private cMbUIControlButton	m_ExitButton;		// 終了

		private eState	m_State = eState.Idle;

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
		/// 入力されたマルチプレイクエストID（数値でなければ 0）
		/// </summary>
		///---------------------------------------------------------------------------
		public int multiplayQuestID
		{
			get
			{
				int id;
				// Any text int.TryParse rejects gives 0, so callers cannot tell an empty field
				// from a typed 0. That covers an empty field, letters, or a number past the int
				// range such as "9999999999".
				return int.TryParse( m_QuestIDInput.value, out id ) ? id : 0;
			}
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// クエストIDをフィールドIDとして直接使う
		/// </summary>
		///---------------------------------------------------------------------------
		public bool questIdDirect
		{
			get { return m_DirectToggle.value; }
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		///---------------------------------------------------------------------------
		public cPrefabControllerTestUIMultiplayDebug( aSceneController parentScene ) : base( parentScene )
		{
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 入力内容の保存
		/// </summary>
		///---------------------------------------------------------------------------
		public void save()
		{
			// The parsed number is stored, not the raw text, so input such as "abc" is saved as 0
			// and shows as "0" next time.
			PlayerPrefs.SetInt( KeyQuestID, multiplayQuestID );
			// PlayerPrefs has no bool setter, so the toggle is stored as 1 or 0 and read back in
			// Awake with != 0.
			PlayerPrefs.SetInt( KeyQuestIDDirect, questIdDirect ? 1 : 0 );
			// Writes the preferences to storage now instead of leaving them pending until the
			// application quits.
			PlayerPrefs.Save();
		}

		///---------------------------------------------------------------------------
		/// <summary>
		/// 生成
		/// </summary>
		///---------------------------------------------------------------------------
		public override void Awake()
		{
			// Every widget is found by child name through the indexer, so a renamed child in the
			// prefab breaks the lookup here.
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_QuestIDInput	= indexer.getGameObject( "QuestID" ).GetComponent<UIInput>();
			m_DirectToggle	= indexer.getGameObject( "Direct" ).GetComponent<UIToggle>();
			m_ViewerButton	= indexer.getGameObject( "Viewer" ).GetComponent<cMbUIControlButton>();
			m_QuestButton	= indexer.getGameObject( "Quest" ).GetComponent<cMbUIControlButton>();
			m_ExitButton	= indexer.getGameObject( "Exit" ).GetComponent<cMbUIControlButton>();

			// 前回の入力内容
			m_QuestIDInput.value	= PlayerPrefs.GetInt( KeyQuestID, 0 ).ToString();
			// A missing key reads as 0, so on first use the field shows "0" and the toggle is off.
			m_DirectToggle.value	= PlayerPrefs.GetInt( KeyQuestIDDirect, 0 ) != 0;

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
			// Reset before the early returns, so a Viewer, Quest or Exit value lasts exactly one
			// frame. It never sticks while the menu is initializing, hidden or playing an
			// animation.
			m_State = eState.Idle;

			if( IsInitialize == false ) return;
			if( IsPlaying == true || IsHide == true ) return;

			// If more than one button reports Release in the same frame, the else-if order makes
			// Viewer win over Quest, and Quest over Exit.
			if( m_ViewerButton.State == eBtnState.Release )
			{
				m_State = eState.Viewer;
			}
			else if( m_QuestButton.State == eBtnState.Release )
			{
				m_State = eState.Quest;
			}
			else if( m_ExitButton.State == eBtnState.Release )
			{
				m_State = eState.Exit;
			}
		}
	}
}
