/*
 * Shows the bath result dialog. It first makes sure the Generic layer root exists, then loads a
 * kunoichi cell and the dialog prefab into that layer. SetUp places the cell in the "Thumb" slot,
 * and setupDialogMessage fills the message and binds the kunoichi in result mode, which hides the
 * cell's action button. Once initialized and not animating, Update reports whether OK or the back
 * key was pressed.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.UICommon;
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUISpaResultDialog : aPrefabController
	{

		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_OKButton;
		private bool m_pressOK = false;

		private cKunoichi m_Kunoichi;

		private cPrefabControllerHomeUISpaItemKunoichi m_CellItem;

		public cPrefabControllerHomeUISpaResultDialog( aSceneController parentScene ) : base(parentScene)
		{
		}

		public bool isPressOK{
			get{ return m_pressOK; }
		}

		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_OKButton = m_Indexer.getUIController<cMbUIControlButton>( "OKButton" );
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

			// Recomputed every frame, so it is true only while OK is in Release or the back key is
			// pressed.
			m_pressOK = (m_OKButton.State == eBtnState.Release) || BackButton;
		}
		
		public System.Collections.IEnumerator create(){

			eLayer layer = eLayer.Generic;
			//レイヤーのルートがなければ作成する
			if( cUtility.GetRoot( layer ) == null ){
				yield return cGameManager.StartCoroutine( cUtility.CreateRoot( layer ) );
			}

			//プレハブを読み込む
			m_CellItem = new cPrefabControllerHomeUISpaItemKunoichi( ParentScene );
			cAssetBundle ab = ParentScene.ResourceManager.Load( "UI/Home/UISpaItemKunoichi" );
			while (ab.IsLoading)
			{
				yield return 0;
			}
			ParentScene.ResourceManager.InstantiatePrefabUI( ab.Object, m_CellItem, layer, string.Empty );
			ab.Unload();

			ab = ParentScene.ResourceManager.Load( "UI/Home/UISpaResultDialog" );
			while (ab.IsLoading)
			{
				yield return 0;
			}

			ParentScene.ResourceManager.InstantiatePrefabUI( ab.Object, this, layer );
			ab.Unload();
		}

		public void SetUp(){
			// Cleared so that a press from an earlier showing does not carry into this one.
			m_pressOK = false;

			//細かい位置調整をReposition()なしで行いたかったのでObjectの位置を手動で調整
			GameObject thumb = m_Indexer.getGameObject("Thumb");
			// The cell's position inside the thumbnail slot is set directly, so no grid reposition
			// is needed.
			m_CellItem.setRootObject( thumb, false );
			m_CellItem.Object.transform.localPosition = Vector3.zero;

			AddChildPrefabController( m_CellItem );
		}

		public void setupDialogMessage( cKunoichi kunoichi, eSpa spa, string friend_name ){
			string dlg_mes = string.Empty;
			dlg_mes = Text.Get("HomeSpaResultMes2_0_0");
			// The friend sentence is appended only when a non-null, non-empty name is given.
			if( friend_name != null && friend_name != string.Empty ){
				dlg_mes += string.Format( Text.Get("HomeSpaFriendResultMes"), friend_name );
			}
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer , "DlgMes" , delegate(UILabel text) {
				text.text = dlg_mes;
			});
			// Passing true puts the cell in result mode, with its button hidden and the no-need
			// check skipped.
			m_CellItem.setKunoichi( kunoichi, true );
		}
	}
}
