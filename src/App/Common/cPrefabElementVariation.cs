/*
 * One element-selector button on a catalog detail screen. The static CreateVariation loads the
 * selector bundle once and fills an array with one instance per slot. Each instance's Create
 * instantiates the prefab, sets the element icon and sets visibility from the catalog list.
 * SetSelect toggles the highlight object, and SetGray switches the button to buzzer mode and makes
 * IsPress report false.
 */
using UnityEngine;
using System.Collections;

using Samurai.UI;
using Samurai.App.UICommon;
using Samurai.App.Common;
using Samurai.App.Home.Catalog;

namespace Samurai.App.Common
{
	/// <summary>
	/// 属性選択パーツ.
	/// </summary>
	public class cPrefabElementVariation : aStatusBase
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
		/// 選択状態
		/// </summary>
		private GameObject m_Select;
		
		/// <summary>
		/// アイコン
		/// </summary>
		private UISprite m_Icon;

		/// <summary>
		//	押下状態
		/// </summary>
		private bool m_Press=false;

		private bool m_IsSelect;
		
		private bool m_IsActive = true;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parentScene">親シーンの参照.</param>
		/// <param name="mode">動作モード</param>
		public cPrefabElementVariation(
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
		/// Looks up the button, icon and selection highlight by name; called from Awake.
		/// </summary>
		void initObj()
		{
			var idr = Object.GetComponent<cMbUIControlIndexer>();

			m_Btn	= idr.getComponent<cMbUIControlButton>("Btn");
			m_Icon	= idr.getComponent<UISprite>("Icon");
			m_Select	= idr.getGameObject("Select");
		}
		/// <summary>
		/// 作成.
		/// </summary>
		/// <param name="ab">アセットバンドル</param>
		/// <param name="element">属性</param>
		/// <param name="active">表示するか</param>
		public void Create( cAssetBundle ab , eElement element ,bool active )
		{
			// With a null bundle nothing is instantiated, and the icon and visibility are not set
			// either.
			if( ab==null ){ return; }
			
			ParentScene.ResourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over,string.Empty);

			setElement( element );
			SetSafeActive( active );
		}
		
		public static	IEnumerator CreateVariation( aSceneController parent , Detail.eDetailMode mode , cPrefabElementVariation[] items ,Samurai.App.Home.Catalog.cCatalogVariationList list)
		{
			cResourceManager rm = parent.ResourceManager;
			
			cAssetBundle ab	= rm.Load( "UI/Home/UICatalogDetailElementSelector" , false );
			while( ab.IsLoading ){ yield return null; }
			
			// The caller's array is filled in place, and its length sets how many list entries are
			// read, from index 0 to Length-1. Each entry is read as cEnemyData, and its open state
			// decides whether the item is shown.
			for( int i = 0 ; i < items.Length ;i++)
			{
				items[i] = new cPrefabElementVariation(parent,mode);
				items[i].Create( ab , list.get<cEnemyData>(i).Element , list.IsOpen(i) );
			}
			
			// The bundle is unloaded only after every instance has been created from it.
			ab.Unload( false );
		}
		
		/// <summary>
		/// 破棄時に呼ばれます.
		/// </summary>
		public override void OnDestroy()
		{
		}

		void setElement( eElement el )
		{
			// Element values not listed leave the icon's previous sprite name. MakePixelPerfect
			// then resizes the sprite to match whichever sprite is set.
			switch( el )
			{
			case eElement.Fire:		m_Icon.spriteName = "ck_pb_fire001";	break;
			case eElement.Light:	m_Icon.spriteName = "ck_pb_light001";	break;
			case eElement.Dark:		m_Icon.spriteName = "ck_pb_dark001";	break;
			case eElement.Thunder:	m_Icon.spriteName = "ck_pb_thunder001";	break;
			case eElement.Wind:		m_Icon.spriteName = "ck_pb_wind001";	break;
			case eElement.Water:	m_Icon.spriteName = "ck_pb_water001";	break;
			case eElement.None:		m_Icon.spriteName = "c_pb_unknown";		break;
			}
			m_Icon.MakePixelPerfect();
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
		//	押下状態の取得
		/// </summary>
		/// <value><c>true</c> if this instance is press; otherwise, <c>false</c>.</value>
		public bool IsPress
		{
			get {		
				// True only while the item is not grayed and the button is in the Release state.
				if( !m_IsActive )
					return false;
				return m_Btn.State == eBtnState.Release;
			}
		}

		/// <summary>
		/// Gray sets the button to TapBuzzer input and blocks IsPress; ungray restores Enable input
		/// and lets IsPress report presses again.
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

	}//	End of class: cPrefabElementVariation
}//	End of namespace: Samurai.App.Common
