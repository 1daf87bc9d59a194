/*
 * Builds the weapon-break notice for one samurai. Create loads and instantiates the
 * "UI/Battle/UIWeaponBreak" prefab as this controller, then loads the item and samurai thumbnail
 * prefabs, adds each as a child controller attached to an anchor object Awake found, fills them,
 * waits for their atlases, and writes the weapon name and notice text. Create therefore needs
 * Awake to have filled the label and anchor fields first, and ReleaseAtlas needs Create to have
 * built both thumbnails. Update latches Press once the button is released.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Battle{
	public class cPrefabControllerBattleUIWeaponBreak : aPrefabController {
		cMbUIControlIndexer m_Indexer	= null;
		UILabel m_WeaponName			= null;
		UILabel m_Notice				= null;
		GameObject m_WeaponObject		= null;
		GameObject m_SamuraiObject		= null;
		cPrefabControllerCommonItemThumb m_WeaponThumb	= null;
		cPrefabControllerCommonSamuraiThumb m_SamuraiThumb = null;
		cMbUIControlButton m_Button		= null;
		cSamurai m_Samurai				= null;
		cWeapon m_Weapon				= null;

		bool m_Press					= false;
		public bool Press{
			// Also true whenever BackButton is, so a back input counts as a press too.
			get{ return m_Press || BackButton; }
		}

		public cPrefabControllerBattleUIWeaponBreak( aSceneController parentScene ) : base( parentScene ){
		}

		public IEnumerator Create( cSamurai samurai, eLayer layer = eLayer.UI )
		{
			cResourceManager	rm = ParentScene.ResourceManager;
			cAssetBundle		loadAB	= rm.Load( "UI/Battle/UIWeaponBreak", false );

			while( loadAB.IsLoading )	yield return null;
			rm.InstantiatePrefabUI( loadAB.Object, this, layer );
			loadAB.Unload( false );

			m_Samurai = samurai;
			// May be null; every later use of the weapon checks for that, while the samurai
			// thumbnail is still built either way.
			m_Weapon = samurai.getWeapon();
			if( m_Weapon != null ){
				Debug.LogInfo( string.Format("Weapon:{0}",m_Weapon.Data.Name) );
			}

			loadAB = rm.Load( "UI/Common/ItemThumb", false );
			while( loadAB.IsLoading ) yield return null;
			m_WeaponThumb = new cPrefabControllerCommonItemThumb(ParentScene);
			rm.InstantiatePrefabUI( loadAB.Object, m_WeaponThumb, layer );
			loadAB.Unload( false );
			this.AddChildPrefabController( m_WeaponThumb );
			// Hands the ThumbBase object found in Awake to setRootObject, then resets the
			// thumbnail's local position to zero and scale to one.
			m_WeaponThumb.setRootObject( m_WeaponObject, false );
			m_WeaponThumb.Object.transform.localPosition = Vector3.zero;
			m_WeaponThumb.Object.transform.localScale = Vector3.one;

			
			loadAB = rm.Load( "UI/Common/SamuraiThumb", false );
			while( loadAB.IsLoading ) yield return null;
			m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb(ParentScene);
			rm.InstantiatePrefabUI( loadAB.Object, m_SamuraiThumb, layer );
			loadAB.Unload( false );
			this.AddChildPrefabController( m_SamuraiThumb );
			m_SamuraiThumb.setRootObject( m_SamuraiObject, false );
			m_SamuraiThumb.Object.transform.localPosition = Vector3.zero;
			m_SamuraiThumb.Object.transform.localScale = Vector3.one;

			if( m_Weapon != null ){
				// The atlas load is awaited here, so Create does not finish until the weapon
				// thumbnail's atlas is loaded.
				m_WeaponThumb.setWeapon( m_Weapon, false, eItemThumbType.Normal );
				// 事前ロードしておく.
				yield return cGameManager.StartCoroutine( this.m_WeaponThumb.loadAtlas() );
			}
			// Input is turned off on both thumbnails even when nothing was set on them, so neither
			// acts as a button in this notice.
			m_WeaponThumb.setButtonMode( eBtnInputMode.NoInput );

			if( m_Samurai != null ){
				m_SamuraiThumb.setSamurai( m_Samurai, eSamuraiThumbType.Normal );
				// 事前ロードしておく.
				yield return cGameManager.StartCoroutine( this.m_SamuraiThumb.loadAtlas() );
				// Tints the samurai figure with a fixed RGBA value, after its atlas has loaded.
				m_SamuraiThumb.setFigureColor( Utility.calcHexColorRGBA( 0x4C0000FFU ) );
			}
			m_SamuraiThumb.setButtonMode( eBtnInputMode.NoInput );

			// With no weapon the name and notice labels are left as they are.
			if( m_Weapon != null ){
				m_WeaponName.text = m_Weapon.Data.Name;
				m_Notice.text = string.Format( Text.Get( "BattleWeaponBreakNotice" ), samurai.Name );
			}
		}

		public override void OnDestroy(){
			if( m_Samurai != null ){
				m_Samurai = null;
			}
		}

		public override void Awake(){
			m_childHideOff = true;
			this.m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			this.m_WeaponName = this.m_Indexer.getComponent<UILabel>("WeaponName");
			this.m_Notice = this.m_Indexer.getComponent<UILabel>("Notice");
			this.m_WeaponObject = this.m_Indexer.getGameObject("ThumbBase");
			this.m_SamuraiObject = this.m_Indexer.getGameObject("SamuraiThumb");
			this.m_Button = this.m_Indexer.getComponent<cMbUIControlButton>("Button");
			this.ShowInit();
		}
		
		public override void Start(){
			m_WeaponName.text = string.Empty;
			m_Notice.text = string.Empty;

			this.InitializeEnd();
		}

		public IEnumerator ReleaseAtlas()
		{
			// Both release coroutines are pooled and advanced together each frame until
			// cCoroutine.Run returns false.
			ArrayList corList = new ArrayList();
			cCoroutine.Pool( m_WeaponThumb.releaseAtlas(), corList );
			cCoroutine.Pool( m_SamuraiThumb.releaseAtlas(), corList );

			while( cCoroutine.Run( corList ) ){
				yield return null;
			}
		}

		public override void Update(){
			if( !IsInitialize ) return;
			if( IsPlaying ) return;
			// Latched: once set, m_Press is never cleared here.
			if( m_Button.State == eBtnState.Release ){
				m_Press = true;
			}
		}
	}
}
