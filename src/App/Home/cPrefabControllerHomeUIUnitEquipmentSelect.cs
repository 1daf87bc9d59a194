/*
 * Lets the player choose a weapon for one samurai from a sortable grid of weapon thumbnails.
 * Execute is the entry point: it calls Create, starts the atlas loads, then runs a phase loop. In
 * that loop, checkButton (called from Update) turns button releases and thumbnail press or hold
 * into m_Phase, and Execute carries out the chosen phase. Equipping and removing send a request
 * through the parent scene's server and wait for its callback before leaving the loop. On exit the
 * screen fades out, then the thumb manager is finished, the atlases are released and the
 * thumbnails are destroyed, in that order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 装備武器のセレクト画面制御
	/// </summary>
	public class cPrefabControllerHomeUIUnitEquipmentSelect : aPrefabController
	{
		private const float							m_ScrollSpeed	= 1.0f;
		private cSceneControllerHomeUnitGrowthDetail	m_ParentScene	= null;
		private cThumbAtlasManager						m_ThumbManager	= null;
		private cMbUIControlIndexer					m_Indexer		= null;
		private enum eObj{
			None = 0,
			Sort,		// ソートボタン.
			View,		// スクロールビュー.
			Grid,		// グリッド.

			Drug,		// スクロールバー用当たり判定.
			SortTxt,	// ソートボタンテキスト.
			CntTxt,		// カウントテキスト.
			CntMaxTxt,	// カウント最大値テキスト.
			Remove,		// 外すボタン
			NoItem,

			Max,
		}
		/// <summary>
		/// Indexed by eObj, so it must keep one entry per member in the same order. The None entry
		/// is null, and the Awake loop skips it by starting at 1.
		/// </summary>
		private string[] m_tblname = new string[ (int)eObj.Max ]{
			null,
			"Sort",
			"Scroll View",
			"Grid",
			
			"Scroll Drag",
			"SortInfo",
			"Count",
			"Count Max",
			"Remove",
			"NoItem",
		};
		private cMbUIControlButton		m_RemoveBtn		= null;
		private GameObject[]			m_Obj			= new GameObject[ (int)eObj.Max ];
		private cPlayer					m_Player		= null;
		private cSamurai				m_Samurai		= null;

		// インスタンス化されたサムネイル.
		private cPrefabControllerHomeUIUnitItemThumb[] m_Items	= null;

		// ローカル.
		private UIScrollView					m_View			= null;
		private UIGrid							m_Grid			= null;
		private BoxCollider						m_Coli			= null;


		private ePhase							m_Phase			= ePhase.Init;
		private enum ePhase {
				None,
				Init,
				Select,
				Detail,
				Exit,
				Remove,
				Sort,
		}

		private cWeapon							m_Target		= null;
		private bool							m_RqExit		= false;
		private bool							m_RqShowObj		= false;
		
		private cGridWeaponItemSort			m_GridSort		= null;
		private cPrefabControllerCommonUISortDialog
												m_SortDialog	= null;
		private uint							m_Owner			= 0;

		/// <summary>
		/// Returns null for None. For other values it returns whatever GetComponent finds, so
		/// checkButton can skip objects that have no button.
		/// </summary>
		private T Component<T>( eObj obj )
			where T : UnityEngine.MonoBehaviour
		{
			if( obj == eObj.None ) return null;
			T ret = m_Obj[(int)obj].GetComponent<T>();
			return ret;
		}
		private cMbUIControlButton Button( eObj obj )
		{
			return Component<cMbUIControlButton>( obj );
		}
		private UILabel Label( eObj obj )
		{
			return Component<UILabel>( obj );
		}


		public cPrefabControllerHomeUIUnitEquipmentSelect( aSceneController parentScene )
			: base( parentScene )
		{
			// The cast throws if the parent scene is any other controller type.
			m_ParentScene	= (cSceneControllerHomeUnitGrowthDetail)ParentScene;
		}


		public override void Awake()
		{
			m_Player = cGameManager.GetInstance().ParamManager.Player;
			m_Indexer	= Object.GetComponent<cMbUIControlIndexer>();
			for( int ai = 1 ; ai < (int)eObj.Max ; ai++ ) {
				m_Obj[ai] = m_Indexer.getGameObject( m_tblname[ai] );
			}
			m_View = Component<UIScrollView>( eObj.View );
			m_Grid = Component<UIGrid>( eObj.Grid );
			m_Coli = m_Obj[(int)eObj.Drug].GetComponent<BoxCollider>();
			m_Phase = ePhase.Init;
			
			m_RqExit	= false;

			m_RemoveBtn	= m_Indexer.getComponent<cMbUIControlButton>("Remove");
			// Remove is disabled only when a samurai is set and it has no weapon, or its weapon's
			// ID is None.
			if( m_Samurai != null )
			{
				cWeapon wep	= m_Samurai.getWeapon();
				eWeapon wepID = eWeapon.None;
				if( wep != null ) 
				{
					wepID	= wep.ID;
				}
				if( wepID == eWeapon.None )
				{
					m_RemoveBtn.Mode	= eBtnInputMode.Disable;
				}
			}
			
			ShowInit();
		}
		public override void Start()
		{
			InitializeEnd();
		}
		public override void Update()
		{
			if( !IsInitialize ) return;
			if( IsPlaying ) return;

			if( m_RqShowObj ) {
				ShowWepObj();
			}

			checkButton();
		}
		private void checkButton()
		{
			eObj	ptn		= eObj.None;
			// Scans eObj in enum order and takes the first button in Release state, so Sort is
			// found before Remove. Objects without a button return null and are skipped.
			for( eObj obj = eObj.None ; obj < eObj.Max ; obj = obj + 1 ) {
				cMbUIControlButton	btn		= this.Button( obj );
				if( btn == null ) continue;
				
				if( btn.State == eBtnState.Release ) {
					ptn = obj;
					break;
				}
			}


			switch( ptn ) {
			case eObj.Sort:m_Phase = ePhase.Sort; break;
			case eObj.Remove:m_Phase = ePhase.Remove; break;
			// A pending exit request is honoured only in a frame where neither Sort nor Remove was
			// released. Its return also skips the thumbnail checks.
			default:
				// 終了
				if( m_RqExit ) {
					m_RqExit = false;
					m_Phase = ePhase.Exit;
					return;
				}
				break;
			}

			if( m_Items == null ) return;

			// Hold is tested before press within each item, and the first matching item in array
			// order wins. Either one overrides a phase set by a button above.
			for( int ai = 0 ; ai < m_Items.Length ; ai = ai + 1 ) {
				cPrefabControllerHomeUIUnitItemThumb item = m_Items[ai];
				if( item == null ) continue;

				if( item.Hold ) {
					m_Target = item.Weapon;
					OffNew();
					m_Phase = ePhase.Detail;
					break;
				}
				if( item.Press ) {
					m_Target = item.Weapon;
					m_Owner = item.OwnerSerial;
					OffNew();
					m_Phase = ePhase.Select;
					break;
				}
			}
		}
		/// <summary>
		/// Clears the new flag on the chosen weapon, then calls setNew again on every thumbnail
		/// showing that weapon so that they refresh.
		/// </summary>
		private void OffNew()
		{
			if((m_Target!=null) && m_Target.IsNewSerial ){
				m_Target.IsNewSerial = false;

				for( int ai = 0 ; ai < m_Items.Length ; ai ++ ) {
					if( m_Items[ai].Weapon == m_Target ) {
						m_Items[ai].setNew( true , true );
					}
				}
			}
		}

		public IEnumerator Create( cSamurai sam )
		{
			m_Samurai = sam;
			
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = null;

			// 武器モード.
			ab = rm.Load( "UI/Home/UIUnitEquipmentSelect" );
			while( ab.IsLoading ) { yield return null; }
			rm.InstantiatePrefabUI( ab.Object , this , eLayer.UI );
			ab.Unload( false );

			//  リストの為のソートデータ用意.
			yield return cGameManager.StartCoroutine( CreateWepObj() );
			// The sort helper and the sort dialog are built only once per instance, starting in
			// sort mode 0.
			if( m_GridSort == null ) {
				m_GridSort = new cGridWeaponItemSort( m_Grid );
				m_GridSort.changeSortMode( 0 );
				Label( eObj.SortTxt).text = m_GridSort.text;
				
				// ソートダイアログ作る.
				m_SortDialog = new cPrefabControllerCommonUISortDialog( ParentScene );
				yield return cGameManager.StartCoroutine(
					m_SortDialog.Create(
						m_GridSort.SortManager , m_GridSort.SortType , eLayer.UI_Over ) );
				while( !m_SortDialog.IsInitialize ) { yield return null; }
			}
		}

		/// <summary>
		/// Walks the weapon list twice with the same checkShow test: once to size the array, once
		/// to fill it in the same order. For example, with 5 weapons of which 3 match, the array
		/// has 3 slots filled at indices 0 to 2.
		/// </summary>
		private IEnumerator CreateWepObj()
		{
			// 表示する武器の数を数える.
			int iCount = 0;
			foreach( cWeapon current in m_Player.WeaponList ) 
			{
				if( checkShow( current ) )
				{
					iCount ++;
				}
			}
			m_Items = new cPrefabControllerHomeUIUnitItemThumb[ iCount ];

			// 非同期一括作成.
			yield return cGameManager.StartCoroutine(
				cPrefabControllerHomeUIUnitItemThumb.createItemArray(
					ParentScene , m_Items , eLayer.UI , 0.9f ) );
		
			// 追加データ作成
			m_ThumbManager = new cThumbAtlasManager();
			m_ThumbManager.add( m_Items , m_Coli );
	
			// リスト設定
			int ai = 0;
			// Stays true only if no weapon passes checkShow, in which case the NoItem object is
			// shown.
			bool check	= true;
			foreach( cWeapon current in m_Player.WeaponList ) 
			{
				if( checkShow( current ) )
				{
					check	= false;
					cPrefabControllerHomeUIUnitItemThumb item	= m_Items[ ai ++];
					item.Serial	= (int)current.Serial;
					item.addTo( m_View , m_Grid );
	
					// データ設定.
					item.setWeapon( current , false , eItemThumbType.Full );
					item.setNew( true , true );
	
					// The samurai's current weapon cannot be tapped. Any other weapon is tappable
					// only if checkEquip accepts this samurai.
					if( m_Samurai.getWeapon() != item.Weapon ) {
						bool	pos	= current.checkEquip( m_Samurai );
						item.setButtonMode( pos ? eBtnInputMode.All : eBtnInputMode.TapDisable );
					}
					else {
						item.setButtonMode( eBtnInputMode.TapDisable );
					}
				}
			}
			
			CSTransform.SetSafeActive( m_Obj[(int)eObj.NoItem], check );
		}

		private void DestroyWepObj()
		{
			if( m_Items == null ) return;

			foreach( cPrefabControllerHomeUIUnitItemThumb current in m_Items )
			{
				if( current == null ) continue;
				current.Destroy();
			}
			m_Items = null;
		}
		/// <summary>
		/// Sets m_RqShowObj so that Update keeps calling this every frame. A pass returns early
		/// while any thumbnail is still initializing. The flag clears only on a pass where every
		/// thumbnail was already showing: for example, a pass that shows 3 hidden items leaves it
		/// set, and the next pass clears it.
		/// </summary>
		private void ShowWepObj()
		{
			if( m_Items == null ) return;

			m_RqShowObj = true;

			foreach( cPrefabControllerHomeUIUnitItemThumb current in m_Items ) {
				if( current == null ) continue;
				if( !current.IsInitialize ) return;
			}

			bool	showAll		= true;
			foreach( cPrefabControllerHomeUIUnitItemThumb current in m_Items ) {
				if( current == null ) continue;
				if( m_Samurai.getWeapon() == current.Weapon ) {
					current.setButtonMode( eBtnInputMode.TapDisable );
				}
				else {
					bool	pos	= current.Weapon.checkEquip( m_Samurai );
					current.setButtonMode( pos ? eBtnInputMode.All : eBtnInputMode.TapDisable );
				}
				if( current.IsShow == false )
				{
					current.Show();
					showAll = false;
				}
			}
			if( showAll )
			{
				m_RqShowObj = false;
			}
		}
		private void HideWepObj()
		{
			m_RqShowObj = false;
		
			if( m_Items == null ) return;

			foreach( cPrefabControllerHomeUIUnitItemThumb current in m_Items ) {
				if( current == null ) continue;
				current.Hide();
			}
		}
		/// <summary>
		/// Pools one releaseAtlas coroutine per thumbnail and steps them all together each frame
		/// until every one has finished.
		/// </summary>
		private IEnumerator ReleaseThumb()
		{
			if( m_Items == null )
				yield break;
			
			ArrayList	coroutineList	= new ArrayList();
			foreach (cPrefabControllerHomeUIUnitItemThumb itm in m_Items) {
				if( itm == null ) continue;
				cCoroutine.Pool( itm.releaseAtlas(), coroutineList );
			}
			
			while (cCoroutine.Run( coroutineList )) {
				yield return null;
			}
		}
		/// <summary>
		/// Starts the atlas loads without waiting for them. ShowWepObj later waits for each
		/// thumbnail to initialize.
		/// </summary>
		private void LoadThumb()
		{
			if( m_Items == null )
				return;

			foreach (cPrefabControllerHomeUIUnitItemThumb itm in m_Items) {
				if( itm == null ) continue;
				cGameManager.StartCoroutine( itm.loadAtlas() );
			}
		}

		public IEnumerator Execute( cSamurai sam )
		{
			// If the parent scene's menu check is already true, the screen is never built.
			if( m_ParentScene.CheckMenu() )	yield break;

			yield return cGameManager.StartCoroutine( Create( sam ) );

			while(true) {
				if( IsInitialize ) break;
				yield return null; 
			}
			
			LoadThumb();
			cGameManager.StartCoroutine( m_ThumbManager.execute() );

			Show();
			ShowWepObj();
			// The Remove button's parent is shown only while the samurai has a weapon.
			CSTransform.SetSafeActive( CSTransform.GetParent( m_Obj[(int)eObj.Remove]), ( m_Samurai.getWeapon() != null ) );

			// シーンの演出でフェードイン始まってたらタイムと指定しないと
			// ここでフェードイン入っちゃう.
			GenericUI.FadeIn();

			// Phase None does nothing and waits for checkButton to pick the next phase. The menu
			// check forces an exit on any iteration.
			while(  m_Phase != ePhase.Exit ) {
				
				if( m_ParentScene.CheckMenu() ) {
					m_Phase = ePhase.Exit;
					break;
				}
				
				switch( m_Phase ) {
				case ePhase.Init:
					m_Target = null;

					yield return cGameManager.StartCoroutine(
						PhaseInit( ) );
					break;
				case ePhase.Detail:
					yield return cGameManager.StartCoroutine(
						cPrefabControllerCommonUIItemInfoPopup.ExecWeaponInfoPopup(
							ParentScene , m_Target , eLayer.UI_Over ) );
					// After the info popup closes, control returns to idle rather than exiting.
					m_Phase = ePhase.None;
					break;
				case ePhase.Remove:
					if( m_Samurai != null)
					{
						bool	check	= false;
						// Removal sends an equip request with a null weapon and waits for the
						// callback whatever its response code, then exits.
						m_ParentScene.DetailServer.connectionOrder_WeaponEquip(m_Samurai, null, delegate(Network.eApiResponseCode res)
						{
							check	= true;
						});
						while(true)
						{
							if( check != false )
							{
								break;
							}
							yield return null;
						}

						m_Phase	= ePhase.Exit;
					}
					m_Phase = ePhase.Exit;
					break;
				case ePhase.Select:
					if( m_Samurai != null)
					{
						if( m_ParentScene.DetailBase != null )
						{
							// Blocks the detail view for the whole confirmation and request; it is
							// unblocked below whichever way the choice went.
							m_ParentScene.DetailBase.Block(true);
						}

						bool	check	= false;
						cSamurai	samOwn	= null;// オーナー
						// 外してもらっていいの？？
						yield return cGameManager.StartCoroutine(
							cPrefabControllerHomeUIUnitEquipChangeConfirmDlg.ExecConfirm(ParentScene , m_Samurai , m_Target , delegate (bool ret){check = ret;} ) );
						// A second dialog appears only when the weapon belongs to another samurai
						// and the first dialog was confirmed. Its answer replaces check, and the
						// owner found here is passed with the equip request.
						if( m_Owner != 0 && m_Samurai.Serial != m_Owner )
						{
							if( check )
							{
								samOwn	= cGameManager.GetInstance().ParamManager.Player.findSamurai( m_Owner );
								yield return cGameManager.StartCoroutine(
									cPrefabControllerHomeUIUnitEquipDisarmConfirmDlg.ExecConfirm(ParentScene , m_Samurai , samOwn , delegate (bool ret){check = ret;} ) );
							}
						}

						if( check ) {
							SoundManager.PlaySE("se394");

							bool	confirm	= false;
							m_ParentScene.DetailServer.connectionOrder_WeaponEquip(m_Samurai, m_Target, delegate(Network.eApiResponseCode res)
							{
								confirm	= true;
							} , samOwn);

							while(true)
							{
								if( confirm != false )
								{
									break;
								}
								yield return null;
							}

							// A confirmed equip ends the screen, while a cancel returns to idle.
							m_Phase	= ePhase.Exit;
						}
						else {
							m_Phase = ePhase.None;
						}
						if( m_ParentScene.DetailBase != null )
						{
							m_ParentScene.DetailBase.Block(false);
						}
					}
					break;
				case ePhase.Sort:
					yield return cGameManager.StartCoroutine( ChangeSort() );
					break;
				}
				yield return null;
			}
			// Waits for the fade-out animation before hiding and releasing anything.
			GenericUI.FadeOut();
			while(  IsPlaying ) {
				yield return null;
			}
			Hide();
			HideWepObj();
			
			// 後始末	
			yield return cGameManager.StartCoroutine ( m_ThumbManager.finish () );
			yield return cGameManager.StartCoroutine ( ReleaseThumb () );
			DestroyWepObj();
		}

		private IEnumerator PhaseInit( )
		{
			m_Phase = ePhase.None;
			// Applies the current sort type's display mode and reshows every item, then
			// repositions the grid and resets the scroll view.
			for( int ai = 0 ; ai < m_Items.Length ; ai ++ ) {
				cPrefabControllerHomeUIUnitItemThumb item = m_Items[ai];
				if( item == null ) continue;
				
				// 表示モード
				item.setMode( m_GridSort.SortType );

				// 再表示
				item.Show();
			}
			
			// レイアウト計算
			m_Grid.Reposition();
			m_View.ResetPosition();
	
			// 所持アイテム数の表示
			if( m_Items.Length <= m_Player.WeaponSlotCount ) {
				Label( eObj.CntTxt ).text =
					string.Format( Text.Get("CommonNumerator"),  m_Items.Length );
			}
			else {
				// プレゼントボックスオーバー
				Label( eObj.CntTxt ).text =
					string.Format( Text.Get("CommonNumeratorOver"),  m_Items.Length );
			}

			Label( eObj.CntMaxTxt ).text =
				string.Format( Text.Get("CommonDenominator") , m_Player.WeaponSlotCount );
			
			yield return null;
		}

		public void RequestExit() {
			m_RqExit = true;
		}

		public cWeapon Weapon { 
			get { return m_Target; }
		}

		// 装備Listに表示すべき武器かどうかのチェック
		private bool checkShow( cWeapon wep)
		{
			// Listed only when both the weapon and the samurai exist, the types match and the
			// weapon is not a material. CreateWepObj relies on this exact test in both of its
			// passes.
			if( wep == null ) return false;
			if( m_Samurai == null ) return false;
			if( wep.Data.Type != m_Samurai.WeaponType ) return false;
			if( wep.Data.IsMaterial == true ) return false;
			return true;
		}

        public IEnumerator ChangeSort()
        {
            // ダイアログが初期化出来ていなかったら抜ける.
            if (m_SortDialog == null)
            {
                m_Phase = ePhase.None;
                yield break;
            }

            // ソートボタン戻す.
            cMbUIControlButton btn = Button(eObj.Sort);
            btn.Reset();

            // ダイアログに現在のソート状態伝える.
            m_SortDialog.UpdateFocus(m_GridSort.SortType);
            // ダイアログ表示.
            m_SortDialog.Show();

            // ×ボタン押されるの待ち
            while (true)
            {
                yield return null;
                // The yield comes before the check, so the dialog always stays open for at least
                // one frame.
                if (m_SortDialog.ClosePress)
                {
                    break;
                }
            }

            // ダイアログ情報適応.
            m_GridSort.ChangeSortMode(m_SortDialog.SortWeaponType);
            // ソートボタンの文字変更.
            Label(eObj.SortTxt).text = m_GridSort.text;

            // 表示モード更新.
            foreach (cPrefabControllerHomeUIUnitItemThumb current in m_Items)
            {
                if (current == null) continue;
                // Each thumbnail's display mode is updated to the newly chosen sort before the
                // grid is repositioned.
                current.setMode(m_GridSort.SortType);
            }

            // リストの並び替え.
            m_Grid.Reposition();

            // ダイアログ下げる.
            m_Phase = ePhase.None;
            m_SortDialog.Hide();
        }
	}
}
