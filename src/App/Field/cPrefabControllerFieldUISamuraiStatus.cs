/*
 * Shows the status popup for a samurai in a field deck and lets the player switch between deck
 * members or open command and skill details. create builds the inherited popup and sets panel
 * depths so that the popup sits above its filter and collider. execute pushes all deck units back,
 * opens the chosen samurai, then runs a per-frame loop until the popup is closed. openSamurai
 * sends the previous unit back, brings the new one to the front and refills the inherited display
 * for it. The loop reacts to flags set by the base class and by the deck units.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App;
using Samurai.App.Common;
using Samurai.UI;
using Samurai.App.Generic;
namespace Samurai.App.Field
{
	/// <summary>
	/// UI侍ステータス表示.
	/// </summary>
	public class cPrefabControllerFieldUISamuraiStatus : cPrefabControllerCommonUIItemInfoPopupSamurai
	{
		public cPrefabControllerFieldUISamuraiStatus( aSceneController parentScene ) : base( parentScene )
		{
		}
		/// <summary>
		/// Units that are not shown sit at 60 and the shown one at 200; the popup panel is at 100,
		/// with its filter at 80 and its collider at 59.
		/// </summary>
		const int m_depthBase = 100;
		const int m_depthFilter = 80;
		const int m_depthBack = 60;
		const int m_depthFront = 200;
		// コライダ.
		const int m_depthCollider = 59;
		cPrefabControllerFieldUIUnit m_CurrentUIUnit;
		
		public override IEnumerator create( bool is_home = false, bool is_quest = true, eLayer layer = eLayer.UI )
		{
			yield return cGameManager.StartCoroutine( base.create( is_home, is_quest, layer ) );

			Object.GetComponent<UIPanel>().depth = m_depthBase;
			foreach( Transform t in Object.transform )
			{
				if(t.name != "BackFilterSprite")continue;
				t.GetComponent<UIPanel>().depth = m_depthFilter;
			}
			foreach( Transform t in Object.transform )
			{
				if(t.name != "BackFilterCollider")continue;
				t.GetComponent<UIPanel>().depth = m_depthCollider;
			}
		}
		
		
		public IEnumerator execute( cPrefabControllerFieldUIDeck deck, int index )
		{
			bool loop           = true;
			// -1 means no detail popup is open; otherwise this holds the index whose detail is
			// showing.
			int currentcommand  = -1;
			
			while ( IsInitialize == false )
			{
				yield return null;
			}
			foreach( cPrefabControllerFieldUIUnit unit in deck.Unit )
			{
				if ( unit == null )
				{
					continue;
				}
				unit.setDepth( m_depthBack );
			}
			yield return cGameManager.StartCoroutine( openSamurai( deck, index ) );
			yield return cGameManager.StartCoroutine( loadAtlas() );
			// Set to -1 so that a leftover value does not open a detail popup on the first frame.
			m_OpenCommandDetail = currentcommand;
			
			Show( 0.0f );
			SoundManager.PlaySE( ePermanentlySE.se009_DialogOpen );
			yield return null;
			for ( int i = 0; i < m_CommandIcon.Length; i++ )
			{
				m_CommandIcon[i].Show( 0.0f );
			}
			while ( loop )
			{
				yield return null;

				// When the chosen index matches the one already open, the popup is hidden;
				// otherwise it is shown if needed and refilled for the new index.
				if ( m_OpenCommandDetail >= 0 )
				{
					if ( currentcommand == m_OpenCommandDetail )
					{
						m_UICommandSkillPopUp.Hide( 0.0f );
						CSTransform.SetSafeActive( m_PopUpCancelButton.gameObject, false );
						m_PopUpCancelButton.Reset();
						SoundManager.PlaySE( ePermanentlySE.se003_Cancel );
						currentcommand = -1;
					}
					else
					{
						if ( m_UICommandSkillPopUp.IsShow == false )
						{
							m_UICommandSkillPopUp.Show( 0.0f );
							CSTransform.SetSafeActive( m_PopUpCancelButton.gameObject, true );
							SoundManager.PlaySE( "se002" );
						}
						currentcommand = m_OpenCommandDetail;
						// m_sendMode chooses between skill details placed at the skill offset and
						// equipment details placed at the dialog offset.
						switch ( m_sendMode )
						{
							//	スキル情報表示時
							case SendPopupStatus.Skill:
								Vector2 skill_offset = new Vector2( DialogSkillOffset.x, DialogSkillOffset.y );
								m_UICommandSkillPopUp.setSkill( m_Samurai, m_OpenCommandDetail,skill_offset );	
								break;
							//	装備情報表示時
							case SendPopupStatus.Command:
								m_UICommandSkillPopUp.set( m_Samurai, m_OpenCommandDetail, DialogOffset,false );
								break;
						}
					}
				}
				else
				{
					// Close, popup-cancel or the back button first dismisses an open detail popup;
					// the loop ends only when none is open.
					if ( m_PressButton || m_PressPopUpCancel || BackButton )
					{
						if ( m_UICommandSkillPopUp.IsShow )
						{
							m_UICommandSkillPopUp.Hide( 0.0f );
							CSTransform.SetSafeActive( m_PopUpCancelButton.gameObject, false );
							m_PopUpCancelButton.Reset();
							SoundManager.PlaySE( ePermanentlySE.se003_Cancel );
							currentcommand = -1;
						}
						else
						{
							loop = false;
							break;
						}
						continue;
					}
					// Scans five deck slots, so deck.Unit must have at least five entries. Only
					// the first pressed or dragged unit is handled in a frame.
					for ( int i = 0; i < 5; ++i )
					{
						if ( deck.Unit[i] == null )
						{
							continue;
						}
						if ( deck.Unit[i].Press == true )
						{
							// The break only leaves the slot scan; the while loop then ends at its
							// next check.
							if ( deck.Unit[i] == m_CurrentUIUnit )
							{
								loop = false;
								// 現在表示中の侍を押したら閉じる.
								break;
							}
							// スキルポップアップを閉じる.
							if ( m_UICommandSkillPopUp.IsShow )
							{
								m_UICommandSkillPopUp.Hide( 0.0f );
								CSTransform.SetSafeActive( m_PopUpCancelButton.gameObject, false );
								m_PopUpCancelButton.Reset();
								SoundManager.PlaySE( ePermanentlySE.se003_Cancel );
								currentcommand = -1;
							}
							yield return cGameManager.StartCoroutine( openSamurai( deck, i ) );
							for ( int j = 0; j < m_CommandIcon.Length; j++ )
							{
								m_CommandIcon[j].Show( 0.0f );
							}
							break;
						}
						else
						{
							// Dragging over a different unit switches to it like a press; dragging
							// the unit already shown does nothing.
							if ( deck.Unit[i].Drag && ( deck.Unit[i] != m_CurrentUIUnit ) )
							{
								// スキルポップアップを閉じる.
								if ( m_UICommandSkillPopUp.IsShow )
								{
									m_UICommandSkillPopUp.Hide( 0.0f );
									CSTransform.SetSafeActive( m_PopUpCancelButton.gameObject, false );
									m_PopUpCancelButton.Reset();
									SoundManager.PlaySE( ePermanentlySE.se003_Cancel );
									currentcommand = -1;
								}
								yield return cGameManager.StartCoroutine( openSamurai( deck, i ) );
								for ( int j = 0; j < m_CommandIcon.Length; j++ )
								{
									m_CommandIcon[j].Show( 0.0f );
								}
								break;
							}
						}
					}
				}
			}
			
			Hide( 0.0f );
			SoundManager.PlaySE( ePermanentlySE.se003_Cancel );
			while ( IsPlaying )
			{
				yield return null;
			}
			// After closing, the last shown unit returns to the back depth like the others.
			m_CurrentUIUnit.setDepth( m_depthBack );
			GenericUI.ClearDebugTextCallback();
		}
        /// <summary>
        /// 侍画面を開く.
        /// </summary>
        public IEnumerator openSamurai( cPrefabControllerFieldUIDeck deck, int index )
		{
			// Releases the previous samurai's weapon thumbnail atlas, if one is held, before the
			// display is refilled.
			if ( m_WeaponThumb.Weapon != null )
			{
				yield return cGameManager.StartCoroutine( m_WeaponThumb.releaseAtlas() );
			}
			if ( m_CurrentUIUnit != null )
			{
				m_CurrentUIUnit.setDepth( m_depthBack );
			}
			m_CurrentUIUnit = deck.Unit[index];
			m_CurrentUIUnit.setDepth( m_depthFront );
			m_Samurai = m_CurrentUIUnit.Samurai;
			// Passes three values to the inherited updateParam: whether this is slot 0, whether
			// the samurai is not a guest, and its Friend flag.
			updateParam( index == 0, m_Samurai.Guest ? false : true, m_Samurai.Friend );
			yield return cGameManager.StartCoroutine( loadAtlas() );
			// The debug text callback is replaced, not stacked, and execute clears it when the
			// popup closes.
			GenericUI.ClearDebugTextCallback();
			GenericUI.SetDebugTextCallback( DebugCallback );
		}
	}
}
