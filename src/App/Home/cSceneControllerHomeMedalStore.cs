/*
 * Runs the medal store scene as a coroutine state machine. Load syncs the shop list and builds the
 * banner view, the shared header and two buy dialogs. Exec then loops on m_Phase: Top shows
 * banners, Content lists one shop's goods, Buy runs the quantity and purchase dialog, and Back
 * ends the scene. Each phase coroutine polls input once per frame and sets m_Phase before it
 * breaks. The phases share m_ItemOfStore, m_BuySlot and m_BuyExecDialog, so a slot is chosen in
 * Content, bought in Buy, and cleared by CloseDialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.Network;
using Samurai.Sound;
using Samurai.App.Common;
using Samurai.App.Home;
using Samurai.App.Home.MyPageStore;

namespace Samurai.App.Home
{
	public class cSceneControllerHomeMedalStore : aSceneController
	{
		private cFacilityMedalStore m_Store;
		/// <summary>
		/// Goods of the current shop, filled by GetGoods in stock order, so an index here is the
		/// same slot index passed to m_Store.buy.
		/// </summary>
		private cFacilityMedalStore.cItemAndStoreParam[] m_ItemOfStore;
		/// <summary>
		/// Chooses the coroutine Exec runs next. Branches that break without setting it, such as
		/// the menu and town buttons, make Exec re-enter the same phase on the next frame.
		/// </summary>
		private eHomeMedalStorePhase m_Phase = eHomeMedalStorePhase.Top;
		/// <summary>
		/// Index into m_ItemOfStore of the item being bought; -1 means none, and CloseDialog
		/// restores -1.
		/// </summary>
		private int m_BuySlot = -1;
		private string m_NextScene = string.Empty;
		/// <summary>
		/// True at start and after every GetGoods, which makes ExecContent push m_ItemOfStore into
		/// the list view; ExecContent clears it afterwards.
		/// </summary>
		private bool m_IsUpdateGoods = true;

		private cPrefabControllerHomeUIFacilityMedalStore m_UIMedalStore = null;
		private cPrefabControllerHomeUIFacilityMedalStoreCommon m_UIMedalStoreCommon = null;
		private cPrefabControllerHomeUIFacilityMultipleBuyDialog m_UIDialog = null;
		private cPrefabControllerHomeUIFacilityMultipleBuyDialog m_UIItemPackDialog = null;
		/// <summary>
		/// Points at m_UIDialog or m_UIItemPackDialog while a purchase is open and is null
		/// otherwise; ExecBuyConfirmation returns at once when it is null.
		/// </summary>
		private cPrefabControllerHomeUIFacilityMultipleBuyDialog m_BuyExecDialog = null;
		/// <summary>
		/// Set to true in Exec and cleared on first use, so the time signal plays once per visit
		/// even though ExecTop can be entered several times.
		/// </summary>
		private bool m_IsPlaySignalVoice = true;

		public cSceneControllerHomeMedalStore() : base()
		{
		}

		/// <summary>
		/// Shows the banners, fades in, runs the tutorial and any pending notice, then waits for a
		/// banner tap or a navigation choice.
		/// </summary>
		public IEnumerator ExecTop()
		{
			if (m_UIMedalStore.IsHide == true) m_UIMedalStore.Show(0);
			yield return cGameManager.StartCoroutine(m_UIMedalStore.ShowBanner());
			yield return null;

			m_UIMedalStoreCommon.UpdateShow();
			if (m_UIMedalStoreCommon.IsHide == true) m_UIMedalStoreCommon.Show(0);

			GenericUI.FadeIn(0);
			while (GenericUI.IsFadePlaying == true)
			{
				yield return null;
			}

			// 時報再生
			PlayTimeSignalVoice();

			m_UIMedalStore.SetActiveBlockScrollView(false);

			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUITutorial.execute(this, ePartTutorial.No015));

			if (GameManager.Notice.Check() == true) yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());

			string nextScene = string.Empty; 
			while (IsDestroy == false)
			{
				int shopSelectID = m_UIMedalStore.TapBanners();
				if (shopSelectID >= 0)
				{
					// The stock is synced and m_ItemOfStore rebuilt before the phase changes, so
					// ExecContent always starts with goods for the tapped shop.
					yield return cGameManager.StartCoroutine(DataUpdate(shopSelectID));
					m_Phase = eHomeMedalStorePhase.Content;
					break;
				}
				else if (m_UIMedalStoreCommon.PressBack == true && GenericUI.IsGenericMenuShow == false)
				{
					m_NextScene = "HomeMain";
					m_Phase = eHomeMedalStorePhase.Back;
					break;

				}
				else if (m_UIMedalStoreCommon.PressMenu == true)
				{
					// m_Phase is left as Top, so the show, fade-in, tutorial and notice steps
					// above run again on the next pass.
					GenericUI.ShowGenericMenu();
					break;

				}
				else if (m_UIMedalStoreCommon.PressTown == true)
				{
					GenericUI.ShowGenericMenu_OpenTownMenu();
					break;

				} 
				else
				{
					nextScene = GenericUI.GetNextSceneName();
					if (nextScene != string.Empty)
					{
						m_NextScene = nextScene;
						m_Phase = eHomeMedalStorePhase.Back;
						break;
					}
				}

				yield return null;
			}
		}

		/// <summary>
		/// Lists the goods of the selected shop and waits for a tapped item, which moves to Buy, or
		/// for Back, which returns to Top.
		/// </summary>
		public IEnumerator ExecContent()
		{
			if (m_UIMedalStore.IsHide == true) m_UIMedalStore.Show(0);
			cGameManager gm = cGameManager.GetInstance();
			cTime now = gm.ParamManager.GameServer.Time;
			yield return cGameManager.StartCoroutine(m_UIMedalStore.ShowGoods());
			m_UIMedalStoreCommon.UpdateShow();
			// The list is reloaded when GetGoods has run, or when any item's endAt compares to the
			// server time with a result of zero or less, the same test that ExecBuyConfirmation
			// treats as expired.
			if (m_IsUpdateGoods == true || m_ItemOfStore.Any(x => now.compare(new cTime(x.endAt)) <= 0))
			{
				// 商品取得
				yield return cGameManager.StartCoroutine(m_UIMedalStore.SetGoods(m_ItemOfStore));

			}
			// These are started without waiting, so thumbnails load while the input loop below
			// runs.
			cGameManager.StartCoroutine(m_UIMedalStore.ThumbManager.execute());
			m_IsUpdateGoods = false;
			cGameManager.StartCoroutine(m_UIMedalStore.ShowGoods());

			yield return null;

			m_UIMedalStore.SetActiveBlockScrollView(false);

			string nextScene = string.Empty;
			while (IsDestroy == false)
			{
				var obj = m_UIMedalStore.TapGoods();
				// The tapped object is mapped back to its slot by == against m_ItemOfStore; no tap
				// gives -1 and fails the range check.
				m_BuySlot = obj != null ? m_ItemOfStore.FindIndex(x => x == obj) : -1;
				if (0 <= m_BuySlot && m_BuySlot < m_ItemOfStore.Length)
				{
					m_UIMedalStore.SetActiveBlockScrollView(true);
					// 商品購入処理
					if (m_ItemOfStore[m_BuySlot].item.Category == eItemCategory.ItemPack)
					{
						// Item packs get the ItemPack-type dialog, and every other category gets
						// the Default one. Both are built in Load.
						m_BuyExecDialog = m_UIItemPackDialog;
					}
					else
					{
						m_BuyExecDialog = m_UIDialog;
					}
					yield return cGameManager.StartCoroutine(m_BuyExecDialog.SetGoods(m_ItemOfStore[m_BuySlot]));
					m_Phase = eHomeMedalStorePhase.Buy;
					break;
				}
				else if (m_UIMedalStoreCommon.PressBack == true && GenericUI.IsGenericMenuShow == false)
				{
					m_Phase = eHomeMedalStorePhase.Top;
					break;
				}
				else if (m_UIMedalStoreCommon.PressMenu == true)
				{
					GenericUI.ShowGenericMenu();
					break;

				}
				else if (m_UIMedalStoreCommon.PressTown == true)
				{
					GenericUI.ShowGenericMenu_OpenTownMenu();
					break;

				}
				else
				{
					nextScene = GenericUI.GetNextSceneName();
					if (nextScene != string.Empty)
					{
						m_NextScene = nextScene;
						m_Phase = eHomeMedalStorePhase.Back;
						break;
					}
				}

				yield return null;
			}
		}

		/// <summary>
		/// Drives the buy dialog. Buy, close and expiry return to Content, while the two currency
		/// shops return to Buy so that this coroutine restarts with the same slot.
		/// </summary>
		public IEnumerator ExecBuyConfirmation()
		{
			if (m_BuyExecDialog == null) yield break;
			m_BuyExecDialog.Show(0);
			SoundManager.PlaySE("se009", false, string.Empty, string.Empty);

			while (IsDestroy == false)
			{
				if (m_BuyExecDialog.PressBuy == true)
				{
					cTime end = new cTime(m_ItemOfStore[m_BuySlot].endAt);
					cGameManager gm = cGameManager.GetInstance();
					cTime now = gm.ParamManager.GameServer.Time;
					// The server time is checked again at the moment of pressing, so an item that
					// expired while the dialog was open is not sent to m_Store.buy.
					if (now.compare(end) <= 0)
					{
						yield return cGameManager.StartCoroutine(this.CloseDialog());
						while (GenericUI.ShowOkDialog(Text.Get("HomeFacilityMedalStorePurchaseExpiredTitle"),
													Text.Get("HomeFacilityMedalStorePurchaseExpired"))) yield return null;

						m_Phase = eHomeMedalStorePhase.Content;
						break;
					}

					m_BuyExecDialog.PlaySeSettlement();
					// m_BuySlot must still be valid here, which is why CloseDialog, which resets
					// it, runs only after the purchase.
					yield return cGameManager.StartCoroutine(m_Store.buy(m_BuySlot, m_BuyExecDialog.BuyCount));
					SoundManager.PlayVoice("npc_medal_kakutei_0004_R", false, string.Empty, string.Empty);
					if (m_Store.IsBuy == true)
					{
						cGameServer server = GameManager.ParamManager.GameServer;
						if (server.KunoichiSkill != null)
						{
							yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIKunoichiSkillCutIn.Execute(this, server.KunoichiSkill, eKunoichiSkill.No004));
						}

						// Rebuilding the goods sets m_IsUpdateGoods, so the next ExecContent
						// redraws the list with the new stock.
						this.GetGoods();
					}
					yield return cGameManager.StartCoroutine(this.CloseDialog());

					// This notice is shown after the dialog has closed and waits until the OK
					// dialog is dismissed.
					if (m_Store.IsPresent == true)
					{
						while (GenericUI.ShowOkDialog(Text.Get("HomeFacilityMedalStoreSendPresentBoxTitle"),
													Text.Get("HomeFacilityMedalStoreSendPresentBox"))) yield return null;
					}

					m_Phase = eHomeMedalStorePhase.Content;
					break;

				}
				else if (m_BuyExecDialog.PressClose == true)
				{
					yield return cGameManager.StartCoroutine(this.CloseDialog());
					m_Phase = eHomeMedalStorePhase.Content;
					break;

				}
				else if (m_BuyExecDialog.PressPlus == true || m_BuyExecDialog.LongPressPlus == true)
				{
					// The input is polled once per frame, so a held long press keeps calling this
					// while it stays true.
					m_BuyExecDialog.AddBuyQuantity();

				}
				else if (m_BuyExecDialog.PressMinus == true || m_BuyExecDialog.LongPressMinus == true)
				{
					m_BuyExecDialog.ReduceBuyQuantity();

				}
				else if (m_BuyExecDialog.PressShop == true)
				{
					// 黄金入手
					m_BuyExecDialog.Hide(0f);
					// After the gem shop the header currency is refreshed, and the dialog is
					// filled again for the same slot before Buy restarts and shows it.
					cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(this);
					yield return cGameManager.StartCoroutine(GemShop.Run());
					m_UIMedalStoreCommon.UpdateShow();
					while (m_BuyExecDialog.IsPlaying == true)
					{
						yield return null;
					}
					// 状態元に戻す
					yield return cGameManager.StartCoroutine(m_BuyExecDialog.SetGoods(m_ItemOfStore[m_BuySlot]));
					m_Phase = eHomeMedalStorePhase.Buy;
					break;
				}
				else if (m_BuyExecDialog.PressZenyShop == true)
				{
					// 資金入手
					m_BuyExecDialog.Hide();
					// The store is synced first, and the purchase dialog opens only if
					// getMoneyAddItem returns an item.
					cMyPageStoreUtil store_util = new cMyPageStoreUtil();
					yield return cGameManager.StartCoroutine(store_util.Sync());
					cShopItemData itemdata = store_util.getMoneyAddItem();
					// GenericDialog表示.購入
					if (itemdata != null)
					{
						yield return cGameManager.StartCoroutine(cMyPageStoreDialog.Execute(this, itemdata, store_util));
					}
					// 状態元に戻す
					m_BuyExecDialog.UpdateShow(false);
					m_UIMedalStoreCommon.UpdateShow();
					m_UIMedalStore.UpdateShow();
					m_Phase = eHomeMedalStorePhase.Buy;
					break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Sizes the array to StockMax and fills each slot from getStoreDataOfStock. For example, a
		/// StockMax of 6 gives slots 0 to 5.
		/// </summary>
		public void GetGoods()
		{
			m_ItemOfStore = new cFacilityMedalStore.cItemAndStoreParam[m_Store.StockMax];
			for (int loop = 0; loop < m_ItemOfStore.Length; loop++) m_ItemOfStore[loop] = m_Store.getStoreDataOfStock(loop);

			m_IsUpdateGoods = true;
		}

		/// <summary>
		/// Resets the dialog and the selection, releases its icons, then waits until it is fully
		/// hidden before clearing m_BuyExecDialog.
		/// </summary>
		public IEnumerator CloseDialog()
		{
			m_BuyExecDialog.ResetButton();
			m_BuySlot = -1;
			m_BuyExecDialog.Hide();
			m_UIMedalStore.SetActiveBlockScrollView(false);
			yield return cGameManager.StartCoroutine(m_BuyExecDialog.ReleaseIcon());
			while (m_BuyExecDialog.IsShow == true)
			{
				yield return null;
			}
			m_BuyExecDialog = null;
		}

		IEnumerator DataUpdate(int id)
		{
			yield return cGameManager.StartCoroutine(m_Store.syncStock(id));
			this.GetGoods();
		}

		public override void Awake()
		{
			base.Awake();
			m_Store = GameManager.ParamManager.MedalStore;
		}

		public override void Update()
		{
			// Base updates are skipped until the scene is allowed to execute.
			if (this.ExecWait == false) return;
			base.Update();
		}

		/// <summary>
		/// Loads the asset bundles and the shop list, builds all four UI controllers, then releases
		/// the binder and the loading overlay.
		/// </summary>
		public override IEnumerator Load()
		{
			// Loading表示ON
			GenericUI.ShowLoading(true);

			while (this.LoadWait == false) yield return null;

			cAssetBundleBinder Binder = ResourceManager.LoadBinder("UI/Home/", new string[]{
				"UIFacilityMedalStore", "UIFacilityMedalStoreCommon",
				"UIFacilityMedalBuyDialog"	,"UIFacilityMedalStoreGoods","UITownInvestDlg"
			});
			while (Binder.IsLoading == true) yield return null;

			// Create below reads m_Store.ShopList, so the sync must finish first.
			yield return cGameManager.StartCoroutine(m_Store.syncShopList());

			m_UIMedalStore = new cPrefabControllerHomeUIFacilityMedalStore(this);
			yield return cGameManager.StartCoroutine(m_UIMedalStore.Create(m_Store.ShopList));

			m_UIMedalStoreCommon = new cPrefabControllerHomeUIFacilityMedalStoreCommon(this);
			yield return cGameManager.StartCoroutine(m_UIMedalStoreCommon.Create());

			m_UIDialog = new cPrefabControllerHomeUIFacilityMultipleBuyDialog(this);
			yield return cGameManager.StartCoroutine(m_UIDialog.Create(cPrefabControllerHomeUIFacilityMultipleBuyDialog.Type.Default));

			m_UIItemPackDialog = new cPrefabControllerHomeUIFacilityMultipleBuyDialog(this);
			yield return cGameManager.StartCoroutine(m_UIItemPackDialog.Create(cPrefabControllerHomeUIFacilityMultipleBuyDialog.Type.ItemPack));

			// The binder is released only after every controller has been created from its assets.
			Binder.Release();

			yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());

			// Loading表示OFF
			GenericUI.ShowLoading(false);

			LoadEnd();
		}

		/// <summary>
		/// Chooses a greeting by server hour. Hours 7–11 give the first voice, 12–18 the second and
		/// 19–23 the third; 0–6 fall to the last, so an hour of 3 gives the last voice.
		/// </summary>
		private string GetTimeSignalVoice()
		{
			cGameManager gm = cGameManager.GetInstance();
			cTime now = gm.ParamManager.GameServer.Time;
			if (now.Hour >= 7 && now.Hour < 12)
			{
				return ("npc_medal_time_0001_R");
			}
			else if (now.Hour >= 12 && now.Hour < 19)
			{
				return ("npc_medal_time_0004_R");
			}
			else if (now.Hour >= 19 && now.Hour < 24)
			{
				return ("npc_medal_time_0007_R");
			}
			else
			{
				return ("npc_medal_time_0010_R");
			}
		}

		private void PlayTimeSignalVoice()
		{
			if (m_IsPlaySignalVoice == false) return;
			m_IsPlaySignalVoice = false;
			string voice = GetTimeSignalVoice();
			SoundManager.PlayVoice(voice, false, string.Empty, string.Empty);
		}

		/// <summary>
		/// Starts the BGM, waits for every controller to initialize and for the item textures, then
		/// runs phases until Back. After that it fades out, hides the UI and moves to m_NextScene.
		/// </summary>
		public override IEnumerator Exec()
		{
			yield return cGameManager.StartCoroutine(PlayBGM());

			while (this.ExecWait == false) yield return null;
			while (m_UIMedalStore.IsInitialize == false) yield return null;
			while (m_UIMedalStoreCommon.IsInitialize == false) yield return null;
			while (m_UIDialog.IsInitialize == false) yield return null;
			while (m_UIItemPackDialog.IsInitialize == false) yield return null;

			// 商品にテクスチャをセット
			yield return cGameManager.StartCoroutine(m_UIMedalStore.CreateItem());

			yield return null;

			while (m_UIMedalStore.IsPlaying || m_UIMedalStoreCommon.IsPlaying) yield return null;

			while (this.IsFirstShowWait() == true) yield return null;

			bool endLoop = false;
			m_IsPlaySignalVoice = true;
			while (IsDestroy == false)
			{
				switch (m_Phase)
				{
					case eHomeMedalStorePhase.Top:
						yield return cGameManager.StartCoroutine(ExecTop());
						break;

					case eHomeMedalStorePhase.Content:
						yield return cGameManager.StartCoroutine(ExecContent());
						break;

					case eHomeMedalStorePhase.Buy:
						yield return cGameManager.StartCoroutine(ExecBuyConfirmation());
						break;

					case eHomeMedalStorePhase.Back:
						endLoop = true;
						break;
				}

				if (endLoop) break;

				yield return null;
			}

			// The farewell voice starts before the fade-out; acrossScene is only called when
			// PlayVoice returns a source.
			cMbCriAtomSource voice = SoundManager.PlayVoice("npc_medal_taiten_0001_R", false, string.Empty, string.Empty);
			if (voice != null) voice.acrossScene(650L);

			GenericUI.FadeOut(0);

			while (GenericUI.IsFadePlaying == true) yield return null;

			m_UIMedalStore.Hide(0);
			m_UIMedalStore.ReleaseFinalize();
			m_UIDialog.Hide(0);
			m_UIItemPackDialog.Hide(0);
			m_UIMedalStoreCommon.Hide(0);

			yield return cGameManager.StartCoroutine(StopBGM());

			while (this.IsLastHideWait() == true) yield return null;

			// m_NextScene is "HomeMain" from Back at Top, or the scene chosen through the generic
			// menu.
			SceneManager.NextScene(m_NextScene);
		}

		/// <summary>
		/// Both wait hooks return false, so the loops on them in Exec never wait.
		/// </summary>
		protected override bool IsFirstShowWait()
		{
			return false;
		}
		protected override bool IsLastHideWait()
		{
			return false;
		}

		private IEnumerator PlayBGM()
		{
			yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet("BGM_0071", false));
			SoundManager.PlayBGM("BGM_0071", true, string.Empty, string.Empty);
		}

		private IEnumerator StopBGM()
		{
			SoundManager.StopBGMReserved();
			SoundManager.ReleaseCueSheet("BGM_0071");
			yield break;
		}
	}
}
