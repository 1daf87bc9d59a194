/*
 * Runs one store purchase as a coroutine: a confirm dialog, then the server purchase behind a
 * connecting indicator, then a result dialog. Each dialog is destroyed once it closes. Result and
 * the slot counts are static, so after a run they hold its outcome for the caller to read.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home.MyPageStore {
	/// <summary>
	/// マイページストアの一品を買う流れ: 購入確認 → OK なら購入 → 購入結果.
	/// スロット拡張なら拡張前後のスロット数を OldItemCount / NewItemCount に残す.
	/// </summary>
	public static class cMyPageStoreDialog {
		/// <summary>拡張前のスロット数</summary>
		public static int OldItemCount { get; private set; }
		/// <summary>拡張後のスロット数</summary>
		public static int NewItemCount { get; private set; }
		/// <summary>最後の確認の結果</summary>
		public static eResult Result { get; private set; }

		public static IEnumerator Execute( aSceneController parentScene, cShopItemData data, cMyPageStoreUtil util ) {
			// Reset first, so a run that stops early never reports the previous run's choice.
			Result = eResult.None;
			aMyPageStoreDialog confirm = cPrefabControllerMyPageStoreConfirmDlg.NewDlg( parentScene, util );
			yield return cGameManager.StartCoroutine( confirm.Create( data ) );
			yield return cGameManager.StartCoroutine( confirm.Execute() );
			Result = confirm.Result;
			confirm.Destroy( true );
			if( Result != eResult.OK ) {
				yield break;
			}

			bool slot = util.isSamuraiSlotItem( data ) || util.isWeaponSlotItem( data );
			if( slot ) {
				OldItemCount = util.getSlotCount( data );
			}
			parentScene.GenericUI.ShowConnecting( true );
			yield return cGameManager.StartCoroutine( util.buy( data ) );
			parentScene.GenericUI.ShowConnecting( false );
			// On a non-OK response the flow ends with no result dialog, and NewItemCount is left
			// as it was.
			if( util.ResponseCode != eApiResponseCode.OK ) {
				yield break;
			}
			if( slot ) {
				NewItemCount = util.getSlotCount( data );
			}

			aMyPageStoreDialog result = cPrefabControllerMyPageStoreResultDlg.NewDlg( parentScene, util );
			yield return cGameManager.StartCoroutine( result.Create( data ) );
			yield return cGameManager.StartCoroutine( result.Execute() );
			result.Destroy( true );
		}
	}
}
