/*
 * Shows a level-up popup for one kunoichi. Create optionally loads particle settings, builds icons
 * for the commands and skills she learns at her current grade, and instantiates the popup prefab.
 * Execute waits for initialization, then fills labels and sprites in SetUp, plays sounds,
 * animation and particles, waits for a button release and hides. ExecKunoichiLvUP runs these in
 * order and then calls ReleaseAtlas, ReleaseEffectAsset and Destroy. Awake caches the named
 * components, and Start marks initialization. Update writes m_Press, which Execute polls.
 */
namespace Samurai.App.Field {
	using UnityEngine; 
	using System.Collections;

	public class cPrefabControllerFieldUIKunoichiLvUP : aPrefabController {

		// Commandとスキルのアイコン表示は小さくする
		const float COMMAND_SCALE = 0.52f;
		/// <summary>
		/// Index passed to m_Anim.Play in Execute when a command or skill icon array exists.
		/// </summary>
		const int LEARNING_ANIM = 1;

		Samurai.UI.cMbUIControlIndexer m_Indexer;
		Samurai.UI.cMbUIInOutAnimationTween m_Anim;

		UISprite m_Kunoichi_Spr1;
		UISprite m_Kunoichi_Spr2;
		UISprite m_Kunoichi_Spr3;
		UISprite m_KunoichiAdd_Spr1;
		UISprite m_KunoichiAdd_Spr2;
		UISprite m_KunoichiShadow_Spr;
		UISprite m_Jewel_Spr;
		UISprite m_Kamon_Spr;
		UISprite m_KamonAdd_Spr;
		UILabel m_LevelBefore_Lbl;
		UILabel m_LevelAfter_Lbl;
		UILabel m_KunoichiName_Lbl;
		UISprite m_Kamon_Spr2;

		UIGrid m_CommandSkillGrid;

		Samurai.UI.cMbUIControlButton m_Button;

		TweenPosition m_ObiTop;

		/// <summary>
		/// Written each frame by Update from the button state and read by the wait loop in Execute.
		/// </summary>
		bool m_Press;

		Samurai.App.Common.cKunoichi m_Kunoichi;

		cUIAtlas m_EffAddAtlas;
		cUIAtlas m_EffShdAtlas;
		cUIAtlas m_EffAddMarkAtlas;
		cUIAtlas m_EffAddJewelAtlas;

		/// <summary>
		/// Parallel to m_Command and m_SkillIcon to m_Skill: icon i shows entry i, since each icon
		/// array is sized from its data array.
		/// </summary>
		Samurai.App.Common.cPrefabControllerCommonUIHexIcon[] m_CommandIcon;
		Samurai.App.Common.cPrefabControllerCommonUISkillIcon[] m_SkillIcon;
		Samurai.App.Common.eKunoichiCommand[] m_Command;
		Samurai.App.Common.eKunoichiSkill[] m_Skill;

		cSoResource m_ParticlesAsset;
		cSoCommonSettings m_Particles;
		/// <summary>
		/// With the default true, Create never loads the settings and m_Particles stays null, so no
		/// particle is made.
		/// </summary>
		bool m_DisableParticles = true;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cPrefabControllerFieldUIKunoichiLvUP( aSceneController parentScene ) : base( parentScene )
		{
		}

		/// <summary>
		/// 作成.
		/// </summary>
		public IEnumerator Create( Samurai.App.Common.cKunoichi kunoichi, int lifeMax_before,bool DisableParticles = true )
		{
			//くのいち設定
			m_Kunoichi = kunoichi;
			m_DisableParticles = DisableParticles;

			//エフェクト作成
			if(!m_DisableParticles){
				//エフェクトのアセットロード
				cMbResourceAsyncLoader loader = ResourceManager.LoadSoAsync("Field/CommonSettings/Field001",false);
				// Polls the async loader once per frame until the settings asset is ready.
				while( loader.IsLoading )
				{
					yield return null;
				}
				m_ParticlesAsset = loader.SoResource;
				if( m_ParticlesAsset == null ){
					Debug.LogError("m_ParticlesAsset == null");
				}

				m_Particles = m_ParticlesAsset.So as cSoCommonSettings;
				if( m_Particles == null )
				{
					Debug.LogError("m_Particles == null");
				}
				// Initialization finishes before the loader is released; the asset itself is kept
				// in m_ParticlesAsset for ReleaseEffectAsset.
				yield return cGameManager.StartCoroutine( m_Particles.Initialize() );
				loader.Release();

				Debug.Log("m_Particles are Loaded.");
			}

			//習得技セットアップ
			m_Kunoichi.Data.getLearningCommand( m_Kunoichi.Grade, out m_Command );
			m_Kunoichi.Data.getLearningSkill( m_Kunoichi.Grade, out m_Skill );
			if( m_Command != null )	{
				m_CommandIcon = new Samurai.App.Common.cPrefabControllerCommonUIHexIcon[m_Command.Length];
			}
			if( m_Skill != null )	{
				m_SkillIcon = new Samurai.App.Common.cPrefabControllerCommonUISkillIcon[m_Skill.Length];
			}
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab;
			// 習得Commandのアイコン作成
			if( ( m_CommandIcon != null ) && ( m_CommandIcon.Length > 0 ) ) {
				ab = rm.Load( "UI/Common/UIHexIcon" );
				while( ab.IsLoading ) {
					yield return null;
				}
				for( int i=0;i<m_CommandIcon.Length;i++ ) {
					m_CommandIcon[i] = new Samurai.App.Common.cPrefabControllerCommonUIHexIcon( ParentScene );
					rm.InstantiatePrefabUI( ab.Object, m_CommandIcon[i], eLayer.UI_Over, string.Empty );
				}
				ab.Unload();
			}
			// 習得Skillのアイコン作成
			if( ( m_SkillIcon != null ) && ( m_SkillIcon.Length > 0 ) ) {
				ab = rm.Load( "UI/Common/UISkillIcon" );
				while( ab.IsLoading ) {
					yield return null;
				}
				for( int i=0;i<m_SkillIcon.Length;i++ ) {
					m_SkillIcon[i] = new Samurai.App.Common.cPrefabControllerCommonUISkillIcon( ParentScene );
					rm.InstantiatePrefabUI( ab.Object, m_SkillIcon[i], eLayer.UI_Over, string.Empty );
				}
				ab.Unload();
			}

			ab = rm.Load("UI/Field/UIKunoichiLvUP");
			while( ab.IsLoading )
			{
				yield return null;
			}

			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
			ab.Unload();

			// 習得した習得技をセットアップ
			if( m_CommandIcon != null ) {
				for( int i=0;i<m_CommandIcon.Length;i++ ) {
					// Each icon is put under the grid at the origin; the grid arranges them once
					// it is enabled below.
					m_CommandIcon[i].SetDepth( 150 );
					m_CommandIcon[i].setRootObject( m_CommandSkillGrid.gameObject , false );
					m_CommandIcon[i].Object.transform.localPosition = Vector3.zero;
					m_CommandIcon[i].Object.transform.localScale = new Vector3( COMMAND_SCALE, COMMAND_SCALE );
					AddChildPrefabController( m_CommandIcon[i] );
					// One frame per icon spreads the setup over several frames.
					yield return null;
				}
			}
			if( m_SkillIcon != null ) {
				for( int i=0;i<m_SkillIcon.Length;i++ ) {
					m_SkillIcon[i].SetDepth( 150 );
					m_SkillIcon[i].setRootObject( m_CommandSkillGrid.gameObject , false );
					m_SkillIcon[i].Object.transform.localPosition = Vector3.zero;
					m_SkillIcon[i].Object.transform.localScale = Vector3.one;
					AddChildPrefabController( m_SkillIcon[i] );
					yield return null;
				}
			}

			// Enabled only after every icon is parented, so the grid lays out the full set.
			m_CommandSkillGrid.enabled = true;
			
			//レイヤー作成

			if( cUtility.GetRoot( eLayer.UIEffect3D_Over ) == null )
			{
				yield return cGameManager.StartCoroutine( cUtility.CreateRoot( eLayer.UIEffect3D_Over ) );
			}
		}

		// "LVUP"パーティクル生成
		private cMbParticleController CreateUIParticleFromPosition()
		{
			// Stays null when the effect camera is missing or particles were disabled.
			cMbParticleController particle = null;
			//シーン内のエフェクトレイヤーに描く
			Camera uiEffectCamera = cUtility.GetRootCamera( eLayer.UIEffect3D_Over );
			if( ( uiEffectCamera != null ) && ( m_Particles != null ) )
			{
				//エフェクト生成
				const string eff_key = "KunoichiLvUP";
				particle = m_Particles.InstantiateReservedParticleUI( eff_key, 0, 0, uiEffectCamera, true );

				//エフェクトは描かれない場合は無効とする
				if( particle != null )
				{
					//エフェクトの位置を調節
					particle.transform.localPosition = Vector3.zero;
				}
				else
				{
					Debug.LogError("m_Particles Instantiate Error.");
				}
			}
			// 生成したパーティクルを返す
			return particle;
		}

		/// <summary>
		/// セットアップ.
		/// </summary>
		public IEnumerator SetUp()
		{
			// Grade is already the new level, so Grade 5 shows "4" before and "5" after.
			int level = m_Kunoichi.Grade;

			m_LevelBefore_Lbl.text = ( level - 1 ).ToString();
			m_LevelAfter_Lbl.text = level.ToString();

			m_KunoichiName_Lbl.text = m_Kunoichi.Name;

			// くのいちマーク設定
			yield return cGameManager.StartCoroutine( m_Kunoichi.loadAtlas(false) ); // 立ち絵アトラス読込
			m_Kunoichi_Spr1.atlas = m_Kunoichi.getAtlas();
			m_Kunoichi_Spr2.atlas = m_Kunoichi.getAtlas();
			m_Kunoichi_Spr3.atlas = m_Kunoichi.getAtlas();

			//影アセットを作る
			m_EffShdAtlas = cUIAtlas.CreateSilhouette( m_Kunoichi.Data.AtlasAsset );
			m_KunoichiShadow_Spr.atlas = m_EffShdAtlas.UIAtlas;

			//加算アセットを作る
			m_EffAddAtlas = cUIAtlas.CreateAdditive( m_Kunoichi.Data.AtlasAsset );
			m_KunoichiAdd_Spr1.atlas = m_EffAddAtlas.UIAtlas;
			m_KunoichiAdd_Spr2.atlas = m_EffAddAtlas.UIAtlas;

			// 家紋
			yield return cGameManager.StartCoroutine( m_Kunoichi.loadMarkBlurAtlas(false) );	// ブラー付き家紋アトラス読込
			m_Kamon_Spr.atlas = m_Kunoichi.getMarkBlurAtlas();
			m_Kamon_Spr.spriteName = "mark_blur";
			m_Kamon_Spr2.atlas = m_Kunoichi.getMarkBlurAtlas();
			m_Kamon_Spr2.spriteName = "mark_blur";
			//加算アセットを作る
			m_EffAddMarkAtlas = cUIAtlas.CreateAdditive( m_Kunoichi.Data.MarkBlurAtlasAsset );

			m_KamonAdd_Spr.atlas = m_EffAddMarkAtlas.UIAtlas;
			m_KamonAdd_Spr.spriteName = "mark_blur";

			// 宝石
			m_Jewel_Spr.color = m_Kunoichi.Data.Color2;

			// 習得コマンドのアイコンセットアップ
			if( m_CommandIcon != null ) {
				for( int i=0;i<m_CommandIcon.Length;i++ ) {
					// Looks up the command data for icon i from m_Command[i].
					Samurai.App.Common.cKunoichiCommandData command_data = GameManager.ParamManager.getKunoichiCommandData( m_Command[i] );
					m_CommandIcon[i].setIconData( command_data, null, false, true );
					// Forces the icon into its usable, non-gray look regardless of current MP.
					m_CommandIcon[i].EnoughMP = true;
					m_CommandIcon[i].setGray( false );
					m_CommandIcon[i].Show();
					yield return null;
				}
			}
			// 習得スキルのアイコンセットアップ
			if( m_SkillIcon != null ) {
				for( int i=0;i<m_SkillIcon.Length;i++ ) {
					Samurai.App.Common.cKunoichiSkillData skill_data = GameManager.ParamManager.getKunoichiSkillData( m_Skill[i] );
					m_SkillIcon[i].setIconData( skill_data );
					m_SkillIcon[i].Show();
					yield return null;
				}
			}
		}

		/// <summary>
		/// アトラスの解放.
		/// </summary>
		public void ReleaseAtlas()
		{
			// Frees the atlases loaded in SetUp. Each effect atlas field is nulled, so a second
			// call skips it.
			m_Kunoichi.releaseAtlas();
			m_Kunoichi.releaseMarkBlurAtlas();

			//シルエット系のアトラス解放
			if( m_EffShdAtlas != null ){
				m_EffShdAtlas.Release();
				m_EffShdAtlas = null;
			}

			//加算系のアトラス解放
			if( m_EffAddAtlas != null ){
				m_EffAddAtlas.Release();
				m_EffAddAtlas = null;
			}
			//加算系のアトラス解放
			if( m_EffAddMarkAtlas != null ){
				m_EffAddMarkAtlas.Release();
				m_EffAddMarkAtlas = null;
			}
		}

		public void ReleaseEffectAsset()
		{
			// Both fields are null when particles were disabled, so nothing is released then.
			if( m_Particles != null )
			{
				m_Particles.Uninitialize();
				m_Particles = null;
			}
			if( m_ParticlesAsset != null )
			{
				m_ParticlesAsset.Release();
				m_ParticlesAsset = null;
			}
		}

		/// <summary>
		/// 実行.
		/// </summary>
		public IEnumerator Execute()
		{
			// IsInitialize is set by InitializeEnd in Start.
			while( !IsInitialize )
			{
				yield return null;
			}

			yield return cGameManager.StartCoroutine( SetUp() );
			Show();

			// These coroutines are not awaited; each waits on its own tween delay before playing.
			cGameManager.StartCoroutine( ExecLvUpSE() );
			cGameManager.StartCoroutine( ExecLvUpVoice() );
			
			SoundManager.PlaySE("se314",false,string.Empty,string.Empty);

			// A non-null array counts even when it is empty.
			if( ( m_CommandIcon != null ) || ( m_SkillIcon != null ) ) {
				m_Anim.Play( LEARNING_ANIM );
			}

			
			// The returned particle is not kept.
			CreateUIParticleFromPosition();
			
			// Waits for the show animation; Update leaves m_Press untouched while anything is
			// playing.
			while(IsPlaying)
			{
				yield return null;
			}

			while( true )
			{
				yield return null;

				// m_Press is checked after each yield, so the popup closes on the frame after a
				// release is seen.
				if( m_Press )
				{
					break;
				}
			}
			
			// Waits for the hide animation before returning, so the caller frees assets only after
			// it ends.
			Hide();
			
			while(IsPlaying)
			{
				yield return null;
			}
		}

		private IEnumerator ExecLvUpSE()
		{
			// Delays the sound until the ObiTop position tween starts.
			yield return new WaitForSeconds(m_ObiTop.delay);

			SoundManager.PlaySE("se315",false,string.Empty,string.Empty);
		}


		private IEnumerator ExecLvUpVoice()
		{
			// The voice is timed to the delay of the fade tween on the after-level label.
			float delay = m_LevelAfter_Lbl.GetComponent<TweenAlpha>().delay;
			yield return new WaitForSeconds(delay);

			SoundManager.PlayVoice("kunoichi_kyara_0023",false,string.Empty,string.Empty);
		}

		/// <summary>
		/// インスタンス化してから破棄するまでの間一連の流れを実行する.
		/// </summary>
		public static IEnumerator ExecKunoichiLvUP( aSceneController parent, Samurai.App.Common.cKunoichi kunoichi, int lifeMax_before, bool noparticle=true )
		{
			cPrefabControllerFieldUIKunoichiLvUP kunoichi_lvUP = new cPrefabControllerFieldUIKunoichiLvUP( parent );
			// noparticle becomes DisableParticles; the default true skips particle loading.
			yield return cGameManager.StartCoroutine( kunoichi_lvUP.Create( kunoichi, lifeMax_before, noparticle ) );
			yield return null;
			yield return cGameManager.StartCoroutine( kunoichi_lvUP.Execute() );
			// Runs only after Execute returns, when the popup is hidden and its animation has
			// stopped.
			kunoichi_lvUP.ReleaseAtlas();
			kunoichi_lvUP.ReleaseEffectAsset();
			kunoichi_lvUP.Destroy();
		}

		/// <summary>
		/// Awake関数.
		/// </summary>
		public override void Awake()
		{
			// Parts are found by name through the indexer, so these names must match the prefab.
			m_Indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_Anim = Object.GetComponent<Samurai.UI.cMbUIInOutAnimationTween>();

			m_Kunoichi_Spr1 = m_Indexer.getComponent<UISprite>( "Kunoichi1" );
			m_Kunoichi_Spr2 = m_Indexer.getComponent<UISprite>( "Kunoichi2" );
			m_Kunoichi_Spr3 = m_Indexer.getComponent<UISprite>( "Kunoichi3" );

			m_KunoichiAdd_Spr1 = m_Indexer.getComponent<UISprite>( "Kunoichi_Add1" );
			m_KunoichiAdd_Spr2 = m_Indexer.getComponent<UISprite>( "Kunoichi_Add2" );
			m_KunoichiShadow_Spr = m_Indexer.getComponent<UISprite>( "Kunoichi_Shadow" );

			m_Jewel_Spr = m_Indexer.getComponent<UISprite>( "Jewel" );

			m_Kamon_Spr = m_Indexer.getComponent<UISprite>( "Kamon" );
			m_KamonAdd_Spr = m_Indexer.getComponent<UISprite>( "Kamon_Add" );

			m_LevelBefore_Lbl = m_Indexer.getComponent<UILabel>( "Lv_Before" );
			m_LevelAfter_Lbl = m_Indexer.getComponent<UILabel>( "Lv_After" );
			m_KunoichiName_Lbl = m_Indexer.getComponent<UILabel>( "KunoichiName" );
			m_Kamon_Spr2 = m_Indexer.getComponent<UISprite>( "Kamon2" );

			m_Button = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>( "Button" );

			// Command&Skill用
			m_CommandSkillGrid = m_Indexer.getComponent<UIGrid>( "CommandSkillGrid" );

			m_ObiTop = m_Indexer.getComponent<TweenPosition>( "ObiTop" );

			this.ShowInit();
		}

		/// <summary>
		/// Start関数.
		/// </summary>
		public override void Start()
		{
			// Sets IsInitialize, which Execute and Update wait on.
			this.InitializeEnd();
		}

		/// <summary>
		/// Update関数.
		/// </summary>
		public override void Update()
		{
			if( !IsInitialize )
			{
				return;
			}
			if( IsPlaying )
			{
				return;
			}

			// m_Press is true only on frames where the button state equals Release.
			m_Press = m_Button.State == eBtnState.Release;
		}
	}
}
