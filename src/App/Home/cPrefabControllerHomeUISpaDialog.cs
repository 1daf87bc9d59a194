/*
 * Runs the spa entry dialog: setupStrings fills the title, the possession and cost labels and any
 * cautions, then shows exactly one of three buttons, bath, gem shop or money shop. It chooses gem
 * or money pricing from the spa's stone cost, and that choice also sets which sound the bath
 * button plays. Update turns each button's Release state into a latched flag that the owning scene
 * polls through the isPress properties. create must finish, and setupStrings must run, before the
 * dialog is used.
 */
using System.Collections;
using System;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.Sound;

namespace Samurai.App.Home {
	public class cPrefabControllerHomeUISpaDialog : aPrefabController {
		#region member class
		/// <summary>
		/// Money is the first member and therefore the default, so before setupStrings runs the
		/// bath button plays the money sound.
		/// </summary>
		private enum eBathMode { Money, Gem, None, };
		#endregion

		
		private const string MONEY_SPRITE_NAME = "co_i_money";
		private const string STONE_SPRITE_NAME = "co_i_moneystone";

		
		private eBathMode m_BathMode;
		
		private cMbUIControlIndexer	m_Indexer;
		private cMbUIControlButton	m_BathButton;
		/// <summary>
		/// Each press flag becomes true on Release and stays true until its button returns to
		/// Default, so the owner can still see the press on the frames in between.
		/// </summary>
		private bool            	m_pressBath = false;
		private cMbUIControlButton	m_ShopButton;
		private bool            	m_pressShop = false;
		private cMbUIControlButton	m_CancelButton;
		private bool            	m_pressCancel = false;
		private cMbUIControlButton  m_BuyMoneyButton;
		private bool                m_pressBuyMoney = false;

		
		public cPrefabControllerHomeUISpaDialog(aSceneController parentScene) : base(parentScene) {}
		
		public bool isPressBath {
			get { return m_pressBath; }
		}
		
		public bool isPressShop {
			get { return m_pressShop; }
		}
		
		public bool isPressCancel {
			// The back button counts as cancel even when the cancel button was not touched.
			get { return m_pressCancel || BackButton; }
		}
		
		public bool isPressMoneyShop {
			get { return m_pressBuyMoney; }
		}

		public override void Awake() {
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_BathButton = m_Indexer.getUIController<cMbUIControlButton>("BathButton");
			m_ShopButton = m_Indexer.getUIController<cMbUIControlButton>("ShopButton");
			m_CancelButton = m_Indexer.getUIController<cMbUIControlButton>("CancelButton");
			m_BuyMoneyButton = m_Indexer.getUIController<cMbUIControlButton>("BuyMoneyButton");

			ShowInit();
		}

		public override void Start() {
			InitializeEnd();
		}

		public override void Update() {
			if (false == IsInitialize) return;
			if (true == IsPlaying) return;
			
			// 風呂へ入るボタンが押された。
			if (m_BathButton.State == eBtnState.Release) {
				// The sound depends on m_BathMode, which setupStrings sets from the spa's pricing.
				ToggleBathSound(m_BathMode);
				m_pressBath = true;
			}
			if (m_BathButton.State == eBtnState.Default) m_pressBath = false;
			
			// ジェムをくれるショップへが押された。
			if (m_ShopButton.State == eBtnState.Release) {
				m_pressShop = true;
			}
			if (m_ShopButton.State == eBtnState.Default) m_pressShop = false;
			
			// キャンセルボタンが押された。
			if (m_CancelButton.State == eBtnState.Release) {
				m_pressCancel = true;
			}
			if (m_CancelButton.State == eBtnState.Default) m_pressCancel = false;

			if (m_BuyMoneyButton.State == eBtnState.Release) {
				m_pressBuyMoney = true;
			}
			if (m_BuyMoneyButton.State == eBtnState.Default) m_pressBuyMoney = false;
		}

		/// <summary>
		/// Gem mode plays one sample; both Money and None play the other.
		/// </summary>
		private void ToggleBathSound(eBathMode mode) {
			if (mode == eBathMode.Gem) {
				SoundManager.PlaySE("se019", false, string.Empty, string.Empty);
			} else {
				SoundManager.PlaySE("se395", false, string.Empty, string.Empty);
			}
		}

		public IEnumerator create() {
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UISpaDialog", false);
			
			// The bundle is polled once per frame; the dialog is instantiated from it and then the
			// bundle is unloaded.
			for(;;) {
				if (false == ab.IsLoading) break;
				yield return null;
			}
			
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
			ab.Unload(false);
		}
		
		/// <summary>
		/// isFree marks a free bath, which only applies to money pricing; noFree only adds the
		/// end-of-free-time caution.
		/// </summary>
		public void setupStrings(cKunoichi kunoichi, eSpa spa, bool isFree, bool noFree) {
			cFacilitySpa Spa = GameManager.ParamManager.Spa;

			int possession;
			int cost;
			string spaName = cFacilitySpa.getName(spa);

			// 上部温泉の名前
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Title", delegate(UILabel text) {
				text.text = Text.Get("HomeSpaBlack") + spaName;
			});

			// 注意
			string caution = string.Empty;
			int cautionCount = 0;
			// Cautions are joined with line breaks and counted; for example, noFree together with
			// too few gems gives two lines and a count of 2, and the label is shown only when the
			// count is above 0.
			if (noFree) {
				// 無料入浴不可
				caution += Text.Get("HomeSpaEndFreeTime");
				++cautionCount;
			}

			// 表
			if (Spa.getStoneCost(spa) > 0) {
				// A stone cost above 0 takes priority, so a spa with a stone cost is priced in
				// gems even when isFree is set.
				m_BathMode = eBathMode.Gem;
				// ジェム
				possession = GameManager.ParamManager.Player.Gem;
				cost = Spa.getStoneCost(spa);
				
				if (cost > possession) {
					if (cautionCount > 0) caution += "\n";
					caution += Text.Get("HomeSpaNotEnoughStone");
					++cautionCount;
				}

				cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "Icon1", delegate(UISprite spr) {
					spr.spriteName = STONE_SPRITE_NAME;
				});
				cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "Icon2", delegate(UISprite spr) {
					spr.spriteName = STONE_SPRITE_NAME;
				});
			} else {
				m_BathMode = eBathMode.Money;
				// A free bath costs 0, so it never runs short and always ends with the bath button
				// shown; the icons are not changed in that case.
				if (!isFree) {
					// お金
					possession = GameManager.ParamManager.Player.Money;
					cost = Spa.getCost(spa);

					if (cost > possession) {
						if (cautionCount > 0) caution += "\n";
						caution += Text.Get("HomeSpaNotEnoughMoney");
						++cautionCount;
					}
					cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "Icon1", delegate(UISprite spr) {
						spr.spriteName = MONEY_SPRITE_NAME;
					});
					cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "Icon2", delegate(UISprite spr) {
						spr.spriteName = MONEY_SPRITE_NAME;
					});
				} else {
					possession = GameManager.ParamManager.Player.Money;
					cost = 0;
				}
			}

			UILabel caucioniLabel = m_Indexer.getComponent<UILabel> ("Caution");
			caucioniLabel.text = caution;
			// The caution label is hidden when no caution was added.
			CSTransform.SetSafeActive(caucioniLabel.gameObject, cautionCount > 0);
			
			// 金の数
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Money", delegate(UILabel text) {
				// When the player cannot afford the bath, the possession is formatted through the
				// HomeSpaPink text instead of printed plainly.
				if (cost > possession) {
					text.text = string.Format(Text.Get("HomeSpaPink"), possession);
				} else {
					text.text = possession.ToString();
				}
			});			
			
			// 温泉の値段
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Cost", delegate(UILabel text) {
				// "Free" appears only when the bath is free and has no stone cost; otherwise the
				// computed cost is shown.
				if (isFree && Spa.getStoneCost(spa) <= 0) {
					text.text = Text.Get("HomeSpaCostFree");
				} else {
					text.text = cost.ToString();
				}
			});

			// ボタン
			CSTransform.SetSafeActive(m_Indexer.getGameObject("BathButtonObj"), false);
			CSTransform.SetSafeActive(m_Indexer.getGameObject("ShopButtonObj"), false);
			// All three buttons are hidden first so exactly one is shown below; for example, a gem
			// cost of 50 with 30 gems shows the shop button, a money shortage shows the money shop
			// button, and an affordable or free bath shows the bath button.
			CSTransform.SetSafeActive(m_Indexer.getGameObject("BuyMoneyButtonObj"), false);

			// 入浴可能
			if (m_BathMode == eBathMode.Gem && cost > possession) {
				// ジェムショップ
				CSTransform.SetSafeActive(m_Indexer.getGameObject("ShopButtonObj"), true);
			} else if (cost > possession) {
				// お金ショップ
				CSTransform.SetSafeActive(m_Indexer.getGameObject("BuyMoneyButtonObj"), true);
			} else {
				// 入浴
				CSTransform.SetSafeActive(m_Indexer.getGameObject("BathButtonObj"), true);
			}
		}
	}
}
