/*
 * Loads the growth detail overlay prefab onto the UI_Over layer. It exposes the overlay's widgets
 * to the scene that drives them: scroll grid and view, up/down buttons, swipe detectors,
 * navigation labels, lock widgets and page scroll. The class itself holds no paging or lock logic.
 * Beyond its initialize and playing gates, its Update does nothing. Apart from the window
 * background toggle, all behavior lives in the caller.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIUnitGrowthDetailOver : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer = null;
		private UIGrid m_Grid = null;
		private UIScrollView m_View = null;
		private UICenterOnChild m_Center = null;
		private cMbUIControlButton m_BtnUp = null;
		private cMbUIControlButton m_BtnDown = null;
		private cMbUIControlSwipe m_SwipeVertical = null;	// 上下スワイプ.
		private cMbUIControlSwipe m_SwipeHorizontal = null;	// 左右スワイプ.
		private GameObject m_BtnUpObj = null;
		private GameObject m_BtnDownObj = null;
		private UILabel m_NavUp = null;
		private UILabel m_NavDown = null;

		// ロック関連.
		private GameObject m_LockContainer = null;		// ロック・マーク表示要ルート.
		private cMbUIControlButton m_LockBtn = null;	// ロック・ボタン.
		private UISprite m_LockSprite = null;			// ロック・スプライト.

		// ウィンドウの背景
		private GameObject m_WindowBg = null;

		private cMbUIPageScroll m_mbPageScroll = null;

		public cPrefabControllerHomeUIUnitGrowthDetailOver(aSceneController parentScene) : base( parentScene )
		{
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Awake()
		{
			// Widget lookups happen before ShowInit; every property below returns null until this
			// has run.
			initObj();

			ShowInit();
		}

		private void initObj()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_Grid = m_Indexer.getComponent<UIGrid>("Grid");
			// The grid and the center-on-child component are read from the same indexer entry.
			m_Center = m_Indexer.getComponent<UICenterOnChild>("Grid");
			m_View = m_Indexer.getComponent<UIScrollView>("ScrollView");
			m_BtnDown = m_Indexer.getComponent<cMbUIControlButton>("BtnDown");
			m_BtnUp = m_Indexer.getComponent<cMbUIControlButton>("BtnUp");
			m_BtnDownObj= m_Indexer.getGameObject("BtnDownObj");
			m_SwipeVertical = m_Indexer.getComponent<cMbUIControlSwipe>("SwipeVertical");
			m_SwipeHorizontal = m_Indexer.getComponent<cMbUIControlSwipe>("SwipeHorizontal");
			m_BtnUpObj= m_Indexer.getGameObject("BtnUpObj");
			m_NavDown = m_Indexer.getComponent<UILabel>("NavDown");
			m_NavUp= m_Indexer.getComponent<UILabel>("NavUp");

			// ロック関連処理.
			m_LockBtn = m_Indexer.getComponent<cMbUIControlButton>("LockBtn");
			m_LockSprite = m_Indexer.getComponent<UISprite>("LockSprite");
			m_LockContainer = m_Indexer.getGameObject("LockContainer");

			// The page-scroll helper is exposed through PageScroll; no method of this class uses
			// it.
			m_mbPageScroll = m_Indexer.getComponent<cMbUIPageScroll>("mbPageScroll");

			// 背景
			m_WindowBg = m_Indexer.getGameObject("WindowBg");
		}

		/// <summary>
		/// 開始時処理.
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 毎フレーム処理.
		/// </summary>
		public override void Update()
		{
			if( IsInitialize == false ) return;
			if( IsPlaying ) return;
		}

		/// <summary>
		/// 生成.
		/// </summary>
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;

			cAssetBundle ab = null;

			// The bundle is polled every frame until loaded, then unloaded right after its prefab
			// is instantiated.
			ab = rm.Load( "UI/Home/UIUnitGrowthDetailOver" );
			while( ab.IsLoading ) yield return null;

			rm.InstantiatePrefabUI( ab.Object , this , eLayer.UI_Over , string.Empty );
			ab.Unload();

		}

		/// <summary>
		/// Shows or hides only the window background; the other widgets are unaffected.
		/// </summary>
		public void SetActiveWindowBg( bool sw )
		{
			CSTransform.SetSafeActive(m_WindowBg, sw);
		}

		/// <summary>
		/// 削除.
		/// </summary>
		public override void OnDestroy()
		{
		}

		// 上ボタン操作のためにUIボタンを公開.
		public cMbUIControlButton BtnUp{ get {return m_BtnUp;}}
		// 下ボタン操作のためにUIボタンを公開.
		public cMbUIControlButton BtnDown{ get {return m_BtnDown;}}
		// 上ボタンを表示非表示
		public GameObject BtnUpObj{ get {return m_BtnUpObj;}}
		// 下ボタンを表示非表示
		public GameObject BtnDownObj{ get {return m_BtnDownObj;}}
		// スワイプ入力判定(上下).
		public cMbUIControlSwipe SwipeVertical{ get {return m_SwipeVertical;}}
		// スワイプ入力判定(左右).
		public cMbUIControlSwipe SwipeHorizontal{ get {return m_SwipeHorizontal;}}
		// 上下ナビゲーションのラベル
		public UILabel NavUp{ get {return m_NavUp;}}
		public UILabel NavDown{ get {return m_NavDown;}}
		// ロック処理用修飾プロパティ
		public UIGrid Grid { get { return m_Grid; } }
		/// <summary>
		/// Comes from the same object as Grid, so the scene can center the grid on a chosen child.
		/// </summary>
		public UICenterOnChild CenterOnChild { get { return m_Center; } }
		public UIScrollView ScrollView { get { return m_View; } }
		// ロック表示.
		public GameObject LockContainer { get { return m_LockContainer; } }
		// ロック・ボタン.
		public cMbUIControlButton LockBtn { get { return m_LockBtn; } }
		// ロック・スプライト.
		public UISprite LockSprite { get { return m_LockSprite; } }

		/// <summary>
		/// Same page-scroll component found under "mbPageScroll" in initObj.
		/// </summary>
		public cMbUIPageScroll PageScroll { get { return this.m_mbPageScroll; } }
	}
}
