/*
 * Shows a before/after weapon comparison when a samurai's weapon is about to change, and reports
 * whether the player confirmed the change. ExecConfirm is the entry point: it builds the dialog on
 * UI_Over, waits for initialization, plays a sound, and runs Execute until OK, Cancel or back sets
 * the exit flag. It then releases atlases, waits out the hide animation, destroys the dialog and
 * hands Confirm to the callback. Create loads the dialog prefab and builds two item windows from
 * one shared bundle, one for the current weapon and one for the candidate, then parents both to
 * the info grid. OnDestroy sets a flag that Create checks, so a dialog torn down mid-load builds
 * no windows.
 */
namespace Samurai.App.Home
{
	using Samurai.UI;
	using System.Collections;
	using Samurai.App.Common;
	using UnityEngine;

	public class cPrefabControllerHomeUIUnitEquipChangeConfirmDlg : aPrefabController
	{
		/// <summary>
		/// Callback type used by ExecConfirm; it receives true only when the OK button ended the
		/// dialog.
		/// </summary>
		public delegate void dReturn( bool ret );

		cSamurai m_Samurai = null;
		cWeapon m_Weapon = null;
		cPrefabControllerHomeUIUnitEquipChangeConfirmItem m_ItemCurrent = null;
		cPrefabControllerHomeUIUnitEquipChangeConfirmItem m_ItemAfter = null;

		cMbUIControlIndexer	m_Indexer = null;
		
		cMbUIControlButton m_BtnOk = null;
		cMbUIControlButton m_BtnCancel = null;

		UIGrid m_Grid = null;

		eLayer m_Layer = eLayer.UI;

		/// <summary>
		/// m_Exit ends Execute's wait, m_Destroy is set by OnDestroy and read by Create, and
		/// m_confirm holds the last choice and defaults to false.
		/// </summary>
		bool m_Exit = false;
		bool m_Destroy = false;
		bool m_confirm = false;

		public cPrefabControllerHomeUIUnitEquipChangeConfirmDlg( aSceneController parentScene ) : base( parentScene )
		{
		}

		bool IsNotExit { get { return ! m_Exit; } }




		/// ------------------------------------------------------------- OVER_RIDE_FUNCTION
		/// 開始.
		public override void Awake()
		{
			this.m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			// Detail UIパーツ.
			this.m_Grid = m_Indexer.getComponent<UIGrid>( "InfoGrid" );
			// 決定ボタン.
			this.m_BtnOk = this.m_Indexer.getComponent<cMbUIControlButton>( "BtnDecide" );
			// キャンセルボタン.
			this.m_BtnCancel = this.m_Indexer.getComponent<cMbUIControlButton>( "BtnClose" );

			this.m_Exit = false;
			
			// 一番最後に表示初期化.
			this.ShowInit();
		}

		/// 開始.
		public override void Start()
		{
			// ここで初期化完了.
			this.InitializeEnd();
		}
		
		/// ボタンなどの操作.
		public override void Update()
		{
			// 初期化中.
			if( ! this.IsInitialize )
			{
				return;
			}
			// プレイ中.
			if( this.IsPlaying )
			{
				return;
			}

			this.checkButton();
		}

		void checkButton()
		{
			// This guard repeats Update's checks and adds IsShow, so presses made before Execute
			// calls Show are ignored.
			if( ! this.IsInitialize || ! this.IsShow || this.IsPlaying )
			{
				return;
			}

			// 決定ボタン
			if( this.m_BtnOk.State == eBtnState.Release )
			{
				this.m_Exit = true;
				this.m_confirm = true;
			}

			// キャンセルボタン & 戻るボタン.
			if( this.m_BtnCancel.State == eBtnState.Release || this.BackButton )
			{
				this.m_Exit = true;
				this.m_confirm = false;
			}
		}

		/// ------------------------------------------------------------- IENUMERATING_FUNCTION
		/// 画面生成.
		public IEnumerator Create( cSamurai sam, cWeapon wep,  eLayer layer = eLayer.UI )
		{
			this.m_Samurai = sam;
			this.m_Weapon = wep;
			this.m_Layer = layer;

			// ダイアログ生成
			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = null;
			
			// メインダイアログ生成.
			ab = rm.Load( "UI/Home/UIUnitEquipChangeConfirmDlg", false );
			while( ab.IsLoading ) { yield return null; }
			rm.InstantiatePrefabUI( ab.Object, this, layer, string.Empty );
			ab.Unload( false );

			// 武器ウィンドウ生成.
			ab = rm.Load( "UI/Home/UIUnitEquipChangeConfirmItem", false );

			// 生成中にダイアログ終了が呼ばれた場合はキャンセル
			if( m_Destroy )
			{
				ReleaseObject( this.m_ItemCurrent );
				ReleaseObject( this.m_ItemAfter );
			}
			else
			{
				// The first window gets a null weapon, so it shows what the samurai already has;
				// the second gets the candidate weapon.
				yield return cGameManager.StartCoroutine( 
					this.CreateItemWindow( ab, null, item => { this.m_ItemCurrent = item; } ));

				yield return cGameManager.StartCoroutine( 
					this.CreateItemWindow(ab, this.m_Weapon, item => { this.m_ItemAfter = item; }));

				// Apply and Reposition run only after both windows exist, because Apply returns
				// early while either one is missing.
				this.Apply();
				this.Reposition();
			}
			
			ab.Unload( false );
		}

		private IEnumerator CreateItemWindow( cAssetBundle ab, cWeapon weapon, System.Action<cPrefabControllerHomeUIUnitEquipChangeConfirmItem> callback )
		{
			cPrefabControllerHomeUIUnitEquipChangeConfirmItem item = new cPrefabControllerHomeUIUnitEquipChangeConfirmItem ( this.ParentScene );
			
			// 表示コントローラ生成.
			yield return cGameManager.StartCoroutine (
				item.Create ( ab, this.m_Samurai, weapon, this.m_Layer ) );
			
			//! アイテムの作られる場所
			item.setGrid( this.m_Grid );
			// Together with setGrid, whose AddChild is deferred to the item's Update, this places
			// the window under the dialog's info grid.
			item.Object.transform.parent = this.m_Grid.transform;
			
			//武器の表示色（ネクスト）設定
			if( weapon != null )
			{
				// Only the candidate window, the one given a non-null weapon, has its base window
				// recolored.
				item.BaseWindow.color = new Color( 255f, 255f, 0f );
			}

			// The window is handed out through the callback because a coroutine cannot return a
			// value to the caller.
			callback( item );
		}


		void ReleaseObject( cPrefabControllerHomeUIUnitEquipChangeConfirmItem item )
		{
			if( item == null )
			{
				return;
			}

			item.Destroy( true );
			item = null;
		}

		public override void OnDestroy()
		{
			ReleaseObject( this.m_ItemCurrent );
			ReleaseObject( this.m_ItemAfter );

			m_Destroy = true;
		}



		// 画面実行.
		public IEnumerator Execute()
		{
			while( ! this.IsInitialize )
			{
				yield return null;
			}

			this.Show( 0.0f );

			while( this.IsNotExit )
			{
				yield return null;
			}

			this.Hide( 0.0f );
		}

		// 武器装備確認



		public bool Confirm { get { return m_confirm; } }
		
		/// <summary>
		/// Callers yield on this coroutine; proc is invoked only after the dialog has been
		/// destroyed, so the callback must not use the dialog.
		/// </summary>
		public static IEnumerator ExecConfirm( aSceneController Parent, cSamurai sam, cWeapon wep, dReturn proc )
		{
			bool ret = false;

			// 装備武器変更確認ダイアログ
			cPrefabControllerHomeUIUnitEquipChangeConfirmDlg Dialog
				= new cPrefabControllerHomeUIUnitEquipChangeConfirmDlg( Parent );
			
			yield return cGameManager.StartCoroutine( Dialog.Create( sam, wep, eLayer.UI_Over ) );
			
			//初期化完了まで待機
			while( ! Dialog.IsInitialize ) { yield return null; }
			
			Parent.SoundManager.PlaySE( "se009", false, string.Empty, string.Empty );
			// 実行.
			yield return cGameManager.StartCoroutine( Dialog.Execute() );
			// アトラス開放
			yield return cGameManager.StartCoroutine( Dialog.ReleaseAtlas() );
			
			// Confirm is read here because the dialog is destroyed a few steps later.
			ret = Dialog.Confirm;
			
			// OutAnim待機
			while( Dialog.IsPlaying ) { yield return null; }
			
			// 破棄
			Dialog.Destroy( true );

			proc.Invoke( ret );
		}




		private void Apply()
		{
			GameObject arrow = m_Indexer.getGameObject( "Arrow" );

			// The arrow is looked up before these guards; if either window is missing or not yet
			// initialized, nothing is shown.
			if( m_ItemCurrent == null || m_ItemAfter == null )
			{
				return;
			}
			
			if( ! m_ItemCurrent.IsInitialize || ! m_ItemAfter.IsInitialize )
			{
				return;
			}
			
			// With no weapon equipped, the current-side window and the arrow are hidden so that
			// only the candidate shows.
			if( this.m_Samurai.getWeapon() == null )
			{
				CSTransform.SetSafeActive( this.m_ItemCurrent.Object, false );
				CSTransform.SetSafeActive( arrow, false );
			}
			else
			{
				this.m_ItemCurrent.Show( 0.0f ); // 表示.
				CSTransform.SetSafeActive( arrow, true );
			}
			
			this.m_ItemAfter.Show( 0.0f ); // 表示.
		}
		
		public void Reposition()
		{
			// The dialog's grid is repositioned first, and then each item re-enables its own
			// parameter grid.
			this.m_Grid.Reposition();
			this.m_ItemCurrent.Reposition();
			this.m_ItemAfter.Reposition();
		}




		/// <summary>
		/// Both windows release their thumbnail atlases together: each coroutine is pooled into one
		/// list, and the list is stepped every frame until Run returns false.
		/// </summary>
		public IEnumerator ReleaseAtlas()
		{
			ArrayList corList = new ArrayList();

			cCoroutine.Pool( this.m_ItemCurrent.ReleaseAtlas(), corList );
			cCoroutine.Pool( this.m_ItemAfter.ReleaseAtlas(), corList );

			while( cCoroutine.Run( corList ) )
			{
				yield return null;
			}
		}





	}
}
