/*
 * Builds and fills a popup that shows one weapon's details. Create loads and instantiates the
 * popup, adds an item thumbnail child, builds an effect-detail popup under this object, and then
 * calls SetWeapon. SetWeapon writes the weapon's experience gauge, labels, sub-parameter rows,
 * equip restriction and icons into parts found through the indexer. After Start ends
 * initialization, Update checks the effect button every frame and opens the effect popup for the
 * shown weapon. OnDestroy destroys the effect popup, and ReleaseAtlas releases the thumbnail atlas
 * that SetWeapon loaded.
 */
using UnityEngine;
using Samurai.UI;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Home;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIItemInfoPopupWeapon : aPrefabController
	{
		const string FMT = "{0}";
		/// <summary>
		/// The weapon currently on screen. SetWeapon compares against it to skip a repeat, and the
		/// effect button check reads it.
		/// </summary>
		cWeapon m_Weapon;
		//
		cMbUIControlIndexer		m_Indexer;
		UIGrid					m_SubParamGrid;
		cPrefabControllerCommonItemThumb	m_Thumb;
		/// <summary>
		/// Created in Create and parented under this popup's object. OnDestroy destroys it and
		/// clears the reference.
		/// </summary>
		cPrefabControllerHomeUIWeaponEffectDetailPopup	m_EffectPopup;
		GameObject				m_ThumbParent;
		cMbUIParallelogramSprite m_LevelGage;
		UIGrid					m_ParentGrid;
		cMbUIControlButton		m_Effect;
		//
		bool					m_PressEffect;

		public cPrefabControllerCommonUIItemInfoPopupWeapon( aSceneController parentScene )
			: base( parentScene )
		{
		}

		public override void Awake()
		{
			// SetWeapon and Update depend on these references, so Awake must run before either of
			// them.
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_ThumbParent = m_Indexer.getGameObject( "ThumbParent" );
			m_LevelGage = m_Indexer.getComponent< cMbUIParallelogramSprite >( "LevelGage" );
			m_SubParamGrid = m_Indexer.getComponent< UIGrid >( "ParamGrid" );
			m_Effect = m_Indexer.getComponent< cMbUIControlButton >( "EffectBtn" );
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
			// Update does nothing until Start has called InitializeEnd.
			if( !IsInitialize ){
				return;
			}
			m_PressEffect = false;
			m_PressEffect = CheckPressEffect( m_Effect, m_Weapon );
			// The effect popup opens only while it is hidden, so holding or repeating the release
			// does not reset a popup already on screen. It is moved to the world origin before
			// SetEffect fills it.
			if( m_PressEffect && m_EffectPopup.IsShow == false ) {
				m_EffectPopup.Object.transform.position = Vector3.zero;
				m_EffectPopup.SetEffect(m_Weapon);
			}
		}

		/// <summary>
		///効果ボタンが押したかチェック
		/// </summary>
		bool CheckPressEffect( cMbUIControlButton button, cWeapon weapon )
		{
			// Returns true only when a weapon is set, the weapon has an effect other than None,
			// and the button is in the Release state. Any other case returns false.
			if( weapon == null ) {
				return false;
			}
			if( weapon.Effect == eWeaponEffect.None ) {
				return false;
			}
			if( button.State == eBtnState.Release ) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// 生成
		/// </summary>
		public IEnumerator Create( cWeapon wp, eLayer layer )
		{
			// The popup prefab is instantiated first so that Awake has filled m_ThumbParent before
			// the thumbnail is attached to it further down.
			cResourceManager rm = ParentScene.ResourceManager;
			//
			cAssetBundle this_ab= rm.Load( "UI/Common/UIItemInfoPopupWeapon" );
			while( this_ab.IsLoading ){
				yield return null;
			}
			rm.InstantiatePrefabUI( this_ab.Object, this, layer );

			cAssetBundle thumb_ab = rm.Load( "UI/Common/ItemThumb" );
			//
			while( thumb_ab.IsLoading ){
				yield return null;
			}
			m_Thumb = new cPrefabControllerCommonItemThumb( ParentScene );
			rm.InstantiatePrefabUI( thumb_ab.Object, m_Thumb, layer );
			thumb_ab.Unload(false);
			
			m_EffectPopup = new cPrefabControllerHomeUIWeaponEffectDetailPopup(ParentScene);
			// Waits for the effect popup to finish its own creation before reparenting it under
			// this object and resetting its local position.
			yield return cGameManager.StartCoroutine(m_EffectPopup.Create(eLayer.UI));
			CSTransform.SetParent( m_EffectPopup.Object, Object, true );
			m_EffectPopup.Object.transform.localPosition = Vector3.zero;
			
			//
			AddChildPrefabController( m_Thumb );
			// The thumbnail is placed under ThumbParent, and its local position and scale are
			// reset so it fits that slot.
			m_Thumb.setRootObject( m_ThumbParent );
			m_Thumb.Object.transform.localPosition = Vector3.zero;
			m_Thumb.Object.transform.localScale = Vector3.one;
			this_ab.Unload(false);
			// 親にサムネイルのボタン処理をまかせるので無効に。
			m_Thumb.setButtonMode( eBtnInputMode.NoInput );
			// Clearing the weapon stops SetWeapon's equality check from skipping the first fill.
			// If wp is null, the check still matches and the popup stays unfilled.
			m_Weapon = null;
			
			yield return cGameManager.StartCoroutine( SetWeapon( wp ) );
		}


		IEnumerator SetWeapon( cWeapon weapon )
		{
			// Passing the weapon already shown returns at once, with no reload and no relabelling.
			if( weapon == m_Weapon ) {
				yield break;
			}
			// 値の保存
			m_Weapon = weapon;
			// Sets up the effect button's icon for this weapon's effect before the rest of the
			// panel is filled.
			m_EffectPopup.SetIconButton( m_Weapon.Effect, m_Effect );
			//サムネイルの設定
			m_Thumb.setWeapon( weapon, false, eItemThumbType.Simple );
			//アトラスの貼り替え
			yield return cGameManager.StartCoroutine( m_Thumb.loadAtlas() );

			// レベルゲージ
			int nowExp;
			int maxExp;
			// Gives experience within the current level. Both outputs are 0 at max level.
			GetNowlevelExp( weapon, out nowExp, out maxExp );
			// At max level both values are 0, so the gauge is shown empty. Example: now 30 of max
			// 120 gives a gauge power of 0.25.
			m_LevelGage.power = ( maxExp > 0 ) ? nowExp / (float)maxExp : 0f;
			// Shows the experience still needed for the next level. At max level this is 0 - 0 =
			// 0.
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "LevelRemain", delegate( UILabel text ) {
				text.text = string.Format( Text.Get( "CommonRankRemain" ), maxExp - nowExp );
			});
			
			//武器名
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "WeaponName", delegate( UILabel text ) {
				text.text = weapon.Data.Name;
			});
			
			//武器レベル
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Level", delegate( UILabel text ) {
				text.text = string.Format( Text.Get( "CommonParamDefaultFormat" ), weapon.Level );
			});
			
			// 武器レベルマックス
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "LevelMax", delegate( UILabel text ) {
				text.text = string.Format( Text.Get( "CommonDenominator" ), weapon.LevelMax );
			});
			
			//攻撃力
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Atk", delegate( UILabel text ) {
				text.text = string.Format( Text.Get( "CommonParamDefaultFormat" ) , weapon.Atk );
			});

			// Each sub-parameter row is shown only when its value is positive. Otherwise its
			// parent row is hidden.
			SetCorrectionParameter( "Hp", weapon.HP );
			SetCorrectionParameter( "Def", weapon.Def );
			SetCorrectionParameter( "MAtk", weapon.MAtk );
			SetCorrectionParameter( "MDef", weapon.MDef );
			SetCorrectionParameter( "AtkCrt", weapon.Sp_Atk_Disp );
			SetCorrectionParameter( "DefCrt", weapon.Sp_Def_Disp );
			SetCorrectionParameter( "MAtkCrt", weapon.Sp_MAtk_Disp );
			SetCorrectionParameter( "MDefCrt", weapon.Sp_MDef_Disp );
			SetCorrectionParameter( "Agi", weapon.Agi );
			SetCorrectionParameter( "Luck", weapon.Luck );
			SetCorrectionParameter( "Faith", weapon.Faith );
			SetCorrectionParameter( "Care", weapon.Care );

			// Background alphas are set after the rows are toggled, and then the grid is laid out
			// again so that hidden rows leave no gaps.
			SetParameterBackgroundStyle( weapon, m_Indexer );
			Reposition();
			//　装備可能者の文字
			GameObject obj = m_Indexer.getGameObject("EquipLimitTarget");
			if( weapon.Data.IsPersonal ) {
				cSamuraiData personal_samurai = null;
				// Uses the first entry that is not Name_None. If every entry is None, the label
				// and the active state of its object are left unchanged.
				for( int i = 0; i < weapon.Data.PersonalSamurai.Length; ++i ) {
					if( weapon.Data.PersonalSamurai[i] != eSamurai.Name_None ) {
						personal_samurai = GameManager.ParamManager.getSamuraiData(weapon.Data.PersonalSamurai[i] );
						break;
					}
				}
				if( personal_samurai != null ) {
					CSTransform.SetSafeActive( obj, true );
					cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "EquipLimitTarget", delegate( UILabel text ) {
						text.text = personal_samurai.Name;
					});
				}
			//　性別によって装備しているキャラの表記を変える
			} else {
				// For non-personal weapons, a Male or Female restriction shows a fixed text. Any
				// other value hides the target object.
				switch( weapon.Sex ){
				case eSex.Male:
					CSTransform.SetSafeActive(obj, true);
					cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "EquipLimitTarget", delegate(UILabel text)
					{
						text.text = string.Format( Text.Get("CommonWeaponDetails_MaleSamurai") );
					});
					break;
				case eSex.Female:
					CSTransform.SetSafeActive(obj, true);
					cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "EquipLimitTarget", delegate(UILabel text)
					{
						text.text = string.Format( Text.Get("CommonWeaponDetails_FemaleSamurai") );
					});
					break;
				default:
					CSTransform.SetSafeActive(obj, false);
					break;
				}
			}

			//武器種類
			cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "WeaponType", delegate(UISprite sprite)
			                                                {
				sprite.spriteName = Utility.getWeaponTypeIconName( weapon.Type );
			});
			
			//属性
			cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "WeaponElement", delegate(UISprite sprite)
			                                                {
				sprite.spriteName = Utility.getElementIconName( weapon.ElementTrue );
			});

			//スキル名
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "SkillLabel", delegate(UILabel text)
			                                               {
				text.text = Utility.getWeaponEffectText( weapon.Effect );
			});

			//スキルアイコン
			cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "SkillIcon", delegate(UISprite icon)
			                                                {
				icon.spriteName = cPrefabControllerCommonSamuraiThumb.getWeaponEffect( weapon.Effect );
			});
		}

		//補正値あるなしで背景サイズを伸縮
		void SetParameterBackgroundStyle(cWeapon weapon, cMbUIControlIndexer indexer) {
			// Counts the non-zero sub-parameters, negatives included. Backgrounds up to that count
			// get full alpha and the rest get 0.3. Example: with 3 non-zero values and 5
			// backgrounds, backgrounds 0 to 2 get 1.0 and 3 to 4 get 0.3.
			List<int> param_list = new List<int>();
			param_list.Add( weapon.Sp_Atk_Disp );
			param_list.Add( weapon.HP );
			param_list.Add( weapon.Def );
			param_list.Add( weapon.Sp_Def_Disp );
			param_list.Add( weapon.MAtk );
			param_list.Add( weapon.Sp_MAtk_Disp );
			param_list.Add( weapon.MDef );
			param_list.Add( weapon.Sp_MDef_Disp );
			param_list.Add( weapon.Agi );
			param_list.Add( weapon.Luck );
			param_list.Add( weapon.Faith );
			param_list.Add( weapon.Care );

			// 0のときは未調整扱い。除去。
			param_list.RemoveAll( (item) => {
				return item == 0;
			});

			GameObject grid_obj = indexer.getGameObject("GridBg");
			// Passing true also collects sprites on inactive children, so every background gets an
			// alpha.
			UISprite[] backs = grid_obj.GetComponentsInChildren<UISprite>( true );
			for( int i = 0; i < backs.Length; ++i ){
				float alpha = ( i >= param_list.Count )? 0.3f: 1.0f;
				backs[i].alpha = alpha;
			}
		}

		void SetCorrectionParameter( string str, int value )
		{
			GameObject obj = m_Indexer.getGameObject( str );
			// Only positive values show the row. Zero and negative values hide the row's parent
			// object.
			if( value > 0) {
				CSTransform.SetSafeActive( CSTransform.GetParent( obj ) ,true );
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, str, delegate( UILabel text ) {
					text.text = string.Format( Text.Get( "CommonWeaponSubParamDefaultFormat" ), value );
				});
			} else {
				CSTransform.SetSafeActive( CSTransform.GetParent( obj ), false );
			}
		}

		/// <summary>
		/// Overridden with an empty body, so calling Hide on this popup does nothing.
		/// </summary>
		public override void Hide( float delay = 0.0f )
		{
		}

		void GetNowlevelExp(cWeapon weapon, out int now, out int max)
		{
			cExpTable table = cGameManager.GetInstance().ParamManager.ExpTable;
			// A weapon at max level reports 0 for both values, which callers treat as an empty
			// gauge.
			if( weapon.CheckLevelMax() == true ) {
				now = 0;
				max = 0;
				return;
			}
			// The values come from cumulative experience totals. Example: a total of 100 for level
			// L-1, 220 for level L and Exp 130 give max 120 and now 30.
			max = table.getWeaponExpCurrentMax( weapon.Level ) - table.getWeaponExpCurrentMax(weapon.Level - 1);
			now = weapon.Exp - table.getWeaponExpCurrentMax(weapon.Level - 1);
		}

		public void Reposition() {
			// When the object is active, the grid is repositioned at once. When it is inactive,
			// the grid component is only enabled.
			if(Object.activeInHierarchy ) {
				m_SubParamGrid.Reposition();
			} else {
				m_SubParamGrid.enabled = true;
			}
		}

		public override void OnDestroy()
		{
			// Returns without doing anything if the effect popup was never created or was already
			// destroyed.
			if( m_EffectPopup == null )
				return;
			
			m_EffectPopup.Destroy(true);
			m_EffectPopup = null;
		}

		public IEnumerator ReleaseAtlas()
		{
			// Must follow SetWeapon, which loaded the thumbnail's atlas through loadAtlas.
			yield return cGameManager.StartCoroutine (m_Thumb.releaseAtlas () );
		}
	}
}
