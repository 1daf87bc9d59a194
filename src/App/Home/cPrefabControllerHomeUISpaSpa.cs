/*
 * Drives the bath selection panel: a back button and three bath items for No1, No2 and No3 placed
 * under the nodes "0", "1" and "2". create loads the panel and then the item bundle, and builds
 * the items in that order. checkSpa records the first pressed item and its bath as the target.
 * updateKunoichiBathing clears each bath's occupant list and re-registers every player kunoichi by
 * its Spa value. The index-based methods expect all three items to have been created in order.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.UICommon;
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUISpaSpa : aPrefabController
	{

		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_BackButton;
		private bool m_pressBack = false;

		private cPrefabControllerHomeUISpaSpaItem m_TargetSpaItem;
		private eSpa m_TargetSpa;

		private System.Collections.Generic.List<cPrefabControllerHomeUISpaSpaItem> m_SpaList = new System.Collections.Generic.List<cPrefabControllerHomeUISpaSpaItem>();
		
		public cPrefabControllerHomeUISpaSpa( aSceneController parentScene ) : base(parentScene)
		{
		}

		public bool isPressBack{
			get{ return m_pressBack; }
		}

		public cPrefabControllerHomeUISpaSpaItem TargetSpaItem{
			get{ return m_TargetSpaItem; }
		}

		public eSpa TargetSpa{
			get{ return m_TargetSpa; }
		}

		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_BackButton = m_Indexer.getUIController<cMbUIControlButton>( "Back" );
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

			//ボタン押下
			if( m_BackButton.State == eBtnState.Release ){
				// Latched like the other spa back buttons: set true on Release and cleared only
				// once the button returns to Wait.
				m_pressBack = true;
			}

			if( m_BackButton.State == eBtnState.Wait ){
				m_pressBack = false;
			}
		}
		
		public System.Collections.IEnumerator create( bool isFree ){
			cAssetBundle ab = ParentScene.ResourceManager.Load( "UI/Home/UISpaSpa" );
			while (ab.IsLoading)
			{
				yield return 0;
			}
			ParentScene.ResourceManager.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload();


			ab = ParentScene.ResourceManager.Load( "UI/Home/UISpaSpaItem" );
			while (ab.IsLoading)
			{
				yield return 0;
			}

			// Cleared before building the items, so a repeated create does not keep items from an
			// earlier one.
			m_SpaList.Clear();
			createButton( eSpa.No1, isFree, "0", ab );
			createButton( eSpa.No2, isFree, "1", ab );
			createButton( eSpa.No3, isFree, "2", ab );

			ab.Unload();
		}

		public void createButton( eSpa spa, bool isFree, string parent_node, cAssetBundle ab ){
			GameObject node = m_Indexer.getGameObject( parent_node );
			// A missing node skips the bath entirely, which leaves fewer entries in m_SpaList.
			if( node == null ){
				return;
			}

			cPrefabControllerHomeUISpaSpaItem item = new cPrefabControllerHomeUISpaSpaItem( ParentScene );
			ParentScene.ResourceManager.InstantiatePrefabUI( ab.Object, item, eLayer.UI );
			item.Show(0f);
			CSTransform.SetParent( item.Object, node, true );
			item.Object.transform.localPosition = Vector3.zero;
			AddChildPrefabController(item);

			// setSpa is called after the item is parented and registered, with the free flag taken
			// from create's caller.
			item.setSpa( spa, isFree );
			m_SpaList.Add( item );
		}

		public bool checkSpa(){
			bool result = false;
			foreach( cPrefabControllerHomeUISpaSpaItem val in m_SpaList ){
				// Items are checked in No1, No2, No3 order, and the first pressed item wins. When
				// none is pressed, the previous target is left unchanged.
				if( val.isPressSpa ){
					result = true;
					m_TargetSpaItem = val;
					m_TargetSpa = val.Spa;
					break;
				}
			}
			return result;
		}

		public void resetButtonInfoAll(){
			foreach( cPrefabControllerHomeUISpaSpaItem val in m_SpaList ){
				val.ResetButton();
			}
		}

		public void updateKunoichiBathing(){
			cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;
			cPlayer Player = paramManager.Player;
			// Index 0, 1 and 2 are taken to be No1, No2 and No3, following the creation order in
			// create.
			m_SpaList[0].clearKunoichiBathing();
			m_SpaList[1].clearKunoichiBathing();
			m_SpaList[2].clearKunoichiBathing();
			for( int i=0;i<Player.KunoichiList.Count;++i ){
				registKunoichiBathing( Player.KunoichiList[i] );
			}
		}

		public void registKunoichiBathing( cKunoichi kunoichi ){
			// A kunoichi whose Spa value is not No1, No2 or No3 is not registered with any bath.
			switch( kunoichi.Spa ){
				case eSpa.No1:
					m_SpaList[0].registKunoichiBathing( kunoichi );
					break;
				case eSpa.No2:
					m_SpaList[1].registKunoichiBathing( kunoichi );
					break;
				case eSpa.No3:
					m_SpaList[2].registKunoichiBathing( kunoichi );
					break;
			}
		}

		public void updateSpaCount(){
			for( int i=0;i<m_SpaList.Count;++i ){
				m_SpaList[i].updateSpaCount();
			}
		}

		public void SetTargetKunoichi( cKunoichi kunoichi ){
			for( int i=0;i<m_SpaList.Count;++i ){
				m_SpaList[i].SetTargetKunoichi( kunoichi );
			}
		}
	}
}
