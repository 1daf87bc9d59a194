/*
 * Event quest selection screen. create builds the stamina gauge, the quest menu, this panel and
 * the extra panel, then adds one row per event story that has an opened quest. execute shows them
 * and loops each frame until a row is pressed, back is pressed, or the generic menu ends the
 * screen. It then fades out and hides the panels. Callers read Quest, Result and NextScene after
 * execute finishes.
 */
namespace Samurai.App.Home
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using Samurai.UI;
	using Samurai.App.Common;

	/// <summary>
	/// イベントクエスト選択: 開催中 (開放済み) のイベントクエストを章ごとに一行ずつ並べ, 押された章の
	/// 遊べる最後のステージを Quest に返す. 戻る・メニューの結果は Result / NextScene.
	/// </summary>
	public class cPrefabControllerHomeUIEventQuestSelect : aPrefabController
	{
		/// <summary>一行</summary>
		private class cItem
		{
			public cQuestInfomation		Quest;
			public GameObject			Object;
			public cMbUIControlButton	Button;
		}

		private cPrefabControllerHomeUICharaQuestMenu	m_Menu;
		private cPrefabControllerHomeUIEventQuestExtra	m_Extra;
		private cPrefabControllerCommonUIStaminaGauge	m_UIStaminaGauge;
		private List<cItem>		m_Items = new List<cItem>();
		private UIGrid			m_Grid;
		private UIScrollView	m_ScrollView;
		private GameObject		m_Empty;

		private cQuestInfomation	m_Quest;
		private eQuestCommonResult	m_Result;
		/// <summary>
		/// Stays empty unless the generic menu supplies a scene name.
		/// </summary>
		private string				m_NextScene = string.Empty;

		public cPrefabControllerHomeUIEventQuestSelect( aSceneController parentScene ) : base( parentScene ) {
		}

		public eQuestCommonResult Result {
			get { return m_Result; }
		}
		public string NextScene {
			get { return m_NextScene; }
		}
		public cQuestInfomation Quest {
			get { return m_Quest; }
		}

		public IEnumerator create() {
			m_UIStaminaGauge = new cPrefabControllerCommonUIStaminaGauge( this.ParentScene );
			yield return cGameManager.StartCoroutine( m_UIStaminaGauge.Create( false, false, eLayer.UI_Over ) );

			cResourceManager rm = ParentScene.ResourceManager;
			// The binder covers all four bundles for the whole of create. It is released only
			// after the row prefab has been used.
			cAssetBundleBinder binder = rm.LoadBinder( "UI/Home", new string[] {
				"UICharaQuestMenu",
				"UIEventQuestSelect",
				"UIEventQuestItem",
				"UIEventQuestExtra"
			} );
			while( binder.IsLoading ) {
				yield return null;
			}

			cAssetBundle ab = rm.Load( "UI/Home/UICharaQuestMenu", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			m_Menu = new cPrefabControllerHomeUICharaQuestMenu( ParentScene );
			rm.InstantiatePrefabUI( ab.Object, m_Menu, eLayer.UI_Over, string.Empty );
			AddChildPrefabController( m_Menu );
			ab.Unload( false );
			m_Menu.SetStaminaGaugeParent( m_UIStaminaGauge );

			ab = rm.Load( "UI/Home/UIEventQuestSelect", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );

			ab = rm.Load( "UI/Home/UIEventQuestExtra", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			m_Extra = new cPrefabControllerHomeUIEventQuestExtra( ParentScene, cPrefabControllerHomeUIEventQuestExtra.Type.Event );
			rm.InstantiatePrefabUI( ab.Object, m_Extra, eLayer.UI, string.Empty );
			ab.Unload( false );

			// 章ごとに一行: 章の先頭から遊べる限り進んだステージを選ぶ
			ab = rm.Load( "UI/Home/UIEventQuestItem", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			Dictionary<int, cQuestInfomation> stories = new Dictionary<int, cQuestInfomation>();
			// Keeps stories in the order in which their first opened quest appears in the list.
			List<int> order = new List<int>();
			foreach( cQuestInfomation q in Catalog.cCatalogUtil.ListQuest( eQuestGenre.Event ) ) {
				if( !q.isOpened ) {
					continue;
				}
				cQuestInfomation cur;
				// Example: opened quests A1, A2, A3 of one story come in this order. A1 is always
				// taken first. A2 replaces it if Normal is playable, and A3 then does the same. If
				// A2 is not playable but A3 is, A3 is still chosen. The row ends up with the last
				// playable quest, or with the first opened one when no later quest is playable.
				if( !stories.TryGetValue( q.Story, out cur ) ) {
					stories[ q.Story ] = q;
					order.Add( q.Story );
				} else if( q.checkPlayable( eQuestDifficulty.Normal ) ) {
					stories[ q.Story ] = q;
				}
			}
			foreach( int story in order ) {
				cItem item = new cItem();
				item.Quest = stories[ story ];
				item.Object = (GameObject)UnityEngine.Object.Instantiate( ab.Object );
				// Rows are named by their index in m_Items.
				item.Object.name = m_Items.Count.ToString();
				CSTransform.SetParentAndResetTransform( item.Object, m_Grid.gameObject, true );
				item.Button = item.Object.GetComponent<cMbUIControlButton>();
				cMbUIControlIndexer indexer = item.Object.GetComponent<cMbUIControlIndexer>();
				if( indexer != null ) {
					// The delegate captures this pass's item, which is a fresh local each time, so
					// each label gets its own story title.
					cUtility.searchIndexAndSetupComponent<UILabel>( indexer, "Title", delegate( UILabel lbl ) {
						lbl.text = item.Quest.StoryTitle;
					} );
				}
				UIDragScrollView drag = item.Object.GetComponent<UIDragScrollView>();
				if( drag != null ) {
					drag.scrollView = m_ScrollView;
				}
				m_Items.Add( item );
			}
			ab.Unload( false );
			binder.Release();

			// The Empty object shows only when no story has an opened quest.
			CSTransform.SetSafeActive( m_Empty, m_Items.Count == 0 );
			m_Grid.Reposition();
			m_ScrollView.ResetPosition();
			yield return null;
		}

		public IEnumerator execute() {
			m_Extra.Show( 0.0f );
			Show();
			GenericUI.FadeIn();
			yield return null;

			m_Quest = null;
			m_Result = eQuestCommonResult.Next;
			// Each pass first waits a frame, so input is read fresh after the previous action.
			while( m_Quest == null ) {
				yield return null;
				// While the generic menu is open, list input is not handled. A kunoichi detail
				// request ends the loop with SafeSceneChange, and a chosen scene ends it with
				// Exit. Otherwise any pending kunoichi change is applied and the loop keeps
				// waiting.
				if( GenericUI.IsGenericMenuShow ) {
					m_NextScene = GenericUI.GetNextSceneName();
					if( GenericUI.NextIsKunoichiDetail ) {
						m_Result = eQuestCommonResult.SafeSceneChange;
						break;
					}
					if( m_NextScene != string.Empty ) {
						m_Result = eQuestCommonResult.Exit;
						break;
					}
					// The cast requires the parent scene to be a cSceneControllerHomeQuestSelect.
					cSceneControllerHomeQuestSelect parentScene = (cSceneControllerHomeQuestSelect)ParentScene;
					if( parentScene.CheckChangeKunoichi() ) {
						yield return cGameManager.StartCoroutine( parentScene.ChangeKunoichi( true ) );
					}
					continue;
				}
				// Back wins over any other input in the same frame, and Quest stays null.
				if( m_Menu.BackPress || this.BackButton ) {
					m_Result = eQuestCommonResult.Prev;
					break;
				}
				if( m_Menu.KunoichiPress ) {
					GenericUI.ShowGenericMenu_OpenKunoichiList();
				} else if( m_Menu.MenuPress ) {
					GenericUI.ShowGenericMenu();
				} else {
					// Reached only when no menu button was pressed. The first released row ends
					// the loop by setting m_Quest.
					foreach( cItem item in m_Items ) {
						if( item.Button != null && item.Button.State == eBtnState.Release ) {
							m_Quest = item.Quest;
							m_Result = eQuestCommonResult.Next;
							break;
						}
					}
				}
			}

			// The panels are hidden only after the fade-out has finished.
			GenericUI.FadeOut();
			while( GenericUI.IsFadePlaying ) {
				yield return null;
			}
			m_Extra.Hide( 0.0f );
			Hide();
		}

		public override void Awake() {
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Grid			= indexer.getComponent<UIGrid>( "Grid" );
			m_ScrollView	= indexer.getComponent<UIScrollView>( "ScrollView" );
			m_Empty			= indexer.getGameObject( "Empty" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}
	}
}
