/*
 * Runs the PvP top screen: it shows the current PvP deck's four samurai thumbnails, the leader
 * image, deck stats and the player's ranking, and lets the player switch decks, open the party
 * organization dialog or view battle records. Load builds the thumbnails and the organization
 * dialog once. Begin fills the labels each time the screen is entered. Button handlers and Update
 * only raise flags, set m_state or set m_AddDeckIndex, and the Exec loop polls these once per
 * frame and acts on them. Each deck change reloads images through LoadThumb, which first releases
 * the previous ones through ReleaseAtlas, and Exec releases them again when the loop ends.
 */
namespace Samurai.App.PVP
{
	using Samurai.App.Common;
	using Samurai.App.Home;
	using Samurai.UI;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// PVP トップ画面コントローラ
	/// </summary>
	public class cMbPrefabControllerPVPUIPvPTop : cMbPrefabControllerPvPBase
	{
		/// <summary>
		/// Applied to the x and y scale of every thumbnail in Load; z stays 1.
		/// </summary>
		private static readonly float ThumbScale = 0.85f;
	
		[SerializeField]
		private UILabel m_LabelLeaderSkillName;				// リーダースキル名ラベル

		[SerializeField]
		private UILabel m_LabelLeaderSkillDetail;			// リーダースキル詳細ラベル

		[SerializeField]
		private UILabel m_LabelCombatPower;					// 戦力ラベル

		[SerializeField]
		private UILabel m_LabelCost;						// コストラベル

		[SerializeField]
		private UILabel m_LabelTitle;						// 称号ラベル

		[SerializeField]
		private UILabel m_LabelUserName;					// ユーザー名ラベル

		[SerializeField]
		private UILabel m_LabelUserAllRank;					// ユーザー総合順位ラベル

		[SerializeField]
		private UILabel m_LabelUserRankPoint;				// ユーザーランクポイントラベル

		[SerializeField]
		private UISprite m_LeaderImage;						// リーダー武将画像

		/// <summary>
		/// Parent slots for the thumbnails; Load indexes 0 to 3, so at least four entries are
		/// required.
		/// </summary>
		[SerializeField]
		private GameObject[] m_Thumbs;						// 武将プレハブの格納場所

		/// <summary>
		/// ChangePartyNumber activates only the entry whose index equals the current PvP deck
		/// number and deactivates the rest.
		/// </summary>
		[SerializeField]
		private GameObject[] m_PartyNumber;					// パーティ番号テクスチャ

		[SerializeField]
		private GameObject m_Root;							// ルートオブジェクト

		[SerializeField]
		private cMbUIControlSwipe m_Swipe;					// スワイプを認識するボタン

		[SerializeField]
		private UIButton m_VSButton;						// VSボタン

		[SerializeField]
		private UISprite m_VSButtonSprite;					// VSボタンスプライト

		/// <summary>
		/// 状態取得処理
		/// </summary>
		private cSceneControllerPVPMain.State m_state;

		/// <summary>
		/// 戻るを押された判定
		/// </summary>
		private bool m_IsBack;

		/// <summary>
		/// メニューを押された判定
		/// </summary>
		private bool m_IsMenu;

		/// <summary>
		/// 対戦記録を押された判定
		/// </summary>
		private bool m_IsRecord;

		/// <summary>
		/// 編成を押された判定
		/// </summary>
		private bool m_IsOrganization;

		/// <summary>
		/// スワイプを認識したか
		/// </summary>
		private bool m_IsSwipe;

		/// <summary>
		/// デッキ増減の数値
		/// </summary>
		private int m_AddDeckIndex;

		/// <summary>
		/// 武将のコントローラの配列
		/// </summary>
		private cPrefabControllerCommonSamuraiThumb[] m_ThumbArray;

		/// <summary>
		/// シーンコントローラ
		/// </summary>
		private aSceneController m_Scene;

		/// <summary>
		/// PVP対戦記録プレハブ
		/// </summary>
		private GameObject m_RecordDialogPrefab;

		/// <summary>
		/// PVP武将選択プレハブ
		/// </summary>
		private cPrefabControllerHomeUIPartyOrganizationDialog m_SelectSamurai;

		/// <summary>
		/// PVP選択ボタン
		/// </summary>
		private cPrefabControllerPvPSelectSamuraiButton m_SelectSamuraiButton;

		/// <summary>
		/// PVP対戦記録のプレハブ名
		/// </summary>
		public static readonly string RecordDialogPrefabName = "UIPvPRecord";

		/// <summary>
		/// PVP武将選択画面のプレハブ名
		/// </summary>
		public static readonly string SelectSamuraiPrefabName = "UIPvPTopSelectSamurai";

		/// <summary>
		/// ロード処理
		/// </summary>
		/// <param name="ab">アセットバンドル</param>
		/// <param name="sc">シーンコントローラ</param>
		/// <returns>コルーチン</returns>
		public override IEnumerator Load(cAssetBundle ab, aSceneController sc)
		{
			// The scene is kept for the detail popups opened from Exec; the record prefab is only
			// fetched here and is instantiated anew each time ExecRecordDialog runs.
			m_Scene = sc;
			m_RecordDialogPrefab = ab.GetObjectFromName(RecordDialogPrefabName) as GameObject;

			// 配列を初期化
			m_ThumbArray = new cPrefabControllerCommonSamuraiThumb[4];

			// コントローラの配列に一括で作成コルーチンを登録
			yield return StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(sc, m_ThumbArray, eLayer.UI, 1));

			// createArray fills m_ThumbArray, and this loop and every later four-slot loop rely on
			// all four entries being non-null.
			for (int i = 0; i < 4; i++)
			{
				var thumb = m_ThumbArray[i];
				// プレハブインスタンスを親に登録
				CSTransform.SetParent(thumb.Object, m_Thumbs[i]);
				// 正しい場所に配置
				thumb.Object.transform.localPosition = Vector3.zero;
				// 縮尺を整える
				thumb.Object.transform.localScale = new Vector3(ThumbScale, ThumbScale, 1f);
			}

			// 編成画面のコントローラを作成
			m_SelectSamurai = new cPrefabControllerHomeUIPartyOrganizationDialog(sc);
			// Create must finish before setBase. m_SelectSamuraiButton must already be set through
			// SetSelectSamuraiPrefab, because setBase and both GetButton calls read it.
			yield return StartCoroutine(m_SelectSamurai.Create());
			m_SelectSamurai.setBase(m_SelectSamuraiButton);
			// 決定ボタンをメニューボタンに変更
			m_SelectSamurai.MenuButton = GetButton("UITMP_btn_menu");
			//キャンセルボタンを戻るボタンに変更
			m_SelectSamurai.BackButtonControl = GetButton("UITMP_btn_back");
			// Loads the first set of thumbnails; it runs only after the array and the dialog
			// exist, because ReleaseAtlas inside it reads every thumbnail.
			yield return StartCoroutine(this.LoadThumb());
		}

		/// <summary>
		/// 再読込処理
		/// </summary>
		/// <returns></returns>
		protected override IEnumerator Reload()
		{
			// Reloads the thumbnails for the current PvP deck after returning from the
			// organization dialog, which may have changed the deck's members.
			yield return StartCoroutine(this.LoadThumb());

			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Bp, true);

			// Clears the same state as Begin, so the Exec loop resumes in the Top state with no
			// pending action.
			m_state = cSceneControllerPVPMain.State.Top;
			m_IsBack = false;
			m_IsMenu = false;
			m_IsRecord = false;
			m_IsOrganization = false;
			m_AddDeckIndex = 0;
		}

		/// <summary>
		/// リソースの読み込み
		/// </summary>
		/// <returns>コルーチン</returns>
		private IEnumerator LoadThumb()
		{
			// サムネイル武将
			ArrayList colList = new ArrayList();

			// The deck is read once, before the release, and every slot below is taken from this
			// same object.
			cDeck deck = GameManager.ParamManager.Player.PvPDeck;

			// リソースの解放
			yield return cGameManager.StartCoroutine(ReleaseAtlas());

			cSamurai leaderSamurai = null;
			// アトラスはシーン呼び出しごとに変化する
			for (int i = 0; i < 4; i++)
			{
				// Slot 0 is treated as the leader. A slot that is empty or holds a Friend samurai
				// is blanked and gets its button disabled.
				var thumb = m_ThumbArray[i];
				cSamurai samurai = deck.getSamurai(i);
				if (samurai != null && !samurai.Friend)
				{
					thumb.setSamurai(samurai, eSamuraiThumbType.None);
					thumb.enableButton(true, true);

					// Loads are queued in colList and driven together by the cCoroutine.Run loop
					// below, which yields a frame until it reports false.
					cCoroutine.Pool(thumb.loadAtlas(), colList);

					// The leader gets two loads: its thumbnail atlas and its own atlas, which is
					// later shown through m_LeaderImage with the sprite "all".
					if (i == 0)
					{
						// リーダー侍
						cCoroutine.Pool(samurai.loadAtlas(false), colList);
						leaderSamurai = samurai;
						thumb.SetLeader(true);
					}
				}
				else
				{
					thumb.setBlank();
					thumb.enableButton(false, true);
				}
			}

			// 読み込み待ち
			while (cCoroutine.Run(colList))
			{
				yield return null;
			}

			// Set only when slot 0 held a non-Friend samurai; otherwise m_LeaderImage stays as
			// ReleaseAtlas left it.
			if (leaderSamurai != null)
			{
				// リーダーＵＩに画像をセット
				m_LeaderImage.atlas = leaderSamurai.getAtlas();
				m_LeaderImage.spriteName = "all";
			}
		}

		/// <summary>
		/// リソースの解放
		/// </summary>
		/// <returns>コルーチン</returns>
		private IEnumerator ReleaseAtlas()
		{
			ArrayList coroutineList = new ArrayList();
			for (int i = 0; i < 4; i++)
			{
				var thumb = m_ThumbArray[i];
				// Blank slots have nothing to release.
				if (thumb.Samurai == null)
				{
					// サムライがいなかったら何もしない
					continue;
				}

				// The leader image's atlas is detached before the leader samurai's atlas is
				// released, so the sprite no longer points at it.
				if (i == 0)
				{
					// リーダーの解放先は別でも使われている可能性があるのでNULLInする
					m_LeaderImage.atlas = null;
					// リーダー侍
					thumb.Samurai.releaseAtlas();
				}

				cCoroutine.Pool(thumb.releaseAtlas(), coroutineList);
			}
			while (cCoroutine.Run(coroutineList))
			{
				yield return null;
			}

			// All four thumbnails are blanked after the releases finish, including slots that were
			// already empty, before LoadThumb fills them again.
			for (int i = 0; i < 4; i++)
			{
				var thumb = m_ThumbArray[i];
				thumb.setBlank();
			}
		}

		/// <summary>
		/// 前準備処理
		/// </summary>
		protected override void Begin()
		{
			// Shows the top-screen chrome and hides the organization background that SamuraiSelect
			// turns on.
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Menu, true);
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Back, true);
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Title, true);
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.NormalBackGround, true);
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.SelectSamuraiBackGround, false);

			this.ChangeTitle(cMbPrefabControllerPVPUIPvPGeneric.TitlePattern.Top);

			this.SetBackGroundColor(Color.white);

			// 保存していたタイトルを反映する
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			// The title string is looked up from the current ranking point.
			string title = cGameManager.GetInstance().ParamManager.PvPData.GetTitle(this.ApiInfo.RankingPoint);

			this.UpdateDeckText();
			m_LabelTitle.text = title;
			m_LabelUserName.text = player.Name;

			// 第２ラウンド以降は、ランキングなしの状態と、順位データが一時的にnullとなってるのを判別できない
			if (this.ApiInfo.WinCount + this.ApiInfo.LoseCount == 0)
			{
				// ランキングなしの場合、ラベルに「ランキングなし」の文字列を代入する
				m_LabelUserAllRank.text = Text.Get("PvPRankingNone");
				m_LabelUserRankPoint.text = Text.Get("PvPRankingNone");
			}
			else
			{
				// ランキングありの場合、情報にランキングデータを代入する
				m_LabelUserAllRank.text = this.ApiInfo.Rank.ToString();
				// Once any match has been fought, for example 2 wins and 1 loss, the numeric Rank
				// and RankingPoint are shown; with 0 wins and 0 losses both labels show the
				// no-ranking text instead.
				m_LabelUserRankPoint.text = this.ApiInfo.RankingPoint.ToString();
			}

			// デッキ番号ＵＩの更新
			ChangePartyNumber();

			// Resets the polled state so no earlier input carries into the new visit.
			m_state = cSceneControllerPVPMain.State.Top;
			m_IsBack = false;
			m_IsMenu = false;
			m_IsRecord = false;
			m_IsOrganization = false;
			m_AddDeckIndex = 0;

			foreach (var item in m_ThumbArray)
			{
				// Each thumbnail is shown with a zero argument on every entry to the screen.
				item.Show(0f);
			}

			SoundManager.PlaySE("se002");
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		private void Update()
		{
			// スワイプの認識
			if (m_Swipe.IsSwipe(eSwipeDirection.Left))
			{
				// Polled each frame: a left swipe selects the next deck (+1) and a right swipe the
				// previous deck (-1). m_IsSwipe only decides whether Exec plays the swipe sound.
				m_IsSwipe = true;
				m_AddDeckIndex = 1;
			}
			else if (m_Swipe.IsSwipe(eSwipeDirection.Right))
			{
				m_IsSwipe = true;
				m_AddDeckIndex = -1;
			}
		}

		/// <summary>
		/// 実行処理
		/// </summary>
		/// <returns>コルーチン</returns>
		protected override IEnumerator Exec()
		{
			// The tutorial step runs once before the input loop starts.
			yield return StartCoroutine(ExecTutorial());

			// Only one action is handled per frame, checked in this priority: back, menu, record,
			// organization, deck change, state change, then thumbnail presses.
			while (IsExecute)
			{
				if (BackButton || m_IsBack)
				{
					// 戻る
					NextScene = "HomeMain";
					IsExecute = false;
				}
				else if (m_IsMenu)
				{
					// メニューを表示
					m_IsMenu = false;
					yield return this.StartCoroutine(this.GenericMenu());
				}
				else if (m_IsRecord)
				{
					// 対戦記録
					SetGenericActive(GenericItem.Back, false);
					// The back control is hidden while the record dialog runs and shown again
					// after it returns.
					yield return this.StartCoroutine(this.ExecRecordDialog());
					SetGenericActive(GenericItem.Back, true);
					m_IsRecord = false;
				}
				else if (m_IsOrganization)
				{
					// 編成画面に行く
					m_IsOrganization = false;
					yield return this.StartCoroutine(this.SamuraiSelect());
				}
				else if (m_AddDeckIndex != 0)
				{
					// Arrow buttons leave m_IsSwipe false, so only swipes play se015.
					if (m_IsSwipe)
					{
						SoundManager.PlaySE("se015");
					}

					// デッキ変更処理
					m_IsSwipe = false;
					// The order matters: ChangeDeckIndex updates PvPCurrentDeckNo,
					// ChangePartyNumber reads it, LoadThumb reloads images from the new PvPDeck,
					// and UpdateDeckText refreshes the labels and the VS button. Any deck input
					// made during the load is discarded when m_AddDeckIndex is cleared afterwards.
					this.ChangeDeckIndex();
					this.ChangePartyNumber();
					yield return StartCoroutine(this.LoadThumb());
					this.UpdateDeckText();
					m_AddDeckIndex = 0;
				}
				else if (m_state != cSceneControllerPVPMain.State.Top)
				{
					// pvpに進むときはコストをチェック
					cPlayer player = GameManager.ParamManager.Player;

					// VS is refused when the deck's cost exceeds the player's DeckCost limit. In
					// that case the loop waits until the dialog closes, then returns to Top and
					// keeps running.
					if (m_state == cSceneControllerPVPMain.State.VS && player.Deck.Cost > player.DeckCost)
					{
						// だめなら出てくるメッセージ
						while (GenericUI.ShowCommonDialog(Text.Get("QuestDeckCostOverTitle"), Text.Get("QuestDeckCostOverMain"), 3))
						{
						}
						while (GenericUI.IsShowDialog)
						{
							yield return null;
						}
						m_state = cSceneControllerPVPMain.State.Top;
					}
					else
					{
						// 何かが選択されているならシーンが切り替わるので、ここで抜ける
						if (m_state != cSceneControllerPVPMain.State.VS)
						{
							// ※ＰｖＰ開始の場合は、BPが非表示 -> BP更新 ->　表示と見える場合があるので、表示は行わない
							SetGenericActive(GenericItem.Bp, false);
						}
						// Ranking, Reward, or a VS within the cost limit hands control to the
						// scene controller through NextState and ends the loop. The BP display is
						// hidden for every case except VS.
						NextState = m_state;
						IsExecute = false;
					}
				}
				else
				{
					// 武将詳細表示再起動処理
					foreach (cPrefabControllerCommonSamuraiThumb thumb in m_ThumbArray)
					{
						// A pressed or held thumbnail opens the samurai detail popup, and the loop
						// waits until the popup finishes; blank slots with no samurai are skipped.
						if (thumb.Press || thumb.Hold)
						{
							if (thumb.Samurai != null)
							{
								yield return StartCoroutine(cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp(thumb.Samurai, m_Scene, eLayer.UI_Over));
							}
						}
					}
				}

				// Each iteration waits one frame.
				yield return null;
			}

			// この画面にいる間ずっと画像を保持する形だったので一つ一つリリース
			yield return cGameManager.StartCoroutine(ReleaseAtlas());
		}

		/// <summary>
		/// VSボタンを押した時の処理
		/// </summary>
		public void OnVS()
		{
			// Every handler ignores input once IsExecute is false, so nothing can change the
			// polled state after Exec has decided to leave.
			if (!IsExecute)
			{
				return;
			}

			// vsを選択されているときは抜ける
			m_state = cSceneControllerPVPMain.State.VS;
		}

		/// <summary>
		/// 編成ボタンを押した時の処理
		/// </summary>
		public void OnOrganization()
		{
			if (!IsExecute)
			{
				return;
			}

			m_IsOrganization = true;
		}

		/// <summary>
		/// 左矢印を押した時の処理
		/// </summary>
		public void OnLeftArrow()
		{
			if (!IsExecute)
			{
				return;
			}

			// 一つ前のデッキに切り替え
			m_AddDeckIndex = -1;
		}

		/// <summary>
		/// 右矢印を押した時の処理
		/// </summary>
		public void OnRightArrow()
		{
			if (!IsExecute)
			{
				return;
			}

			// 一つ次のデッキに切り替え
			m_AddDeckIndex = 1;
		}

		/// <summary>
		/// ランキングボタンを押した時の処理
		/// </summary>
		public void OnRanking()
		{
			if (!IsExecute)
			{
				return;
			}

			// ランキングを選択されたときは抜ける
			m_state = cSceneControllerPVPMain.State.Ranking;
		}

		/// <summary>
		/// 報酬ボタンを押した時の処理
		/// </summary>
		public void OnReward()
		{
			if (!IsExecute)
			{
				return;
			}

			// 報酬を選択されたときは抜ける
			m_state = cSceneControllerPVPMain.State.Reward;
		}

		/// <summary>
		/// 対戦記録ボタンを押した時の処理
		/// </summary>
		public void OnRecord()
		{
			if (!IsExecute)
			{
				return;
			}

			// 対戦記録を選択された
			m_IsRecord = true;
		}

		/// <summary>
		/// 戻るボタンを押した時の処理
		/// </summary>
		public override void OnBack()
		{
			if (!IsExecute)
			{
				return;
			}

			// 戻るを選択されたときは抜ける
			m_IsBack = true;
		}

		/// <summary>
		/// メニューボタンを押した時の処理
		/// </summary>
		public override void OnMenu()
		{
			if (!IsExecute)
			{
				return;
			}

			// メニューを押されたときは抜ける
			m_IsMenu = true;
		}

		/// <summary>
		/// 武将選択ボタンの格納
		/// </summary>
		/// <param name="selectSamuraiButton">武将選択ボタンのプレハブ</param>
		public void SetSelectSamuraiPrefab(cPrefabControllerPvPSelectSamuraiButton selectSamuraiButton)
		{
			// Must be called before Load, which passes this button to the organization dialog and
			// finds the menu and back buttons under it.
			m_SelectSamuraiButton = selectSamuraiButton;

			// 武将編成から流用するにあたり、下段の文字から下がってしまうので直す
			Transform[] childList = m_SelectSamuraiButton.Object.GetComponentsInChildren<Transform>();
			foreach (Transform child in childList)
			{
				// GetComponentsInChildren also returns the button's own transform, so z is zeroed
				// for the button itself and for every descendant.
				Vector3 pos = child.localPosition;
				child.localPosition = new Vector3(pos.x, pos.y, 0f);
			}
		}

		/// <summary>
		/// 武将選択ダイアログの表示処理
		/// </summary>
		/// <returns>コルーチン</returns>
		private IEnumerator SamuraiSelect()
		{
			// The organization flow fades out and hides the top screen, runs the dialog, saves the
			// deck, and then either leaves the scene or rebuilds the top screen and fades back in.
			GenericUI.FadeOut();

			while (GenericUI.IsFadePlaying || this.IsPlaying)
			{
				yield return null;
			}

			// 画面コントローラを隠す
			CSTransform.SetSafeActive(m_Root, false);
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Menu, false);
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Back, false);
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Bp, false);
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Title, false);
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.NormalBackGround, false);
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.SelectSamuraiBackGround, true);
			m_SelectSamuraiButton.Show();

			// 守備隊のUIを渡してダイアログを作る
			yield return this.StartCoroutine(m_SelectSamurai.CreateDialogSamuraiAll(GameManager.ParamManager.Player.PvPCurrentDeckNo, true));

			yield return this.StartCoroutine(m_SelectSamurai.execute());

			m_SelectSamuraiButton.Hide();

			// デッキサーバーに送信
			cDeck deck = GameManager.ParamManager.Player.PvPDeck;
			// The deck is sent to the server only if some slot from 0 to 3 holds a non-Friend
			// samurai whose Serial is not 0; an all-empty deck, for example, is never sent.
			bool isUpdate = Enumerable.Range(0, 4).Any(v =>
			{
				return deck.getSamurai(v) != null && !deck.getSamurai(v).Friend && deck.getSamurai(v).Serial != 0;
			});
			if (isUpdate)
			{
				yield return cGameManager.StartCoroutine(GameManager.ParamManager.GameServer.setDeck(GameManager.ParamManager.Player.PvPCurrentDeckNo));
			}

			// When the dialog reports a next scene, Exec ends without the top screen being
			// restored; the atlases are still released after the loop.
			this.NextScene = m_SelectSamurai.NextScene;
			if (!String.IsNullOrEmpty(this.NextScene))
			{
				// キャラ情報に遷移
				this.IsExecute = false;
				yield break;
			}

			// Begin refreshes the labels and flags first, then Reload reloads the thumbnails for
			// the possibly changed deck.
			this.Begin();

			yield return this.StartCoroutine(this.Reload());
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Bp, true);

			CSTransform.SetSafeActive(m_Root, true);
			GenericUI.FadeIn();

			while (GenericUI.IsFadePlaying || this.IsPlaying)
			{
				yield return null;
			}
		}

		/// <summary>
		/// 武将詳細ダイアログの表示処理
		/// </summary>
		/// <returns>コルーチン</returns>
		private IEnumerator SamuraiDetail(cSamurai samurai)
		{
			// Follows the same fade-out, hide, run, Begin, fade-in pattern as SamuraiSelect, but
			// runs the unit status detail screen and keeps the organization background off.
			GenericUI.FadeOut();

			while (GenericUI.IsFadePlaying || this.IsPlaying)
			{
				yield return null;
			}

			// 画面コントローラを隠す
			CSTransform.SetSafeActive(m_Root, false);
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Menu, false);
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Back, false);
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Bp, false);
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Title, false);
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.NormalBackGround, false);
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.SelectSamuraiBackGround, false);

			yield return this.StartCoroutine(cPrefabControllerCommonUIUnitStatusDetail.ExecuteUnitStatusDetail(samurai, m_Scene, null, true));

			this.Begin();
			this.SetGenericActive(cMbPrefabControllerPvPBase.GenericItem.Bp, true);

			CSTransform.SetSafeActive(m_Root, true);
			GenericUI.FadeIn();

			while (GenericUI.IsFadePlaying || this.IsPlaying)
			{
				yield return null;
			}
		}

		/// <summary>
		/// 対戦記録ダイアログの表示処理
		/// </summary>
		/// <returns>コルーチン</returns>
		private IEnumerator ExecRecordDialog()
		{
			// A fresh instance is created each time and parented under the UI_Over root with its
			// local transform kept; Create must run before Execute.
			GameObject compObj = Instantiate(m_RecordDialogPrefab) as GameObject;
			CSTransform.SetParentNoChangeLocalTransform(compObj, cUtility.GetRoot(eLayer.UI_Over));

			cMbPrefabControllerPVPUIPvPRecord recordDialog = compObj.GetComponent<cMbPrefabControllerPVPUIPvPRecord>();
			recordDialog.Create(this.ApiInfo);
			yield return this.StartCoroutine(recordDialog.Execute());

		}



		/// <summary>
		/// チュートリアルの実行
		/// </summary>
		/// <returns></returns>
		private IEnumerator ExecTutorial()
		{
			cGameManager.GetInstance().ParamManager.TutorialTable.getPartTutorialFlag(ePartTutorial.No012);
			yield break;
		}

		/// <summary>
		/// 名前でボタンを取得
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private cMbUIControlButton GetButton(string name)
		{
			// Searches under the select-samurai button object; it returns null when no child has
			// the name and takes the first cMbUIControlButton, inactive ones included, found
			// beneath it.
			Transform trans = m_SelectSamuraiButton.Object.transform.FindChild(name);
			if (trans == null)
			{
				return null;
			}

			return trans.GetComponentsInChildren<cMbUIControlButton>(true)[0];
		}

		/// <summary>
		/// パーティー番号UIの更新
		/// </summary>
		private void ChangePartyNumber()
		{
			// Besides toggling the number textures, this passes the same index to setCurrentDeck,
			// keeping the player's current deck aligned with the PvP deck number.
			int idx = GameManager.ParamManager.Player.PvPCurrentDeckNo;

			for (int i = 0; i < this.m_PartyNumber.Length; i++)
			{
				CSTransform.SetSafeActive(this.m_PartyNumber[i], i == idx);
			}

			GameManager.ParamManager.Player.setCurrentDeck(idx, true);
		}

		/// <summary>
		/// デッキ変更処理
		/// </summary>
		private void ChangeDeckIndex()
		{
			cGameParamManager paramManager = GameManager.ParamManager;
			int deckMax = paramManager.DeckMax;
			cPlayer player = paramManager.Player;

			// The index wraps in both directions: with deckMax 5, deck 4 plus 1 becomes 0, and
			// deck 0 minus 1 becomes 4.
			int index = player.PvPCurrentDeckNo + m_AddDeckIndex;
			if (index < 0)
			{
				index = deckMax - 1;
			}

			if (index > deckMax - 1)
			{
				index = 0;
			}

			player.setPvPCurrentDeck(index);
		}

		/// <summary>
		/// デッキに記載されてるテキストの書き換え
		/// </summary>
		private void UpdateDeckText()
		{
			cDeck deck = GameManager.ParamManager.Player.PvPDeck;

			// Combat power sums TotalPower over slots 0 to 4, skipping empty and Friend entries;
			// without a leader, both power and cost show "0".
			if (deck.getLeaderSamurai() != null)
			{
				// リーダースキルの詳細
				eLeaderSkill type = deck.getLeaderSamurai().getLeaderSkill();

				// 戦闘力
				int power = Enumerable
					.Range(0, 5)
					.Select(i => deck.getSamurai(i))
					.Where(v => v != null && !v.Friend)
					.Sum(v => v.TotalPower);

				// This is the default text, used when the leader has no leader skill (None); the
				// detail text then stays empty.
				string skillName = Text.Get("CommonSamuraiLeaderSkillFormatNone");
				string skillDetail = string.Empty;
				if (type != eLeaderSkill.None)
				{
					var leaderSkillData = this.ParamManager.getLeaderSkillData(type);
					skillName = leaderSkillData.Name;
					skillDetail = leaderSkillData.Flavor;
				}
				m_LabelLeaderSkillName.text = skillName;
				m_LabelLeaderSkillDetail.text = skillDetail;

				// ステータスの変更
				m_LabelCombatPower.text = power.ToString();
				m_LabelCost.text = deck.Cost.ToString();
			}
			else
			{
				// リーダースキル名
				m_LabelLeaderSkillName.text = Text.Get("CommonSamuraiLeaderSkillFormatNone");

				// リーダースキルの詳細
				m_LabelLeaderSkillDetail.text = string.Empty;

				// ステータスの変更
				m_LabelCombatPower.text = "0";
				m_LabelCost.text = "0";
			}

			this.CheckVSButton();
		}

		/// <summary>
		/// VSボタンの状態をチェック
		/// </summary>
		private void CheckVSButton()
		{
			cDeck deck = GameManager.ParamManager.Player.PvPDeck;
			// VS is usable only when the deck has a leader, and its sprite turns gray when it is
			// not.
			m_VSButton.isEnabled = deck.getLeaderSamurai() != null;
			m_VSButtonSprite.color = deck.getLeaderSamurai() == null ? Color.gray : Color.white;
		}
	}
}
