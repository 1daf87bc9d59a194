/*
 * A yes/no retreat confirmation dialog; its owner polls YesPress and NoPress after showing it.
 */
using UnityEngine;
using Samurai.App;
using Samurai.UI;
using Samurai.App.Field;

namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUIRetreat : aPrefabController 
	{
		public cPrefabControllerFieldUIRetreat (aSceneController parentScene) : base(parentScene)
		{
		}
				
		cMbUIControlButton m_YesButton;
		cMbUIControlButton m_NoButton;
		bool m_YesPress;
		public bool YesPress
		{
			get
			{
				return m_YesPress;
			}
		}
		bool m_NoPress;
		public bool NoPress
		{
			get
			{
				return m_NoPress;
			}
		}

		public override void Awake ()
		{
			cMbUIControlIndexer moi = Object.GetComponent<cMbUIControlIndexer>();
			m_YesButton = moi.getGameObject( "YesButton" ).GetComponent<cMbUIControlButton>();
			m_NoButton  = moi.getGameObject( "NoButton"  ).GetComponent<cMbUIControlButton>();
			
			ShowInit();
		}

		public override void Start ()
		{
			InitializeEnd();
		}
		
		public override void Update ()
		{
			// While uninitialized, without an object, or animating, both flags keep their last
			// values.
			if ( IsInitialize == false ) return;
			if ( Object == null ) return;
			if ( IsPlaying      ) return;
			
			// Both flags are recomputed every frame, so each is true only on frames where its
			// button reports Release; the back button also counts as No.
			m_YesPress = ( m_YesButton.State == eBtnState.Release );
			m_NoPress  = ( m_NoButton.State  == eBtnState.Release | BackButton  );
		}
	}
}
