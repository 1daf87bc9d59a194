/*
 * Drives one portrait slot in the battle turn-order strip, which shows a samurai, an enemy or a
 * kunoichi with HP and MP gauges, an element icon, status icons and a role badge. Awake caches
 * child widgets through the control indexer, and Start hides all status slots. One of SetSamurai,
 * SetEnemy or SetKunoichi then binds a unit, and the later refresh calls read HP and MP back from
 * that bound unit. SetHP and SetMP only set target ratios, and Update eases the gauges toward them
 * each frame while also moving the slot. Update also redraws status icons whenever the state
 * holder reports a change.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Samurai.UI;
using Samurai.App;
using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App.Battle
{
	public class cPrefabControllerBattleUIOrderItem : aPrefabController
	{
		/// <summary>
		/// The names of these values are the child keys that attachBattleStatusIcon looks up, so
		/// index 0 maps to "Positive" and index 1 to "Negative".
		/// </summary>
		enum eStatusKind
		{
			Positive,
			Negative,
			MAX
		}

		private const int StateMax = 12;

		/// <summary>
		/// Used as the kunoichi HP until SetKunoichi or the Kunoichi_HP setter replaces it, and
		/// read by UpdateKunoichi.
		/// </summary>
		private int m_Kunoichi_HP=1250;
		private int m_Kunoichi_HPMax=1250;
		
		bool m_empty;
		public bool empty
		{
			get{ return m_empty; }
			set{m_empty = value;}
		}

		private int		m_Order		= -1;
		/// <summary>
		/// Progress of the current slide, from 0 to 1. A value of 1 means no move is running.
		/// </summary>
		private float	m_Lerp 		= 1.0f;
		private const int TWEEN_GROUP_EXIT_DEAD		= 200;
		private const int TWEEN_GROUP_PARTICIPATE_RESERVE = 201;
		private const int TWEEN_GROUP_SHOW = 100;
		
		private cMbUIParallelogramSprite	m_GaugeSprite;
		private cMbUIParallelogramSprite	m_GaugeSpriteRed;
		private cMbUIParallelogramSprite	m_MPGaugeSprite;
		private cMbUIParallelogramSprite	m_MPGaugeSpriteRed;
		
		private GameObject[] m_State           	= new GameObject[StateMax];
		private UISprite[] 	 m_StateSprite     	= new UISprite[StateMax];
		
		private cSamurai		m_Samurai		= null;
		private cEnemy			m_Enemy			= null;
		private cKunoichi		m_Kunoichi		= null;
		
		private UILabel			m_HpLabel		= null;
		private UISprite		m_SamuraiFigure	= null;
		private UISprite		m_Element		= null;
		private UISprite 		m_BackGround	= null;
		private GameObject		m_ForeGroundRoot= null;
		private GameObject		m_StatusRoot	= null;
		private UISprite 		m_Down			= null;
		private UISprite 		m_FaceMaskMulti	= null;
		private UISprite 		m_Role			= null;
		
		private Vector3			m_OldPosition		= default(Vector3);
		private Vector3			m_TargetPosition	= default(Vector3);
		private bool			m_Shade				= false;
		private bool			m_Dead				= false;
		private bool			m_Detail			= false;
		private bool 			m_IsMulti			= false;
		
		/// <summary>
		/// Starts at -1 so the first SetHP call writes the label text for any real HP value.
		/// </summary>
		private int				m_HP	= -1;
		/// <summary>
		/// Starts at -1 so the first SetHP or SetMP call always sees a changed ratio and takes the
		/// update path.
		/// </summary>
		private float 			m_HPRatio = -1;
		private float 			m_MPRatio = -1;
		
		private cStateHolder	m_StateHolder;

		private cMbUIControlIndexer m_indexer;
		
		/// <summary>
		/// Displayed gauge ratios that trail m_HPRatio and m_MPRatio. AnimateGauge moves them
		/// toward those targets at GaugeSpeed per second.
		/// </summary>
		private float	m_HPAnimRatio;
		private float	m_MPAnimRatio;
		
		private const float GaugeSpeed = 0.3f;

		private UIPlayTween		m_playTween = null;

		cMbUIControlButtonDrag m_Button;
		bool m_buttonPress	= false;
		GameObject m_cursorObj;

		/// <summary>
		/// Two slots, filled by attachBattleStatusIcon. A slot stays null until an icon object with
		/// a matching child is attached.
		/// </summary>
		private cMbBlinkStatusIconList[] m_StatusBlink = new cMbBlinkStatusIconList[2];
		
		public bool Detail
		{
			get { return m_Detail; }
		}
		
		/// <summary>
		/// The setter only acts on detail items. The getter reads m_Down directly, so a unit must
		/// be bound before it is used.
		/// </summary>
		public bool Down
		{
			get
			{
				return m_Down.gameObject.activeSelf;
			}
			set
			{
				if( Detail && m_Down != null )
				{
					m_Down.gameObject.SetSafeActive( value );
				}
			}
		}
		
		public int Kunoichi_HP
		{
			set{ m_Kunoichi_HP = value; }
		}
		
		public bool Press
		{
			get{ return m_buttonPress; }
		}

		public bool Drag
		{
			// Reports false when no drag button was found in Awake.
			get{ return m_Button != null ? m_Button.DragIn : false; }
		}

		public eBtnInputMode ButtonInputMode
		{
			get{ return m_Button.Mode;}
			set{ m_Button.Mode = value;}
		}
		
		public cPrefabControllerBattleUIOrderItem( aSceneController parentScene, bool is_multi, bool detail = false )
		: base( parentScene )
		{
			m_StateHolder = new cStateHolder();
			this.empty = true;
			// With m_HPRatio still at -1, AnimateGaugeHP would count this value down. The red
			// gauge is null until a unit is bound, so nothing draws, and the Set methods overwrite
			// this value anyway.
			m_HPAnimRatio = 1.0f;
			m_Detail = detail;
			m_IsMulti = is_multi;
		}
		
		public override void OnDestroy()
		{
			// Clears whichever face sprite is current. SetKunoichi swaps m_SamuraiFigure to the
			// "Kunoichi/Face" sprite, so in that case the kunoichi atlas is the one released.
			if( m_SamuraiFigure.atlas != null )
			{
				m_SamuraiFigure.atlas = null;
			}
		}

		public override void Awake()
		{
			m_indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			m_SamuraiFigure = m_indexer.getGameObject("Samurai/Face").GetComponent<UISprite>();
			m_Button = m_indexer.getGameObject("SamuraiStatusDetail").GetComponent<cMbUIControlButtonDrag>();
			m_cursorObj = m_indexer.getGameObject("Cursor");

			m_FaceMaskMulti = m_indexer.getComponent<UISprite>("FaceMaskMulti");
			m_Role = m_indexer.getComponent<UISprite>("Role");
			m_ForeGroundRoot = m_indexer.getGameObject("Samurai/FG");
			m_StatusRoot = null;
			
			// For a non-multi item, the Samurai/BGMulti object is destroyed together with its
			// children.
			if (m_IsMulti == false)
			{
				this.DisableBgMulti();
			}
			

			m_playTween = this.Object.GetComponent<UIPlayTween>();
			
			this.ShowInit();
		}

		public override void Start()
		{
			GameObject go = m_indexer.getGameObject( "Samurai/States" );

			// The child names run from "State1" to "State12", while the arrays use indices 0 to
			// 11.
			for( int i = 1; i <= StateMax; i++ )
			{
				GameObject state = go.transform.Find( "State" + i ).gameObject;
				state.SetSafeActive( false );
			}
			
			this.Hide(0.0f);

			InitializeEnd();
		}
		
		public override void Update()
		{
			// Does nothing until the base class reports initialization. Start ends with
			// InitializeEnd.
			if( !this.IsInitialize )
			{
				return;
			}

			this.AnimateGauge();

			if( m_Button != null )
			{
				// Press is true only while the button reports Release, so it is re-read every
				// frame.
				m_buttonPress = ( m_Button.State == eBtnState.Release );
			}
			
			// Gauge animation and press tracking run while a tween plays. Everything below this
			// line waits until the tween has stopped.
			if( this.IsPlaying ){ return; }
			
			// Forces the multi face mask to be fully transparent whenever it becomes visible.
			if( m_FaceMaskMulti.color.a > 0.0f )
			{
				var color = m_FaceMaskMulti.color;
				color.a = 0.0f;
				m_FaceMaskMulti.color = color;
			}
			
			if( this.Object.activeInHierarchy )
			{
				this.UpdateMove();
			}
				
			m_StateHolder.Update();

			// Icon slots are rewritten only when the holder flags a change. A null sprite name
			// from GetSprite2 hides that slot.
			if( m_StateHolder.CheckUpdate() )
			{
				for( int i = 0; i < StateMax; i++ )
				{
					string name = m_StateHolder.GetSprite2(i);
					if( name != null )
					{
						m_StateSprite[i].spriteName = name;
						m_State[i].SetSafeActive( true );
					}
					else
					{
						m_State[i].SetSafeActive( false );
					}
				}
			}

			if( m_StatusRoot != null )
			{
				// The attached status icon object shows on compact items and hides on detail
				// items.
				m_StatusRoot.SetSafeActive( ! m_Detail );
			}
		}
		
		/// <summary>
		/// Binds a samurai. It shows the friendly background and the MP gauge, then syncs the
		/// gauges with no animation. Status blink lists attached before this call are given the
		/// samurai now.
		/// </summary>
		public void SetSamurai( cSamurai samurai )
		{
			this.empty = false;

			m_Samurai = samurai;
			
			foreach( cMbBlinkStatusIconList list in m_StatusBlink )
			{
				if( list == null ) continue;

				list.Samurai = samurai;
			}
			m_indexer.getGameObject( "Samurai" ).SetSafeActive( true );
			
			m_GaugeSprite		= m_indexer.getComponent<cMbUIParallelogramSprite>( "Samurai/HP/Gauge" );
			m_GaugeSpriteRed	= m_indexer.getComponent<cMbUIParallelogramSprite>( "Samurai/HP/GaugeRed" );
			m_MPGaugeSprite		= m_indexer.getComponent<cMbUIParallelogramSprite>( "Gauge_MP" );
			m_MPGaugeSpriteRed	= m_indexer.getComponent<cMbUIParallelogramSprite>( "GaugeRed_MP" );

			m_Element			= m_indexer.getComponent<UISprite>( "SamuraiElement" );
			m_HpLabel			= m_indexer.getComponent<UILabel>( "SamuraiHpLabel" );

			m_BackGround		= m_indexer.getComponent<UISprite>( "Samurai/BG" );
			m_BackGround.gameObject.SetSafeActive( true );
			
			{
				GameObject go = m_indexer.getGameObject( "Samurai/BG_Enemy" );
				if( go != null )
				{
					go.SetSafeActive( false );
				}

				go = m_indexer.getGameObject( "Samurai/BGMulti" );
				if( go != null )
				{
					go.SetSafeActive( false );
				}
			}
			
			m_Down = m_indexer.getComponent<UISprite>( "SamuraiDown" );

			m_indexer.getGameObject( "MPGaugeRoot" ).SetSafeActive( true );

			this.SetElement( samurai.Element );

			// UpdateSamurai also fills m_State and m_StateSprite, which Update needs before it can
			// draw icons.
			this.UpdateSamurai( no_anim:true );
			
			// Both bars and the animation ratios are set explicitly here. With no_anim, SetHP
			// leaves the main bar untouched when the ratio rises, for example from -1 to 0.8, so
			// without these lines it would keep its old length.
			m_GaugeSprite.power  = m_HPRatio;
			m_GaugeSpriteRed.power = m_HPRatio;
			m_HPAnimRatio = m_HPRatio;
			
			m_MPGaugeSprite.power = m_MPRatio;
			m_MPGaugeSpriteRed.power = m_MPRatio;
			m_MPAnimRatio = m_MPRatio;

			DisableBgMulti();
			
			m_SamuraiFigure.atlas = m_Samurai.getThumbAtlas();
			m_SamuraiFigure.spriteName = "thumbnail";
		}
		
		/// <summary>
		/// Refreshes HP and MP from the bound samurai or enemy, hides the down marker and
		/// re-resolves the twelve status slot objects.
		/// </summary>
		public void UpdateSamurai( bool no_anim = false, bool force = false )
		{
			this.UpdateHPMP( no_anim, force );
			
			m_Down.gameObject.SetSafeActive( false );
			
			GameObject go = m_indexer.getGameObject( "Samurai/States" );
			for( int i = 1; i <= StateMax; i++ )
			{
				var index = i-1; 
				m_State[index] = go.transform.Find( "State" + i ).gameObject;
				m_StateSprite[index] = m_State[index].GetComponent<UISprite>();
			}
			
		}

		public void AddState( eBattleStatusIcon icon )
		{
			m_StateHolder.Add( icon );
		}
		
		public void RemoveState( eBattleStatusIcon icon )
		{
			m_StateHolder.Remove( icon );
		}
		
		public void ClearState()
		{
			m_StateHolder.Clear();
		}
		
		/// <summary>
		/// Binds an enemy. It uses the enemy background and the short enemy HP sprite, and hides
		/// the MP gauge. Passing a null enemy leaves the slot marked empty with no face atlas.
		/// </summary>
		public void SetEnemy( cEnemy enemy, int index )
		{
			this.empty = false;

			m_Enemy = enemy;
			
			m_indexer.getGameObject( "Samurai" ).SetSafeActive( true );
			
			m_GaugeSprite		= m_indexer.getComponent<cMbUIParallelogramSprite>( "Samurai/HP/Gauge" );
			m_GaugeSpriteRed	= m_indexer.getComponent<cMbUIParallelogramSprite>( "Samurai/HP/GaugeRed" );
			
			m_Element    = m_indexer.getComponent<UISprite>( "SamuraiElement" );
			m_HpLabel    = m_indexer.getComponent<UILabel>( "SamuraiHpLabel" );

			m_BackGround		= m_indexer.getComponent<UISprite>( "Samurai/BG_Enemy" );
			m_BackGround.gameObject.SetSafeActive( true );

			{
				GameObject go = m_indexer.getGameObject( "Samurai/BG" );
				if( go != null )
				{
					go.SetSafeActive( false );
				}

				go = m_indexer.getGameObject( "Samurai/BGMulti" );
				if( go != null )
				{
					go.SetSafeActive( false );
				}
			}
			
			m_Down = m_indexer.getComponent<UISprite>( "SamuraiDown" );
			
			m_Down.gameObject.SetSafeActive( false );

			m_indexer.getGameObject( "MPGaugeRoot" ).SetSafeActive( false );
			
			m_GaugeSprite.spriteName = "ga_hp_e_short";
			
			GameObject go2 = m_indexer.getGameObject( "Samurai/States" );
			for( int i = 1; i <= StateMax; i++ )
			{
				var stateIndex = i-1; 
				m_State[stateIndex] = go2.transform.Find( "State" + i ).gameObject;
				m_StateSprite[stateIndex] = m_State[stateIndex].GetComponent<UISprite>();
			}
			
			if( enemy != null )
			{ 
				// Both flags are false, so the bar then eases from the previous ratio. The next
				// two lines snap the main bar and the animation ratio so it starts at the enemy's
				// current HP.
				SetHP( enemy.HP, enemy.HPMax, false, false );
				m_GaugeSprite.power = m_HPRatio;
				m_HPAnimRatio = m_HPRatio;
			}
			else
			{
				this.empty = true;
			}
			
			DisableBgMulti();
			
			if( enemy != null )
			{
				m_SamuraiFigure.atlas = enemy.getThumbAtlas();
				m_SamuraiFigure.spriteName = "thumbnail";
			}
			else
			{
				m_SamuraiFigure.atlas = null;
			}
		}

		/// <summary>
		/// Binds a kunoichi. HP comes from the hp and hpmax arguments rather than from the kunoichi
		/// object. The status list is passed to any attached blink lists.
		/// </summary>
		public void SetKunoichi( cKunoichi kunoichi, int hp, int hpmax, ArrayList status )
		{
			this.empty = false;

			m_Kunoichi = kunoichi;
			
			foreach( cMbBlinkStatusIconList list in m_StatusBlink )
			{
				if( list == null ) continue;

				list.Kunoichi = kunoichi;
				list.KunoichiStatus = status;
			}

			m_Kunoichi_HP = hp;
			m_Kunoichi_HPMax = hpmax;

			GameObject go = m_indexer.getGameObject( "Samurai" );
			go.SetSafeActive( true );
			
			m_GaugeSprite		= m_indexer.getComponent<cMbUIParallelogramSprite>( "Samurai/HP/Gauge" );
			m_GaugeSpriteRed	= m_indexer.getComponent<cMbUIParallelogramSprite>( "Samurai/HP/GaugeRed" );
			
			m_Element = m_indexer.getComponent<UISprite>( "SamuraiElement" );
			m_indexer.getGameObject( "Samurai/BG" ).SetSafeActive( false );
			
			m_BackGround		= m_indexer.getComponent<UISprite>( "Samurai/BGMulti" );
			m_BackGround.gameObject.SetSafeActive( true );

			{
				GameObject go2 = m_indexer.getGameObject( "Samurai/BG_Enemy" );
				if( go2 != null )
				{
					go2.SetSafeActive( false );
				}

				go2 = m_indexer.getGameObject( "Samurai/BG" );
				if( go2 != null )
				{
					go2.SetSafeActive( false );
				}
			}
			
			m_HpLabel = m_indexer.getComponent<UILabel>( "SamuraiHpLabel" );
			// Swaps the face widget to the kunoichi one, and later atlas changes and OnDestroy act
			// on it.
			m_SamuraiFigure = m_indexer.getComponent<UISprite>( "Kunoichi/Face" );
			m_Down = m_indexer.getComponent<UISprite>( "SamuraiDown" );
			
			m_indexer.getGameObject( "MPGaugeRoot" ).SetSafeActive( false );
			
			// Offsets the unit root 16 units to the right of its local origin for the kunoichi
			// layout.
			go.transform.localPosition = new Vector3( 16, 0f, 0f );
			
			this.SetElement( kunoichi.Element );
			this.UpdateKunoichi();
			
			m_GaugeSprite.power  = m_HPRatio;
			m_GaugeSpriteRed.power = m_HPRatio;
			
			m_SamuraiFigure.atlas = m_Kunoichi.getThumbAtlas();
			m_SamuraiFigure.spriteName = "thumbnail";
			
		}

		/// <summary>
		/// Re-applies the stored kunoichi HP, so a caller sets Kunoichi_HP first and then calls
		/// this to refresh.
		/// </summary>
		public void UpdateKunoichi()
		{
			this.SetHP( m_Kunoichi_HP, m_Kunoichi_HPMax, false, false );
			
			m_Down.gameObject.SetSafeActive( false );
			
			GameObject go = m_indexer.getGameObject( "Samurai/States" );
			for( int i = 1; i <= StateMax; i++ )
			{
				var index = i-1; 
				m_State[index] = go.transform.Find( "State" + i ).gameObject;
				m_StateSprite[index] = m_State[index].GetComponent<UISprite>();
			}
			
		}
		
		/// <summary>
		/// An HP rise sets the red bar straight to the target and lets AnimateGaugeHP grow the main
		/// bar. An HP fall sets the main bar at once and lets the red bar shrink behind it. For
		/// example, going from 0.8 to 600/1200 = 0.5, the main bar jumps to 0.5 and the red bar
		/// takes one second to follow at 0.3 per second.
		/// </summary>
		public void SetHP( int hp, int hpmax, bool no_anim = false, bool force = false )
		{
			if( hp != m_HP )
			{
				m_HpLabel.text = string.Format( Text.Get( "BattleUIOrderItemHPFormat" ), hp );
				m_HP = hp;
			}
			
			// Uses float division. An hpmax of zero gives Infinity, or NaN for 0/0, and a NaN
			// ratio never equals the stored one, so the early return below cannot trigger.
			float ratio = ( float ) hp / ( float ) hpmax;
			
			if( m_HPRatio == ratio && !force )
			{
				return;
			}

			if( m_HPRatio < ratio )
			{
				if( m_GaugeSpriteRed != null )
				{
					m_GaugeSpriteRed.spriteName = "ga_g_up";
					m_GaugeSpriteRed.power = ratio;
				}
			}
			else
			{
				if( m_GaugeSpriteRed != null )
				{
					m_GaugeSpriteRed.spriteName = "ga_g_down";
				}
				
				m_GaugeSprite.power = ratio;
			}
			
			m_HPRatio = ratio;
			// Makes the animation ratio equal to the target so AnimateGaugeHP does nothing. The
			// bar lengths are not updated here.
			if( no_anim )
			{
				m_HPAnimRatio = m_HPRatio;
			}
		}
		
		/// <summary>
		/// Works the same way as SetHP for the MP gauge pair, without a text label.
		/// </summary>
		public void SetMP( int mp, int mpmax, bool no_anim = false, bool force = false )
		{
			float ratio = ( float ) mp / ( float ) mpmax;
			
			if( m_MPRatio == ratio && !force )
			{
				return;
			}
			
			if( m_MPRatio < ratio )
			{
				if( m_MPGaugeSpriteRed != null )
				{
					m_MPGaugeSpriteRed.spriteName = "ga_g_up";
					m_MPGaugeSpriteRed.power = ratio;
				}
			}
			else
			{
				if( m_MPGaugeSpriteRed != null )
				{
					m_MPGaugeSpriteRed.spriteName = "ga_g_down";
				}

				m_MPGaugeSprite.power = ratio;
			}
	
			m_MPRatio = ratio;
			if( no_anim )
			{
				m_MPAnimRatio = m_MPRatio;
			}
		}

		public void SetElement( eElement elm )
		{
			m_Element.spriteName = Utility.getElementIconName(elm);
		}

		public void UpdateHPMP( bool no_anim = false, bool force = false )
		{
			// A samurai takes priority over an enemy. The enemy path ignores no_anim and force,
			// and a kunoichi is not refreshed here at all.
			if( m_Samurai != null )
			{
				this.SetHP( m_Samurai.HP, m_Samurai.HPMax, no_anim, force );
				this.SetMP( m_Samurai.MP, m_Samurai.MPMax, no_anim, force );
				
				if( m_Samurai.IsDead )
				{
					// A dead unit is never shown shaded, so the figure gets the plain dead tint.
					this.Dead = true;
					this.Shade = false;
				}
				else
				{
					this.Dead = false;
				}
			}
			else if( m_Enemy != null )
			{
				this.SetHP( m_Enemy.HP, m_Enemy.HPMax, false, false );
				
				if( m_Enemy.IsDead )
				{
					this.Dead = true;
					this.Shade = false;
				}
				else
				{
					this.Dead = false;
				}
			}
		}

		public void UpdateMP()
		{
			if( m_Samurai != null )
			{
				this.SetMP( m_Samurai.MP, m_Samurai.MPMax );
			}
		}
		
		public cSamurai Samurai
		{
			get{ return m_Samurai; }
		}
		
		public cEnemy Enemy
		{
			get{ return m_Enemy; }
		}
		
		public int Order
		{
			get{ return m_Order; }
			set{ m_Order = value; }
		}

		/// <summary>
		/// Index 0 always gets the leader badge. Otherwise a friend gets the guest badge when Guest
		/// is set and the friend badge when it is not. Any other unit, or a null samurai, hides the
		/// badge.
		/// </summary>
		public void SetRole( int index, cSamurai samurai )
		{
			string sprite = null;

			if( samurai != null )
			{
				if( index == 0 )
				{
					sprite = "ic_leader";
				}
				else if (samurai.Friend)
				{
					if (samurai.Guest)
					{
						sprite = "ic_guest";
					}
					else
					{
						sprite = "ic_friend";
					}
				}
			}
			
			if( sprite != null )
			{
				m_Role.gameObject.SetSafeActive( true );
				m_Role.spriteName = sprite;
			}
			else
			{
				m_Role.gameObject.SetSafeActive( false );
			}

		}
		
		public void SetPosition( Vector3 pos )
		{
			if( Object == null ){ return; }
			Object.transform.localPosition = pos;
			m_Lerp = 1.0f;
		}
		
		/// <summary>
		/// Starts a slide from the current local position. UpdateMove carries it out while the
		/// object is active and no tween is playing.
		/// </summary>
		public void Move( Vector3 pos )
		{
			m_OldPosition = Object.transform.localPosition;
			m_TargetPosition = pos;
			m_Lerp = 0.0f;
		}

		public void MoveImmediate( Vector3 pos )
		{
			m_OldPosition = Object.transform.localPosition;
			m_TargetPosition = pos;
			Object.transform.localPosition = m_TargetPosition;
			m_Lerp = 1.0f;
		}
		
		private void UpdateMove()
		{
			if( m_Lerp < 1.0f )
			{
				// Adds 0.1 times Time.deltaFrame per update and clamps at 1. At a deltaFrame of 1
				// per call, the slide finishes after ten calls.
				m_Lerp += 0.1f * Time.deltaFrame;
				
				if( m_Lerp > 1.0f )
				{
					m_Lerp = 1.0f;
				}
				
				Object.transform.localPosition = Vector3.Lerp( m_OldPosition, m_TargetPosition, m_Lerp );
			}
		}

		UnityEngine.Color calcFigureColor()
		{
			// Dead figures use a dark red of 76/255, about 0.298, and shading halves every
			// channel. A dead, shaded figure becomes about (0.149, 0, 0).
			var DeadColor = new UnityEngine.Color( (76/255.0f), 0f, 0f );

			var color   =  ( ( !Dead )?( UnityEngine.Color.white ):DeadColor ) * ( ( !Shade )? 1: 0.5f );
			// Alpha is reset because multiplying a Color by 0.5 also halves its alpha.
			color.a = 1;

			return color;
		}

		public bool Shade
		{
			get
			{
				return m_Shade;
			}
			
			set
			{
				m_Shade = value;
				// Shade and Dead both recompute the figure colour from the two flags, so the order
				// in which they are set does not matter.
				m_SamuraiFigure.color = calcFigureColor();
			}
		}
		
		public bool Dead
		{
			get
			{
				return m_Dead;
			}
			
			set
			{
				m_Dead = value;
				m_SamuraiFigure.color = calcFigureColor();
			}
		}
		
		public void AnimateGauge()
		{
			AnimateGaugeHP();
			AnimateGaugeMP();
		}
		
		/// <summary>
		/// Moves the displayed ratio toward the target by GaugeSpeed × deltaTime and clamps it so
		/// it does not overshoot. A rise grows the main bar, while a fall shrinks the red bar,
		/// matching what SetHP left in place.
		/// </summary>
		public void AnimateGaugeHP()
		{
			if( m_HPRatio > m_HPAnimRatio )
			{
				m_HPAnimRatio += GaugeSpeed * Time.deltaTime;
				
				if( m_HPRatio < m_HPAnimRatio )
				{
					m_HPAnimRatio = m_HPRatio;
				}
				
				if( m_GaugeSprite != null )
				{
					m_GaugeSprite.power = m_HPAnimRatio;
				}
			}
			else if( m_HPRatio < m_HPAnimRatio )
			{
				m_HPAnimRatio -= GaugeSpeed * Time.deltaTime;
				
				if( m_HPRatio > m_HPAnimRatio )
				{
					m_HPAnimRatio = m_HPRatio;
				}
				
				if( m_GaugeSpriteRed != null )
				{
					m_GaugeSpriteRed.power = m_HPAnimRatio;
				}
			}
		}

		/// <summary>
		/// Does for the MP bars what AnimateGaugeHP does for the HP bars.
		/// </summary>
		public void AnimateGaugeMP()
		{
			if( m_MPRatio > m_MPAnimRatio )
			{
				m_MPAnimRatio += GaugeSpeed * Time.deltaTime;
				
				if( m_MPRatio < m_MPAnimRatio )
				{
					m_MPAnimRatio = m_MPRatio;
				}
				
				if( m_MPGaugeSprite != null )
				{
					m_MPGaugeSprite.power = m_MPAnimRatio;
				}
			}
			else if( m_MPRatio < m_MPAnimRatio )
			{
				m_MPAnimRatio -= GaugeSpeed * Time.deltaTime;
				
				if( m_MPRatio > m_MPAnimRatio )
				{
					m_MPAnimRatio = m_MPRatio;
				}
				
				if( m_MPGaugeSpriteRed != null )
				{
					m_MPGaugeSpriteRed.power = m_MPAnimRatio;
				}
			}
		}
		
		public void UpdateParam( bool no_anim = false, bool force = false )
		{
			this.UpdateSamurai( no_anim, force );
			this.DisplayBattleStatus();
		}
		
		/// <summary>
		/// The UpdateMP call is repeated inside UpdateHPMP, and that also refreshes HP and the dead
		/// tint.
		/// </summary>
		public void updateChakra()
		{
			UpdateMP();
			UpdateHPMP( false, false );
		}
		
		public void updateChakraKunoichi()
		{
		}
		
		public void hideChakra()
		{
		}
		
		public void showChakraMulti()
		{
		}
		
		/// <summary>
		/// Rebuilds the icon set from scratch for the samurai only. It skips statuses with a
		/// negative ActiveTurn, statuses with no parameter data and statuses whose icon is None.
		/// </summary>
		public void DisplayBattleStatus()
		{
			this.ClearState();
			if( m_Samurai == null )
			{
				return;
			}
			
			foreach( cBattleStatus status in m_Samurai.BattleStatus )
			{
				if( status.ActiveTurn < 0 ){ continue; }
				
				cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;
				cBattleStatusData data = paramManager.getBattleStatusData( status.ID );
				
				if( data == null )
				{
					continue;
				}
				
				eBattleStatusIcon icon = data.Icon;
				
				if( icon == eBattleStatusIcon.None ){ continue; }
				
				this.AddState( icon );
			}
		}

		public int depth
		{
			// Needs a UIPanel on the root object. Both this getter and setDepth read that same
			// component.
			get { return Object.GetComponent<UIPanel>().depth; }
		}

		public void setDepth( int depth )
		{
			Object.GetComponent<UIPanel>().depth = depth;
		}

		public void setKunoichiName( string name )
		{
			UILabel label = m_indexer.getComponent<UILabel>( "SamuraiName" );
			label.text = name;
			label.gameObject.SetSafeActive( true );
		}

		public void SetKunoichiStatus( ArrayList status )
		{
			foreach( cMbBlinkStatusIconList list in m_StatusBlink )
			{
				if( list == null ) continue;
				list.KunoichiStatus = status;
			}
		}

		public void SetCursor( bool enable )
		{
			m_cursorObj.SetSafeActive( enable );
		}

		void disableObjChild( string objName )
		{
			GameObject objParent = m_indexer.getGameObject( objName );

			if( objParent == null ){ return; }

			// Passing true includes inactive children. The result also contains the parent's own
			// Transform, so the named object is destroyed along with its whole subtree.
			Transform[] objChildList = objParent.GetComponentsInChildren<Transform>( true );
			foreach( Transform objChild in objChildList )
			{
				UnityEngine.Object.Destroy( objChild.gameObject );
			}
		}

		public void DisableBgMulti()
		{
			disableObjChild( "Samurai/BGMulti" );
		}

		/// <summary>
		/// Re-parents the icon object under the foreground root and keeps it as m_StatusRoot for
		/// the visibility toggle in Update. It then fills the blink list slots from children named
		/// after eStatusKind.
		/// </summary>
		public void attachBattleStatusIcon( GameObject obj )
		{
			if( obj != null )
			{
				obj.SetParentNoChangeLocalTransform( m_ForeGroundRoot, true );
				m_StatusRoot = obj;

				cMbUIControlIndexer indexer = obj.GetComponent<cMbUIControlIndexer>();

				if( indexer != null )
				{
					for( int i = 0; i < m_StatusBlink.Length; i++ )
					{
						// Only indices 0 and 1 are looked up, because the array has two slots, so
						// MAX is never used as a key.
						string st = ( (eStatusKind)i ).ToString();
						m_StatusBlink[i] = indexer.getComponent<cMbBlinkStatusIconList>( st );
					}
				}
			}
		}

		public void PlayTweenParticipateReserve( GameObject obj )
		{
			// 後衛へ
			if( m_playTween != null )
			{
				// The component is switched on only for this Play call with the reserve group and
				// switched off right after. Show follows the same pattern.
				m_playTween.enabled = true;
				m_playTween.resetOnPlay = true;
				m_playTween.tweenGroup = TWEEN_GROUP_PARTICIPATE_RESERVE;
				m_playTween.Play( true );
				m_playTween.enabled = false;
			}

			// 消滅
			UIPlayTween playTween = obj.GetComponent<UIPlayTween>();

			if( playTween != null )
			{
				playTween.enabled = true;
				playTween.tweenTarget = obj;
				playTween.tweenGroup = TWEEN_GROUP_EXIT_DEAD;
				// The passed object removes itself once its exit tween finishes.
				EventDelegate.Set( playTween.onFinished, () => { GameObject.Destroy( obj ); } );
				playTween.Play( true );
				playTween.enabled = false;
			}
		}

		public override void Show( float delay = 0.0f )
		{
			// The base show runs first, and then the tweens tagged with the show group play from
			// their reset state.
			base.Show( delay );

			if( m_playTween != null )
			{
				m_playTween.enabled = true;
				m_playTween.resetOnPlay = true;
				m_playTween.tweenGroup = TWEEN_GROUP_SHOW;
				m_playTween.Play( true );
				m_playTween.enabled = false;
			}
		}
	}
}
