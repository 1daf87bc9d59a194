/*
 * Shows one kunoichi's name and life as "current/max" and reports a cancel press. Awake looks up
 * the cancel button, and setKunoichi writes the labels. Update recomputes Cancel every frame, so
 * the flag is true only in frames where the shown view's button reports Release. Callers such as
 * the status screen poll it.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// くノ一の詳細 (名前、レベル、体力、チャクラ). Cancel は閉じるボタンが押されたフレームに true.
	/// </summary>
	public class cPrefabControllerFieldUIKunoichiDetail : aPrefabController
	{
		private const string PrefabPath = "UI/Field/UIKunoichiDetail";

		private cMbUIControlButton	m_CancelButton;
		private bool				m_Cancel;
		private cKunoichi			m_Kunoichi;

		public cPrefabControllerFieldUIKunoichiDetail( aSceneController parentScene ) : base( parentScene )
		{
		}

		public IEnumerator create()
		{
			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( PrefabPath, false );
			while ( ab.IsLoading ) yield return null;
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );
			ab.Unload( false );
		}

		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			if ( indexer != null ) {
				GameObject button = indexer.getGameObject( "CancelButton" );
				if ( button != null ) {
					m_CancelButton = button.GetComponent<cMbUIControlButton>();
				}
			}
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public void setKunoichi( cKunoichi kunoichi )
		{
			m_Kunoichi = kunoichi;
			// The reference is stored even when null, but the labels then keep their previous
			// text.
			if ( kunoichi == null ) return;
			setText( "Name", kunoichi.Name );
			// Example: Life 40 and LifeMax 120 give the label text "40/120".
			setText( "Life", kunoichi.Life + "/" + kunoichi.LifeMax );
		}

		private void setText( string name, string text )
		{
			UILabel label = SearchComponent<UILabel>( name );
			if ( label != null ) {
				label.text = text;
			}
		}

		public override void Update()
		{
			if ( !IsInitialize ) return;
			// Reassigned rather than latched; before initialization it keeps its last value.
			m_Cancel = IsShow && m_CancelButton != null && m_CancelButton.State == eBtnState.Release;
		}

		public bool Cancel { get { return m_Cancel; } }
		public cKunoichi Kunoichi { get { return m_Kunoichi; } }
	}
}
