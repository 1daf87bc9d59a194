/*
 * Runs the catalog screen as a chain of coroutines. Execute loops on m_MenuMode and hands each
 * mode to one screen coroutine. That coroutine builds a menu or thumbnail list, shows it and polls
 * m_Phase once per frame until Exit, then hides and releases the list and leaves the next mode in
 * m_MenuMode. Update calls checkButton each frame, which turns button releases and item presses
 * into m_Phase, m_MenuIndex and m_ThumbIndex; the screens read those values and reset them. Create
 * must run first to instantiate the prefabs, and Execute waits for IsInitialize before showing
 * anything. Picking a playable quest passes it to the parent scene through RequestQuest and
 * switches to Exit mode, which fades out and hides the screen.
 */
using UnityEngine;
using Samurai.UI;
using System.Collections;
using System.Linq;
using Samurai.App.Home.Catalog;
using Samurai.App.Common;

namespace Samurai.App.Home {
	public class cPrefabControllerHomeUICatalog : aPrefabController {
		/// <summary>
		/// Absolute x position given to the menu list while the character quest variation list is
		/// shown; the previous x is saved in m_MenuListOriginOffset and put back after the list is
		/// hidden.
		/// </summary>
		private const int c_CharaQuestListOffset = -100;

		/// <summary>
		/// Menu list x position saved by ExecuteStoryVariationSelect before it moves the list, and
		/// restored after the menu is hidden.
		/// </summary>
		private float m_MenuListOriginOffset;
		/// <summary>
		/// Parent scene cast once in the constructor; it supplies the catalog lists through Util,
		/// the common menu, the interruption flag and RequestQuest.
		/// </summary>
		private cSceneControllerHomeCatalog m_Parent;

		private UISprite m_Title;
		private GameObject m_MenuListUI = null;
		private GameObject m_ThumbListUI = null;
		private UIGrid m_MenuGrid;
		private UIGrid m_ThumbGrid;
		private UIScrollView m_MenuView;
		private UIScrollView m_ThumbView;
		private BoxCollider m_ThumbDrag;

		private cMbUIControlButton m_BtnMenu;
		private cMbUIControlButton m_BtnBack;

		/// <summary>
		/// Title sprite names read by setTitle at index (int)mode, so the entries must follow the
		/// declaration order of eMenuMode; a mode whose value is past the last entry would throw.
		/// </summary>
		private string[] m_TableTitle = new string[] {
			null,
			// TOP
			"index_Library",
			// ストーリー
			"index_Scenario",
			// 侍
			"index_SamuraiLibrary",
			// 武器
			"index_WeaponLibrary",
			// くノ一武器
			"index_WeaponLibrary",
			// アイテム
			"index_ItemLibrary",
			// 敵图鑑
			"index_EnemyLibrary",
			"index_Scenario",
			"index_Scenario",
			"index_Scenario",
			"index_Scenario",
			"index_Scenario",
			null
		};

		/// <summary>
		/// Menu items of the current list screen, filled by the Create*List helpers and set to null
		/// by ReleaseMenu; checkButton scans them only while the array is non-null.
		/// </summary>
		private cPrefabControllerHomeUICatalogListItem[] m_Menu = null;
		/// <summary>
		/// Thumbnails of the thumbnail screen; they exist only while ExecuteThumbSelect runs and
		/// are set back to null by ReleaseThumbs.
		/// </summary>
		private iPrefabControllerCommonThumb[] m_Thumbs = null;

		private cPrefabControllerCommonUIBackgroundSamurai m_BGSamurai;
		private cPrefabControllerHomeUICatalogItemTab m_ItemTab;
		/// <summary>
		/// Item category now shown in the Item list; when the item tab reports a different filter,
		/// ExecuteThumbSelect rebuilds the list with the new value.
		/// </summary>
		private int m_ItemFilter = 0;
		/// <summary>
		/// Scroll value for the thumbnail list: ShowThumbs records the base clipOffset.y,
		/// SaveOffset subtracts the clip offset at the moment of selection, and SetScroll moves the
		/// view by the result after a detail screen closes.
		/// </summary>
		private float m_ScrollOffsetY = 0f;
		/// <summary>
		/// Chapter (quest Story value) used to fetch the story part list or the event stage list;
		/// it is set when a story or event quest is chosen, or from the quest passed to Execute.
		/// </summary>
		private int m_ChapterSelect = -1;
		/// <summary>
		/// Part chosen in the story part list; together with m_ChapterSelect it selects the stage
		/// list.
		/// </summary>
		private int m_PartSelect = -1;
		/// <summary>
		/// Vertical scroll of the story quest list, measured when an entry is chosen and passed to
		/// ShowMenu on the next visit so the list reopens where it was; Back sets it to 0.
		/// </summary>
		private float m_StorySelectViewOffset = 0f;
		/// <summary>
		/// Same kind of saved scroll for the story part list only; the stage list always opens at
		/// its reset position.
		/// </summary>
		private float m_StorySelectPartViewOffset = 0f;

		/// <summary>
		/// Index of the pressed menu item, set by checkButton; -1 means none and each screen clears
		/// it on entry.
		/// </summary>
		private int m_MenuIndex = -1;

		/// <summary>
		/// Index of the pressed thumbnail, set by checkButton and set back to -1 after its detail
		/// screen closes.
		/// </summary>
		private int m_ThumbIndex = -1;

		/// <summary>
		/// Passed to getCharaVariation to load the variation list and to RequestQuest with the
		/// chosen quest.
		/// </summary>
		private int m_QuestSubIndex = -1; // どのシリーズのクエストを選択したか判別用

		/// <summary>
		/// Screen to run next. Execute dispatches on it, and each screen coroutine sets it before
		/// it returns; Exit ends the whole catalog.
		/// </summary>
		private eMenuMode m_MenuMode = eMenuMode.Top;

		/// <summary>
		/// Handshake between checkButton, which writes the input result, and the screen loops,
		/// which act on it and set it back to None or Exit.
		/// </summary>
		private ePhase m_Phase = ePhase.None;

		/// <summary>
		/// None waits for input, Menu opens the common menu, Back goes up one level, Select and
		/// ThumbSelect carry a chosen index, and Exit ends the current screen loop.
		/// </summary>
		private enum ePhase {
			None,
			Menu,
			Back,
			Select,
			ThumbSelect,
			Exit,
		}

		//==============================

		public cPrefabControllerHomeUICatalog( aSceneController parentScene ) : base( parentScene ) {
			// The explicit cast throws InvalidCastException if the parent scene is not a
			// cSceneControllerHomeCatalog.
			m_Parent = (cSceneControllerHomeCatalog)ParentScene;
		}

		//==============================

		public override void Awake() {
			// Finds the UI parts by name through the prefab's indexer; each name must exist in the
			// instantiated prefab.
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Title = indexer.getComponent<UISprite>("Title");
			m_MenuListUI = indexer.getGameObject("MenuListBase");
			m_ThumbListUI = indexer.getGameObject( "ThumbListBase" );
			m_MenuGrid = indexer.getComponent<UIGrid>("MenuGrid");
			m_ThumbGrid = indexer.getComponent<UIGrid>("ThumbGrid");
			m_ThumbDrag = indexer.getGameObject("ThumbDrag").GetComponent<BoxCollider>();

			m_BtnMenu = indexer.getComponent<cMbUIControlButton>( "BtnMenu" );
			m_BtnBack = indexer.getComponent<cMbUIControlButton>( "BtnBack" );

			m_MenuView = indexer.getComponent<UIScrollView>("MenuView");
			m_ThumbView = indexer.getComponent<UIScrollView>("ThumbView");

			this.ShowInit();
		}

		//==============================

		public override void Start() {
			this.InitializeEnd();
		}

		//==============================

		public override void Update() {
			// Input is polled only once initialization has finished and while IsPlaying is false.
			if ( false == this.IsInitialize ) {
				return;
			}
			if ( true == this.IsPlaying ) {
				return;
			}

			// ボタンチェック
			this.checkButton();
		}

		//==============================

		private void checkButton() {

			// Later checks overwrite earlier ones: a menu item or thumbnail press wins over the
			// Menu button, and the Menu button wins over Back within the same frame.
			if ( m_BtnBack != null ) {
				// Back is triggered by releasing the on-screen button or by the BackButton flag,
				// and the flag counts only while no dialog or generic menu is open.
				if ( m_BtnBack.State == eBtnState.Release || (BackButton && isBackButtonEnable()) ) {
					m_Phase = ePhase.Back;
				}
			}
			if ( m_BtnMenu != null && m_BtnMenu.State == eBtnState.Release ) {
				m_Phase = ePhase.Menu;
			}

			if ( m_Menu != null ) {
				for ( int i = 0; i < m_Menu.Length; i++ ) {
					cPrefabControllerHomeUICatalogListItem btn = m_Menu[i];
					if ( btn == null ) { continue; }
					// The first pressed item wins, and the return keeps a thumbnail press in the
					// same frame from being handled.
					if ( btn.Press ) {
						m_MenuIndex = i;
						m_Phase = ePhase.Select;
						return;
					}
				}
			}

			if ( m_Thumbs != null ) {
				for ( int i = 0; i < m_Thumbs.Length; i++ ) {
					iPrefabControllerCommonThumb btn = m_Thumbs[i];
					if ( btn == null ) { continue; }
					if ( btn.Press ) {
						// A press on an Unknown thumbnail is consumed without selecting anything,
						// and the return still stops the scan.
						if ( !btn.Unknown ) {
							m_ThumbIndex = i;
							m_Phase = ePhase.ThumbSelect;
						}
						return;
					}
				}
			}
		}

		//==============================

		public bool isBackButtonEnable() {
			// Back input is ignored while a dialog or the generic menu is open.
			if ( GenericUI.IsShowDialog || GenericUI.IsGenericMenuShow ) {
				return false;
			}
			return true;
		}
		//==============================

		public override void OnDestroy() {
			// The item tab is a separate controller made in Create, so it is destroyed here
			// together with this controller.
			if ( m_ItemTab != null ) {
				m_ItemTab.Destroy( true );
			}
		}

		//==============================

		public IEnumerator Create() {
			// Loads the item tab prefab first and then the main catalog prefab bound to this
			// controller, yielding each frame until its bundle finishes loading and unloading the
			// bundle after instantiation.
			cResourceManager rm = ParentScene.ResourceManager;
			m_ItemTab = new cPrefabControllerHomeUICatalogItemTab( ParentScene );
			{
				cAssetBundle ab = rm.Load( "UI/Home/UICatalogItemTab", false );
				while ( ab.IsLoading ) { yield return null; }
				rm.InstantiatePrefabUI( ab.Object, m_ItemTab, eLayer.UI, string.Empty );
				ab.Unload( false );
			}
			{
				cAssetBundle ab = rm.Load( "UI/Home/UICatalog", false );
				while ( ab.IsLoading ) { yield return null; }
				rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
				ab.Unload( false );
			}
		}

		// メニュー生成
		private IEnumerator CreateMenu( params eMenuMode[] modelist ) {
			// The array is sized to the mode count and filled by CreateMenuList, one item per mode
			// in the given order.
			int len = modelist.Length;
			m_Menu = new cPrefabControllerHomeUICatalogListItem[len];

			yield return cGameManager.StartCoroutine( cPrefabControllerHomeUICatalogListItem.CreateMenuList(
				m_Parent,
				m_MenuGrid,
				m_Menu,
				modelist
			) );
		}

		// メニュー削除
		private IEnumerator ReleaseMenu() {
			// Releases the list resources first, then destroys each item; clearing m_Menu stops
			// checkButton from scanning destroyed items.
			if ( m_Menu == null ) { yield break; }
			yield return cGameManager.StartCoroutine( cPrefabControllerHomeUICatalogListItem.ReleaseList( m_Menu ) );
			foreach ( cPrefabControllerHomeUICatalogListItem item in m_Menu ) {
				item.Destroy( true );
			}
			m_Menu = null;
		}

		// メニュー表示
		private IEnumerator ShowMenu( float movePosition = 0f ) {
			// Starts the in animation, shows the items and resets the scroll, then shifts the view
			// by movePosition while moving the panel clip the opposite way. For example, with
			// movePosition 40 the view moves up 40 and clipOffset.y drops by 40, so the list opens
			// scrolled to a saved point.
			if ( m_MenuListUI == null ) { yield break; }
			m_MenuListUI
				.GetComponent<aMbUIInOutAnimation>()
				.ShowSelf();

			if ( m_Menu != null ) {
				foreach ( cPrefabControllerHomeUICatalogListItem item in m_Menu ) {
					item.Show();
				}

				// ScrollView位置リセット
				m_MenuView.ResetPosition();
				m_MenuView.InitScrollBounds( false, true );
				Vector3 defPos = m_MenuView.transform.localPosition;
				m_MenuView.transform.localPosition = new Vector3(
					defPos.x,
					defPos.y + movePosition,
					defPos.z
				);
				Vector2 cpos = m_MenuView.panel.clipOffset;
				m_MenuView.panel.clipOffset = new Vector2( cpos.x, cpos.y - movePosition);
			}

			// IN表示終了待ち
			while ( m_MenuListUI.GetComponent<aMbUIInOutAnimation>().IsPlaying ) { yield return null; }
		}

		// メニュー非表示
		private IEnumerator HideMenu() {
			// Items are hidden only after the out animation has finished, so they stay visible
			// while the list slides out.
			if ( m_MenuListUI == null ) { yield break; }
			m_MenuListUI
				.GetComponent<aMbUIInOutAnimation>()
				.HideSelf();

			// OUT表示終了待ち
			while ( m_MenuListUI.GetComponent<aMbUIInOutAnimation>().IsPlaying ) { yield return null; }

			if ( m_Menu != null ) {
				foreach ( cPrefabControllerHomeUICatalogListItem item in m_Menu ) {
					item.Hide();
				}
			}
		}

		// サムネール情報削除
		private void ReleaseThumbs() {
			// Each thumbnail is removed from this controller's children before it is destroyed.
			if ( m_Thumbs == null ) { return; }
			foreach ( iPrefabControllerCommonThumb item in m_Thumbs ) {
				this.RemoveChildPrefabController( item );
				item.Destroy( true );
			}
			m_Thumbs = null;
		}

		// サムネール表示
		private IEnumerator ShowThumbs() {
			if ( m_ThumbListUI == null ) { yield break; }
			m_ThumbListUI
				.GetComponent<aMbUIInOutAnimation>()
				.ShowSelf();

			if ( m_Thumbs != null ) {
				foreach ( iPrefabControllerCommonThumb item in m_Thumbs ) {
					item.Show();
				}

				// ScrollView位置リセット
				m_ThumbView.ResetPosition();
				m_ThumbView.InitScrollBounds( false, true );
				// Base clip offset right after the reset; SaveOffset later measures the user's
				// scroll against it.
				m_ScrollOffsetY = m_ThumbView.panel.clipOffset.y;
			}
			// IN表示終了待ち
			while ( m_ThumbListUI.GetComponent<aMbUIInOutAnimation>().IsPlaying ) { yield return null; }
		}

		// サムネール非表示
		private IEnumerator HideThumbs() {
			if ( m_ThumbListUI == null ) { yield break; }
			m_ThumbListUI
				.GetComponent<aMbUIInOutAnimation>()
				.HideSelf();

			// OUT表示終了待ち
			while ( m_ThumbListUI.GetComponent<aMbUIInOutAnimation>().IsPlaying ) { yield return null; }
			if ( m_Thumbs == null ) { yield break; }
			foreach ( iPrefabControllerCommonThumb item in m_Thumbs ) {
				item.Hide();
			}
		}
		// TOPへ戻り、終了准备を行う
		private void ExitSequence() {
			// Setting both fields ends the running screen loop and then Execute's dispatch loop.
			m_MenuMode = eMenuMode.Exit;
			m_Phase = ePhase.Exit;
		}

		// タイトル変更
		private void setTitle( eMenuMode mode ) {
			if ( m_Title == null ) { return; }
			// Sprite name looked up in m_TableTitle by the mode's integer value.
			m_Title.spriteName = m_TableTitle[(int)mode];
		}

		//==============================
		// TOP画面処理
		public IEnumerator ExecuteTop() {
			// Clears any selection or phase left over from the previous screen so that it does not
			// fire as soon as the new list appears.
			m_MenuIndex = -1;
			m_Phase = ePhase.None;

			setTitle( eMenuMode.Top );
			yield return cGameManager.StartCoroutine(
				this.CreateMenu(
					eMenuMode.Scenario,
					eMenuMode.Samurai,
					eMenuMode.Weapon,
					eMenuMode.KunoichiWeapon,
					eMenuMode.Item,
					eMenuMode.Enemy
				)
			);

			m_MenuView.ResetPosition();

			yield return cGameManager.StartCoroutine( this.ShowMenu() );

			// Select jumps to the mode of the pressed entry, Menu runs the common menu and leaves
			// the catalog if that menu reports an interruption, and Back on the top screen closes
			// the catalog.
			while ( m_Phase != ePhase.Exit ) {
				switch ( m_Phase ) {
				case ePhase.Select:
					m_Phase = ePhase.None;
					if ( m_MenuIndex >= 0 ) {
						cPrefabControllerHomeUICatalogListItem item = m_Menu[m_MenuIndex];
						m_MenuMode = item.GetMode();
						m_Phase = ePhase.Exit;
					}
					break;
				case ePhase.Menu:
					m_Phase = ePhase.None;
					yield return cGameManager.StartCoroutine( m_Parent.ExecCommonMenu() );
					if ( m_Parent.IsInterruptedByCommonMenu ) {
						this.ExitSequence();
					}
					break;
				case ePhase.Back:
					this.ExitSequence();
					break;
				}
				yield return null;
			}

			// The list is hidden before it is released, so the out animation plays on live items.
			yield return cGameManager.StartCoroutine( this.HideMenu() );
			yield return cGameManager.StartCoroutine( this.ReleaseMenu() );
		}

		//==============================
		// ストーリー画面
		public IEnumerator ExecuteStory() {
			m_MenuIndex = -1;
			m_Phase = ePhase.None;

			setTitle( eMenuMode.Scenario );
			yield return cGameManager.StartCoroutine(
				this.CreateMenu(
					eMenuMode.StoryQuest,
					eMenuMode.CharaQuest,
					eMenuMode.EventQuest
				)
			);

			m_MenuView.ResetPosition();

			yield return cGameManager.StartCoroutine( this.ShowMenu() );

			// Same loop as the top screen, except that Back returns to the top list instead of
			// leaving the catalog.
			while ( m_Phase != ePhase.Exit ) {
				switch ( m_Phase ) {
				case ePhase.Select:
					if ( m_MenuIndex >= 0 ) {
						cPrefabControllerHomeUICatalogListItem item = m_Menu[m_MenuIndex];
						m_MenuMode = item.GetMode();
						m_Phase = ePhase.Exit;
					}
					break;
				case ePhase.Menu:
					m_Phase = ePhase.None;
					yield return cGameManager.StartCoroutine( m_Parent.ExecCommonMenu() );
					if ( m_Parent.IsInterruptedByCommonMenu ) {
						this.ExitSequence();
					}
					break;
				case ePhase.Back:
					m_MenuMode = eMenuMode.Top;
					m_Phase = ePhase.Exit;
					break;
				}
				yield return null;
			}
			yield return cGameManager.StartCoroutine( this.HideMenu() );
			yield return cGameManager.StartCoroutine( this.ReleaseMenu() );
		}

		//==============================
		// ストーリー選択
		private IEnumerator ExecuteStorySelect() {
			m_MenuIndex = -1;
			m_Phase = ePhase.None;

			setTitle( eMenuMode.Scenario );

			// Picks the quest list for the current mode; any other mode falls back to the story
			// menu without building anything.
			cCatalogList questlist = null;
			switch ( m_MenuMode ) {
			case eMenuMode.StoryQuest:
				questlist = m_Parent.Util.StoryQuestList;
				break;
			case eMenuMode.CharaQuest:
				questlist = m_Parent.Util.CharaQuestList;
				break;
			case eMenuMode.EventQuest:
				questlist = m_Parent.Util.EventQuestList;
				break;
			default:
				m_MenuMode = eMenuMode.Scenario;
				yield break;
			}
			// An empty list returns to the story menu at once.
			int len = questlist.CountMaxList;
			if ( 0 == len ) {
				m_MenuMode = eMenuMode.Scenario;
				yield break;
			}
			m_Menu = new cPrefabControllerHomeUICatalogListItem[len];


			yield return cGameManager.StartCoroutine( cPrefabControllerHomeUICatalogListItem.CreateQuestList(
				ParentScene,
				m_MenuGrid,
				m_Menu,
				questlist
			) );

			cQuestInfomation quest = null;
			m_MenuView.ResetPosition();
			// Position is captured after the reset and before ShowMenu applies the saved shift, so
			// the offset stored on selection includes both the restored shift and any new
			// scrolling. For example, defPos.y 10 and a final y of 50 store 40.
			Vector3 defPos = Vector3.zero;
			defPos = m_MenuView.transform.localPosition;

			yield return cGameManager.StartCoroutine( this.ShowMenu( m_StorySelectViewOffset ) );

			while ( m_Phase != ePhase.Exit ) {
				switch ( m_Phase ) {
				case ePhase.Select:
					if ( m_MenuIndex >= 0 ) {
						cPrefabControllerHomeUICatalogListItem item = m_Menu[m_MenuIndex];
						quest = item.GetQuest();

						m_Phase = ePhase.None;
						m_QuestSubIndex = m_MenuIndex;
						// Character quests open their variation list with the row index as
						// m_QuestSubIndex, Scenario quests open the part list of their chapter,
						// and Event and Key quests open the event stage list. Any other genre ends
						// the loop and is requested after the list is hidden.
						if ( quest.Genre == eQuestGenre.Chara ) {
							m_Phase = ePhase.Exit;
							m_MenuMode = eMenuMode.CharaQuestSub;
						}
						else if ( quest.Genre == eQuestGenre.Scenario ) {
							m_Phase = ePhase.Exit;
							m_MenuMode = eMenuMode.StoryQuestPart;
							m_ChapterSelect = quest.Story;
						}
						else if ( quest.Genre == eQuestGenre.Event ) {
							m_Phase = ePhase.Exit;
							m_MenuMode = eMenuMode.EventQuestStage;
							m_ChapterSelect = quest.Story;
						}
						else if ( quest.Genre == eQuestGenre.Key ) {
							m_Phase = ePhase.Exit;
							m_MenuMode = eMenuMode.EventQuestStage;
							m_ChapterSelect = quest.Story;
						}
						else if ( quest != null ) {
							m_Phase = ePhase.Exit;
						}
						m_StorySelectViewOffset = m_MenuView.transform.localPosition.y - defPos.y;
					}
					break;
				case ePhase.Menu:
					m_Phase = ePhase.None;
					yield return cGameManager.StartCoroutine( m_Parent.ExecCommonMenu() );
					if ( m_Parent.IsInterruptedByCommonMenu ) {
						this.ExitSequence();
					}
					break;
				case ePhase.Back:
					// Back also forgets the saved scroll, so the next visit starts at the top.
					m_MenuMode = eMenuMode.Scenario;
					m_Phase = ePhase.Exit;
					m_StorySelectViewOffset = 0f;
					break;
				}
				yield return null;
			}

			yield return cGameManager.StartCoroutine( this.HideMenu() );
			yield return cGameManager.StartCoroutine( this.ReleaseMenu() );

			// Only genres that did not move to a sub-screen are requested here; the request is
			// followed by ExitSequence, which leaves the catalog.
			if ( quest != null ) {
				if ( quest.Genre != eQuestGenre.Scenario && quest.Genre != eQuestGenre.Event && quest.Genre != eQuestGenre.Key ) {
					m_Parent.RequestQuest( quest, m_QuestSubIndex );
					this.ExitSequence();
				}
			}
		}

		//==============================
		// ストーリーサブ選択
		private IEnumerator ExecuteStoryVariationSelect() {
			m_MenuIndex = -1;
			m_Phase = ePhase.None;

			eMenuMode returnMode = eMenuMode.None;

			setTitle( eMenuMode.Scenario );

			cCatalogVariationList questlist = null;
			cSamurai sam = null;

			switch ( m_MenuMode ) {
			case eMenuMode.CharaQuestSub:
				// Only CharaQuestSub is handled; the variation list comes from the series index
				// stored in m_QuestSubIndex.
				questlist = m_Parent.Util.getCharaVariation( m_QuestSubIndex );

				// The first quest's TermSamurai decides which samurai is built for the list marks
				// and the background image.
				cQuestInfomation questtop = questlist.getFirst<cQuestInfomation>();
				// キャラクエストの上にキャラマークをつけるため侍を生成
				sam = new cSamurai( ParentScene.ParamManager.getSamuraiData( questtop.TermSamurai ) ,0);
				// Back from the variation list goes to the character quest thumbnail screen.
				returnMode = eMenuMode.CharaQuest;

				break;
			}

			int len = questlist.Count;
			if ( 0 == len ) {
				m_MenuMode = eMenuMode.Scenario;
				yield break;
			}

			// SetMenuOffset replaces x instead of adding to it, so the old x is saved first and
			// the list is placed at exactly -100 while this screen is shown.
			m_MenuListOriginOffset = m_MenuListUI.transform.localPosition.x;
			SetMenuOffset( m_MenuListUI, c_CharaQuestListOffset );
			
			m_Menu = new cPrefabControllerHomeUICatalogListItem[len];

			yield return cGameManager.StartCoroutine( cPrefabControllerHomeUICatalogListItem.CreateQuestSubList(
				ParentScene,
				m_MenuGrid,
				m_Menu,
				questlist,
				sam
			) );

			cQuestInfomation quest = null;

			m_MenuView.ResetPosition();

			yield return cGameManager.StartCoroutine( this.ShowMenu() );

			// シリーズ選択の背景用に侍を生成
			m_BGSamurai = new cPrefabControllerCommonUIBackgroundSamurai( ParentScene );
			yield return cGameManager.StartCoroutine( m_BGSamurai.Create() );
			yield return cGameManager.StartCoroutine( sam.loadAtlas() );
			m_BGSamurai.SetPosForCatalog();
			m_BGSamurai.SetColorWhite();
			m_BGSamurai.setAtlas( sam.getAtlas() );
			m_BGSamurai.Show(0.0f);

			while ( m_Phase != ePhase.Exit ) {
				switch ( m_Phase ) {
				case ePhase.Select:
					if ( m_MenuIndex >= 0 ) {
						cPrefabControllerHomeUICatalogListItem item = m_Menu[ m_MenuIndex ];
						quest = item.GetQuest();

						// Any valid selection ends the loop; the quest is requested only after the
						// list and background are torn down.
						m_Phase = ePhase.Exit;
					}
					break;
				case ePhase.Menu:
					m_Phase = ePhase.None;
					yield return cGameManager.StartCoroutine( m_Parent.ExecCommonMenu() );
					if ( m_Parent.IsInterruptedByCommonMenu ) {
						this.ExitSequence();
					}
					break;
				case ePhase.Back:
					m_MenuMode = returnMode;
					m_Phase = ePhase.Exit;
					break;
				}
				yield return null;
			}

			// Hides the list, puts its x position back, releases the items, then hides the
			// background, releases the samurai atlas and destroys the background controller.
			yield return cGameManager.StartCoroutine( this.HideMenu() );
			SetMenuOffset( m_MenuListUI, m_MenuListOriginOffset );
			yield return cGameManager.StartCoroutine( this.ReleaseMenu() );

			// シリーズ選択の背景を削除
			m_BGSamurai.Hide(0.0f);
			sam.releaseAtlas();
			if ( m_BGSamurai != null ) {
				m_BGSamurai.Destroy( true );
				m_BGSamurai = null;
			}

			// The chosen variation is requested together with its series index, and the catalog
			// then exits.
			if ( quest != null ) {
				m_Parent.RequestQuest( quest, m_QuestSubIndex );
				this.ExitSequence();
			}
		}

		//==============================
		// ストーリー章選択
		public IEnumerator ExecuteStoryPartAndStageSelect() {
			m_MenuIndex = -1;
			m_Phase = ePhase.None;

			eMenuMode returnMode = eMenuMode.None;

			setTitle( eMenuMode.Scenario );

			cQuestInfomation[] questlist = null;
			// The part list steps back to the story quest list, and the stage list steps back to
			// the part list of the same chapter.
			switch ( m_MenuMode ) {
			case eMenuMode.StoryQuestPart:
				questlist = m_Parent.Util.getPartList( m_ChapterSelect );
				returnMode = eMenuMode.StoryQuest;
				break;
			case eMenuMode.StoryQuestStage:
				questlist = m_Parent.Util.getStageList( m_ChapterSelect, m_PartSelect );
				returnMode = eMenuMode.StoryQuestPart;
				break;
			}
			int len = questlist.Length;
			// An empty list steps straight back to the previous level.
			if ( 0 == len ) {
				m_MenuMode = returnMode;
				yield break;
			}
			m_Menu = new cPrefabControllerHomeUICatalogListItem[len];

			// The last argument is true only for the stage list.
			yield return cGameManager.StartCoroutine(
				cPrefabControllerHomeUICatalogListItem.CreateQuestPartStageList(
					ParentScene,
					m_MenuGrid,
					m_Menu,
					questlist,
					m_MenuMode == eMenuMode.StoryQuestStage
				)
			);

			cQuestInfomation quest = null;
			m_MenuView.ResetPosition();
			// Only the part list reopens at its saved scroll; the stage list starts at the reset
			// position.
			float movePos = 0f;
			if ( m_MenuMode == eMenuMode.StoryQuestPart ) {
				movePos = m_StorySelectPartViewOffset;
			}
			Vector3 defPos = Vector3.zero;
			defPos = m_MenuView.transform.localPosition;

			yield return cGameManager.StartCoroutine( this.ShowMenu( movePos ) );

			while ( m_Phase != ePhase.Exit ) {
				switch ( m_Phase ) {
				case ePhase.Select:
					if ( m_MenuIndex >= 0 ) {
						// In the part list a selection records the part and its scroll, then moves
						// to the stage list. In the stage list the quest is read from questlist at
						// the same index, not from the item.
						if ( m_MenuMode == eMenuMode.StoryQuestPart ) {
							m_MenuMode = eMenuMode.StoryQuestStage;
							m_PartSelect = questlist[m_MenuIndex].Part;
							m_Phase = ePhase.Exit;
							m_StorySelectPartViewOffset = m_MenuView.transform.localPosition.y - defPos.y;
						}
						else {
							quest = questlist[m_MenuIndex];
							m_Phase = ePhase.Exit;
						}
					}
					break;
				case ePhase.Menu:
					m_Phase = ePhase.None;
					yield return cGameManager.StartCoroutine( m_Parent.ExecCommonMenu() );
					if ( m_Parent.IsInterruptedByCommonMenu ) {
						this.ExitSequence();
					}
					break;
				case ePhase.Back:
					// Back from the part list drops its saved scroll.
					if ( m_MenuMode == eMenuMode.StoryQuestPart ) {
						m_StorySelectPartViewOffset = 0f;
					}
					m_MenuMode = returnMode;
					m_Phase = ePhase.Exit;
					break;
				}
				yield return null;
			}

			yield return cGameManager.StartCoroutine( this.HideMenu() );
			yield return cGameManager.StartCoroutine( this.ReleaseMenu() );

			// The stage quest is requested with m_QuestSubIndex, and the catalog then exits.
			if ( quest != null ) {
				m_Parent.RequestQuest( quest, m_QuestSubIndex );
				this.ExitSequence();
			}
		}

		//==============================
		// イベントステージ選択
		public IEnumerator ExecuteEventStageSelect() {
			m_MenuIndex = -1;
			m_Phase = ePhase.None;

			setTitle( eMenuMode.EventQuest );

			// Stage list of the event chapter stored in m_ChapterSelect; Back or an empty list
			// returns to the event quest list.
			cQuestInfomation[] questlist = m_Parent.Util.getEventStage( m_ChapterSelect );
			eMenuMode returnMode = eMenuMode.EventQuest;

			int len = questlist.Length;
			if ( 0 == len ) {
				m_MenuMode = returnMode;
				yield break;
			}
			m_Menu = new cPrefabControllerHomeUICatalogListItem[len];

			yield return cGameManager.StartCoroutine(
				cPrefabControllerHomeUICatalogListItem.CreateEventQuestStageList(
					ParentScene,
					m_MenuGrid,
					m_Menu,
					questlist
				)
			);

			cQuestInfomation quest = null;
			m_MenuView.ResetPosition();

			yield return cGameManager.StartCoroutine( this.ShowMenu() );

			while ( m_Phase != ePhase.Exit ) {
				switch ( m_Phase ) {
				case ePhase.Select:
					if ( m_MenuIndex >= 0 ) {
						quest = questlist[m_MenuIndex];
						m_Phase = ePhase.Exit;
					}
					break;
				case ePhase.Menu:
					m_Phase = ePhase.None;
					yield return cGameManager.StartCoroutine( m_Parent.ExecCommonMenu() );
					if ( m_Parent.IsInterruptedByCommonMenu ) {
						this.ExitSequence();
					}
					break;
				case ePhase.Back:
					m_MenuMode = returnMode;
					m_Phase = ePhase.Exit;
					break;
				}
				yield return null;
			}

			yield return cGameManager.StartCoroutine( this.HideMenu() );
			yield return cGameManager.StartCoroutine( this.ReleaseMenu() );

			if ( quest != null ) {
				// Event stages are requested with -1 as the sub index.
				m_Parent.RequestQuest( quest, -1 );
				this.ExitSequence();
			}
		}

		//==============================
		// 図鑑実行
		public IEnumerator Execute(cQuestInfomation quest = null, int subindex = -1 ) {
			// Starts at the top list and waits until initialization has finished before showing
			// the screen.
			m_MenuMode = eMenuMode.Top;
			while ( false == this.IsInitialize ) {
				yield return null;
			}	
			this.Show();


			GenericUI.FadeIn( 0f );
			bool loop = true;
			// A given quest reopens the catalog at that quest's list. Scenario opens the stage
			// list of its chapter and part, Chara opens the variation list for subindex, Event and
			// Key open the event stage list, None keeps the top list, and any other genre opens
			// the event quest list.
			if ( quest != null ) {
				switch ( quest.Genre ) {
				case eQuestGenre.Scenario:
					m_MenuMode = eMenuMode.StoryQuestStage;
					m_ChapterSelect = quest.Story;
					m_PartSelect = quest.Part;
					break;
				case eQuestGenre.Chara:
					m_MenuMode = eMenuMode.CharaQuestSub;
					m_QuestSubIndex = subindex;
					break;
				case eQuestGenre.Event:
					m_ChapterSelect = quest.Story;
					m_MenuMode = eMenuMode.EventQuestStage;
					break;
				case eQuestGenre.Key:
					m_ChapterSelect = quest.Story;
					m_MenuMode = eMenuMode.EventQuestStage;
					break;
				case eQuestGenre.None:
					break;
				default:
					m_MenuMode = eMenuMode.EventQuest;
					break;
				}
			}
			// Each screen coroutine returns after it has set the next mode, and the loop
			// dispatches that mode on the following frame until Exit.
			while ( loop ) {
				switch ( m_MenuMode ) {
				case eMenuMode.Top:
					yield return cGameManager.StartCoroutine( this.ExecuteTop() );
					break;
				case eMenuMode.Scenario:
					yield return cGameManager.StartCoroutine( this.ExecuteStory() );
					break;
				case eMenuMode.StoryQuest:
				case eMenuMode.EventQuest:
					yield return cGameManager.StartCoroutine( this.ExecuteStorySelect() );
					break;
				case eMenuMode.StoryQuestPart:
				case eMenuMode.StoryQuestStage:
					yield return cGameManager.StartCoroutine( this.ExecuteStoryPartAndStageSelect() );
					break;
				case eMenuMode.CharaQuestSub:
					yield return cGameManager.StartCoroutine( this.ExecuteStoryVariationSelect() );
					break;
				case eMenuMode.EventQuestStage:
					yield return cGameManager.StartCoroutine( this.ExecuteEventStageSelect() );
					break;
				case eMenuMode.Samurai:
				case eMenuMode.Weapon:
				case eMenuMode.KunoichiWeapon:
				case eMenuMode.Item:
				case eMenuMode.Enemy:
				case eMenuMode.CharaQuest:
					yield return cGameManager.StartCoroutine( this.ExecuteThumbSelect() );
					break;
				case eMenuMode.Exit:
					loop = false;
					break;
				}
				yield return null;
			}
			//==============================

			GenericUI.FadeOut(0f);
			while ( GenericUI.IsFadePlaying ) { yield return null; }

			this.Hide( 0f );
		}

		//==============================
		// サムネール選択
		private IEnumerator ExecuteThumbSelect() {
			m_MenuIndex = -1;
			m_Phase = ePhase.None;

			// Chooses the thumbnail source for the mode; the Item list is filtered by
			// m_ItemFilter, and any other mode returns to the top list.
			cCatalogList list = null;
			switch ( m_MenuMode ) {
			case eMenuMode.Enemy:
				list = m_Parent.Util.EnemyList;
				break;
			case eMenuMode.Samurai:
				list = m_Parent.Util.SamuraiList;
				break;
			case eMenuMode.Weapon:
				list = m_Parent.Util.WeaponList;
				break;
			case eMenuMode.KunoichiWeapon:
				list = m_Parent.Util.KunoichiWeaponList;
				break;
			case eMenuMode.Item:
				list = m_Parent.Util.getItemList( m_ItemFilter );
				break;
			case eMenuMode.CharaQuest:
				list = m_Parent.Util.CharaQuestList;
				break;
			default:
				m_MenuMode = eMenuMode.Top;
				yield break;
			}

			setTitle( m_MenuMode );

			int len = list.CountMaxList;
			// An empty list returns to the top list without building thumbnails.
			if ( 0 == len ) {
				m_MenuMode = eMenuMode.Top;
				yield break;
			}
			m_Thumbs = new iPrefabControllerCommonThumb[len];

			yield return cGameManager.StartCoroutine( cThumbItem.CreateThumbList(
				m_Parent,
				m_ThumbGrid,
				m_Thumbs,
				list
			) );

			// The atlas manager runs alongside the screen and is not awaited here; its finish is
			// awaited during teardown.
			cThumbAtlasManager ThumbManager = new cThumbAtlasManager();
			ThumbManager.add( m_Thumbs, m_ThumbDrag );
			cGameManager.StartCoroutine( ThumbManager.execute() );


			m_ThumbView.ResetPosition();

			yield return cGameManager.StartCoroutine( this.ShowThumbs() );

			// The item tab is shown only for the Item list, and only if it is not already visible
			// from a previous pass.
			if ( m_MenuMode == eMenuMode.Item && false == m_ItemTab.IsShow ) {
				m_ItemTab.Show();
			}

			// Set when the item filter changes. The loop then breaks with m_MenuMode still Item,
			// the thumbnails are torn down while the tab stays visible, and Execute runs this
			// screen again with the new filter.
			bool reentry = false; //リエントリーフラグ

			while ( m_Phase != ePhase.Exit ) {
				if ( reentry ) { break; }
				switch ( m_Phase ) {
				case ePhase.ThumbSelect:
					if ( m_ThumbIndex >= 0 ) {
						// Records the scroll position before a detail screen opens, so SetScroll
						// can restore it afterwards.
						SaveOffset( m_MenuMode, m_ThumbView.panel.clipOffset.y );
						SoundManager.PlaySE( "se009", false, string.Empty, string.Empty );
						iPrefabControllerCommonThumb thumb = m_Thumbs[m_ThumbIndex];
						// インベントリ処理
						if ( m_MenuMode == eMenuMode.Item ) {
							// Before the simple detail view opens, the catalog item's Count is
							// replaced with the player's owned count, or 0 when the player has
							// none.
							cItem item = ( thumb as cPrefabControllerCommonItemThumb ).Item;
							cItem mine = ParamManager.Player.ItemList.find( item.Category, item.ID );
							item.Count = ( mine != null ) ? mine.Count : 0;
							yield return cGameManager.StartCoroutine( cPrefabControllerHomeUIItemDetail.ShowDetail( item, this, eLayer.UI, cPrefabControllerHomeUIItemDetail.eMode.Simple ) );
						}
						// 侍詳細
						else if ( m_MenuMode == eMenuMode.Samurai ) {
							// One entry per list slot, with null for slots that are not open, so
							// that m_ThumbIndex points to the same entry in the array passed to
							// the detail view.
							cSamurai[] samurais = Enumerable.Range( 0, list.CountMaxList ).Select( i => {
								return ( list.IsOpen( i ) == false ) ? null : ( m_Thumbs[i] as cPrefabControllerCommonSamuraiThumb ).Samurai;
							} ).ToArray();

							yield return cGameManager.StartCoroutine( Samurai.App.Common.cPrefabControllerCommonUIUnitStatusDetail.ExecuteCatalogSamuraiDetail( samurais, m_ThumbIndex, this, list ) );
						}
						// 武器詳細
						else if ( m_MenuMode == eMenuMode.Weapon ) {
							cWeapon[] weapons = Enumerable.Range( 0, list.CountMaxList ).Select( i => {
								return ( list.IsOpen( i ) == false ) ? null : ( m_Thumbs[i] as cPrefabControllerCommonItemThumb ).Weapon;
							} ).ToArray();

							yield return cGameManager.StartCoroutine( Samurai.App.Common.cPrefabControllerCommonUIUnitStatusDetail.ExecuteCatalogSamuraiDetail( weapons, m_ThumbIndex, this, list, false ) );
						}
						// くのいち武器詳細
						else if ( m_MenuMode == eMenuMode.KunoichiWeapon ) {
							cWeapon[] weapons = Enumerable.Range( 0, list.CountMaxList ).Select( i => {
								return ( list.IsOpen( i ) == false ) ? null : ( m_Thumbs[i] as cPrefabControllerCommonItemThumb ).Weapon;
							} ).ToArray();

							yield return cGameManager.StartCoroutine( Samurai.App.Common.cPrefabControllerCommonUIUnitStatusDetail.ExecuteCatalogSamuraiDetail( weapons, m_ThumbIndex, this, list, true ) );
						}
						// 敵詳細
						else if ( m_MenuMode == eMenuMode.Enemy ) {
							cEnemy[] enemys = Enumerable.Range( 0, list.CountMaxList ).Select( i => {
								return ( list.IsOpen( i ) == false ) ? null : ( m_Thumbs[i] as cPrefabControllerCommonEnemyThumb ).Enemy;
							} ).ToArray();

							yield return cGameManager.StartCoroutine( Samurai.App.Common.cPrefabControllerCommonUIUnitStatusDetail.ExecuteCatalogSamuraiDetail( enemys, m_ThumbIndex, this, list ) );
						}
						else if ( m_MenuMode == eMenuMode.CharaQuest ) {
							// キャラクエストのみ、クエストサブメニューへ
							m_QuestSubIndex = m_ThumbIndex;
							m_MenuMode = eMenuMode.CharaQuestSub;
							m_Phase = ePhase.Exit;
							break;
						}
						// After the detail screen closes, the selection is cleared. The catalog
						// exits if the common menu was interrupted meanwhile; the scroll position
						// is then restored.
						m_ThumbIndex = -1;
						m_Phase = ePhase.None;

						if ( m_Parent.IsInterruptedByCommonMenu ) {
							this.ExitSequence();
						}

						this.SetScroll( m_MenuMode, m_ThumbView, m_ScrollOffsetY );
					}
					break;
				case ePhase.Menu:
					m_Phase = ePhase.None;
					yield return cGameManager.StartCoroutine( m_Parent.ExecCommonMenu() );
					if ( m_Parent.IsInterruptedByCommonMenu ) {
						this.ExitSequence();
					}
					break;
				case ePhase.Back:
					// Back from the character quest list returns to the story menu, and from every
					// other thumbnail list it returns to the top list.
					if ( m_MenuMode == eMenuMode.CharaQuest ) {
						m_MenuMode = eMenuMode.Scenario;
						m_Phase = ePhase.Exit;
					}
					else {
						m_MenuMode = eMenuMode.Top;
						m_Phase = ePhase.Exit;
					}
					break;
				case ePhase.None:
					// While idle, the loop watches the item tab. A tapped filter that differs from
					// the one shown triggers a rebuild; with no tap (TapFilter below 0), a change
					// of CurrentFilter triggers one too.
					if ( m_ItemTab.TapFilter >= 0 && m_ItemTab.TapFilter != m_ItemFilter ) {
						m_ItemFilter = m_ItemTab.TapFilter;
						reentry = true;
					}
					else if ( m_ItemTab.TapFilter < 0 && m_ItemTab.CurrentFilter != m_ItemFilter ) {
						m_ItemFilter = m_ItemTab.CurrentFilter;
						reentry = true;
					}
					break;
				}
				yield return null;
			}

			// The tab stays visible during a filter rebuild so it does not flicker between passes.
			if ( m_ItemTab.IsShow && reentry == false ) {
				m_ItemTab.Hide( 0f );
			}

			// Teardown order: hide the list, wait for the atlas manager to finish, release the
			// thumbnail resources, then destroy the thumbnails.
			yield return cGameManager.StartCoroutine( this.HideThumbs() );

			yield return cGameManager.StartCoroutine( ThumbManager.finish() );

			yield return cGameManager.StartCoroutine( cThumbItem.ReleaseThumbList( m_Thumbs ) );

			ReleaseThumbs();
		}

		//======================================

		private void SaveOffset( eMenuMode mode, float offsetY ) {
			// The Item list does not restore its scroll. For the other lists the current clip
			// offset is subtracted from the base; for example, a base of 0 and a clip of -300 give
			// 300.
			if ( mode == eMenuMode.Item ) {
				return;
			}
			m_ScrollOffsetY -= offsetY;
		}

		//======================================

		private void SetScroll( eMenuMode mode, UIScrollView scrollView, float offsetY ) {
			if ( mode == eMenuMode.Item ) {
				return;
			}
			// Scrolls the view by offsetY, then stores the new clip offset plus offsetY as the
			// value used for the next selection.
			scrollView.MoveRelative( new Vector3( 0, offsetY, 0 ) );
			m_ScrollOffsetY = scrollView.panel.clipOffset.y + offsetY;
		}

		//======================================

		private void SetMenuOffset( GameObject obj, float offset ) {
			// Sets an absolute local x position and keeps y and z; a null object is ignored.
			if ( obj == null ) { return; }
			Vector3 vec = obj.transform.localPosition;
			vec.x = offset;
			obj.transform.localPosition = vec;
		}
	}
}
