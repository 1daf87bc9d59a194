/*
 * Lists the open stages that share a part with a chosen co-op quest and returns the pressed one.
 * execute looks up the quest by multiId, collects every open quest with the same Part, sorts them
 * by Stage, and rebuilds the rows through CreateItems. It then polls input each frame until Result
 * leaves Continue. Back, kunoichi and menu presses come from the shared header in Menu, and the
 * generic menu takes over input while it is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 協力プレイのステージ選択: 選んだクエストと同じ部の開いているステージを並べ, 押されたステージを
	/// Quest に返す (Next). 戻る Prev, くノ一 Kunoichi, メニューのシーンは Exit.
	/// </summary>
	public class cPrefabControllerHomeUIMultiPlayStageSelect : aPrefabController
	{
		/// <summary>
		/// One row: its quest, its instantiated object, and the button that PressItem reads.
		/// </summary>
		private class cItem
		{
			public cMultiplayQuestData	Quest;
			public GameObject			Object;
			public cMbUIControlButton	Button;
		}

		/// <summary>quests を一行ずつ並べる (prefab の行)</summary>
		private IEnumerator CreateItems( string prefab, List<cMultiplayQuestData> quests, bool part ) {
			// Existing rows are destroyed first, so each call replaces the list rather than adding
			// to it.
			foreach( cItem old in m_Items ) {
				UnityEngine.Object.Destroy( old.Object );
			}
			m_Items.Clear();
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( prefab, false );
			while( ab.IsLoading ) {
				yield return null;
			}
			cSceneControllerHomeMultiPlay scene = ParentScene as cSceneControllerHomeMultiPlay;
			foreach( cMultiplayQuestData quest in quests ) {
				cItem item = new cItem();
				item.Quest = quest;
				// Rows are named by their index in m_Items; for example, the third row is named 2.
				item.Object = (GameObject)UnityEngine.Object.Instantiate( ab.Object );
				item.Object.name = m_Items.Count.ToString();
				CSTransform.SetParentAndResetTransform( item.Object, m_Grid.gameObject, true );
				item.Button = item.Object.GetComponent<cMbUIControlButton>();
				cMbUIControlIndexer indexer = item.Object.GetComponent<cMbUIControlIndexer>();
				if( indexer != null ) {
					cUtility.searchIndexAndSetupComponent<UILabel>( indexer, "Title", delegate( UILabel lbl ) {
						// part picks PartTitle over Title. This screen passes false, so rows show
						// stage titles and the Friend marker stays hidden.
						lbl.text = part ? quest.PartTitle : quest.Title;
					} );
					bool friend = ( scene != null ) && ( part ? scene.CheckFriendInQuest( quest.ID ) : false );
					CSTransform.SetSafeActive( indexer.getGameObject( "Friend" ), friend );
				}
				UIDragScrollView drag = item.Object.GetComponent<UIDragScrollView>();
				if( drag != null ) {
					// Pointing the row's drag component at the scroll view lets a drag that starts
					// on a row scroll the list.
					drag.scrollView = m_ScrollView;
				}
				m_Items.Add( item );
			}
			ab.Unload( false );
			// Reposition lays out the new rows, and ResetPosition returns the scroll view to its
			// start.
			m_Grid.Reposition();
			m_ScrollView.ResetPosition();
		}

		/// <summary>
		/// Returns the quest of the first row whose button is in Release state this frame, or null.
		/// </summary>
		private cMultiplayQuestData PressItem() {
			foreach( cItem item in m_Items ) {
				if( item.Button != null && item.Button.State == eBtnState.Release ) {
					return item.Quest;
				}
			}
			return null;
		}

		private cPrefabControllerHomeUIMultiPlayCommon m_Menu;
		private List<cItem> m_Items = new List<cItem>();
		private UIGrid m_Grid;
		private UIScrollView m_ScrollView;
		private cMultiplayQuestData m_Quest;
		private eMultiPlayCommonResult m_Result;
		private string m_NextScene = string.Empty;
		private int m_Difficulty;

		public cPrefabControllerHomeUIMultiPlayStageSelect( aSceneController parentScene ) : base( parentScene ) {
		}

		public cPrefabControllerHomeUIMultiPlayCommon Menu {
			get { return m_Menu; }
			set { m_Menu = value; }
		}
		public cMultiplayQuestData Quest {
			get { return m_Quest; }
			set { m_Quest = value; }
		}
		public eMultiPlayCommonResult Result {
			get { return m_Result; }
		}
		public int Difficulty {
			get { return m_Difficulty; }
			set { m_Difficulty = value; }
		}

		public IEnumerator create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIMultiPlayStageSelect", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
		}

		/// <summary>multiId のクエストと同じ部のステージを出して選ばせる</summary>
		public IEnumerator execute( int multiId ) {
			while( !IsInitialize ) {
				yield return null;
			}
			cGameParamManager pm = GameManager.ParamManager;
			// If multiId finds no quest, selected is null, no stage passes the filter, and the
			// list is empty.
			cMultiplayQuestData selected = pm.getMultiplayQuestData( multiId );
			List<cMultiplayQuestData> stages = new List<cMultiplayQuestData>();
			// Every index below the count is scanned; for example, quests in the same part with
			// Stages 3, 1 and 2 come out as 1, 2, 3 after the sort.
			for( int i = 0; i < pm.getMultiplayQuestDataCount(); i++ ) {
				cMultiplayQuestData quest = pm.getMultiplayQuestData( i );
				if( quest != null && quest.Open && selected != null && quest.Part == selected.Part ) {
					stages.Add( quest );
				}
			}
			// Ascending by Stage, using the difference of the two values.
			stages.Sort( ( a, b ) => a.Stage - b.Stage );
			yield return cGameManager.StartCoroutine( CreateItems( "UI/Home/UIMultiPlayStageItem", stages, false ) );

			// Quest is cleared so that an earlier choice is not reported when the loop ends by
			// back, kunoichi or exit.
			m_Quest = null;
			m_Result = eMultiPlayCommonResult.Continue;
			Show( 0.0f );
			GenericUI.FadeIn();
			while( m_Result == eMultiPlayCommonResult.Continue ) {
				yield return null;
				// While the generic menu is up, only its result is checked; a non-empty scene name
				// goes to both Menu.NextScene and m_NextScene and ends the loop with Exit.
				if( GenericUI.IsGenericMenuShow ) {
					string next = GenericUI.GetNextSceneName();
					if( next != string.Empty ) {
						m_Menu.NextScene = next;
						m_NextScene = next;
						m_Result = eMultiPlayCommonResult.Exit;
					}
					continue;
				}
				// Header buttons take priority over rows; a row press sets Quest and ends the loop
				// with Next.
				if( m_Menu.BackPress ) {
					m_Result = eMultiPlayCommonResult.Prev;
				} else if( m_Menu.KunoichiPress ) {
					m_Result = eMultiPlayCommonResult.Kunoichi;
				} else if( m_Menu.MenuPress ) {
					GenericUI.ShowGenericMenu();
				} else {
					m_Quest = PressItem();
					if( m_Quest != null ) {
						m_Result = eMultiPlayCommonResult.Next;
					}
				}
			}
			// Returns only after the hide animation finishes, so Result and Quest are final when
			// the caller resumes.
			Hide( 0.0f );
			while( IsPlaying ) {
				yield return null;
			}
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
