/*
 * Drives the smith's weapon evolution materials panel. Create builds two weapon status windows and
 * six item thumbnails, loads the panel prefab, then places the thumbnails under its grid and the
 * status windows under its two corner anchors. SetUp fills in the base weapon, a previewed
 * evolution result, the material slots with owned counts, and the cost and money labels. It locks
 * the execute button with one shortage message when the level, material or money check fails.
 * Update latches both buttons' release state so the caller can poll PressExec and PressBaseChange,
 * and ReleaseThumb frees all thumbnails together.
 */
using UnityEngine;
using System.Collections;

using Samurai.UI;
using Samurai.App.Common;


namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFacilitySmithEvolMaterials : aPrefabController
	{
		/// <summary>
		/// Fixed slot count: every per-slot array is sized by it, and SetMaterials asks the weapon
		/// data for progress items 0 to 5.
		/// </summary>
		private const int		MATERIALS_MAX		= 6;
		/// <summary>
		/// Scale handed to createArray for the material thumbnails.
		/// </summary>
		private const float		MATERIALS_SCALE		= 0.6f;

		//----------------------------------------------.
		// メンバ.

		private cMbUIControlIndexer m_Indexer;

		// スミスのデータ.
		private cFacilitySmith m_Smith = null;

		// 練 セルアイテム.
		private cItem[]							m_Material				= new cItem[MATERIALS_MAX];
		/// <summary>
		/// Filled by createArray in Create, then reparented under the prefab's grid.
		/// </summary>
		private cPrefabControllerCommonItemThumb[]	m_CellItem				= new cPrefabControllerCommonItemThumb[MATERIALS_MAX];

		// 練ボタン.
		private cMbUIControlButton				m_ExecButton			= null;
		// 練ボタンを押しているかどうか.
		private bool							m_Exec					= false;

		// 練ベース変更.
		private cMbUIControlButton				m_BaseChangeButton		= null;
		// 練ベース変更押しているかどうか.
		private bool							m_PressBaseChange		= false;
		// 練ベース武器情報.
		private cWeapon							m_BaseWeapon			= null;
		// 練ベース武器ステータス.
		private cPrefabControllerHomeUIFacilitySmithWeaponStatus m_BaseWeaponStatus = null;
		// 練成果武器ステータス.
		private cPrefabControllerHomeUIFacilitySmithWeaponStatus m_AfterWeaponStatus = null;

		// 所持かどうか.
		private GameObject[]				m_Possession			= new GameObject[MATERIALS_MAX];
		/// <summary>
		/// Looked up in Awake by the names "Possession0" to "Possession5" and "PossessionNum0" to
		/// "PossessionNum5".
		/// </summary>
		private UILabel[]					m_PossessionNum			= new UILabel[MATERIALS_MAX];


		//----------------------------------------------.
		// プロパティ.

		/// <summary>
		/// 練ベースを変更が押されたかどうか.
		/// </summary>
		public bool PressBaseChange
		{
			get { return this.m_PressBaseChange; }
		}


		//----------------------------------------------.
		// メソッド.

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cPrefabControllerHomeUIFacilitySmithEvolMaterials( aSceneController parentScene )
			: base( parentScene )
		{
		}

		/// <summary>
		/// 生成.
		/// </summary>
		public IEnumerator Create()
		{
			this.m_Smith = GameManager.ParamManager.Smith;
			
			// 練ベース武器情報.
			this.m_BaseWeaponStatus = new cPrefabControllerHomeUIFacilitySmithWeaponStatus( this.ParentScene );
			// Each window's Create finishes before the next step starts, so both exist before the
			// panel prefab is instantiated.
			yield return cGameManager.StartCoroutine( this.m_BaseWeaponStatus.Create() );
			// 練成果武器情報.
			this.m_AfterWeaponStatus = new cPrefabControllerHomeUIFacilitySmithWeaponStatus( this.ParentScene );
			yield return cGameManager.StartCoroutine( this.m_AfterWeaponStatus.Create() );

			yield return cGameManager.StartCoroutine(
				cPrefabControllerCommonItemThumb.createArray(
					this.ParentScene,
					this.m_CellItem,
					eLayer.UI,
					MATERIALS_SCALE
				)
			);
			
			{
				cResourceManager rm = ParentScene.ResourceManager;
				cAssetBundle ab = rm.Load( "UI/Home/UIFacilitySmithEvolMaterials", false );
				// Wait a frame at a time until the bundle has loaded, because its Object is needed
				// for instantiation.
				while( ab.IsLoading )
				{
					yield return null;
				}
				rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
				
				ab.Unload( false );

				// m_Indexer is only assigned in Awake, so this relies on Awake having run for the
				// prefab instantiated above.
				UIGrid grid = this.m_Indexer.getComponent<UIGrid>( "Grid" );
				for( int i = 0; i < MATERIALS_MAX; ++ i )
				{
					this.AddChildPrefabController( this.m_CellItem[i] );
					// Parenting under the grid lets UIGrid lay the slots out when RepositionItem
					// calls Reposition.
					this.m_CellItem[i].Object.transform.parent = grid.transform;
				}
				
				// 練ベース武器情報.
				this.AddChildPrefabController( this.m_BaseWeaponStatus );
				GameObject obj = this.m_Indexer.getGameObject( "Window_LT" );
				// Attaches the window to the "Window_LT" anchor, and the zeroed local position
				// puts it exactly on the anchor.
				this.m_BaseWeaponStatus.setRootObject( obj, false );
				this.m_BaseWeaponStatus.Object.transform.localPosition = Vector3.zero;
				// 練成果武器情報.
				this.AddChildPrefabController( this.m_AfterWeaponStatus );
				obj = this.m_Indexer.getGameObject( "Window_RT" );
				this.m_AfterWeaponStatus.setRootObject( obj, false );
				this.m_AfterWeaponStatus.Object.transform.localPosition = Vector3.zero;
			}
			
		}

		/// <summary>
		/// 武器をセットアップ.
		/// </summary>
		/// <param name="weapon">セットアップする武器.</param>
		public IEnumerator SetUp( cWeapon weapon )
		{
			// Needs Create to have finished, since the status windows, thumbnails and indexer are
			// used here.
			this.m_BaseWeapon = weapon;
			this.m_BaseWeaponStatus.SetUp( eHomeSmithWeaponStatusMode.EvolutionBase, this.m_BaseWeapon, null );
			cWeapon tmp_after_weapon = null;
			// Computes the previewed evolved weapon, which the right window shows in
			// TemporaryEvolResult mode alongside the base weapon.
			this.m_Smith.calcWeaponEvoltion( this.m_BaseWeapon, out tmp_after_weapon );
			this.m_AfterWeaponStatus.SetUp( eHomeSmithWeaponStatusMode.TemporaryEvolResult, tmp_after_weapon, this.m_BaseWeapon, null );

			yield return cGameManager.StartCoroutine( this.SetMaterials() );

			int money = GameManager.ParamManager.Player.Money;

			int cost = this.m_Smith.GetEvolutionCost( this.m_BaseWeapon );

			// 金額.
			cUtility.searchIndexAndSetupComponent<UILabel>(
				this.m_Indexer, "Cost",
				( UILabel text ) =>
				{
					// Only a strict shortfall turns pink: cost 5000 with money 3000 uses the
					// "SmithTextPink" format, while cost 3000 with money 3000 shows plain "3000".
					if( cost > money )
					{
						// 足りない場合ピンク文字.
						text.text = string.Format( Text.Get("SmithTextPink"), cost );
					}
					else
					{
						text.text = cost.ToString();
					}
				}
			);
			// 所持金表示.
			cUtility.searchIndexAndSetupComponent<UILabel>(
				this.m_Indexer, "Money",
				( UILabel label ) =>
				{
					label.text = money.ToString();
				}
			);

			// Stays true only when money covers the cost, the material check passes and
			// CheckLevelMax returns true.
			bool enable = true;
			// お金が足りないか素材が足りない時はエラー表示.
			if( cost > money || !this.m_Smith.CheckEvolMaterials(this.m_BaseWeapon) || !this.m_BaseWeapon.CheckLevelMax() )
			{
				enable = false;
			}
			
			this.m_ExecButton.Mode = enable ? eBtnInputMode.Normal : eBtnInputMode.Lock;

			UILabel shortage_mes = this.m_Indexer.getComponent<UILabel>( "ShortageMes" );
			
			// 不足表示.
			CSTransform.SetSafeActive( shortage_mes.gameObject, !enable );
			if( !enable )
			{
				// Only one reason is shown, checked in the order level, materials, money; a weapon
				// below max level that also lacks money shows just the level message.
				if( !this.m_BaseWeapon.CheckLevelMax() )
				{
					// レベル不足.
					shortage_mes.text = Text.Get("SmithShortageMesLevel");
				}
				else if ( !this.m_Smith.CheckEvolMaterials(this.m_BaseWeapon) )
				{
					// 素材不足.
					shortage_mes.text = Text.Get("SmithShortageMesMaterial");
				}
				else if ( cost > money )
				{
					// お金不足
					shortage_mes.text = Text.Get("SmithShortageMesMoney");
				}
			}
		}

		private IEnumerator SetMaterials()
		{
			// One flag per slot, filled by CheckEvolutionMaterials and passed to SetPossession to
			// pick the normal or shortage format.
			bool[] enough = new bool[MATERIALS_MAX];
			this.m_Smith.CheckEvolutionMaterials(this.m_BaseWeapon, enough);

			for( int i = 0; i < MATERIALS_MAX; ++i )
			{
				eWeaponProgressItem evol_item = this.m_BaseWeapon.Data.getProgressItem(i);
				// Non marks an unused slot; its material is cleared, its thumbnail hidden and its
				// possession display turned off.
				if( evol_item != eWeaponProgressItem.Non )
				{
					this.m_CellItem[i].Show(0.0f);

					cItem item = new cItem( eItemCategory.WeaponProgress, (uint)evol_item );
					this.m_Material[i] = item;
					this.m_CellItem[i].setItem( this.m_Material[i], eItemThumbType.Simple );
					// Must follow the m_Material assignment, because SetPossession reads that
					// item's ID.
					this.SetPossession( i, enough[i] );
					CSTransform.SetSafeActive( this.m_Possession[i], true );
				}
				else
				{
					this.m_Material[i] = null;
					this.m_CellItem[i].setItem( this.m_Material[i], eItemThumbType.Simple );
					this.m_CellItem[i].Hide(0.0f);

					CSTransform.SetSafeActive( this.m_Possession[i], false );
				}

				// Every slot is display-only, filled or not.
				this.m_CellItem[i].setButtonMode( eBtnInputMode.NoInput );
				
				if( this.m_Material[i] != null )
				{
					// Atlases load one slot at a time and only for filled slots.
					yield return cGameManager.StartCoroutine( this.m_CellItem[i].loadAtlas() );
				}
			}
		}

		/// <summary>
		/// 所持の素材を表示するかどうか.
		/// </summary>
		/// <param name="index">所持の素材を表示する箇所.</param>
		/// <param name="enough">足りているかどうか.</param>
		public void SetPossession( int index, bool enough )
		{
			int possession = 0;
			cItemList item_list = GameManager.ParamManager.Player.ItemList;
			// Owned count comes from the player's item list and stays 0 when no matching
			// WeaponProgress item is found.
			cItem temp = item_list.find( eItemCategory.WeaponProgress, this.m_Material[index].ID );
			if( temp != null )
			{
				possession = temp.Count;
			}
			// The enough flag only chooses the text format; the shown number is always the owned
			// count.
			string line = enough ? "CommonPossessionFormatSimple" : "CommonPossessionFormatSimpleShortage";
			this.m_PossessionNum[index].text = string.Format( Text.Get(line), possession );
		}
		
		/// <summary>
		/// 再配置.
		/// </summary>
		public void RepositionItem()
		{
			UIGrid grid = this.m_Indexer.getComponent<UIGrid>( "Grid" );
			// Relays the layout to the material grid and to both status windows.
			grid.Reposition();

			this.m_BaseWeaponStatus.RepositionItem();
			this.m_AfterWeaponStatus.RepositionItem();
		}

		/// <summary>
		/// 実行が押されたかどうか.
		/// </summary>
		/// <returns>実行が押されたかどうか.</returns>
		public bool PressExec()
		{
			return this.m_Exec;
		}

		/// <summary>
		///アイテムの破棄.
		/// </summary>
		public IEnumerator ReleaseThumb()
		{
			// Release coroutines are pooled first, then stepped together each frame until
			// cCoroutine.Run reports all of them are done.
			System.Collections.ArrayList	corList	= new System.Collections.ArrayList();

			// アイテム情報ウィンドウの削除.
			cCoroutine.Pool( this.m_BaseWeaponStatus.ReleaseThumb(), corList );
			cCoroutine.Pool( this.m_AfterWeaponStatus.ReleaseThumb(), corList );

			for( int i = 0; i < MATERIALS_MAX; ++ i )
			{
				cCoroutine.Pool( this.m_CellItem[i].releaseAtlas(), corList );
			}

			while( cCoroutine.Run(corList) )
			{
				yield return null;
			}
		}

		//========================================.
		// コールバック.
		//========================================.

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Awake()
		{
			this.m_childHideOff = true;

			// The indexer resolves every named child below, so it has to be fetched first.
			this.m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			this.m_ExecButton = this.m_Indexer.getUIController<cMbUIControlButton>( "ExecButton" );
			this.m_BaseChangeButton = this.m_Indexer.getUIController<cMbUIControlButton>( "BaseChangeButton" );

			for( int i = 0; i < MATERIALS_MAX; ++ i )
			{
				// Slot names are built by appending the index, so the prefab must have children
				// for indices 0 to 5.
				this.m_Possession[i] = this.m_Indexer.getGameObject( "Possession"+i );
				this.m_PossessionNum[i] = this.m_Indexer.getComponent<UILabel>( "PossessionNum"+i );
			}

			// 初期表示OFF.
			this.ShowInit();
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Start()
		{
			// 初期化完了.
			this.InitializeEnd();
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
			// Input is ignored until Start has called InitializeEnd.
			if( !this.IsInitialize )
			{
				return;
			}
			//-----------------.

			if( this.IsPlaying )
			{
				return;
			}

			// Both flags are recomputed every frame, so they are true only on frames where the
			// button state equals Release, and the caller must poll them then.
			this.m_Exec			= this.m_ExecButton.State == eBtnState.Release;
			this.m_PressBaseChange	= this.m_BaseChangeButton.State == eBtnState.Release;
		}
	}
}
