/*
 * Manages a full-screen colour filter for the battle screen that fades between transparent and
 * translucent black. The constructor starts a coroutine that loads and instantiates the filter
 * prefab, and IsLoading stays true until it ends. Show, Hide and UpdateFilter record a target
 * colour, timing and an interrupt flag, then start a fade coroutine. That coroutine waits out the
 * delay and then lerps the sprite colour toward the target over the given time. Release destroys
 * the instantiated object.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Battle
{
    /// <summary>
    /// バトル画面のフィルタープレハブ.
    /// </summary>
    public class cPrefabControllerBattleUIFilter
    {
		// このプロパティが true の間は、常に生成途中の状態
		public bool	IsLoading
		{
			get;
			private set;
		}

		/// <summary>
		/// 初期化時に実行.
		/// </summary>
		public cPrefabControllerBattleUIFilter()
		{
			// Set before the coroutine starts, so callers can poll IsLoading from the moment the
			// filter is constructed.
			this.IsLoading	= true;
			cGameManager.StartCoroutine( create() );
		}

		public void Release()
		{
			this.m_sprite	= null;
			Object.Destroy( this.m_spriteObj );
			this.m_spriteObj	= null;
		}

		private IEnumerator create()
		{
			cResourceManager	rm	= cResourceManager.GetInstance();
			cAssetBundle		ab	= rm.Load( "UI/Battle/UIFilter", false );
			while ( ab.IsLoading == true ){
				yield return null;
			}

			this.m_spriteObj	= rm.InstantiatePrefabUI( ab.Object, null, eLayer.UI, string.Empty );
			ab.Unload( false );

			if ( !this.m_spriteObj ){
				Debug.LogWarning( "UI/Battle/UIFilter can't instantiate." );
				this.IsLoading	= false;
				yield break;
			}

			this.m_sprite	= this.m_spriteObj.GetComponentInChildren<UISprite>();

			// Applies whatever Show or Hide last requested while loading, without a fade; before
			// any request the colour is fully transparent.
			this.setColor( this.m_targetColor );
			this.IsLoading	= false;
		}

		public void Hide( float hideTime=0.5f, float delayTime=0.0f )
		{
			this.UpdateFilter( hideTime, delayTime, new Color( 0f, 0f, 0f, 0f ) );
		}

		public void Show( float showTime=0.5f, float delayTime=0.0f )
		{
			this.UpdateFilter( showTime, delayTime, new Color( 0f, 0f, 0f, 0.5f ) );
		}

		public void UpdateFilter( float updateTime, float delayTime, Color color )
		{
			this.m_updateTime	= updateTime;
			this.m_delayTime	= delayTime;
			this.m_targetColor	= color;
			// A fade loop already running checks this flag each frame and stops if it sees it
			// still set.
			this.m_isInterrupt	= true;	// 実行中だったら一度中断させる.

			cGameManager.StartCoroutine( this.updateFilterCoroutine() );
		}

		private void setColor( Color color )
		{
			if ( !this.m_sprite ){
				return;
			}

			this.m_sprite.color	= color;
		}


		private IEnumerator updateFilterCoroutine()
		{
			// 遅延時間があれば待つ.
			if ( this.m_delayTime > 0f ){
				yield return new WaitForSeconds( this.m_delayTime );
			}

			// Cleared only after the delay, so a fade started earlier can still see the flag
			// during this wait.
			this.m_isInterrupt	= false;

			// Until the sprite exists, the load code applies the requested colour once it finishes.
			if ( !this.m_sprite ){
				yield break;
			}
			Color	currentColor	= this.m_sprite.color;

			// 更新時間が 0 より与えられていない場合は、直接色を決めて処理を終わる.
			if ( this.m_updateTime > 0f ){
				float	timer	= this.m_updateTime;
				while ( timer > 0f ){
					if ( this.m_isInterrupt == true ){
						this.m_isInterrupt	= false;
						yield break;
					}

					timer	-= Time.deltaTime;

					// Example: with updateTime 0.5, once timer has fallen to 0.25, rate = 1 - 0.25
					// / 0.5 = 0.5, halfway from the starting colour to the target.
					float	rate	= Mathf.Clamp01( 1f - timer / this.m_updateTime );
					this.setColor( Color.Lerp( currentColor, this.m_targetColor, rate ) );

					yield return null;
				}
			}

			// Ensures the exact target colour, because the last frame's rate may fall short of 1.
			// It is also the only step when the update time is 0 or below.
			this.setColor( this.m_targetColor );
		}

		// ================================================================================
		// protected / private :
		// ================================================================================
		private float		m_delayTime;
		private bool		m_isInterrupt;
		private GameObject	m_spriteObj;
		private UISprite	m_sprite;

		private float	m_updateTime	= 0.5f;
		private Color	m_targetColor	= new Color( 0.0f, 0.0f, 0.0f, 0.0f );
    }
}
