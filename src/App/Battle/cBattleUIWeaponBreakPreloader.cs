/*
 * Asks the base preloader to start loading the "UI/Battle/UIWeaponBreak" asset bundle, the same
 * path the weapon-break controller loads in Create.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Battle{
	/// <summary>
	/// cUIWeaponBreakのアセットバンドル先読みクラス.
	/// </summary>
	public class cBattleUIWeaponBreakPreloader : aAssetBundlePreloader {
		public cBattleUIWeaponBreakPreloader() : base() {}
		
		public override void StartLoad( cResourceManager rm ) {
			this.StartLoadAssetBundle( rm, "UI/Battle/UIWeaponBreak" );
		}
	}
}
