/*
 * Plays the level-up popup. create instantiates the prefab on the layer the caller passes, and
 * Awake finds its button. execute fills the name and the before and after levels, plays a sound
 * effect and the show transition. It then waits until DisplayTime passes, the button reports
 * Release or the primary mouse button is pressed, and finally plays the hide transition.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Field
{
	/// <summary>
	/// プレイヤーのレベルアップ表示. execute は名前と前後のレベルを出し、タップ (または一定時間) で閉じる.
	/// </summary>
	public class cPrefabControllerFieldUIPlayerLevelUp : aPrefabController
	{
		private const string	PrefabPath	= "UI/Field/UIPlayerLevelUp";
		/// <summary>
		/// Seconds the popup stays up without input; at 60 frames per second this is about 180
		/// frames.
		/// </summary>
		private const float		DisplayTime	= 3.0f;

		private cMbUIControlButton	m_Button;

		public cPrefabControllerFieldUIPlayerLevelUp( aSceneController parentScene ) : base( parentScene )
		{
		}

		public IEnumerator create( eLayer layer )
		{
			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( PrefabPath, false );
			while ( ab.IsLoading ) yield return null;
			rm.InstantiatePrefabUI( ab.Object, this, layer );
			ab.Unload( false );
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			if ( indexer != null ) {
				GameObject button = indexer.getGameObject( "Button" );
				if ( button != null ) {
					m_Button = button.GetComponent<cMbUIControlButton>();
				}
			}
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public IEnumerator execute( string name, int beforeLevel, int afterLevel )
		{
			while ( !IsInitialize ) yield return null;

			SearchUILabelAndSetText( "Name", name );
			SearchUILabelAndSetText( "LevelBefore", beforeLevel.ToString() );
			SearchUILabelAndSetText( "LevelAfter", afterLevel.ToString() );

			SoundManager.PlaySE( "se206" );
			Show( 0.0f );
			while ( IsPlaying ) yield return null;

			float time = 0.0f;
			while ( time < DisplayTime ) {
				// The yield comes before the checks, so the first input check runs one frame after
				// the show transition ends; time grows by each yielded frame's deltaTime.
				yield return null;
				time += Time.deltaTime;
				if ( m_Button != null && m_Button.State == eBtnState.Release ) break;
				if ( Input.GetMouseButtonDown( 0 ) ) break;
			}

			Hide( 0.0f );
			while ( IsPlaying ) yield return null;
		}

		private void SearchUILabelAndSetText( string name, string text )
		{
			UILabel label = SearchComponent<UILabel>( name );
			if ( label != null ) {
				label.text = text;
			}
		}
	}
}
