/*
 * Shows at most one badge, NEW or CLEAR, over a quest thumbnail, and None hides both.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Home
{
	/// <summary>
	/// クエスト一覧のサムネイルに重ねるラベル (NEW / CLEAR).
	/// </summary>
	public class cPrefabControllerHomeUIQuestLabel : aPrefabController
	{
		public enum eLabel
		{
			None,
			New,
			Clear,
		}

		private GameObject m_New;
		private GameObject m_Clear;
		/// <summary>
		/// Kept so that a label chosen before Awake binds the objects is applied once Awake calls
		/// set with it.
		/// </summary>
		private eLabel m_Label = eLabel.None;

		public cPrefabControllerHomeUIQuestLabel( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>
		/// 表示するラベルを選ぶ (None で両方隠す).
		/// </summary>
		public void set( eLabel label ) {
			m_Label = label;
			CSTransform.SetSafeActive( m_New, label == eLabel.New );
			CSTransform.SetSafeActive( m_Clear, label == eLabel.Clear );
		}

		public eLabel Label {
			get { return m_Label; }
		}

		public override void Awake() {
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_New	= indexer.getGameObject( "New" );
			m_Clear	= indexer.getGameObject( "Clear" );
			this.ShowInit();
			set( m_Label );
		}

		public override void Start() {
			this.InitializeEnd();
		}
	}
}
