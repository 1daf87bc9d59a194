/*
 * Shows the dialog for a DLC load error and waits until the player closes it. The mode picks both
 * the message text and which buttons appear. Afterwards, isRetrySelected tells the caller whether
 * the player chose retry.
 */
using System.Collections;

using Samurai.App;

namespace Samurai.Network
{
	/// <summary>
	/// DLC(追加データ)の読み込みエラーのダイアログ.
	/// </summary>
	public class cDlcErrorHandler
	{
		/// <summary> ダイアログの種類 </summary>
		public enum eDialogMode
		{
			/// <summary> 通常(リトライ/タイトルへ) </summary>
			Usually,
			/// <summary> 通常, ただしタイトルへ戻す </summary>
			UsuallyWithForceTitle,
			/// <summary> データが壊れている(消して取り直す/タイトルへ) </summary>
			DataBroken,
		}

		private eDialogMode m_Mode;
		/// <summary>
		/// Stays false unless the retry-and-return dialog reports a retry.
		/// </summary>
		private bool m_isRetrySelected = false;

		public cDlcErrorHandler(eDialogMode mode)
		{
			m_Mode = mode;
		}

		/// <summary> ダイアログの種類. </summary>
		public eDialogMode Mode { get { return m_Mode; } }

		/// <summary> リトライが選ばれたか. </summary>
		public bool isRetrySelected { get { return m_isRetrySelected; } }

		/// <summary>
		/// ダイアログを出し, 閉じられるまで待つ. UsuallyWithForceTitle はリトライを出さない.
		/// </summary>
		public IEnumerator ErrorDialog()
		{
			// Reset first, so that a result from an earlier run of the same handler does not carry
			// over.
			m_isRetrySelected = false;
			cGameManager gmng = cGameManager.GetInstance();
			// Without the game manager or its UI, the mode is only logged and the coroutine ends
			// with no retry chosen.
			if (gmng == null || gmng.GenericUI == null)
			{
				UnityEngine.Debug.LogError("cDlcErrorHandler: " + m_Mode);
				yield break;
			}

			string title = GetText("DlcErrorCode_DialogTitle", "Error");
			// The message key is built from the mode name, for example "DlcErrorCode_DataBroken".
			// If no text is found, the bare mode name is shown.
			string text = GetText("DlcErrorCode_" + m_Mode.ToString(), m_Mode.ToString());
			if (m_Mode == eDialogMode.UsuallyWithForceTitle)
			{
				gmng.GenericUI.ShowReturnDialog(title, text);
			}
			else
			{
				// The callback records the player's choice, which the caller reads once the wait
				// loop below has ended.
				gmng.GenericUI.ShowRetryReturnDialog(title, text, delegate (bool retry) {
					m_isRetrySelected = retry;
				});
			}

			// Waits one frame at a time until the UI no longer shows a dialog.
			while (gmng.GenericUI.IsShowDialog)
			{
				yield return null;
			}
		}

		private static string GetText(string key, string fallback)
		{
			string text = Text.Get(key);
			// A null or empty lookup result falls back to the given text.
			return string.IsNullOrEmpty(text) ? fallback : text;
		}
	}
}
