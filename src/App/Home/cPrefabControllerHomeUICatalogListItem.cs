/*
 * Builds and drives the rows of a home catalog list. Static coroutines load one prefab bundle,
 * create one row per menu mode or quest, and fill each row through setters. They then wait for
 * every row to initialize and parent the rows into a shared UIGrid in array order before
 * repositioning it. Setters only record data and raise m_reqApply. Update later calls apply, which
 * writes the title, icon, count and chapter labels for the row's eType. The grid and the character
 * thumbs are static, so ReleaseList works on whatever the latest Create coroutine stored.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using Samurai.UI;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Home.Catalog;


namespace Samurai.App.Home {
	/// <summary>
	/// One instance is one row; it gets its GameObject only when Create instantiates the prefab,
	/// and its widgets only in Awake.
	/// </summary>
	public class cPrefabControllerHomeUICatalogListItem:aPrefabController {
		/// <summary>
		/// Assigned by every Create coroutine just before rows are added; ReleaseList removes rows
		/// from whichever grid was assigned last.
		/// </summary>
		private static UIGrid m_Grid;

		/// <summary>
		/// Allocated only by CreateQuestList for CharaQuest, one thumb per row in row order, and
		/// destroyed and nulled by ReleaseList.
		/// </summary>
		private static iPrefabControllerCommonThumb[] m_Thumbs;

		private eMenuMode m_MenuMode;

		private cQuestInfomation m_Quest;
		
		private UILabel m_Title;
		private cMbUIControlButton m_Button;
		private UISprite m_ThumbSp;

		private UILabel m_Count;

		private GameObject m_ThumbPos;

		#region カタログのクエスト種類
		/// <summary>
		/// Decides which data apply reads and which labels it writes: Menu uses m_MenuMode and
		/// m_count, Chapter, Part and Stage also fill the two chapter labels, and the rest only set
		/// the title from the quest.
		/// </summary>
		private enum eType {
			None,
			General,// Menu以外で汎用的なもの
			Menu,
			Chara,
			CharaStage,
			Event,
			EventStage,
			Chapter,//Story
			Part,//Story
			Stage//Story
		}

		// 更新用
		private eType m_Type;

		#region スプライトの設定
		/// アイコン
		private string[] m_icnMenu = new string[ (int)eMenuMode.Num ] {
			null,
			null,
			"ic_m_story",
			"ic_m_samurai",
			"ic_m_weapon",
			"ic_m_weapon",
			"ic_m_item",
			"ic_m_enemy",
			"ic_m_story",
			"ic_m_story",
			"ic_m_story",
			 null,
			null,
			null
		};

		// ラベル
		private string[] m_titMenu = new string[ (int)eMenuMode.Num ] {
			null,
			null,
			"HomeCatalogScenario",
			"HomeCatalogSamurai",
			"HomeCatalogWeapon",
			"HomeCatalogKunoichiWeapon",
			"HomeCatalogItem",
			"HomeCatalogEnemy",
			"HomeCatalogMainStory",
			"HomeCatalogCharaQuest",
			"HomeCatalogEvent",
			 null,
			null,
			null
		};
		#endregion スプライトの設定

		#endregion カタログのクエスト種類

		/// <summary>
		/// Does nothing beyond the base; the prefab is attached later by Create.
		/// </summary>
		public cPrefabControllerHomeUICatalogListItem( aSceneController parentScene ):base( parentScene ) {
		}

		/// <summary>
		/// Widgets are found by indexer name; the two chapter labels are read only by Chapter, Part
		/// and Stage rows in apply.
		/// </summary>
		public override void Awake() {
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Title = indexer.getComponent<UILabel>( "Title" );
			m_Button = indexer.getComponent<cMbUIControlButton>( "Button" );
			m_ThumbSp = indexer.getComponent<UISprite>( "Thumb" );
			m_Count = indexer.getComponent<UILabel>( "Count" );
			m_ThumbPos = indexer.getGameObject("ThumbPos");
			m_ChapterAndPart = indexer.getComponent<UILabel>("Chapter");
			m_ChapterAndPartMin = indexer.getComponent<UILabel>("ChapterPartMin");

			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		/// <summary>
		/// Data set before initialization is not lost, because m_reqApply stays raised until apply
		/// runs here.
		/// </summary>
		public override void Update() {
			if( !this.IsInitialize ) {
				return;
			}

			if( this.IsPlaying ){
				return;
			}

			// Input is latched before apply, so a tap made on the frame the data changes is still
			// recorded.
			checkButton();

			// apply leaves the flag raised when the type is None or m_Title is missing, so in
			// those cases it runs again every frame.
			if( m_reqApply == true ){
				apply();
			}
		}

		/// <summary>
		/// Latched true on a release and cleared only when Press is read, so a tap stays pending
		/// until the owner polls it.
		/// </summary>
		private bool m_Press;
		private void checkButton() {
			if( m_Button == null ) {
				return;
			}
			if( !m_Button.isActiveAndEnabled ) {
				return;
			}

			if( m_Button.State == eBtnState.Release ) {
				m_Press = true;
			}
		}

		/// <summary>
		/// The type is stored before instantiation so that the first apply already sees it;
		/// CreateMenuList relies on the Menu default.
		/// </summary>
		private void Create(cAssetBundle ab, eType type = eType.Menu){
			m_Type = type;

			cResourceManager rm = this.ParentScene.ResourceManager;
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
		}

		private Samurai.App.Common.cSamurai m_Samurai;
		/// <summary>
		/// idx must be this row's index in m_Thumbs, whose entries must be samurai thumbs.
		/// SetSamurai must run first, because the thumb is filled from m_Samurai. Atlas loading is
		/// started without waiting for it. The thumb is then parented under ThumbPos with zero
		/// offset and unit scale.
		/// </summary>
		private void SetThumb( int idx ) {
			cPrefabControllerCommonSamuraiThumb ctrl = (cPrefabControllerCommonSamuraiThumb)m_Thumbs[ idx ];
			ctrl.setSamurai( m_Samurai, eSamuraiThumbType.Simple );
			cGameManager.StartCoroutine( ctrl.loadAtlas() );
			ctrl.Object.transform.parent = m_ThumbPos.gameObject.transform;
			ctrl.Object.transform.localPosition = Vector3.zero;
			ctrl.Object.transform.localScale = Vector3.one;


			this.AddChildPrefabController( ctrl );
		}

		private int m_count;
		private bool m_reqApply;
		/// <summary>
		/// Every setter only stores its value and raises m_reqApply; the labels change on the next
		/// Update that passes the initialize and playing checks.
		/// </summary>
		private void SetMode( eMenuMode mode ) {
			m_MenuMode = mode;
			m_reqApply = true;
		}
		public eMenuMode GetMode(){
			return m_MenuMode;
		}
		private void SetCount( int count ) {
			m_count = count;
			m_reqApply = true;
		}
		private void SetQuest( cQuestInfomation quest ) {
			m_Quest = quest;
			m_reqApply = true;
		}
		private void SetSamurai( Samurai.App.Common.cSamurai sam ) {
			m_Samurai = sam;
			m_reqApply = true;
		}
		public cQuestInfomation GetQuest() {
			return m_Quest;
		}
		/// <summary>
		/// Read-and-clear: the first read after a release returns true and any later read returns
		/// false until the next release.
		/// </summary>
		public bool Press {
			get {
				bool ret = m_Press;
				m_Press = false;
				return ret;
			}
		}

		/// <summary>
		/// Rebuilds the row's texts from m_Type and the stored data, then clears m_reqApply if the
		/// title label exists.
		/// </summary>
		private void apply(){
			if( m_Type == eType.None ){
				return;
			}


			string label = null;
			switch( m_Type ){
			case eType.Menu:
				// Only modes from Scenario through EventQuest in enum order get a title, icon and
				// count; any other mode leaves label null. The mode's int value indexes both
				// tables.
				if( m_MenuMode >= eMenuMode.Scenario ){
					if( m_MenuMode <= eMenuMode.EventQuest ){
						int idx = (int)m_MenuMode;
						string key = m_titMenu[ idx ];
						label = Text.Get( key );
						m_ThumbSp.spriteName = m_icnMenu[ idx ];
						// The open count is inserted into the localized HomeCatalogCount format.
						m_Count.text = string.Format( Text.Get( "HomeCatalogCount" ), m_count );
					}
				}
				break;
			case eType.Chara:
				// These cases read m_Quest without a null check, so quest rows need SetQuest
				// before their first apply.
				label = m_Quest.Title;
				break;
			case eType.CharaStage:
				label = m_Quest.Title;
				break;
			case eType.Event:
				label = m_Quest.StoryTitle;
				break;
			case eType.EventStage:
				label = m_Quest.Title;
				break;
			case eType.General:
				label = m_Quest.Title;
				break;
			case eType.Chapter:
				int key_num = m_Quest.Story;
				label = m_Quest.StoryTitle;
				// A numeral key is built from the number: Story 3 gives "HomeCatalogKNum3", and
				// that key's text is placed into the HomeCatalogChapter format.
				string num = Text.Get( string.Format("HomeCatalogKNum{0}", key_num ) ) ;
				m_ChapterAndPart.text = 
					string.Format( Text.Get( "HomeCatalogChapter" ), num );
				// Chapter rows use only the large label, so the small one is emptied.
				m_ChapterAndPartMin.text = string.Empty;
				break;
			case eType.Part:
				int key_num_story = m_Quest.Story;
				int key_num_part = m_Quest.Part;
				label = m_Quest.PartTitle;
				string num_story = Text.Get( string.Format("HomeCatalogKNum{0}", key_num_story ) ) ;
				string num_part = Text.Get( string.Format("HomeCatalogKNum{0}", key_num_part ) ) ;
				// For a Part the small label shows the chapter and the large label shows the part
				// number.
				m_ChapterAndPartMin.text = 
					string.Format( Text.Get( "HomeCatalogChapter" ), num_story );
				m_ChapterAndPart.text = 
					string.Format( Text.Get( "HomeCatalogPart" ), num_part );
				break;
			case eType.Stage:
				int key_num_story_stage = m_Quest.Story;
				int key_num_part_stage = m_Quest.Part;
				int key_num_stage = m_Quest.Stage;
				label = m_Quest.Title;
				string num_story_stage = Text.Get( string.Format("HomeCatalogKNum{0}", key_num_story_stage ) ) ;
				string num_part_stage = Text.Get( string.Format("HomeCatalogKNum{0}", key_num_part_stage ) ) ;
				string num_stage = Text.Get( string.Format("HomeCatalogKNum{0}", key_num_stage ) ) ;
				// For a Stage the small label shows chapter and part together, and the large label
				// shows the stage. For example, Story 2, Part 1, Stage 4 look up HomeCatalogKNum2,
				// HomeCatalogKNum1 and HomeCatalogKNum4.
				m_ChapterAndPartMin.text = 
					string.Format( Text.Get( "HomeCatalogChapterPart" ), num_story_stage, num_part_stage );
				m_ChapterAndPart.text =  string.Format( Text.Get( "HomeCatalogStage" ), num_stage );


				break;
			}


			if( m_Title == null ){
				return;
			}
			// A quest whose isEventDemoOpen is false overrides any computed title with
			// HomeCatalogUnknown and disables the button; Menu rows have no quest and skip this.
			if( m_Quest != null ) {
				if( !m_Quest.isEventDemoOpen ){
					label = Text.Get( "HomeCatalogUnknown" );
					m_Button.Mode = eBtnInputMode.Disable;
				}
			}
			m_Title.text = label;
			m_reqApply = false;
		}

		/// <summary>
		/// list must have at least modelist.Length slots; an empty modelist returns before anything
		/// is loaded.
		/// </summary>
		public static IEnumerator CreateMenuList(cSceneControllerHomeCatalog parent, UIGrid grid, cPrefabControllerHomeUICatalogListItem[] list, eMenuMode[] modelist ) {
			int len = modelist.Length;
			if( len == 0 ) {
				yield break;
			}

			cResourceManager rm = parent.ResourceManager;

			string path = "UI/Home/UICatalogListitemMenu";
			cAssetBundle ab = rm.Load( path, false );
			while( ab.IsLoading ) {
				yield return null;
			}

			// Every row shares the one loaded bundle and gets the default Menu type.
			for( int i=0;i<len;i++ ){
				eMenuMode menumode = modelist[i];
				cPrefabControllerHomeUICatalogListItem item = new cPrefabControllerHomeUICatalogListItem( parent );
				item.Create( ab );
				item.SetMode( menumode );
				int count = 0;
				// Item sums item lists 0 to 4, and Scenario sums the story, character and event
				// lists. StoryQuest and StoryQuestPart both count the story list, and any mode not
				// listed keeps 0.
				switch( menumode ){
				case eMenuMode.Samurai:
					count = parent.Util.SamuraiList.CountOpen;
					break;
				case eMenuMode.Weapon:
					count = parent.Util.WeaponList.CountOpen;
					break;
				case eMenuMode.KunoichiWeapon:
					count = parent.Util.KunoichiWeaponList.CountOpen;
					break;
				case eMenuMode.Enemy:
					count = parent.Util.EnemyList.CountOpen;
					break;
				case eMenuMode.Item:
					count = parent.Util.getItemList(0).CountOpen;
					count += parent.Util.getItemList(1).CountOpen;
					count += parent.Util.getItemList(2).CountOpen;
					count += parent.Util.getItemList(3).CountOpen;
					count += parent.Util.getItemList(4).CountOpen;
					break;
				case eMenuMode.StoryQuest:
					count = parent.Util.StoryQuestList.CountOpen;
					break;
				case eMenuMode.StoryQuestPart:
					count = parent.Util.StoryQuestList.CountOpen;
					break;
				case eMenuMode.CharaQuest:
					count = parent.Util.CharaQuestList.CountOpen;
					break;
				case eMenuMode.EventQuest:
					count = parent.Util.EventQuestList.CountOpen;
					break;
				case eMenuMode.Scenario:
					count = parent.Util.StoryQuestList.CountOpen;
					count += parent.Util.CharaQuestList.CountOpen;
					count += parent.Util.EventQuestList.CountOpen;
					break;
				}
				item.SetCount( count );
				list[ i ] = item;
			}
			
			// Rows were instantiated above, so the bundle is unloaded before waiting for them to
			// initialize.
			ab.Unload( false );

			m_Grid = grid;
			foreach( cPrefabControllerHomeUICatalogListItem item in list ) {
				// Rows are waited on and added in array order, so grid order follows modelist
				// order.
				while( !item.IsInitialize ) {
					yield return null;
				}
				m_Grid.AddChild( item.Object.transform );
			}
			
			m_Grid.Reposition();

		}

		/// <summary>
		/// len comes from CountMaxList, so list must hold that many slots and a zero count returns
		/// at once.
		/// </summary>
		public static IEnumerator CreateQuestList(aSceneController parent, UIGrid grid, cPrefabControllerHomeUICatalogListItem[] list, cCatalogList catalog ){
			eCatalogType catalogtype = catalog.Type;
			int len = catalog.CountMaxList;
			if( len == 0 ) {
				yield break;
			}
			
			cResourceManager rm = parent.ResourceManager;

			eType type = eType.General;
			string path = "UI/Home/UICatalogListitem";
			// CharaQuest rows use the character prefab and a fresh static thumb array of len
			// entries at 0.9 scale, and this coroutine waits until those thumbs are created.
			// StoryQuest uses Chapter rows on the chapter prefab, EventQuest uses Event rows on
			// the general prefab, and other types stay General.
			if( catalogtype == eCatalogType.CharaQuest ) {
				type = eType.Chara;
				path = "UI/Home/UICatalogListitemChara";
				m_Thumbs = new iPrefabControllerCommonThumb[ len ];
				yield return cGameManager.StartCoroutine(
					cPrefabControllerCommonSamuraiThumb.createArray(
						parent, m_Thumbs, eLayer.UI, 0.9f )
					);
			} else if( catalogtype == eCatalogType.StoryQuest ) {
				type = eType.Chapter;
				path = "UI/Home/UICatalogListitemChapter";
			} else if( catalogtype == eCatalogType.EventQuest ) {
				type = eType.Event;
			}


			cAssetBundle ab = rm.Load( path, false );
			while( ab.IsLoading ) {
				yield return null;
			}

			for( int i=0;i<len;i++ ){
				cPrefabControllerHomeUICatalogListItem item = new cPrefabControllerHomeUICatalogListItem( parent );
				item.Create( ab, type );
				item.SetQuest( catalog.@get<cQuestInfomation>(i,true) );
				list[ i ] = item;
			}
			
			ab.Unload( false );

			// Each row is given its character and its thumb only after it has initialized, because
			// SetThumb parents under m_ThumbPos, which Awake fills.
			if( type == eType.Chara ){
				int idx = 0;
				foreach( cPrefabControllerHomeUICatalogListItem item in list ) {
					while( !item.IsInitialize ) {
						yield return null;
					}
					// A row's quest names its character by TermSamurai, as the catalog's thumb
					// list and character sub list read it.
					item.SetSamurai( new cSamurai( parent.ParamManager.getSamuraiData( item.GetQuest().TermSamurai ), 0 ) );
					// idx advances with the row loop, so row i gets m_Thumbs[i].
					item.SetThumb( idx++ );
				}
			}

			m_Grid = grid;
			foreach( cPrefabControllerHomeUICatalogListItem item in list ) {
				while( !item.IsInitialize ) {
					yield return null;
				}
				m_Grid.AddChild( item.Object.transform );
			}

			m_Grid.Reposition();

		}

		/// <summary>
		/// By default, rows are Stage rows on the chapter prefab; CharaQuest switches to CharaStage
		/// rows on the general prefab.
		/// </summary>
		public static IEnumerator CreateQuestSubList(aSceneController parent, UIGrid grid, cPrefabControllerHomeUICatalogListItem[] list, cCatalogVariationList catalog, cSamurai sam = null ){
			eCatalogType catalogtype = catalog.Type;
			int len = catalog.Count;
			if( len == 0 ) {
				yield break;
			}
			
			cResourceManager rm = parent.ResourceManager;

			eType type = eType.Stage;
			string path = "UI/Home/UICatalogListitemChapter";
			if( catalogtype == eCatalogType.CharaQuest ) {
				type = eType.CharaStage;
				path = "UI/Home/UICatalogListitem";
			}


			cAssetBundle ab = rm.Load( path, false );
			while( ab.IsLoading ) {
				yield return null;
			}

			for( int i=0;i<len;i++ ){
				cPrefabControllerHomeUICatalogListItem item = new cPrefabControllerHomeUICatalogListItem( parent );
				item.Create( ab, type );
				item.SetQuest( catalog.@get<cQuestInfomation>(i) );
				list[ i ] = item;
			}
			
			ab.Unload( false );

			if( type == eType.CharaStage ){
				foreach( cPrefabControllerHomeUICatalogListItem item in list ) {
					while( !item.IsInitialize ) {
						yield return null;
					}
				}
			}

			m_Grid = grid;
			foreach( cPrefabControllerHomeUICatalogListItem item in list ) {
				while( !item.IsInitialize ) {
					yield return null;
				}
				m_Grid.AddChild( item.Object.transform );
			}

			m_Grid.Reposition();

		}

		/// <summary>
		/// isStage selects Stage rows, otherwise Part rows; both use the chapter prefab, and uilist
		/// needs questlist.Length slots.
		/// </summary>
		public static IEnumerator CreateQuestPartStageList(aSceneController parent, UIGrid grid, cPrefabControllerHomeUICatalogListItem[] uilist, cQuestInfomation[] questlist, bool isStage ){
			int len = questlist.Length;
			if( len == 0 ) {
				yield break;
			}
			
			cResourceManager rm = parent.ResourceManager;

			string path = "UI/Home/UICatalogListitemChapter";
			

			cAssetBundle ab = rm.Load( path, false );
			while( ab.IsLoading ) {
				yield return null;
			}

			for( int i=0;i<len;i++ ){
				cPrefabControllerHomeUICatalogListItem item = new cPrefabControllerHomeUICatalogListItem( parent );
				item.Create( ab, isStage ? eType.Stage : eType.Part );
				item.SetQuest( questlist[i] );
				uilist[ i ] = item;
			}
			
			ab.Unload( false );

			m_Grid = grid;
			foreach( cPrefabControllerHomeUICatalogListItem item in uilist ) {
				while( !item.IsInitialize ) {
					yield return null;
				}
				m_Grid.AddChild( item.Object.transform );
			}

			m_Grid.Reposition();

		}

		/// <summary>
		/// Each quest becomes an EventStage row on the general prefab, which shows only the quest
		/// title.
		/// </summary>
		public static IEnumerator CreateEventQuestStageList(aSceneController parent, UIGrid grid, cPrefabControllerHomeUICatalogListItem[] uilist, cQuestInfomation[] questlist ){
			int len = questlist.Length;
			if( len == 0 ) {
				yield break;
			}
			
			cResourceManager rm = parent.ResourceManager;
			
			string path = "UI/Home/UICatalogListitem";
			
			
			cAssetBundle ab = rm.Load( path, false );
			while( ab.IsLoading ) {
				yield return null;
			}
			
			for( int i=0;i<len;i++ ){
				cPrefabControllerHomeUICatalogListItem item = new cPrefabControllerHomeUICatalogListItem( parent );
				item.Create( ab, eType.EventStage );
				item.SetQuest( questlist[i] );
				uilist[ i ] = item;
			}
			
			ab.Unload( false );
			
			m_Grid = grid;
			foreach( cPrefabControllerHomeUICatalogListItem item in uilist ) {
				while( !item.IsInitialize ) {
					yield return null;
				}
				m_Grid.AddChild( item.Object.transform );
			}
			
			m_Grid.Reposition();
			
		}
		/// <summary>
		/// Atlas release is started on every thumb before waiting, so the releases overlap. Each
		/// thumb is then destroyed once it leaves the lock state. Nulling m_Thumbs makes a later
		/// call skip this block. Every slot of list must hold a row; rows are only detached from
		/// the grid, not destroyed.
		/// </summary>
		public static IEnumerator ReleaseList( cPrefabControllerHomeUICatalogListItem[] list ) {
			if( m_Thumbs != null ) {
				if( m_Thumbs.Length > 0 ) {
					foreach( iPrefabControllerCommonThumb thumb in m_Thumbs ) {
						cGameManager.StartCoroutine( thumb.releaseAtlas() );
					}
					foreach( iPrefabControllerCommonThumb thumb in m_Thumbs ) {
						while( thumb.checkState( iPrefabControllerCommonThumb.State_Lock ) ) {
							yield return null;
						}
						thumb.Destroy( true );
					}
				}
				m_Thumbs = null;
			}
			foreach( cPrefabControllerHomeUICatalogListItem item in list ) {
				m_Grid.RemoveChild( item.Object.transform );
			}
		}
		/// <summary>
		/// Filled in Awake; written only by Chapter, Part and Stage rows.
		/// </summary>
		private UILabel m_ChapterAndPart;
		private UILabel m_ChapterAndPartMin;
	}
}
