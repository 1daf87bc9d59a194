/*
 * Runs the co-op sortie preparation screen. create builds five samurai thumbnails and the prefab,
 * and execute fills in the quest titles, the deck's samurai and the room status. execute then
 * loops until a button decides Result. Back, kunoichi and menu presses come from the shared header
 * in Menu, and the generic menu takes over input while it is shown. After the loop the screen
 * hides and releases the atlases of thumbnails whose checkState is true.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 協力プレイの出撃準備: クエストの見出しと目的, 編成中のデッキのサムライ, 部屋の有無.
	/// 出撃 (Next, 部屋が無ければ押せない), 編成 (Party), 戻る (Prev), くノ一 (Kunoichi),
	/// メニューのシーンは Exit.
	/// </summary>
	public class cPrefabControllerHomeUIMultiPlayStageEntry : aPrefabController
	{
		/// <summary>
		/// Number of deck slots; it sizes m_Thumb and matches the Samurai1 to Samurai5 anchors in
		/// the prefab.
		/// </summary>
		private const int DeckMax = 5;

		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_StartButton;
		private cMbUIControlButton m_PartyButton;
		private cPrefabControllerCommonSamuraiThumb[] m_Thumb;
		private cPrefabControllerHomeUIMultiPlayCommon m_Menu;
		private cPrefabControllerHomeUIQuestKunoichi m_Life;
		private cMbActorControllerHomeKunoichi m_ActorKunoichi;
		private cMultiplayQuestData m_Quest;
		private eBoostItem m_Boostid = eBoostItem.None;
		/// <summary>
		/// Continue while execute is looping; the final value tells the caller which way to go.
		/// </summary>
		private eMultiPlayCommonResult m_Result;

		public cPrefabControllerHomeUIMultiPlayStageEntry( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>
		/// Must be assigned before execute, because the input loop reads it without a null check.
		/// </summary>
		public cPrefabControllerHomeUIMultiPlayCommon Menu {
			get { return m_Menu; }
			set { m_Menu = value; }
		}
		/// <summary>くノ一の生命力表示 (シーンのもの)</summary>
		public cPrefabControllerHomeUIQuestKunoichi Life {
			get { return m_Life; }
			set { m_Life = value; }
		}
		/// <summary>ホームのくノ一 (出撃準備の間に出す)</summary>
		public cMbActorControllerHomeKunoichi ActorKunoichi {
			get { return m_ActorKunoichi; }
			set { m_ActorKunoichi = value; }
		}
		public cMultiplayQuestData Quest {
			get { return m_Quest; }
			set { m_Quest = value; }
		}
		/// <summary>持っていくブーストアイテム</summary>
		public eBoostItem Boostid {
			get { return m_Boostid; }
			set { m_Boostid = value; }
		}
		public eMultiPlayCommonResult Result {
			get { return m_Result; }
		}

		public IEnumerator create() {
			m_Thumb = new cPrefabControllerCommonSamuraiThumb[ DeckMax ];
			// The thumbnails are created before the prefab. After InstantiatePrefabUI, each is
			// re-rooted to its anchor and set to NoInput so it only displays.
			yield return cGameManager.StartCoroutine( cPrefabControllerCommonSamuraiThumb.createArray( ParentScene, m_Thumb, eLayer.UI, 1.0f ) );
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIMultiPlayStageEntry", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
			for( int i = 0; i < DeckMax; i++ ) {
				AddChildPrefabController( m_Thumb[ i ] );
				// Slot i goes under Samurai(i+1); for example, i = 0 uses Samurai1.
				m_Thumb[ i ].setRootObject( m_Indexer.getGameObject( "Samurai" + ( i + 1 ).ToString() ), false );
				m_Thumb[ i ].setButtonMode( eBtnInputMode.NoInput );
			}
		}

		/// <summary>questId の出撃準備を出し, ボタンを待つ</summary>
		public IEnumerator execute( int questId ) {
			while( !IsInitialize ) {
				yield return null;
			}
			cPlayer player = GameManager.ParamManager.Player;
			// Title labels are filled only when Quest was set before execute.
			if( m_Quest != null ) {
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Title", delegate( UILabel lbl ) {
					lbl.text = m_Quest.Title;
				} );
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "PartTitle", delegate( UILabel lbl ) {
					lbl.text = m_Quest.PartTitle;
				} );
			}
			for( int i = 0; i < DeckMax; i++ ) {
				// Empty deck slots show a blank thumb and skip atlas loading; filled slots load
				// their atlases one at a time before showing.
				cSamurai samurai = player.Deck.getSamurai( i );
				if( samurai == null ) {
					m_Thumb[ i ].setBlank();
					continue;
				}
				m_Thumb[ i ].setSamurai( samurai, eSamuraiThumbType.None );
				yield return cGameManager.StartCoroutine( m_Thumb[ i ].loadAtlas() );
				m_Thumb[ i ].Show( 0.0f );
			}
			cSceneControllerHomeMultiPlay scene = ParentScene as cSceneControllerHomeMultiPlay;
			// Without a multi-play scene parent, rooms count as available. With no room, NoRoom is
			// shown, the start button switches to TapBuzzer, and the loop below also refuses Next.
			bool room = scene == null || scene.IsRoomListOK;
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "NoRoom" ), !room );
			if( m_StartButton != null ) {
				m_StartButton.Mode = room ? eBtnInputMode.Enable : eBtnInputMode.TapBuzzer;
			}
			if( m_Life != null ) {
				m_Life.setKunoichi( player.Kunoichi );
				m_Life.Show( 0.0f );
			}

			m_Result = eMultiPlayCommonResult.Continue;
			Show( 0.0f );
			GenericUI.FadeIn();
			while( m_Result == eMultiPlayCommonResult.Continue ) {
				// Yielding before reading input means the frame that showed the screen is not read
				// as a press.
				yield return null;
				// While the generic menu is open, the other buttons are ignored; a non-empty scene
				// name from the menu ends the loop with Exit and is passed on through
				// Menu.NextScene.
				if( GenericUI.IsGenericMenuShow ) {
					string next = GenericUI.GetNextSceneName();
					if( next != string.Empty ) {
						m_Menu.NextScene = next;
						m_Result = eMultiPlayCommonResult.Exit;
					}
					continue;
				}
				// The order sets priority when several buttons fire in the same frame: back,
				// kunoichi, menu, party, start. MenuPress only opens the generic menu and leaves
				// Result at Continue.
				if( m_Menu.BackPress ) {
					m_Result = eMultiPlayCommonResult.Prev;
				} else if( m_Menu.KunoichiPress ) {
					m_Result = eMultiPlayCommonResult.Kunoichi;
				} else if( m_Menu.MenuPress ) {
					GenericUI.ShowGenericMenu();
				} else if( m_PartyButton != null && m_PartyButton.State == eBtnState.Release ) {
					m_Result = eMultiPlayCommonResult.Party;
				} else if( room && m_StartButton != null && m_StartButton.State == eBtnState.Release ) {
					m_Result = eMultiPlayCommonResult.Next;
				}
			}
			Hide( 0.0f );
			while( IsPlaying ) {
				yield return null;
			}
			// Atlases are released only after the hide animation has finished.
			foreach( cPrefabControllerCommonSamuraiThumb thumb in m_Thumb ) {
				if( thumb.checkState() ) {
					yield return cGameManager.StartCoroutine( thumb.releaseAtlas() );
				}
			}
		}

		public override void Awake() {
			m_Indexer		= this.Object.GetComponent<cMbUIControlIndexer>();
			m_StartButton	= m_Indexer.getUIController<cMbUIControlButton>( "StartButton" );
			m_PartyButton	= m_Indexer.getUIController<cMbUIControlButton>( "PartyButton" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}
	}
}
