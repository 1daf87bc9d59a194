/*
 * Debug menu for the field scene that lets a tester enter a field ID, switch between Normal and
 * Hard difficulty and pick where to go next. Update reads the button states each frame and records
 * the choice in m_Phase, also writing the field ID and difficulty to the game parameter manager.
 * execute polls m_Phase and returns once it leaves Continue, after which the caller reads it
 * through Next. Choosing Result does not end execute: it raises the kunoichi's grade by one,
 * refills her life, plays the level-up display and goes back to Continue.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// Debug prefab controller
	/// </summary>
	public class cPrefabControllerFieldUIDebug : aPrefabController 
	{
		//------------------------------------------------------------
		/// <summary>
		/// フェイズ.
		/// </summary>
		cSceneControllerFieldMain.ePhase m_Phase = cSceneControllerFieldMain.ePhase.Continue;

		cMbUIControlButton m_ViewerButton		= null;
		cMbUIControlButton m_QuestButton		= null;
		cMbUIControlButton m_ExitButton			= null;
		cMbUIControlButton m_ResultButton		= null;
		cMbUIControlButton	m_MemoryCheckFieldButton			= null;
		cMbUIControlButton	m_MemoryCheckLoadCacheButton			= null;
		cMbUIControlButton m_DifficultyButton	= null;

		UILabel		m_ID						= null;
		UILabel		m_DifficultyLabel			= null;

		/// <summary>
		/// Toggled by the Difficulty button and copied to QuestDifficulty whenever a destination
		/// button is released.
		/// </summary>
		eQuestDifficulty	m_Difficulty	= eQuestDifficulty.Normal;

		private eQuestDifficulty Difficulty
		{
			get {
				return this.m_Difficulty;
			}
		}
		
		//------------------------------------------------------------
		/// <summary>
		/// cPrefabControllerFieldUIDebug( constructor ).
		/// <para>親を設定します</para>
		/// </summary>
		public cPrefabControllerFieldUIDebug( aSceneController parentScene ) : 
			base( parentScene ) 
		{
		}
		
		//------------------------------------------------------------
		/// <summary>
		/// 生成.
		/// </summary>
		public IEnumerator create()
		{
			cAssetBundle ab = this.ParentScene.ResourceManager.Load( "UI/Test/UIFieldDebug", false );
			// 読み込み終わるまで待つ.
			while( ab.IsLoading ){
				yield return null;
			}
			
			this.ParentScene.ResourceManager.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload( false );
		}
		
		//------------------------------------------------------------
		/// <summary>
		/// 処理.
		/// </summary>
		public IEnumerator execute()
		{
			// m_Phase is reset so a phase left over from an earlier run does not end the loop at
			// once.
			this.m_Phase = cSceneControllerFieldMain.ePhase.Continue;
			while( this.m_Phase == cSceneControllerFieldMain.ePhase.Continue ){
				
				// Yielding first gives Update at least one frame to change the phase before it is
				// checked.
				yield return null;
				
				if(this.m_Phase == cSceneControllerFieldMain.ePhase.Result)
				{
					cKunoichi kunoichi = this.ParamManager.Player.Kunoichi;
					// LifeMax is read before Grade is raised and that value goes to the level-up
					// display, while Life is set from LifeMax read after the raise.
					int lifeMax_before = kunoichi.LifeMax;
						kunoichi.Grade = (kunoichi.Grade+1);
					kunoichi.Life =kunoichi.LifeMax;
					yield return cGameManager.StartCoroutine(cPrefabControllerFieldUIKunoichiLvUP.ExecKunoichiLvUP(this.ParentScene, kunoichi, lifeMax_before, false));
					// Returning to Continue keeps the loop running, so Result can be chosen again
					// and again.
					this.m_Phase = cSceneControllerFieldMain.ePhase.Continue;
				}
			}
	    }
		/// <summary>
		/// Phase chosen by the menu; it holds the final choice once execute has returned.
		/// </summary>
		public cSceneControllerFieldMain.ePhase Next{
			get {
				return this.m_Phase;
			}
		}
		
		//------------------------------------------------------------
		/// <summary>
		/// Awake
		/// </summary>
		public override void Awake()
		{		
			// Buttons are found by object name in the instantiated prefab.
			this.m_ViewerButton = CSTransform.GetSafeComponent<cMbUIControlButton>( SearchObjectFromName( "Viewer" ) );
			this.m_QuestButton = CSTransform.GetSafeComponent<cMbUIControlButton>( SearchObjectFromName( "Quest" ) );
 			this.m_ResultButton = CSTransform.GetSafeComponent<cMbUIControlButton>( SearchObjectFromName( "Result" ) );
			this.m_ExitButton = CSTransform.GetSafeComponent<cMbUIControlButton>( SearchObjectFromName( "Exit" ) );
			this.m_DifficultyButton = CSTransform.GetSafeComponent<cMbUIControlButton>( SearchObjectFromName( "Difficulty" ) );
			this.m_MemoryCheckFieldButton = CSTransform.GetSafeComponent<cMbUIControlButton>( SearchObjectFromName( "MemoryCheckField" ) );
			this.m_MemoryCheckLoadCacheButton = CSTransform.GetSafeComponent<cMbUIControlButton>( SearchObjectFromName( "MemoryCheckLoadCache" ) );
			// Text of the ID input, which Update parses as the field ID.
			this.m_ID = SearchObjectFromName( "Input/Label" ).GetComponent<UILabel>();
			this.m_DifficultyLabel = SearchObjectFromName( "Difficulty/Label" ).GetComponent<UILabel>();

			//メモリチェック用ボタンの表示を制御
			if(!Debug.hasTTY( eTTY.MemoryUsedCheck ))
			{
				// The memory check buttons are deactivated unless the MemoryUsedCheck TTY flag is
				// set.
				CSTransform.SetSafeActive(m_MemoryCheckFieldButton.gameObject,false);
				CSTransform.SetSafeActive(m_MemoryCheckLoadCacheButton.gameObject,false);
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
			
			// Only the first released button in this else-if chain is handled in a frame.
			if(this.m_ViewerButton.State == eBtnState.Release ) {
				
				cGameParamManager param = cGameManager.GetInstance().ParamManager;
				// int.Parse throws FormatException when the ID text is not a whole number, and
				// OverflowException when it is outside the int range.
				param.FieldID = int.Parse( this.m_ID.text );
				param.QuestDifficulty = this.m_Difficulty;

				this.m_Phase = cSceneControllerFieldMain.ePhase.Viewer;
			}
			else if(this.m_QuestButton.State == eBtnState.Release ) {
				
				cGameParamManager param = cGameManager.GetInstance().ParamManager;
				param.FieldID = int.Parse( this.m_ID.text );
				param.QuestDifficulty = this.m_Difficulty;
				
				this.m_Phase = cSceneControllerFieldMain.ePhase.Quest;
			}
			else if(this.m_ResultButton.State == eBtnState.Release ) {
				
				cGameParamManager param = cGameManager.GetInstance().ParamManager;
				param.FieldID = int.Parse( this.m_ID.text );
				param.QuestDifficulty = this.m_Difficulty;
				
				this.m_Phase = cSceneControllerFieldMain.ePhase.Result;
			}
			else if(this.m_MemoryCheckFieldButton.State == eBtnState.Release ) {
				
				cGameParamManager param = cGameManager.GetInstance().ParamManager;
				param.FieldID = int.Parse( this.m_ID.text );
				param.QuestDifficulty = this.m_Difficulty;
				
				this.m_Phase = cSceneControllerFieldMain.ePhase.MemoryCheckField;
			}
			else if(this.m_MemoryCheckLoadCacheButton.State == eBtnState.Release ) {
				
				cGameParamManager param = cGameManager.GetInstance().ParamManager;
				param.FieldID = int.Parse( this.m_ID.text );
				param.QuestDifficulty = this.m_Difficulty;
				
				this.m_Phase = cSceneControllerFieldMain.ePhase.MemoryCheckLoadCache;
			}
			else if(this.m_ExitButton.State == eBtnState.Release ) {
				//戻る.
				this.m_Phase = cSceneControllerFieldMain.ePhase.Exit;
			} else if(this.m_DifficultyButton.State == eBtnState.Release ) {
				// Each press flips between Normal and Hard and updates the label to match; any
				// value other than Normal becomes Normal.
				if ( this.m_Difficulty == eQuestDifficulty.Normal ) {
					this.m_Difficulty = eQuestDifficulty.Hard;
					this.m_DifficultyLabel.text = "Hard";
				} else {
					this.m_Difficulty = eQuestDifficulty.Normal;
					this.m_DifficultyLabel.text = "Normal";
				}
			}
		}
	}
}
