/*
 * Asks through the shared yes/no dialog whether to grade up a samurai or a kunoichi, and passes
 * the answer to result. Everything happens in the static ExecConfirm, which needs no instance.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Home {

/// <summary>
/// 進化(グレードアップ)の確認. 侍またはくノ一の進化をするか、共通の二択ダイアログで聞き、答えを result に返す。
/// </summary>
public class cPrefabControllerHomeUIUnitGradeUpConfirmDlg : aPrefabController {

	public cPrefabControllerHomeUIUnitGradeUpConfirmDlg( aSceneController parentScene ) : base( parentScene ) {}

	/// <summary>
	/// 進化の確認(はいなら result(true)).
	/// </summary>
	public static IEnumerator ExecConfirm( aSceneController scene, Action<bool> result, cSynthUtil synthUtil, cSamurai samurai, cKunoichi kuno = null ) {
		var generic = cGameManager.GetInstance().GenericUI;
		// The kunoichi's data name is used if there is one, then the samurai's name, then an empty
		// string.
		string name = ( kuno != null && kuno.Data != null ) ? kuno.Data.Name : ( samurai != null ? samurai.Name : string.Empty );
		bool answer = false;
		// ShowYesNoDialog is retried every frame until it accepts the request. The callback
		// records the choice, and answer stays false unless Yes is chosen.
		while( !generic.ShowYesNoDialog( Text.Get( "CommonGradeUpConfirmTitle" ), string.Format( Text.Get( "CommonGradeUpConfirmMain" ), name ), ( yes ) => { answer = yes; } ) ) {
			yield return null;
		}
		// result is called only after the dialog has closed.
		while( generic.IsShowDialog ) {
			yield return null;
		}
		if( result != null ) {
			result( answer );
		}
	}
}

}
