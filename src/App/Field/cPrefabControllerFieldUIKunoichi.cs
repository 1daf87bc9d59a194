/*
 * Runs the kunoichi status screen. create builds the detail view first, then loads this screen's
 * prefab on the UI_Over layer and hands its root object to the detail as a child controller.
 * execute waits for initialization, fills the detail from the player's kunoichi and shows the
 * screen. It then polls each frame until the close button reports Release, the detail's Cancel
 * flag is set or the back button is pressed, and waits for the hide transition to end.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// フィールドのくノ一ステータス画面. execute は閉じるボタン (または戻るボタン) が押されるまで待つ.
	/// </summary>
	public class cPrefabControllerFieldUIKunoichi : aPrefabController
	{
		private const string PrefabPath = "UI/Field/UIKunoichi";

		private cMbUIControlButton	m_CloseButton;
		private cPrefabControllerFieldUIKunoichiDetail m_Detail;

		public cPrefabControllerFieldUIKunoichi( aSceneController parentScene ) : base( parentScene )
		{
		}

		public IEnumerator create()
		{
			m_Detail = new cPrefabControllerFieldUIKunoichiDetail( ParentScene );
			yield return cGameManager.StartCoroutine( m_Detail.create() );

			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( PrefabPath, false );
			while ( ab.IsLoading ) yield return null;
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );
			ab.Unload( false );

			// The detail controller exists before this prefab, so it can be attached under this
			// object only after instantiation.
			m_Detail.setRootObject( this.Object, false );
			AddChildPrefabController( m_Detail );
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			if ( indexer != null ) {
				GameObject button = indexer.getGameObject( "CloseButton" );
				if ( button != null ) {
					m_CloseButton = button.GetComponent<cMbUIControlButton>();
				}
			}
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public IEnumerator execute()
		{
			while ( !IsInitialize ) yield return null;

			m_Detail.setKunoichi( ParamManager.Player.Kunoichi );
			Show( 0.0f );
			while ( IsPlaying ) yield return null;

			while ( true ) {
				yield return null;
				if ( m_CloseButton != null && m_CloseButton.State == eBtnState.Release ) break;
				if ( m_Detail.Cancel || BackButton ) break;
			}

			Hide( 0.0f );
			while ( IsPlaying ) yield return null;
		}
	}
}
