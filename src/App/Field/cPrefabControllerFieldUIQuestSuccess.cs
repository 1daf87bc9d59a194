/*
 * Shows the quest success effect. Show resets the timer to minus the delay and clears Finished.
 * Update advances the timer only while the view is initialized and shown, and sets Finished at
 * DisplayTime or on a mouse press once the timer is positive.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Field
{
	/// <summary>
	/// クエスト成功の演出.
	/// Finished turns true when the shown animation has run (DisplayTime seconds) or the screen is tapped.
	/// </summary>
	public class cPrefabControllerFieldUIQuestSuccess : aPrefabController
	{
		private const string	PrefabPath	= "UI/Field/UIQuestSuccess";
		private const float		DisplayTime	= 3.0f;

		private float	m_Time;
		private bool	m_Finished;

		public cPrefabControllerFieldUIQuestSuccess( aSceneController parentScene ) : base( parentScene )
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
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Show( float delay = 0.0f )
		{
			base.Show( delay );
			m_Time = -delay;
			m_Finished = false;
		}

		public override void Update()
		{
			if ( IsInitialize == false ) return;
			if ( !IsShow || m_Finished ) return;
			m_Time += Time.deltaTime;
			// Example: with delay 0, a press in the first updated frame counts, since that frame's
			// deltaTime already makes the timer positive.
			if ( m_Time >= DisplayTime || ( m_Time > 0.0f && Input.GetMouseButtonDown( 0 ) ) ) {
				m_Finished = true;
			}
		}

		public bool Finished { get { return m_Finished; } }
	}
}
