/*
 * Runs the data-download scene: Load creates the download controller and, depending on whether the
 * scene Mode is "BeforeTutorial", either the first-download UI or a headline web view. Exec hands
 * that UI to the download controller and runs it, then initializes the global asset bundle binder
 * and picks the next scene from the resumption flags the download controller exposes.
 */
using Samurai.App.Field;
using Samurai.App.Generic;
using Samurai.Network;

namespace Samurai.App.Title {
	/// <summary>
	/// <para>タイトルデータDL メイン</para>
	/// <para>TitleMainから遷移してほしい（戻るボタンでTitleMainに戻る）</para>
	/// </summary>
	public class cSceneControllerTitleDataDownloadMain : aSceneController {
		private bool m_FirstDownloadFlag;
		private cPrefabControllerTitleUIDownloadMain m_UIDownloadMain;
		private cPrefabControllerTitleUIFirstDownload m_UIFirstDownload;
		private cPrefabControllerGenericUIWebViewHeadline m_Headline;

		public cSceneControllerTitleDataDownloadMain() {
		}

		public override void Awake() {
			base.Awake();
		}

		//--------

		public override void Update() {
			// The base update runs only once ExecWait is true.
			if (!ExecWait) return;
			
			base.Update();
		}
		
		//--------

		//ロード終了待ちまでのフローを記述
		public override System.Collections.IEnumerator Load() {
			while (!LoadWait) {
				yield return null;
			}

			//はじめから起動か
			m_FirstDownloadFlag = SceneManager.GetValue("Mode",false) == "BeforeTutorial";
			
			//常駐パートはじめ
			m_UIDownloadMain = new cPrefabControllerTitleUIDownloadMain(this);
			yield return cGameManager.StartCoroutine(m_UIDownloadMain.create());

			//初回
			if(m_FirstDownloadFlag){
				m_UIFirstDownload = new cPrefabControllerTitleUIFirstDownload(this);
				yield return cGameManager.StartCoroutine(m_UIFirstDownload.Create());
			}else{
				//表示
				m_Headline = new cPrefabControllerGenericUIWebViewHeadline(this);
				// The headline URL is the server game URL with the official-info path from the
				// text table appended.
				m_Headline.URL = cNetworkManager.GetInstance().gameURL + Text.Get("GenericWebView_OfficialInfoPath");
				yield return cGameManager.StartCoroutine(m_Headline.Create(eHeadline.DataDownload));
			}

			//ロード終了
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
			
			//ここにその他の準備処理を記述してくだされ
			
			//画面はあっぷあっぷ。デフォルトで最初のシーンのみ待機を1フレ分追加し、シーン切り替え時の同期を図る
			while(IsFirstShowWait()){
				yield return null;
			}
			
			if(m_FirstDownloadFlag){
				// Waits for the first-download UI to finish initializing before attaching it and
				// running the download.
				while(!m_UIFirstDownload.IsInitialize){
					yield return null;
				}
				m_UIDownloadMain.UIFirstDownload = m_UIFirstDownload;
				yield return cGameManager.StartCoroutine(m_UIDownloadMain.execute());
			}else{
				//表示が終わるまで
				while (!m_Headline.IsInitialize) {
					yield return null;
				}
				m_UIDownloadMain.UIHeadline = m_Headline;
				yield return cGameManager.StartCoroutine(m_UIDownloadMain.execute());
			}
			
			//画面はもうおしまい。デフォルトで最後のシーンのみ待機を1フレ分追加し、シーン切り替え時の同期を図る
			while(IsLastHideWait()){
				yield return null;
			}

			//わからんけど初期化
			GameManager.GlobalAssetBundleBinder.Initialize();
			while(GameManager.GlobalAssetBundleBinder.IsInitializedWait){
				yield return null;
			}
			GameManager.GlobalAssetBundleBinder.InitializedEnd();

			//レジューム判定
			if(m_UIDownloadMain.questResumption){
				//クエスト途中復帰
				yield return cGameManager.StartCoroutine(cFieldAssetCacheFromHome.get().load(this.ResourceManager));

				//クエストシーン開始
				if(m_UIDownloadMain.isWave){
					// isWave picks the wave field scene; both field scenes get Mode=Resumption
					// after the field asset cache has been loaded.
					SceneManager.NextScene("FieldWaveMain?Mode=Resumption");
				}else{
					SceneManager.NextScene("FieldMain?Mode=Resumption");
				}
			}else if(m_UIDownloadMain.PvPResultResumption){
				//PvP結果はっぴょー
				SceneManager.NextScene("PVPMain?Mode=ResultReturn");
			}else if(m_UIDownloadMain.TowerResumption){
				SceneManager.NextScene("BattleMain?Tower=true");
			}else{
				//チュートリアルに遷移
				SceneManager.NextScene("TitleTutorial");
			}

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
