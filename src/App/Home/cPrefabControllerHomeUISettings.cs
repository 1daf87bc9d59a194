/*
 * Builds and runs the home Settings screen: three volume sliders, for BGM, SE and VOICE, and nine
 * on/off switches, all read from and written back to ParamManager.Option. Create loads the shared
 * slider and toggle prefabs and instantiates each control, then instantiates this controller's own
 * layout prefab. Awake then parents every control under its named root, wires the callbacks and
 * loads the stored values. Each callback writes its value to the options and calls Apply, except
 * the resolution switch, which only records a request in ChangeResolution. The owning scene must
 * set CueSheetName and CanSetting after Create has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.Sound;

// ホーム画面のSettingsシーン用
namespace Samurai.App.Home{
	public class cPrefabControllerHomeUISettings : aPrefabController {
		public cPrefabControllerHomeUISettings(aSceneController parentScene) : base(parentScene){}
		
		//---------------------------------------
		// private属性
		//---------------------------------------
		private const int RESOLUTION = 10;
		
		// SEを連続再生する間隔
		private const float PLAY_SE_WAIT_SEC = 0.5f;
		// 効果音のボイスキューシート名とキュー名
		private string m_CueSheetName;
		/// <summary>
		/// Cue name played from the sheet named by CueSheetName when the VOICE slider is released,
		/// so the new volume can be heard.
		/// </summary>
		private const string s_SampleVoice = "kunoichi_battle_0001";
		
		// Settingsシーン画面の部品Prefab化クラス
		// クラス
		private cMbUIControlIndexer	m_Indexer;
		private cPrefabControllerCommonSlider m_SliderBGM;
		private cPrefabControllerCommonSlider m_SliderSE;
		private cPrefabControllerCommonSlider m_SliderVOICE;
		private cPrefabControllerCommonToggleSwitch m_ToggleSwitch01;
		private cPrefabControllerCommonToggleSwitch m_ToggleSwitch02;
		private cPrefabControllerCommonToggleSwitch m_ToggleSwitch03;
		private cPrefabControllerCommonToggleSwitch m_ToggleSwitch04;
		private cPrefabControllerCommonToggleSwitch m_ToggleSwitch05;
		private cPrefabControllerCommonToggleSwitch m_ToggleSwitch06;
		private cPrefabControllerCommonToggleSwitch m_ToggleSwitch07;
		private cPrefabControllerCommonToggleSwitch m_ToggleSwitch08;
		private cPrefabControllerCommonToggleSwitch m_ToggleSwitch09;
		/// <summary>
		/// Seconds since the last SE preview while the SE slider is held; onPressSE primes it and
		/// onUpdatePressedSE advances and resets it.
		/// </summary>
		private float m_SeWaitSec = 0.0f;
		private bool m_VoicePlayFlag = false;
		private bool m_CanSetting = false;
		/// <summary>
		/// Mute icons turn MuteColor when their slider reaches 0 and NoMuteColor otherwise.
		/// </summary>
		private UISprite m_MuteBGM;
		private UISprite m_MuteSE;
		private UISprite m_MuteVOICE;
		private Color MuteColor { get { return Color.red; } }
		private Color NoMuteColor { get { return Color.white; } }
		
		public string CueSheetName {
			set { m_CueSheetName = value; }
			get { return m_CueSheetName; }
		}
		
		/// <summary>
		/// The setter dereferences m_ToggleSwitch03, so it can only run after Create has built the
		/// switches; the same flag also gates onChangeValuePush03.
		/// </summary>
		public bool CanSetting {
			set {
				m_CanSetting = value;
				m_ToggleSwitch03.SetButtonActive(m_CanSetting);
			}
			get { return m_CanSetting; }
		}

		public enum eChangeResolution {
			None,
			High,
			Low
		}

		/// <summary>
		/// Starts as None, the enum's first member, and is only set by onChangeValuePush03; nothing
		/// in this class clears it or acts on it.
		/// </summary>
		private eChangeResolution m_ChangeResolution;
		
		public eChangeResolution ChangeResolution {
			set { m_ChangeResolution = value; }
			get { return m_ChangeResolution; }
		}

		/// <summary>
		/// Puts switch 03 back to the stored HighResolution flag, for example after a requested
		/// resolution change has not been written to the options.
		/// </summary>
		public void ResetResolution() {
			m_ToggleSwitch03.Status = ParamManager.Option.GetFlag(ePlayerOptionFlag.HighResolution);
		}
		//---------------------------------------
		// MonoBehaviourオブジェクトの関数
		//---------------------------------------
		
		// Awake
		public override void Awake()
		{
			// 画面クラス
			// 画面レイアウト部品取得
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			// スライダー生成
			CSTransform.SetParentNoChangeLocalTransform(m_SliderBGM.Object, m_Indexer.getGameObject("SliderRootBGM"), true);
			// Awake dereferences all twelve controllers, three sliders and nine switches, so
			// Create must have built them before this controller's prefab is instantiated.
			CSTransform.SetParentNoChangeLocalTransform(m_SliderSE.Object, m_Indexer.getGameObject("SliderRootSE"), true);
			CSTransform.SetParentNoChangeLocalTransform(m_SliderVOICE.Object, m_Indexer.getGameObject("SliderRootVOICE"), true);
			
			// トグルスイッチ生成
			CSTransform.SetParentNoChangeLocalTransform(m_ToggleSwitch01.Object, m_Indexer.getGameObject("ToggleSwitchRoot01"), true);
			CSTransform.SetParentNoChangeLocalTransform(m_ToggleSwitch02.Object, m_Indexer.getGameObject("ToggleSwitchRoot02"), true);
			CSTransform.SetParentNoChangeLocalTransform(m_ToggleSwitch03.Object, m_Indexer.getGameObject("ToggleSwitchRoot03"), true);
			CSTransform.SetParentNoChangeLocalTransform(m_ToggleSwitch04.Object, m_Indexer.getGameObject("ToggleSwitchRoot04"), true);
			CSTransform.SetParentNoChangeLocalTransform(m_ToggleSwitch05.Object, m_Indexer.getGameObject("ToggleSwitchRoot05"), true);
			CSTransform.SetParentNoChangeLocalTransform(m_ToggleSwitch06.Object, m_Indexer.getGameObject("ToggleSwitchRoot06"), true);
			CSTransform.SetParentNoChangeLocalTransform(m_ToggleSwitch07.Object, m_Indexer.getGameObject("ToggleSwitchRoot07"), true);
			CSTransform.SetParentNoChangeLocalTransform(m_ToggleSwitch08.Object, m_Indexer.getGameObject("ToggleSwitchRoot08"), true);
			CSTransform.SetParentNoChangeLocalTransform(m_ToggleSwitch09.Object, m_Indexer.getGameObject("ToggleSwitchRoot09"), true);
			
			// ミュートアイコン取得
			m_MuteBGM = m_Indexer.getComponent<UISprite>("IconMuteBGM");
			m_MuteSE = m_Indexer.getComponent<UISprite>("IconMuteSE");
			m_MuteVOICE = m_Indexer.getComponent<UISprite>("IconMuteVOICE");
			
			// 分解能設定
			m_SliderBGM.Resolution = RESOLUTION;
			m_SliderSE.Resolution = RESOLUTION;
			m_SliderVOICE.Resolution = RESOLUTION;
			
			// コールバック関数設定
			m_SliderBGM.OnChangeValue = onChangeValueBGM;
			// Only the SE slider also gets press handlers, so a held slider can replay a sample at
			// a fixed interval.
			m_SliderSE.OnChangeValue = onChangeValueSE;
			m_SliderSE.OnUpdatePressed = onUpdatePressedSE;
			m_SliderSE.OnPress = onPressSE;
			// VOICE changes only recolour the icon while dragging; the volume is stored and a
			// sample voice is played once, on release.
			m_SliderVOICE.OnChangeValue = onChangeValueVOICE;
			m_SliderVOICE.OnRelease = onReleaseVOICE;
			
			m_ToggleSwitch01.OnChangeValue = onChangeValuePush01;
			m_ToggleSwitch02.OnChangeValue = onChangeValuePush02;
			// Unlike the other eight switches, switch 03 does not write its flag.
			m_ToggleSwitch03.OnChangeValue = onChangeValuePush03;
			m_ToggleSwitch04.OnChangeValue = onChangeValuePush04;
			m_ToggleSwitch05.OnChangeValue = onChangeValuePush05;
			m_ToggleSwitch06.OnChangeValue = onChangeValuePush06;
			m_ToggleSwitch07.OnChangeValue = onChangeValuePush07;
			m_ToggleSwitch08.OnChangeValue = onChangeValuePush08;
			m_ToggleSwitch09.OnChangeValue = onChangeValuePush09;
			
			// 設定値反映
			m_SliderBGM.setValue(ParamManager.Option.BgmVolume);
			// The callbacks are assigned before the stored values are pushed in; the toggle
			// handlers compare with the stored flag, so a callback carrying the value that is
			// already stored calls neither SetFlag nor Apply.
			m_SliderSE.setValue(ParamManager.Option.SeVolume);
			m_SliderVOICE.setValue(ParamManager.Option.VoiceVolume);
			
			m_ToggleSwitch01.Status = ParamManager.Option.GetFlag(ePlayerOptionFlag.Push1);
			m_ToggleSwitch02.Status = ParamManager.Option.GetFlag(ePlayerOptionFlag.BattleEffect);
			m_ToggleSwitch03.Status = ParamManager.Option.GetFlag(ePlayerOptionFlag.HighResolution);
			m_ToggleSwitch04.Status = ParamManager.Option.GetFlag(ePlayerOptionFlag.BattleDemoSpeed);
			m_ToggleSwitch05.Status = ParamManager.Option.GetFlag(ePlayerOptionFlag.AutoBattle);
			
			m_ToggleSwitch06.Status = ParamManager.Option.GetFlag(ePlayerOptionFlag.BattleDemoSpeedWave);
			m_ToggleSwitch07.Status = ParamManager.Option.GetFlag(ePlayerOptionFlag.AutoBattleWave);
			m_ToggleSwitch08.Status = ParamManager.Option.GetFlag(ePlayerOptionFlag.AutoBattleCommand);
			m_ToggleSwitch09.Status = ParamManager.Option.GetFlag(ePlayerOptionFlag.AutoBattleCommandWave);
			
			ShowInit();
		}
		
		// 生成
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			{
				// Each bundle is polled once per frame until it finishes loading, and is unloaded
				// only after every instance has been made from its prefab.
				cAssetBundle ab = rm.Load("UI/Common/Slider", false);
				
				while( true == ab.IsLoading ){
					yield return null;
				}
				
				m_SliderBGM = new cPrefabControllerCommonSlider(ParentScene);
				rm.InstantiatePrefabUI(ab.Object, m_SliderBGM, eLayer.UI, string.Empty);
				m_SliderSE = new cPrefabControllerCommonSlider(ParentScene);
				rm.InstantiatePrefabUI(ab.Object, m_SliderSE, eLayer.UI, string.Empty);
				m_SliderVOICE = new cPrefabControllerCommonSlider(ParentScene);
				rm.InstantiatePrefabUI(ab.Object, m_SliderVOICE, eLayer.UI, string.Empty);
				// Only the VOICE slider has this turned off.
				m_SliderVOICE.setMoveCheck(false);
				
				ab.Unload(false);
			}
			{
				cAssetBundle ab = rm.Load("UI/Common/ToggleSwitch", false);
				
				while( true == ab.IsLoading ){
					yield return null;
				}
				
				m_ToggleSwitch01 = new cPrefabControllerCommonToggleSwitch(ParentScene);
				rm.InstantiatePrefabUI(ab.Object, m_ToggleSwitch01, eLayer.UI, string.Empty);
				m_ToggleSwitch02 = new cPrefabControllerCommonToggleSwitch(ParentScene);
				rm.InstantiatePrefabUI(ab.Object, m_ToggleSwitch02, eLayer.UI, string.Empty);
				m_ToggleSwitch03 = new cPrefabControllerCommonToggleSwitch(ParentScene);
				rm.InstantiatePrefabUI(ab.Object, m_ToggleSwitch03, eLayer.UI, string.Empty);
				m_ToggleSwitch04 = new cPrefabControllerCommonToggleSwitch(ParentScene);
				rm.InstantiatePrefabUI(ab.Object, m_ToggleSwitch04, eLayer.UI, string.Empty);
				m_ToggleSwitch05 = new cPrefabControllerCommonToggleSwitch(ParentScene);
				rm.InstantiatePrefabUI(ab.Object, m_ToggleSwitch05, eLayer.UI, string.Empty);
				m_ToggleSwitch06 = new cPrefabControllerCommonToggleSwitch(ParentScene);
				rm.InstantiatePrefabUI(ab.Object, m_ToggleSwitch06, eLayer.UI, string.Empty);
				
				m_ToggleSwitch07 = new cPrefabControllerCommonToggleSwitch(ParentScene);
				rm.InstantiatePrefabUI(ab.Object, m_ToggleSwitch07, eLayer.UI, string.Empty);
				m_ToggleSwitch08 = new cPrefabControllerCommonToggleSwitch(ParentScene);
				rm.InstantiatePrefabUI(ab.Object, m_ToggleSwitch08, eLayer.UI, string.Empty);
				m_ToggleSwitch09 = new cPrefabControllerCommonToggleSwitch(ParentScene);
				rm.InstantiatePrefabUI(ab.Object, m_ToggleSwitch09, eLayer.UI, string.Empty);
				
				ab.Unload(false);
			}
			
			{
				cAssetBundle ab = rm.Load("UI/Home/UISettings", false);
				
				while( true == ab.IsLoading ){
					yield return null;
				}
				
				// This controller's own layout is instantiated last, once all twelve child
				// controls exist for Awake to reparent.
				rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
				
				ab.Unload(false);
			}

			// The high/low labels are set once all three bundles have been handled.
			m_ToggleSwitch03.setLabel(Text.Get("OptionSettingsHi"), Text.Get("OptionSettingsLo"));
		}
		
		// Start
		public override void Start()
        {
			InitializeEnd();
		}
		
		// Update
		public override void Update()
		{
			if (false == IsInitialize) { return; }
			if (true == IsPlaying){ return; }
		}
		
		// Show
		public override void Show(float delay = 0.0f)
		{
			// The sliders and switches are separate prefab controllers, so each is shown with the
			// same delay as the layout.
			base.Show(delay);
			m_SliderBGM.Show(delay);
			m_SliderSE.Show(delay);
			m_SliderVOICE.Show(delay);
			m_ToggleSwitch01.Show(delay);
			m_ToggleSwitch02.Show(delay);
			m_ToggleSwitch03.Show(delay);
			m_ToggleSwitch04.Show(delay);
			m_ToggleSwitch05.Show(delay);
			m_ToggleSwitch06.Show(delay);
			m_ToggleSwitch07.Show(delay);
			m_ToggleSwitch08.Show(delay);
			m_ToggleSwitch09.Show(delay);
		}
		
		// OnDestroy
		public override void OnDestroy()
		{
			// The checks let this run even when Create stopped before a slider was built.
			if (m_SliderBGM != null) m_SliderBGM.Destroy(true);
			if (m_SliderSE != null) m_SliderSE.Destroy(true);
			if (m_SliderVOICE != null) m_SliderVOICE.Destroy(true);
		}
		
		// Hide
		public override void Hide(float delay = 0.0f)
		{
			// Mirrors Show, hiding every child control with the same delay.
			base.Hide(delay);
			m_SliderBGM.Hide(delay);
			m_SliderSE.Hide(delay);
			m_SliderVOICE.Hide(delay);
			m_ToggleSwitch01.Hide(delay);
			m_ToggleSwitch02.Hide(delay);
			m_ToggleSwitch03.Hide(delay);
			m_ToggleSwitch04.Hide(delay);
			m_ToggleSwitch05.Hide(delay);
			
			m_ToggleSwitch06.Hide(delay);
			m_ToggleSwitch07.Hide(delay);
			m_ToggleSwitch08.Hide(delay);
			m_ToggleSwitch09.Hide(delay);
		}
		
		//---------------------------------------
		// MonoBehaviourオブジェクトに紐付かない関数
		//---------------------------------------
		
		// BGM音量変更コールバック
		private void onChangeValueBGM(int value)
		{
			// For example, dragging BGM to 0 turns its icon red, and any value from 1 upward turns
			// it white again.
			m_MuteBGM.color = (value == 0) ? MuteColor : NoMuteColor;

			ParamManager.Option.BgmVolume = value;
			// Apply runs on every change, so the volume follows the slider while it is being
			// dragged.
			ParamManager.Option.Apply();
		}
		
		// SE音量変更コールバック
		private void onChangeValueSE(int value)
		{
			m_MuteSE.color = (value == 0) ? MuteColor : NoMuteColor;

			ParamManager.Option.SeVolume = value;
			ParamManager.Option.Apply();
		}
		
		/// <summary>
		/// The SE slider calls this while it is held: each call adds Time.deltaTime until the total
		/// reaches PLAY_SE_WAIT_SEC, then the next call plays the sample and resets to 0; at 60
		/// frames per second about thirty calls pass between plays.
		/// </summary>
		private void onUpdatePressedSE(int value)
		{
			// 一定時間毎にSEを再生
			if (m_SeWaitSec >= PLAY_SE_WAIT_SEC){
				SoundManager.PlaySE("se001", false, string.Empty, string.Empty);
				// 次に備え、経過時間を初期化
				m_SeWaitSec = 0;
			}else{
				// 時間を加算
				m_SeWaitSec += Time.deltaTime;
			}
		}
		private void onPressSE(int value)
		{
			// Priming the timer to the full interval makes the first update after the press play
			// the sample at once instead of after half a second.
			m_SeWaitSec = PLAY_SE_WAIT_SEC;
		}

		// VOICE音量変更コールバック
		private void onChangeValueVOICE(int value)
		{
			// The volume is not stored here, so dragging does not change the voice volume until
			// onReleaseVOICE.
			m_MuteVOICE.color = (value == 0) ? MuteColor : NoMuteColor;
		}
		private void onReleaseVOICE(int value)
		{
			ParamManager.Option.VoiceVolume = value;
			ParamManager.Option.Apply();
			// m_CueSheetName is passed as it stands, so the owner must set CueSheetName before the
			// slider can be released.
			SoundManager.PlayVoice(m_CueSheetName, s_SampleVoice, false, string.Empty, string.Empty);
		}
		
		// トグルスイッチ変更コールバック
		private void onChangeValuePush01(bool value)
		{
			// Writing and calling Apply only when the value differs keeps a callback that repeats
			// the stored value from re-applying the options.
			if (ParamManager.Option.GetFlag(ePlayerOptionFlag.Push1) != value)
			{
				ParamManager.Option.SetFlag(ePlayerOptionFlag.Push1, value);
				ParamManager.Option.Apply();
			}
		}
		private void onChangeValuePush02(bool value)
		{
			if (ParamManager.Option.GetFlag(ePlayerOptionFlag.BattleEffect) != value)
			{
				ParamManager.Option.SetFlag(ePlayerOptionFlag.BattleEffect, value);
				ParamManager.Option.Apply();
			}
		}
		private void onChangeValuePush03(bool value)
		{
			// A change is recorded only while CanSetting is true and the value differs from the
			// stored flag; for example, turning the switch on when the flag is false gives High,
			// and turning it off when the flag is true gives Low.
			if (CanSetting &&
			    ParamManager.Option.GetFlag(ePlayerOptionFlag.HighResolution) != value)
			{
				// Only the request is recorded; the HighResolution flag itself is left unchanged.
				ChangeResolution = (value == true) ? eChangeResolution.High : eChangeResolution.Low;
			}
		}
		private void onChangeValuePush04(bool value)
		{
			if (ParamManager.Option.GetFlag(ePlayerOptionFlag.BattleDemoSpeed) != value)
			{
				ParamManager.Option.SetFlag(ePlayerOptionFlag.BattleDemoSpeed, value);
				ParamManager.Option.Apply();
			}
		}
		private void onChangeValuePush05(bool value)
		{
			if (ParamManager.Option.GetFlag(ePlayerOptionFlag.AutoBattle) != value)
			{
				ParamManager.Option.SetFlag(ePlayerOptionFlag.AutoBattle, value);
				ParamManager.Option.Apply();
			}
		}
		private void onChangeValuePush06(bool value)
		{
			if (ParamManager.Option.GetFlag(ePlayerOptionFlag.BattleDemoSpeedWave) != value)
			{
				ParamManager.Option.SetFlag(ePlayerOptionFlag.BattleDemoSpeedWave, value);
				ParamManager.Option.Apply();
			}
		}
		private void onChangeValuePush07(bool value)
		{
			if (ParamManager.Option.GetFlag(ePlayerOptionFlag.AutoBattleWave) != value)
			{
				ParamManager.Option.SetFlag(ePlayerOptionFlag.AutoBattleWave, value);
				ParamManager.Option.Apply();
			}
		}
		private void onChangeValuePush08(bool value)
		{
			if (ParamManager.Option.GetFlag(ePlayerOptionFlag.AutoBattleCommand) != value)
			{
				ParamManager.Option.SetFlag(ePlayerOptionFlag.AutoBattleCommand, value);
				ParamManager.Option.Apply();
			}
		}
		private void onChangeValuePush09(bool value)
		{
			if (ParamManager.Option.GetFlag(ePlayerOptionFlag.AutoBattleCommandWave) != value)
			{
				ParamManager.Option.SetFlag(ePlayerOptionFlag.AutoBattleCommandWave, value);
				ParamManager.Option.Apply();
			}
		}
	}
}
