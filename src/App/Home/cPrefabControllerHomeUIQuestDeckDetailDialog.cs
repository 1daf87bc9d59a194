/*
 * Loads the deck-detail dialog prefab onto the UI_Over layer, fills a kunoichi row and up to six
 * samurai rows, then runs a modal show, wait and hide loop. Callers run create, then SetData
 * (which waits for initialization itself), then execute. Update raises m_Close only while the
 * dialog is initialized, shown and not animating. execute polls that flag and plays the closing
 * sound before hiding.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 出撃前のデッキ詳細: くノ一の補正と, 枠ごとのサムライ (助っ人枠を含む) の能力を
	/// cMbHomeUIQuestDeckDetailDialogItem で並べる. 空き枠は隠す. 閉じるで終わる.
	/// </summary>
	public class cPrefabControllerHomeUIQuestDeckDetailDialog : aPrefabController
	{
		/// <summary>
		/// Awake binds exactly this many rows, named "Samurai1" to "Samurai6", so SetData ignores
		/// any samurai entries past index 5.
		/// </summary>
		private const int ItemMax = 6;

		private cMbHomeUIQuestDeckDetailDialogItem	m_KunoichiItem;
		private cMbHomeUIQuestDeckDetailDialogItem[]	m_Item = new cMbHomeUIQuestDeckDetailDialogItem[ ItemMax ];
		private cMbUIControlButton					m_CloseButton;
		private bool								m_Close;

		public cPrefabControllerHomeUIQuestDeckDetailDialog( aSceneController parentScene ) : base( parentScene ) {
		}

		public IEnumerator create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIQuestDeckDetailDialog", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
		}

		/// <summary>
		/// くノ一と枠ごとのサムライ (null は空き枠) を入れる.
		/// </summary>
		public IEnumerator SetData( cKunoichi kunoichi, cSamurai[] samurai ) {
			// The rows are looked up in Awake, so waiting for IsInitialize makes sure they are
			// bound before they are filled.
			while( !IsInitialize ) {
				yield return null;
			}
			// A null kunoichi leaves the kunoichi row showing whatever it held before.
			if( m_KunoichiItem != null && kunoichi != null ) {
				m_KunoichiItem.SetKunoichi( kunoichi );
			}
			for( int i = 0; i < ItemMax; i++ ) {
				cMbHomeUIQuestDeckDetailDialogItem item = m_Item[ i ];
				if( item == null ) {
					continue;
				}
				// A null or short array counts as empty slots. For example, a 4-element array
				// hides rows 4 and 5.
				cSamurai s = ( samurai != null && i < samurai.Length ) ? samurai[ i ] : null;
				CSTransform.SetSafeActive( item.gameObject, s != null );
				if( s != null ) {
					// Each row's samurai setup runs to completion before the next row starts, so
					// rows fill in order, and i is passed as the slot number.
					yield return cGameManager.StartCoroutine( item.SetSamurai( s, ParentScene, i ) );
				}
			}
		}

		public IEnumerator execute() {
			// Reset here so a reused dialog waits for a fresh close press.
			m_Close = false;
			Show( 0.0f );
			SoundManager.PlaySE( "se009" );
			while( !m_Close ) {
				yield return null;
			}
			SoundManager.PlaySE( "se003" );
			Hide( 0.0f );
			// The coroutine ends only after the hide animation finishes, so the caller resumes
			// with the dialog fully hidden.
			while( IsPlaying ) {
				yield return null;
			}
		}

		public override void Awake() {
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_KunoichiItem = indexer.getComponent<cMbHomeUIQuestDeckDetailDialogItem>( "Kunoichi" );
			for( int i = 0; i < ItemMax; i++ ) {
				m_Item[ i ] = indexer.getComponent<cMbHomeUIQuestDeckDetailDialogItem>( "Samurai" + ( i + 1 ).ToString() );
			}
			m_CloseButton = indexer.getUIController<cMbUIControlButton>( "CloseButton" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			// A release during the opening animation, before initialization, or while hidden does
			// not close the dialog.
			if( !IsInitialize || IsPlaying || !IsShow ) {
				return;
			}
			if( ( m_CloseButton != null && m_CloseButton.State == eBtnState.Release ) || BackButton ) {
				m_Close = true;
			}
		}
	}
}
