/*
 * Shows the character quest selection screen. create builds a stamina gauge, the menu, this panel
 * and an extra panel. It also builds one samurai thumb and one status label per top-level
 * character quest, then fills each thumb from its quest's character and progress. execute shows
 * everything, fades in and polls every frame until a thumb, back or a generic-menu scene decides
 * the outcome. It then reports that outcome through Result, NextScene and Quest. create must
 * finish first, since execute uses the thumb manager, thumbs and menu it builds.
 */
namespace Samurai.App.Home
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using Samurai.UI;
	using Samurai.App.Common;

	// クエスト一覧のキャラを掲載順に並び替えて表示する
	public class cPrefabControllerHomeUICharaQuestSelect : aPrefabController
	{
		private cPrefabControllerHomeUICharaQuestMenu m_Menu;
		private cPrefabControllerCommonSamuraiThumb[] m_Thumb;
		private cPrefabControllerHomeUIQuestLabel[] m_Label;
		private cPrefabControllerHomeUIEventQuestExtra m_Extra;
		private cThumbAtlasManager m_ThumbManager;
		/// <summary>
		/// One entry per character story in listing order; entry i belongs to m_Thumb[i] and
		/// m_Label[i].
		/// </summary>
		private ArrayList m_QuestTopList;
		/// <summary>
		/// Every character quest; create filters it by Story to find each character's progress.
		/// </summary>
		private List<cQuestInfomation> m_QuestList;
		
		private UIGrid m_Grid;
		private UIScrollView m_ScrollView;
		private BoxCollider m_Collider;
		
		private cQuestInfomation m_Quest;
		private eQuestCommonResult m_Result;
		private string m_NextScene;
		
		private cPrefabControllerCommonUIStaminaGauge m_UIStaminaGauge;

		public cPrefabControllerHomeUICharaQuestSelect( aSceneController parentScene ) : base( parentScene ) {
		}
		public eQuestCommonResult Result {
			get { return m_Result; }
		}
		public string NextScene {
			get { return m_NextScene; }
		}
		
		//---------------------------
		// コルーチンメソッド
		//---------------------------
		public IEnumerator create() {
			m_UIStaminaGauge = new cPrefabControllerCommonUIStaminaGauge( this.ParentScene );
			yield return cGameManager.StartCoroutine( m_UIStaminaGauge.Create( false, false, eLayer.UI_Over ) );
			// キャラのクエスト情報を掲載順で取得する
			m_QuestTopList	= GameManager.ParamManager.QuestTable.listChara();
			m_QuestList		= GameManager.ParamManager.QuestTable.listCharaAll();
			m_Thumb			= new cPrefabControllerCommonSamuraiThumb[ m_QuestTopList.Count ];	//章単位で作る
			yield return cGameManager.StartCoroutine( cPrefabControllerCommonSamuraiThumb.createArray( ParentScene, m_Thumb, eLayer.UI_Over, 1.0f ) );
			
			cResourceManager rm = ParentScene.ResourceManager;

			// The four bundles are held by the binder while each prefab is loaded and instantiated
			// below; the binder is released after the last one.
			cAssetBundleBinder binder = rm.LoadBinder( "UI/Home", new string[] {
				"UIQuestLabel",
				"UICharaQuestMenu",
				"UICharaQuestSelect",
				"UIEventQuestExtra"
			} );
			while( binder.IsLoading ) {
				yield return null;
			}
			m_Label = new cPrefabControllerHomeUIQuestLabel[ m_QuestTopList.Count ];
			cAssetBundle ab = rm.Load( "UI/Home/UIQuestLabel", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			for( int i = 0; i < m_QuestTopList.Count; i++ ) {
				m_Label[ i ] = new cPrefabControllerHomeUIQuestLabel( ParentScene );
				rm.InstantiatePrefabUI( ab.Object, m_Label[ i ], eLayer.UI_Over, string.Empty );
			}
			ab.Unload( false );
			
			ab = rm.Load( "UI/Home/UICharaQuestMenu", false	);
			while( ab.IsLoading ) {
				yield return null;
			}
			m_Menu = new cPrefabControllerHomeUICharaQuestMenu( ParentScene );
			rm.InstantiatePrefabUI( ab.Object, m_Menu, eLayer.UI_Over, string.Empty );
			AddChildPrefabController( m_Menu );
			ab.Unload( false );
			
			// スタミナゲージはキャラリストの上に表示するので、キャラ枠をラベルより上にする
			m_Menu.SetStaminaGaugeParent( m_UIStaminaGauge );
			
			ab = rm.Load( "UI/Home/UICharaQuestSelect", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			// Instantiating this panel's prefab is what gives m_Grid, m_ScrollView and m_Collider
			// their values through Awake, and those are used below.
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );

			ab = rm.Load( "UI/Home/UIEventQuestExtra", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			m_Extra = new cPrefabControllerHomeUIEventQuestExtra( ParentScene, cPrefabControllerHomeUIEventQuestExtra.Type.Chara );
			rm.InstantiatePrefabUI( ab.Object, m_Extra, eLayer.UI, string.Empty );
			ab.Unload( false );

			binder.Release();
			
			m_ThumbManager = new cThumbAtlasManager();
			// The thumb manager gets every thumb and the list collider; its execute and finish run
			// inside execute.
			m_ThumbManager.add( m_Thumb, m_Collider );
			
			int index = 0;
			foreach( cPrefabControllerCommonSamuraiThumb ctrl in m_Thumb ) {
				//設定と表示------------------------------
				cSamuraiData data = GameManager.ParamManager.getSamuraiData( ((cQuestInfomation)m_QuestTopList[ index ]).TermSamurai );
				cSamurai samurai = new cSamurai( data );
				ctrl.setSamurai( samurai, eSamuraiThumbType.Simple );
				
				ctrl.addTo( m_ScrollView, m_Grid );
				
				ctrl.AddChildPrefabController( m_Label[ index ] );
				
				cPrefabControllerHomeUIQuestLabel.eLabel label = cPrefabControllerHomeUIQuestLabel.eLabel.None;
				cQuestInfomation info = null;
				cQuestInfomation topInfo = (cQuestInfomation)m_QuestTopList[ index ];
				int storyId = topInfo.Story;
				// info starts at the story's first quest and moves forward while quests stay
				// playable on Normal. For quests A, B and C where only C is unplayable, info ends
				// at B. First throws if the story has no quests.
				List<cQuestInfomation> infoList = m_QuestList.Where( x => x.Story == storyId ).ToList();
				info = infoList.First ();
				foreach (cQuestInfomation targetInfo in infoList) {
					if( targetInfo.checkPlayable( eQuestDifficulty.Normal ) == false )
						break;
					info = targetInfo;
				}
				if( info == null ) {
					break;
				}
				// Clear wins over New, and an unlocked but unplayed quest is New; otherwise the
				// label stays None.
				if( info.checkQuestClearAll( eQuestDifficulty.Normal ) ) {
					label = cPrefabControllerHomeUIQuestLabel.eLabel.Clear;
				} else if( info.checkQuestFlag( eQuestClearFlag.Unlock ) && !info.checkQuestFlag( eQuestClearFlag.Played ) ) {
					label = cPrefabControllerHomeUIQuestLabel.eLabel.New;
				}
				m_Label[ index ].set( label );
				m_Label[ index ].Object.transform.parent        = ctrl.Object.transform;
				m_Label[ index ].Object.transform.localPosition = Vector3.zero;
				
				// Only when even the first quest of the story is unplayable does the thumb show as
				// unknown and buzz on tap.
				if( info.checkPlayable( eQuestDifficulty.Normal ) == false ) {
					ctrl.setUnknown( true );
					ctrl.setButtonMode( eBtnInputMode.TapBuzzer );
				}
				
				index++;
			}
			
			m_Grid.Reposition();
			m_ScrollView.ResetPosition();
			m_ScrollView.InitScrollBounds( false, true );
			yield return null;
		}

		/// <summary>
		/// Destroys every thumb; it assumes create has allocated m_Thumb.
		/// </summary>
		public override void OnDestroy() {
			foreach( cPrefabControllerCommonSamuraiThumb ctrl in m_Thumb ) {
				ctrl.Destroy( true );
			}
		}
		
		public IEnumerator execute(){
			// Runs alongside the selection loop, and its finish is awaited after fade-out.
			cGameManager.StartCoroutine(m_ThumbManager.execute());
			foreach( cPrefabControllerCommonSamuraiThumb ctrl in m_Thumb ) {
				ctrl.Show( 0.0f );
			}
			m_Extra.Show( 0.0f );
			Show();
			
			GenericUI.FadeIn();
			yield return null;

			m_Quest = null;
			m_Result = eQuestCommonResult.Next;
			
			// Each pass yields first, so input is checked from the next frame on.
			while( m_Quest == null ){
				yield return null;
				// While the generic menu is open, this panel's own buttons are not polled.
				if( GenericUI.IsGenericMenuShow ) {
					// メニューからのリザルトをチェックする
					m_NextScene = GenericUI.GetNextSceneName();
					if( GenericUI.NextIsKunoichiDetail ) {
						m_Result = eQuestCommonResult.SafeSceneChange;
						break;
					} else {
						// Any non-empty scene name ends selection with Exit; otherwise a pending
						// character change is awaited and the loop continues.
						if( m_NextScene != string.Empty ) {
							// シーンが確定しているので終了
							m_Result = eQuestCommonResult.Exit;
							break;
						}
						cSceneControllerHomeQuestSelect parentScene = (cSceneControllerHomeQuestSelect)ParentScene;

						if( parentScene.CheckChangeKunoichi() ){
							yield return cGameManager.StartCoroutine( parentScene.ChangeKunoichi( true ) );
						}
					}
				} else {
					if( m_Menu == null ) {
						continue;
					}

					// Either the menu's back button or the panel's own back ends selection with
					// Prev.
					if( m_Menu.BackPress || this.BackButton ) {
						m_Result = eQuestCommonResult.Prev;
						break;
					}
					
					if( m_Menu.KunoichiPress ) {
						GenericUI.ShowGenericMenu_OpenKunoichiList();
					} else if( m_Menu.MenuPress ) {
						GenericUI.ShowGenericMenu();
					} else {
						int index = 0;
						// Thumbs are scanned in order and the first pressed one wins; its index
						// picks the quest from m_QuestTopList.
						foreach( cPrefabControllerCommonSamuraiThumb ctrl in m_Thumb ) {
							if( ctrl.Press ) {
								// クエストが確定したので終了
								cQuestInfomation info = (cQuestInfomation)m_QuestTopList[ index ];
								m_Quest				= info;
								m_Result			= eQuestCommonResult.Next;
								break;
							}
							index++;
						}
					}
				}
			}
			
			// The panels are hidden only after the fade-out has finished.
			GenericUI.FadeOut();
			while( GenericUI.IsFadePlaying ){
				yield return null;
			}
			m_Extra.Hide( 0.0f );
			Hide();
			foreach( cPrefabControllerCommonSamuraiThumb ctrl in m_Thumb ) {
				ctrl.Hide();
			}
			yield return cGameManager.StartCoroutine(m_ThumbManager.finish());
		}
		
		public override void Awake() {
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Grid		= indexer.getGameObject( "Grid" ).GetComponent<UIGrid>();
			m_ScrollView	= indexer.getGameObject( "ScrollView" ).GetComponent<UIScrollView>();
			m_Collider		= indexer.getGameObject( "List" ).GetComponent<BoxCollider>();

			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			if( !this.IsInitialize ) {
				return;
			}
			
			if( this.IsPlaying ){
				return;
			}
		}
		public cQuestInfomation Quest{
			get{ return m_Quest; }
		}
		/// <summary>
		/// Same order as the thumbs, so a thumb's index also indexes this list.
		/// </summary>
		public ArrayList QuestList{
			get{ return m_QuestTopList; }
		}
	}
}
