/*
 * Shows the BP recovery result. Execute polls once per frame until the back button or OnClose is
 * set, then hides the dialog, waits for the hide to finish, and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.PVP
{
	/// <summary>
	/// プレハブ制御クラス:BP回復結果ダイアログ.
	/// </summary>
	public class cMbPrefabControllerPVPUIPvPBPRecoveryResultDialog : cMbPrefabController
	{
		private bool m_IsClose = false;


		/// <summary>
		/// Awake.
		/// </summary>
		public override void Awake()
		{
			base.Awake();
			ShowInit();
		}

		/// <summary>
		/// 実行.
		/// </summary>
		public IEnumerator Execute()
		{
			Show(0.0f);

			while (true)
			{
				if (this.BackButton || m_IsClose)
				{
					Hide(0.0f);
					while (this.IsPlaying)
					{
						yield return null;
					}

					Destroy(this.gameObject);
					yield break;
				}

				yield return null;
			}
		}

		/// <summary>
		/// 閉じる.
		/// </summary>
		public void OnClose()
		{
			m_IsClose = true;
		}
	}
}
