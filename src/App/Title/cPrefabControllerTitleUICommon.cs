using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Title
{
	/// <summary>
	/// [Title] 汎用演出パーツPrefabコントローラ
	/// (ログインボーナスのスタンプ、王国動物、ポップ、ライト、背景など、表示と非表示だけの演出パーツ)
	/// </summary>
	public class cPrefabControllerTitleUICommon : aPrefabController
	{
		#region 初期化

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">親シーンコントローラ</param>
		public cPrefabControllerTitleUICommon(aSceneController parentScene)
			: base(parentScene)
		{
		}

		#endregion

		#region MonoBehaviour
		/// <summary>
		/// 生成時に一度だけ呼ばれる処理
		/// </summary>
		public override void Awake()
		{
			this.ShowInit();
		}
		
		/// <summary>
		/// 初期状態で必要な処理
		/// 全てのインスタンス生成が終わち呼ばれる
		/// </summary>
		public override void Start()
		{
			// 初期化終了
			this.InitializeEnd();
		}
		
		/// <summary>
		/// 毎フレーム処理
		/// </summary>
		public override void Update()
		{
			// 親クラスの更新処理
			if(IsInitialize == false) {
				return;
			}

			// 演出実行中なら何もしない
			if(IsPlaying == true) {
				return;
			}
		}
		#endregion
	}
}
