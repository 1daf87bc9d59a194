/*
 * Debug option panel shown during field play. It holds five flags that other code reads through
 * the Enable properties, and Awake copies their current values into each button's UIToggle. Update
 * flips the encounter, collision, life-decrease and success flags whenever their buttons are
 * released. The Abort button instead closes any multiplayer TCP connection and aborts the game.
 * Update also keeps a Life label showing the kunoichi's current and maximum life.
 */
using System;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// Debug prefab controller
	/// デバッグメニューボタンの表示・非表示、初期有効無効設定関連
	/// </summary>
	public class cPrefabControllerFieldUIDebugOption : aPrefabController
	{
		cMbUIControlButton m_DebugMenuButton				= null;
		cMbUIControlButton m_DebugMenuEncountButton		= null;
		cMbUIControlButton m_DebugMenuCollisionButton		= null;
		cMbUIControlButton	m_DebugMenuLifeDecreaseButton		= null;
		cMbUIControlButton m_DebugMenuSuccessButton		= null;
		cMbUIControlButton m_DebugMenuAbortButton			= null;
		UILabel m_LifeLabel							= null;
		/// <summary>
		/// Defaults used by Awake; setupDebug overwrites them.
		/// </summary>
		bool				m_EncountEnable					= true;
		bool				m_CollisionEnable				= true;
		bool				m_LifeDecreaseEnable			= true;
		bool				m_SuccessEnable					= false;
		bool				m_AbortEnable					= false;
		
		/// <summary>
		/// Last life value written to the label. Because it starts at 0, the label is first filled
		/// once the kunoichi's life differs from 0.
		/// </summary>
		int					m_Life							= 0;
		cKunoichi			m_Kunoichi						= null;

		//エンカウントデバック機能有効.
		public bool EncountEnable{
			get { return this.m_EncountEnable; }
		}
		//コリジョンデバック機能有効.
		public bool CollisionEnable{
			get { return this.m_CollisionEnable; }
		}
		//ライフ減少デバック機能有効.
		public bool LifeDecreaseEnable{
			get { return this.m_LifeDecreaseEnable; }
		}
		//成功終了デバック機能有効.
		public bool SuccessEnable{
			get{ return this.m_SuccessEnable; }
		}
		public bool AbortEnable{
			get{ return this.m_AbortEnable; }
		}
		//------------------------------------------------------------
		/// <summary>
		/// cPrefabControllerFieldUIDebugOption( constructor ).
		/// <para>親を設定します</para>
		/// </summary>
		public cPrefabControllerFieldUIDebugOption( aSceneController parentScene ) : 
			base( parentScene ) 
		{
			// The kunoichi is fetched once here, so later life changes are read from this same
			// object.
			this.m_Kunoichi = GameManager.ParamManager.Player.Kunoichi;
		}
		
		public void setupDebug()
		{
			//データは以前のシーン(sceneMainField)
			this.m_EncountEnable = false;
			this.m_CollisionEnable=true;
			this.m_LifeDecreaseEnable = false;
			this.m_SuccessEnable = false;
			this.m_AbortEnable = false;

			//セットアップ呼ばれるタイミングがprefabによっては、まだ呼ばれていない為
			if(this.IsInitialize == true)
			{
				// Before initialization the toggles are left alone, because Awake writes these
				// same field values into them.
				this.m_DebugMenuEncountButton.gameObject.GetComponent<UIToggle>().value 		= this.m_EncountEnable;
				this.m_DebugMenuCollisionButton.gameObject.GetComponent<UIToggle>().value 		= this.m_CollisionEnable;
				this.m_DebugMenuLifeDecreaseButton.gameObject.GetComponent<UIToggle>().value	= this.m_LifeDecreaseEnable;
				this.m_DebugMenuSuccessButton.gameObject.GetComponent<UIToggle>().value			= this.m_SuccessEnable;
				this.m_DebugMenuAbortButton.gameObject.GetComponent<UIToggle>().value			= this.m_AbortEnable;
			}
		}


		//------------------------------------------------------------
		/// <summary>
		/// Awake
		/// </summary>
		public override void Awake()
		{
			GameObject obj;
			// Each named child carries both a cMbUIControlButton and a UIToggle, and each toggle
			// starts at its matching flag.
			cMbUIControlIndexer ptr = this.Object.GetComponent<cMbUIControlIndexer>();

			//エンカウント.
			obj = ptr.getGameObject("Encount");
			this.m_DebugMenuEncountButton = CSTransform.GetSafeComponent<cMbUIControlButton>( obj );
			obj.GetComponent<UIToggle>().value = this.m_EncountEnable;
			
			//コリジョン.
			obj = ptr.getGameObject("Collision");
			this.m_DebugMenuCollisionButton = CSTransform.GetSafeComponent<cMbUIControlButton>( obj );
			obj.GetComponent<UIToggle>().value = this.m_CollisionEnable;
			
			//ライフ減少.
			obj = ptr.getGameObject("LifeDecrease");
			this.m_DebugMenuLifeDecreaseButton = CSTransform.GetSafeComponent<cMbUIControlButton>( obj );
			obj.GetComponent<UIToggle>().value = this.m_LifeDecreaseEnable;

			//成功終了.
			obj = ptr.getGameObject("Success");
			this.m_DebugMenuSuccessButton = CSTransform.GetSafeComponent<cMbUIControlButton>( obj );
			obj.GetComponent<UIToggle>().value = this.m_SuccessEnable;
			
			//逃げ終了.
			obj = ptr.getGameObject( "Abort" );
			this.m_DebugMenuAbortButton = CSTransform.GetSafeComponent<cMbUIControlButton>( obj );
			obj.GetComponent<UIToggle>().value = this.m_AbortEnable;
			
			//強制的にライフの表示設定
			obj = ptr.getGameObject( "Life" );
			this.m_LifeLabel = obj.GetComponent<UILabel>();
		}
		
		//------------------------------------------------------------
		/// <summary>
		/// Start
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}
		
		//------------------------------------------------------------
		/// <summary>
		/// Update
		/// </summary>
		public override void Update()
		{		
			if( this.IsInitialize == false ) {
				return;
			}
			
			if( this.IsPlaying == true ) {
				return;
			}
			
			// Input and the life label are handled only while the panel is shown.
			if( this.IsShow == false ) {
				return;
			}
			
			//エンカウントデバッグ.
			if(this.m_DebugMenuEncountButton.State == eBtnState.Release ) {
				//フラグ反転.
				this.m_EncountEnable = ( false == this.m_EncountEnable );
			}
			//コリジョンデバッグ.
			if(this.m_DebugMenuCollisionButton.State == eBtnState.Release ) {
				//フラグ反転.
				this.m_CollisionEnable = ( false == this.m_CollisionEnable );
			}

			//ライフ減少デバッグ.
			if(this.m_DebugMenuLifeDecreaseButton.State == eBtnState.Release ) {
				//フラグ反転.
				this.m_LifeDecreaseEnable = ( false == this.m_LifeDecreaseEnable );
			}
			//成功終了デバッグ.
			if(this.m_DebugMenuSuccessButton.State == eBtnState.Release ) {
				//フラグ反転.
				this.m_SuccessEnable = ( false == this.m_SuccessEnable );
			}

			// The Abort button ends the session through logout rather than changing a flag.
			if(this.m_DebugMenuAbortButton.State == eBtnState.Release ) {
				this.logout();
			}
			
			// The label is rebuilt only when life changes, written as current/max, for example
			// 7/10; a change to LifeMax alone does not refresh it.
			if(this.m_Life != this.m_Kunoichi.Life){
				this.m_Life = this.m_Kunoichi.Life;
				this.m_LifeLabel.text = m_Life.ToString() + "/" + this.m_Kunoichi.LifeMax.ToString();
			}
		}

		private void logout()
		{
			// The TCP connection is closed only when a multiplayer controller instance is
			// returned, and cGameManager.Abort runs either way.
			Network.cMultiplayFieldController mc = Network.cMultiplayFieldController.GetInstance();
			if( mc != null ) {
				mc.TcpClose();
			}

			cGameManager.Abort();
		}
	}
}
