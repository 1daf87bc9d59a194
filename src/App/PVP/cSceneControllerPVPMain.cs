/*
 * Loads one UI prefab per State value from the "UI/PVP" asset bundle, gives each the same
 * cPvPGenericInfo, and then runs them as screens. The info comes from saved result data, the
 * server boot call, or cached ApiInfo. Load must finish before Exec runs. Load fills m_prefab_list
 * in enum order, so (int)State indexes it directly, and Exec relies on those indexes. In Exec, the
 * current screen (m_now) runs its Execute coroutine and then names either the next State, which
 * swaps m_now, or a scene name, which ends the loop with BGM stop, fade-out and the scene change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Samurai;
using Samurai.App.Common;
using Samurai.App.PVP;
using Samurai.App.Home;
using Samurai.Network;
using SDebug = Samurai.SDebug;

namespace Samurai.App.PVP
{
		/// <summary>
		/// PvPのメインシーン制御
		/// </summary>
		public class cSceneControllerPVPMain : aSceneController
		{
				/// <summary>
				/// 画面の状態
				/// </summary>
				public enum State
				{
			/// <summary>
			/// Each name here is also a prefab name once "UIPvP" is prefixed, and its numeric value
			/// is its slot in m_prefab_list, so changing the order or adding a value changes both.
			/// </summary>
			Top	= 0,//PvP TOP画面
			VS,		//PvP Point Leage Top画面
			Result,	//リザルト演出（ポイントリーグのみ）
			Ranking,	//順位表
			Reward,	//順位報酬（順位表の時の報酬表示）
			BackGround,
						Generic,
				}
		
				private static readonly string BgmName = "BGM_0013";

				/// <summary>
				/// Current screen whose Execute coroutine Exec runs. It starts at Top, or at Result
				/// when m_IsResult is set.
				/// </summary>
				private cMbPrefabControllerPvPBase m_now = null;
				/// <summary>
				/// Set when the Mode value contains "Result". It decides whether the Result prefab
				/// is built, whether the rank-up dialogs are loaded, and whether home BGM plays
				/// first.
				/// </summary>
				private bool m_IsResult;
				/// <summary>BGコントローラー</summary>
				private cPrefabControllerCommonBackground m_Background = null;

				//インスタンス一覧
				private List<cMbPrefabControllerPvPBase> m_prefab_list = new List<cMbPrefabControllerPvPBase> ();
		
				/// <summary>
				/// 更新
				/// </summary>
				public override void Update ()
				{
						// Until ExecWait is set, the base update is skipped entirely.
						if (!this.ExecWait) {
								return;
						}

						base.Update ();
				}

				/// <summary>
				/// 読込
				/// </summary>
				/// <returns>The load.</returns>
				public override IEnumerator Load ()
				{
						//ロード開始
						this.GenericUI.ShowLoading (true);
				
						//ロード開始待ち
						while (!this.LoadWait) {
								yield return null;
						}

						string mode = this.SceneManager.GetValue ("Mode", false);
						// A mode containing both "Result" and "Return" sets both flags. An empty
						// mode sets neither, but it still forces a reload below.
						this.m_IsResult = (mode.IndexOf ("Result") != -1);
						bool returnMode = (mode.IndexOf ("Return") != -1);

						bool reload = false;
						// Otherwise any cached ApiInfo is reused instead of calling the server.
						if (string.IsNullOrEmpty(mode) || returnMode) {
								reload = true;
						}

						//TimeMeasurement
						SDebug.cLoadCheck cl = new SDebug.cLoadCheck (eTTY.PvP);

						//初期情報の作成
						cPvPGenericInfo info = new cPvPGenericInfo ();
						// In return mode the saved result fields are loaded before the server
						// call, and the saved cache is deleted so a later entry does not load it
						// again.
						info.IsResultReturn = returnMode;
						if (returnMode) {
								info.LoadResultData ();
								cPvPResultData.DeleteCache ();
						}

						//API取得
						if (reload || this.GameManager.ParamManager.PvPData.ApiInfo == null) {
								GenericUI.ShowConnecting (true);
								yield return cGameManager.StartCoroutine (this.GameManager.ParamManager.GameServer.bootPvP (info));
								GenericUI.ShowConnecting (false);
								cl.TimeLog ("connect : api");
						} else {
								// This branch is reached only when returnMode is false, so the
								// fresh info being discarded holds no loaded result data.
								info = cGameManager.GetInstance().ParamManager.PvPData.ApiInfo;
						}

						//APIが呼ばれたら、パラメータをクリアする
						cGameManager.GetInstance().ParamManager.PvPData.ApiInfo = null;

						//ポップアップRootをあらかじめ作っておく
						if (cUtility.GetRoot (eLayer.UI_Over) == null) {
								// The select-samurai prefab is instantiated on UI_Over further
								// down, so that root has to exist first.
								yield return cGameManager.StartCoroutine (cUtility.CreateRoot (eLayer.UI_Over));
						}

						//アセットバンドル取得
						cAssetBundle bundle = this.ResourceManager.LoadDirectory ("UI/PVP", false, false);
						while (bundle.IsLoading) {
								yield return null;
						}
				
						//基本UIデータ
						string[] dataLs = this.GetBasicUIList ();

						//読み込みデータ：通常データ + 共通ダイアログ
						string[] loadList = this.CreateLoadList (dataLs);
						bundle.LoadAssetAsync (loadList);
						while (bundle.IsLoadingAssets) {
								yield return null;
						}

						cl.TimeLog ("load : assetbundle");

						//リソースロード
						foreach (string name in dataLs) {
								
								//結果画面遷移のみのクラス
								if (!this.m_IsResult && name == GetUIName (State.Result)) {
										// A null placeholder keeps the list indexes aligned with
										// State when the Result screen is not needed.
										this.m_prefab_list.Add (null);
										cl.TimeLog ("create : " + name);
										continue;
								}
					
								GameObject main = (GameObject)(bundle.GetObjectFromName (name));
								GameObject obj = (GameObject)GameObject.Instantiate (main);
								obj.name = main.name;
								// Only the Generic prefab is parented under UI_Front; every other
								// screen goes under UI_Background.
								CSTransform.SetParentNoChangeLocalTransform (obj,
																	cUtility.GetRoot (
																		name == GetUIName (State.Generic) ? eLayer.UI_Front : eLayer.UI_Background));
					
								cMbPrefabControllerPvPBase pcb = obj.GetComponent<cMbPrefabControllerPvPBase> ();
								// GetUIState turns the prefab name back into its State; for
								// example "UIPvPVS" becomes State.VS.
								pcb.SetParam (this.GetUIState (name), info);
					
								this.m_prefab_list.Add (pcb);

								cl.TimeLog ("create : " + name);
						}
						//最初
						m_now = !this.m_IsResult ? this.m_prefab_list [0] : this.m_prefab_list [2];

						//selectSamurai用prefab(画面遷移には不要)
						cPrefabControllerPvPSelectSamuraiButton sam_ctrl = new cPrefabControllerPvPSelectSamuraiButton (this);
						this.ResourceManager.InstantiatePrefabUI (bundle.GetObjectFromName (cMbPrefabControllerPVPUIPvPTop.SelectSamuraiPrefabName),
					sam_ctrl, eLayer.UI_Over, String.Empty);
						(this.m_prefab_list [0] as cMbPrefabControllerPVPUIPvPTop).SetSelectSamuraiPrefab (sam_ctrl);
			
						//背景prefab取得
						this.m_Background = new cPrefabControllerCommonBackground (this);
						ArrayList cs = new ArrayList ();
						// Coroutines pooled in cs are advanced together by cCoroutine.Run until
						// all of them finish.
						cCoroutine.Pool (this.m_Background.create (), cs);
			
						//prefabセットアップ + prefab指定seラベルロード
						foreach (cMbPrefabControllerPvPBase prefab in this.m_prefab_list) {
								if (prefab != null) {
										cCoroutine.Pool (prefab.Load(bundle, this), cs);
								}
						}
						while (cCoroutine.Run (cs)) {
								yield return null;
						}

						cl.TimeLog ("resource load");

						//アセットバンドル解放
						bundle.Unload (false);
				
						//Generic main ロード
						if (this.GenericUI.IsNotExistGenericMenu) {
								yield return cGameManager.StartCoroutine (this.GenericUI.LoadGenericMenu ());
						}
				
						//初期化待ち
						bool InitWait = true;
						// Null placeholders are skipped, so only screens that were actually built
						// are waited on.
						foreach (cMbPrefabControllerPvPBase prefab in this.m_prefab_list) {
								if (prefab != null && !prefab.IsInitialize) {
										InitWait = false;
								}
						}
						while (!InitWait) {
								yield return null;
								InitWait = true;
								foreach (cMbPrefabControllerPvPBase prefab in this.m_prefab_list) {
										if (prefab != null && !prefab.IsInitialize) {
												InitWait = false;
										}
								}
						}

						cl.TimeLog ("initailize wait");
				
						this.GenericUI.ShowLoading (false);
				
						//ロード終了
						this.LoadEnd ();
				}

				/// <summary>
				/// 実行
				/// </summary>
				public override IEnumerator Exec ()
				{
						//StateSetup
						yield return cGameManager.StartCoroutine (this.playBGM ());
			
						//シーン遷移可能チェック
						//dataロード開始待ち
						while (!this.ExecWait) {
								yield return null;
						}

						//Generic初期化
						cMbPrefabControllerPVPUIPvPGeneric pcg = this.m_prefab_list [(int)State.Generic] as cMbPrefabControllerPVPUIPvPGeneric;

						//BackGround
						cMbPrefabControllerPVPUIPvPBackGround pcbg = this.m_prefab_list [(int)State.BackGround] as cMbPrefabControllerPVPUIPvPBackGround;
			
						//Generic系ボタンの設定
						this.InitGenericButton (pcg, pcbg);
			
						//管轄prefabの初期化終了を待つ
						while (!this.m_Background.IsInitialize) {
								yield return null;
						}
			
						//各prefabの初期設定
						this.m_Background.Show ();
						// The shared background object is handed to the BackGround screen so it
						// can control it during samurai selection.
						pcbg.AddSelectSamuraiBgObject (this.m_Background.Object);
						this.m_prefab_list [(int)State.BackGround].Show ();
						pcg.Show ();
			
						//FadeInシーケンス
						GenericUI.SetFadeDefaultProperty ();
						GenericUI.FadeIn();
						while (GenericUI.IsFadePlaying) {
								yield return null;
						}
						//PvpMenuでチュートリアルが実行されるまで遷移しないようにする
						if( !cPrefabControllerCommonUITutorial.checkPartTutorialFlag( ePartTutorial.No012 ) ) {		//PvPのチュートリアル
							// Runs the PvP part tutorial once, before any screen executes, when
							// its flag is not yet set.
							yield return cGameManager.StartCoroutine( cPrefabControllerCommonUITutorial.execute( this , ePartTutorial.No012 ) );
						}

						//送信可能状態で待機
						while (true) {
								//Execも自作ではなくStateが管理している
								yield return cGameManager.StartCoroutine (this.m_now.Execute ());
				
								//シーン遷移開始
								//もし、遷移フラグが立っていたら遷移。それ以外は継続処理
								if (!string.IsNullOrEmpty (this.m_now.NextScene)) {
										// A non-empty NextScene leaves the loop; otherwise
										// NextState picks the next screen.
										break;
								}
								
								//ステート変更
								this.m_now.SetSafeActive (false);
								// The previous state is passed to the new screen so that it can
								// navigate back to it.
								State back_state = (this.m_now.State);
								this.m_now = this.m_prefab_list [(int)(this.m_now.NextState)];
								this.m_now.SetBackState (back_state);
				
								yield return null;
						}

						//StateClean
						yield return cGameManager.StartCoroutine (this.stopBGM ());

						//SetUp Fade
						GenericUI.SetFadeProperty (new Color (0.0f, 0.0f, 0.0f, 0.0f), new Color (0.0f, 0.0f, 0.0f, 1.0f), m_now.FadeOutTime);
			
						//FadeOutシーケンス
						GenericUI.FadeOut (m_now.FadeOutDelayTime);
						while (GenericUI.IsFadePlaying) {
								yield return null;
						}
			
						GenericUI.SetFadeDefaultProperty ();
			
						//シーン遷移
						SceneManager.NextScene (this.m_now.NextScene);
				}
				
				#region ロード補助メソッド
		
				/// <summary>
				/// ロードデータを作成する
				/// </summary>
				/// <returns>The load list.</returns>
				/// <param name="prefabList">Prefab list.</param>
				private string[] CreateLoadList (string[] prefabList)
				{
						List<string> ls = new List<string> ();
			
						//通常のprefab
						foreach (string data in prefabList) {
								ls.Add (data);
						}
			
						//共通ダイアログ
						ls.Add (cMbPrefabControllerPVPUIPvPReward.DialogPrefabName);
						// These dialogs are loaded on every entry, alongside the per-state
						// prefabs.
						ls.Add (cMbPrefabControllerPVPUIPvPTop.RecordDialogPrefabName);
						ls.Add (cMbPrefabControllerPVPUIPvPTop.SelectSamuraiPrefabName);
						ls.Add (cMbPrefabControllerPVPUIPvPVS.BPRecoveryDialogPrefabName);
						ls.Add (cMbPrefabControllerPVPUIPvPVS.BPRecoveryResultDialogPrefabName);
            
						//リザルト画面遷移のみ
						if (this.m_IsResult) {
								// The rank-up and point-reward dialogs are needed only on the
								// result path.
								ls.Add (cMbPrefabControllerPVPUIPvPResult.RankUpDialog);
								ls.Add (cMbPrefabControllerPVPUIPvPResult.RankPointRewardDialog);
						}
				
						//かえす
						return ls.ToArray ();
				}

				/// <summary>
				/// Generic系ボタンイベント
				/// </summary>
				private void InitGenericButton (cMbPrefabControllerPVPUIPvPGeneric pcg, cMbPrefabControllerPVPUIPvPBackGround pcbg)
				{
						// Every screen receives this same array of shared header and background
						// objects.
						GameObject[] go = { pcg.MenuObject, pcg.BackObject, pcg.BpObject, pcg.TitleObject, pcbg.NormalBgObject, pcbg.SelectSamuraiBgObject, pcg.FullTouchObject };
						foreach (cMbPrefabControllerPvPBase val in this.m_prefab_list) {
				
								//リザルト画面の場合はnullを指しているprefabが発生する
								if (val == null) {
										continue;
								}
				
								val.SetGenericObject (go, pcg.ChangeTitleMain, pcbg.SetBackGroundColorMain);
								// Each built screen's OnMenu and OnBack handlers are registered
								// with the Generic screen's buttons.
								pcg.AddOnButton (new System.Action (val.OnMenu), new System.Action (val.OnBack));
						}
				}
					
				/// <summary>
				/// State情報から基本UI情報を取得する
				/// </summary>
				private string[] GetBasicUIList ()
				{
						List<string> tmp = new List<string> ();
						// Enum.GetValues returns the values in numeric order, which produces the
						// Top..Generic order the list indexing depends on.
						foreach (State val in Enum.GetValues(typeof(State))) {
								tmp.Add (this.GetUIName (val));
						}
						return tmp.ToArray ();
				}
		
				/// <summary>
				/// Prefabと同じ名前の列挙値を返却する
				/// </summary>
				/// <returns>The state.</returns>
				/// <param name="s">Prefab name.</param>
				private State GetUIState (string s)
				{
						//UIPvPを削除する
						s = s.Replace ("UIPvP", string.Empty);
						// Enum.Parse throws when the stripped name matches no State member.
						return (State)Enum.Parse (typeof(State), s);
				}

				/// <summary>
				/// 列挙名をPrefab名称に変換する
				/// </summary>
				/// <returns>The UI name.</returns>
				/// <param name="val">Value.</param>
				private string GetUIName (State val)
				{
						// For example, State.BackGround becomes "UIPvPBackGround".
						return "UIPvP" + val.ToString ();
				}
				#endregion

				#region サウンド メソッド（inホーム）
				/// <summary>
				/// Plays the PvP BGM.
				/// </summary>
				/// <returns>The PvP BGM.</returns>
				private IEnumerator playBGM ()
				{
						if (m_IsResult) {
								// On the result path the home BGM is played before the PvP BGM
								// starts.
								yield return cGameManager.StartCoroutine (cSceneControllerHomeMain.PlayHomeBgm (true));
						}
			
						//PvP BGM再生
						if (!SoundManager.HasCueSheet (BgmName)) {
								yield return cGameManager.StartCoroutine (SoundManager.LoadCueSheet (BgmName, false));
						}
			
						SoundManager.PlayBGM (BgmName);
				}

				/// <summary>
				/// Stops the PvP BGM.
				/// </summary>
				/// <returns>The PvP BGM.</returns>
				private IEnumerator stopBGM ()
				{
						//PvP BGM停止
						SoundManager.StopBGMReserved ();
						// Releases the cue sheet that playBGM loaded, once stopping has been
						// reserved.
						SoundManager.ReleaseCueSheet (BgmName);

						yield break;
				}
				#endregion
		}
}
