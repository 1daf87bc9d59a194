/*
 * Shows the dialog for running short of stamina (AP) and, if the player chooses, refills AP for
 * gems. ExecStaminaShortageDlg runs the steps in a fixed order: Create loads and instantiates the
 * prefab, the loop waits for Awake and Start to finish, SetUp picks the layout, execute handles
 * input, and Destroy removes the dialog. SetUp has two layouts. When isEnough_MaxAP is false, only
 * the not-enough text and a close button appear. When it is true, cancel is shown together with
 * either the cure button or, if the player lacks gems, a buy button that opens the gem shop. Cure
 * hides the dialog, calls ChargeAp on the server and then shows a result dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIQuestStaminaShortageDlg : aPrefabController
	{
        public cPrefabControllerHomeUIQuestStaminaShortageDlg(aSceneController parentScene) : base(parentScene)
        {
        }

        private bool PressClose
        {
            get { return this.m_CloseButton.State == eBtnState.Release; }
        }

        private bool PressCancel
        {
            get { return this.m_CancelButton.State == eBtnState.Release; }
        }

        private bool PressCure
        {
            get { return this.m_CureButton.State == eBtnState.Release; }
        }

		private bool PressBuy
		{
			get { return this.m_BuyButton.State == eBtnState.Release; }
		}

        /// <summary>
        /// The flag is stored before loading so that SetUp, which runs later, can read it. The
        /// prefab goes on the UI_Over layer and the bundle is unloaded once the prefab has been
        /// instantiated.
        /// </summary>
        public IEnumerator Create(bool isEnough_MaxAP)
        {
			// 所持上限に足りているか
			this.m_isEnough_MaxAP = isEnough_MaxAP;

            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Home/UIQuestStaminaShortageDlg", false);
			while (ab.IsLoading == true) { yield return null; }
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
            ab.Unload(false);

            yield break;
        }

        public void SetUp()
        {
			// 所持ジェム取得.
			int nowGem = GameManager.ParamManager.Player.Gem;

			int charge_gem = ParamManager.ManagementData.getGemCost("ChargeAp");
			// Example: 30 gems against a cost of 50 sets isLock, so the buy button and caution
			// appear instead of the cure button.
			bool isLock = nowGem < charge_gem;

			// Each branch shows only its own text and buttons, so exactly one layout is visible at
			// a time.
			CSTransform.SetSafeActive(m_MainText, this.m_isEnough_MaxAP);
			CSTransform.SetSafeActive(m_CancelButtonObj, this.m_isEnough_MaxAP);  // キャンセル
			CSTransform.SetSafeActive(m_CureButtonObj, this.m_isEnough_MaxAP && !isLock);  // 回復
			CSTransform.SetSafeActive(m_BuyButtonObj, this.m_isEnough_MaxAP && isLock);  // 購入

			CSTransform.SetSafeActive(m_MainText_NotEnough, !this.m_isEnough_MaxAP);
			CSTransform.SetSafeActive(m_CloseButtonObj, !this.m_isEnough_MaxAP);  // 閉じる

			// 足りていたら
			if(this.m_isEnough_MaxAP == true)
			{
				CSTransform.SetSafeActive(m_Caution, isLock);

				this.m_GemCost.text = charge_gem.ToString ();
				// When gems are short, the count is prefixed with an NGUI colour code so that it
				// stands out.
				this.m_Gem.text = isLock ? string.Format ("[ff209b]{0}", nowGem) : nowGem.ToString ();
			} 

        }

        private IEnumerator ExecFullCureAP()
        {
            // 通信.
            cGameServer server = GameManager.ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.ChargeAp());

        }


		/// <summary>
		/// ジェム購入のcoroutine
		/// </summary>
		private IEnumerator buyGem()
        {
			cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(this.ParentScene);
			yield return cGameManager.StartCoroutine(GemShop.Run());

        }

        public IEnumerator execute()
        {
			this.Show (0.0f);
			SoundManager.PlaySE("se009"); 

            bool is_yes = false;

            // Yielding at the start of each pass means button states are read once per frame, in
            // the order close, cancel, cure, buy.
            while(true)
            {
                yield return null;
                if (this.PressClose)
                {
                    break;
                }
                if (this.PressCancel)
                {
                    break;
                }
                if (this.PressCure)
                {
                    is_yes = true;
                    break;
                }

				if (this.PressBuy)
				{
					// Buying does not end the loop: after the shop closes, SetUp runs again so the
					// cure and buy buttons match the new gem count.
					yield return cGameManager.StartCoroutine(buyGem());
					SetUp();
				}
            }

            if (is_yes)
            {
                this.Hide(0.0f);
                // The dialog is hidden before the server call, and the wait for IsPlaying lets the
                // hide animation finish before the result dialog opens.
                yield return cGameManager.StartCoroutine(this.ExecFullCureAP());
                while (this.IsPlaying == true)
                {
                    yield return null;
                }
                GenericUI.ShowCommonDialog(Text.Get("HomeQuestApShortageDlgResult1"), Text.Get("HomeQuestApShortageDlgResult2"), 3, false);
                SoundManager.PlaySE("se018");
                // The coroutine only ends once the player has closed the result dialog, so callers
                // can carry on straight afterwards.
                while (GenericUI.IsShowDialog == true)
                {
                    yield return null;
                }
            }
            else
            {
                this.Hide(0.0f);
                // Close and cancel both end here; they just wait for the hide animation and change
                // nothing.
                while (this.IsPlaying == true)
                {
                    yield return null;
                }
            }
        }

        public override void Awake()
        {
            // インデクサを取得.
            cMbUIControlIndexer Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

            // 各種参照の取得.
            this.m_CloseButtonObj = Indexer.getGameObject("CloseButtonObj");
            this.m_CancelButtonObj = Indexer.getGameObject("CancelButtonObj");
            this.m_CureButtonObj = Indexer.getGameObject("CureButtonObj");
			this.m_BuyButtonObj = Indexer.getGameObject ("BuyButtonObj");

            this.m_CloseButton = Indexer.getGameObject("CloseButton").GetComponent<cMbUIControlButton>();
            this.m_CancelButton = Indexer.getGameObject("CancelButton").GetComponent<cMbUIControlButton>();
            this.m_CureButton = Indexer.getGameObject("CureButton").GetComponent<cMbUIControlButton>();
			this.m_BuyButton = Indexer.getGameObject ("BuyButton").GetComponent<cMbUIControlButton> ();

			this.m_MainText = Indexer.getGameObject ("main_cure");
			this.m_MainText_NotEnough = Indexer.getGameObject ("main_not_enough");
			this.m_Caution = Indexer.getGameObject ("Caution");

			this.m_GemCost = Indexer.getGameObject ("Cost").GetComponent<UILabel> ();
			this.m_Gem = Indexer.getGameObject ("Gem").GetComponent<UILabel> ();

            // 初期化中に設定.
            this.ShowInit();
            return;
        }

        public override void Start()
        {
            // 初期化完了.
            this.InitializeEnd();
        }

        public override void Update()
        {
            // 初期化が完了していなければ抜ける.
            if (this.IsInitialize == false) return;

            // 再生中は抜ける.
            if (this.IsPlaying == true) return;
            return;
        }

		/// <summary>
		/// SetUp must wait for IsInitialize, because the references it uses are only assigned in
		/// Awake after the prefab has been instantiated.
		/// </summary>
		public static IEnumerator ExecStaminaShortageDlg(aSceneController parent_scene, bool isEnough_MaxAP)
        {
			cPrefabControllerHomeUIQuestStaminaShortageDlg dialog = new cPrefabControllerHomeUIQuestStaminaShortageDlg(parent_scene);
			yield return cGameManager.StartCoroutine(dialog.Create(isEnough_MaxAP));
            while (dialog.IsInitialize == false) { yield return null; }
            dialog.SetUp();
            yield return cGameManager.StartCoroutine(dialog.execute());
            dialog.Destroy(true);
        }

        private GameObject m_CloseButtonObj;
        private GameObject m_CancelButtonObj;
        private GameObject m_CureButtonObj;
		private GameObject m_BuyButtonObj;

        private cMbUIControlButton m_CloseButton;
        private cMbUIControlButton m_CancelButton;
        private cMbUIControlButton m_CureButton;
		private cMbUIControlButton m_BuyButton;
	
		private GameObject m_MainText;
		private GameObject m_MainText_NotEnough;
		private GameObject m_Caution;
		private UILabel m_GemCost;
		private UILabel m_Gem;

		/// <summary>
		/// Chooses which layout SetUp shows.
		/// </summary>
		private bool m_isEnough_MaxAP;
    }
}
