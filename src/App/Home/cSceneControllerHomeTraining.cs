/*
 * Runs the training-ground screen as a loop over m_Phase. Exec syncs and updates the training
 * facility and then runs one phase coroutine per pass. Top first looks for a samurai whose
 * training is finished and sends it through ReturnAnim, Result and, if there is a bonus, GetBonus
 * before coming back to Top. Without one, Top waits for a fullscreen tap, which starts Status at
 * the Beginner course. Status shows one course per pass and advances m_Course; an empty course can
 * lead through CharaSelect to SelectConfirm or CancelConfirm. m_Course, m_SelectList and
 * m_ReturnSamurai carry state between phases, and only Return ends the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.Network;

namespace Samurai.App.Home{

	// 訓練所のフェーズ制御シーン
	// 画面はホームの共通ヘッダーと背景、操作は汎用ダイアログで行う.
	// トップでタップすると各コースの状態 (空き・訓練中・ロック) を順に表示し、
	// 空きコースでは必要人数の待機中サムライを選んで訓練に出す. 訓練が終わったサムライはトップで帰還させる.
	public class cSceneControllerHomeTraining : aSceneController{

		/// <summary>
		/// The phase the Exec loop runs on its next pass; each phase coroutine sets it before
		/// finishing.
		/// </summary>
		private eHomeTrainingPhase m_Phase;
		private cFacilityTraining m_Training;
		/// <summary>
		/// The course ExecStatus will show next, and the chosen course during CharaSelect and
		/// SelectConfirm; None ends the course walk.
		/// </summary>
		private eTraining m_Course = eTraining.None;
		/// <summary>
		/// Filled by ExecCharaSelect, read by ExecSelectConfirm, and cleared after entry or cancel.
		/// </summary>
		private List<cSamurai> m_SelectList = new List<cSamurai>();
		/// <summary>
		/// Set by ExecTop and read by ExecReturnAnim and ExecResult.
		/// </summary>
		private cSamurai m_ReturnSamurai = null;
		private string m_NextScene = "";

		private cPrefabControllerHomeUICommon m_UICommon;
		private cPrefabControllerCommonBackground m_UIBackground;

		public IEnumerator ExecTop(){
			m_UICommon.Show();
			m_UIBackground.Show();

			// 訓練が終わったサムライがいれば帰還から
			m_ReturnSamurai = findFinishedSamurai();
			// One finished samurai is handled per visit to Top; Result or GetBonus lead back here,
			// where the search runs again.
			if(m_ReturnSamurai != null){
				m_Phase = eHomeTrainingPhase.ReturnAnim;
				yield break;
			}

			if(GameManager.Notice.Check()){
				yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
			}

			// Fullscreen touch is enabled only while waiting, and it is turned off again below on
			// both the tap and the back exit.
			GenericUI.SetEnabledTouchFullscreen(true);
			while(!IsDestroy){
				if(GenericUI.IsTouchFullscreen){
					m_Course = eTraining.Beginner;
					m_Phase = eHomeTrainingPhase.Status;
					break;
				}else if(m_UICommon.BackButton && !GenericUI.IsShowDialog){
					m_Phase = eHomeTrainingPhase.Return;
					break;
				}
				yield return null;
			}
			GenericUI.SetEnabledTouchFullscreen(false);
		}

		// コースの状態表示
		public IEnumerator ExecStatus(){
			// Any value outside the range from just after None up to just before Max goes straight
			// back to Top.
			if(m_Course == eTraining.None || m_Course >= eTraining.Max){
				m_Phase = eHomeTrainingPhase.Top;
				yield break;
			}

			eTraining id = m_Course;
			// The text key is built from the enum's integer value.
			string name = Text.Get("HomeTrainingCourse" + (int)id);
			// The mode is taken for the current course before m_Course moves on.
			eHomeTrainingStatusMode mode = getStatusMode(id);
			// 次のコースへ (最後のコースの次はトップ)
			m_Course = (id + 1 < eTraining.Max) ? id + 1 : eTraining.None;

			switch(mode){
			case eHomeTrainingStatusMode.Lock:
				// The locked dialog shows the level at which this course unlocks.
				GenericUI.ShowCommonDialog(name, string.Format(Text.Get("HomeTrainingLock"), m_Training.getUnLockLv(id)));
				while(GenericUI.IsShowDialog){
					yield return null;
				}
				break;

			case eHomeTrainingStatusMode.Contain:{
				string text = string.Empty;
				foreach(cSamurai samurai in m_Training.SamuraiListFromCourse(id)){
					// Each samurai in the course gets one line, with its training time formatted
					// as HH:mm.
					text += string.Format(Text.Get("HomeTrainingContain"), samurai.Data.Name, samurai.Level, samurai.TrainingTime.Time.ToString("HH:mm")) + "\n";
				}
				GenericUI.ShowCommonDialog(name, text);
				while(GenericUI.IsShowDialog){
					yield return null;
				}
				break;
			}

			case eHomeTrainingStatusMode.Empty:{
				bool yes = false;
				dYesNoDialogSubmitProcess callback = delegate(bool a){
					yes = a;
				};
				GenericUI.ShowYesNoDialog(name,
				                          string.Format(Text.Get("HomeTrainingEmpty"), m_Training.getCapacity(id), m_Training.getBaseCost(id), m_Training.getTime(id) / 3600),
				                          callback, 3);
				while(GenericUI.IsShowDialog){
					yield return null;
				}
				if(yes){
					// Choosing yes undoes the advance above, so CharaSelect uses this course.
					m_Course = id;
					m_Phase = eHomeTrainingPhase.CharaSelect;
					yield break;
				}
				// Choosing no on an empty course leaves m_Course on the next course.
				break;
			}
			}

			// Unless the last course has been passed, m_Phase stays Status and the loop shows the
			// next course on the next pass.
			if(m_Course == eTraining.None){
				m_Phase = eHomeTrainingPhase.Top;
			}
		}

		// サムライ選択 (必要人数を待機中のサムライからレベルの低い順に)
		public IEnumerator ExecCharaSelect(){
			m_SelectList.Clear();

			cPlayer player = ParamManager.Player;
			List<cSamurai> list = new List<cSamurai>();
			// Walks the player's samurai by index until getSamurai returns null.
			for(int i = 0; ; ++i){
				cSamurai samurai = player.getSamurai(i);
				if(samurai == null) break;
				// A samurai is skipped if it is already training, if HasMatrial is true, or if it
				// is in the deck.
				if(samurai.Training != eTraining.None) continue;
				if(samurai.HasMatrial) continue;
				if(player.Deck.checkSamuraiInclude(samurai)) continue;
				list.Add(samurai);
			}
			// Sorted by ascending level; List.Sort is not stable, so samurai with equal levels
			// come in no fixed order.
			list.Sort((a, b) => a.Level.CompareTo(b.Level));

			int capacity = m_Training.getCapacity(m_Course);
			// For example, a capacity of 3 with 2 eligible samurai shows the shortage dialog and
			// goes back to Top.
			if(list.Count < capacity){
				GenericUI.ShowCommonDialog(Text.Get("HomeInfo"), string.Format(Text.Get("HomeTrainingShortage"), capacity));
				while(GenericUI.IsShowDialog){
					yield return null;
				}
				m_Phase = eHomeTrainingPhase.Top;
				yield break;
			}

			// The first capacity entries are the lowest-level samurai.
			for(int i = 0; i < capacity; ++i){
				m_SelectList.Add(list[i]);
			}
			m_Phase = eHomeTrainingPhase.SelectConfirm;
		}

		// 選択確定の確認
		public IEnumerator ExecSelectConfirm(){
			string text = string.Empty;
			foreach(cSamurai samurai in m_SelectList){
				text += string.Format("{0} Lv{1}\n", samurai.Data.Name, samurai.Level);
			}
			// The cost depends on both the course and the selected samurai.
			int cost = m_Training.getTotalCost(m_Course, m_SelectList);
			text += string.Format(Text.Get("HomeTrainingCost"), cost);

			bool yes = false;
			dYesNoDialogSubmitProcess callback = delegate(bool a){
				yes = a;
			};
			GenericUI.ShowYesNoDialog(Text.Get("HomeTrainingCourse" + (int)m_Course), text, callback, 4);
			while(GenericUI.IsShowDialog){
				yield return null;
			}

			if(!yes){
				m_Phase = eHomeTrainingPhase.CancelConfirm;
				yield break;
			}
			// Money is checked here, before the server call, against the total shown to the
			// player.
			if(ParamManager.Player.Money < cost){
				GenericUI.ShowCommonDialog(Text.Get("HomeInfo"), Text.Get("HomeTrainingNoMoney"));
				while(GenericUI.IsShowDialog){
					yield return null;
				}
				m_Phase = eHomeTrainingPhase.Top;
				yield break;
			}

			GenericUI.ShowLoading(true);
			// m_Training.Result is read after this coroutine completes.
			yield return cGameManager.StartCoroutine(m_Training.enter(m_Course, m_SelectList));
			GenericUI.ShowLoading(false);
			m_UICommon.UpdateShowMoney();

			// A failed entry shows the HomeFacilityNewArrival2 text, and either outcome returns to
			// Top.
			GenericUI.ShowCommonDialog(Text.Get("HomeInfo"),
			                           Text.Get(m_Training.Result ? "HomeTrainingStart" : "HomeFacilityNewArrival2"));
			while(GenericUI.IsShowDialog){
				yield return null;
			}
			m_SelectList.Clear();
			m_Phase = eHomeTrainingPhase.Top;
		}

		// 選択の取り消し
		public IEnumerator ExecCancelConfirm(){
			m_SelectList.Clear();
			GenericUI.ShowCommonDialog(Text.Get("HomeInfo"), Text.Get("HomeTrainingCancel"));
			while(GenericUI.IsShowDialog){
				yield return null;
			}
			m_Phase = eHomeTrainingPhase.Top;
		}

		// 帰還
		public IEnumerator ExecReturnAnim(){
			GenericUI.ShowLoading(true);
			// A failed return shows a notice and then leaves the scene through Return rather than
			// going back to Top.
			yield return cGameManager.StartCoroutine(m_Training.leave(m_ReturnSamurai));
			GenericUI.ShowLoading(false);

			if(!m_Training.Result){
				GenericUI.ShowCommonDialog(Text.Get("HomeInfo"), Text.Get("HomeFacilityNewArrival2"));
				while(GenericUI.IsShowDialog){
					yield return null;
				}
				m_Phase = eHomeTrainingPhase.Return;
				yield break;
			}
			m_Phase = eHomeTrainingPhase.Result;
		}

		// 訓練結果
		public IEnumerator ExecResult(){
			GenericUI.ShowCommonDialog(Text.Get("HomeInfo"),
			                           string.Format(Text.Get("HomeTrainingResult"), m_ReturnSamurai.Data.Name, m_ReturnSamurai.Level));
			while(GenericUI.IsShowDialog){
				yield return null;
			}
			// GetBonus runs only when the leave call left an item bonus.
			m_Phase = (m_Training.ItemBonus != null) ? eHomeTrainingPhase.GetBonus : eHomeTrainingPhase.Top;
		}

		// ボーナス
		public IEnumerator ExecGetBonus(){
			cItem item = m_Training.ItemBonus;
			GenericUI.ShowCommonDialog(Text.Get("HomeInfo"), string.Format(Text.Get("HomeTrainingBonus"), item.Count));
			while(GenericUI.IsShowDialog){
				yield return null;
			}
			// Cleared so that a later Result does not lead to the same bonus again.
			m_Training.ItemBonus = null;
			m_Phase = eHomeTrainingPhase.Top;
		}

		/// <summary>
		/// Returns the first samurai in SamuraiList for which check is true, or null when there is
		/// none.
		/// </summary>
		private cSamurai findFinishedSamurai(){
			foreach(cSamurai samurai in m_Training.SamuraiList){
				if(m_Training.check(samurai)){
					return samurai;
				}
			}
			return null;
		}

		/// <summary>
		/// Lock takes precedence over occupancy, and a course with no samurai counts as Empty.
		/// </summary>
		private eHomeTrainingStatusMode getStatusMode(eTraining id){
			if(m_Training.Level < m_Training.getUnLockLv(id)){
				return eHomeTrainingStatusMode.Lock;
			}
			if(m_Training.SamuraiListFromCourse(id).Count > 0){
				return eHomeTrainingStatusMode.Contain;
			}
			return eHomeTrainingStatusMode.Empty;
		}

		// 初期化の前処理
		public override void Awake(){
			base.Awake();
		}

		// // 初期化の各フレーム毎の処理
		public override void Update(){
			// The base per-frame update runs only once ExecWait is true.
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

			// The UI_Over root is created only when it does not exist yet.
			if(cUtility.GetRoot(eLayer.UI_Over) == null){
				yield return cGameManager.StartCoroutine(cUtility.CreateRoot(eLayer.UI_Over));
			}

			// 背景
			cAssetBundleBinder binder = ResourceManager.LoadBinder("UI/Common", "Background");
			while(binder.IsLoading){
				yield return null;
			}
			m_UIBackground = new cPrefabControllerCommonBackground(this);
			yield return cGameManager.StartCoroutine(m_UIBackground.create());
			// The binder is released after the background has been created from it.
			binder.Release();

			// ヘッダー
			m_UICommon = new cPrefabControllerHomeUICommon(this);
			m_UICommon.setTitle(cPrefabControllerHomeUICommon.eTitle.Town);
			yield return cGameManager.StartCoroutine(m_UICommon.Create());

			if(GenericUI.IsNotExistGenericMenu){
				yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());
			}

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
			while(!m_UIBackground.IsInitialize){
				yield return null;
			}
			while(!m_UICommon.IsInitialize){
				yield return null;
			}

			m_Training = GameManager.ParamManager.Training;
			// sync and then update run before the first Top pass, which reads SamuraiList and
			// check.
			m_Training.sync();
			m_Training.update();

			m_NextScene = "";
			m_Phase = eHomeTrainingPhase.Top;

			bool end = false;

			// IsFirstShowWait returns false in this class, so this loop does not wait.
			while(IsFirstShowWait()){
				yield return null;
			}

			GenericUI.FadeIn();
			// Each pass runs one phase coroutine to completion and then yields a frame; an unknown
			// phase falls back to Top.
			while(!IsDestroy){
				switch(m_Phase){
				case eHomeTrainingPhase.Top :
					yield return cGameManager.StartCoroutine(ExecTop());
					break;
				case eHomeTrainingPhase.Status :
					yield return cGameManager.StartCoroutine(ExecStatus());
					break;
				case eHomeTrainingPhase.CharaSelect :
					yield return cGameManager.StartCoroutine(ExecCharaSelect());
					break;
				case eHomeTrainingPhase.SelectConfirm :
					yield return cGameManager.StartCoroutine(ExecSelectConfirm());
					break;
				case eHomeTrainingPhase.CancelConfirm :
					yield return cGameManager.StartCoroutine(ExecCancelConfirm());
					break;
				case eHomeTrainingPhase.ReturnAnim :
					yield return cGameManager.StartCoroutine(ExecReturnAnim());
					break;
				case eHomeTrainingPhase.Result :
					yield return cGameManager.StartCoroutine(ExecResult());
					break;
				case eHomeTrainingPhase.GetBonus :
					yield return cGameManager.StartCoroutine(ExecGetBonus());
					break;
				// Return is the only phase that ends the loop, and it always leads to HomeMain.
				case eHomeTrainingPhase.Return :
					m_NextScene = "HomeMain";
					end = true;
					break;
				default :
					m_Phase = eHomeTrainingPhase.Top;
					break;
				}
				if(end){
					break;
				}
				yield return null;
			}

			GenericUI.FadeOut();
			while(GenericUI.IsFadePlaying){
				yield return null;
			}

			// The UI is hidden after the fade-out and before the scene change.
			m_UICommon.Hide();
			m_UIBackground.Hide();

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
