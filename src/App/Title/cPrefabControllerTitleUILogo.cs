/*
 * Plays each logo object in turn: fade the screen in, hold for LogoTime seconds unless the button
 * is released, fade out, then deactivate that logo. Awake looks up the button and logos through
 * the control indexer and calls ShowInit, Start calls InitializeEnd, and execute waits on
 * IsInitialize before doing anything. Update copies the button's release state into m_Press, which
 * the hold loop reads.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Title {
	/// <summary>
	/// ロゴ表示
	/// </summary>
	public class cPrefabControllerTitleUILogo : aPrefabController {
		private const int LogoMax = 1;
		private const float LogoTime = 1.5f;
		
		private Samurai.UI.cMbUIControlButton m_Button;
		
		private bool	m_Press;

		private GameObject[] m_Logo;

		//====================================================================================================
		//
		//
		//	パブリック関数
		//
		//
		//====================================================================================================
		//----------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene"></param>
		public cPrefabControllerTitleUILogo(aSceneController parentScene) : base(parentScene) {
			m_Logo = new GameObject[LogoMax];
		}

		//----------------------------------------------------------------------
		/// <summary>
		/// 実行
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator execute() {
			while (!IsInitialize) {
				yield return null;
			}
			
			// Hides every logo after the first so only the current one is visible when the panel
			// appears; with LogoMax at 1 the loop body runs zero times.
			for (int i=1;i< LogoMax; ++i) {
				CSTransform.SetSafeActive(m_Logo[i], false);
			}
			Show();

			for (int i = 0; i < LogoMax; ++i) {
				CSTransform.SetSafeActive(m_Logo[i], true);
				
				// フェードイン
				GenericUI.FadeIn();
				while (GenericUI.IsFadePlaying) {
					yield return null;
				}
				
				// 待機
				for (float t = 0; t < LogoTime; t += Time.deltaTime) {
					yield return null;
					if (m_Press) break;
				}

				// フェードアウト
				GenericUI.FadeOut();
				while (GenericUI.IsFadePlaying) {
					yield return null;
				}

				CSTransform.SetSafeActive(m_Logo[i], false);
				yield return null;
			}
			
			Hide();
		}
		
		//----------------------------------------------------------------------
		/// <summary>
		/// 生成
		/// </summary>
		public override void Awake() {
			Samurai.UI.cMbUIControlIndexer cUIControlIndexer = gameObject.GetComponent<Samurai.UI.cMbUIControlIndexer>();

			m_Button = cUIControlIndexer.getGameObject("Button").GetComponent<Samurai.UI.cMbUIControlButton>();

			for (int i = 0; i < LogoMax; ++i) {
				// Indexer names are one-based, so index 0 looks up "Logo1".
				m_Logo[i] = cUIControlIndexer.getGameObject("Logo" + (i + 1));
			}

			ShowInit();
		}
		
		//----------------------------------------------------------------------
		/// <summary>
		/// 開始
		/// </summary>
		public override void Start() {
			InitializeEnd();
		}
		
		//----------------------------------------------------------------------
		/// <summary>
		/// 更新
		/// </summary>
		public override void Update() {
			// While IsPlaying is true, m_Press is not refreshed and keeps its last value.
			if (!IsInitialize) return;
			if (IsPlaying) return;
			m_Press = (m_Button.State == eBtnState.Release);
		}
	}
}
