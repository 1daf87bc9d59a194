/*
 * Plays a kunoichi's skill cut-in: a name label, a frame tinted with the kunoichi's color, the
 * kunoichi's thumbnail, and an optional skill icon. Show starts the prefab's animation and tween,
 * resets a timer and plays a sound. Update hides the cut-in once two seconds have passed after the
 * show animation finishes. The thumbnail atlas is requested from the kunoichi each frame until it
 * is available, and OnDestroy releases it only if it was obtained.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai.UI;
using System;
using Samurai.App.Field;

namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUISkillCutIn : aPrefabController 
	{
        const float	 PlayTime = 2.0f;
        float            m_PlayTime;
        UILabel		     m_Name;
		UISprite		 m_Figure;
		UISprite		 m_Frame;

		GameObject       m_FigureObject;

        cKunoichi m_Kunoichi;
		bool	 m_NowLoading;
		UIAtlas	m_Atlas;
		GameObject m_IconParent;
		public cPrefabControllerFieldUISkillCutIn( aSceneController parentScene,cKunoichi kunoichi) : base ( parentScene )
		{
			m_Kunoichi = kunoichi;
			m_NowLoading     = true;
		}

		public override void Awake()
		{
			cMbUIControlIndexer mm      = Object.GetComponent<cMbUIControlIndexer>();
			m_Name           = mm.getGameObject( "Name" ).GetComponent<UILabel>();
			m_FigureObject   = mm.getGameObject( "Figure" );
			m_Figure         = m_FigureObject.GetComponent<UISprite>();
			m_Frame          = mm.getGameObject( "Frame" ).GetComponent<UISprite>();
			CSTransform.SetSafeActive( m_FigureObject, false );

			m_IconParent     = mm.getGameObject("IconParent");

			// The tween and collider stay disabled; Show turns the tween on only long enough to
			// start it.
			Object.GetComponent<UIPlayTween>().enabled = false;
			Object.GetComponent<BoxCollider>().enabled = false;
			m_Frame.color = m_Kunoichi.Data.Color1;
			
			ShowInit();
		}	
		public override void Start()
		{
			InitializeEnd();
		}
		public override void Update()
		{
			if ( IsInitialize == false ) return;
			if ( IsPlaying      == true  ) return;
			if ( IsShow == true )
			{
                // The timer advances only while the cut-in is shown and not animating, so the two
                // seconds start once the show animation ends.
                m_PlayTime += Time.deltaTime;
				if ( m_PlayTime >= PlayTime )
				{
					Hide();
				}
			}
			// The atlas is requested every frame until getThumbAtlas returns one; the figure stays
			// hidden until then.
			if ( m_Kunoichi      != null 
			 && m_Atlas == null 
			 && m_NowLoading == true)
			{
				m_Atlas = m_Kunoichi.getThumbAtlas();
				if ( m_Atlas != null)
				{
					m_Figure.atlas      = m_Atlas;
					m_Figure.spriteName = "thumbnail";
					CSTransform.SetSafeActive( m_FigureObject, true );
					m_NowLoading = false;
				}
			}
		}
		public void SetSkillIcon( cPrefabControllerCommonUISkillIcon icon )
		{
			icon.setRootObject(m_IconParent,false);
			icon.Object.transform.localPosition = Vector3.zero;
			AddChildPrefabController(icon);
		}
		
		public override void Show( float delay = 0.0f )
		{
			Animation anim                             = Object.GetComponent<Animation>();
			anim.Play();
			UIPlayTween ptween                         = Object.GetComponent<UIPlayTween>();
			ptween.enabled                             = true;
			ptween.Play(true);
			ptween.enabled                             = false;
			base.Show(delay);
			m_PlayTime  = 0f;
			SoundManager.PlaySE( ePermanentlySE.se005_SkillCutIn );
		}
		public override void OnDestroy()
		{
			if(m_NowLoading == true)
			{
				// Logs a warning when the thumbnail never arrived before destruction.
				Debug.LogWarning( eTTY.Field, "Loading thumbnail or no thumbnail :" +  m_Kunoichi.ID );
			}
			if ( m_Atlas != null && m_Kunoichi != null )
			{
				m_Kunoichi.releaseThumbAtlas();
				m_Atlas = null;
			}
		}
		public void setName( string name )
		{
			m_Name.text = name;
		}
	}
}
