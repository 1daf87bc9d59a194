/*
 * Shows the accompanying kunoichi's name, grade and life gauge on the quest screen. create loads
 * the prefab onto the given layer, Awake binds the labels and the life component, and setKunoichi
 * pushes the kunoichi into them. Nothing runs per frame.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App.Home
{
	/// <summary>
	/// クエスト選択画面のくノ一表示: 連れているくノ一の名前, グレードと生命力.
	/// </summary>
	public class cPrefabControllerHomeUIQuestKunoichi : aPrefabController
	{
		private cMbUIControlIndexer		m_Indexer;
		private cMbUICommonKunoichiLife	m_Life;
		private UILabel					m_Name;
		private UILabel					m_Grade;
		private cKunoichi				m_Kunoichi;

		public cPrefabControllerHomeUIQuestKunoichi( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>
		/// The layer defaults to UI, and callers may pass another layer.
		/// </summary>
		public IEnumerator create( eLayer layer = eLayer.UI ) {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIQuestKunoichi", false );
			while( ab.IsLoading ) {
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, layer, string.Empty );
			ab.Unload( false );
		}

		/// <summary>
		/// 表示するくノ一 (生命力ゲージもこのくノ一を追う).
		/// </summary>
		public void setKunoichi( cKunoichi kunoichi ) {
			m_Kunoichi = kunoichi;
			// A null kunoichi is stored, but the gauge and labels keep showing the previous one.
			if( kunoichi == null ) {
				return;
			}
			// The widgets are bound in Awake, so calling this before the prefab exists only
			// records the kunoichi.
			if( m_Life != null ) {
				m_Life.Kunoichi = kunoichi;
			}
			if( m_Name != null ) {
				m_Name.text = kunoichi.Name;
			}
			if( m_Grade != null ) {
				m_Grade.text = kunoichi.Grade.ToString();
			}
		}

		public cKunoichi Kunoichi {
			get { return m_Kunoichi; }
		}

		public override void Awake() {
			m_Indexer	= this.Object.GetComponent<cMbUIControlIndexer>();
			m_Life		= m_Indexer.getComponent<cMbUICommonKunoichiLife>( "KunoichiLife" );
			m_Name		= m_Indexer.getComponent<UILabel>( "Name" );
			m_Grade		= m_Indexer.getComponent<UILabel>( "Grade" );
			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}
	}
}
