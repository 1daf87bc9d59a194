namespace Samurai.App.Common {

	/// <summary>
	/// スタミナゲージ制御.
	/// </summary>
	public class cPrefabControllerCommonUIStaminaGauge2 : aPrefabController {

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cPrefabControllerCommonUIStaminaGauge2( aSceneController parentScene ) : base( parentScene ) {}

		/// <summary>
		/// 生成.
		/// </summary>
		public override void Awake() {

			// This gauge has no child references or per-frame logic; it only goes through the
			// usual init steps.
			ShowInit();
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Start() {
			this.InitializeEnd();
		} 

		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update() {

			// 初期化チェック.
			if( this.IsInitialize == false ) {
				return;
			}

			// 演出中かチェック.
			if( this.IsPlaying == true ) {
				return;
			}
		}
	}
}
