/*
 * Builds the spa main screen. It loads the character panel, one kunoichi cell per player kunoichi,
 * the main prefab, and each kunoichi's spa and mark atlases, then parents the character panel and
 * the cells into the layout. Setup must follow create, because it binds cell i to kunoichi i and
 * the cells read the loaded spa atlas. While shown, Update calls cure on every kunoichi each
 * frame. The check methods scan the cells for a press and record the first match as the target
 * that the scene reads back. OnDestroy releases the atlases.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.UICommon;
using Samurai.UI;

namespace Samurai.App.Home
{
	/// <summary>
	/// 温泉シーンのUIコントローラ。
	/// </summary>
	public class cPrefabControllerHomeUISpaMain : aPrefabController
	{

		private cMbUIControlIndexer m_Indexer;
		private System.Collections.Generic.List<cKunoichi> m_KunoichiList;
		private cKunoichi m_TargetKunoichi;

		private cPrefabControllerHomeUISpaItemKunoichi[] m_CellItem;
		private cPrefabControllerHomeUISpaItemKunoichi m_TargetKunoichiItem;
		private cPrefabControllerEmpty m_UIChara;

		public cPrefabControllerHomeUISpaMain( aSceneController parentScene ) : base(parentScene)
		{
			m_KunoichiList = new System.Collections.Generic.List<cKunoichi>();
			m_KunoichiList = GameManager.ParamManager.Player.KunoichiList;
		}

		public cPrefabControllerHomeUISpaItemKunoichi TargetKunoichiItem{
			get{ return m_TargetKunoichiItem; }
		}

		public cKunoichi TargetKunoichi{
			get{ return m_TargetKunoichi; }
		}

		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}
		
		public override void Update()
		{
			//初期化待ち
			if( !IsInitialize ){
				return;
			}
			
			//集中
			if( IsPlaying ){
				return;
			}

			// cure runs for every kunoichi on each frame that the screen is shown, not only for
			// the one selected.
			if( IsShow ){
				for(int i=0;i<m_KunoichiList.Count;++i){
					m_KunoichiList[i].cure();
				}
			}
		}
		
		public System.Collections.IEnumerator create(){

			//キャラ読み込み
			m_UIChara = new cPrefabControllerEmpty( ParentScene );
			cAssetBundle ab = ParentScene.ResourceManager.Load( "UI/Home/UISpaChara" );
			while (ab.IsLoading)
			{
				yield return 0;
			}

			ParentScene.ResourceManager.InstantiatePrefabUI( ab.Object, m_UIChara, eLayer.UI );
			ab.Unload();

			//キャラを読ませる
			ab = ParentScene.ResourceManager.Load( "UI/Home/UISpaItemKunoichi" );
			while (ab.IsLoading)
			{
				yield return 0;
			}

			// The cell count is fixed here from the list count. Setup indexes the list by cell
			// index, so the list must keep at least this many entries afterwards.
			m_CellItem = new cPrefabControllerHomeUISpaItemKunoichi[m_KunoichiList.Count];
			for( int i=0;i<m_CellItem.Length;++i ){
				m_CellItem[i] = new cPrefabControllerHomeUISpaItemKunoichi( ParentScene );
				// Each cell loads its own prefab through Create, and each load is awaited in turn
				// before the next cell starts.
				yield return cGameManager.StartCoroutine( m_CellItem[i].Create(  ));
				AddChildPrefabController(m_CellItem[i]);
			}
			
			ab.Unload();

			//マスタを読み込み
			ab = ParentScene.ResourceManager.Load( "UI/Home/UISpaMain" );
			while (ab.IsLoading)
			{
				yield return 0;
			}
			
			ParentScene.ResourceManager.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload();

			//ユニークアトラス
			for( int i=0;i<m_KunoichiList.Count;i++ ){
				// The atlases are loaded before any cell is bound, because updateKunoichi assigns
				// the spa atlas to the board sprite.
				yield return cGameManager.StartCoroutine( m_KunoichiList[i].loadSpaAtlas(false) );
				yield return cGameManager.StartCoroutine( m_KunoichiList[i].loadMarkAtlas(false) );
			}

			AddChildPrefabController(m_UIChara);

			AddChildPrefabController(m_UIChara);
			// The character panel is moved under the "Chara" node and centred there.
			m_UIChara.Object.transform.parent = m_Indexer.getGameObject("Chara").transform;
			m_UIChara.Object.transform.localPosition = Vector3.zero;

			UIGrid grid = m_Indexer.getComponent<UIGrid>("Grid");
			GameObject scrollview = m_Indexer.getGameObject("ScrollView");
			for( int i=0;i<m_CellItem.Length;++i ){
				// Each cell is registered with the scroll view and parented under the grid.
				// RepositionItem then lays out the grid children and resets the scroll position
				// and bounds.
				cListPanelUtility.Initialize(scrollview, m_CellItem[i].Object);
				AddChildPrefabController(m_CellItem[i]);
				m_CellItem[i].Object.transform.parent = grid.transform;
			}
		}
		
		public void RepositionItem(){
			UIGrid grid = m_Indexer.getComponent<UIGrid>("Grid");
			UIScrollView ScrollView = m_Indexer.getComponent<UIScrollView>("ScrollView");
			grid.Reposition();				
			ScrollView.ResetPosition();
			ScrollView.InitScrollBounds(false, true);
		}

		public void Setup(){
			for( int i=0;i<m_CellItem.Length;++i ){
				m_CellItem[i].setKunoichi( m_KunoichiList[i] );
			}
		}

		/// <summary>
		/// 対象以外のセルを非表示にする
		/// </summary>
		public void ChangeSpaSelect(){
			// Every cell except the target is hidden. If no target has been recorded, the target
			// is null and all cells are hidden.
			for( int i=0;i<m_CellItem.Length;++i ){
				if( m_CellItem[i] != m_TargetKunoichiItem ){
					m_CellItem[i].SetSafeActive( false );
				}
			}
		}

		private void clearKunoichiList(){
			// Releases, for each cell's bound kunoichi, the spa and mark atlases that create
			// loaded.
			foreach( cPrefabControllerHomeUISpaItemKunoichi val in m_CellItem ){
				val.Kunoichi.releaseSpaAtlas();
				val.Kunoichi.releaseMarkAtlas();
			}
		}

		public override void OnDestroy()		
		{
			//ユニークアトラス
			clearKunoichiList();
		}

		public bool checkBathing(){
			// The first pressed cell in list order becomes the target. When nothing is pressed,
			// the previous target is left unchanged. The other check methods follow the same rule.
			foreach( cPrefabControllerHomeUISpaItemKunoichi val in m_CellItem ){
				if( val.isPressBathing() ){
					m_TargetKunoichi = val.Kunoichi;
					m_TargetKunoichiItem = val;
					return true;
				}
			}
			return false;
		}

		public bool checkCancel(){
			foreach( cPrefabControllerHomeUISpaItemKunoichi val in m_CellItem ){
				if( val.isPressCancel() ){
					m_TargetKunoichi = val.Kunoichi;
					m_TargetKunoichiItem = val;
					return true;
				}
			}
			return false;
		}

		public bool checkComplete(){
			foreach( cPrefabControllerHomeUISpaItemKunoichi val in m_CellItem ){
				if( val.isPressComplete() ){
					m_TargetKunoichi = val.Kunoichi;
					m_TargetKunoichiItem = val;
					return true;
				}
			}
			return false;
		}

		public void StopUpdateKunoichiBathing( bool stop ){
			// Forwards the freeze flag to every cell so that their bathing state and labels stop
			// or resume refreshing together.
			foreach( cPrefabControllerHomeUISpaItemKunoichi val in m_CellItem ){
				val.StopUpdateKunoichiBathing = stop;
			}
		}
	}
}
