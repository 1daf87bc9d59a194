/*
 * Starts loading the two Home and two Common UI bundles that the weapon detail screen and its
 * panels use.
 */
namespace Samurai.App.Common
{
  public class cWeaponDetailPreloader : aAssetBundlePreloader {
    public override void StartLoad(cResourceManager rm) {
      StartLoadBinder(rm, "UI/Home",
        "UIWeaponDetailStatus",
        "UIWeaponDetailProfile"
      );
      StartLoadBinder(rm, "UI/Common",
        "UIWeaponDetail",
        "UIWeaponDetailMaterialProfile"
      );
    }
  }
}
