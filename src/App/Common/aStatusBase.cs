using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// 詳細画面パーツの基底.
	/// </summary>
	public abstract class aStatusBase : aPrefabController
	{
		/// <summary>
		/// 動作モード
		/// </summary>
		protected Detail.eDetailMode m_mode;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parentScene">親シーンの参照.</param>
		/// <param name="mode">動作モード</param>
		public aStatusBase( aSceneController parentScene ,Detail.eDetailMode mode) : base( parentScene )
		{
			// The mode is fixed for the lifetime of the part; subclasses branch on it when
			// choosing prefabs and layout.
			m_mode = mode;
		}

		/// <summary>
		/// 初回更新直後に呼ばれます.
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}
		/// <summary>
		/// 更新関数.
		/// </summary>
		public override void Update()
		{
			// Update does nothing until InitializeEnd has run in Start and while a show or hide
			// animation plays.
			if (!IsInitialize) return;

			// プレイ中の場合は処理しない
			if (IsPlaying) return;
		}
	}//	End of class: aStatusBase
}//	End of namespace: Samurai.App.Common
