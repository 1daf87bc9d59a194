/*
 * Shows the player's profile and lets the player change the name. Load keeps the UI/Common bundles
 * bound while the background and header are built, and it puts the name-input panel on UI_Over.
 * Exec waits for all three controllers to initialize, fades in, and runs executeProfile to
 * completion. Only after that does it poll the header each frame, so the header's back button and
 * menu have no effect while the profile dialogs are running. An empty scene name from the header
 * loads ReturnScene additively; any other name is loaded directly.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.App.Title;
using Samurai.Network;

namespace Samurai.App.Home
{
	/// <summary>
	/// Player profile scene (from the options top). The common header (its profile title), the
	/// profile shown in a dialog (name, ID, level, comment) and the name change: the name input
	/// panel, then cGameServer.changePlayerName. Back leaves for the options top, which stays
	/// loaded; the generic menu leaves for its scene.
	/// </summary>
	public class cSceneControllerHomePlayerProfile : aSceneController
	{
		/// <summary>
		/// Loaded with eSceneMode.Additive when the header gives back an empty scene name.
		/// </summary>
		private const string ReturnScene = "HomeOptionTop";

		private cPrefabControllerCommonBackground	m_Background;
		private cPrefabControllerCommonUIHelp		m_Header;
		private cPrefabControllerTitleUINameInput	m_NameInput;

		public cSceneControllerHomePlayerProfile() : base()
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

			if (cUtility.GetRoot(eLayer.UI_Over) == null)
				yield return cGameManager.StartCoroutine(cUtility.CreateRoot(eLayer.UI_Over));

			// The binder keeps the Background and UIHelp bundles loaded until Release below, after
			// both prefabs are built.
			cAssetBundleBinder binder = ResourceManager.LoadBinder(
				"UI/Common",
				new string[]{
					"Background"
					, "UIHelp"
				});
			while (binder.IsLoading == true) yield return null;

			m_Background = new cPrefabControllerCommonBackground(this);
			yield return cGameManager.StartCoroutine(m_Background.create());

			// 共通ヘッダー (プロフィールのタイトル)
			cAssetBundle ab = ResourceManager.Load("UI/Common/UIHelp", false);
			while (ab.IsLoading) yield return null;
			m_Header = new cPrefabControllerCommonUIHelp(this);
			ResourceManager.InstantiatePrefabUI(ab.Object, m_Header, eLayer.UI, string.Empty);
			// Unload(false) runs after the instance has been created from the bundle's object.
			ab.Unload(false);

			binder.Release();

			// 名前入力
			ab = ResourceManager.Load("UI/Title/UINameInput", false);
			while (ab.IsLoading) yield return null;
			m_NameInput = new cPrefabControllerTitleUINameInput(this);
			ResourceManager.InstantiatePrefabUI(ab.Object, m_NameInput, eLayer.UI_Over, string.Empty);
			ab.Unload(false);

			if (GenericUI.IsNotExistGenericMenu)
			{
				yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());
			}

			GenericUI.ShowLoading(false);

			LoadEnd();
		}

		public override IEnumerator Exec()
		{
			while (this.ExecWait == false) yield return null;
			while (m_Background.IsInitialize == false) yield return null;
			while (m_Header.IsInitialize == false) yield return null;
			while (m_NameInput.IsInitialize == false) yield return null;

			m_Background.Show(0);
			m_Header.SetTitle(false);
			m_Header.Show(0);

			// Stays empty unless the header loop below ends with a scene name.
			string NextScene = string.Empty;
			while (this.IsFirstShowWait() == true) yield return null;

			GenericUI.FadeIn();
			while (GenericUI.IsFadePlaying == true) yield return null;

			// プロフィール表示と名前の変更
			yield return cGameManager.StartCoroutine(executeProfile());

			// Runs only after executeProfile has returned.
			while (!this.IsDestroy)
			{
				// false で終了 (戻るは空文字、メニューからは次のシーン名)
				if (m_Header.Execute() == false)
				{
					NextScene = m_Header.NextScene;
					break;
				}
				yield return null;
			}

			GenericUI.FadeOut();
			while (GenericUI.IsFadePlaying == true) yield return null;

			// The header and background are hidden after the fade-out, and the generic menu is
			// hidden as well.
			m_Header.Hide(0);
			m_Background.Hide(0);
			GenericUI.HideGenericMenu();

			while (this.IsLastHideWait() == true) yield return null;

			if (string.IsNullOrEmpty(NextScene))
			{
				SceneManager.NextScene(ReturnScene, eSceneMode.Additive);
			}
			else
			{
				SceneManager.NextScene(NextScene);
			}
		}

		/// <summary>
		/// Shows the profile and asks for a name change until the player declines.
		/// </summary>
		private IEnumerator executeProfile()
		{
			// The player object is read once, and the profile text is rebuilt from it on every
			// pass.
			cPlayer player = ParamManager.Player;
			while (!this.IsDestroy)
			{
				// Reset on each pass, so closing the dialog without a yes ends the loop.
				bool change = false;
				dYesNoDialogSubmitProcess callback = delegate(bool yes)
				{
					change = yes;
				};
				string text = string.Format(Text.Get("PlayerProfileText"), player.Name, player.ID, player.Level, player.Comment);
				GenericUI.ShowYesNoDialog(Text.Get("PlayerProfileTitle"), text, callback, 4);
				while (GenericUI.IsShowDialog) yield return null;

				if (change == false) yield break;

				// 名前入力
				yield return cGameManager.StartCoroutine(m_NameInput.execute());

				GenericUI.ShowLoading(true);
				cGameServer server = ParamManager.GameServer;
				// The name entered in the panel is sent; the loading indicator covers the server
				// call.
				yield return cGameManager.StartCoroutine(server.changePlayerName(player, m_NameInput.Name));
				GenericUI.ShowLoading(false);

				// A failed response shows nothing here, and the loop returns to the profile
				// dialog.
				if (server.ResponseCode == eApiResponseCode.OK)
				{
					GenericUI.ShowCommonDialog(Text.Get("PlayerProfileTitle"), Text.Get("PlayerProfileNameChanged"));
					while (GenericUI.IsShowDialog) yield return null;
				}
			}
		}

		/// <summary>
		/// Returns false, so the show and hide waits in Exec pass at once.
		/// </summary>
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
