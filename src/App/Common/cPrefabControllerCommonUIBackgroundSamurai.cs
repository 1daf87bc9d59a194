/*
 * Shows a large samurai picture behind the screen, fades it in and out, and can move it to a
 * second position for the catalog. Awake looks up the sprite and both positions once. Every later
 * call does nothing while that sprite is missing. StartFade bumps m_FadeId and runs Fade as a
 * coroutine on the game manager. Each Fade carries the id it started with and quits once a newer
 * fade has taken over, so only the latest fade moves the alpha.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Common
{
	/// <summary>
	/// 画面の背景に大きく出すサムライの絵 (サムライのアトラスを貼る). 薄く出し入れするフェードと,
	/// 図鑑用の位置・色.
	/// </summary>
	public class cPrefabControllerCommonUIBackgroundSamurai : aPrefabController
	{
		/// <summary>フェードの時間 (秒)</summary>
		private const float FadeTime = 0.3f;
		/// <summary>ふだんの濃さ</summary>
		private const float NormalAlpha = 0.5f;

		private UISprite m_Sprite;
		private Vector3 m_DefaultPos;
		private Vector3 m_CatalogPos;
		private int m_FadeId;

		public cPrefabControllerCommonUIBackgroundSamurai( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator Create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Common/UIBackgroundSamurai", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
		}

		/// <summary>サムライのアトラス (null で絵を消す). 絵はアトラスの最初の絵</summary>
		public void setAtlas( UIAtlas atlas ) {
			if( m_Sprite == null ) {
				return;
			}
			m_Sprite.atlas = atlas;
			CSTransform.SetSafeActive( m_Sprite.gameObject, atlas != null );
		}

		/// <summary>図鑑の章選択での位置</summary>
		public void SetPosForCatalog() {
			if( m_Sprite != null ) {
				m_Sprite.transform.localPosition = m_CatalogPos;
			}
		}

		/// <summary>影にせず白 (そのままの色) で出す</summary>
		public void SetColorWhite() {
			if( m_Sprite != null ) {
				Color c = Color.white;
				// Keeps the current alpha, so a running or finished fade is not undone by the
				// color change.
				c.a = m_Sprite.color.a;
				m_Sprite.color = c;
			}
		}

		public void StartFadeIn() {
			StartFade( NormalAlpha );
		}

		public void StartFadeOut() {
			StartFade( 0.0f );
		}

		private void StartFade( float to ) {
			if( m_Sprite == null ) {
				return;
			}
			// A newer fade makes the running one stop at its next step.
			m_FadeId++;
			cGameManager.StartCoroutine( Fade( to, m_FadeId ) );
		}

		private IEnumerator Fade( float to, int id ) {
			// Starts from the sprite's current alpha, so a fade that replaces an older one carries
			// on without a jump. Example with FadeTime 0.3 and frames of 0.1 s, fading in from 0
			// to 0.5: the alpha goes 0.167, 0.333, 0.5.
			float from = m_Sprite.alpha;
			float time = 0.0f;
			while( time < FadeTime ) {
				if( id != m_FadeId || m_Sprite == null ) {
					yield break;
				}
				time += Time.deltaTime;
				m_Sprite.alpha = Mathf.Lerp( from, to, time / FadeTime );
				yield return null;
			}
			m_Sprite.alpha = to;
		}

		public override void Awake() {
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Sprite = indexer.getComponent<UISprite>( "Samurai" );
			GameObject catalogPos = indexer.getGameObject( "CatalogPos" );
			if( m_Sprite != null ) {
				m_DefaultPos = m_Sprite.transform.localPosition;
				// Without a "CatalogPos" object the catalog position is the sprite's own starting
				// spot, so SetPosForCatalog leaves the sprite in place.
				m_CatalogPos = ( catalogPos != null ) ? catalogPos.transform.localPosition : m_DefaultPos;
			}
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}
	}
}
