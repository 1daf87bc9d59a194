/*
 * Starts loading the detail-screen prefab bundles ahead of use. Three growth-detail prefabs under
 * UI/Home and five common detail prefabs under UI/Common are each passed to StartLoadBinder
 * together with their folder.
 */
using UnityEngine;

namespace Samurai.App.Common
{
	public class cUnitStatusDetailPreloader : aAssetBundlePreloader
	{
		public cUnitStatusDetailPreloader()
		{
		}

		public override void StartLoad( cResourceManager rm )
		{
			StartLoadBinder( rm,"UI/Home"
			                 ,"UIUnitGrowthDetailProfile"
			                 ,"UIUnitGrowthDetailSkill"
			                 ,"UIUnitGrowthDetailStatus"
			);
			StartLoadBinder( rm,"UI/Common"
			                                    ,"UIUnitDetailMaterialProfile"
												,"UIUnitDetail2D"
			                 					,"UIBackgroundSamurai"
												,"UIUnitStatusDetail"
												,"UIUnitDetailOver"
			                 );
		}
	}
}
