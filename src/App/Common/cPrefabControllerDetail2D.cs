/*
 * Shows the 2D illustration of a samurai, enemy or weapon on a detail screen. The caller sets one
 * subject with SetSamurai, SetEnemy or SetWeapon and then runs Create. Create loads that subject's
 * atlas, builds a samurai background prefab for samurai and enemies, and instantiates the
 * UIUnitDetail2D prefab. Awake calls initObj, which finds the parts, applies the atlas and fills
 * the name labels. The Show and Hide methods play numbered in/out animations, ChangeValiation
 * switches to a weapon's atlas, and OnDestroy removes the background and releases the atlas held
 * for the subject.
 */
using UnityEngine;
using System.Collections;

using Samurai.UI;

namespace Samurai.App.Common
{
	/// <summary>
	/// UIUnitDetail2Dパーツ.
	/// </summary>
	public class cPrefabControllerDetail2D : aStatusBase
	{
		/// <summary>
		/// 背景モード
		/// </summary>
		public enum BGMode
		{
			None	= 0,
			Square	= 1,
			Circle	= 2,
		}

		/// <summary>
		/// アトラス情報.
		/// </summary>
		UIAtlas m_Atlas;

		/// <summary>
		/// サムライデータ参照.
		/// </summary>
		cSamurai m_Samurai;
		cEnemy m_Enemy;
		cWeapon m_Weapon;

		/// <summary>
		/// 2Dグラフィック背景
		/// </summary>
		UISprite m_FigBG;

		/// <summary>
		/// 2Dグラフィック
		/// </summary>
		UISprite m_Fig2D;

		/// <summary>
		/// フルグラフィック
		/// </summary>
		UISprite m_FigFull;

		/// <summary>
		/// 立ち絵親
		/// </summary>
		GameObject m_Stand;

		/// <summary>
		/// 背景消し
		/// </summary>
		GameObject m_BGErase;
		
		/// <summary>
		/// フル画像
		/// </summary>
		GameObject m_Full;
		
		/// <summary>
		/// ボタン.
		/// </summary>
		cMbUIControlButton m_Btn;
		/// <summary>
		/// 演出参照.
		/// </summary>
		cMbUIInOutAnimationTween m_InOut;

		UILabel	m_Name;
		UILabel	m_Illust;
		UILabel	m_Voice;

		/// <summary>
		/// 正方形の背景
		/// </summary>
		GameObject m_BgSquare;

		/// <summary>
		/// 円形の背景
		/// </summary>
		GameObject m_BgCircle;

		/// <summary>
		/// モード
		/// </summary>
		BGMode m_BgMode;

		cPrefabControllerCommonUIBackgroundSamurai m_BGSamurai;
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parentScene">親シーンの参照.</param>
		/// <param name="mode">動作モード</param>
		public cPrefabControllerDetail2D(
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
		/// Called from Awake and again from ChangeValiation, so every lookup and visibility setting
		/// is reapplied each time it runs.
		/// </summary>
		void initObj()
		{
			var idr = Object.GetComponent<cMbUIControlIndexer>();
			m_Btn = Object.GetComponent<cMbUIControlButton>();

			m_InOut = idr.getComponent<cMbUIInOutAnimationTween>("InOut");

			m_Full	= idr.getGameObject("Full");
			m_FigFull		= idr.getComponent<UISprite>("FigFull");
			m_BGErase = idr.getGameObject("BGGrowth");

			m_Fig2D = idr.getComponent<UISprite>("Fig2D");
			m_FigBG = idr.getComponent<UISprite>("FigBG");
			m_Stand = idr.getGameObject("Stand");

			m_BgSquare	= idr.getGameObject("BgSquare");
			m_BgCircle	= idr.getGameObject("BgCircle");
			// Only the background shape matching m_BgMode is shown; BGMode.None hides both shapes.
			m_BgSquare.SetSafeActive( m_BgMode==BGMode.Square );
			m_BgCircle.SetSafeActive( m_BgMode==BGMode.Circle );

			m_BGErase.SetSafeActive( false );

			// Atlas setup is skipped entirely when Create found no subject, which leaves the
			// figure sprites with their prefab settings.
			if( m_Atlas )
			{
				m_Fig2D.atlas = m_Atlas;
				m_Fig2D.MakePixelPerfect();
				m_FigFull.atlas = m_Atlas;
				m_FigFull.MakePixelPerfect();
				
				// A samurai background exists only for samurai and enemy subjects; it takes the
				// atlas and the plain FigBG sprite is disabled. For a weapon, FigBG uses the atlas
				// itself.
				if( m_BGSamurai != null )
				{
					m_BGSamurai.setAtlas( m_Atlas );
					m_BGSamurai.Show(0);
					m_FigBG.enabled = false;
				}
				else
				{
					m_FigBG.atlas = m_Atlas;
					m_FigBG.MakePixelPerfect();
					m_FigBG.enabled = true;
				}

				// In the two weapon catalog modes, the figure parent is reset to unit scale, the
				// background sprite is hidden and the 2D figure animation starts at once.
				if( m_mode == Detail.eDetailMode.StatusCatalogWeapon || m_mode == Detail.eDetailMode.StatusCatalogKunoichiWeapon )
				{
					var fig = m_Fig2D.gameObject.transform.parent.gameObject;
					fig.transform.localScale = Vector3.one;
					m_FigBG.enabled = false;
					ShowFig2D();
				}
			}
			// The standing-figure parent stays active only for a samurai whose feed type is
			// Turtle; with no samurai set, it is always hidden.
			if( null==m_Samurai || m_Samurai.Data.FeedType != eFeedType.Turtle )
			{
				m_Stand.SetSafeActive( false );
			}

			// The full image widget starts fully transparent.
			m_Full.GetComponent<UIWidget>().alpha = 0;

			m_Name = idr.getComponent<UILabel>("Name");
			m_Illust = idr.getComponent<UILabel>("Illust");
			m_Voice = idr.getComponent<UILabel>("Voice");
			
			// With no samurai set, the name, voice and illustrator labels keep the text they
			// already have.
			if( m_Samurai!=null )
			{
				m_Name.text = m_Samurai.Name;
				m_Voice.text = m_Samurai.Data.VoiceActor;
				m_Illust.text = m_Samurai.Data.Illustrator;
			}

		}
		/// <summary>
		/// 作成.
		/// </summary>
		/// <returns>The create.</returns>
		/// <param name="mode">背景モード</param>
		public IEnumerator Create( BGMode mode = BGMode.Square )
		{
			// Stored before the prefab is instantiated because initObj reads it to choose which
			// background shape to show.
			m_BgMode = mode;

			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab	= null;
			
			bool bgsamurai = false;

			m_Atlas = null;
			// The atlas source is chosen by priority: an enemy wins over a samurai, and a samurai
			// wins over a weapon. If none is set, m_Atlas stays null.
			if( m_Enemy !=null )
			{
				yield return cGameManager.StartCoroutine( m_Enemy.Data.loadAtlas() );
				m_Atlas = m_Enemy.Data.getAtlas();
				bgsamurai = true;
			}
			else if( m_Samurai !=null )
			{
				yield return 	 cGameManager.StartCoroutine(  m_Samurai.Data.loadAtlas(false) );
				m_Atlas = m_Samurai.Data.getAtlas();
				bgsamurai = true;
			}
			else if( m_Weapon !=null )
			{
				yield return cGameManager.StartCoroutine(  m_Weapon.Data.loadAtlas(false) );
				m_Atlas = m_Weapon.Data.getAtlas();
			}
			// Only samurai and enemy subjects get the samurai background prefab. For weapons
			// m_BGSamurai is cleared, so initObj falls back to the FigBG sprite.
			if( bgsamurai )
			{
				m_BGSamurai = new cPrefabControllerCommonUIBackgroundSamurai( ParentScene);
				ab = rm.Load( "UI/Common/UIBackgroundSamurai" , false );
				while( ab.IsLoading ){ yield return null; }
				rm.InstantiatePrefabUI(ab.Object, m_BGSamurai, eLayer.UI,string.Empty);
				ab.Unload( false );
			}
			else
			{
				m_BGSamurai = null;
			}

			
			ab = rm.Load( "UI/Common/UIUnitDetail2D" , false );
			// Waits one frame before polling the load state.
			yield return null;
			while( ab.IsLoading ){ yield return null; }
			
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI,string.Empty);
			
			ab.Unload( false );
		}
		
		/// <summary>
		/// When an atlas was held, ReleaseAtlas releases and clears every subject, so the new
		/// weapon is the one whose atlas is loaded. initObj then reapplies the atlas and the
		/// visibility settings to the existing sprites.
		/// </summary>
		public IEnumerator ChangeValiation( cWeapon weapon ) {
			ReleaseAtlas ();
			SetWeapon( weapon );
			if( m_Enemy !=null )
			{
				yield return cGameManager.StartCoroutine( m_Enemy.Data.loadAtlas() );
				m_Atlas = m_Enemy.Data.getAtlas();
			}
			else if( m_Samurai !=null )
			{
				yield return cGameManager.StartCoroutine(  m_Samurai.Data.loadAtlas(false) );
				m_Atlas = m_Samurai.Data.getAtlas();
			}
			else if( m_Weapon !=null )
			{
				yield return cGameManager.StartCoroutine(  m_Weapon.Data.loadAtlas(false) );
				m_Atlas = m_Weapon.Data.getAtlas();
			}
			initObj ();
		}

		/// <summary>
		/// Changes only the name label; the atlas and the other labels stay as they are. m_Name is
		/// assigned in initObj, so the prefab must already be set up.
		/// </summary>
		public void ChangeValiation( cSamurai samurai ) {
				m_Name.text = samurai.Name;
		}

		/// <summary>
		/// 破棄時に呼ばれます.
		/// </summary>
		public override void OnDestroy()
		{
			// The background prefab is destroyed before the atlas it was given is released.
			if( m_BGSamurai != null )
			{
				GameObject.Destroy( m_BGSamurai.Object );
				m_BGSamurai = null;
			}
			ReleaseAtlas();
		}

		/// <summary>
		/// Releases only while an atlas is held. Each subject that is set releases its own atlas
		/// and is cleared, so a second call does nothing. Subjects set while m_Atlas is null are
		/// kept.
		/// </summary>
		void ReleaseAtlas()
		{
			if( m_Atlas )
			{
				if( m_Samurai != null )
				{
					m_Samurai.Data.releaseAtlas();
					m_Samurai = null;
				}
				if( m_Enemy != null )
				{
					m_Enemy.Data.releaseAtlas();
					m_Enemy = null;
				}
				if( m_Weapon != null )
				{
					m_Weapon.Data.releaseAtlas();
					m_Weapon = null;
				}
				m_Atlas = null;
			}

		}
		/// <summary>
		/// Each Show/Hide pair plays an in/out animation by id: 301/302 for the 2D figure, 201/202
		/// for the background and 401/402 for the full image. They do nothing before the animation
		/// component has been found.
		/// </summary>
		public void ShowFig2D()
		{
			if( null == m_InOut )
			{
				return;
			}
			m_InOut.Play( 301 , null, false, true);
		}
		public void HideFig2D()
		{
			if( null == m_InOut )
			{
				return;
			}
			m_InOut.Play( 302 , null, false, true);
		}
		public void ShowFigBG()
		{
			// The samurai background is shown even when the animation component is missing.
			if( m_BGSamurai !=null )
			{
				m_BGSamurai.Show( 0 );
			}
			if( null == m_InOut )
			{
				return;
			}

			m_InOut.Play( 201 , null, false, true);
		}
		public void HideFigBG()
		{
			if( m_BGSamurai !=null )
			{
				m_BGSamurai.Hide( 0 );
			}
			if( null == m_InOut )
			{
				return;
			}

			m_InOut.Play( 202 , null, false, true);
		}
		public void ShowFigFull()
		{
			if( null == m_InOut )
			{
				return;
			}
			m_InOut.Play( 401 , null, false, true);
		}
		public void HideFigFull()
		{
			if( null == m_InOut )
			{
				return;
			}
			m_InOut.Play( 402 , null, false, true);
		}
		
		/// <summary>
		/// ボタン.
		/// </summary>
		public cMbUIControlButton FigBtn
		{
			get {
				// Returns null when the prefab has no button component.
				if( null == m_Btn )
				{
					return null;
				}
				return m_Btn;
			}
		}
		
		/// <summary>
		/// 再生中か.
		/// </summary>
		public bool IsInOutPlaying
		{
			get {
				// Reports false when there is no animation component, so callers waiting on it do
				// not block.
				if( null == m_InOut )
				{
					return false;
				}
				return m_InOut.IsPlaying;
			}
		}

		/// <summary>
		/// サムライ更新.
		/// </summary>
		/// <param name="sam">サムライ.</param>
		public void SetSamurai( cSamurai sam )
		{
			m_Samurai = sam;
		}
		/// <summary>
		/// エネミー更新.
		/// </summary>
		public void SetEnemy( cEnemy enem )
		{
			m_Enemy = enem;
		}
		/// <summary>
		/// 武器更新.
		/// </summary>
		public void SetWeapon( cWeapon weap )
		{
			m_Weapon = weap;
		}

	}//	End of class: cPrefabControllerDetail2D
}//	End of namespace: Samurai.App.Common
