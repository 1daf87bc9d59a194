/*
 * Decides where the title flow goes after download. Load gets the tutorial table, prepares its
 * first-process state and, while the first tutorial is unfinished, syncs time and player data with
 * the server before updating the current step. Exec restores full life during the first tutorial,
 * then either starts the first quest or stops the tutorial downloader and moves to the login bonus
 * or home scene.
 */
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Title {
	public class cSceneControllerTitleTutorial : aSceneController {
		private cTutorialTable m_Table;
		
		public cSceneControllerTitleTutorial() {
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
			//ロード終了待ちまでのわいたい
			while(!LoadWait){
				yield return null;
			}

			m_Table = GameManager.ParamManager.TutorialTable;

			//通信アニメーション表示
			GenericUI.ShowLoading(true);
			
			// The loading indicator stays up across every server request in this block.
			yield return cGameManager.StartCoroutine(m_Table.initFirstProcess());
			//初回チュートリアル未完了チェック
			if(!m_Table.IsFinishFirstTutorial){
				
				//サーバー通信用
				cGameServer gameServer = GameManager.ParamManager.GameServer;
				
				// Time and player data are synced only when their checks return false.
				if (!gameServer.checkSyncTime()){
						yield return cGameManager.StartCoroutine(gameServer.syncTime());
				}
						
				//TUTORIAL行われたかを確認（非同期で上書きが行われているかもしれないので）
				if (!gameServer.checkSyncPlayer()) {
					yield return cGameManager.StartCoroutine(gameServer.syncPlayer());
				}
				
				//7章チェックして、侍が居ないならプレイしていないとみなす
				if(m_Table.getFirstTutorialSamurai() == 0){
					//最後の簡易チュートリアルを行っていなければ
					GameManager.ParamManager.clearQuestSequence();
					// When the table reports zero samurai, the quest sequence is cleared and the
					// first tutorial is forced to finish.
					m_Table.finishFirstTutorialForce();	//不整合で通信から復帰してきたとき用。セーブと通信のファイルがうなるずれるのを防ぐオマジュカイ
				}
				
				//現ステップの文章データなどを準備
				yield return cGameManager.StartCoroutine(m_Table.updateFirstProcess());
			}

			//通信アニメーション非表示
			GenericUI.ShowLoading(false);
			
			//ロード終了
			LoadEnd();
		}
		//
		//		//ロード後に実行する事。フローの記述をここに
		public override System.Collections.IEnumerator Exec() {
			//-ここからはロード後の処理を記述します。--------------------
			
			//実行レディ完了待ちまでのわいたい
			while(!ExecWait){
				yield return null;
			}

			//画面はあっぷあっぷ。デフォルトで最初のシーンのみ待機を1フレ分追加し、シーン切り替え時の同期を図る
			while(IsFirstShowWait()){
				yield return null;
			}
			
			//画面はもうおしまい。デフォルトで最後のシーンのみ待機を1フレ分追加し、シーン切り替え時の同期を図る
			while(IsLastHideWait()){
				yield return null;
			}

			cGameParamManager pm = GameManager.ParamManager;
			
			// Life is set to LifeMax only while the first tutorial is playing.
			if(m_Table.IsPlayingFirstTutorial){
				//チュートリアル中はHP満タン補正
				pm.Player.Kunoichi.Life = pm.Player.Kunoichi.LifeMax;	//死んでいる場合向けの回復でございます
			}
			
			//進行状況に合わせて次の処理を
			switch (m_Table.FirstProcess) {
				case cTutorialTable.eFirstProcess.Quest1:
					
					//ちゅーとりある牌進行用のハードコード
					pm.FieldID = 5;
					pm.setQuestSequence(pm.FieldID, true);
					pm.changeQuestSequence();
					// This branch ends Exec without calling NextScene.
					yield break;
					
				default:
					//何もなければホーム画面に飛ばして継続チュートリアルと非チュートリアルでの動作検討をし始める
					pm.clearQuestSequence();
					
					//チュートリアル用のダウンローダーが動いていれば中断して安全に止まるまで待つ
					cDlcDownloader tutorialDownloader = cDlcDownloader.Get(cDlcDownloader.eType.TutorialNow);
					// The abort flag is set and the scene waits until abortSafety is true before
					// leaving, so no new scene starts while the downloader is still stopping.
					if (tutorialDownloader != null) {
						tutorialDownloader.abort = true;
						while (!tutorialDownloader.abortSafety) {
							yield return null;
						}
					}

					string NextScene;

					//ログインボーナス抽選
					if(cNetworkManager.GetInstance().checkLoginBonus()){
						// TitleLoginBonus is chosen when checkLoginBonus is true; that scene
						// itself goes on to HomeMain.
						NextScene = "TitleLoginBonus";
					}else{
						NextScene = "HomeMain";
					}
					SceneManager.NextScene(NextScene);
					
					break;
					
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
