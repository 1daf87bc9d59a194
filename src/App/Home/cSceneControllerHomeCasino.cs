/*
 * Runs the casino facility as a phase loop. Load builds the background, common frame, top tabs,
 * drum-up panel and four dialogs one after another. Exec waits for each of them to initialize,
 * syncs the casino parameters, then repeatedly runs the Exec method for m_Phase; each method polls
 * buttons every frame until it writes the next phase. Return leaves for HomeMain, while ReEntry,
 * set after a failed play or drum-up result or a needed reset, reloads HomeCasino. In both cases
 * the scene fades out and hides every controller before switching.
 */
using System.Collections;
using UnityEngine;
using Samurai.Sound;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home{

	// カジノのフェーズ制御シーン
	public class cSceneControllerHomeCasino : aSceneController{

		/// <summary>
		/// Current phase. Each Exec method writes the next value before returning; if it is left
		/// unchanged, the same phase runs again.
		/// </summary>
		private eHomeCasinoPhase m_Phase;
		private cFacilityCasino m_Casino;
		private cItem m_Prize;
		/// <summary>
		/// Set when the rank lock or boost result dialog closes, so the next ExecBoost reuses the
		/// drum-up panel without calling SetUp again. ExecBoost clears it on entry.
		/// </summary>
		private bool m_NoCreate = false;
		private bool m_Success = false;
		/// <summary>
		/// Drum button index from PressDrumButton, or -1 when none was pressed this frame. It is
		/// also passed to the rank lock dialog.
		/// </summary>
		private int m_Select = -1;
		private string m_NextScene = "";

		private cPrefabControllerHomeUIFacilityCasino m_UICasino;
		private cPrefabControllerHomeUIFacilityCasinoCommon m_UICommon;
		private cPrefabControllerHomeUIFacilityCasinoTop m_UITop;
		private cPrefabControllerHomeUIFacilityCasinoBoost m_UIBoost;
		private cPrefabControllerHomeUIFacilityCasinoLockDlg m_UIRankLockDlg;
		private cPrefabControllerHomeUIFacilityCasinoBoostResultDlg m_UIBoostResultDlg;
		private cPrefabControllerHomeUIFacilityCasinoPrizeDlg m_UIPrizeDlg;
		private cPrefabControllerHomeUITownInvestDlg m_UIInvestDialog;

		/// <summary>
		/// Runs this part's tutorial and any pending notice before polling. Buttons are checked in
		/// the order Game, Invest, Boost, Return, so only the first one pressed in a frame counts.
		/// </summary>
		public IEnumerator ExecTop(){
			m_UITop.Show();
			m_UICommon.Show();
			
			m_UITop.SetUp();
			
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUITutorial.execute(this,ePartTutorial.No006));

			if(GameManager.Notice.Check()){
				yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
			}
			
			while(!IsDestroy){
				if(m_UITop.PressGame()){
					yield return cGameManager.StartCoroutine(m_Casino.play());
					// A false Result after play shows a notice and sends the scene to ReEntry
					// instead of showing a prize.
					m_Success = m_Casino.Result;
					if(!m_Success){
						GenericUI.ShowCommonDialog(Text.Get("HomeInfo"),
						                           Text.Get("HomeFacilityNewArrival2"));
						while(GenericUI.IsShowDialog){
							yield return null;
						}
						m_Phase = eHomeCasinoPhase.ReEntry;
						break;
					}
					m_Prize = m_Casino.getPrize();
					m_UICommon.UpdateShowMoney();
					m_Phase = eHomeCasinoPhase.Game;
					
					m_UICasino.PlayWall(true);
					while(m_UICasino.IsPlayWall){
						yield return null;
					}
					break;
				}else if(m_UITop.PressInvest()){
					m_Phase = eHomeCasinoPhase.Invest;
					break;
				}else if(m_UITop.PressBoost()){
					m_Phase = eHomeCasinoPhase.Boost;
					break;
				}else if(m_UICommon.PressReturn()){
					m_Phase = eHomeCasinoPhase.Return;
					break;
				}
				yield return null;
			}
			
			// The top tabs and common frame stay shown only when moving to Invest; ExecInvest does
			// not show them again.
			if(m_Phase != eHomeCasinoPhase.Invest){
				m_UITop.Hide();
				m_UICommon.Hide();
			}
		}
		
		/// <summary>
		/// Only advances to GameResult after one frame; the play itself already ran in ExecTop.
		/// </summary>
		public IEnumerator ExecGame(){
			m_Phase = eHomeCasinoPhase.GameResult;
			yield return null;
		}
		
		public IEnumerator ExecGameResult(){
			m_UIPrizeDlg.Show();
			m_UIPrizeDlg.SetUp(m_Prize);

			while(!IsDestroy){
				if(m_UIPrizeDlg.PressClose()){
					m_Phase = eHomeCasinoPhase.Top;
					
					m_UICasino.PlayWall(false);
					while(m_UICasino.IsPlayWall){
						yield return null;
					}

					break;
				}
				yield return null;
			}
			
			m_UIPrizeDlg.Hide();
		}

		public IEnumerator ExecInvest(){

			m_UIInvestDialog.Show();
			m_UIInvestDialog.Setup(m_Casino);

			while(!IsDestroy){
				if(m_UIInvestDialog.PressYes){
					// The reset check runs before investing. If it returns true, the scene reloads
					// through ReEntry and nothing is invested.
					if(ResetCheck()){
						GenericUI.ShowCommonDialog(Text.Get("HomeInfo"),
						                           Text.Get("HomeCasinoResetDlgText"));
						while(GenericUI.IsShowDialog){
							yield return null;
						}
						m_Phase = eHomeCasinoPhase.ReEntry;
						break;
					}
					// Invests exactly the next level's amount, then refreshes the shown money and
					// syncs the casino before going back to Top.
					int cost = m_Casino.getNextLevelAmount();
					yield return cGameManager.StartCoroutine(m_Casino.invest(cost));
					m_UICommon.UpdateShowMoney();
					yield return cGameManager.StartCoroutine(m_Casino.sync());
					m_Phase = eHomeCasinoPhase.Top;
					break;
				}else if(m_UIInvestDialog.PressNo){
					m_Phase = eHomeCasinoPhase.Top;
					break;
				}
				yield return null;
			}
			m_UIInvestDialog.Hide();
		}

		public IEnumerator ExecBoost(){
			m_UICommon.Show();
			m_UIBoost.Show();
			
			// SetUp runs only on a fresh entry into Boost, not when returning from the rank lock
			// or result dialogs.
			if(!m_NoCreate){
				yield return cGameManager.StartCoroutine(m_UIBoost.SetUp());
				yield return null;
				m_UIBoost.Show();
			}
			
			m_NoCreate = false;
			
			while(!IsDestroy){
				// Read every frame before the boost check, so a drum press in the same frame as a
				// boost press is still stored in m_Select.
				m_Select = m_UIBoost.PressDrumButton();
				if(m_UIBoost.PressBoost()){
					yield return cGameManager.StartCoroutine(m_Casino.executeDrumUp());
					m_Success = m_Casino.Result;
					if(!m_Success){
						GenericUI.ShowCommonDialog(Text.Get("HomeInfo"),
						                           Text.Get("HomeCasinoResetDlgText"));
						while(GenericUI.IsShowDialog){
							yield return null;
						}
						m_Phase = eHomeCasinoPhase.ReEntry;
						break;
					}
					m_UIBoost.ApplyDrumUp();
					m_UICommon.UpdateShowMoney();
					m_Phase = eHomeCasinoPhase.BoostResult;
					break;
				} else if(m_Select != -1){
					// Drum indices above the casino's DrumLimit open the rank lock dialog instead
					// of switching. For example, with DrumLimit 2, index 3 locks and index 2
					// switches.
					if(m_Select > m_Casino.DrumLimit){
						m_Phase = eHomeCasinoPhase.BoostRankLock;
						break;
					}
					m_UIBoost.ChangeDrum(m_Select);
				} else if(m_UICommon.PressReturn()){
					m_Phase = eHomeCasinoPhase.Top;
					break;
				}
				yield return null;
			}
			// The panel is reset and hidden only when leaving Boost for Top or ReEntry. For
			// BoostResult and BoostRankLock it stays shown behind the dialog.
			if(m_Phase == eHomeCasinoPhase.Top || m_Phase == eHomeCasinoPhase.ReEntry){
				m_UIBoost.Init();
				m_UIBoost.Hide();
			}
		}
		
		public IEnumerator ExecBoostRankLock(){
			m_UIRankLockDlg.Show();
			m_UIRankLockDlg.SetUp(m_Select);

			while(!IsDestroy){
				if(m_UIRankLockDlg.PressClose()){
					m_Phase = eHomeCasinoPhase.Boost;
					break;
				}
				yield return null;
			}
			
			m_UIRankLockDlg.Hide();
			m_NoCreate = true;
		}
		
		public IEnumerator ExecBoostResult(){
			m_UIBoostResultDlg.Show();
			m_UIBoostResultDlg.SetUp();

			while(!IsDestroy){
				if(m_UIBoostResultDlg.PressClose()){
					m_Phase = eHomeCasinoPhase.Boost;
					break;
				}
				if(m_UIBoostResultDlg.PressOneMore()){
					// Doing one more run repeats the drum-up and sets BoostResult again, so the
					// result dialog is shown anew through the same flow.
					yield return cGameManager.StartCoroutine(m_Casino.executeDrumUp());
					m_Success = m_Casino.Result;
					if(!m_Success){
						GenericUI.ShowCommonDialog(Text.Get("HomeInfo"),
						                           Text.Get("HomeCasinoResetDlgText"));
						while(GenericUI.IsShowDialog){
							yield return null;
						}
						m_Phase = eHomeCasinoPhase.ReEntry;
						break;
					}
					m_UIBoost.ApplyDrumUp();
					m_UICommon.UpdateShowMoney();
					m_Phase = eHomeCasinoPhase.BoostResult;
					break;
				}
				yield return null;
			}
			m_UIBoostResultDlg.Hide();
			m_NoCreate = true;
		}

		/// <summary>
		/// リセットが必要かチェックする
		/// </summary>
		/// <returns>true:リセットする必要がある</returns>
		private bool ResetCheck(){
			// Returns true when a newly constructed cTime, compared with the casino's time, gives
			// zero or less.
			cTime now = m_Casino.getTime;
			cTime reset = new cTime();
			if(reset.compare(now) <= 0)
				return true;
			return false;
		}
		
		
		// 初期化の前処理
		public override void Awake(){
			base.Awake();
		}
		
		
		// // 初期化の各フレーム毎の処理
		public override void Update(){
			// base.Update is skipped until ExecWait becomes true.
			if(!ExecWait){
				return;
			}
			base.Update();
		}
		
		
		// 初期化
		public override IEnumerator Load(){
			// ローディング開始
			GenericUI.ShowLoading(true);
			while(!LoadWait){
				yield return null;
			}
			
			// カジノ背景作成
			m_UICasino = new cPrefabControllerHomeUIFacilityCasino(this);
			yield return cGameManager.StartCoroutine(m_UICasino.Create());

			// モーダルダイアログ生成
			// ベース作成
			m_UICommon = new cPrefabControllerHomeUIFacilityCasinoCommon(this);
			yield return cGameManager.StartCoroutine(m_UICommon.Create());
			
			// 上下タブ作成
			m_UITop = new cPrefabControllerHomeUIFacilityCasinoTop(this);
			yield return cGameManager.StartCoroutine(m_UITop.Create());

			// ドラムアップ作成
			m_UIBoost = new cPrefabControllerHomeUIFacilityCasinoBoost(this);
			yield return cGameManager.StartCoroutine(m_UIBoost.Create());
			
			// ドラムアップロックダイアログ作成
			m_UIRankLockDlg = new cPrefabControllerHomeUIFacilityCasinoLockDlg(this);
			yield return cGameManager.StartCoroutine(m_UIRankLockDlg.Create());
			
			// ドラムアップ結果ダイアログ作成
			m_UIBoostResultDlg = new cPrefabControllerHomeUIFacilityCasinoBoostResultDlg(this);
			yield return cGameManager.StartCoroutine(m_UIBoostResultDlg.Create());
			
			// 景品獲得ダイアログ作成
			m_UIPrizeDlg = new cPrefabControllerHomeUIFacilityCasinoPrizeDlg(this);
			yield return cGameManager.StartCoroutine(m_UIPrizeDlg.Create());

			// 投資ダイアログ
			m_UIInvestDialog = new cPrefabControllerHomeUITownInvestDlg(this);
			yield return cGameManager.StartCoroutine(m_UIInvestDialog.Create());

			// ローディング終了
			GenericUI.ShowLoading(false);
			
			LoadEnd();
		}
		
		
		// 初期化
		public override IEnumerator Exec(){
			while(!ExecWait){
				yield return null;
			}

			// 各PrefabController初期化待機
			while(!m_UICasino.IsInitialize){
				yield return null;
			}
			while(!m_UICommon.IsInitialize){
				yield return null;
			}
			while(!m_UITop.IsInitialize){
				yield return null;
			}
			while(!m_UIBoost.IsInitialize){
				yield return null;
			}
			while(!m_UIRankLockDlg.IsInitialize){
				yield return null;
			}
			while(!m_UIBoostResultDlg.IsInitialize){
				yield return null;
			}
			while(!m_UIPrizeDlg.IsInitialize){
				yield return null;
			}
			while(!m_UIInvestDialog.IsInitialize){
				yield return null;
			}
			
			// Casino data is read and synced only after every controller created in Load has
			// finished initializing.
			m_Casino = GameManager.ParamManager.Casino;
			yield return cGameManager.StartCoroutine(m_Casino.sync());
			
			m_NextScene = "";
			m_UICasino.Show();
			m_UICommon.Show();
			m_UITop.Show();
			
			m_Phase = eHomeCasinoPhase.Top;
			
			bool end = false;

			while(IsFirstShowWait()){
				yield return null;
			}

			GenericUI.FadeIn();
			while(!IsDestroy){
				switch(m_Phase){
				case eHomeCasinoPhase.Top :		
					yield return cGameManager.StartCoroutine(ExecTop());
					break;
				case eHomeCasinoPhase.Game :		
					yield return cGameManager.StartCoroutine(ExecGame());
					break;
				case eHomeCasinoPhase.GameResult :
					yield return cGameManager.StartCoroutine(ExecGameResult());
					break;
				case eHomeCasinoPhase.Invest :
					yield return cGameManager.StartCoroutine(ExecInvest());
					break;
				case eHomeCasinoPhase.Boost :
					yield return cGameManager.StartCoroutine(ExecBoost());
					break;
				case eHomeCasinoPhase.BoostRankLock :
					yield return cGameManager.StartCoroutine(ExecBoostRankLock());
					break;
				case eHomeCasinoPhase.BoostResult :
					yield return cGameManager.StartCoroutine(ExecBoostResult());
					break;
				case eHomeCasinoPhase.Return :
					m_NextScene = "HomeMain";
					end = true;
					break;
				case eHomeCasinoPhase.ReEntry :
					// ReEntry reloads this same scene, which rebuilds all the UI and syncs the
					// casino again.
					m_NextScene = "HomeCasino";
					end = true;
					break;
				}
				if(end){
					break;
				}
				yield return null;
			}
			
			// Fades out and hides all eight controllers before switching to m_NextScene.
			GenericUI.FadeOut();
			while(GenericUI.IsFadePlaying){
				yield return null;
			}

			m_UICasino.Hide();
			m_UICommon.Hide();
			m_UITop.Hide();
			
			m_UIBoost.Hide();
			m_UIRankLockDlg.Hide();
			m_UIBoostResultDlg.Hide();
			m_UIPrizeDlg.Hide();
			m_UIInvestDialog.Hide();

			while(IsLastHideWait()){
				yield return null;
			}

			SceneManager.NextScene(m_NextScene);
		}

		protected override bool IsFirstShowWait() {
			return false;
		}

		protected override bool IsLastHideWait() {
			return false;
		}
	}
}
