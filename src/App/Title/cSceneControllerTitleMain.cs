/*
 * Runs the title main scene: Load makes sure the UI_Over root exists, loads the UI/Title bundle,
 * instantiates the main, name input and dialog prefabs and links the last two into the main
 * controller. Exec removes the payment object if one exists, sends the install event, applies
 * option settings, then runs the main controller once. Its Exit result decides between quitting
 * the game and moving to the data-download scene.
 */
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Title {
	/// <summary>
	/// <para>タイトルメイン</para>
	/// <para>TitleEntryPointから遷移してほしい</para>
	/// </summary>
	public class cSceneControllerTitleMain : aSceneController {
		private cPrefabControllerTitleUIMain m_Main;
		private cPrefabControllerTitleUINameInput m_NameInput;
		private cPrefabControllerTitleUIDialog m_Dialog;
		
		public cSceneControllerTitleMain() {
		}

		public override void Awake() {
			base.Awake();
		}

		//--------

		public override void Update() {
			if (!ExecWait) return;
			
			base.Update();
		}
		
		//--------
		
		//ロード終了待ちまでのフローを記述
		public override System.Collections.IEnumerator Load() {
			while (!LoadWait){
				yield return null;
			}

			//UIRootがなかったら作る
			if (cUtility.GetRoot(eLayer.UI_Over) == null){
				// The root is created only when missing.
				yield return cGameManager.StartCoroutine(cUtility.CreateRoot(eLayer.UI_Over));
			}
			
			//読み込み（アセットの自動解放を切る）
			cAssetBundle newAb = ResourceManager.LoadDirectory("UI/Title", false, false);
			
			// Assets are requested only after the directory bundle has finished loading.
			while (newAb.IsLoading){
				yield return null;
			}

			//アセットから実体化（ここから第一階層ディレクトリ以下の読み込みに切り替える）
			newAb.LoadAssetAsync(new string[] {
				"UIMain",
				"UINameInput",
				"UIDialog",
				"UILogo",
			});
			
			while(newAb.IsLoadingAssets){
				yield return null;
			}
			
			//読み込み完了
			m_Main = new cPrefabControllerTitleUIMain(this);
			// Main goes on the UI layer, while name input and dialog go on UI_Over.
			ResourceManager.InstantiatePrefabUI(newAb.GetObjectFromName("UIMain"), m_Main, eLayer.UI, "");
			m_NameInput = new cPrefabControllerTitleUINameInput(this);
			ResourceManager.InstantiatePrefabUI(newAb.GetObjectFromName("UINameInput"), m_NameInput, eLayer.UI_Over, "");
			m_Dialog = new cPrefabControllerTitleUIDialog(this);
			ResourceManager.InstantiatePrefabUI(newAb.GetObjectFromName("UIDialog"), m_Dialog, eLayer.UI_Over, "");
			newAb.Unload(false);
			
			// The main controller uses these during execute, so they are set before LoadEnd.
			m_Main.UINameInput = m_NameInput;
			m_Main.UIDialog = m_Dialog;
			
			LoadEnd();
		}

		//--------

		//ロード後に実行する事。フローの記述をここに
		public override System.Collections.IEnumerator Exec() {
			
			//-ここからはロード後の処理を記述します。--------------------
			
			//実行レディ完了待ちまでのわいたい
			while(!ExecWait){
				yield return null;
			}
			
			//MbPaymentインスタンスは不要になったので破棄する
			cMbPayment payment = cMbPayment.getInstance();

			if(null != payment) {
				UnityEngine.Object.Destroy(payment.gameObject);
			}

			//TrackのEVENT送信。Futureなのでログイン前でも送信が可能です
			cMetaps.TrackEventInstall();

			// オプション設定の反映を行う
			cGameManager.GetInstance().ParamManager.Option.Apply();
			
			//画面はあっぷあっぷ。デフォルトで最初のシーンのみ待機を1フレ分追加し、シーン切り替え時の同期を図る
			while(IsFirstShowWait()){
				yield return null;
			}
			
			// The body runs at most once: execute is started unless the scene is already
			// destroyed, and the break leaves the loop after it completes.
			while (!IsDestroy) {
				yield return cGameManager.StartCoroutine(m_Main.execute());
				break;
			}
			
			//画面はもうおしまい。デフォルトで最後のシーンのみ待機を1フレ分追加し、シーン切り替え時の同期を図る
			while(IsLastHideWait()){
				yield return null;
			}
			// Exit is true only when the player confirmed the quit dialog; otherwise the flow
			// continues to the scene named by cTutorialTable.DataDownloadSceneName.
			if (m_Main.Exit) {
				GameManager.Quit();

// ここから下は実行されない
				Debug.LogInfo(">>> QUIT !! <<<");
			}

			SceneManager.NextScene(cTutorialTable.DataDownloadSceneName);
		}
		
		//イベントフラグが解除される(画面中央に来る)までの待ち処理。出現時に作品ごとの演出を差し込みたい場合は上書きしてください
		protected override bool IsFirstShowWait() {
			//デフォルトはイベントフラグを待たない
			return false;
		}
		
		//イベントフラグが立つまでの待ち処理。消失時に作品ごとの演出を差し込みたい場合は上書きしてください
		protected override bool IsLastHideWait() {
			//デフォルトはイベントフラグを待たない
			return false;
		}
	}
}
