/*
 * Runs a weapon list screen. Create builds the weapon detail view and instantiates the list
 * prefab, and Awake looks up its widgets through the indexer. Execute waits for initialization,
 * builds thumbnails from the player's weapons, then alternates between list-mode and sell-mode
 * coroutines until a next scene is chosen or the mode becomes None. Update calls checkButton each
 * frame, which writes per-frame input fields that those coroutines read. Sell mode collects up to
 * ten weapons with a running price total, sells them through the game server on confirmation and
 * removes them from the grid. A static serial set on entry from the smith screen opens that
 * weapon's detail at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.UICommon;
using Samurai.Network;

namespace Samurai.App.Home
{
	/// <summary>
	/// 武器リストクラス.
	/// </summary>
	public class cPrefabControllerHomeUIWeaponList : aPrefabController
	{
		public cPrefabControllerHomeUIWeaponList( aSceneController parentScene ) : base( parentScene ){}

		//武器商店からジャンプして来た場合に武器商店に戻るシリアル番号
		const uint SerialNoItem = uint.MaxValue;
		/// <summary>
		/// Serial of the weapon whose detail should open when the list starts; SerialNoItem
		/// (uint.MaxValue) means none. Being static, it survives this instance, so Execute clears
		/// it unless the previous scene was "HomeSmith".
		/// </summary>
		private static uint m_SerialToSmith = SerialNoItem;
		public static uint SerialToSmith{ set{ m_SerialToSmith = value; }}

		#region private enum
		/// <summary>
		/// ボタン.
		/// </summary>
		private enum eButton { None=0, Sort, Menu, Return, Max }

		/// <summary>
		/// モード.
		/// </summary>
		private enum eMode { None=0, List, Sell }
		#endregion

		#region private member

		//入力
		private cPrefabControllerHomeUIWeaponList.eButton m_CurrentButton = cPrefabControllerHomeUIWeaponList.eButton.None;
		/// <summary>
		/// Gates checkButton: false until the thumbnails exist and again while the sell
		/// confirmation dialog is open, so no press is recorded then.
		/// </summary>
		private bool m_inputOk = false;
		/// <summary>
		/// Per-frame input results, reset at the start of each checkButton call; the thumb indices
		/// are indices into m_ThumbListParam, or -1 for none.
		/// </summary>
		private bool m_PressSell = false;
		private int m_TapThumbIndex = -1;
		private int m_HoldThumbIndex = -1;
		private const int SellItemMax = 10;

		/// <summary>
		/// Selects which coroutine Execute runs next; None ends the Execute loop.
		/// </summary>
		private cPrefabControllerHomeUIWeaponList.eMode m_Mode = cPrefabControllerHomeUIWeaponList.eMode.List;

		/// <summary>
		/// Index into m_ThumbListParam of the weapon last opened in detail, read and cleared by
		/// checkWeaponLock.
		/// </summary>
		private int m_SelectedDetail = -1; // 選択した装備画面

		//自動参照禁止の為、手動
		private cMbUIControlIndexer m_Indexer;
		private cMbUICommonScrollViewController m_ScrollController;
		private cMbUIVirtualGrid m_VGrid;

		/// <summary>
		/// Indexed by eButton; slot 0 (None) is never filled, so every loop over it starts at 1.
		/// </summary>
		private cMbUIControlButton[] m_Button = new cMbUIControlButton[ (int)cPrefabControllerHomeUIWeaponList.eButton.Max ];

		// ボタン名
		private string[] m_TblBtn = new string[]{ null, "SortButton", "MenuButton", "BackButton" };

		private UIWidget m_ListWidget;
		private UILabel m_SortLabel;
		private UILabel m_Count;
		private UILabel m_CountMax;
		private UILabel m_Money;

		private cMbUIControlButton m_SellButton;
		private GameObject m_SellButtonParent;
		private UILabel m_GetMoney;
		private UILabel m_SelectCount;
		private UILabel m_SelectCountMax;
		private cMbUIControlButton m_ClearButton;
		private cMbUIControlButton m_OKButton;
		private GameObject m_OKButtonParent;

		#region thumb_list
		/// <summary>
		/// One cWeaponThumbGridItemParam per listed weapon. The virtual grid maps the few thumb
		/// objects onto this list, tap and hold indices refer to it, and refreshThumbList re-sorts
		/// it in place.
		/// </summary>
		private ArrayList m_ThumbListParam = new ArrayList();
		#endregion

		cWeaponSortManager m_SortManager = null;

		#region 個別情報画面
		cPrefabControllerCommonUIWeaponDetail m_WeaponDetail = null;
		#endregion

		string m_NextScene = string.Empty;
		public string NextScene { get{ return m_NextScene; } }

		cPrefabControllerCommonUISortDialog m_SortDialog = null;

		/// <summary>
		/// Pooled thumb controllers; there are no more of them than the grid's GridItemMax,
		/// whatever the weapon count.
		/// </summary>
		cPrefabControllerCommonItemThumb[] m_ThumbList = null;
		cThumbAtlasManager m_ThumbManager = null;

		cPlayer m_player = null;

		#region 売却できる武器の情報
		/// <summary>
		/// Weapons chosen for sale, in selection order, with the sum of their SellPrice kept in
		/// step by selectSellItem and removeSellItem.
		/// </summary>
		List<cWeapon> m_SellList = new List<cWeapon>();
		int m_SumSellMoney = 0;
		#endregion
		#endregion

		private cPrefabControllerHomeUIWeaponList.eButton Press { get { return m_CurrentButton; } }

		#region cWeaponThumbGridItemParamのキャスト簡素化
		/// <summary>
		/// Casts because m_ThumbListParam is an untyped ArrayList.
		/// </summary>
		cWeaponThumbGridItemParam getThumbListParam( int index ) { return (cWeaponThumbGridItemParam)m_ThumbListParam[ index ]; }
		#endregion

		/// <summary>
		/// 初期化。
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 実行処理。
		/// </summary>
		public override void Awake()
		{
			m_PressSell = false;
			m_NextScene = string.Empty;

			m_Indexer = this.Object.GetComponent< cMbUIControlIndexer >();
			m_SellButton = m_Indexer.getUIController< cMbUIControlButton >( "SellButton" );
			m_ClearButton = m_Indexer.getComponent< cMbUIControlButton >( "ClearButton" );
			m_OKButton = m_Indexer.getComponent< cMbUIControlButton >( "OKButton" );

			m_ScrollController = m_Indexer.getComponent< cMbUICommonScrollViewController >( "ScrollView" );
			m_VGrid = m_Indexer.getComponent< cMbUIVirtualGrid >( "Grid" );
			// Starts at 1 to skip the None slot of the name table.
			for( int i = 1; i < (int)cPrefabControllerHomeUIWeaponList.eButton.Max; i++ )
				m_Button[i] = m_Indexer.getComponent< cMbUIControlButton >( m_TblBtn[i] );

			m_SortLabel = m_Indexer.getComponent< UILabel >( "SortLabel" );
			m_Count = m_Indexer.getComponent< UILabel >( "Count" );
			m_CountMax = m_Indexer.getComponent< UILabel >( "CountMax" );
			m_Money = m_Indexer.getComponent< UILabel >( "Money" );

			m_GetMoney = m_Indexer.getComponent< UILabel >( "GetMoney" );
			m_SelectCount = m_Indexer.getComponent< UILabel >( "SelectCount" );
			m_SelectCountMax = m_Indexer.getComponent< UILabel >( "SelectCountMax" );

			m_SellButtonParent = m_Indexer.getGameObject( "SellButtonParent" );
			m_OKButtonParent = m_Indexer.getGameObject( "OKButtonParent" );

			m_ListWidget = m_Indexer.getComponent< UIWidget >( "List" );

			// 準備.
			applySort();

			// The applySort call above returns at once on first Awake, because m_SortManager is
			// only created in createThumbList.
			ShowInit();
		}

		/// <summary>
		/// 生成処理。
		/// </summary>
		/// <returns>コルーチン</returns>
		public IEnumerator Create()
		{
			cResourceManager rm = this.ParentScene.ResourceManager;

			// The detail view is created first, its prefab loaded before the list prefab, and it
			// is only registered as a child once the list prefab has been instantiated.
			m_WeaponDetail = new cPrefabControllerCommonUIWeaponDetail( this.ParentScene, false );
			yield return cGameManager.StartCoroutine( m_WeaponDetail.Create( null ) );

			cAssetBundle ab = rm.Load( "UI/Home/UIWeaponList", false );
			// Polls the bundle each frame until loading finishes, so ab.Object is ready for
			// instantiation.
			while( ab.IsLoading == true ){ yield return null; }

			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload( false );

			AddChildPrefabController( m_WeaponDetail );
		}

		/// <summary>
		/// 破棄処理。
		/// </summary>
		public override void OnDestroy()
		{
			DestroySortDialog();
			// The detail view is destroyed explicitly and the field cleared so a second call does
			// nothing.
			if( m_WeaponDetail != null ) { m_WeaponDetail.Destroy( true ); m_WeaponDetail = null; }
		}

		/// <summary>
		/// サムネイルリスト作成.
		/// </summary>
		private IEnumerator createThumbList()
		{
			m_player = cGameManager.GetInstance().ParamManager.Player;

			m_ThumbListParam.Clear();
			int count = m_player.WeaponList.Count;
			for( int i = 0; i < count; i++ ) {
				cWeapon weapon = m_player.WeaponList[i];

				// Weapons whose data CharacterType is eCharacterType.No001 get no parameter entry,
				// so they are never listed, selected or sold.
				if( weapon.Data.CharacterType == eCharacterType.No001 ) {
					// 生命の浄化は表示しない.
					continue;
				}

				cWeaponThumbGridItemParam param = new cWeaponThumbGridItemParam();
				param.Weapon = weapon;
				m_ThumbListParam.Add( param );
			}

			// Thumb count is GridItemMax capped by the player's weapon count; e.g. 40 weapons with
			// a grid of 24 gives 24 thumb objects.
			int thumbCreateNum = m_VGrid.GridItemMax;
			if( count < thumbCreateNum ) thumbCreateNum = count;

			m_ThumbList = new cPrefabControllerCommonItemThumb[ thumbCreateNum ];

			m_ThumbManager = new cThumbAtlasManager();

			// createArray runs only for a non-empty array; with zero thumbs the loops below do
			// nothing.
			if( thumbCreateNum > 0 ) {
				yield return cGameManager.StartCoroutine( cPrefabControllerCommonItemThumb.createArray( this.ParentScene, m_ThumbList, eLayer.UI, 0.9f, 0 ) );
				m_ThumbManager.add( m_ThumbList );
			}

			for( int i = 0; i < m_ThumbList.Length; i ++ ) {
				cPrefabControllerCommonItemThumb thumb = m_ThumbList[i];
				thumb.setNew( true, true );
				AddChildPrefabController( thumb );
				cMbUICommonWeaponThumbGridItem item = cMbUICommonWeaponThumbGridItem.AddComponentToItemThumb( thumb );
				m_VGrid.AddItem( item );
			}

			// The grid gets the parameter list only after all thumb items are added.
			m_VGrid.SetParam( m_ThumbListParam );

			checkNoItem();

			// The sort manager and dialog are created on the first call only; later calls reuse
			// them and keep the chosen sort type.
			if( m_SortManager == null ) {
				m_SortManager = new cWeaponSortManager();
				m_SortDialog = new cPrefabControllerCommonUISortDialog( this.ParentScene );
				yield return cGameManager.StartCoroutine( m_SortDialog.Create( m_SortManager, m_SortManager.SortType, eLayer.UI ) );

				while( m_SortDialog.IsInitialize == false ) {
					yield return null;
				}
			}

			// 表示更新
			refreshThumbList( true );

			// The atlas manager starts only after the first refresh has assigned weapons to the
			// thumbs.
			StartThumbManager();

			// Does not finish until every thumb reports initialized, so Execute enables input only
			// on a complete list.
			for( int i = 0; i < m_ThumbList.Length; i ++ ) {
				cPrefabControllerCommonItemThumb icon = m_ThumbList[i];
				while( icon.IsInitialize == false ){ yield return null; }
			}
		}

		/// <summary>
		/// サムネイルリスト破棄.
		/// </summary>
		/// <returns></returns>
		private IEnumerator destroyThumbList()
		{
			// The atlas manager must finish before the thumbs it was given are destroyed.
			yield return cGameManager.StartCoroutine( FinishThumbManager() );

			for( int i = 0; i < m_ThumbList.Length; i ++ ) {
				m_ThumbList[i].Destroy( true );
			}
			m_ThumbList = null;
		}

		/// <summary>
		/// スレッド開始.
		/// </summary>
		public void StartThumbManager()
		{
			cGameManager.StartCoroutine( m_ThumbManager.execute() );
		}

		private IEnumerator FinishThumbManager()
		{
			yield return cGameManager.StartCoroutine( m_ThumbManager.finish() );
		}

		/// <summary>
		/// 実行.
		/// </summary>
		public override void Update()
		{
			// Input is polled only once initialized and while this controller is not playing a
			// transition.
			if( IsInitialize == false ) return;
			if( IsPlaying == true ) return;

			checkButton();
		}

		/// <summary>
		/// ボタン状態確認.
		/// </summary>
		private void checkButton()
		{
			m_PressSell = false;

			m_CurrentButton = cPrefabControllerHomeUIWeaponList.eButton.None;
			m_TapThumbIndex = -1;
			m_HoldThumbIndex = -1;

			// With input disabled the fields keep the reset values above, so the coroutines see no
			// press.
			if( m_inputOk == false ) return;

			if( m_Mode == cPrefabControllerHomeUIWeaponList.eMode.None ) return;
			
			// Priority is the sell button, then the Sort/Menu/Return buttons in enum order, then
			// thumbs; only the first hit is recorded per frame.
			if( m_SellButton.isActiveAndEnabled == true )
			{
				if( m_SellButton.State == eBtnState.Release ) {
					m_PressSell = true;
					return;
				}
			}

			for( int i = (int)cPrefabControllerHomeUIWeaponList.eButton.Sort; i < (int)cPrefabControllerHomeUIWeaponList.eButton.Max; i++ )
			{
				if( m_Button[i].State == eBtnState.Release ) {
					m_CurrentButton = (cPrefabControllerHomeUIWeaponList.eButton)i;
					return;
				}
			}

			if( m_ThumbList != null ) {
				for( int i = 0; i < m_ThumbList.Length; i ++ ) {
					cPrefabControllerCommonItemThumb thumb = m_ThumbList[i];
					cMbUICommonWeaponThumbGridItem item = thumb.Object.GetComponent< cMbUICommonWeaponThumbGridItem >();

					// Press is checked before Hold; buttonReset clears the thumb so the same touch
					// is not reported again next frame.
					if( thumb.Press == true ) {
						m_TapThumbIndex = item.ParamIndex;
						thumb.buttonReset();
						return;
					}
					else if( thumb.Hold == true ) {
						m_HoldThumbIndex = item.ParamIndex;
						thumb.buttonReset();
						return;
					}
				}
			}
		}

		/// <summary>
		/// NoItem確認。
		/// </summary>
		private void checkNoItem()
		{
			bool is_no_item = m_ThumbListParam.Count == 0;
			GameObject go = m_Indexer.getGameObject( "NoItem" );
			CSTransform.SetSafeActive( go, is_no_item );

			// An empty list hides nothing to sell, so the sell button is grayed out instead of
			// enabled.
			m_SellButton.Mode = ( is_no_item == false ) ? eBtnInputMode.Enable : eBtnInputMode.Grayout;
		}

		/// <summary>
		/// ソート処理実行.
		/// </summary>
		/// <returns></returns>
		private IEnumerator executeSort()
		{
			// 古い方式を保存
			eWeaponSort old = m_SortManager.SortType;

			// Resetting the sort button keeps its Release state from being read again once the
			// dialog closes.
			m_Button[ (int)cPrefabControllerHomeUIWeaponList.eButton.Sort ].Reset();
			m_SortDialog.UpdateFocus( m_SortManager.SortType );
			m_SortDialog.Show();

			bool exit = false;
			// Yields before checking, so the dialog gets at least one frame before ClosePress is
			// read.
			while( exit == false ) {
				yield return null;
				if( m_SortDialog.ClosePress == true ) break;
			}

			// 新しいソート方式を反映
			m_SortManager.ChangeSort( m_SortDialog.SortWeaponType );
			// The list is re-sorted and scrolled to top only when the sort type really changed.
			if( old != m_SortManager.SortType )
			{
				refreshThumbList( true );
			}

			m_SortDialog.Hide();
		}

		private void DestroySortDialog()
		{
			if( m_SortDialog != null )
			{
				m_SortDialog.Destroy( true );
			}
		}

		/// <summary>
		/// メニュー処理実行.
		/// </summary>
		private IEnumerator executeGenericMenu()
		{
			// Polls every frame and ends when the menu is no longer shown or a next scene name has
			// been chosen; m_NextScene holds that name for the callers.
			GenericUI.ShowGenericMenu();

			while( true )
			{
				m_NextScene = GenericUI.GetNextSceneName();
				if( GenericUI.IsGenericMenuShow == false ) break; // メニュー表示していない又は解除された．
				else if( m_NextScene != string.Empty ) break; // 次のシーン移動決定した．
				yield return null;
			}
		}

		#region Execute
		public IEnumerator Execute()
		{
			while( IsInitialize == false )
			{
				yield return null;
			}

			// Thumbnails are built only after this controller finishes initializing.
			yield return cGameManager.StartCoroutine( createThumbList() );

			m_inputOk = true;
			this.Show( 0 );
			m_ScrollController.ResetScroll( true );
			m_WeaponDetail.Hide();
			if( this.ParentScene.SceneManager.PreviousSceneName != "HomeSmith" )
			{
				m_SerialToSmith = SerialNoItem;
			}

			// A jump from the smith screen skips this fade-in; the detail view fades in instead,
			// since executeWeaponDetailFromSmith passes skipfade true.
			if( m_SerialToSmith == SerialNoItem ) GenericUI.FadeIn(0);

			bool exit = false;
			while( exit == false ) {
				switch( m_Mode ) {
					case cPrefabControllerHomeUIWeaponList.eMode.None:
						exit = true;
						break;

					case cPrefabControllerHomeUIWeaponList.eMode.List:
						yield return cGameManager.StartCoroutine( executeWeaponList() );
						break;
					
					case cPrefabControllerHomeUIWeaponList.eMode.Sell:
						yield return cGameManager.StartCoroutine( executeWeaponSell() );
						break;
				}

				// A chosen next scene ends the loop in any mode, even if the mode is still Sell.
				if( m_NextScene != string.Empty ) {
					exit = true;
				}
			}

			// Fades out only if no fade-out was requested yet, then waits for it before hiding and
			// tearing down thumbs.
			if( GenericUI.IsNotCalledFadeOut == true )
			{
				GenericUI.FadeOut(0);
				while( GenericUI.IsFadePlaying == true ){ yield return null; }
			}

			this.Hide( 0 );
			yield return cGameManager.StartCoroutine( destroyThumbList() );

			if( m_WeaponDetail != null )
			{
				yield return cGameManager.StartCoroutine( m_WeaponDetail.Finish() );
			}
		}


		/// <summary>
		/// 武器一覧の時の動き.
		/// </summary>
		/// <returns></returns>
		private IEnumerator executeWeaponList()
		{
			bool exit = false;
			while( exit == false ) {

				// Checked in this order each frame: pending smith jump, Sort, sell, tap, hold,
				// Menu, then Return or the back button.
				if( m_SerialToSmith != SerialNoItem )
				{
					yield return cGameManager.StartCoroutine( executeWeaponDetailFromSmith() );
				}
				// ソート実行
				else if( m_CurrentButton == eButton.Sort ) {
					yield return cGameManager.StartCoroutine( executeSort() );
					// Clears the Sort press so the next iteration does not reopen the dialog
					// before checkButton runs again.
					m_CurrentButton = eButton.None;
				}
				else if( m_PressSell ) {
					m_Mode = cPrefabControllerHomeUIWeaponList.eMode.Sell;
					exit = true;
				}
				// 個別情報実行.
				else if( m_TapThumbIndex >= 0 ) {
					yield return cGameManager.StartCoroutine( executeWeaponDetailLoopByIndex( m_TapThumbIndex ) );
				}
				else if( m_HoldThumbIndex >= 0 ) {
					yield return cGameManager.StartCoroutine( executeWeaponDetailLoopByIndex( m_HoldThumbIndex ) );
				}
				// メニュー実行.
				else if( m_CurrentButton == eButton.Menu ) {
					yield return cGameManager.StartCoroutine( executeGenericMenu() );
				}
				// 「もどる」.
				else if( m_CurrentButton == eButton.Return || ( BackButton == true && isBackButtonEnable() == true ) ) {
					m_Mode = cPrefabControllerHomeUIWeaponList.eMode.None;
					exit = true;
				}

				if( string.Empty != m_NextScene ) {
					m_Mode = cPrefabControllerHomeUIWeaponList.eMode.None;
					exit = true;
				}

				yield return null;
			}
		} 
		/// <summary>
		/// Back is ignored while the generic menu or any dialog is shown, so it closes those
		/// instead of this screen.
		/// </summary>
		private bool isBackButtonEnable()
		{
			if( GenericUI.IsGenericMenuShow == true ) return false;
			if( GenericUI.IsShowDialog == true ) return false;
			return true;
		}
		#endregion

		#region 個別情報の動き
		/// <summary>
		/// 個別情報の動き.
		/// </summary>
		/// <param name="itemno"></param>
		/// <returns></returns>
		private IEnumerator executeWeaponDetailByIndex( int itemno )
		{
			// Single-weapon variant of executeWeaponDetailLoopByIndex without swipe handling; a
			// negative index only sets list mode.
			if( itemno < 0 ){
				m_Mode = cPrefabControllerHomeUIWeaponList.eMode.List;
				yield break;
			}

			cWeapon weapon = getThumbListParam( itemno ).Weapon;
			// Clears the weapon's IsNewSerial flag on first view and refreshes the grid so its
			// thumb redraws.
			if( weapon.IsNewSerial == true )
			{
				weapon.IsNewSerial = false;
				m_VGrid.Refresh();
			}
			m_SelectedDetail = itemno;
			m_WeaponDetail.SetWeapon( weapon );

			yield return cGameManager.StartCoroutine( executeWeaponDetail() );
		}


		/// <summary>
		/// 個別情報の動き.
		/// </summary>
		/// <param name="itemno"></param>
		/// <returns></returns>
		private IEnumerator executeWeaponDetailLoopByIndex( int itemno, bool skipfade = false )
		{
			if( itemno < 0 ){
				m_Mode = cPrefabControllerHomeUIWeaponList.eMode.List;
				yield break;
			}

			while( true )
			{
				m_WeaponDetail.SetSwipe2(false);

				cWeapon weapon = getThumbListParam( itemno ).Weapon;
				if( weapon.IsNewSerial == true )
				{
					weapon.IsNewSerial = false;
					m_VGrid.Refresh();
				}
				m_SelectedDetail = itemno;
				m_WeaponDetail.SetWeapon( weapon );
				// 「skipfade」パラメーターはデフォルトでfalseということ。
				yield return cGameManager.StartCoroutine( executeWeaponDetail(skipfade) );
				cPrefabControllerCommonUIWeaponDetail.SwipeState state = m_WeaponDetail.swipeState;
				m_WeaponDetail.SetSwipe2(true);
				// After the first weapon, skipfade is true because a horizontal swipe already
				// faded out at the end of executeWeaponDetail.
				skipfade = true;

				// SwipeState.OFF means the detail closed normally, ending the loop; otherwise the
				// next weapon is picked by swipe direction.
				if( state == cPrefabControllerCommonUIWeaponDetail.SwipeState.OFF ) { break; }

				while( true )
				{
					if( state == cPrefabControllerCommonUIWeaponDetail.SwipeState.RIGHT ) {
						// Wraps around the list; with 5 entries, RIGHT from 0 gives (0+5-1)%5 = 4,
						// and LEFT from 4 gives (4+1)%5 = 0.
						itemno = ( itemno + m_ThumbListParam.Count - 1 ) % m_ThumbListParam.Count;
					}
					else if( state == cPrefabControllerCommonUIWeaponDetail.SwipeState.LEFT ) {
						itemno = ( itemno + 1 ) % m_ThumbListParam.Count;
					}

					// Steps again in the same direction until a non-null entry is found.
					if( m_ThumbListParam[ itemno ] != null ) break;
				}

			}
		} 

		/// <summary>
		/// 武器商店から飛んできた場合の該当個別画面表示.
		/// </summary>
		/// <returns></returns>
		private IEnumerator executeWeaponDetailFromSmith()
		{
			// Finds the weapon by serial; if none matches, index stays -1 and the detail loop just
			// sets list mode.
			int index = -1; 
			for( int i = 0; i < m_ThumbListParam.Count; i++ )
			{
				if( getThumbListParam( i ).Weapon.Serial == m_SerialToSmith )
				{
					index = i;
					break;
				}
			}

			// Cleared before opening the detail so the jump happens only once; an upgrade or
			// evolve in detail sets it again.
			m_SerialToSmith = SerialNoItem;
			yield return cGameManager.StartCoroutine( executeWeaponDetailLoopByIndex( index, true ) );
		}

		/// <summary>
		/// 個別情報の動き.
		/// </summary>
		/// <returns></returns>
		private IEnumerator executeWeaponDetail( bool skipfade = false )
		{
			if( skipfade == false )
			{
				GenericUI.FadeOut(0);
				while( GenericUI.IsFadePlaying == true ){ yield return null; }
			}
			this.Hide( 0f );

			// In sell mode the detail is set up in its simple mode.
			bool simple_mode = ( m_Mode == cPrefabControllerHomeUIWeaponList.eMode.Sell );
			yield return cGameManager.StartCoroutine( m_WeaponDetail.Setup( simple_mode ) );
			m_WeaponDetail.Show();
			GenericUI.FadeIn(0);

			if( GameManager.Notice.Check() )
			{
				yield return cGameManager.StartCoroutine( GameManager.Notice.Execute() );
			}

			// Each frame handles, in order: back, equipped-samurai popup, upgrade, evolve, lock
			// toggle, menu, then the menu's scene choice.
			while( m_WeaponDetail.IsEndDetail == false )
			{
				// 戻るボタン.
				if( BackButton == true && isBackButtonEnable() == true ) break;

				// 装着中の刀剣を表示するボタン押下.
				if( m_WeaponDetail.PressOrHoldEquip == true ) yield return cGameManager.StartCoroutine(
					cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp( m_WeaponDetail.GetEquipSamurai(), ParentScene, eLayer.UI, true ) );

				// 強化.
				if( m_WeaponDetail.PressUpgread == true ) {
					// Upgrade and evolve store the weapon for the smith scene, select "HomeSmith"
					// and keep its serial so the list reopens that detail on return.
					cSceneControllerHomeSmith.CompoBaseWeaponRecord = m_WeaponDetail.GetSelectWeapon();
					m_NextScene = "HomeSmith";
					m_SerialToSmith = cSceneControllerHomeSmith.CompoBaseWeaponRecord.Serial;
					break;
				}

				// 進化.
				if( m_WeaponDetail.PressEvolu == true ) {
					cSceneControllerHomeSmith.EvolBaseWeaponRecord = m_WeaponDetail.GetSelectWeapon();
					m_NextScene = "HomeSmith";
					m_SerialToSmith = cSceneControllerHomeSmith.EvolBaseWeaponRecord.Serial;
					break;
				}

				// 固定・解除.
				if( m_WeaponDetail.PressFavo == true ) {
					yield return cGameManager.StartCoroutine( m_WeaponDetail.ChangeFavo() );
				}

				// メニュー.
				if( m_WeaponDetail.PressMenu == true ) {
					GenericUI.ShowGenericMenu();
					// Clearing the serial lets the closing branch below restore the list when the
					// menu is dismissed.
					m_SerialToSmith = SerialNoItem;
				}

				// 画面遷移.
				m_NextScene = GenericUI.GetNextSceneName();

			   // A scene chosen from the menu ends the detail loop.
			   if( m_NextScene != string.Empty ) break;
				yield return null;
			}

			// Three exits: a swipe fades out and finishes the detail for the next weapon; with no
			// smith serial the list is restored or left for the next scene; after upgrade or
			// evolve the detail stays shown for Execute's fade-out.
			if( m_WeaponDetail.IsSwipeHorizontal == true )
			{
				GenericUI.FadeOut(0);
				while( GenericUI.IsFadePlaying == true ){ yield return null; }
				m_WeaponDetail.Hide(0.0f);
				yield return cGameManager.StartCoroutine( m_WeaponDetail.Finish() );
			}
			else if( m_SerialToSmith == SerialNoItem )
			{
				GenericUI.FadeOut(0);
				while( GenericUI.IsFadePlaying == true ){ yield return null; }
				if( m_NextScene == string.Empty ) {
					// Runs before the refresh so a weapon just locked is dropped from the sell
					// selection first.
					checkWeaponLock();
					this.Show(0f);
					refreshThumbList( true );
					m_WeaponDetail.Hide( 0.0f );
					yield return cGameManager.StartCoroutine( m_WeaponDetail.Finish() );
					GenericUI.FadeIn(0);
				}
				else
				{
					m_WeaponDetail.Hide( 0.0f );
					yield return cGameManager.StartCoroutine( m_WeaponDetail.Finish() );
				}
			}
		   GenericUI.ClearDebugTextCallback();
		}
		#endregion

		#region サムネイル表示系処理
		/// <summary>
		/// 表示更新処理.
		/// </summary>
		private void refreshThumbList( bool resetscroll = true )
		{
			// リストの表示更新.
			m_VGrid.Clear();
			// Sorts the shared parameter list, so thumb and sell indices refer to the new order
			// from here on.
			m_ThumbListParam.Sort( new cWeaponThumbGridItemParam.cComparer( m_SortManager ) );
			// Button modes are set before the grid is given the list, so they take effect in the
			// refresh.
			refreshThumbButtonMode();
			// ソートアイコンの表示更新.
			applySort();
			applyPossessionText();
			
			m_VGrid.SetParam( m_ThumbListParam );
			m_VGrid.ForceUpdate();
			if( resetscroll ) {
				m_ScrollController.ResetScroll( true );
			}
			else {
				m_ScrollController.UpdateScroll();
			}
		}

		private void applyPossessionText()
		{
			int possession = m_ThumbListParam.Count;
			int max_possession = m_player.WeaponSlotCount;
			// The "Over" format is used once the count reaches the slot count; e.g. 30 weapons
			// with 30 slots uses CommonNumeratorOver.
			if( possession < max_possession ) { 	// 所持数は カンストになれば赤表示をやめる.
				m_Count.text = string.Format( Text.Get( "CommonNumerator" ), possession );
			}
			else {
				m_Count.text = string.Format( Text.Get( "CommonNumeratorOver" ), possession );
			}
			m_CountMax.text = string.Format( Text.Get( "CommonDenominator" ), max_possession );
			m_Money.text = m_player.Money.ToString();
		}

		private void applySort()
		{
			// Does nothing until createThumbList has made the sort manager.
			if( m_SortManager == null ) return;

			// Itemのソート表示更新.
			for( int i = 0; i < m_ThumbList.Length; i ++ ) {
				m_ThumbList[i].SortType = m_SortManager.SortType;
			}
			m_SortLabel.text = m_SortManager.SortText;
		}

		/// <summary>
		/// サムネイルがボタンのときは、行動できるか更新.
		/// </summary>
		private void refreshThumbButtonMode()
		{
			if( m_ThumbList == null ) return;
			// Outside sell mode every thumb is simply enabled.
			if( m_Mode != cPrefabControllerHomeUIWeaponList.eMode.Sell )
			{
				foreach( cWeaponThumbGridItemParam item in m_ThumbListParam ) item.ButtonMode = eBtnInputMode.Enable;
				return;
			}

			// With 10 selected, selected thumbs stay enabled so they can be deselected and all
			// others are tap-disabled; below 10, selected thumbs are grayed and locked (Favo) or
			// equipped ones are tap-disabled.
			bool is_limit = m_SellList.Count >= SellItemMax;
			for( int i = 0; i < m_ThumbListParam.Count; i++ )
			{
				cWeaponThumbGridItemParam param = (cWeaponThumbGridItemParam)m_ThumbListParam[ i ];
				bool favo = param.Weapon.Favo;
				bool equip = param.Weapon.Equip;
				bool enable = !is_limit && !favo && !equip;
				bool selected = ( param.Check > 0 );

				if( selected ) {
					if( is_limit )
						param.ButtonMode = eBtnInputMode.Enable;
					else
						param.ButtonMode = eBtnInputMode.Grayout;
				}
				else {
					if( enable )
						param.ButtonMode = eBtnInputMode.Enable;
					else
						param.ButtonMode = eBtnInputMode.TapDisable;
				}
			}
		}

		private void applySellInfoText()
		{
			m_SelectCount.text = m_SellList.Count.ToString();
			m_SelectCountMax.text = string.Format( Text.Get( "CommonDenominator" ), SellItemMax );
			m_GetMoney.text = m_SumSellMoney.ToString();
		}
		private void refreshSellButtonMode()
		{
			// Clear and OK are usable only while at least one weapon is selected.
			bool is_selected = ( m_SellList.Count > 0 );
			if( is_selected ) {
				m_ClearButton.Mode = eBtnInputMode.Enable;
				m_OKButton.Mode = eBtnInputMode.Enable;
			}
			else {
				m_ClearButton.Mode = eBtnInputMode.Disable;
				m_OKButton.Mode = eBtnInputMode.Disable;
			}
		}

		private void resizeListView( int height )
		{
			// Moves the list's bottom anchor: ThumbsListBottomAnchor (70) in list mode,
			// SellThumbsListBottomAnchor (150) in sell mode.
			m_ListWidget.bottomAnchor.absolute = height;
		}
		#endregion

		#region 武器売却系処理
		#region 定数
		private const int ThumbsListBottomAnchor = 70;
		private const int SellThumbsListBottomAnchor = 150;
		#endregion

		/// <summary>
		/// 売却画面の動き.
		/// </summary>
		/// <returns></returns>
		private IEnumerator executeWeaponSell()
		{
			// initSell sets the mode, shows the sell panel and empties any earlier selection.
			initSell();

			bool exit = false;
			while( exit == false ) {
				// もどる.
				if( m_CurrentButton == cPrefabControllerHomeUIWeaponList.eButton.Return
				||	( BackButton == true && isBackButtonEnable() == true ) ) {
					m_Mode = cPrefabControllerHomeUIWeaponList.eMode.List;
					exit = true;
				}
				// メニュー実行.
				else if( m_CurrentButton == cPrefabControllerHomeUIWeaponList.eButton.Menu ) {
					yield return cGameManager.StartCoroutine( executeGenericMenu() );
				}
				// ソート実行.
				else if( m_CurrentButton == cPrefabControllerHomeUIWeaponList.eButton.Sort ) {
					yield return cGameManager.StartCoroutine( executeSort() );
					m_CurrentButton = eButton.None;
				}
				// 選択.
				else if( m_TapThumbIndex >= 0 ) {
					tapThumbForSellMode( m_TapThumbIndex );
				}
				// 詳細.
				else if( m_HoldThumbIndex >= 0 ) {
					// Holding a thumb opens its detail, since tapping toggles selection in this
					// mode.
					yield return cGameManager.StartCoroutine( executeWeaponDetailLoopByIndex( m_HoldThumbIndex ) );
				}
				// 選択解除ボタン.
				else if( m_ClearButton.State == eBtnState.Release ) {
					clearSellItemAll();
				}
				// 売却ボタン.
				else if( m_SellList.Count > 0 && m_OKButton.State == eBtnState.Release ) {
					// OK triggers the sale only with a non-empty selection.
					yield return cGameManager.StartCoroutine( executeWeaponSellDialog() );
				}

				// Runs every frame so Clear and OK follow the selection count.
				refreshSellButtonMode();

				// Leaves with mode still Sell; Execute ends anyway because m_NextScene is set.
				if( string.Empty != m_NextScene ) {
					break;
				}

				yield return null;
			}

			// cleanupSell restores list mode and clears all check marks.
			cleanupSell();
		}

		/// <summary>
		/// 売却確認ダイアログの動き.
		/// </summary>
		/// <returns></returns>
		private IEnumerator executeWeaponSellDialog()
		{
			m_inputOk = false;
			cPrefabControllerHomeUIWeaponListSellDialog sell_dlg = new cPrefabControllerHomeUIWeaponListSellDialog( this.ParentScene );
			GenericUI.ShowLoading( true );
			yield return cGameManager.StartCoroutine( sell_dlg.Create( m_SellList ) );
			GenericUI.ShowLoading( false );

			cGameServer server = GameManager.ParamManager.GameServer;
			sell_dlg.SetInit( m_SellList );
			sell_dlg.Show( 0 );

			SoundManager.PlaySE( "se009" );
			sell_dlg.Reposition();

			bool sell_done = false;

			while( true ) {
				if( sell_dlg.PressYes == true ) {
					// Waits for the server request; later steps run only when its response code is
					// OK.
					yield return cGameManager.StartCoroutine( server.sellWeapon( m_SellList ) );

					if( server.ResponseCode == eApiResponseCode.OK ) {
						if( server.KunoichiSkill != null ) {
							yield return cGameManager.StartCoroutine( cPrefabControllerHomeUIKunoichiSkillCutIn.Execute( this.ParentScene, server.KunoichiSkill, eKunoichiSkill.No005 ) );
						}
						// Waits for any dialog left open before the result dialog.
						while( GenericUI.IsShowDialog == true ){ yield return null; }
					}

					// Set only when the server reports success, so the result
					// dialog and list cleanup follow.
					sell_done = ( server.ResponseCode == eApiResponseCode.OK );
					break;
				}
				else if( sell_dlg.PressNo == true || BackButton == true ) {
					break;
				}
				yield return null;
			}

			// The dialog is hidden, awaited, released and destroyed on every exit path.
			sell_dlg.Hide( 0 );
			while( sell_dlg.IsPlaying == true ){ yield return null; }
			sell_dlg.Release();
			sell_dlg.Destroy( true );
			sell_dlg = null;

			if( sell_done == true ) {
				// 売却完了通知.
				GenericUI.ShowOkDialog( Text.Get( "HomeWeaponListSellResult" ), string.Format( Text.Get( "HomeWeaponListSellResultMes" ), server.MoneyIncome ) );
				while( GenericUI.IsShowDialog == true ){ yield return null; }

				GenericUI.ShowLoading( true );

				// おおもとのデータの削除.
				m_VGrid.Clear();
				// Removes each sold weapon's parameter by reference, searching from the end and
				// stopping at the first match, until the sell list is empty.
				while( m_SellList.Count > 0 ) {
					cWeapon wp = m_SellList[0];
					for( int i = m_ThumbListParam.Count - 1; i >= 0; i-- ) {
						if( getThumbListParam( i ).Weapon == wp ) {
							m_ThumbListParam.RemoveAt( i );
							break;
						}
					}
					m_SellList.RemoveAt( 0 );
				}

				// 売却していたのでクリア.
				m_SumSellMoney = 0;

				// The labels are updated from the emptied selection, and initSell then resets the
				// thumbs for further selling without leaving sell mode.
				applySellInfoText();
				applyPossessionText();

				yield return null;
				GenericUI.ShowLoading( false );

				// 売却モード持続のため初期化.
				initSell();
			}

			// Input is enabled again whether or not the sale happened.
			m_inputOk = true;
		}

		private void initSell()
		{
			m_Mode = cPrefabControllerHomeUIWeaponList.eMode.Sell;

			// Shows the sell panel and OK button in place of the sell button.
			GameObject go = m_Indexer.getGameObject( "Sell" );
			CSTransform.SetSafeActive( go, true );
			CSTransform.SetSafeActive( m_OKButtonParent, true );
			CSTransform.SetSafeActive( m_SellButtonParent.gameObject, false );
			m_ScrollController.UpdateScroll();

			resizeListView( SellThumbsListBottomAnchor );

			// Starts each sell session with an empty selection and a zero total.
			m_SellList.RemoveRange( 0, m_SellList.Count );
			m_SumSellMoney = 0;
			applySellInfoText();

			// 売却リストクリア.
			refreshThumbButtonMode();

			// 画面更新.
			m_VGrid.Refresh();

			checkNoItem();
		}

		private void cleanupSell()
		{
			m_CurrentButton = eButton.None;
			refreshSellButtonMode();

			GameObject go = m_Indexer.getGameObject( "Sell" );
			CSTransform.SetSafeActive( go, false );
			CSTransform.SetSafeActive( m_OKButtonParent, false );
			CSTransform.SetSafeActive( m_SellButtonParent.gameObject, true );

			resizeListView( ThumbsListBottomAnchor );
			m_Mode = cPrefabControllerHomeUIWeaponList.eMode.List;

			// チェック表示消去.
			for( int i = 0; i < m_ThumbListParam.Count; i++ ) {
				cWeaponThumbGridItemParam param = getThumbListParam( i );	// キャスト簡素化.
				if( param.Check != 0 ) {
					param.Check = 0;

				}
			}

			refreshThumbButtonMode();
			m_VGrid.Refresh();
		}

		private void tapThumbForSellMode( int itemno )
		{
			// A tap on a selected weapon deselects it; on an unselected one it selects only while
			// fewer than 10 are chosen, otherwise nothing changes.
			if( itemno < 0 ) return;

			cWeaponThumbGridItemParam param = (cWeaponThumbGridItemParam)m_ThumbListParam[ itemno ];
			int check = param.Check;

			// 選択済み.
			if( check > 0 ) {
				removeSellItem( itemno );
			}
			// 未選択.
			else if( m_SellList.Count < SellItemMax ) {
				selectSellItem( itemno );
			}

			applySellInfoText();
			refreshThumbButtonMode();
			m_VGrid.Refresh();
		}

		/// <summary>
		/// Renumbers check marks to 1-based positions in m_SellList; e.g. A,B,C with checks 1,2,3
		/// become A=1, C=2 after B is removed.
		/// </summary>
		private void setSelectNumAll()
		{
			for( int i = 0; i < m_ThumbListParam.Count; i++ ) {
				cWeaponThumbGridItemParam param = (cWeaponThumbGridItemParam)m_ThumbListParam[ i ];
				if( param.Check == 0 ) continue;

				for( int j = 0; j < m_SellList.Count; j++ ) {
					if( param.Weapon == m_SellList[ j ] ) {
						param.Check = j + 1;
						break;
					}
				}
			}
		}

		private void selectSellItem( int itemno )
		{
			cWeaponThumbGridItemParam param = getThumbListParam( itemno );	// キャスト簡素化.
			m_SumSellMoney += param.Weapon.SellPrice;
			m_SellList.Add( param.Weapon );
			// Check holds the weapon's 1-based position in the sell list, shown on its thumb.
			param.Check = m_SellList.Count;
		}

		private void removeSellItem( int itemno )
		{
			cWeaponThumbGridItemParam param = getThumbListParam( itemno );	// キャスト簡素化.
			// Subtracts the price and then renumbers the remaining selections to close the gap.
			m_SumSellMoney -= param.Weapon.SellPrice;
			param.Check = 0;
			m_SellList.Remove( param.Weapon );
			setSelectNumAll();
		}

		/// <summary>
		/// Clears the list and total and every check mark at once, then redraws.
		/// </summary>
		private void clearSellItemAll()
		{
			m_SumSellMoney = 0;
			m_SellList.RemoveRange( 0, m_SellList.Count );
			for( int i = 0; i < m_ThumbListParam.Count; i++ ) {
				getThumbListParam( i ).Check = 0;	// キャスト簡素化.
			}

			applySellInfoText();
			refreshThumbButtonMode();
			m_VGrid.Refresh();
		}
		#endregion

		#region 固定切替
		/// <summary>
		/// 固定切替で呼び出される処理.
		/// </summary>
		private void checkWeaponLock()
		{
			// After a detail view, a weapon that is now locked (Favo) is removed from the sell
			// selection and the sell labels are updated.
			if( m_SelectedDetail < 0 ) return;
			if( m_SelectedDetail >= m_ThumbListParam.Count ) return;
			if( m_ThumbListParam == null ) return;

			cWeaponThumbGridItemParam param = getThumbListParam( m_SelectedDetail );	// キャスト簡素化.
			if( param.Weapon.Favo ) {
				if( param.Check > 0 ) {
					removeSellItem( m_SelectedDetail );
				}

				applySellInfoText();
				refreshThumbButtonMode();
				m_VGrid.Refresh();
			}

			m_SelectedDetail = -1;
		}
		#endregion
	}
}
