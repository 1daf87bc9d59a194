using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Home
{
	/// <summary>
	/// 施設レベルアップの演出: 新しいレベルを出して入り演出を流し, 終わったら消える.
	/// </summary>
	public class cPrefabControllerHomeUIFacilityLevelUp : aPrefabController
	{
		/// <summary>表示しておく時間 (秒)</summary>
		private const float ShowTime = 1.5f;

		private UILabel m_Level;

		public cPrefabControllerHomeUIFacilityLevelUp( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>
		/// scene の上で level へのレベルアップ演出を一回流す.
		/// </summary>
		public static IEnumerator LevelUp( aSceneController scene, int level ) {
			// A fresh instance is made per call and destroyed at the end, so callers keep no
			// reference.
			cPrefabControllerHomeUIFacilityLevelUp effect = new cPrefabControllerHomeUIFacilityLevelUp( scene );
			cResourceManager rm = scene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilityLevelUp", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, effect, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
			// m_Level is looked up in Awake, so wait for initialization before writing the level.
			while( !effect.IsInitialize ) {
				yield return null;
			}
			if( effect.m_Level != null ) {
				effect.m_Level.text = level.ToString();
			}
			scene.SoundManager.PlaySE( "se009" );
			effect.Show( 0.0f );
			// Wait for the show animation to finish, then hold for ShowTime (1.5 s) before hiding.
			while( effect.IsPlaying ) {
				yield return null;
			}
			yield return new WaitForSeconds( ShowTime );
			effect.Hide( 0.0f );
			while( effect.IsPlaying ) {
				yield return null;
			}
			// The effect destroys itself, so a second LevelUp call loads the prefab again.
			effect.Destroy( true );
		}

		public override void Awake() {
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Level = indexer.getComponent<UILabel>( "Level" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}
	}
}
