/*
 * One rarity-selector button on a catalog detail screen. The static CreateVariation loads the
 * selector bundle once and builds one instance per array slot. Each instance's Create instantiates
 * the prefab and lights up stars for the entry's rarity. SetSelect and setSpace toggle the
 * highlight and spacer objects, and SetGray switches the button to buzzer mode so that IsPress
 * reports false.
 */
using UnityEngine;
using System.Collections;

using Samurai.UI;
using Samurai.App.UICommon;
using Samurai.App.Common;

namespace Samurai.App.Common
{
	/// <summary>
	/// レア度選択パーツ.
	/// </summary>
	public class cPrefabRareVariation : aStatusBase
	{
		/// <summary>
		/// ページ数
		/// </summary>
		int m_Page;
		
		/// <summary>
		/// ボタン.
		/// </summary>
		private cMbUIControlButton m_Btn;
		
		/// <summary>
		/// 星画像
		/// </summary>
		private GameObject[] m_Star=new GameObject[8];
		
		/// <summary>
		/// 選択状態
		/// </summary>
		private GameObject m_Select;
		
		/// <summary>
		/// スペースの表示
		/// </summary>
		private GameObject m_Space;
		
		/// <summary>
		//	押下状態
		/// </summary>
		private bool m_Press=	false;

		private bool m_IsSelect;

		private bool m_IsActive = true;
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parentScene">親シーンの参照.</param>
		/// <param name="mode">動作モード</param>
		public cPrefabRareVariation(
			aSceneController parentScene , Detail.eDetailMode mode
			) : base( parentScene , mode)
		{
		}

		public override void Awake()
		{
			initObj();

			ShowInit();
		}
		
		/// <summary>
		/// Finds the button, highlight, spacer and the eight star objects, named "Star1" to
		/// "Star8", through the indexer.
		/// </summary>
		void initObj()
		{
			var idr = Object.GetComponent<cMbUIControlIndexer>();
			m_Btn	= idr.getComponent<cMbUIControlButton>("Btn");
			m_Select = idr.getGameObject("Select");
			
			for( int i = 0 ; i < 8 ; i++)
			{
				m_Star[i]	= idr.getGameObject("Star"+(i+1));
			}
			m_Space	= idr.getGameObject("Space");
		}
		/// <summary>
		/// 作成.
		/// </summary>
		/// <param name="ab">アセットバンドル</param>
		/// <param name="rare">レア度</param>
		/// <param name="active">表示するか</param>
		public void Create( cAssetBundle ab ,eRare rare , bool active )
		{
			// Unlike the element selector, this does not check for a null bundle.
			cResourceManager rm = ParentScene.ResourceManager;
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over,string.Empty);
			
			setRare( rare );
		}
		
		/// <summary>
		/// 破棄時に呼ばれます.
		/// </summary>
		public override void OnDestroy()
		{
		}
		public static IEnumerator CreateVariation( aSceneController parent , Detail.eDetailMode mode , cPrefabRareVariation[] items , Samurai.App.Home.Catalog.cCatalogVariationList list)
		{
			cResourceManager rm = parent.ResourceManager;
			
			cAssetBundle ab	= rm.Load( "UI/Home/UICatalogDetailRareSelector" , false );
			// Polls once per frame until the selector bundle has loaded.
			while( ab.IsLoading ){ yield return null; }

			for( int i = 0 ; i < items.Length ;i++)
			{
				items[i]	= new cPrefabRareVariation(parent,mode);
				// In StatusCatalog mode each entry is read as cSamuraiData; every other mode reads
				// cWeaponData. Indexes 0 to items.Length-1 must exist in the list.
				if( mode == Detail.eDetailMode.StatusCatalog )
				{
					items[i].Create( ab , list.get<cSamuraiData>(i).Rare, list.IsOpen(i) );
				}
				else
				{
					items[i].Create( ab , list.get<cWeaponData>(i).Rare, list.IsOpen(i) );
				}
			}
			
			ab.Unload( false );
		}
		void setRare( eRare rare )
		{
			for( int i = 0 ; i < 8 ; i++)
			{
				// Star i is shown when the rarity's numeric value is at least i. A value of 0
				// shows one star, 2 shows three stars, and 7 or more shows all eight. Missing star
				// objects are skipped.
				if( null != m_Star[i] )
				{
					m_Star[i].gameObject.SetSafeActive( (int)rare>=i );
				}
			}
		}
		/// <summary>
		/// 選択
		/// </summary>
		/// <param name="active">If set to <c>true</c> active.</param>
		public void SetSelect( bool active)
		{
			m_Select.SetSafeActive( active );
		}
		
		/// <summary>
		/// 押下状態の取得
		/// </summary>
		public bool IsPress
		{
			get {
				// True only while the item is not grayed and the button is in the Release state.
				if( !m_IsActive )
					return false;
				return m_Btn.State == eBtnState.Release;
			}
		}
		
		public void setSpace( bool active)
		{
			m_Space.SetSafeActive( active );
		}

		/// <summary>
		/// Gray sets the button to TapBuzzer input and blocks IsPress; ungray restores Enable
		/// input.
		/// </summary>
		public void SetGray( bool gray )
		{
			m_IsActive = !gray;
			if( gray )
			{
				m_Btn.Mode = eBtnInputMode.TapBuzzer;
			}
			else
			{
				m_Btn.Mode = eBtnInputMode.Enable;
			}
		}

	}//	End of class: cPrefabRareVariation
}//	End of namespace: Samurai.App.Common
