/*
 * Runs the login bonus scene: Load reads the login bonus UI assets through a binder and waits for
 * them before creating the bonus controller. Exec waits for that controller to initialize,
 * releases the binder, shows the background and fades in. It then plays the normal bonus and any
 * special campaigns the network manager reports, fades out, clears the stored login bonus data and
 * moves to HomeMain.
 */
using Samurai.Network;
using Samurai.UI;
using System.Collections;

namespace Samurai.App.Title {
	/// <summary>
	/// <para>タイトルログインボーナス</para>
	/// <para>TitleMainから遷移（戻るボタンでTitleMainに戻る）</para>
	/// </summary>
	public class cSceneControllerTitleLoginBonus : aSceneController {
		private cPrefabControllerTitleUILoginBonus m_Bonus;
		private cAssetBundleBinder m_Binder;
		
		public cSceneControllerTitleLoginBonus() {
		}

		public override void Awake() {
			base.Awake();
		}
		
		//--------

		public override void Update() {
			if(!ExecWait) return;
			
			base.Update();
		}
		
		//--------

		//ロード終了待ちまでのフローを記述
		public override System.Collections.IEnumerator Load() {
			while(!LoadWait){
				yield return null;
			}

			//勝手に持ち込みされたら困るのでこちらで読み込んで持ち出し先に委譲しています。
			//従って読み込み完了までは表示されないのでご安心ください
			m_Binder = ResourceManager.LoadBinder("UI/Title",
			                                new string[]
			                                  {
					//メイン
					"UILoginBonus",
					"UILoginBonusStamp",
					"UILoginBonusAnimal",
					"UILoginBonusText",
					"UILoginBonusPop",
					"UILoginBonusToday",
					"UILoginBonusNext",
					"UILoginBonusLight",
					"UILoginBonusSpecial",
					"UILoginBonusBack"
			});

			// The bonus controller is created only after every listed asset has loaded.
			while(m_Binder.IsLoading){
				yield return null;
			}

			m_Bonus = new cPrefabControllerTitleUILoginBonus(this);
			yield return cGameManager.StartCoroutine(m_Bonus.create());

			//ロード終了
			LoadEnd();
		}

		//--------

		//ロード後に実行する事。フローの記述をここに
		public override System.Collections.IEnumerator Exec() {
			//-ここからはロード後の処理を記述します。--------------------

			//ここにその他の準備処理を記述してくだされ
			while(!ExecWait){
				yield return null;
			}
			
			//画面はあっぷあっぷ。デフォルトで最初のシーンのみ待機を1フレ分追加し、シーン切り替え時の同期を図る
			while(IsFirstShowWait()){
				yield return null;
			}

			//表示が終わるまで
			while (!m_Bonus.IsInitialize) {
				yield return null;
			}
			// The binder is released only once m_Bonus has finished initializing, and the field is
			// cleared afterwards.
			m_Binder.Release();
			m_Binder = null;
			m_Bonus.showBack(true);

			//フェードイン
			GenericUI.FadeIn();
			while (GenericUI.IsFadePlaying) {
				yield return null;
			}

			cNetworkManager net = cNetworkManager.GetInstance();

			// 通常ログインボーナスキャンペーンがある
			if(net.checkLoginBonus()){

				//通常ログインボーナステーブルがちゃんとある
				if(net.LoginBonusNormal!=null && net.LoginBonusNormal.Number > 0){
					//ログインボーナス実行
					yield return cGameManager.StartCoroutine(m_Bonus.executeLoginBonus());
				}


				//スペシャルログインボーナスキャンペーンチェック
				for(int i=0; i<3; i++){
					// Three campaign slots, 0 to 2, are checked in order; each one that is
					// non-null with a Number above zero is played in turn, so two filled slots
					// play two sequences.
					cLoginBonusParam param = net.getLoginBonusCampaign(i);
					if(param!=null && param.Number > 0){
						yield return cGameManager.StartCoroutine(m_Bonus.executeCampaignSpecialBonus(param));							
					}
				}
			}

			//フェードアウト
			GenericUI.FadeOut();
			while (GenericUI.IsFadePlaying) {
				yield return null;
			}
			// The background is hidden only after the fade-out has finished.
			m_Bonus.showBack(false);
			
			//画面はもうおしまい。デフォルトで最後のシーンのみ待機を1フレ分追加し、シーン切り替え時の同期を図る
			while(IsLastHideWait()){
				yield return null;
			}
			
			// Login bonus data is cleared after all sequences, including the case where
			// checkLoginBonus reported none.
			net.clearLoginBonus();
			
			SceneManager.NextScene("HomeMain");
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
