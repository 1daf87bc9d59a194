/*
 * Wraps the overlay prefab of a detail screen, which holds scroll grids, up and down buttons,
 * swipe areas, navigation labels, an object ID label, a weapon slot and a luck parameter. Create
 * picks the prefab by detail mode and instantiates it on the UI_Over layer. Awake then runs
 * initObj, which looks up each part by name. The read-only properties hand these parts to the
 * caller, which drives all scrolling and navigation, since this class has no behaviour of its own
 * beyond setup.
 */
using UnityEngine;
using System.Collections;

using Samurai.UI;
using Samurai.App.UICommon;
using Samurai.App.Common;

namespace Samurai.App.Common
{
	/// <summary>
	/// UICatalogDetailOverパーツ.
	/// </summary>
	public class cPrefabControllerUIOver : aStatusBase
	{
		/// <summary>
		/// グリッド.
		/// </summary>
		private UIGrid m_Grid;
		/// <summary>
		/// グリッド.
		/// </summary>
		private UIGrid m_ElementGrid;
		/// <summary>
		/// グリッド.
		/// </summary>
		private UIGrid m_RareGrid;
		/// <summary>
		/// アップスロールビュー.
		/// </summary>
		private UIScrollView m_View;
		/// <summary>
		/// 中央寄せ.
		/// </summary>
		private UICenterOnChild m_Center;
		/// <summary>
		/// 上にスクロールさせるボタン
		/// </summary>
		private cMbUIControlButton m_BtnUp;
		/// <summary>
		/// 下にスクロールさせるボタン
		/// </summary>
		private cMbUIControlButton m_BtnDown;
		/// <summary>
		/// 縦スワイプ
		/// </summary>
		private cMbUIControlSwipe m_SwipeVertical;
		/// <summary>
		/// 横スワイプ
		/// </summary>
		private cMbUIControlSwipe m_SwipeHorizontal;
		/// <summary>
		/// 上にスクロールさせるボタンのオブジェクト
		/// </summary>
		private GameObject m_BtnUpObj;
		/// <summary>
		/// 下にスクロールさせるボタンのオブジェクト
		/// </summary>
		private GameObject m_BtnDownObj;
		/// <summary>
		/// 武器スロット
		/// </summary>
		private cMbUICommonWeaponSlot m_mbWeaponSlot;
		/// <summary>
		/// 運
		/// </summary>
		private cMbUICommonStatusParam m_mbLuck;
		/// <summary>
		/// 前キャララベル
		/// </summary>
		private UILabel m_NavUp;
		/// <summary>
		/// 次キャララベル
		/// </summary>
		private UILabel m_NavDown;
		//	9999
		private UILabel m_ObjectID;
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parentScene">親シーンの参照.</param>
		/// <param name="mode">動作モード</param>
		public cPrefabControllerUIOver(aSceneController parentScene , Detail.eDetailMode mode) : base( parentScene , mode)
		{
		}

		public override void Awake()
		{
			initObj();

			ShowInit();
		}

		/// <summary>
		/// Every part is fetched by name through the indexer. The same "Grid" entry supplies both
		/// the UIGrid and its UICenterOnChild.
		/// </summary>
		void initObj()
		{
			var idr = Object.GetComponent<cMbUIControlIndexer>();

			m_Grid		= idr.getComponent<UIGrid>("Grid");
			m_ElementGrid = idr.getComponent<UIGrid>("ElementGrid");
			m_RareGrid	= idr.getComponent<UIGrid>("RareGrid");
			m_Center	= idr.getComponent<UICenterOnChild>("Grid");
			m_View		= idr.getComponent<UIScrollView>("ScrollView");
			m_BtnDown	= idr.getComponent<cMbUIControlButton>("BtnDown");
			m_BtnUp		= idr.getComponent<cMbUIControlButton>("BtnUp");
			m_BtnDownObj	= idr.getGameObject("BtnDownObj");
			m_BtnUpObj		= idr.getGameObject("BtnUpObj");
			m_SwipeVertical	= idr.getComponent<cMbUIControlSwipe>("Swipe");
			m_SwipeHorizontal = idr.getComponent<cMbUIControlSwipe>( "Swipe2");
			m_NavDown = idr.getComponent<UILabel>("NavDown");
			m_NavUp	= idr.getComponent<UILabel>("NavUp");
			m_ObjectID = idr.getComponent<UILabel>("ObjectID");
			
			m_mbWeaponSlot = idr.getComponent<cMbUICommonWeaponSlot>("mbWeaponSlot");
			// The weapon slot starts hidden when present, so a caller that needs it must activate
			// it.
			if( m_mbWeaponSlot!=null )
			{
				m_mbWeaponSlot.gameObject.SetSafeActive(false);
			}
			m_mbLuck = idr.getComponent<cMbUICommonStatusParam>("mbLuck");
		}
		/// <summary>
		/// 作成.
		/// </summary>
		/// <returns>The create.</returns>
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab	= null;
			// Mode selects the prefab. The three catalog modes and the enemy catalog mode all load
			// UICatalogDetailOver, StatusCommon loads UIUnitDetailOver, and every other mode loads
			// UIUnitGrowthDetailOver.
			if( m_mode == Detail.eDetailMode.StatusCatalog ||  m_mode == Detail.eDetailMode.StatusCatalogWeapon ||  m_mode == Detail.eDetailMode.StatusCatalogKunoichiWeapon )
			{
				ab = rm.Load( "UI/Home/UICatalogDetailOver" , false );
			}
			else if( m_mode == Detail.eDetailMode.StatusCatalogEnemy )
			{
				ab = rm.Load( "UI/Home/UICatalogDetailOver" , false );
			}
			else if( m_mode == Detail.eDetailMode.StatusCommon)
			{
				ab = rm.Load( "UI/Common/UIUnitDetailOver" , false );
			}
			else
			{
				ab = rm.Load( "UI/Home/UIUnitGrowthDetailOver" , false );
			}
			// Polls once per frame until the chosen bundle has loaded.
			while( ab.IsLoading ){ yield return null; }
			
			// Instantiated on UI_Over so it sits on a separate layer from the UI-layer detail
			// parts.
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over,string.Empty);
			
			ab.Unload( false );
		}
		/// <summary>
		/// 破棄時に呼ばれます.
		/// </summary>
		public override void OnDestroy()
		{
		}
		/// <summary>
		/// These properties return the fields set by initObj. They are null until the prefab has
		/// been set up, or when a named part is missing.
		/// </summary>
		public cMbUIControlButton BtnUp { get { return m_BtnUp;} }
		public cMbUIControlButton BtnDown { get { return m_BtnDown;} }
		public GameObject BtnUpObj { get { return m_BtnUpObj;} }
		public GameObject BtnDownObj { get { return m_BtnDownObj;} }
		public cMbUIControlSwipe SwipeVertical { get { return m_SwipeVertical;} }
		public cMbUIControlSwipe SwipeHorizontal { get { return m_SwipeHorizontal;} }
		public UILabel NavUp { get { return m_NavUp;} }
		public UILabel NavDown { get { return m_NavDown;} }
		public UICenterOnChild CenterOnChild{ get { return m_Center;} }
		public UIScrollView ScrollView { get { return m_View;} }
		public UIGrid Grid { get { return m_Grid;} }
		/// <summary>
		/// 9999
		/// </summary>
		public UILabel ObjectID { get { return m_ObjectID;} }
		public UIGrid RareGrid { get { return m_RareGrid;} }
		public UIGrid ElementGrid { get { return m_ElementGrid;} }
		public cMbUICommonWeaponSlot WeaponSlot { get { return m_mbWeaponSlot;} }
		public cMbUICommonStatusParam Luck { get { return m_mbLuck;} }

	}//	End of class: cPrefabControllerUIOver
}//	End of namespace: Samurai.App.Common
