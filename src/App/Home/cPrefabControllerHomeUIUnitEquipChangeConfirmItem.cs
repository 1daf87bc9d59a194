/*
 * Renders one weapon card in the change-confirm dialog, compared against the samurai's current
 * weapon. The card shows the name, level, experience gauge, type and element icons, an effect
 * button and stat rows. Create builds an effect popup and an item thumbnail and clones the
 * samurai. When a candidate weapon is given, it sets a copy of that weapon on the clone, then
 * instantiates the card prefab and raises m_RqApply. Layout and data are applied lazily from
 * Update: setGrid and Create only raise request flags, and ApplyGrid and Apply run once the
 * controller is initialized and not playing. Apply also waits for the thumbnail to be ready.
 * Update opens the effect popup when the effect button is released on a weapon that has an effect.
 */
namespace Samurai.App.Home
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UI;
	using Common;

	public class cPrefabControllerHomeUIUnitEquipChangeConfirmItem : aPrefabController
	{
		private const string FMT = "{0:#,0}";

		/// <summary>
		/// m_Samurai is the samurai passed in; m_SamuNew is its clone, which carries the candidate
		/// copy when one is given. m_Weapon is that copy, or null on the current-side card.
		/// </summary>
		cSamurai					m_Samurai;
		cSamurai					m_SamuNew;
		cWeapon						m_Weapon = null;
		eWeaponEffect				m_WeaponEffect;
		/// <summary>
		/// Request flags are raised by Create and setGrid and cleared by Update once the work is
		/// applied, so the work waits until the prefab and thumbnail are ready.
		/// </summary>
		bool						m_RqApply = false;
		bool						m_RqGrid = false;
	

		cMbUIControlIndexer			m_Indexer;
		UILabel						m_WeaponName;
		GameObject					m_ThumbParent;
		cMbUIParallelogramSprite	m_LevelGage;
		UIGrid						m_ParentGrid = null;
		UIGrid						m_ParamGrid = null;

		cPrefabControllerCommonItemThumb		m_Thumb;
		cPrefabControllerHomeUIWeaponEffectDetailPopup m_EffectPopup;
		UISprite						m_baseWindow;
		cMbUIControlButton				m_Effect;



		///--------------------------------------------------------------------VISIBLE--MEMBER

		public UISprite BaseWindow
		{
			get
			{
				return( m_baseWindow );
			}
		}



		/// <summary>
		/// Recomputed every Update; it is true only in a frame where the effect button is released
		/// and the weapon has an effect.
		/// </summary>
		bool						m_PressEffect = false;



		public cPrefabControllerHomeUIUnitEquipChangeConfirmItem( aSceneController parentScene ) : base( parentScene )
		{
		}



		/// ------------------------------------------------------------- OVER_RIDE_FUNCTION
		/// 開始.
		public override void Awake()
		{
			// Awake binds only the header, gauge, window, parameter grid and effect button; the
			// stat labels are looked up by name each time they are written.
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			
			m_WeaponName = m_Indexer.getComponent<UILabel>( "WeaponName" ); // LABEL..
			
			m_ThumbParent = m_Indexer.getGameObject( "ThumbGrid" );  // サムネイル.
			
			m_LevelGage = m_Indexer.getComponent<cMbUIParallelogramSprite>( "LevelGage" ); // 経験値ゲージ.

			m_baseWindow = m_Indexer.getComponent<UISprite>( "BaseWin" ); // ウィンドウ.

			m_ParamGrid = m_Indexer.getComponent<UIGrid>( "ParamGrid" ); // パラメータ.

			m_Effect = m_Indexer.getComponent<cMbUIControlButton>( "EffectBtn" ); // 属性アイコン.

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
			if( !this.IsInitialize ) { return; }
			// プレイ中.
			if( this.IsPlaying ) { return; }
			
			if( this.m_RqGrid ) { this.ApplyGrid(); }
			if( this.m_RqApply ) { this.Apply(); }

			this.m_PressEffect = false;
			this.m_PressEffect = this.CheckPressEffect( this.m_Effect );
			if( this.m_PressEffect )
			{
				// The popup is moved to the world origin before it is shown, wherever this card
				// sits in the grid.
				this.m_EffectPopup.Object.transform.position = Vector3.zero;
				this.m_EffectPopup.ShowEffectPopup();
			}
		}

		private bool CheckPressEffect( cMbUIControlButton button )
		{
			// A weapon with no effect ignores the effect button entirely.
			if( this.m_WeaponEffect == eWeaponEffect.None ) { return false; }
			if( button.State == eBtnState.Release ) { return true; }

			return false;
		}



		/// アイテム一覧のUIGridに設定する.
		public void setGrid( UIGrid parent  )
		{
			this.m_RqGrid = true;
			this.m_ParentGrid = parent;
		}

		/// UIGridを適用する.
		private void ApplyGrid()
		{
			// While no grid is set, the request flag stays raised, so a later Update tries again.
			if( this.m_ParentGrid == null )
			{
				return;
			}
			
			this.m_RqGrid = false;
			// The card is shown only after it has been added to the grid.
			this.m_ParentGrid.AddChild( this.Object.transform );
			this.Show( 0.0f );
		}

		/// 名前から探して、見つけた時処理を実行する.
		private void SetParameterValue( string name, string value )
		{
			// The label is found by name in this card's indexer and written through the callback.
			cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, name,
				delegate( UILabel label )
				{
					label.text = value;
				});
		}

		/// 名前から探して、色を変更
		private void SetParameterValueColor( string name, Color color )
		{
			cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, name,
				delegate( UILabel label )
				{
					label.color = color;
				});
		}

		/// 情報を適用する.
		private void Apply()
		{
			if ( this.m_LevelGage == null )
			{
				return;
			}
			
			// Apply also waits on the thumbnail because it ends by showing it; this early return
			// leaves m_RqApply set, so Update retries on the next frame.
			if( ! m_Thumb.IsInitialize )
			{
				return;
			}

			cWeapon curWeapon = this.m_Samurai.getWeapon();	//現在武器
			cWeapon nextWeapon = this.m_SamuNew.getWeapon();	//選択した武器

			//通常表示
			this.m_WeaponName.text = string.Empty;

			//現在と選択で分岐===
			cWeapon wp = curWeapon;
			// The header shows the candidate on the candidate card and the current weapon on the
			// other; if neither exists, the name stays empty and the other header widgets keep
			// their contents.
			if ( this.m_Weapon != null ){ wp = this.m_Weapon; }
			
			if ( wp != null )
			{
				// The popup and the effect icon are set from the weapon the header shows, and
				// m_WeaponEffect, copied from it, gates CheckPressEffect.
				this.m_EffectPopup.SetIconButton( wp.Effect, this.m_Effect );
				this.m_EffectPopup.SetEffectInfo( wp );
				this.m_WeaponEffect = wp.Effect;

				//名前===
				this.m_WeaponName.text = wp.Data.Name;

				cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "AddEffect", 
					delegate( UISprite spr ) { spr.spriteName = cPrefabControllerCommonSamuraiThumb.getWeaponEffect(wp.Effect); } );
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "AddEffectName", 
					delegate( UILabel text ) { text.text = Utility.getWeaponEffectText(wp.Effect); } );
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Level", 
					delegate( UILabel lbl ) { lbl.text = string.Format( Text.Get("CommonParamDefaultFormat"), wp.Level); } );
		
				//経験値情報取得
				int nowExp = 0;
				int maxExp = 0;
				int remainExp = 0;
				float rate = 0.0f;
				// Example: nowExp 30 and maxExp 120 give remainExp 90 and a gauge rate of 0.25;
				// maxExp 0 leaves both at 0, so no division by zero can happen.
				GameManager.ParamManager.Smith.getNowlevelExp( wp, out nowExp, out maxExp );
				if ( maxExp > 0 ){ remainExp = maxExp - nowExp; }
				if ( maxExp > 0 ){ rate = (float)nowExp / (float)maxExp; }

				//経験値（必要経験値）描画===
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Exp", 
					delegate( UILabel text ) { text.text = string.Format( Text.Get("SmithWeaponExp"), remainExp); } );

				// LevelRemain and Exp both display remainExp, each through its own text format.
				SetParameterValue( "LevelMax", string.Format( Text.Get("CommonDenominator"), wp.Data.LevelMax ) );
				SetParameterValue( "LevelRemain", string.Format( Text.Get("CommonLevelRemain"), remainExp ) );

				this.m_LevelGage.power = rate;

				//武器情報（属性、タイプ）===
				cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "WeaponType",    
					delegate( UISprite spr ) { spr.spriteName = Utility.getWeaponTypeIconName(wp.Type); } );
				cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "WeaponElement", 
					delegate( UISprite spr ) { spr.spriteName = Utility.getElementIconName(wp.Element); } );
			}

			//パラメータ情報
			SetParameter( nextWeapon, curWeapon );


			// サムネイル更新.
			this.m_Thumb.Show( 0.0f );
			
			this.Reposition();
			// The flag is cleared only after a full pass, so the early returns above leave the
			// request pending.
			this.m_RqApply = false;
		}

		/// パラメータ設定
		private void SetParameter( cWeapon weaponNew, cWeapon weaponOld )
		{
			//nullならなにもしない
			if ( weaponNew == null ){ return; }

			// Without a current weapon each value is printed plainly; with one, diffText chooses
			// an up, down or default format against the old value.
			bool IsOld = ( weaponOld != null );

			//攻撃力===
			string txt_atk;
			// Attack always shows and uses the attack-specific formats through is_atk; every other
			// stat below shows only when it is nonzero on the new weapon.
			if ( ! IsOld ){ txt_atk = this.diffText( weaponNew.Atk ); }
			else									{ txt_atk = this.diffText( weaponOld.Atk, weaponNew.Atk, true ); }
			SetParameterValue( "Atk", txt_atk );
			if ( weaponNew.Atk == 0 )
			{
				float rate = 1f / 255f;
				// The color components are given on a 0 to 255 scale and multiplied by 1/255.
				SetParameterValueColor( "Atk", new Color( 255f*rate, 32f*rate, 155f*rate, 1f ) );
			}

			//ＨＰ===
			bool isAbilityHp = ( weaponNew.HP != 0 );
			CSTransform.SetSafeActive( m_Indexer.getGameObject("Wp_Hp"), isAbilityHp );
			if ( isAbilityHp ) 
			{
				string txt_hp;
				if ( ! IsOld ){ txt_hp = this.diffText( weaponNew.HP ); }
				else						{ txt_hp = this.diffText( weaponOld.HP, weaponNew.HP ); }
				SetParameterValue( "Hp", txt_hp );
			}

			//物理CRI補正===
			bool isAbilityAtkCrt = ( weaponNew.Sp_Atk_Disp != 0 );
			CSTransform.SetSafeActive( m_Indexer.getGameObject("Wp_AtkCrt"), isAbilityAtkCrt );
			if ( isAbilityAtkCrt ) 
			{
				string txt_AtkCrt;
				if ( ! IsOld ){ txt_AtkCrt = this.diffText( weaponNew.Sp_Atk_Disp ); }
				else						{ txt_AtkCrt = this.diffText( weaponOld.Sp_Atk_Disp, weaponNew.Sp_Atk_Disp ); }
				SetParameterValue( "AtkCrt", string.Format( FMT, txt_AtkCrt ) );
			}

			//防御力===
			bool isAbilityDef = ( weaponNew.Def != 0 );
			CSTransform.SetSafeActive( m_Indexer.getGameObject("Wp_Def"), isAbilityDef );
			if ( isAbilityDef ) 
			{
				string txt_def;
				if ( ! IsOld ){ txt_def = this.diffText( weaponNew.Def ); }
				else						{ txt_def = this.diffText( weaponOld.Def, weaponNew.Def ); }
				SetParameterValue( "Def", txt_def );
			}

			//物理CRI回避補正
			bool isAbilityDefCrt = ( weaponNew.Sp_Def_Disp != 0 );
			CSTransform.SetSafeActive( m_Indexer.getGameObject("Wp_DefCrt"), isAbilityDefCrt );
			if ( isAbilityDefCrt ) 
			{
				string txt_DefCrt;
				if ( ! IsOld ){ txt_DefCrt = this.diffText( weaponNew.Sp_Def_Disp ); }
				else						{ txt_DefCrt = this.diffText( weaponOld.Sp_Def_Disp, weaponNew.Sp_Def_Disp ); }
				SetParameterValue( "DefCrt", string.Format( FMT, txt_DefCrt ) );
			}

			//魔法攻撃力
			bool isAbilityMAtk = ( weaponNew.MAtk != 0 );
			CSTransform.SetSafeActive( m_Indexer.getGameObject("Wp_MAtk"), isAbilityMAtk );
			if ( isAbilityMAtk ) 
			{
				string txt_MAtk;
				if ( ! IsOld ){ txt_MAtk = this.diffText( weaponNew.MAtk ); }
				else						{ txt_MAtk = this.diffText( weaponOld.MAtk, weaponNew.MAtk ); }
				SetParameterValue( "MAtk", txt_MAtk );
			}

			//魔法CRI補正
			bool isAbilityMAtkCrt = ( weaponNew.Sp_MAtk_Disp != 0 );
			CSTransform.SetSafeActive( m_Indexer.getGameObject("Wp_MAtkCrt"), isAbilityMAtkCrt );
			if ( isAbilityMAtkCrt )
			{
				string txt_MAtkCrt;
				if ( ! IsOld ){ txt_MAtkCrt = this.diffText( weaponNew.Sp_MAtk_Disp ); }
				else						{ txt_MAtkCrt = this.diffText( weaponOld.Sp_MAtk_Disp, weaponNew.Sp_MAtk_Disp ); }
				SetParameterValue( "MAtkCrt", string.Format( FMT, txt_MAtkCrt ) );
			}

			//魔法防御力
			bool isAbilityMDef = ( weaponNew.MDef != 0 );
			CSTransform.SetSafeActive( m_Indexer.getGameObject("Wp_MDef"), isAbilityMDef );
			if ( isAbilityMDef ) 
			{
				string txt_MDef;
				if ( ! IsOld ){ txt_MDef = this.diffText( weaponNew.MDef ); }
				else						{ txt_MDef = this.diffText( weaponOld.MDef, weaponNew.MDef ); }
				SetParameterValue( "MDef", txt_MDef );
			}

			//魔法回避補正
			bool isAbilityMDefCrt = ( weaponNew.Sp_MDef_Disp != 0 );
			CSTransform.SetSafeActive( m_Indexer.getGameObject("Wp_MDefCrt"), isAbilityMDefCrt );
			if ( isAbilityMDefCrt ) 
			{
				string txt_MDefCrt;
				if ( ! IsOld ){ txt_MDefCrt = this.diffText( weaponNew.Sp_MDef_Disp ); }
				else						{ txt_MDefCrt = this.diffText( weaponOld.Sp_MDef_Disp, weaponNew.Sp_MDef_Disp ); }
				SetParameterValue( "MDefCrt", string.Format( FMT, txt_MDefCrt ) );
			}

			//素早さ
			bool isAbilityAgi = ( weaponNew.Agi != 0 );
			CSTransform.SetSafeActive( m_Indexer.getGameObject("Wp_Agi"), isAbilityAgi );
			if ( isAbilityAgi ) 
			{
				string txt_agi ;
				if ( ! IsOld ){ txt_agi = this.diffText( weaponNew.Agi ); }
				else						{ txt_agi = this.diffText( weaponOld.Agi, weaponNew.Agi ); }
				SetParameterValue( "Agi", txt_agi );
			}

			//運発率
			bool isAbilityLuck = ( weaponNew.Luck != 0 );
			CSTransform.SetSafeActive( m_Indexer.getGameObject("Wp_Luck"), isAbilityLuck );
			if ( isAbilityLuck ) 
			{
				string txt_luc;
				if ( ! IsOld ){ txt_luc = this.diffText( weaponNew.Luck ); }
				else						{ txt_luc = this.diffText( weaponOld.Luck, weaponNew.Luck ); }
				SetParameterValue( "Luck", txt_luc );
			}

			//信仰心
			bool isAbilityFaith = ( weaponNew.Faith != 0 );
			CSTransform.SetSafeActive( m_Indexer.getGameObject("Wp_Faith"), isAbilityFaith );
			if ( isAbilityFaith ) 
			{
				string txt_faith;
				if ( ! IsOld ){ txt_faith = this.diffText( weaponNew.Faith ); }
				else						{ txt_faith = this.diffText( weaponOld.Faith, weaponNew.Faith ); }
				SetParameterValue( "Faith", txt_faith );
			}

			//愛護度
			bool isAbilityCare = ( weaponNew.Care != 0 );
			CSTransform.SetSafeActive( m_Indexer.getGameObject("Wp_Care"), isAbilityCare );
			if ( isAbilityCare ) 
			{
				string txt_care;
				if ( ! IsOld ){ txt_care = this.diffText( weaponNew.Care ); }
				else						{ txt_care = this.diffText( weaponOld.Care, weaponNew.Care ); }
				SetParameterValue( "Care", txt_care );
			}

			//Grid背景制御
			this.SetParameterBackgroundStyle( weaponNew, m_Indexer );
		}

		/// 差分テキスト取得
		private string diffText( int val1, int val2, bool is_atk = false )
		{
			// The format key comes from comparing the old value val1 with the new value val2, but
			// only val2 is printed. Example: 40 to 55 picks the Up key, 55 to 40 the Down key, and
			// equal values the Default key.
			string fomat;
			if ( is_atk )
			{
				if ( val1 < val2 ){ fomat = "CommonParamUpFormat"; }
				else if ( val1 > val2 ){ fomat = "CommonParamDownFormat"; }
				else { fomat = "CommonParamDefaultFormat"; }
			}
			else
			{
				if ( val1 < val2 ){ fomat = "CommonWeaponSubParamUpFormat"; }
				else if ( val1 > val2 ){ fomat = "CommonWeaponSubParamDownFormat";}
				else { fomat = "CommonWeaponSubParamDefaultFormat"; }
			}

			return string.Format( Text.Get( fomat ), val2 );
		}

		/// 差分テキスト取得
		private string diffText( int val )
		{
			// This form is used when there is no current weapon and always applies the default
			// format.
			return string.Format( Text.Get("CommonParamDefaultFormat"), val );
		}

		///パラメータ用に背景Gridを制御する
		private void SetParameterBackgroundStyle( cWeapon weapon, cMbUIControlIndexer indexer )
		{
			//武器能力値でリストを作成
			List<int> l = new List<int>();
			// The list holds the same twelve sub-stats whose rows SetParameter toggles, leaving
			// out attack, so after zeros are removed its count equals the number of visible stat
			// rows.
			l.Add( weapon.Sp_Atk_Disp );
			l.Add( weapon.HP );
			l.Add( weapon.Def );
			l.Add( weapon.Sp_Def_Disp );
			l.Add( weapon.MAtk );
			l.Add( weapon.Sp_MAtk_Disp );
			l.Add( weapon.MDef );
			l.Add( weapon.Sp_MDef_Disp );
			l.Add( weapon.Agi );
			l.Add( weapon.Luck );
			l.Add( weapon.Faith );
			l.Add( weapon.Care );
			//0を削除
			l.RemoveAll( delegate(int item){ return( item == 0 ); } );

			//GridBgを取得
			GameObject gridBg = indexer.getGameObject( "GridBg" );
			// Passing true includes inactive children, so backgrounds of hidden rows are counted
			// as well.
			UISprite[] sprArray = gridBg.GetComponentsInChildren<UISprite>( true );

			//0でない能力値数に基づきPicAlpha調整
			for( int i = 0 ; i < sprArray.Length ; i++ )
			{
				// The first l.Count sprites are fully opaque and the rest are dimmed; for example
				// 3 nonzero stats and 12 sprites give 3 opaque and 9 at 0.3 alpha.
				float alpha = ( i < l.Count ) ? 1.0f : 0.3f;
				sprArray[i].alpha = alpha;
			}
		}



		/// ------------------------------------------------------------- IENUMERATING_FUNCTION
		/// 画面生成.
		public IEnumerator Create( cAssetBundle ab, cSamurai sam, cWeapon wep, eLayer layer = eLayer.UI )
		{
			cResourceManager rm = this.ParentScene.ResourceManager;

			//エフェクトポップアップ生成
			m_EffectPopup = new cPrefabControllerHomeUIWeaponEffectDetailPopup( this.ParentScene );
			// The popup is created on the UI layer whatever layer is passed in, then re-parented
			// under this card at the end of Create.
			yield return cGameManager.StartCoroutine( m_EffectPopup.Create( eLayer.UI ) );

			// パネル生成.
			cAssetBundle thumbAB = rm.Load( "UI/Common/ItemThumb", false );
			while( thumbAB.IsLoading ) { yield return null; }
			
			m_Thumb = new cPrefabControllerCommonItemThumb( ParentScene );
			rm.InstantiatePrefabUI( thumbAB.Object, m_Thumb, layer, string.Empty );
			thumbAB.Unload( false );

			this.m_Samurai = sam;
			this.m_Weapon = null;
			// The stat comparison reads the clone; with a candidate, the weapon copy is marked
			// unequipped and set on the clone instead of on sam.
			if ( wep == null ) //未装備なのでサムライそのまま
			{
				this.m_SamuNew	= new cSamurai( sam, false ); // 判断用武器情報作成.
			}
			else  //武器装備するので武器情報を追加
			{
				this.m_SamuNew	= new cSamurai( sam, true ); // 判断用武器情報作成.
				this.m_Weapon	= new cWeapon ( wep );
				this.m_Weapon.Equip = false;
				this.m_SamuNew.setWeapon ( this.m_Weapon );
			}


			// The card bundle was requested by the dialog; this waits for it before instantiating,
			// so the second card created from it finds it already loaded.
			while( ab.IsLoading ) { yield return null; }
			
			// アビリティアイテム情報生成.
			rm.InstantiatePrefabUI( ab.Object, this, layer, string.Empty );
			
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			this.m_ThumbParent	= this.m_Indexer.getGameObject( "ThumbParent" );					//サムネイル.
			// The thumbnail shows the clone's weapon and takes no input.
			m_Thumb.setWeapon( m_SamuNew.getWeapon(), false, eItemThumbType.Simple );
			m_Thumb.setButtonMode( eBtnInputMode.NoInput );
			
			yield return cGameManager.StartCoroutine( m_Thumb.loadAtlas() );
			
			// The thumbnail is registered as a child controller, attached under ThumbParent and
			// placed at its local origin.
			AddChildPrefabController( m_Thumb );
			m_Thumb.setRootObject( this.m_ThumbParent, false );
			//ローカル原点を指定
			m_Thumb.Object.transform.localPosition = Vector3.zero;

			//エフェクトポップアップ配置
			CSTransform.SetParent( this.m_EffectPopup.Object, this.Object, true );
			this.m_EffectPopup.Object.transform.localPosition = Vector3.zero;
			
			// Apply itself runs from Update once this card is initialized and the thumbnail is
			// ready.
			this.m_RqApply = true;
		}



		//EquipChangeConfirmDlgItem 自体の破棄
		public override void OnDestroy()
		{
			// Only the popup is destroyed here; it was parented under this card in Create.
			if ( m_EffectPopup == null ){ return; }
			m_EffectPopup.Destroy ( true );
			m_EffectPopup = null;
		}



		public void Reposition()
		{
			// Only the parameter grid's enabled flag is set here; the dialog's Reposition calls
			// this after repositioning its own grid.
			this.m_ParamGrid.enabled = true;
		}





		public IEnumerator ReleaseAtlas()
		{
			// Only the thumbnail atlas is released; the dialog pools this coroutine with the other
			// card's.
			yield return cGameManager.StartCoroutine( this.m_Thumb.releaseAtlas() );
		}

	}
}
