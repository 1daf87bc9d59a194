namespace Samurai.App.Tower {
	/// <summary>
	/// Background shown behind the challenge screen. It only needs show and hide support, so Update
	/// does nothing once it is initialized.
	/// </summary>
	public class cPrefabControllerTowerUIEntryBg : aPrefabController {

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cPrefabControllerTowerUIEntryBg( aSceneController parentScene ) : base( parentScene ) {
		}

		/// <summary>
		/// 生成時に呼び毎フレーム呼ばれ、初期化が完了したら
		/// 終了。
		/// </summary>
		public override void Awake() {

			//表示初期化
			this.ShowInit();
		}

		/// <summary>
		/// Awake()完了後に呼ばれる
		/// </summary>
		public override void Start() {
			// Marks initialization done so Update stops returning early.
			this.InitializeEnd();
		}


		/// <summary>
		/// 毎フレーム呼ばれるアップデート、Awakeで初期化完了が
		/// 確認できたら有効に。
		/// フレームレート独立での動作となります。
		/// </summary>
		public override void Update() {

			//初期化完了していない
			if( ! this.IsInitialize ) {
				return;
			}
			
			//表示中は更新しない
			if( this.IsPlaying ) {
				return;
			}

		}
	}
}
