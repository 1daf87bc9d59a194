/*
 * Builds the scenario chapter list and waits for the player to pick a chapter or leave. create
 * loads a stamina gauge, the quest menu bar and the list prefab, then adds one row for each opened
 * scenario chapter. The list prefab is instantiated on this controller before any rows are made,
 * because Awake reads m_Grid and m_ScrollView from it. execute then checks input once per frame
 * until a chapter, back or a generic-menu destination is chosen, and then fades out and hides.
 */
namespace Samurai.App.Home
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using Samurai.UI;
	using Samurai.App.Common;

	/// <summary>
	/// シナリオの章選択: 開放済みの章を一行ずつ並べる. 章を押すと Story にその章 (1 から) を入れて終わる.
	/// 戻る・メニューでは Story を 0 にして NextScene に行き先を入れる.
	/// </summary>
	public class cPrefabControllerHomeUIScenarioSelect : aPrefabController
	{
		/// <summary>
		/// One list row. The button is null if the row prefab has no cMbUIControlButton, and such a
		/// row can never be chosen.
		/// </summary>
		private class cItem
		{
			public int					Story;
			public GameObject			Object;
			public cMbUIControlButton	Button;
		}

		private cPrefabControllerHomeUICharaQuestMenu	m_Menu;
		private cPrefabControllerCommonUIStaminaGauge	m_UIStaminaGauge;
		private List<cItem>			m_Items = new List<cItem>();
		private UIGrid				m_Grid;
		private UIScrollView		m_ScrollView;
		private eQuestDifficulty	m_Difficulty;
		/// <summary>
		/// Chapter chosen by execute. It is 0 after leaving by back or by the generic menu.
		/// </summary>
		private int					m_Story;
		private string				m_NextScene = string.Empty;

		public cPrefabControllerHomeUIScenarioSelect( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>選ばれた章 (0 以下なら章を選ばずに出る)</summary>
		public int Story {
			get { return m_Story; }
			set { m_Story = value; }
		}
		public string NextScene {
			get { return m_NextScene; }
		}

		public IEnumerator create( eQuestDifficulty difficulty ) {
			m_Difficulty = difficulty;
			m_UIStaminaGauge = new cPrefabControllerCommonUIStaminaGauge( this.ParentScene );
			// The gauge is created first because the menu bar is given it as a parent right after
			// the bar is instantiated.
			yield return cGameManager.StartCoroutine( m_UIStaminaGauge.Create( false, false, eLayer.UI_Over ) );

			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UICharaQuestMenu", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			m_Menu = new cPrefabControllerHomeUICharaQuestMenu( ParentScene );
			rm.InstantiatePrefabUI( ab.Object, m_Menu, eLayer.UI_Over, string.Empty );
			AddChildPrefabController( m_Menu );
			ab.Unload( false );
			m_Menu.SetStaminaGaugeParent( m_UIStaminaGauge );

			ab = rm.Load( "UI/Home/UIScenarioSelect", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );

			ab = rm.Load( "UI/Home/UIScenarioItem", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			// Keying by chapter in a SortedDictionary puts the rows in ascending chapter order,
			// and only the first opened quest seen for a chapter supplies its title. For example,
			// opened quests in chapters 3, 1 and 3 give two rows: chapter 1, then chapter 3.
			SortedDictionary<int, cQuestInfomation> stories = new SortedDictionary<int, cQuestInfomation>();
			foreach( cQuestInfomation q in Catalog.cCatalogUtil.ListQuest( eQuestGenre.Scenario ) ) {
				if( q.isOpened && !stories.ContainsKey( q.Story ) ) {
					stories[ q.Story ] = q;
				}
			}
			foreach( KeyValuePair<int, cQuestInfomation> pair in stories ) {
				cItem item = new cItem();
				item.Story = pair.Key;
				item.Object = (GameObject)UnityEngine.Object.Instantiate( ab.Object );
				// Rows are named 0, 1, 2 and so on in creation order, which is also chapter order.
				item.Object.name = m_Items.Count.ToString();
				CSTransform.SetParentAndResetTransform( item.Object, m_Grid.gameObject, true );
				item.Button = item.Object.GetComponent<cMbUIControlButton>();
				cMbUIControlIndexer indexer = item.Object.GetComponent<cMbUIControlIndexer>();
				if( indexer != null ) {
					// The title is copied into a local so that each delegate captures its own
					// chapter's title.
					string title = pair.Value.StoryTitle;
					cUtility.searchIndexAndSetupComponent<UILabel>( indexer, "Title", delegate( UILabel lbl ) {
						lbl.text = title;
					} );
				}
				UIDragScrollView drag = item.Object.GetComponent<UIDragScrollView>();
				if( drag != null ) {
					// Dragging on a row scrolls the whole list.
					drag.scrollView = m_ScrollView;
				}
				m_Items.Add( item );
			}
			ab.Unload( false );
			// Rows are laid out and the list is scrolled back to its start only after every row
			// exists.
			m_Grid.Reposition();
			m_ScrollView.ResetPosition();
			yield return null;
		}

		public IEnumerator execute() {
			Show();
			GenericUI.FadeIn();
			yield return null;

			bool decided = false;
			m_NextScene = string.Empty;
			while( !decided ) {
				// The loop waits one frame before each check, so no input is read on the frame the
				// fade-in starts.
				yield return null;
				// While the generic menu is open, all other input is ignored. Only a destination
				// scene returned by the menu ends the loop.
				if( GenericUI.IsGenericMenuShow ) {
					string next = GenericUI.GetNextSceneName();
					if( next != string.Empty ) {
						m_NextScene = next;
						m_Story = 0;
						decided = true;
					}
					continue;
				}
				if( m_Menu.BackPress || this.BackButton ) {
					// Back goes to the home scene named by QuestTable, with no chapter chosen.
					m_NextScene = GameManager.ParamManager.QuestTable.getHomeScene( true );
					m_Story = 0;
					decided = true;
				} else if( m_Menu.KunoichiPress ) {
					GenericUI.ShowGenericMenu_OpenKunoichiList();
				} else if( m_Menu.MenuPress ) {
					GenericUI.ShowGenericMenu();
				} else {
					// The first row in list order whose button is released wins.
					foreach( cItem item in m_Items ) {
						if( item.Button != null && item.Button.State == eBtnState.Release ) {
							m_Story = item.Story;
							decided = true;
							break;
						}
					}
				}
			}

			GenericUI.FadeOut();
			// Hide waits for the fade-out to finish.
			while( GenericUI.IsFadePlaying ) {
				yield return null;
			}
			Hide();
		}

		public override void Awake() {
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Grid			= indexer.getComponent<UIGrid>( "Grid" );
			m_ScrollView	= indexer.getComponent<UIScrollView>( "ScrollView" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}
	}
}
