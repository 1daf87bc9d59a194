/*
 * Drives the PvP versus screen: it shows the player's PvP deck against one opponent from
 * ApiInfo.OpponentPlayers, lets the player cycle through opponents, and starts a battle. Load
 * builds eight thumbnails once. The base Execute then runs Begin, Reload, the in-animation and
 * Exec in that order. Begin shuffles the opponent order and resets m_OpponentCount, which
 * SetOpponentInfo and OpponentReload read and advance together. Button handlers only raise flags,
 * and the Exec loop consumes at most one of them per frame. Starting a battle runs BattleCalc
 * locally, posts the result through battlePvP and, unless cancelled, hands the new ApiInfo to the
 * battle scene.
 */
using System;
using System.Collections;
using System.Linq;
using Samurai.App.Common;
using Samurai.App.Home;
using Samurai.App.Pvp;
using Samurai.Network;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.PVP
{
	/// <summary>
	/// VS画面.
	/// </summary>
	public class cMbPrefabControllerPVPUIPvPVS : cMbPrefabControllerPvPBase
	{
		/// <summary>BPリカバリー確認ダイアログのプレハブ名．</summary>
		public static readonly string BPRecoveryDialogPrefabName =
			"UIPvPBPRecoveryDialog";
		/// <summary>BPリカバリー結果ダイアログのプレハブ名．</summary>
		public static readonly string BPRecoveryResultDialogPrefabName =
			"UIPvPBPRecoveryResultDialog";

		[SerializeField]
		private UILabel m_LabelPlayerTitle;
		[SerializeField]
		private UILabel m_LabelPlayerUserName;
		[SerializeField]
		private UILabel m_LabelPlayerCombatPower;
		[SerializeField]
		private UILabel m_LabelOpponentTitle;
		[SerializeField]
		private UILabel m_LabelOpponentUserName;
		[SerializeField]
		private UILabel m_LabelOpponentCombatPower;
		[SerializeField]
		private GameObject[] m_PlayerThumbs;
		[SerializeField]
		private GameObject[] m_OpponentThumbs;
		[SerializeField]
		private Animator m_WaitAnim;
		[SerializeField]
		private AnimationClip m_DefaultOutAnimClip;
		[SerializeField]
		private AnimationClip m_BattleStartAnimClip;
		[SerializeField]
		private cMbUIInOutAnimationAnimation m_CenterObject;
		[SerializeField]
		private aMbUIInOutAnimation m_RightObject;
		[SerializeField]
		private BoxCollider m_BattleStartCollider;
		[SerializeField]
		private GameObject m_BPWarning;
		[SerializeField]
		private UISprite m_ButtonSprite;
		[SerializeField]
		private UILabel m_LabelBattleRate;
		[SerializeField]
		private UILabel m_LabelUseBP;
		[SerializeField]
		private bool m_IsApi;
		
		/// <summary>
		/// Scale applied to every thumbnail after it is parented; the z scale stays at 1.
		/// </summary>
		private static readonly float ThumbScale = 0.9f;
		
		/// <summary>
		/// Opponent thumbnails occupy m_ThumbArray from this index on, right after the MaxSamurai
		/// player slots, so opponent slot i lives at i + 4 (entries 4 to 7).
		/// </summary>
		private static readonly int OoopnentThumbIndex = 4;
		
		private static readonly int MaxSamurai = 4;
		
		private Camera m_Camera;
		
		/// <summary>
		/// Camera size at the start of the battle-start zoom; it is also passed to the thumbnail
		/// factory in Load.
		/// </summary>
		private readonly float StartCameraSize = 1.0f;
		
		private readonly float EndCameraSize = 0.8f;
		
		/// <summary>
		/// Length of the zoom in seconds; Exec also assigns it to FadeOutTime, so the fade and the
		/// zoom last equally long.
		/// </summary>
		private readonly float DurationTime = 0.5f;
		
		/// <summary>
		/// Seconds that StartBattleAnim waits before zooming; Exec also assigns it to
		/// FadeOutDelayTime.
		/// </summary>
		private readonly float DelayTime = 0.2f;
		
		private aSceneController m_ParentScene;
		
		/// <summary>
		/// The four request flags below are set by the On* handlers only while IsExecute is true,
		/// and Exec clears each one as it handles it.
		/// </summary>
		private bool m_IsBack;
		
		private bool m_IsMenu;
		
		private bool m_IsRefined;
		
		private string m_OpponentId = string.Empty;
		
		private bool m_IsBattleStart;
		
		private Samurai.App.Common.cPrefabControllerCommonSamuraiThumb[] m_ThumbArray;
		
		private GameObject m_BPRecoveryDialogPrefab;
		
		private GameObject m_BPRecoveryDialogResultPrefab;

		/// <summary>対戦相手の順番．</summary>
		private int[] m_OpponentIndexs;
		
		/// <summary>
		/// Position in m_OpponentIndexs of the opponent to show next; OpponentReload advances it
		/// and wraps it around.
		/// </summary>
		private int m_OpponentCount;

		/// <summary>対戦相手のサムライ一覧．</summary>
		private cSamurai[] m_OpponentSamurais;

		/// <summary>BPが残っているかのフラグ．</summary>
		private bool IsEnoughBP
		{
			// Gates the battle button: with 0 BP the button is grayed out and its collider is
			// disabled.
			get { return ApiInfo.Bp > 0; }
		}
		
		/// <summary>
		/// 非同期処理.
		/// </summary>
		public override IEnumerator Load(cAssetBundle ab, aSceneController sc) 
		{
			// The UI camera is kept for the zoom in StartBattleAnim, and the scene controller is
			// kept for the BP recovery dialog.
			m_Camera = sc.GetCamera(eLayer.UI);
			
			m_ParentScene = sc;
			
			m_BPRecoveryDialogPrefab = ab.GetObjectFromName(BPRecoveryDialogPrefabName) as GameObject;
			
			m_BPRecoveryDialogResultPrefab =
				ab.GetObjectFromName(BPRecoveryResultDialogPrefabName) as GameObject;
			
			// One array holds both sides: entries 0 to 3 belong to the player and entries 4 to 7
			// to the opponent.
			m_ThumbArray = new cPrefabControllerCommonSamuraiThumb[MaxSamurai * 2];

			yield return this.StartCoroutine(
				cPrefabControllerCommonSamuraiThumb.createArray(
					sc, m_ThumbArray, eLayer.UI, StartCameraSize));
			
			// Each pair of thumbnails is parented to its slot object, centered and scaled, so
			// m_PlayerThumbs and m_OpponentThumbs need at least MaxSamurai entries each; buttons
			// are disabled, and only slot 0 on each side is marked as leader.
			for (int i = 0; i < MaxSamurai; i++) {
				cPrefabControllerCommonSamuraiThumb playerThumb = m_ThumbArray[i];
				CSTransform.SetParent(playerThumb.Object, m_PlayerThumbs[i], true);
				playerThumb.Object.transform.localPosition = Vector3.zero;
				playerThumb.Object.transform.localScale =
					new Vector3(ThumbScale, ThumbScale, 1.0f);
				playerThumb.enableButton(false, false);
				playerThumb.SetLeader(i == 0);

				cPrefabControllerCommonSamuraiThumb opponentThumb =
					m_ThumbArray[i + OoopnentThumbIndex];
				CSTransform.SetParent(opponentThumb.Object, m_OpponentThumbs[i], true);
				opponentThumb.Object.transform.localPosition = Vector3.zero;
				opponentThumb.Object.transform.localScale =
					new Vector3(ThumbScale, ThumbScale, 1.0f);
				opponentThumb.enableButton(false, false);
				opponentThumb.SetLeader(i == 0);
			}
		}
		
		protected override IEnumerator Reload()
		{
			cDeck deck = GameManager.ParamManager.Player.PvPDeck;
			for (int i = 0; i < m_PlayerThumbs.Length; i++) {
				cPrefabControllerCommonSamuraiThumb thumb = m_ThumbArray[i];
				// Every slot releases its previous atlas before it is refilled, so reopening the
				// screen does not keep old images; friend samurai and empty deck slots become
				// blanks.
				yield return this.StartCoroutine(thumb.releaseAtlas());
				cSamurai samurai = deck.getSamurai(i);
				if (samurai != null && !samurai.Friend) {
					thumb.setSamurai(samurai, eSamuraiThumbType.None);
					yield return this.StartCoroutine(thumb.loadAtlas());
				} else {
					thumb.setBlank();
				}
			}
			// SetOpponentInfo must run before OpponentReload: both read m_OpponentCount and only
			// OpponentReload advances it, so this order keeps the labels and the thumbnails on the
			// same opponent.
			SetOpponentInfo();
			yield return this.StartCoroutine(OpponentReload());
			// All eight thumbnails are shown at once, after both sides have loaded.
			foreach (var thumb in m_ThumbArray) {
				thumb.Show(0f);
			}
			
			// The flags are cleared again because IsExecute is already true during Reload; without
			// this, taps made while atlases load would be acted on as soon as Exec starts.
			m_IsBack            = false;
			m_IsMenu            = false;
			m_IsRefined         = false;
			m_IsBattleStart     = false;
		}

		protected override IEnumerator UpdateInAnimation()
		{
			// Plays the versus sound, then waits for the in-animation exactly as the base class
			// does.
			SoundManager.PlaySE("se1057");
			return base.UpdateInAnimation();
		}
		
		protected override void Begin()
		{
			this.SetGenericActive(GenericItem.Menu, true);
			this.SetGenericActive(GenericItem.Back, true);
			this.SetGenericActive(GenericItem.Bp, true);
			this.ChangeTitle(cMbPrefabControllerPVPUIPvPGeneric.TitlePattern.Top);

			// プレイヤーのカード情報.
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			
			/// プレイヤーの戦闘力を算出.
			cDeck deck     = GameManager.ParamManager.Player.PvPDeck;
			// Combat power counts slots 0 to 4 of the PvP deck and skips empty and friend slots;
			// for example, powers 1200 and 900 plus a friend with 800 give 2100.
			int playerTotalPower = Enumerable.Range(0, 5)
				.Select(i => deck.getSamurai(i))
				.Where(v => v != null && !v.Friend)
				.Sum(v => v.TotalPower);
			
			// The player's title comes from the current ranking point through PvPData.GetTitle.
			string playerTitle = cGameManager.GetInstance().ParamManager.PvPData.GetTitle(
				ApiInfo.RankingPoint);
			m_LabelPlayerTitle.text         = playerTitle;
			m_LabelPlayerUserName.text      = player.Name;
			m_LabelPlayerCombatPower.text   = playerTotalPower.ToString();

			// レートと消費BP表示.
			m_LabelBattleRate.text = Text.Get("PvPVSBattleRate") + ApiInfo.Rate;
			// Sets the initial button state; Exec refreshes it on every frame so that BP changes
			// show up while the screen is open.
			SwitchBattleButtonActive(IsEnoughBP);

			m_IsBack            = false;
			m_IsMenu            = false;
			m_IsRefined         = false;
			m_IsBattleStart     = false;
			m_WaitAnim.enabled = false;

			// Restores the default out animation, because starting a battle replaces it with
			// m_BattleStartAnimClip.
			m_CenterObject.SetOutAnimation(m_DefaultOutAnimClip);
			
			// 対戦相手の順番をランダムに生成.
			m_OpponentIndexs =
				Enumerable.Range(0, ApiInfo.OpponentPlayers.Length).OrderBy(v => Guid.NewGuid()).ToArray();
			// Sorting by a fresh Guid for each element gives a random permutation, for example [2,
			// 0, 1] for three opponents; at least one opponent is needed, since SetOpponentInfo
			// indexes entry m_OpponentCount.
			m_OpponentCount = 0;
		}
		
		protected override IEnumerator Exec()
		{
			// The wait animation runs only while this loop accepts input; it is switched off when
			// a battle starts and after the loop ends.
			m_WaitAnim.enabled = true;

			// Each frame handles at most one request, in the order back, menu, re-draw, battle
			// start; each flag is cleared before its coroutine runs, so a tap made during that
			// coroutine is handled on a later pass.
			while (IsExecute) {

				// bpによる色替え.
				SwitchBattleButtonActive(IsEnoughBP);
				
				// 戻る.
				if (m_IsBack || BackButton) {
					// Back always leads to the Top state here, not to BackState.
					NextState = cSceneControllerPVPMain.State.Top;
					IsExecute = false;
				}
				// 汎用メニュー.
				else if (m_IsMenu) {
					m_IsMenu = false;
					yield return this.StartCoroutine(GenericMenu());
				}
				// 再抽選.
				else if (m_IsRefined) {
					m_IsRefined = false;
					yield return this.StartCoroutine(Refind());
				}
				// バトル開始.
				else if (m_IsBattleStart) {
					
					// デッキコストみたし無い場合処理.
					cPlayer player = GameManager.ParamManager.Player;
					// A deck whose Cost exceeds DeckCost cannot fight: the dialog call is repeated
					// while it returns true, the loop waits until no dialog is open, and then the
					// request is dropped so the screen stays as it is.
					if (player.Deck.Cost > player.DeckCost) {
						// コスト超過時は戦闘に入れない
						do {} while (GenericUI.ShowCommonDialog(
							Text.Get("QuestDeckCostOverTitle"),
							Text.Get("QuestDeckCostOverMain"),
							3));
						while (GenericUI.IsShowDialog) {
							yield return null;
						}

						m_IsBattleStart = false;
					} else {
						// The flag is cleared before the server call, so a cancelled battle does
						// not enter this branch again on the next frame.
						m_WaitAnim.enabled = false;
						m_IsBattleStart = false;

						SoundManager.PlaySE("se1058");

						/// 戦闘計算.
						cPvpDstInfo dstInfo = BattleCalc();

						/// 自分の戦闘力を算出.
						cDeck deck     = GameManager.ParamManager.Player.PvPDeck;
						// Power is computed again at battle time, with the same rule as in Begin.
						int playerTotalPower = Enumerable.Range(0, 5)
							.Select(i => deck.getSamurai(i))
							.Where(v => v != null && !v.Friend)
							.Sum(v => v.TotalPower);
						
						// Log entries are joined with newlines, so entries "a" and "b" become
						// "a\nb"; the cast needs every entry to be a string, which AddLog
						// guarantees.
						string log                  = string.Join("\n",((string[])dstInfo.Log.ToArray(typeof(string))));

						GameManager.ParamManager.PvPData.SavePvPDeckNo();

						// battlePvP fills this new info object; the point and rank from before the
						// battle are copied in first.
						cPvPGenericInfo apiInfo = new cPvPGenericInfo();
						// 戦闘結果にバトル前のapiInfoの値を渡す.
						apiInfo.RankingPointBefore = ApiInfo.RankingPoint;
						apiInfo.StandardRankingBefore = ApiInfo.Rank;

						yield return cGameManager.StartCoroutine(GameManager.ParamManager.GameServer.battlePvP(
							apiInfo,
							m_OpponentId,
							dstInfo.Victory,
							playerTotalPower,
							log));
						apiInfo.SaveResultData();
						// On cancellation nothing changes and the loop carries on with this
						// screen. Otherwise the battle-start out animation, the fade timings and
						// the camera zoom are set up, the result becomes the shared ApiInfo, and
						// Exec ends with NextScene pointing at the PvP battle.
						if (!apiInfo.IsCancel) {
							m_CenterObject.SetOutAnimation(m_BattleStartAnimClip);
							FadeOutTime      = DurationTime;
							FadeOutDelayTime = DelayTime;
							// The zoom is started without waiting for it, so it runs alongside the
							// BGM stop and the fade-out.
							cGameManager.StartCoroutine(StartBattleAnim());
							cGameManager.GetInstance().ParamManager.PvPData.ApiInfo = apiInfo;
							NextScene  = "BattleMain?Mode=PVP_STANDARD";
							yield return this.StartCoroutine(cSceneControllerHomeMain.StopHomeBgm(true));
							IsExecute = false;
						}
					}
				}
				
				yield return null;
			}
			
			m_WaitAnim.enabled = false;
		}
		
		public override void OnBack()
		{
			// The handlers ignore input while IsExecute is false, that is, before Execute reaches
			// Begin or after Exec has returned.
			if (!IsExecute) { return; }
			
			m_IsBack = true;
		}
		
		public override void OnMenu()
		{
			if (!IsExecute) { return; }

			m_IsMenu = true;
		}

		public void OnRefind()
		{
			if (!IsExecute) { return; }

			m_IsRefined = true;
		}

		public void OnBattleStart()
		{
			if (!IsExecute) { return; }
			
			m_IsBattleStart = true;
		}
		
		private void SetOpponentInfo()
		{
			// Reads the opponent at m_OpponentIndexs[m_OpponentCount] without advancing the count;
			// the stored ID is later sent to battlePvP.
			cPvpPlayerListParam playerInfo = ApiInfo.OpponentPlayers[m_OpponentIndexs[m_OpponentCount]];
			string title = cGameManager.GetInstance().ParamManager.PvPData.GetTitle(
				playerInfo.Point);
			m_LabelOpponentTitle.text         = title;
			m_LabelOpponentUserName.text      = playerInfo.Name;

			// どの対戦者と戦っているのかを伝える為、Idを保存しておく.
			m_OpponentId = playerInfo.ID;
		}
		
		/// <summary>
		/// ユーザー情報から武将画像を変更する.
		/// </summary>
		private IEnumerator OpponentReload()
		{
			cPvpPlayerListParam info = ApiInfo.OpponentPlayers[m_OpponentIndexs[m_OpponentCount]];

			// Each opponent samurai gets the first weapon in info.Weapon whose Serial equals its
			// Weapon value; when none matches, it has no weapon.
			m_OpponentSamurais = Enumerable.Range(0, info.Samurai.Length)
				.Select(c => {
					Samurai.Network.cSamuraiParam samuraiParam = info.Samurai[c];
					cSamurai             obj   = new cSamurai(samuraiParam, false, true);
					foreach(cWeaponParam weaponParam in info.Weapon) {
						if (samuraiParam.Weapon == weaponParam.Serial) {
							obj.setWeapon(new cWeapon(weaponParam));
							break;
						}
					}
					return obj;
				})
				.ToArray();

			for (int i = 0; i < MaxSamurai; i++) {
				
				cPrefabControllerCommonSamuraiThumb thumb = m_ThumbArray[i + OoopnentThumbIndex];

				yield return this.StartCoroutine(thumb.releaseAtlas());
				
				// Slots beyond the opponent's samurai count are blanked; for example, three
				// samurai leave entry 7 blank.
				if (i < m_OpponentSamurais.Length) {
					cSamurai samurai = m_OpponentSamurais[i];

					if (samurai != null && !samurai.Friend) {
						thumb.setSamurai(samurai, eSamuraiThumbType.None);
						yield return this.StartCoroutine(thumb.loadAtlas());
					} else {
						thumb.setBlank();
					}
				} else {
					thumb.setBlank();
				}
			}

			/// 敵の戦闘力を算出.
			int enemyTotalPower = m_OpponentSamurais.Sum(v => v.TotalPower);

			// Opponent power sums every opponent samurai, with no friend filter, unlike the
			// player's total.
			m_LabelOpponentCombatPower.text = enemyTotalPower.ToString();
			// Advance and wrap: with three opponents the count goes 0, 1, 2, 0, so the next
			// SetOpponentInfo shows the next shuffled entry.
			m_OpponentCount = (m_OpponentCount + 1) % m_OpponentIndexs.Length;
		}
		
		private IEnumerator Refind()
		{
			// FullTouch stays active for the whole swap and is switched off only after the right
			// panel has finished showing again.
			SetGenericActive(GenericItem.FullTouch, true);
			// The right panel is hidden, and the code waits for that to finish, before its
			// contents are replaced.
			m_RightObject.Hide(0f);
			while (m_RightObject.IsPlaying) {
				yield return null;
			}

			SetOpponentInfo();
			yield return this.StartCoroutine(OpponentReload());
			m_RightObject.Show(0f);
			SoundManager.PlaySE("se002");
			
			while (m_RightObject.IsPlaying) {
				yield return null;
			}
			SetGenericActive(GenericItem.FullTouch, false);
		}
		
		private IEnumerator StartBattleAnim()
		{

			// 指定秒待つ.
			float delay = DelayTime;
			// Counts DelayTime down with frame deltas before the zoom starts; 0.2 s is about 12
			// frames at 60 fps.
			while (delay > 0.0f) {
				delay -= Time.deltaTime;
				yield return null;
			}

			// カメラ制御開始.
			float start = StartCameraSize;
			float end   = EndCameraSize;
			float duration = DurationTime;
			float time  = 0.0f;
			// The orthographic size moves linearly from 1.0 to 0.8 over 0.5 s; at a time of 0.25
			// it is 0.9.
			while (duration > time) {
				m_Camera.orthographicSize = Mathf.Lerp(start, end, time / duration);
				time += Time.deltaTime;
				yield return null;
			}
		}

		/// <summary>
		/// 戦闘実行して，戦闘結果を返す.
		/// </summary>
		/// <returns></returns>
		private cPvpDstInfo BattleCalc()
		{

			cPvPData  pvpData = GameManager.ParamManager.PvPData;
			cDeck     deck    = GameManager.ParamManager.Player.PvPDeck;
			// SrcInfo is the object stored in PvPData and reused for every battle, so each slot is
			// overwritten here.
			cPvpSrcInfo srcInfo = pvpData.SrcInfo;
			
			// 自分の武将/装備をセット.
			for (int i = 0; i < 4; i++)
			{
				// Player slots 0 to 3 are copied exactly as getSamurai returns them, friends and
				// nulls included.
				srcInfo.setSamurai(i, deck.getSamurai(i));
			}

			// 相手の武将/装備をセット.
			for (int i = 0; i < m_OpponentSamurais.Length; i++)
			{
				srcInfo.setRival(i, m_OpponentSamurais[i]);
			}
			// Unused rival slots are set to null so that samurai from an earlier opponent do not
			// stay in the reused SrcInfo; setRival drops any index of 4 or more.
			for (int i = m_OpponentSamurais.Length; i < 4; i++)
			{
				srcInfo.setRival(i, null);
			}

			// ソースに情報が入った時点で戦闘計算.
			pvpData.SrcInfo = srcInfo;
			// Calc reads SrcInfo from pvpData and fills pvpData.DstInfo, which is returned as the
			// result.
			Battle.cBattleCalcPvp.Calc(pvpData);

			return pvpData.DstInfo;
		}
		
		private IEnumerator ExecBPRecoveryDialog()
		{
			// The recovery dialog is created under the UI_Over root and given the result prefab,
			// ApiInfo and the scene; this coroutine then waits until the dialog's Execute
			// finishes.
			GameObject obj = UnityEngine.Object.Instantiate(
				m_BPRecoveryDialogPrefab) as GameObject;
			CSTransform.SetParentNoChangeLocalTransform(
				obj, cUtility.GetRoot(eLayer.UI_Over), true);

			cMbPrefabControllerPVPUIPvPBPRecoveryDialog rewardDialog =
				obj.GetComponent<cMbPrefabControllerPVPUIPvPBPRecoveryDialog>();
			rewardDialog.Create(
				m_BPRecoveryDialogResultPrefab, ApiInfo, m_ParentScene);

			yield return this.StartCoroutine(rewardDialog.Execute());
		}
		
		/// <summary>
		/// バトル開始ボタンの色を変える.
		/// </summary>
		/// <param name="isEnable">If set to <c>true</c> is enable.</param>
		private void SwitchBattleButtonActive(bool isEnable)
		{
			// With isEnable false, the warning shows, the collider is disabled so the button takes
			// no taps, and the button, rate and BP labels turn gray; true reverses all of this.
			CSTransform.SetSafeActive(m_BPWarning, !isEnable);
			m_BattleStartCollider.enabled = isEnable;

			Color color = isEnable ? Color.white : Color.gray;
			m_ButtonSprite.color = color;
			m_LabelBattleRate.color = color;
			m_LabelUseBP.color = color;
		}
	}
}
