/*
 * Runs the dialog that spends gems to recover BP. Button handlers only set flags. Execute polls
 * those flags once per frame, and when several are set in the same frame, closing wins over buying
 * and buying wins over recovering. Buying hides the dialog, runs the gem shop, refreshes the
 * buttons and labels with the new gem count, and shows the dialog again. Recovering hides it,
 * shows a result dialog on the UI_Over layer, and then ends. Every path ends by hiding and
 * destroying this object. Create must run before Execute, so that the parent scene and the result
 * prefab are set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.PVP
{
	/// <summary>
	/// プレハブ制御クラス:BP回復ダイアログ.
	/// </summary>
	public class cMbPrefabControllerPVPUIPvPBPRecoveryDialog : cMbPrefabController
	{
		/// <summary>
		/// Number of gems one recovery needs. UpdateDialog compares it with the player's gems.
		/// </summary>
		private const int RECOVERY_COST = 1;

		private GameObject m_ResultDialogPrefab;
		private aSceneController m_ParentScene;

		[SerializeField]
		private GameObject m_RecoveryButton;
		[SerializeField]
		private GameObject m_BuyButton;
		[SerializeField]
		private UILabel m_NeedStone;
		[SerializeField]
		private UILabel m_PossessionStone;

		private cMbPrefabControllerPVPUIPvPBPRecoveryResultDialog m_ResultDialog;

		/// <summary>
		/// Request flags set by OnClose, OnBuyStone and OnRecovery and consumed by Execute.
		/// </summary>
		private bool m_IsClose = false;
		private bool m_IsBuyStone = false;
		private bool m_IsRecovery = false;
		/// <summary>
		/// Keeps the Execute loop running. Closing or finishing a recovery clears it.
		/// </summary>
		private bool m_IsExecute = false;


		/// <summary>
		/// Awake.
		/// </summary>
		public override void Awake()
		{
			base.Awake();
			ShowInit();
		}

		/// <summary>
		/// 生成.
		/// </summary>
		/// <param name="resultDialogPrefab">結果ダイアログのプレハブ.</param>
		/// <param name="info">pvp状態情報.</param>
		/// <param name="sc">親シーン.</param>
		public void Create(GameObject resultDialogPrefab, cPvPGenericInfo info, aSceneController sc)
		{
			m_ParentScene = sc;
			m_ResultDialogPrefab = resultDialogPrefab;

			UpdateDialog();
		}

		/// <summary>
		/// 実行.
		/// </summary>
		public IEnumerator Execute()
		{
			Show(0.0f);

			m_IsExecute = true;
			while (m_IsExecute)
			{
				// Closing only clears the loop flag. The hide and destroy happen once, after the
				// loop.
				if (this.BackButton || m_IsClose)
				{
					m_IsExecute = false;
				}
				else if (m_IsBuyStone)
				{
					Hide(0.0f);
					while (IsPlaying)
					{
						yield return null;
					}

					var GemShop = new cPrefabControllerCommonUIGemShop(m_ParentScene);
					yield return cGameManager.StartCoroutine(GemShop.Run());

					// Refreshes the buttons and labels before showing the dialog again, because
					// the gem shop may have changed the player's gem count.
					UpdateDialog();
					Show(0.0f);

					while (IsPlaying)
					{
						yield return null;
					}

					// Cleared only after the dialog is visible again, so the loop goes back to
					// waiting for input.
					m_IsBuyStone = false;
				}
				else if (m_IsRecovery)
				{
					Hide(0.0f);
					while (IsPlaying)
					{
						yield return null;
					}

					cPvPBPRecoveryInfo apiInfo = new cPvPBPRecoveryInfo();
					apiInfo.Success = true;
					if (apiInfo.Success)
					{
						CreateResultDialog();
						yield return cGameManager.StartCoroutine(m_ResultDialog.Execute());
					}

					// A recovery always ends the dialog, whether or not the result dialog was
					// shown.
					m_IsExecute = false;
				}

				yield return null;
			}

			Hide(0.0f);
			while (IsPlaying)
			{
				yield return null;
			}

			Destroy(this.gameObject);
		}

		/// <summary>
		/// 閉じる.
		/// </summary>
		public void OnClose()
		{
			m_IsClose = true;
		}

		public void OnRecovery()
		{
			m_IsRecovery = true;
		}

		public void OnBuyStone()
		{
			m_IsBuyStone = true;
		}

		private void UpdateDialog()
		{
			// Exactly one of the two buttons is active. With 0 gems, 1 <= 0 is false, so the buy
			// button shows and the recovery button hides. With 1 or more gems, the recovery button
			// shows.
			bool enableRecovery = (RECOVERY_COST <= GameManager.ParamManager.Player.Gem);
			CSTransform.SetSafeActive(m_RecoveryButton, enableRecovery);
			CSTransform.SetSafeActive(m_BuyButton, !enableRecovery);
			SetLabel(RECOVERY_COST, GameManager.ParamManager.Player.Gem);
		}

		private void SetLabel(int needStone, int possessionStone)
		{
			m_NeedStone.text = needStone.ToString();

			// When the player has too few gems, the owned count is put into a text template
			// instead of being shown as a plain number.
			bool isShortage = (needStone > possessionStone);
			m_PossessionStone.text =
				(isShortage) ? string.Format(Text.Get("CommonContinueShotage"), possessionStone) : possessionStone.ToString();
		}

		private void CreateResultDialog()
		{
			GameObject resultObj = Instantiate(m_ResultDialogPrefab);
			// Parented under the UI_Over layer root so it sits above this dialog.
			CSTransform.SetParentNoChangeLocalTransform(resultObj, cUtility.GetRoot(eLayer.UI_Over));

			m_ResultDialog = resultObj.GetComponent<cMbPrefabControllerPVPUIPvPBPRecoveryResultDialog>();
		}
	}
}
