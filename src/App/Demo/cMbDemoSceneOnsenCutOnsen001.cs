/*
 * Plays the hot-spring demo for the kunoichi stored in the static KunoichiId, which has to be set
 * before Load runs. Load shows only that kunoichi's model and loads her voice cue sheet. Exec
 * fades in, plays the configured cue once and waits m_Length seconds. End stops all sound,
 * releases the sheet and fades to black.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Demo
{
	/// <summary>
	/// 温泉デモシーン（Onsen / Onsen001）
	/// このシーンからは誰が選ばれたのか分からないので、温泉画面が入浴を決めたときに KunoichiId に保存しておく。
	/// 選ばれたくのいちのモデルだけを表示し、そのボイスのキューシートで m_VoiceCueName を鳴らして、
	/// m_Length 秒の演出を見せる。
	/// </summary>
	public class cMbDemoSceneOnsenCutOnsen001 : aMbDemoScene
	{
		/// <summary>
		/// 入浴するくのいち（温泉画面が設定する）
		/// </summary>
		public static eKunoichi KunoichiId = eKunoichi.No001;

		[SerializeField]
		[TooltipAttribute("くのいちのモデル（eKunoichi 順）")]
		private GameObject[] m_KunoichiList = new GameObject[0];

		[SerializeField]
		[TooltipAttribute("再生するボイスのキュー名")]
		private string m_VoiceCueName = string.Empty;

		[SerializeField]
		[TooltipAttribute("演出の長さ（秒）")]
		private float m_Length = 5.0f;

		/// <summary>
		/// ボイスのキューシート名
		/// </summary>
		private string VoiceCueSheetName
		{
			// The id is zero-padded to three digits, so an id whose value is 3 gives
			// "VO_KUNOICHI_003". KunoichiId is static, so changing it between Load and End would
			// release a different sheet than the one loaded.
			get { return string.Format("VO_KUNOICHI_{0:000}", (int)KunoichiId); }
		}

		public override IEnumerator Load(aSceneController sceneController)
		{
			sceneController.GenericUI.FadeBlackOut();

			for (int i = 0; i < m_KunoichiList.Length; i++)
			{
				// Index i of m_KunoichiList has to match the eKunoichi value. An id outside the
				// array leaves every model hidden.
				CSTransform.SetSafeActive(m_KunoichiList[i], i == (int)KunoichiId);
			}

			yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(VoiceCueSheetName));
		}

		public override IEnumerator Exec(aSceneController sceneController)
		{
			sceneController.GenericUI.FadeIn(0f);
			while (sceneController.GenericUI.IsFadePlaying)
			{
				yield return null;
			}

			if (!string.IsNullOrEmpty(m_VoiceCueName))
			{
				PlayVoice(VoiceCueSheetName, m_VoiceCueName, false);
			}

			// The wait still runs when no cue name is set, so the demo always lasts m_Length
			// seconds after the fade.
			yield return new WaitForSeconds(m_Length);
		}

		public override IEnumerator End(aSceneController sceneController)
		{
			StopAllVoiceAndSE();
			SoundManager.ReleaseCueSheet(VoiceCueSheetName);

			sceneController.GenericUI.FadeBlackOut();
			yield return null;
		}
	}
}
