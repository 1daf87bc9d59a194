/*
 * Runs the account migration code screen, where the player can issue a code or copy it. Load
 * builds the code panel and the shared option header. Exec shows both, polls their buttons once
 * per frame until a next scene is chosen, and then fades out and changes scene.
 */
using System;
using System.Collections;
using Samurai.Network;
using Samurai.App.Common;
using Samurai.App.Home;

namespace Samurai.App.Home
{
	public class cSceneControllerHomeMigrate : aSceneController
	{
		private cPrefabControllerHomeUIMigrateCode m_UICode = null;
		private cPrefabControllerHomeUIOptionTopCommon m_UICommon = null;

		public cSceneControllerHomeMigrate() : base()
		{
		}

		public override void Awake()
		{
			base.Awake();
		}

		public override void Update()
		{
			if (this.ExecWait == false) return;

			base.Update();
		}

		public override IEnumerator Load()
		{
			GenericUI.ShowLoading(true);

			while (this.LoadWait == false) yield return null;

			cAssetBundleBinder binder = ResourceManager.LoadBinder(
				"UI/Home",
				new string[]{
					"UIMigrateCode"
					, "UIOptionTopCommon"
				});
			while (binder.IsLoading == true) yield return null;

			m_UICode = new cPrefabControllerHomeUIMigrateCode(this);
			yield return cGameManager.StartCoroutine(m_UICode.Create());

			m_UICommon = new cPrefabControllerHomeUIOptionTopCommon(this);
			yield return cGameManager.StartCoroutine(m_UICommon.Create());

			binder.Release();
			GenericUI.ShowLoading(false);

			LoadEnd();
		}

		public override IEnumerator Exec()
		{
			while (this.ExecWait == false) yield return null;
			while (m_UICode.IsInitialize == false) yield return null;
			while (m_UICommon.IsInitialize == false) yield return null;


			// 初期状態設定
			m_UICode.Change(false);
			m_UICode.Show();

			// The shared header is switched to its migration layout before being shown.
			m_UICommon.changeToMigrare();
			m_UICommon.Show();


			String NextScene = String.Empty;
			while (this.IsFirstShowWait() == true) yield return null;

			GenericUI.FadeIn();

			while (!this.IsDestroy)
			{
				if (m_UICode.PressIssue)
				{
					yield return cGameManager.StartCoroutine(m_UICode.Export());
					
				}
				else if (m_UICode.PressCopy)
				{
					// コピー
					yield return cGameManager.StartCoroutine(m_UICode.Copy());
					
				}
				else if (m_UICommon.PressMenu())
				{
					yield return cGameManager.StartCoroutine(m_UICommon.executeMenu());
					// The menu is left only when it picked a scene; otherwise polling continues.
					if (m_UICommon.NextScene != String.Empty)
					{
						NextScene = m_UICommon.NextScene;
						break;
					}

				}
				else if (m_UICommon.PressReturn() && m_UICode.EnableReturn)
				{
					NextScene = "HomeOptionTop";
					break;
				}

				yield return null;
			}

			GenericUI.FadeOut();
			while (GenericUI.IsFadePlaying == true) yield return null;
			
			m_UICode.Hide();
			m_UICommon.Hide();
			
			while (this.IsLastHideWait() == true) yield return null;

			// Going back to the option screen loads it additively; any other scene chosen from the
			// menu is a normal scene change.
			if (NextScene == "HomeOptionTop")
			{
				SceneManager.NextScene(NextScene, eSceneMode.Additive);
			}
			else
			{
				SceneManager.NextScene(NextScene);
			}
		}

		protected override bool IsFirstShowWait()
		{
			return false;
		}
		protected override bool IsLastHideWait()
		{
			return false;
		}
	}
}
