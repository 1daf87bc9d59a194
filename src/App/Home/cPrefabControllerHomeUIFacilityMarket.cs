using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 葉隠市場 (闇市) の商品棚: よろず屋の棚と同じ作りで, 市場の在庫を並べる.
	/// </summary>
	public class cPrefabControllerHomeUIFacilityMarket : cPrefabControllerHomeUIFacilityStore
	{
		public cPrefabControllerHomeUIFacilityMarket( aSceneController parentScene ) : base( parentScene ) {
		}

		protected override string PrefabName {
			get { return "UI/Home/UIFacilityMarket"; }
		}

		/// <summary>
		/// Only the prefab and the data source differ from the store shelf. All behaviour is
		/// inherited.
		/// </summary>
		protected override cFacilityMarket Facility {
			get { return GameManager.ParamManager.Market; }
		}
	}
}
