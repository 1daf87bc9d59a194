/*
 * Builds one chapter's part list and runs its input loop. create clamps the chapter number,
 * creates a stamina gauge and the quest menu as a child, instantiates this screen, and adds one
 * button row per part found in the scenario catalog. execute fades in and then checks input once
 * per frame until m_Result leaves Continue, reacting to the generic menu, the back, kunoichi and
 * menu buttons, the chapter arrows, the chapter button, the difficulty button, or a part row. It
 * then fades out and hides. The caller reads Result, Quest and NextScene afterwards; changing
 * chapters is reported as PrevStory or NextStory instead of rebuilding the list here.
 */
namespace Samurai.App.Home
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using Samurai.UI;
	using Samurai.App.Common;

	/// <summary>
	/// シナリオの部選択: 一つの章 (Story) の部を一行ずつ並べる. 部を押すとその部の遊べる最後のステージを
	/// Quest に返す (Next). 矢印で前後の章 (PrevStory / NextStory), 章ボタンで章選択 (Story),
	/// 戻るで Prev, メニューからのシーンは Exit / SafeSceneChange.
	/// </summary>
	public class cPrefabControllerHomeUIScenarioPartSelect : aPrefabController
	{
		private class cItem
		{
			public cQuestInfomation		Quest;
			public GameObject			Object;
			public cMbUIControlButton	Button;
		}

		private cPrefabControllerHomeUICharaQuestMenu	m_Menu;
		private cPrefabControllerCommonUIStaminaGauge	m_UIStaminaGauge;
		/// <summary>
		/// Rows are kept in ascending part order, the same order they are added to the grid.
		/// </summary>
		private List<cItem>			m_Items = new List<cItem>();
		private UIGrid				m_Grid;
		private UIScrollView		m_ScrollView;
		private UILabel				m_Title;
		private UILabel				m_DifficultyLabel;
		private cMbUIControlButton	m_PrevButton;
		private cMbUIControlButton	m_NextButton;
		private cMbUIControlButton	m_StoryButton;
		private cMbUIControlButton	m_DifficultyButton;

		private eQuestDifficulty	m_Difficulty;
		private int					m_Story;
		private int					m_Part;
		private cQuestInfomation	m_Quest;
		private eQuestCommonResult	m_Result;
		/// <summary>
		/// Stays empty unless the generic menu returned a scene name.
		/// </summary>
		private string				m_NextScene = string.Empty;

		public cPrefabControllerHomeUIScenarioPartSelect( aSceneController parentScene ) : base( parentScene ) {
		}

		public eQuestDifficulty Difficulty {
			get { return m_Difficulty; }
			// Setting the difficulty refreshes the difficulty label immediately.
			set { m_Difficulty = value; updateDifficulty(); }
		}
		public int Story {
			get { return m_Story; }
		}
		public cQuestInfomation Quest {
			get { return m_Quest; }
		}
		public eQuestCommonResult Result {
			get { return m_Result; }
		}
		public string NextScene {
			get { return m_NextScene; }
		}

		/// <summary>
		/// story 章の部の一覧を作る. part は最初に見せる部 (0 で先頭).
		/// </summary>
		public IEnumerator create( eQuestDifficulty difficulty, int story, int part = 0 ) {
			m_Difficulty = difficulty;
			// Sets the chapter range. For example, with max 5, story 8 becomes 5 and story 0 or
			// below becomes 1. A max of 0 or less leaves the upper end unclamped.
			int max = GameManager.ParamManager.QuestTable.getPlayableScenarioQuestMax();
			m_Story = ( story <= 0 ) ? 1 : story;
			if( max > 0 && m_Story > max ) {
				m_Story = max;
			}
			m_Part = part;

			m_UIStaminaGauge = new cPrefabControllerCommonUIStaminaGauge( this.ParentScene );
			// The gauge is created first because it is handed to the menu once the menu exists.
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

			ab = rm.Load( "UI/Home/UIScenarioPartSelect", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );

			ab = rm.Load( "UI/Home/UIScenarioPartItem", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			// 部ごとに一行: 部の先頭から遊べる限り進んだステージ
			SortedDictionary<int, cQuestInfomation> parts = new SortedDictionary<int, cQuestInfomation>();
			foreach( cQuestInfomation q in Catalog.cCatalogUtil.ListQuest( eQuestGenre.Scenario ) ) {
				// Quests from other chapters and quests that are not opened are skipped.
				if( q.Story != m_Story || !q.isOpened ) {
					continue;
				}
				cQuestInfomation cur;
				// The first opened quest of a part seeds its entry, and each later playable one
				// replaces it, so the row ends on the last playable stage in catalog order. For
				// example, if stages 1 to 3 are opened and stage 3 is not playable at this
				// difficulty, the row gets stage 2.
				if( !parts.TryGetValue( q.Part, out cur ) || q.checkPlayable( m_Difficulty, false ) ) {
					parts[ q.Part ] = q;
				}
			}
			string title = string.Empty;
			// SortedDictionary iterates keys in ascending order, so rows appear by part number.
			foreach( KeyValuePair<int, cQuestInfomation> pair in parts ) {
				cItem item = new cItem();
				item.Quest = pair.Value;
				item.Object = (GameObject)UnityEngine.Object.Instantiate( ab.Object );
				item.Object.name = m_Items.Count.ToString();
				CSTransform.SetParentAndResetTransform( item.Object, m_Grid.gameObject, true );
				item.Button = item.Object.GetComponent<cMbUIControlButton>();
				cMbUIControlIndexer indexer = item.Object.GetComponent<cMbUIControlIndexer>();
				if( indexer != null ) {
					// item is declared inside the loop body, so each delegate sets the title from
					// its own row's quest.
					cUtility.searchIndexAndSetupComponent<UILabel>( indexer, "Title", delegate( UILabel lbl ) {
						lbl.text = item.Quest.PartTitle;
					} );
				}
				UIDragScrollView drag = item.Object.GetComponent<UIDragScrollView>();
				if( drag != null ) {
					drag.scrollView = m_ScrollView;
				}
				// The screen title ends as the last row's StoryTitle, and it stays empty when no
				// part is opened.
				title = item.Quest.StoryTitle;
				m_Items.Add( item );
			}
			ab.Unload( false );

			if( m_Title != null ) {
				m_Title.text = title;
			}
			// The arrows are hidden at chapter 1 and at max, and isPress ignores inactive buttons,
			// so a hidden arrow never fires. A max of 0 or less hides the next arrow.
			CSTransform.SetSafeActive( m_PrevButton, m_Story > 1 );
			CSTransform.SetSafeActive( m_NextButton, m_Story < max );
			updateDifficulty();
			// Lays out the grid only after every row has been added, then resets the scroll
			// position.
			m_Grid.Reposition();
			m_ScrollView.ResetPosition();
			yield return null;
		}

		public IEnumerator execute() {
			Show();
			GenericUI.FadeIn();
			// Waits one frame before reading input. m_Quest and m_Result are reset so each execute
			// starts fresh.
			yield return null;

			m_Quest = null;
			m_Result = eQuestCommonResult.Continue;
			while( m_Result == eQuestCommonResult.Continue ) {
				yield return null;
				// While the generic menu is open, its next scene decides the result: kunoichi
				// detail gives SafeSceneChange, a named scene gives Exit, and otherwise a pending
				// kunoichi change is applied. The continue skips this screen's own buttons.
				if( GenericUI.IsGenericMenuShow ) {
					m_NextScene = GenericUI.GetNextSceneName();
					if( GenericUI.NextIsKunoichiDetail ) {
						m_Result = eQuestCommonResult.SafeSceneChange;
					} else if( m_NextScene != string.Empty ) {
						m_Result = eQuestCommonResult.Exit;
					} else {
						// This branch requires the parent scene to be a
						// cSceneControllerHomeQuestSelect, and the cast throws otherwise.
						cSceneControllerHomeQuestSelect parentScene = (cSceneControllerHomeQuestSelect)ParentScene;
						if( parentScene.CheckChangeKunoichi() ) {
							yield return cGameManager.StartCoroutine( parentScene.ChangeKunoichi( true ) );
						}
					}
					continue;
				}
				// Inputs are checked in priority order with at most one action per frame, and back
				// wins over everything else.
				if( m_Menu.BackPress || this.BackButton ) {
					m_Result = eQuestCommonResult.Prev;
				} else if( m_Menu.KunoichiPress ) {
					GenericUI.ShowGenericMenu_OpenKunoichiList();
				} else if( m_Menu.MenuPress ) {
					GenericUI.ShowGenericMenu();
				} else if( isPress( m_PrevButton ) ) {
					m_Result = eQuestCommonResult.PrevStory;
				} else if( isPress( m_NextButton ) ) {
					m_Result = eQuestCommonResult.NextStory;
				} else if( isPress( m_StoryButton ) ) {
					m_Result = eQuestCommonResult.Story;
				} else if( isPress( m_DifficultyButton ) ) {
					changeDifficulty();
				} else {
					// The first released row in list order wins.
					foreach( cItem item in m_Items ) {
						if( isPress( item.Button ) ) {
							m_Quest = item.Quest;
							m_Result = eQuestCommonResult.Next;
							break;
						}
					}
				}
			}

			// Waits for the fade-out to finish before Hide, so the screen stays up until fully
			// faded.
			GenericUI.FadeOut();
			while( GenericUI.IsFadePlaying ) {
				yield return null;
			}
			Hide();
		}

		private static bool isPress( cMbUIControlButton button ) {
			// activeInHierarchy excludes buttons that are hidden themselves or under a hidden
			// parent.
			return button != null && button.gameObject.activeInHierarchy && button.State == eBtnState.Release;
		}

		/// <summary>
		/// 難易度を一つ上げる (上限を超えたら通常へ). 選んだ難易度は UIRemembrance に覚える.
		/// </summary>
		private void changeDifficulty() {
			// Wraps to 0 on reaching DifficultyNum or passing DifficultyLimit. For example, with
			// DifficultyNum 4 and limit 2, presses cycle 0 to 1 to 2 to 0.
			int next = (int)m_Difficulty + 1;
			if( next >= cQuestInfomation.DifficultyNum || next > (int)GameManager.ParamManager.DifficultyLimit ) {
				next = 0;
			}
			m_Difficulty = (eQuestDifficulty)next;
			GameManager.ParamManager.UIRemembrance.QuestDifficulty = m_Difficulty;
			updateDifficulty();
		}

		private void updateDifficulty() {
			if( m_DifficultyLabel != null ) {
				m_DifficultyLabel.text = GameManager.ParamManager.QuestTable.getDifficultyText( m_Difficulty );
			}
		}

		public override void Awake() {
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			// create uses m_Grid and m_ScrollView without null checks, so the prefab must contain
			// "Grid" and "ScrollView".
			m_Grid				= indexer.getComponent<UIGrid>( "Grid" );
			m_ScrollView		= indexer.getComponent<UIScrollView>( "ScrollView" );
			m_Title				= indexer.getComponent<UILabel>( "Title" );
			m_DifficultyLabel	= indexer.getComponent<UILabel>( "DifficultyLabel" );
			m_PrevButton		= indexer.getUIController<cMbUIControlButton>( "PrevButton" );
			m_NextButton		= indexer.getUIController<cMbUIControlButton>( "NextButton" );
			m_StoryButton		= indexer.getUIController<cMbUIControlButton>( "StoryButton" );
			m_DifficultyButton	= indexer.getUIController<cMbUIControlButton>( "DifficultyButton" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}
	}
}
