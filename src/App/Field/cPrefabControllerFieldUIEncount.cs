/*
 * Encounter transition overlay. Create loads and instantiates the seni prefab and starts a 0.42
 * second countdown, and Awake raises the panel depth to 300. Update runs the countdown, so
 * Finished turns true once that time has passed.
 */
using Samurai.App.Common;
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace Samurai.App.Field
{
	/// <summary>
	/// Encount prefab controller
	/// </summary>
	public class cPrefabControllerFieldUIEncount : aPrefabController 
	{
		float					m_Count;					// 帯時間カウンタ.
		
		//------------------------------------------------------------
		/// <summary>
		/// cPrefabControllerFieldUIEncount( constructor ).
		/// <para>親を設定します</para>
		/// </summary>
		public cPrefabControllerFieldUIEncount( aSceneController parentScene ) : 
			base( parentScene )
		{	
		}
		
		//------------------------------------------------------------
		/// <summary>
		/// 生成.
		/// </summary>
		public IEnumerator Create()
		{
			cResourceManager rm = this.ParentScene.ResourceManager;
			
			// Seconds, counted down with unscaled time so a changed Time.timeScale does not
			// stretch the wait.
			this.m_Count = 0.42f;
			
			var  handle = rm.Load( "UI/Battle/seni", false );
			
			// 読み込み終わるまで待つ.
			while( handle.IsLoading ) {
				yield return null;
			}

			rm.InstantiatePrefabUI( handle.Object, this, eLayer.UI );

			handle.Unload( false );
		}
		
		//------------------------------------------------------------
		/// <summary>
		/// Awake
		/// </summary>
		public override void Awake()
		{
			UIPanel ptr = this.Object.GetComponent<UIPanel>();

			if( ptr != null ) {
				// Depth 300 draws this panel above panels with a lower depth.
				ptr.depth = 300;
			}
			
			this.ShowInit();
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
				
			// Counting starts only after initialization and pauses while IsPlaying is true. For
			// example, at 60 fps Finished turns true on the 26th counted frame.
			this.m_Count -= Time.unscaledDeltaTime;
		}

		//------------------------------------------------------------
		/// <summary>
		/// 待ち時間待ちを終了したか.
		/// </summary>
		public bool Finished
		{
			get {
				return this.m_Count <= 0.0f;
			}
		}
	}
}
