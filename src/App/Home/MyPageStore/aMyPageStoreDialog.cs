using System.Collections;
using Samurai.App.Common;

namespace Samurai.App.Home.MyPageStore {
	/// <summary>
	/// マイページストアのダイアログ (購入確認, 購入結果) の基底. Update でボタンを見て Result を決める.
	/// </summary>
	public abstract class aMyPageStoreDialog : aPrefabController {
		protected cMyPageStoreUtil m_Util;

		public aMyPageStoreDialog( aSceneController parentScene, cMyPageStoreUtil util ) : base( parentScene ) {
			m_Util = util;
		}

		/// <summary>data の品でダイアログを作る</summary>
		public abstract IEnumerator Create( cShopItemData data );

		/// <summary>出して閉じるまで待つ</summary>
		public abstract IEnumerator Execute();

		/// <summary>押されたボタン</summary>
		public abstract eResult Result { get; }

		/// <summary>ボタンを見る (毎フレーム)</summary>
		public abstract void checkButton();

		public override void Update() {
			if( !IsInitialize || IsPlaying ) {
				return;
			}
			checkButton();
		}
	}
}
