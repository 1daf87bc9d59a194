/*
 * Shows the pop-up that announces a samurai's new command action or samurai skill. create loads
 * and instantiates the panel prefab, then builds an icon button for whichever ability the samurai
 * has, preferring the command action. execute must follow: it waits for initialization, loads the
 * samurai's voice cue sheet and atlas, and plays the UILevelUp animation with a sound effect and a
 * voice. It then blocks until the player lifts any held touch and taps or presses back. Release
 * frees the cue sheet, the atlas and the silhouette atlas, and runs again from OnDestroy.
 */
using Samurai.App.Common;
using System;
using System.Collections;
using UnityEngine;
using Samurai;
using Samurai.UI;
using Samurai.Sound;

namespace Samurai.App.Field
{
	/// <summary>
	/// Command skill get prefab controller
	/// </summary>
	public class cPrefabControllerFieldUICommandSkillGet : aPrefabController 
	{
		/// <summary>
		/// Command-action or samurai-skill button built by CreateAbilityIcon. It stays null when
		/// the samurai has neither, and execute then does not show it.
		/// </summary>
		cPrefabControllerCommonUICommandSkillButton m_CommandButton		= null;		// 武将スキル/通信共通スキルボタン.
		/// <summary>
		/// Samurai being shown. execute sets it and Release clears it, and Release also uses it to
		/// know which cue sheet and atlas to free.
		/// </summary>
		cSamurai	m_Samurai			= null;			
		cSamurai	m_OldSamurai		= null;									
		bool		m_Destroy			= false;

        /// <summary>
        /// Blur and yellow figures draw from the silhouette atlas, while the main and black figures
        /// draw from the samurai's own atlas (see Setup).
        /// </summary>
        UISprite		m_FigBlur			= null;
        UISprite		m_Fig				= null;
		UISprite		m_FigBlack			= null;
		UISprite		m_FigYellow			= null;
		/// <summary>
		/// Silhouette atlas built in Setup and owned by this controller; Release frees it and
		/// clears the field.
		/// </summary>
		cUIAtlas		m_EffShdAtlas		= null;	
		Animation		m_Anim				= null;
		/// <summary>
		/// Voice playing while the pop-up is up; execute stops it with a fade when the pop-up is
		/// dismissed.
		/// </summary>
		cMbCriAtomSource m_Voice			= null;
		
		UILabel			m_SkillFlavor		= null;
		UILabel 		m_SkillName			= null;
		GameObject		m_IconParent		= null;
		UISprite		m_Title				= null;
		UISprite		m_TextTop			= null;
		UISprite		m_TextBottom		= null;
		
		/// <summary>
		/// Sprite names that SetCommandSkill or SetSamuraiSkill hand to SetSprite for the title and
		/// the two text lines.
		/// </summary>
		readonly string COMMANDSKILL_TITLE_SPRITE_NAME	= "t01";
		readonly string SAMURAISKILL_TITLE_SPRITE_NAME	= "a02";
		readonly string NEWCOMMAND_TEXT_SPRITE_NAME		= "line001";
		readonly string NEWSKILL_TEXT_SPRITE_NAME		= "line";
	
		//------------------------------------------------------------
		/// <summary>
		/// cPrefabControllerFieldUICommandSkillGet( constructor ).
		/// <para>親を設定します</para>
		/// </summary>
		public cPrefabControllerFieldUICommandSkillGet( aSceneController parentScene ) : 
			base( parentScene ) 
		{
		}
		
		//------------------------------------------------------------
		/// <summary>
		/// Awake
		/// </summary>
		public override void Awake() 
		{
			// Widgets are fetched by child name through the prefab's indexer.
			cMbUIControlIndexer ptr = this.Object.GetComponent<cMbUIControlIndexer>();
			
			this.m_FigBlur 		= ptr.getComponent<UISprite>("main_fig_blur");
			this.m_Fig 			= ptr.getComponent<UISprite>("main_fig");
			this.m_FigBlack 	= ptr.getComponent<UISprite>("black_fig");
			this.m_FigYellow 	= ptr.getComponent<UISprite>("yellow_fig");
			this.m_Anim			= this.Object.GetComponent<Animation>();
			
			this.m_IconParent	= ptr.getGameObject("IconParent");
			this.m_SkillFlavor 	= ptr.getComponent<UILabel>("SkillFlavor");
			this.m_SkillName 	= ptr.getComponent<UILabel>("SkillName");
			this.m_Title		= ptr.getComponent<UISprite>("Title");
			this.m_TextTop		= ptr.getComponent<UISprite>("TextTop");
			this.m_TextBottom	= ptr.getComponent<UISprite>("TextBottom");
			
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
			if ( this.IsInitialize == false ) {
				return;
			}
			if ( this.IsPlaying == true ) {
				return;
			}
		}
		
		//------------------------------------------------------------
		/// <summary>
		/// 生成.
		/// </summary>
		public IEnumerator create( cSamurai samurai )
		{
			cResourceManager rm = this.ParentScene.ResourceManager;
			
			var handle = rm.Load( "UI/Field/UICommandSkillGet", false );
			while( handle.IsLoading ) {
				yield return null;
			}
			
			// パネル生成.
			rm.InstantiatePrefabUI( handle.Object, this, eLayer.UI_Over );
			
			handle.Unload( false );

			// The command action is checked first. When both exist, only the command action is
			// shown. When neither exists, no button is built and the name and flavor labels are
			// not written.
			eCommandAction ca_id = samurai.getCommandAction( 5, false );
			eSamuraiSkill  ss_id = samurai.getSamuraiSkill( 2, false );
			if(ca_id != eCommandAction.NONE)
			{	
				// The button must exist before SetCommandSkill, which writes the command data into
				// it.
				yield return cGameManager.StartCoroutine( CreateAbilityIcon(true) );
				this.SetCommandSkill( samurai, ca_id );
			}
			else if(ss_id != eSamuraiSkill.NONE)
			{
				yield return cGameManager.StartCoroutine( CreateAbilityIcon(false) );
				this.SetSamuraiSkill( samurai, ss_id );
			}
			
		}

		//------------------------------------------------------------
		/// <summary>
		/// 実行.
		/// </summary>
		public IEnumerator execute( cSamurai sam )
		{
			// 初期化終了を待つ.
			while( this.IsInitialize == false ) {
				yield return null;
			}

			//通信中か否かはチェックすみ

			//武将のデータ
			this.m_Samurai = sam;

			// The voice cue sheet is loaded only for the Samurai feed type, which matches the
			// voice playback below and the release in Release.
			if( this.m_Samurai.Data.FeedType == eFeedType.Samurai ) {
				yield return cGameManager.StartCoroutine( SoundManager.LoadCueSheet( this.m_Samurai.Data.CueSheetName, false ) );
			}

			// The atlas must be loaded before Setup reads it through getAtlas.
			yield return cGameManager.StartCoroutine( sam.loadAtlas() );

			this.Setup();
			// Null when create found neither a command action nor a skill.
			if( this.m_CommandButton != null ) {
				this.m_CommandButton.Show();
			}

			this.Show();
			this.m_Anim.Play( "UILevelUp" );

			SoundManager.PlaySE("se321");

			if( this.m_Samurai.Data.FeedType == eFeedType.Samurai ) {
				this.m_Voice = SoundManager.PlayVoice( this.m_Samurai.Data.CueSheetName, "samurai_kyara_0011" );
				if( this.m_Voice != null ) {
					//フェードアウトを次のシーンに持ち越したくないので
					this.m_Voice.AutoDestroy = false;
				}
			}

			//アイドリング
			while( this.IsShow == false || this.m_Anim.isPlaying == true ) {
				// Keeps waiting until Show has finished and the UILevelUp animation has stopped.
				yield return null;
			}

			//ホールド中は.
			cTapChecker TapChecker = new cTapChecker();
			// Waits for any touch still held, for example the one that led to this pop-up, to be
			// released, so that it is not counted as the dismissing tap.
			while( true ) {
				TapChecker.Update();
				if( TapChecker.Touch == false ) {
					break;
				}
				yield return null;
			}

			//非ホールド中は.
			while( true ) {
				TapChecker.Update();

				//タップ、Android戻るキーで止める.
				if( TapChecker.Tap == true || (this.BackButton == true) ) {
					break;
				}
				yield return null;
			}
			TapChecker = null;

			//値無い時はインスタンス持達到利便警告でるからここ増やした
			if( this.m_Voice != null ) {
				// The voice is faded out, AutoDestroy is turned back on and the reference is
				// dropped, so the next check sees no voice.
				this.m_Voice.StopFade();
				this.m_Voice.AutoDestroy = true;
				this.m_Voice = null;
			}

			// Release after Hide frees the cue sheet and atlases, and rewinding lets a later
			// execute start the animation from its first frame.
			this.Hide();
			this.Release();
			
			//アニメーションの巻き戻し.
			this.m_Anim.Rewind( "UILevelUp" );	
	    }
				
		//------------------------------------------------------------
		/// <summary>
		/// 破棄.
		/// </summary>
		public override void OnDestroy()
		{
			// Release nulls each reference it frees, so calling it here after execute already did
			// frees nothing twice.
			this.Release();
		}
		
		//------------------------------------------------------------
		/// <summary>
		/// Create the ability icon.
		/// </summary>
		private IEnumerator CreateAbilityIcon( bool isCommand)
		{
			// A new button controller is made on each call; isCommand is handed to its Create.
			this.m_CommandButton = new cPrefabControllerCommonUICommandSkillButton( this.ParentScene );
			// インスタンス生成.
			yield return cGameManager.StartCoroutine( this.m_CommandButton.Create( isCommand, eLayer.UI_Over ) );
			
			// アイコンパネルの子に配置.
			CSTransform.SetParent( this.m_CommandButton.Object , this.m_IconParent , true );
			// Reset after reparenting so the icon sits at the IconParent origin at unit scale.
			this.m_CommandButton.Object.transform.localPosition = Vector3.zero;
			this.m_CommandButton.Object.transform.localScale = Vector3.one;
			//ボタンにならんようにする.
			this.m_CommandButton.ButtonMode = eBtnInputMode.NoInput;
		}
		
		
		//------------------------------------------------------------
		/// <summary>
		/// Sets the command skill data.
		/// </summary>
		private void SetCommandSkill(cSamurai samurai, eCommandAction id)
		{
			// The top and bottom text lines use the same sprite.
			this.SetSprite( COMMANDSKILL_TITLE_SPRITE_NAME,	NEWCOMMAND_TEXT_SPRITE_NAME,	NEWCOMMAND_TEXT_SPRITE_NAME );
			cCommandActionData cad = cGameManager.GetInstance().ParamManager.getCommandActionData( id );
			this.m_CommandButton.SetCommandData( samurai, cad,5,-1 );
			this.m_SkillFlavor.text 		= cad.Flavor;
			this.m_SkillName.text 			= cad.Name; 
		}		
		//------------------------------------------------------------
		/// <summary>
		/// Sets the samurai skill data.
		/// </summary>
		private void SetSamuraiSkill(cSamurai samurai, eSamuraiSkill id)
		{
			this.SetSprite( SAMURAISKILL_TITLE_SPRITE_NAME,	NEWSKILL_TEXT_SPRITE_NAME,		NEWSKILL_TEXT_SPRITE_NAME );
			cSamuraiSkillData ssd = cGameManager.GetInstance().ParamManager.getSamuraiSkillData( id );

			this.m_CommandButton.SetSkillData( ssd );
			this.m_SkillFlavor.text 		= ssd.Flavor;
			this.m_SkillName.text 			= ssd.Name; 
		}
		
		
		//------------------------------------------------------------
		/// <summary>
		/// Sets the sprite.
		/// </summary>
		private void SetSprite(string titleSpriteName, string topSpriteName, string bottomSpriteName)
		{
			this.m_Title.spriteName = titleSpriteName;
			this.m_TextTop.spriteName = topSpriteName;
			this.m_TextBottom.spriteName = bottomSpriteName;
			
			// MakePixelPerfect resizes each sprite to its new image's native size, which is needed
			// because the sprite names just changed.
			this.m_Title.MakePixelPerfect();
			this.m_TextTop.MakePixelPerfect();
			this.m_TextBottom.MakePixelPerfect();
		}
		
		//------------------------------------------------------------
		/// <summary>
		/// 現在のサムライのセットアップ.
		/// </summary>
		private void Setup()
		{
			//現在のアトラスを設定.
			UIAtlas atlas = this.m_Samurai.getAtlas();
			// With no atlas loaded, the figure sprites keep whatever atlas they had and no
			// silhouette atlas is made.
			if( atlas != null ) {
				this.m_Fig.atlas = atlas;
				this.m_FigBlack.atlas = atlas;

				//シルエット用.
				this.m_EffShdAtlas = cUIAtlas.CreateSilhouette( this.m_Samurai.Data.AtlasAsset );

				//ビネットと黄色の板用.
				this.m_FigBlur.atlas = this.m_EffShdAtlas.UIAtlas;
				this.m_FigYellow.atlas = this.m_EffShdAtlas.UIAtlas;
			}
		}

		//------------------------------------------------------------
		/// <summary>
		/// 解放.
		/// </summary>
		private void Release()
		{
			//現在のサムライ.
			if( this.m_Samurai != null ) {
				//音声キューシートを解放.
				if( this.m_Samurai.Data.FeedType == eFeedType.Samurai ) {
					//SE解放はいらないのでIMMで.
					SoundManager.ReleaseCueSheetImmediate( this.m_Samurai.Data.CueSheetName );
				}

				// The atlas loaded in execute is released here, pairing one loadAtlas with one
				// releaseAtlas.
				this.m_Samurai.releaseAtlas();
				this.m_Samurai = null;
			}

			//参照キープしている場合は破棄しておく（たぶん次はいらない）.
			if( this.m_EffShdAtlas != null ) {
				this.m_EffShdAtlas.Release();
				this.m_EffShdAtlas = null;
			}
		}
	}
}
