/*
 * Starts the title flow: Load waits for LoadWait, fades the screen to black and ends loading, and
 * Exec waits for ExecWait and moves to the TitleMain scene. The show and hide wait hooks both
 * return false, so no extra frames are spent on them.
 */
using Samurai.App.Field;

namespace Samurai.App.Title {
	/// <summary>
	/// <para>タイトル起動時のエントリーポイント</para>
	/// <para>ここから先、起動後は遷移先シーンのロード終了条件を満たすまでそのシーンを表示しないこと</para>
	/// </summary>
	public class cSceneControllerTitleEntryPoint : aSceneController {
		public cSceneControllerTitleEntryPoint() {
		}

		public override void Awake() {
			base.Awake();
		}

		//--------

		public override void Update() {
			// The base update is skipped until the scene is ready to execute.
			if(!ExecWait) return;
			
			base.Update();
		}
		
		//--------

		//ロード終了待ちまでのフローを記述
		public override System.Collections.IEnumerator Load() {
			//
			// なるべくProjectSettings/Qualityを決める前にここに来る事（QualityプリセットのRendering/PerPixelLightingに依存するマテリアルがあるため）
			//

			//ロード待ちまでのわいたい
			while(!LoadWait){
				yield return null;
			}

			//ここに起動直後の演出哉読み込みを記述
			GenericUI.FadeBlackOut();
			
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
			
			//ここにタイトルのメイン処理を記述
			SceneManager.NextScene("TitleMain");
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
