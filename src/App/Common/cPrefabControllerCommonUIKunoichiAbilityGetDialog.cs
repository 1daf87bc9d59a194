/*
 * Shows a dialog announcing a command or skill that a kunoichi gained. Create instantiates the
 * dialog and builds two icon buttons under IconParent, one for commands and one for skills.
 * SetAbility picks which icon and text to fill, and Execute runs the dialog: it waits for
 * initialization, shows the dialog and the chosen icon, plays a sound, waits for the background
 * button's release or the back button, and hides it again. The calls must come in the order
 * Create, SetAbility, Execute.
 */
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Common
{
	public class cPrefabControllerCommonUIKunoichiAbilityGetDialog : aPrefabController
	{
		UnityEngine.GameObject			m_IconParent;
		UILabel							m_Name;
		UILabel							m_Detail;
		UnityEngine.GameObject			m_CommandGet;
		UnityEngine.GameObject			m_SkillGet;
		cMbUIControlButton				m_BgButton;

		cPrefabControllerCommonUICommandSkillButton m_CommandThumb;
		cPrefabControllerCommonUICommandSkillButton m_SkillThumb;

		/// <summary>
		/// Set by SetAbility and read by DispThumb, so SetAbility must run before Execute shows the
		/// icon.
		/// </summary>
		bool							m_IsCommand;

		public cPrefabControllerCommonUIKunoichiAbilityGetDialog( aSceneController parentScene ) : base(parentScene)
		{
		
		}

		// 生成
		public override void Awake()
		{
			cMbUIControlIndexer i = Object.GetComponent<cMbUIControlIndexer>();
			
			// GameObjectの参照を取得
			m_IconParent	= i.getGameObject("IconParent");
			m_CommandGet	= i.getGameObject("CommandGet");
			m_SkillGet		= i.getGameObject("SkillGet");

			// UI部品の参照を取得
			m_Name			= i.getComponent<UILabel>("Name");
			m_Detail		= i.getComponent<UILabel>("Detail");
			m_BgButton		= i.getComponent<cMbUIControlButton>("BgButton");

			ShowInit();
		}

		public System.Collections.IEnumerator Create( eLayer layer )
		{
			cResourceManager rm = ParentScene.ResourceManager;
			//
			cAssetBundle this_ab = rm.Load("UI/Common/UIKunoichiAbilityGetDialog");
			while (this_ab.IsLoading) {
				yield return null;
			}
			rm.InstantiatePrefabUI(this_ab.Object, this, layer);

			//コマンドボタン
			m_CommandThumb = new cPrefabControllerCommonUICommandSkillButton(ParentScene);
			// The true argument builds the command icon. The skill icon below is built with false.
			yield return cGameManager.StartCoroutine(m_CommandThumb.Create(true, layer));
			m_CommandThumb.setRootObject( m_IconParent );

			//スキルボタン
			m_SkillThumb = new cPrefabControllerCommonUICommandSkillButton(ParentScene);
			yield return cGameManager.StartCoroutine(m_SkillThumb.Create(false, layer));
			m_SkillThumb.setRootObject( m_IconParent );
		}

		public void SetAbility( cKunoichi kuno, int index, bool isCmd )
		{
			// Only one icon is filled per call. The other keeps whatever it showed before.
			m_IsCommand = isCmd;
			if( m_IsCommand )
			{
				SetCommand( kuno, index );
			}
			else
			{
				SetSkill( kuno, index );
			}
		}

		public IEnumerator Execute()
		{
			while( !IsInitialize ) 
			{
				yield return null;
			}

			// 最初は非表示にしておく
			ShowInit();

			// 先にルートオブジェクトをアクティブにしておかないと
			// 後続のボタン非表示処理が働かないので、ここで表示処理をしておく。
			DispThumb( true );

			// 次にアニメ開始
			Show( 0.0f );
			SoundManager.PlaySE( "se389" );
			if( IsPlaying ) {
				yield return null;
			}

			while( true )
			{
				// Polls every frame. Releasing the background button or pressing back ends the
				// wait.
				if( m_BgButton.State == eBtnState.Release || BackButton ) {
					break;
				}
				yield return null;
			}

			// 非表示
			Hide( 0.0f );
			DispThumb( false );
			if( IsPlaying ) {
				yield return null;
			}
		}

		public override void Start()
		{
			// 初期化完了
			InitializeEnd();
		}

		public override void Update()
		{
			if( !IsInitialize )
			{
				return;
			}

			if( IsPlaying ){
				return;
			}
		}

		void SetCommand( cKunoichi kuno, int index )
		{
			// The index selects a command through the kunoichi data. The same index is passed on
			// to the icon.
			cKunoichiCommandData cmd_data = ParamManager.getKunoichiCommandData( kuno.Data.getCommand( index ) );

			m_CommandThumb.SetCommandData( kuno, index, false, true );
			// Command icons are drawn at 0.7 scale and skill icons at 1.2. Input is turned off so
			// the icon is not clickable.
			m_CommandThumb.SetIconScale( 0.7f );
			m_CommandThumb.ButtonMode = eBtnInputMode.NoInput;		

			m_Name.text = cmd_data.Name;
			m_Detail.text = cmd_data.Flavor;

			// Shows the "command gained" header and hides the "skill gained" one. SetSkill does
			// the opposite.
			CSTransform.SetSafeActive( m_CommandGet, true );
			CSTransform.SetSafeActive( m_SkillGet,false );
		}

		void SetSkill( cKunoichi kuno, int index )
		{
			cKunoichiSkillData skill_data = ParamManager.getKunoichiSkillData( kuno.Data.getSkill( index ) );

			m_SkillThumb.SetIconScale( 1.2f );
			m_SkillThumb.SetSkillData( kuno, index, false, true );
			m_SkillThumb.ButtonMode = eBtnInputMode.NoInput;

			m_Name.text = skill_data.Name;
			m_Detail.text = skill_data.Flavor;

			CSTransform.SetSafeActive( m_CommandGet, false );
			CSTransform.SetSafeActive( m_SkillGet,true );          
		}

		/// <summary>
		/// Shows or hides only the icon chosen by m_IsCommand, with no delay.
		/// </summary>
		void DispThumb( bool isShow )
		{
			if( m_IsCommand )
			{
				if( isShow )
				{
					m_CommandThumb.Show( 0.0f );
				}
				else
				{
					m_CommandThumb.Hide( 0.0f );
				}
			}
			else
			{
				if( isShow )
				{
					m_SkillThumb.Show(0.0f);
				}
				else
				{
					m_SkillThumb.Hide( 0.0f );
				}
			}
		}

	}
}
