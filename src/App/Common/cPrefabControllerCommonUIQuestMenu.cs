/*
 * A modal in-field quest menu with BGM, SE and voice volume sliders, seven battle option toggles,
 * a retire button backed by a confirmation dialog, and the current quest title. Create must run
 * first. It loads the player's kunoichi voice cue sheet and instantiates the sliders, toggles and
 * retreat dialog from their bundles, and only then instantiates the menu prefab itself. Awake next
 * parents those parts into named slots, fills the title, wires the handlers and loads the current
 * option values. Execute shows the menu and loops one frame at a time on the button flags that
 * Update samples, until the menu is closed, an encounter is reported or retiring is confirmed;
 * Retire then gives the caller the result. Every handler writes ParamManager.Option and applies it
 * at once, but saving happens only at the end of Execute and only if something changed.
 */
using System.Collections;
using System;
using UnityEngine;
using Samurai.Sound;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Common
{
	//============================================================
	// 戦闘システム画面操作部品制御
	//============================================================
	public class cPrefabControllerCommonUIQuestMenu : aPrefabController
	{
		/// <summary>
		/// Assigned to the Resolution of all three volume sliders in Awake.
		/// </summary>
		private	const int					RESOLUTION = 10;				// ボリュームの分解能
		/// <summary>
		/// Minimum interval in seconds between preview SE plays while the SE slider is held; see
		/// onUpdatePressedSE.
		/// </summary>
		private	const float					PLAY_SE_WAIT_SEC = 0.5f;		// SE鳴らす間隔

		/// <summary>
		/// Cue played from m_VoiceCueSheetName each time the voice slider is released.
		/// </summary>
		private const string				s_SampleVoice = "kunoichi_battle_0001";
	
		//------------------------------------------------------------
		// メンバー変数
		//------------------------------------------------------------
		private	bool							m_PressRetire;			// ボタン押下状態（撤退ボタン）
		/// <summary>
		/// These press flags are recomputed on every Update from the button states and read by
		/// Execute on its next frame.
		/// </summary>
		private	bool							m_PressClose;			// ボタン押下状態（閉じるボタン）
		private	bool							m_PressBackFilter;		// ボタン押下状態（領域外）
		/// <summary>
		/// Set true only by a Yes answer in the retreat dialog, and set false when an encounter
		/// interrupts that dialog.
		/// </summary>
		private bool							m_Retire;				// 撤退するか
		/// <summary>
		/// Set by every option handler; Execute saves the options only when this is true.
		/// </summary>
		private	bool							m_SaveFlag;				// 保存完了フラグ
		
		private Samurai.UI.cMbUIControlIndexer	m_Indexer;				// UIパーツ取得用インデクサ用変数
		private Samurai.UI.cMbUIControlButton	m_ButtonRetire;			// ボタンパーツ（撤退ボタン）用変数
		private Samurai.UI.cMbUIControlButton	m_ButtonClose;			// ボタンパーツ（閉じるボタン）用変数
		private	Samurai.UI.cMbUIControlButton	m_ButtonBackFilter;		// ボタンパーツ（領域外）用変数
		private	UIScrollView					m_ScrollView;			// スクロールビュー用変数

		private	cPrefabControllerCommonSlider			m_SliderBGM;		// プレハブコントローラ（スライダー部品）用変数（BGM音量）
		private	cPrefabControllerCommonSlider			m_SliderSE;			// プレハブコントローラ（スライダー部品）用変数（SE音量）
		private	cPrefabControllerCommonSlider			m_SliderVOICE;		// プレハブコントローラ（スライダー部品）用変数（VOICE音量）
		private	cPrefabControllerCommonToggleSwitch		m_ToggleEffect;		// プレハブコントローラ（トグルスイッチ）用変数（スキルカットインエフェクト）
		private	cPrefabControllerCommonToggleSwitch		m_ToggleDemoSpeed;	// プレハブコントローラ（トグルスイッチ）用変数（演出速度 : 奥義・スキル)
		private	cPrefabControllerCommonToggleSwitch		m_ToggleDemoSpeedWave;	// プレハブコントローラ（トグルスイッチ）用変数（演出速度 : ウェーブ)
		private	cPrefabControllerCommonToggleSwitch		m_ToggleAuto;			// プレハブコントローラ（トグルスイッチ）用変数（オート）
		private	cPrefabControllerCommonToggleSwitch		m_ToggleAutoWave;		// プレハブコントローラ（トグルスイッチ）用変数（オート : ウェーブ）
		private	cPrefabControllerCommonToggleSwitch		m_ToggleAutoCommand;	// プレハブコントローラ（トグルスイッチ）用変数（オート）固定出力
		private	cPrefabControllerCommonToggleSwitch		m_ToggleAutoCommandWave;// プレハブコントローラ（トグルスイッチ）用変数（オート : ウェーブ）固定出力
		/// <summary>
		/// Created in Create, rooted under this menu's object, and shown or hidden only from
		/// Execute.
		/// </summary>
		private cPrefabControllerFieldUIRetreat	m_Dialog;				// プレハブコントローラ（撤退ダイアログ）用変数

		/// <summary>
		/// Accumulates Time.deltaTime between preview SE plays while the SE slider is pressed.
		/// </summary>
		private	float							m_SeWaitSec;			// SE鳴らす間隔カウンタ
		private	bool							m_VoicePlayFlag;		// ボイス再生済みフラグ（ドラッグ中に何度も鳴らないように）

		//2013/07/17　ソーシャル
		private	bool							m_isTower;

		private UISprite m_MuteBGM;
		private UISprite m_MuteSE;
		private UISprite m_MuteVOICE;
		private UILabel m_LabelQuestIndex;
		private UILabel m_LabelQuestName;
		/// <summary>
		/// Both title strings stay empty when there is no field data or no quest table entry,
		/// leaving the labels blank.
		/// </summary>
		private string m_StringQuestIndex = string.Empty;
		private string m_StringQuestName = string.Empty;

		// ボイスキューシート名一時保管用
		private string m_VoiceCueSheetName = string.Empty;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cPrefabControllerCommonUIQuestMenu(aSceneController parentScene) : base(parentScene)
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cPrefabControllerCommonUIQuestMenu(aSceneController parentScene, bool isTower) : base(parentScene)
		{
			// Makes Awake show the tower floor title instead of the field quest title.
			m_isTower = isTower;
		}

		//------------------------------------------------------------
		// プロパティ
		//------------------------------------------------------------

		private Color MuteColor
		{
			get
			{
				// Mute icons take this color when their volume is 0, and NoMuteColor otherwise.
				return Color.red;
			}
		}

		private Color NoMuteColor
		{
			get
			{
				return Color.white;
			}
		}

		/// <summary>
		/// 撤退するか
		/// </summary>
		/// <returns></returns>
		public bool Retire
		{
			get { return m_Retire; }
		}

		/// <summary>
		/// プレハブ初期化
		/// </summary>
		public override void Awake()
		{
			this.m_childHideOff = true;

			m_Indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			this.m_ButtonRetire = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("button_retire");
			this.m_ButtonClose = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("button_close");
			this.m_ButtonBackFilter = m_Indexer.getComponent<Samurai.UI.cMbUIControlButton>("BackFilter");
			m_ScrollView = m_Indexer.getComponent<UIScrollView>("ScrollView");
			
			// The slider and toggle controllers are null until Create builds them, so Awake must
			// run after Create has instantiated them.
			CSTransform.SetParentNoChangeLocalTransform( this.m_SliderBGM.Object, m_Indexer.getGameObject("slider_bgm"), true );
			CSTransform.SetParentNoChangeLocalTransform( this.m_SliderSE.Object, m_Indexer.getGameObject("slider_se"), true );
			CSTransform.SetParentNoChangeLocalTransform( this.m_SliderVOICE.Object, m_Indexer.getGameObject("slider_voice"), true );
			CSTransform.SetParentNoChangeLocalTransform( this.m_ToggleEffect.Object, m_Indexer.getGameObject("toggle_effect"), true );
			CSTransform.SetParentNoChangeLocalTransform( this.m_ToggleDemoSpeed.Object, m_Indexer.getGameObject("toggle_demospeed"), true );
			CSTransform.SetParentNoChangeLocalTransform( this.m_ToggleDemoSpeedWave.Object, m_Indexer.getGameObject("toggle_demospeed_wave"), true );
			CSTransform.SetParentNoChangeLocalTransform( this.m_ToggleAuto.Object, m_Indexer.getGameObject("toggle_auto"), true );
			CSTransform.SetParentNoChangeLocalTransform( this.m_ToggleAutoWave.Object, m_Indexer.getGameObject("toggle_auto_wave"), true );
			CSTransform.SetParentNoChangeLocalTransform( this.m_ToggleAutoCommand.Object, m_Indexer.getGameObject("toggle_autocommand"), true );
			CSTransform.SetParentNoChangeLocalTransform( this.m_ToggleAutoCommandWave.Object, m_Indexer.getGameObject("toggle_autocommand_wave"), true );

			UIPanel panel = Object.GetComponent<UIPanel>();
			if( panel != null ){
				// Every part is drawn two depth levels above this panel so that it sits over the
				// panel's contents.
				m_SliderBGM.setDepth( panel.depth + 2 );
				m_SliderSE.setDepth( panel.depth + 2 );
				m_SliderVOICE.setDepth( panel.depth + 2 );
				m_ToggleEffect.setDepth( panel.depth + 2 );
				m_ToggleDemoSpeed.setDepth( panel.depth + 2 );
				m_ToggleDemoSpeedWave.setDepth( panel.depth + 2 );
				m_ToggleAuto.setDepth( panel.depth + 2 );
				m_ToggleAutoWave.setDepth( panel.depth + 2 );
				m_ToggleAutoCommand.setDepth( panel.depth + 2 );
				m_ToggleAutoCommandWave.setDepth( panel.depth + 2 );
			}

			m_MuteBGM = m_Indexer.getComponent<UISprite>("mute_bgm");
			m_MuteSE = m_Indexer.getComponent<UISprite>("mute_se");
			m_MuteVOICE = m_Indexer.getComponent<UISprite>("mute_voice");

			//2013/07/17　ソーシャル
			if( m_isTower == true ){
				m_StringQuestIndex = string.Empty;
				// In tower mode only the name label is filled, with the enterable floor, and the
				// index label stays empty.
				m_StringQuestName = string.Format(Text.Get("TowerMainFloorDetail"), ParamManager.Tower.EnterableFloor);
			}else{
				var field = ParamManager.FieldData;
				if (field != null) {
					// A nonzero multiplayQuestID takes the titles from the multiplay field data;
					// otherwise the field ID is looked up in QuestTable, and a missing entry
					// leaves the titles empty.
					if (field.multiplayQuestID != 0) {
						var multiplayQuestData = GameManager.ParamManager.MultiplayFieldData.Data;
						m_StringQuestIndex = multiplayQuestData.PartTitle;
						m_StringQuestName = string.Format(Text.Get("FieldMenuStageNameFormat"), multiplayQuestData.Title);
					} else {
						var index = field.ID;
						var questData = ParamManager.QuestTable.get(index);
						if (questData != null) {
							m_StringQuestIndex = questData.PartTitle;
							m_StringQuestName = string.Format(Text.Get("FieldMenuStageNameFormat"), questData.Title);
						}
					}
				}
			}
			m_LabelQuestIndex = m_Indexer.getComponent<UILabel>("text_quest_index");
			m_LabelQuestName = m_Indexer.getComponent<UILabel>("text_quest_name");
			m_LabelQuestIndex.text = m_StringQuestIndex;
			m_LabelQuestName.text = m_StringQuestName;

			// スライダー部品の初期化
			m_SliderBGM.Resolution = RESOLUTION;
			m_SliderSE.Resolution = RESOLUTION;
			m_SliderVOICE.Resolution = RESOLUTION;
			m_SliderBGM.OnChangeValue = this.onChangeValueBGM;
			m_SliderSE.OnChangeValue = this.onChangeValueSE;
			m_SliderVOICE.OnChangeValue = this.onChangeValueVOICE;
			m_ToggleEffect.OnChangeValue = this.onChangeValueEffect;
			m_ToggleDemoSpeed.OnChangeValue = this.onChangeValueDemoSpeed;
			m_ToggleDemoSpeedWave.OnChangeValue = this.onChangeValueDemoSpeedWave;
			m_ToggleAuto.OnChangeValue = this.onChangeValueAuto;
			m_ToggleAutoWave.OnChangeValue = this.onChangeValueAutoWave;
			m_ToggleAutoCommand.OnChangeValue = this.onChangeValueAutoCommand;
			m_ToggleAutoCommandWave.OnChangeValue = this.onChangeValueAutoCommandWave;
			// Pressing the SE slider arms an immediate preview, and holding it repeats one every
			// PLAY_SE_WAIT_SEC.
			m_SliderSE.OnUpdatePressed = this.onUpdatePressedSE;
			m_SliderSE.OnPress = this.onPressSE;
			// Releasing the voice slider applies the value again and plays the sample voice once,
			// while changes during the drag still go through onChangeValueVOICE.
			m_SliderVOICE.OnRelease = this.onReleaseVOICE;

			// 初期値設定
			m_SliderBGM.setValue( ParamManager.Option.BgmVolume );
			m_SliderSE.setValue( ParamManager.Option.SeVolume );
			m_SliderVOICE.setValue( ParamManager.Option.VoiceVolume );
			// The toggles start from the stored option flags, one ePlayerOptionFlag per toggle.
			m_ToggleEffect.Status = ParamManager.Option.GetFlag( ePlayerOptionFlag.BattleEffect );
			m_ToggleDemoSpeed.Status = ParamManager.Option.GetFlag( ePlayerOptionFlag.BattleDemoSpeed );
			m_ToggleDemoSpeedWave.Status = ParamManager.Option.GetFlag( ePlayerOptionFlag.BattleDemoSpeedWave );
			m_ToggleAuto.Status = ParamManager.Option.GetFlag( ePlayerOptionFlag.AutoBattle );
			m_ToggleAutoWave.Status = ParamManager.Option.GetFlag( ePlayerOptionFlag.AutoBattleWave );
			m_ToggleAutoCommand.Status = ParamManager.Option.GetFlag( ePlayerOptionFlag.AutoBattleCommand );
			m_ToggleAutoCommandWave.Status = ParamManager.Option.GetFlag( ePlayerOptionFlag.AutoBattleCommandWave );

			// 初回戦闘チュートリアル中だけリタイアボタンを隠す
			if( ParamManager.TutorialTable.IsPlayingFirstTutorial ){
				// Execute also turns off the underlying button component during this same
				// tutorial.
				m_ButtonRetire.Mode = eBtnInputMode.Disable;
			}

			// スクロール位置を上端にリセット
			m_ScrollView.ResetPosition();
			m_ScrollView.UpdateScrollbars(true);
			m_ScrollView.RestrictWithinBounds(true, false, true);

			this.ShowInit();
		}

		public IEnumerator Create()
		{
			cResourceManager	resourceMng = ParentScene.ResourceManager;

			// ボイスキューシート読み込み
			m_VoiceCueSheetName = string.Format( "VO_KUNOICHI_{0:D3}", (int)ParamManager.Player.Kunoichi.ID );
			// The cue sheet name is the kunoichi ID padded to three digits; for example, ID 7
			// gives "VO_KUNOICHI_007". It is loaded before the parts and released at the end of
			// Execute.
			yield return cGameManager.StartCoroutine( cSoundManager.GetInstance ().LoadCueSheet( m_VoiceCueSheetName ) );

			// スライダー部品の初期化
			string abName = "UI/Common/Slider";
			cAssetBundle ab = resourceMng.Load( abName );
			// Each bundle is polled until it has loaded, instantiated as many times as needed from
			// one loaded object, and then unloaded.
			while( ab.IsLoading ){ yield return null; }

			this.m_SliderBGM = new cPrefabControllerCommonSlider( this.ParentScene );
			resourceMng.InstantiatePrefabUI( ab.Object, this.m_SliderBGM, eLayer.UI );

			this.m_SliderSE = new cPrefabControllerCommonSlider( this.ParentScene );
			resourceMng.InstantiatePrefabUI( ab.Object, this.m_SliderSE, eLayer.UI );

			this.m_SliderVOICE = new cPrefabControllerCommonSlider( this.ParentScene );
			resourceMng.InstantiatePrefabUI( ab.Object, this.m_SliderVOICE, eLayer.UI );
			this.m_SliderVOICE.setMoveCheck( false );

			ab.Unload();

			// トグルスイッチ部品の初期化
			abName = "UI/Common/ToggleSwitch";
			ab = resourceMng.Load( abName );
			while( ab.IsLoading ){ yield return null; }

			this.m_ToggleEffect = new cPrefabControllerCommonToggleSwitch( this.ParentScene );
			resourceMng.InstantiatePrefabUI( ab.Object, this.m_ToggleEffect, eLayer.UI );
			this.m_ToggleDemoSpeed = new cPrefabControllerCommonToggleSwitch( this.ParentScene );
			resourceMng.InstantiatePrefabUI( ab.Object, this.m_ToggleDemoSpeed, eLayer.UI );
			this.m_ToggleDemoSpeedWave = new cPrefabControllerCommonToggleSwitch( this.ParentScene );
			resourceMng.InstantiatePrefabUI( ab.Object, this.m_ToggleDemoSpeedWave, eLayer.UI );
			this.m_ToggleAuto = new cPrefabControllerCommonToggleSwitch( this.ParentScene );
			resourceMng.InstantiatePrefabUI( ab.Object, this.m_ToggleAuto, eLayer.UI );
			this.m_ToggleAutoWave = new cPrefabControllerCommonToggleSwitch( this.ParentScene );
			resourceMng.InstantiatePrefabUI( ab.Object, this.m_ToggleAutoWave, eLayer.UI );
			this.m_ToggleAutoCommand = new cPrefabControllerCommonToggleSwitch( this.ParentScene );
			resourceMng.InstantiatePrefabUI( ab.Object, this.m_ToggleAutoCommand, eLayer.UI );
			this.m_ToggleAutoCommandWave = new cPrefabControllerCommonToggleSwitch( this.ParentScene );
			resourceMng.InstantiatePrefabUI( ab.Object, this.m_ToggleAutoCommandWave, eLayer.UI );

			ab.Unload();


			// 撤退ダイアログの初期化
			abName = "UI/Field/UIRetreat";
			ab = resourceMng.Load( abName );
			while( ab.IsLoading ){ yield return null; }

			this.m_Dialog = new cPrefabControllerFieldUIRetreat( this.ParentScene );
			resourceMng.InstantiatePrefabUI( ab.Object, this.m_Dialog, eLayer.UI );
			ab.Unload();

			// クエストメニューUIの初期化
			abName = "UI/Common/UIQuestMenu";
			ab = resourceMng.Load( abName );
			while( ab.IsLoading ){ yield return null; }
			
			// This menu's own prefab is instantiated last, once every part that Awake adopts
			// already exists.
			resourceMng.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload();

			// Needs Object, which exists only after the menu prefab was instantiated just above.
			this.m_Dialog.setRootObject( Object );

			yield break;
		}

		/// <summary>
		/// 通常更新処理
		/// </summary>
		public override void Start()
		{
			// After InitializeEnd, Update starts sampling the button states.
			this.InitializeEnd();
		}

		/// <summary>
		/// 通常更新処理
		/// </summary>
		public override void Update()
		{
			if (this.IsInitialize == false)
			{
				return;
			}

			if (this.IsPlaying == true)
			{
				return;
			}

			// ボタン押下状態取得
			this.m_PressClose = this.m_ButtonClose.State == eBtnState.Release;
			this.m_PressRetire = this.m_ButtonRetire.State == eBtnState.Release;
			this.m_PressBackFilter = this.m_ButtonBackFilter.State == eBtnState.Release;
		}

		/// <summary>
		/// 処理実行
		/// </summary>
		public IEnumerator Execute( aFieldController FieldController = null )
		{
			// 初回戦闘チュートリアルで撤退を無効化
			if( GameManager.ParamManager.TutorialTable.IsPlayingFirstTutorial ){
				// Disables the button component itself in addition to the Disable mode that Awake
				// set.
				m_ButtonRetire.button.isEnabled = false;
			}

			this.Show();
			SoundManager.PlaySE( ePermanentlySE.se009_DialogOpen );
			
			while (true)
			{
				// Yielding first gives Update a frame to sample the buttons after Show.
				yield return null;

				// 破棄済み
				if (this.Object == false)
				{
					yield break;
				}

				// 他デバイスで切断などが起きた場合、ダイアログを閉じる
				if( FieldController != null && FieldController.checkEncount() == true ){
					// An encounter reported by the field controller closes the menu without
					// setting m_Retire.
					break;
				}
				// 閉じるボタン or 領域外クリック押下判定
				else if( this.m_PressClose || this.m_PressBackFilter || this.BackButton == true)
				{
					// 何もせず終了する
					break;
				}
				// 撤退ボタン押下判定
				else if (this.m_PressRetire)
				{
					// 撤退ダイアログを開く
					this.m_Dialog.Show();
					// While the retreat dialog is open, the inner loop reads only its Yes and No
					// flags and ignores the menu's own buttons.
					SoundManager.PlaySE( ePermanentlySE.se009_DialogOpen );

					// 撤退ダイアログ制御
					while (true)
					{
						yield return null;
						
						// 破棄済み
						if (this.Object == false)
						{
							yield break;
						}

						// 他デバイスで切断などが起きた場合、ダイアログを閉じる
						if( FieldController != null && FieldController.checkEncount() == true ){
							// An encounter during the confirmation cancels the retire and then
							// ends the menu through the check below.
							this.m_Retire = false;
							break;
						}
						// はい押下時
						else if (this.m_Dialog.YesPress)
						{
							// The outer loop breaks right after the dialog is hidden.
							this.m_Retire = true;

							// ダイアログ閉じるのはでこちらで行う
							break;
						}
						// いいえ押下時
						else if (this.m_Dialog.NoPress)
						{
							// ダイアログ閉じるのはでこちらで行う
							break;
						}
					}

					// 撤退ダイアログを閉じる
					this.m_Dialog.Hide();

					// 撤退するなら処理を抜ける
					if (this.m_Retire)
					{
						// A No answer skips this break, so the outer loop resumes and the player
						// can choose again.
						break;
					}
				}
			}

			// 設定保存
			if( m_SaveFlag ){
				// The options are saved once here rather than on every slider step.
				ParamManager.Option.Save();
			}

			// ダイアログ非表示
			this.Hide();

			// 「はい」で抜けた時はキャンセルSEを鳴らさない
			if( m_Dialog.YesPress == false ){
				// Every exit except a Yes answer plays the cancel sound, including closing on an
				// encounter.
				SoundManager.PlaySE(ePermanentlySE.se003_Cancel);
			}

			// ボイスキューシート破棄
			cSoundManager.GetInstance().ReleaseCueSheet( m_VoiceCueSheetName );

			// Waits for the hide animation unless the object is destroyed first.
			while( this.IsPlaying == true )
			{
				yield return null;

				if( Object == false )
				{
					yield break;
				}
			}
		}

		/// <summary>
		/// プレハブ終了処理
		/// </summary>
		public override void OnDestroy()
		{
			// The parts are separate controllers, so each is destroyed explicitly when this menu
			// is destroyed.
			if( this.m_SliderBGM != null ){ this.m_SliderBGM.Destroy(); }
			if( this.m_SliderSE != null ){ this.m_SliderSE.Destroy(); }
			if( this.m_SliderVOICE != null ){ this.m_SliderVOICE.Destroy(); }
			if( this.m_ToggleEffect != null ){ this.m_ToggleEffect.Destroy(); }
			if( this.m_ToggleDemoSpeed != null ){ this.m_ToggleDemoSpeed.Destroy(); }
			if( this.m_ToggleAuto != null ){ this.m_ToggleAuto.Destroy(); }
			if( this.m_Dialog != null ){ this.m_Dialog.Destroy(); }
		}

		public override void Show( float delay = 0.0f )
		{
			// Each part is its own controller, so the same delay is forwarded to every one of
			// them.
			base.Show( delay );
			this.m_SliderBGM.Show( delay );
			this.m_SliderSE.Show( delay );
			this.m_SliderVOICE.Show( delay );
			this.m_ToggleEffect.Show( delay );
			this.m_ToggleDemoSpeed.Show( delay );
			this.m_ToggleDemoSpeedWave.Show( delay );
			this.m_ToggleAuto.Show( delay );
			this.m_ToggleAutoWave.Show( delay );
			this.m_ToggleAutoCommand.Show( delay );
			this.m_ToggleAutoCommandWave.Show( delay );
		}

		public override void Hide( float delay = 0.0f )
		{
			base.Hide( delay );
		}

		//------------------------------------------------------------
		// イベントハンドラ
		//------------------------------------------------------------
		/// <summary>
		/// BGM値変化時イベント
		/// </summary>
		/// <param name="value">BGM音量</param>
		private void onChangeValueBGM( int value )
		{
			// A volume of 0 tints the mute icon red, and any other value tints it white.
			m_MuteBGM.color = value != 0 ? NoMuteColor : MuteColor;

			ParamManager.Option.BgmVolume = value;
			// The option is applied on every change, but it is written to storage only once
			// Execute ends.
			ParamManager.Option.Apply();
			m_SaveFlag = true;
		}

		/// <summary>
		/// SE値変化時イベント
		/// </summary>
		/// <param name="value">SE音量</param>
		private void onChangeValueSE( int value )
		{
			m_MuteSE.color = value != 0 ? NoMuteColor : MuteColor;

			ParamManager.Option.SeVolume = value;
			ParamManager.Option.Apply();
			m_SaveFlag = true;
		}

		/// <summary>
		/// VOICE値変化時イベント
		/// </summary>
		/// <param name="value">VOICE音量</param>
		private void onChangeValueVOICE( int value )
		{
			m_MuteVOICE.color = value != 0 ? NoMuteColor : MuteColor;

			ParamManager.Option.VoiceVolume = value;
			ParamManager.Option.Apply();
			m_SaveFlag = true;
		}

		/// <summary>
		/// VOICE変化終了時イベント
		/// </summary>
		/// <param name="value">Voice音量</param>
		private void onReleaseVOICE( int value )
		{
			// Repeats the change handling before the sample voice plays from the cue sheet that
			// Create loaded.
			m_MuteVOICE.color = value != 0 ? NoMuteColor : MuteColor;

			ParamManager.Option.VoiceVolume = value;
			ParamManager.Option.Apply();
			// サンプルボイス再生
			SoundManager.PlayVoice( m_VoiceCueSheetName, s_SampleVoice );
			m_SaveFlag = true;
		}

		/// <summary>
		/// Effect値変化時イベント
		/// </summary>
		/// <param name="value">skillCutIn表示フラグ</param>
		private void onChangeValueEffect( bool value )
		{
			// The seven toggle handlers differ only in which ePlayerOptionFlag they set.
			ParamManager.Option.SetFlag( ePlayerOptionFlag.BattleEffect, value );
			ParamManager.Option.Apply();
			m_SaveFlag = true;
		}

		/// <summary>
		/// DemoSpeed値変化時イベント
		/// </summary>
		/// <param name="value">演出速度</param>
		private void onChangeValueDemoSpeed( bool value )
		{
			ParamManager.Option.SetFlag( ePlayerOptionFlag.BattleDemoSpeed, value );
			ParamManager.Option.Apply();
			m_SaveFlag = true;
		}

		/// <summary>
		/// DemoSpeedWave値変化時イベント
		/// </summary>
		/// <param name="value">演出速度　ウェーブ</param>
		private void onChangeValueDemoSpeedWave( bool value )
		{
			ParamManager.Option.SetFlag( ePlayerOptionFlag.BattleDemoSpeedWave, value );
			ParamManager.Option.Apply();
			m_SaveFlag = true;
		}

		/// <summary>
		/// Auto値変化時イベント
		/// </summary>
		/// <param name="value">オート</param>
		private void onChangeValueAuto( bool value )
		{
			ParamManager.Option.SetFlag( ePlayerOptionFlag.AutoBattle, value );
			ParamManager.Option.Apply();
			m_SaveFlag = true;
		}

		/// <summary>
		/// AutoWave値変化時イベント
		/// </summary>
		/// <param name="value">オート　ウェーブ</param>
		private void onChangeValueAutoWave( bool value )
		{
			ParamManager.Option.SetFlag( ePlayerOptionFlag.AutoBattleWave, value );
			ParamManager.Option.Apply();
			m_SaveFlag = true;
		}

		/// <summary>
		/// AutoCommand値変化時イベント
		/// </summary>
		/// <param name="value">オート　固定出力</param>
		private void onChangeValueAutoCommand( bool value )
		{
			ParamManager.Option.SetFlag( ePlayerOptionFlag.AutoBattleCommand, value );
			ParamManager.Option.Apply();
			m_SaveFlag = true;
		}

		/// <summary>
		/// AutoCommandWave値変化時イベント
		/// </summary>
		/// <param name="value">オート　固定出力　ウェーブ</param>
		private void onChangeValueAutoCommandWave( bool value )
		{
			ParamManager.Option.SetFlag( ePlayerOptionFlag.AutoBattleCommandWave, value );
			ParamManager.Option.Apply();
			m_SaveFlag = true;
		}

		/// <summary>
		/// SE変化中イベント
		/// </summary>
		/// <param name="value">SE音量</param>
		private void onUpdatePressedSE( int value )
		{
			// Runs while the slider is held. Frames add deltaTime until the counter reaches 0.5,
			// then one preview plays and the counter resets to 0, so previews come about every
			// half second.
			if( m_SeWaitSec >= PLAY_SE_WAIT_SEC ){
				SoundManager.PlaySE( "se001" );
				m_SeWaitSec = 0.0f;
			}else{
				m_SeWaitSec += Time.deltaTime;
			}
		}

		/// <summary>
		/// SE変化開始イベント
		/// </summary>
		/// <param name="value">SE音量</param>
		private void onPressSE( int value )
		{
			// 1フレーム目で鳴らす
			m_SeWaitSec = PLAY_SE_WAIT_SEC;
		}
	}
}
